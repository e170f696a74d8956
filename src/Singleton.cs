/*
 * Lazy singleton base: the first read of Instance creates one T with its parameterless
 * constructor, without locking.
 */
using UnityEngine;

public abstract class Singleton<T> where T : new()
{
    protected Singleton()
    {
    }

	private static T s_Instance;
    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
				s_Instance = new T();
            }
            return s_Instance;
        }
    }
} // 通过使用基类，其他类型想要成为单件只要派生自Singleton即可。
