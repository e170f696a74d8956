// Stand-in for Unity's Java bridge: a Java class is the C# type of the same full name in the "Android" stand-in assembly.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }

    public class AndroidJavaObject
    {
        readonly object m_target;
        readonly Type m_type;

        internal AndroidJavaObject(object target, Type type)
        {
            m_target = target;
            m_type = type;
        }

        // Arguments go one by one, as Java receives them, to the method whose parameters take them.
        object Invoke(string methodName, bool isStatic, object[] args)
        {
            // Unlike Unity's JNI call, this takes the first public method of that name whose
            // parameter count matches and whose parameter types accept each argument, with a null
            // fitting any reference type.
            MethodInfo m = m_type.GetMethods(BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance))
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length
                    && x.GetParameters().Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType : p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok));
            if (m == null)
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no " + (isStatic ? "static " : "") + "method " + methodName + " with " + args.Length + " arguments in " + m_type.FullName);
            try
            {
                return m.Invoke(isStatic ? null : m_target, args.ToArray());
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value, value.GetType());
            if (value == null && !typeof(T).IsValueType || value is T)
                return (T)value;
            throw new AndroidJavaException("java.lang.ClassCastException: " + value + " is not " + typeof(T).Name);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, false, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(methodName, false, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, true, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Convert<T>(Invoke(methodName, true, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            MemberInfo m = m_type.GetMember(fieldName, BindingFlags.Public | BindingFlags.Static).FirstOrDefault();
            if (m == null)
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName + " in " + m_type.FullName);
            // Unlike Unity, this reads a public static property as well as a field.
            return Convert<T>(m is FieldInfo ? ((FieldInfo)m).GetValue(null) : ((PropertyInfo)m).GetValue(null));
        }
    }

    public sealed class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(null, Find(className))
        {
        }

        static Type Find(string className)
        {
            // Outer$Inner is looked up as the .NET nested type Outer+Inner.
            Type t = Assembly.Load("Android").GetType(className.Replace('$', '+'));
            if (t == null)
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return t;
        }
    }
}
