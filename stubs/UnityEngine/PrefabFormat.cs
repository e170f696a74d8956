// Stand-in for Unity's serialized asset formats: this engine stand-in reads its own plain text files.
//
// Resources files (under Assets/Resources, loaded by path without extension), by extension:
//   .prefab                         a prefab (format below)
//   .png .jpg .jpeg .tga .psd       Texture2D (size from a PNG header, else 64x64; no pixels)
//   .mp3 .ogg .wav                  AudioClip (blank)
//   .anim / .mat                    AnimationClip / Material (blank)
//   anything else                   TextAsset (bytes as they are)
//
// Prefab: one object per line, indented by spaces; a deeper line belongs to the line above it.
//   Name                    an object, named without ':' (the first is the root; deeper ones are children)
//     active: false         under an object: active, a GameObject member (tag, layer) or a Transform
//     localPosition: 0,1,0  member (localPosition, localEulerAngles, localScale)
//     +TypeName             a component, by type name as for AddComponent(string)
//       field: value        a field or property (public or not) of that component
//   Values: numbers, true/false, enum names (flags joined by '|'), text to the end of the line,
//   structs as comma-separated numbers (Vector2/3/4, Color, Quaternion, Rect), arrays and lists as
//   elements separated by ';', "&Child/Sub" for an object of this prefab by path from the root ("&"
//   is the root; a component field gets that object's component), "@path" for an asset (in a bundle
//   first that bundle's asset of that name, then Resources), "null". Lines starting with '#' are
//   comments.
//
// Asset bundle: one text file, one asset per line:
//   Type name               a blank asset (Texture2D, AudioClip, Material, AnimationClip)
//   Texture2D name 128x64   a blank texture of that size
//   TextAsset name <<END    a text asset: the lines up to the line "END", joined by "\n"
//   GameObject name <<END   a prefab in the format above, up to the line "END"
//   The end mark is free, so a bundle can carry another bundle as a text asset. The "atlas_a" text
//   asset is the inner bundle followed by one more byte (a last line "~"), which WWWLoader drops.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal sealed class AssetEntry
    {
        public string name;
        public Type type;
        public Func<Object> make;
        Object m_obj;

        public Object Get()
        {
            if (ReferenceEquals(m_obj, null))
                m_obj = make();
            return m_obj;
        }

        public Object Loaded
        {
            get { return m_obj; }
        }

        public Object Match(Type want)
        {
            if (want.IsAssignableFrom(type))
                return Get();
            if (type == typeof(GameObject) && typeof(Component).IsAssignableFrom(want))
                return ((GameObject)Get()).GetComponent(want);
            return null;
        }
    }

    internal static class AssetFormat
    {
        static readonly Type[] s_art = { typeof(Texture), typeof(AudioClip), typeof(AnimationClip), typeof(Material) };

        internal static bool IsArt(Type type)
        {
            return s_art.Any(a => a.IsAssignableFrom(type));
        }

        internal static Object Blank(Type type, string name, int width = 64, int height = 64)
        {
            Object o = typeof(Texture).IsAssignableFrom(type) ? new Texture2D(width, height) : (Object)Activator.CreateInstance(type);
            o.name = name;
            return o;
        }

        internal static AssetEntry FromFile(string path)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".prefab":
                    return Entry(name, typeof(GameObject), () => ParsePrefab(File.ReadAllText(path), Resources.Load));
                case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd":
                    return Entry(name, typeof(Texture2D), () => Image(name, File.ReadAllBytes(path)));
                case ".mp3": case ".ogg": case ".wav":
                    return Entry(name, typeof(AudioClip), () => Blank(typeof(AudioClip), name));
                case ".anim":
                    return Entry(name, typeof(AnimationClip), () => Blank(typeof(AnimationClip), name));
                case ".mat":
                    return Entry(name, typeof(Material), () => Blank(typeof(Material), name));
                default:
                    return Entry(name, typeof(TextAsset), () => new TextAsset(name, File.ReadAllBytes(path)));
            }
        }

        internal static Texture2D Image(string name, byte[] h)
        {
            bool png = h.Length >= 24 && h[1] == 'P' && h[2] == 'N' && h[3] == 'G';
            return (Texture2D)(png ? Blank(typeof(Texture2D), name, BigEndian(h, 16), BigEndian(h, 20)) : Blank(typeof(Texture2D), name));
        }

        static int BigEndian(byte[] b, int i)
        {
            return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
        }

        static AssetEntry Entry(string name, Type type, Func<Object> make)
        {
            return new AssetEntry { name = name, type = type, make = make };
        }

        internal static List<AssetEntry> ParseBundle(byte[] data, Func<string, Type, Object> assets)
        {
            var list = new List<AssetEntry>();
            string[] lines = Encoding.UTF8.GetString(data).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r').Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                Type type = typeof(Object).Assembly.GetType("UnityEngine." + w[0]);
                if (type == null || w.Length < 2)
                    throw new FormatException("asset bundle line " + (i + 1) + ": " + line);
                string name = w[1], arg = w.Length > 2 ? w[2] : "";
                if (arg.StartsWith("<<"))
                {
                    var body = new List<string>();
                    for (i++; i < lines.Length && lines[i].TrimEnd('\r') != arg.Substring(2); i++)
                        body.Add(lines[i].TrimEnd('\r'));
                    string text = string.Join("\n", body);
                    if (type == typeof(GameObject))
                        list.Add(Entry(name, type, () => ParsePrefab(text, assets)));
                    else
                        list.Add(Entry(name, typeof(TextAsset), () => new TextAsset(name, Encoding.UTF8.GetBytes(text))));
                }
                else
                {
                    int[] size = arg.Length > 0 ? arg.Split('x').Select(int.Parse).ToArray() : new[] { 64, 64 };
                    list.Add(Entry(name, type, () => Blank(type, name, size[0], size[1])));
                }
            }
            return list;
        }

        internal static GameObject ParsePrefab(string text, Func<string, Type, Object> assets)
        {
            GameObject root = null;
            var stack = new Stack<KeyValuePair<int, Object>>();
            var values = new List<Tuple<Object, string, string, int>>();
            var inactive = new List<GameObject>();
            string[] lines = text.Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].TrimEnd('\r');
                string body = line.Trim();
                if (body.Length == 0 || body[0] == '#')
                    continue;
                int indent = line.Length - line.TrimStart().Length;
                while (stack.Count > 0 && stack.Peek().Key >= indent)
                    stack.Pop();
                Object top = stack.Count > 0 ? stack.Peek().Value : null;
                int colon = body.IndexOf(':');
                if (body[0] == '+' && top is GameObject)
                {
                    GameObject go = (GameObject)top;
                    string typeName = body.Substring(1).Trim();
                    Component c = typeName == "Transform" ? go.transform : go.AddComponent(typeName);
                    if (c == null)
                        throw new FormatException("prefab line " + (n + 1) + ": no component type " + typeName);
                    stack.Push(new KeyValuePair<int, Object>(indent, c));
                }
                else if (colon > 0 && top != null)
                {
                    string key = body.Substring(0, colon).Trim(), value = body.Substring(colon + 1).Trim();
                    if (top is GameObject && key == "active")
                    {
                        if (value == "false")
                            inactive.Add((GameObject)top);
                    }
                    else
                        values.Add(Tuple.Create(top, key, value, n + 1));
                }
                else if (top is GameObject || root == null)
                {
                    GameObject go = GameObject.CreateAsset(body);
                    if (root == null)
                        root = go;
                    else
                        go.transform.parent = ((GameObject)top).transform;
                    stack.Push(new KeyValuePair<int, Object>(indent, go));
                }
                else
                    throw new FormatException("prefab line " + (n + 1) + ": " + body);
            }
            Func<string, Type, Object> resolve = (s, t) =>
            {
                if (s[0] == '@')
                    return assets(s.Substring(1), t);
                Transform tr = s == "&" ? root.transform : root.transform.Find(s.Substring(1));
                if (s[0] != '&' || tr == null)
                    throw new FormatException("prefab reference " + s + " not found");
                return t.IsAssignableFrom(typeof(GameObject)) ? tr.gameObject : tr.gameObject.GetComponent(t);
            };
            foreach (var v in values)
            {
                object target = v.Item1;
                if (target is GameObject && Member(typeof(GameObject), v.Item2) == null)
                    target = ((GameObject)target).transform;
                MemberInfo m = Member(target.GetType(), v.Item2);
                if (m == null)
                    throw new FormatException("prefab line " + v.Item4 + ": no member " + v.Item2 + " in " + target.GetType().Name);
                if (m is FieldInfo)
                    ((FieldInfo)m).SetValue(target, Parse(v.Item3, ((FieldInfo)m).FieldType, resolve));
                else
                    ((PropertyInfo)m).SetValue(target, Parse(v.Item3, ((PropertyInfo)m).PropertyType, resolve));
            }
            foreach (GameObject go in inactive)
                go.SetActive(false);
            return root;
        }

        static MemberInfo Member(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null)
                    return f;
                PropertyInfo p = t.GetProperties(flags).FirstOrDefault(x => x.Name == name && x.CanWrite);
                if (p != null)
                    return p;
            }
            return null;
        }

        static object Parse(string s, Type t, Func<string, Type, Object> resolve)
        {
            if (t == typeof(string))
                return s;
            if (t.IsEnum)
                return Enum.Parse(t, s.Replace('|', ','), true);
            bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
            if (t.IsArray || list)
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                string[] parts = s.Length == 0 ? new string[0] : s.Split(';');
                IList r = t.IsArray ? Array.CreateInstance(e, parts.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < parts.Length; i++)
                {
                    object o = Parse(parts[i].Trim(), e, resolve);
                    if (t.IsArray)
                        r[i] = o;
                    else
                        r.Add(o);
                }
                return r;
            }
            if (typeof(Object).IsAssignableFrom(t))
                return s.Length == 0 || s == "null" ? null : resolve(s, t);
            if (t.IsPrimitive)
                return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            string[] nums = s.Split(',');
            ConstructorInfo ctor = t.GetConstructors().First(c => c.GetParameters().Length == nums.Length);
            ParameterInfo[] ps = ctor.GetParameters();
            return ctor.Invoke(nums.Select((x, i) => Convert.ChangeType(x.Trim(), ps[i].ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
    }
}
