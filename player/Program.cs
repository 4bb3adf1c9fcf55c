// Starts the game: reads commands from standard input until the end or Application.Quit.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var player = new GamePlayer();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                player.Run(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        Engine.Flush();
    }
}
