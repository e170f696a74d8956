// Stand-in for Unity's Object: fake null, names, Instantiate and Destroy (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        int m_id = ++s_nextId;
        string m_name = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return o is Object ? this == (Object)o : o == null && !this;
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null);
        }

        static Object Clone(Object original, Action<Transform> place)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.m_id = ++s_nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(go, map);
            foreach (var kv in map)
                if (kv.Key is Component && !(kv.Key is Transform))
                    CopyFields(kv.Key, kv.Value, map);
            root.name = go.name + "(Clone)";
            place?.Invoke(root.transform);
            root.SetAssetTree(false);
            root.RefreshTree();
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name, true);
            map[src] = dst;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.activeSelfField = src.activeSelf;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                    continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour)
                    ((Behaviour)nc).enabledField = ((Behaviour)c).enabledField;
                dst.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in st)
                CloneTree(child.gameObject, map).transform.SetParent(dt, false);
            return dst;
        }

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            bool script = src.GetType().Assembly.GetName().Name == "Assembly-CSharp";
            for (Type t = src.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (script && (f.IsInitOnly || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null))
                        continue;
                    object v = CopyValue(f.GetValue(src), f.FieldType, map);
                    if (v != Skip)
                        f.SetValue(dst, v);
                }
            }
        }

        /// <summary>
        /// A null field of a serializable script class is copied as null here, whereas Unity's
        /// serializer never leaves such a field null after cloning.
        /// </summary>
        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || type.IsValueType)
                return v;
            if (v is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)v, out mapped) ? mapped : v;
            }
            Type vt = v.GetType();
            if (v is Array)
            {
                Array a = (Array)v, na = Array.CreateInstance(vt.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    na.SetValue(CopyElement(a.GetValue(i), vt.GetElementType(), map), i);
                return na;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v)
                    nl.Add(CopyElement(e, vt.GetGenericArguments()[0], map));
                return nl;
            }
            if (vt.Assembly.GetName().Name != "Assembly-CSharp")
                return vt.Namespace != null && vt.Namespace.StartsWith("System") ? Skip : v;
            if (!vt.IsDefined(typeof(SerializableAttribute), false))
                return Skip;
            object r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
            foreach (FieldInfo f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object c = CopyValue(f.GetValue(v), f.FieldType, map);
                f.SetValue(r, c == Skip ? null : c);
            }
            return r;
        }

        static object CopyElement(object v, Type type, Dictionary<Object, Object> map)
        {
            object c = CopyValue(v, type, map);
            return c == Skip ? v : c;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
                EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyObject(Object obj, float t = 0f)
        {
            Destroy(obj, t);
        }

        /// <summary>
        /// This stub has no check for assets, unlike Unity, which refuses to destroy an asset with
        /// DestroyImmediate unless destroying assets is explicitly allowed.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj)
                obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }

        /// <summary>
        /// The body is empty in this stub, so nothing is kept alive across scene loads, and
        /// EngineLoop.Reset destroys such objects like any other.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in EngineLoop.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    list.Add(go);
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour) || ((Behaviour)c).enabled))
                        list.Add(c);
            }
            return list.ToArray();
        }
    }
}
