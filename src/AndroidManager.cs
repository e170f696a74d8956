/*
 * Wraps calls from the game into the Android activity through Unity's JNI bridge. Instance()
 * lazily creates one shared object, and its constructor looks up UnityPlayer.currentActivity. If
 * that lookup fails, the field stays null and every call becomes a no-op; the generic forms then
 * return default(T), such as false for IsLogin or 0 for an error code.
 */
using System;
using UnityEngine;

public class AndroidManager
{
    public static AndroidManager s_AndroidManager;

    public AndroidManager()
    {
        Init();
    }
    public static AndroidManager Instance()
    {
        if (s_AndroidManager == null)
        {
            s_AndroidManager = new AndroidManager();
        }
        return s_AndroidManager;
    }

    private AndroidJavaObject currentActivity;
    private bool Init()
    {
        try
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
            // A failed lookup is logged and forwarded but not rethrown, so construction still
            // completes and Init still returns true.
            ErrorHandle.Instance().HandleException(e);
        }
        return true;
    }

    /// <summary>
    /// Unlike the CallStatic forms, this does not catch exceptions thrown from the Java side, so
    /// they reach the caller.
    /// </summary>
    public void Call(string funcName, params object[] args)
    {
        if (currentActivity != null)
            currentActivity.Call(funcName, args);
    }

    public T Call<T>(string funcName, params object[] args)
    {
        T retValue = default(T);
        if (currentActivity != null)
            retValue = currentActivity.Call<T>(funcName, args);
        return retValue;
    }

    public void CallStatic(string funcName, params object[] args)
    {
        try
        {
            if (currentActivity != null)
                currentActivity.CallStatic(funcName, args);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
            ErrorHandle.Instance().HandleException(e);
        }
    }

    public T CallStatic<T>(string funcName, params object[] args)
    {
        T retValue = default(T);
        try
        {
            if (currentActivity != null)
                retValue = currentActivity.CallStatic<T>(funcName, args);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning(e.Message);
            ErrorHandle.Instance().HandleException(e);
        }
        return retValue;
    }
}
