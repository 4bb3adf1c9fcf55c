/*
 * Holds nine tech levels in memory and loads them from, or saves them to, PlayerPrefs under keys
 * TECH_0 to TECH_8.
 */
using UnityEngine;

public static class TechManager
{
    public static int[] techs = new int[9];

    public static void ResetUserPrefs()
    {
        // Clears memory only; the stored values remain until SaveUserPrefs runs.
        for (int i = 0; i < techs.Length; ++i)
        {
            techs[i] = 0;
        }
    }

    public static void LoadUserPrefs()
    {
        for (int i = 0; i < techs.Length; ++i)
        {
            techs[i] = Stats.GetInt("TECH_" + i, 0);
        }
    }

    public static void SaveUserPrefs()
    {
        for (int i = 0; i < techs.Length; ++i)
        {
            Stats.Set("TECH_" + i, techs[i]);
        }
    }
}
