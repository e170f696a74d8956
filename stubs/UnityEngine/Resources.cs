// Stand-in for Unity's Resources and AssetBundle: assets read from Assets/ in the formats of PrefabFormat.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, AssetEntry> s_files = new Dictionary<string, AssetEntry>();
        static readonly Dictionary<string, Object> s_blanks = new Dictionary<string, Object>();

        static string Root
        {
            get { return Path.Combine(Application.dataPath, "Resources"); }
        }

        static AssetEntry Entry(string file)
        {
            AssetEntry e;
            if (!s_files.TryGetValue(file, out e))
                s_files[file] = e = AssetFormat.FromFile(file);
            return e;
        }

        static IEnumerable<string> Files(string dir, SearchOption option)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", option).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(Root, path), name = Path.GetFileName(full);
            foreach (string file in Files(Path.GetDirectoryName(full), SearchOption.TopDirectoryOnly))
            {
                if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                    continue;
                Object o = Entry(file).Match(type);
                if (o != null)
                    return o;
            }
            // Missing art and effects load as blank placeholders; missing data stays null.
            bool effect = path.StartsWith("effect/", StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(typeof(GameObject));
            if (!AssetFormat.IsArt(type) && !effect)
                return null;
            string key = type.FullName + ":" + path;
            Object blank;
            if (!s_blanks.TryGetValue(key, out blank))
                s_blanks[key] = blank = effect ? GameObject.CreateAsset(name) : AssetFormat.Blank(type, name);
            return blank;
        }

        public static Object[] LoadAll(string path, Type type)
        {
            return Files(Path.Combine(Root, path), SearchOption.AllDirectories).Select(f => Entry(f).Match(type)).Where(o => o != null).ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            // This stub only drops the asset from its caches, so a later Load builds a new object
            // and the old one is left as it is; Unity frees the asset's data and, if the scene
            // still uses it, reloads it into the same object.
            foreach (var kv in s_files.Where(kv => ReferenceEquals(kv.Value.Loaded, assetToUnload)).ToList())
                s_files.Remove(kv.Key);
            foreach (var kv in s_blanks.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).ToList())
                s_blanks.Remove(kv.Key);
        }

        // Loaded assets stay cached, as Unity keeps assets still in use; unreferenced managed memory goes to the GC.
        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            return new AsyncOperation { done = true };
        }
    }

    public sealed class AssetBundle : Object
    {
        readonly List<AssetEntry> m_entries;

        AssetBundle(byte[] data)
        {
            m_entries = AssetFormat.ParseBundle(data, (n, t) =>
            {
                Object o = Load(n, t);
                return o != null ? o : Resources.Load(n, t);
            });
        }

        internal static AssetBundle FromBytes(byte[] data)
        {
            return new AssetBundle(data);
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? new AssetBundle(File.ReadAllBytes(path)) : null;
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            // In Unity the request finishes on a later frame, but this stub parses the whole
            // bundle here and hands back a request that is already done.
            return new AssetBundleCreateRequest { assetBundle = new AssetBundle(binary), done = true };
        }

        public Object Load(string name, Type type)
        {
            return m_entries.Where(e => e.name == name).Select(e => e.Match(type)).FirstOrDefault(o => o != null);
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest { asset = Load(name, type), done = true };
        }

        public Object[] LoadAll(Type type)
        {
            return m_entries.Select(e => e.Match(type)).Where(o => o != null).ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (AssetEntry e in m_entries)
                    DestroyImmediate(e.Loaded);
            m_entries.Clear();
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
