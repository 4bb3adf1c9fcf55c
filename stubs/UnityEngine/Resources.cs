// Part of the stand-in for the Unity engine: assets read from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Sprite : Object
    {
    }

    public static class Resources
    {
        private static Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>
        /// This loads only a TextAsset, unlike Unity's Load(string), which returns an asset of any
        /// type.
        /// </summary>
        public static Object Load(string path)
        {
            return Load<TextAsset>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            if (!cache.TryGetValue(key, out Object asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
                    asset = new Sprite { name = path };
                else if (typeof(T) == typeof(TextAsset))
                {
                    string text = File.Exists(file + ".xml") ? file + ".xml" : File.Exists(file + ".txt") ? file + ".txt" : null;
                    if (text != null)
                        asset = new TextAsset { name = path, text = File.ReadAllText(text) };
                }
                cache[key] = asset;
            }
            return asset as T;
        }
    }
}
