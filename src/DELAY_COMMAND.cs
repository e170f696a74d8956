/*
 * Holds a named command plus a bag of keyed parameters in a Hashtable, where each value is a
 * string or a GameObject. AddString and AddGameObject both write by key, so adding an existing key
 * replaces its old value, even one of the other kind. GetObject and GetString read the values back
 * and check the stored type before returning.
 */
using UnityEngine;
using System.Collections;

public class DELAY_COMMAND
{
    public string strLua = string.Empty;

    private System.Collections.Hashtable msetParam = new System.Collections.Hashtable();

    public string strCommand
    {
        get;
        set;
    }

    public string strAssetName
    {
        get;
        set;
    }

    public string strResName
    {
        get;
        set;
    }

    public void AddString(string strKey, string strValue)
    {
        msetParam[strKey] = strValue;
    }

    public void AddGameObject(string strKey, GameObject Obj)
    {
        msetParam[strKey] = Obj;
    }

    public GameObject GetObject(string strKey)
    {
        if (msetParam == null)
        {
            UnityEngine.Debug.LogError("msetParam is null");
            return null;
        }

        if (!msetParam.ContainsKey(strKey))
        {
            UnityEngine.Debug.LogError("msetParam has not key:" + strKey);
            return null;
        }

        // The match is on the exact runtime type, so a string stored under this key gives null
        // here rather than an error.
        if(msetParam[strKey].GetType() == typeof(GameObject))
        {
            return msetParam[strKey] as GameObject;
        }

        return null;
    }

    public string GetString(string strKey)
    {
        if (msetParam == null)
        {
            UnityEngine.Debug.LogError("msetParam is null");
            return null;
        }

        if (!msetParam.ContainsKey(strKey))
        {
            // Unlike GetObject, a missing key returns null silently, with nothing logged.
            return null;
        }

        if (msetParam[strKey] is string)
        {
            return msetParam[strKey] as string;
        }
        else if (msetParam[strKey] is double)
        {
            return msetParam[strKey].ToString();
        }

        return msetParam[strKey] as string;
    }
}
