// Stand-in for NGUI's NGUITools, NGUIText, NGUIJson and RealTime, with the project's own NGUITools additions.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public static class NGUITools
{
    static bool mLoaded;
    static float mGlobalVolume = 1f;
    static AudioSource mSource;

    public static float soundVolume
    {
        get
        {
            if (!mLoaded)
            {
                mLoaded = true;
                mGlobalVolume = PlayerPrefs.GetFloat("Sound", 1f);
            }
            return mGlobalVolume;
        }
        set
        {
            if (mGlobalVolume != value)
            {
                mLoaded = true;
                mGlobalVolume = value;
                PlayerPrefs.SetFloat("Sound", value);
            }
        }
    }

    public static AudioSource PlaySound(AudioClip clip)
    {
        return PlaySound(clip, 1f, 1f);
    }

    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        volume *= soundVolume;
        if (clip == null || volume <= 0.01f)
        {
            return null;
        }
        // The source lives on the main camera, or on a new object when there is none, and no
        // AudioListener is looked for or added; NGUI plays through the object that holds the
        // active AudioListener and adds one to a camera when none exists.
        if (mSource == null)
        {
            GameObject go = Camera.main != null ? Camera.main.gameObject : new GameObject("NGUI Sound");
            mSource = go.GetComponent<AudioSource>();
            if (mSource == null)
            {
                mSource = go.AddComponent<AudioSource>();
            }
        }
        mSource.pitch = pitch;
        mSource.PlayOneShot(clip, volume);
        return mSource;
    }

    public static int RandomRange(int min, int max)
    {
        return min == max ? min : UnityEngine.Random.Range(min, max + 1);
    }

    public static WWW OpenURL(string url)
    {
        WWW www = null;
        try
        {
            www = new WWW(url);
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.Message);
        }
        return www;
    }

    public static Camera FindCameraByLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (UICamera uc in UICamera.list)
        {
            Camera c = uc.cachedCamera;
            if (c != null && (c.cullingMask & mask) != 0)
            {
                return c;
            }
        }
        if (Camera.main != null && (Camera.main.cullingMask & mask) != 0)
        {
            return Camera.main;
        }
        foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
        {
            if (cam.enabled && (cam.cullingMask & mask) != 0)
            {
                return cam;
            }
        }
        return null;
    }

    public static bool IsChild(Transform parent, Transform child)
    {
        for (; parent != null && child != null; child = child.parent)
        {
            if (child == parent)
            {
                return true;
            }
        }
        return false;
    }

    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(parent, go);
        return go;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null)
        {
            Attach(parent, go);
        }
        return go;
    }

    public static Component AddChild(GameObject parent, string typeName)
    {
        GameObject go = AddChild(parent);
        go.name = typeName;
        return go.AddComponent(typeName);
    }

    public static GameObject SetChild(GameObject parent, GameObject child)
    {
        Attach(parent, child);
        return child;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (parent == null)
        {
            return;
        }
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    internal static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = 0;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
        {
            depth = Mathf.Max(depth, w.depth + 1);
        }
        GameObject child = AddChild(go);
        child.name = typeof(T).Name.StartsWith("UI") ? typeof(T).Name.Substring(2) : typeof(T).Name;
        T widget = child.AddComponent<T>();
        // No size is set here, while NGUI gives each new widget a width and height of 100.
        widget.depth = depth;
        return widget;
    }

    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        // The sprite type is left unchanged here; NGUI makes it Sliced when the atlas sprite has a
        // border and Simple otherwise.
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static UISprite SetSprite(UISprite sprite, UIAtlas atlas, string spriteName)
    {
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    public static UISprite SetSprite(UISprite sprite, string atlasName, string spriteName)
    {
        return SetSprite(sprite, (UIAtlas)CallGame("NGUIResourceMgr", "GetAtlas", atlasName), spriteName);
    }

    internal static object CallGame(string typeName, string method, string arg)
    {
        foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type t = asm.GetType(typeName);
            if (t != null)
            {
                return t.GetMethod(method, new[] { typeof(string) }).Invoke(null, BindingFlags.DoNotWrapExceptions, null, new object[] { arg }, null);
            }
        }
        return null;
    }

    public static void AddWidgetCollider(GameObject go)
    {
        // Unlike NGUI, a null go is not skipped, a box is added even when another kind of collider
        // is present, which NGUI leaves alone, and the new box is not made a trigger.
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = go.AddComponent<BoxCollider>();
        }
        Bounds b = CalculateRelativeWidgetBounds(go.transform, go.transform, false);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
    }

    internal static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
    {
        return WidgetBounds(relativeTo, content.GetComponentsInChildren<UIWidget>(considerInactive), considerInactive);
    }

    internal static Bounds WidgetBounds(Transform relativeTo, UIWidget[] widgets, bool considerInactive)
    {
        Vector3 min = Vector3.zero, max = Vector3.zero;
        bool first = true;
        foreach (UIWidget w in widgets)
        {
            if (!considerInactive && !w.enabled)
            {
                continue;
            }
            foreach (Vector3 c in w.localCorners)
            {
                Vector3 v = relativeTo.InverseTransformPoint(w.cachedTransform.TransformPoint(c));
                if (first)
                {
                    min = max = v;
                    first = false;
                }
                min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
                max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
            }
        }
        return new Bounds((min + max) * 0.5f, max - min);
    }

    public static T AddMissingComponent<T>(this GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        return comp != null ? comp : go.AddComponent<T>();
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null)
            {
                return comp;
            }
        }
        return null;
    }

    public static Transform FindChild(GameObject parent, string name)
    {
        foreach (Transform child in parent.transform)
        {
            Transform found = child.name == name ? child : FindChild(child.gameObject, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        // Unlike NGUI, a GameObject is not deactivated before Object.Destroy, so it stays active
        // until Unity removes it after the current Update loop; a Transform is handed to
        // Object.Destroy itself rather than its GameObject, and edit mode gets no
        // DestroyImmediate.
        if (obj is GameObject)
        {
            (obj as GameObject).transform.parent = null;
        }
        Object.Destroy(obj);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
        {
            return;
        }
        if (state)
        {
            Activate(go.transform);
        }
        else
        {
            go.SetActive(false);
        }
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; ++i)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < t.childCount; ++i)
        {
            Activate(t.GetChild(i));
        }
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetLayer(child.gameObject, layer);
        }
    }

    public static void SetTag(GameObject go, string tag)
    {
        go.tag = tag;
        foreach (Transform child in go.transform)
        {
            SetTag(child.gameObject, tag);
        }
    }

    public static void SetWindowText(GameObject go, string text)
    {
        UILabel label = go.GetComponentInChildren<UILabel>(true);
        if (label != null)
        {
            label.text = text;
        }
    }

    public static T[] ToArray<T>(ArrayList list)
    {
        return list == null ? null : (T[])list.ToArray(typeof(T));
    }

    public static string[] GetFileList(string dir)
    {
        return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new string[0];
    }

    public static bool IsTargetFileType(string path, string ext)
    {
        return path.EndsWith(ext, StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsXmlFile(string path)
    {
        return IsTargetFileType(path, ".xml");
    }

    public static void PlayGroupTween(GameObject go, int group)
    {
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
        {
            if (tw.tweenGroup == group)
            {
                tw.Restart();
            }
        }
    }

    public static void PlayAllGroupTween(GameObject go)
    {
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
        {
            tw.Restart();
        }
    }

    public static void StopUITween(GameObject go, bool toEnd)
    {
        foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
        {
            if (toEnd)
            {
                tw.SetCurrentValueToEndEx();
            }
            tw.enabled = false;
        }
    }

    public static void PlayAllParticle(GameObject go)
    {
        foreach (ParticleSystem ps in go.GetComponentsInChildren<ParticleSystem>(true))
        {
            ps.Clear();
            ps.Play();
        }
    }
}

public static class NGUIText
{
    public static Color ParseColor(string text, int offset)
    {
        // A character that is not a hex digit makes Convert.ToInt32 throw here, while NGUI reads
        // such a character as 15.
        int r = Convert.ToInt32(text.Substring(offset, 2), 16);
        int g = Convert.ToInt32(text.Substring(offset + 2, 2), 16);
        int b = Convert.ToInt32(text.Substring(offset + 4, 2), 16);
        return new Color(r / 255f, g / 255f, b / 255f);
    }
}

public class RealTime : MonoBehaviour
{
    static RealTime mInst;
    float mRealTime;
    float mRealDelta;

    public static float time
    {
        get { return Inst.mRealTime; }
    }

    public static float deltaTime
    {
        get { return Inst.mRealDelta; }
    }

    static RealTime Inst
    {
        get
        {
            if (mInst == null)
            {
                GameObject go = new GameObject("_RealTime");
                DontDestroyOnLoad(go);
                mInst = go.AddComponent<RealTime>();
                mInst.mRealTime = Time.realtimeSinceStartup;
            }
            return mInst;
        }
    }

    void Update()
    {
        float rt = Time.realtimeSinceStartup;
        mRealDelta = Mathf.Clamp01(rt - mRealTime);
        mRealTime = rt;
    }
}

// JSON text to Hashtable (objects), ArrayList (arrays), double (numbers), string, bool or null, and back.
public static class NGUIJson
{
    public static string jsonEncode(object json)
    {
        StringBuilder sb = new StringBuilder();
        Encode(json, sb);
        return sb.ToString();
    }

    static void Encode(object value, StringBuilder sb)
    {
        if (value == null)
        {
            sb.Append("null");
        }
        else if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
        }
        else if (value is string)
        {
            sb.Append('"');
            foreach (char c in (string)value)
            {
                if (c == '"' || c == '\\')
                    sb.Append('\\').Append(c);
                else if (c < ' ')
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
                else
                    sb.Append(c);
            }
            sb.Append('"');
        }
        else if (value is IDictionary)
        {
            string sep = "{";
            foreach (DictionaryEntry entry in (IDictionary)value)
            {
                sb.Append(sep);
                Encode(entry.Key.ToString(), sb);
                sb.Append(':');
                Encode(entry.Value, sb);
                sep = ",";
            }
            sb.Append(sep == "{" ? "{}" : "}");
        }
        else if (value is IEnumerable)
        {
            string sep = "[";
            foreach (object item in (IEnumerable)value)
            {
                sb.Append(sep);
                Encode(item, sb);
                sep = ",";
            }
            sb.Append(sep == "[" ? "[]" : "]");
        }
        else
        {
            sb.Append(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public static object jsonDecode(string json)
    {
        // A null json throws a NullReferenceException that is not caught here, while NGUI's
        // decoder returns null for it.
        int i = 0;
        try
        {
            object value = Parse(json, ref i);
            Skip(json, ref i);
            return i == json.Length ? value : null;
        }
        catch (FormatException)
        {
            return null;
        }
        catch (ArgumentOutOfRangeException)
        {
            return null;
        }
        catch (IndexOutOfRangeException)
        {
            return null;
        }
    }

    static void Skip(string s, ref int i)
    {
        while (i < s.Length && char.IsWhiteSpace(s[i]))
        {
            ++i;
        }
    }

    static void Expect(string s, ref int i, char c)
    {
        Skip(s, ref i);
        if (s[i++] != c)
        {
            throw new FormatException();
        }
    }

    static object Parse(string s, ref int i)
    {
        Skip(s, ref i);
        char c = s[i];
        if (c == '{')
        {
            Hashtable table = new Hashtable();
            ++i;
            Skip(s, ref i);
            if (s[i] == '}')
            {
                ++i;
                return table;
            }
            do
            {
                Skip(s, ref i);
                string key = ParseString(s, ref i);
                Expect(s, ref i, ':');
                table[key] = Parse(s, ref i);
                Skip(s, ref i);
            }
            while (s[i++] == ',');
            if (s[i - 1] != '}')
            {
                throw new FormatException();
            }
            return table;
        }
        if (c == '[')
        {
            ArrayList list = new ArrayList();
            ++i;
            Skip(s, ref i);
            if (s[i] == ']')
            {
                ++i;
                return list;
            }
            do
            {
                list.Add(Parse(s, ref i));
                Skip(s, ref i);
            }
            while (s[i++] == ',');
            if (s[i - 1] != ']')
            {
                throw new FormatException();
            }
            return list;
        }
        if (c == '"')
        {
            return ParseString(s, ref i);
        }
        foreach (string word in new[] { "true", "false", "null" })
        {
            if (string.CompareOrdinal(s, i, word, 0, word.Length) == 0)
            {
                i += word.Length;
                return word == "null" ? null : (object)(word == "true");
            }
        }
        int start = i;
        while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
        {
            ++i;
        }
        return double.Parse(s.Substring(start, i - start), System.Globalization.CultureInfo.InvariantCulture);
    }

    static string ParseString(string s, ref int i)
    {
        if (s[i++] != '"')
        {
            throw new FormatException();
        }
        StringBuilder sb = new StringBuilder();
        for (char c = s[i++]; c != '"'; c = s[i++])
        {
            if (c != '\\')
            {
                sb.Append(c);
                continue;
            }
            c = s[i++];
            switch (c)
            {
                case 'b': sb.Append('\b'); break;
                case 'f': sb.Append('\f'); break;
                case 'n': sb.Append('\n'); break;
                case 'r': sb.Append('\r'); break;
                case 't': sb.Append('\t'); break;
                case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                default: sb.Append(c); break;
            }
        }
        return sb.ToString();
    }
}
