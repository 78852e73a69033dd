// Stand-in for the game engine's assets: Resources (prefabs the host registers, and files under
// the data folder's Resources/), TextAsset, Sprite, Texture, AudioClip, and AssetBundle files.
// A plain replacement for this project's scripts with only the members they call. Its bundle is
// a zip archive: one entry per asset named "<asset>.<ext>" (.png sprite or texture, .wav/.ogg
// audio, .prefab a GameObject whose text names the sprite it shows, any other a TextAsset),
// and the manifest bundle holds an "AssetBundleManifest" entry of "bundle: dep, dep" lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    internal static class AssetFiles
    {
        private static readonly string[] images = { ".png", ".jpg" };
        private static readonly string[] sounds = { ".wav", ".ogg", ".mp3" };

        /// <summary>Makes an asset of the wanted type from a file's bytes, or null when the file holds another kind.</summary>
        internal static Object Create(Type want, string fileName, byte[] bytes)
        {
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            Object asset = null;
            if (images.Contains(ext))
            {
                if (want.IsAssignableFrom(typeof(Texture))) asset = new Texture();
                else if (want == typeof(Sprite)) asset = new Sprite();
            }
            else if (sounds.Contains(ext))
            {
                if (want.IsAssignableFrom(typeof(AudioClip))) asset = new AudioClip();
            }
            else if (ext == ".prefab")
            {
                if (want.IsAssignableFrom(typeof(GameObject))) asset = Prefab(Encoding.UTF8.GetString(bytes).Trim());
            }
            else if (want.IsAssignableFrom(typeof(TextAsset)))
            {
                asset = new TextAsset(bytes);
            }
            if (asset != null) asset.name = Path.GetFileNameWithoutExtension(fileName);
            return asset;
        }

        private static GameObject Prefab(string spriteName)
        {
            GameObject go = new GameObject(spriteName, false, false);
            go.Attach(new SpriteRenderer
            {
                sprite = AssetBundle.loaded.SelectMany(b => b.LoadAllAssets<Sprite>()).FirstOrDefault(s => s.name == spriteName)
            });
            return go;
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Stand-in only: makes an object loadable under a path; a GameObject becomes a prefab.</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject) EngineLoop.MakePrefab((GameObject)asset);
            registered[path] = asset;
        }

        private static string Root { get { return Application.dataPath + "/Resources/"; } }

        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (registered.TryGetValue(path, out asset) && asset is T) return (T)asset;
            string dir = Path.GetDirectoryName(Root + path);
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                .Select(f => AssetFiles.Create(typeof(T), f, File.ReadAllBytes(f))).OfType<T>().FirstOrDefault();
        }

        /// <summary>Every asset of the type in the folder at path, or the asset at path itself.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (!Directory.Exists(Root + path))
            {
                T single = Load<T>(path);
                return single == null ? new T[0] : new[] { single };
            }
            return Directory.GetFiles(Root + path, "*", SearchOption.AllDirectories).OrderBy(f => f)
                .Select(f => AssetFiles.Create(typeof(T), f, File.ReadAllBytes(f))).OfType<T>().ToArray();
        }
    }

    public class AssetBundle : Object
    {
        internal static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

        /// <summary>Null, with an error on the log, when the file is missing, not a bundle, or already loaded.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            if (loaded.Any(b => b.name == Path.GetFileName(path)))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            AssetBundle bundle = new AssetBundle { name = Path.GetFileName(path) };
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(path))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            entry.Open().CopyTo(ms);
                            bundle.entries[entry.FullName] = ms.ToArray();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")");
                return null;
            }
            loaded.Add(bundle);
            return bundle;
        }

        public Object LoadAsset(string name) { return LoadAsset<Object>(name); }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (name == "AssetBundleManifest" && entries.ContainsKey(name))
            {
                return new AssetBundleManifest(Encoding.UTF8.GetString(entries[name])) as T;
            }
            return entries.Where(e => string.Equals(Path.GetFileNameWithoutExtension(e.Key), name, StringComparison.OrdinalIgnoreCase))
                .Select(e => AssetFiles.Create(typeof(T), e.Key, e.Value)).OfType<T>().FirstOrDefault();
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return entries.Select(e => AssetFiles.Create(typeof(T), e.Key, e.Value)).OfType<T>().ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();

        internal AssetBundleManifest(string text)
        {
            foreach (string line in text.Split('\n').Where(l => l.Contains(':')))
            {
                string[] parts = line.Split(':');
                dependencies[parts[0].Trim()] = parts[1].Split(',').Select(d => d.Trim()).Where(d => d.Length > 0).ToArray();
            }
        }

        public string[] GetAllDependencies(string assetBundleName)
        {
            string[] deps;
            return dependencies.TryGetValue(assetBundleName, out deps) ? deps : new string[0];
        }
    }
}
