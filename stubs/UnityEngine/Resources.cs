// Part of the plain stand-in for Unity's engine API (not Unity's code): Resources.Load from the player's
// registered prefabs and from the resources folders on disk (the first that holds the name).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly string[] extensions = { ".png", ".jpg", ".jpeg", ".txt", ".bytes", ".wav", ".mp3", ".ogg" };

        public static Object Load(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            string[] parts = path.Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0)
            {
                return null;
            }
            if (prefabs.TryGetValue(string.Join("/", parts), out GameObject prefab) && prefab != null)
            {
                return prefab;
            }
            string file = null;
            int rank = extensions.Length;
            foreach (string folder in Host.ResourcesFolders)
            {
                string dir = Directory.Exists(folder) ? folder : null;
                for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                {
                    string exact = Path.Combine(dir, parts[i]);
                    dir = Directory.Exists(exact) ? exact : Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
                }
                if (dir == null || file != null)
                {
                    continue;
                }
                foreach (string f in Directory.GetFiles(dir))
                {
                    int r = Array.IndexOf(extensions, Path.GetExtension(f).ToLowerInvariant());
                    if (r >= 0 && r < rank && string.Equals(Path.GetFileNameWithoutExtension(f), parts[^1], StringComparison.OrdinalIgnoreCase))
                    {
                        file = f;
                        rank = r;
                    }
                }
            }
            if (file == null)
            {
                return null;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            if (rank < 3)
            {
                Texture2D t = new Texture2D(0, 0, TextureFormat.ARGB32, false) { name = name };
                return t.LoadImage(File.ReadAllBytes(file)) ? t : null;
            }
            if (rank < 5)
            {
                return new TextAsset(File.ReadAllText(file)) { name = name };
            }
            return new AudioClip { name = name };
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}
