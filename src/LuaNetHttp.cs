/*
 * Static bridge for Lua scripts that forwards outgoing data to HtttpManager and reads the reply
 * currently being dispatched. s_ht is a cursor into that reply and lastHt is a stack of parent
 * tables, so SetLevel descends into nested tables and SetLastLevel climbs back. ProcessListMsg
 * calls ResetLevel before each message's handlers, which points the cursor at the current level
 * and empties the stack. Most readers return 0, null or an empty string instead of throwing.
 */
using System;
using System.Collections;
using UnityEngine;

class LuaNetHttp
{
    static Hashtable s_ht = null;
    static ArrayList lastHt = new ArrayList();
    public LuaNetHttp()
    {

    }
    public static void RequestHttp(string strURL)
    {
        if (string.IsNullOrEmpty(strURL))
        {
            return;
        }

        HtttpManager.Instance().RequestHttp(strURL);
        // StartWait runs even when HtttpManager refuses the request as too quick.
        LuaSystem.Instance().RunScript("StartWait()");
    }

    public static void AddIntKeyValue(string strKey, int nValue)
    {
        if (string.IsNullOrEmpty(strKey))
        {
            return;
        }
        HtttpManager.Instance().AddSendData(strKey, nValue.ToString());
    }
    /// <summary>
    /// The float is formatted with the current culture before it becomes a query value and a
    /// signature entry.
    /// </summary>
    public static void AddFloatKeyValue(string strKey, float fValue)
    {
        if (string.IsNullOrEmpty(strKey))
        {
            return;
        }
        HtttpManager.Instance().AddSendData(strKey, fValue.ToString());
    }
    public static void AddStringKeyValue(string strKey, string strValue)
    {
        if (string.IsNullOrEmpty(strKey))
        {
            return;
        }
        HtttpManager.Instance().AddSendData(strKey, strValue);
    }

    public static void SendMsg(bool bWait)
    {
        HtttpManager.Instance().SendMsg(bWait);
    }
    public static void ReSendMsg()//用Waiting的时候可以重发
    {
        HtttpManager.Instance().ReSendMsg(true);
    }
    public static void CancelReSendMsg()
    {
        HtttpManager.Instance().CancelReSendMsg();
    }

    /// <summary>
    /// Unlike the HtttpManager version, a missing key returns 0 without logging, and parse failures
    /// are caught and also give 0.
    /// </summary>
    public static int GetIntKeyValue(string strKey)
    {
        if (s_ht == null)
        {
            Debug.LogError("Hashtable is null:");
            return 0;
        }

        if (!s_ht.ContainsKey(strKey))
        {
            return 0;
        }

        try
        {
            if (s_ht[strKey] is string)
                return int.Parse(s_ht[strKey] as string);
            else if (s_ht[strKey] is double)
                return (int)(double)s_ht[strKey];
            else
                return int.Parse(s_ht[strKey] as string);
        }
        catch (Exception e)
        {
            Debug.Log("GetIntKeyValue failed!" + e.Message + "key:" + strKey);
        }
        return 0;
    }
    /// <summary>
    /// Returns null when there is no cursor or the key is missing, and an empty string when reading
    /// throws.
    /// </summary>
    public static string GetStringKeyValue(string strKey)
    {
        if (s_ht == null)
        {
            Debug.LogError("Hashtable is null:");
            return null;
        }

        if (!s_ht.ContainsKey(strKey))
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return null;
        }
        try
        {
            if (s_ht[strKey] is string)
                return s_ht[strKey] as string;
            else if (s_ht[strKey] is double)
                return s_ht[strKey].ToString();
            else
                return s_ht[strKey] as string;
        }
        catch (Exception e)
        {
            Debug.Log("GetStringKeyValue failed!" + e.Message + "key:" + strKey);
        }

        return string.Empty;
    }

    /// <summary>
    /// Only a value whose exact type is Hashtable is returned; any other value gives null.
    /// </summary>
    public static Hashtable GetHashKeyValue(string strKey)
    {
        if (s_ht == null)
        {
            Debug.LogError("Hashtable is null:");
            return null;
        }

        if (!s_ht.ContainsKey(strKey))
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return null;
        }

        if (!s_ht.ContainsKey(strKey))
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return null;
        }

        try
        {
            if (s_ht[strKey].GetType() == typeof(Hashtable))
            {
                return s_ht[strKey] as Hashtable;
            }
            else
            {
                return null;
            }
        }
        catch (Exception e)
        {
            Debug.Log("GetStringKeyValue failed!" + e.Message + "key:" + strKey);
        }
        return null;
    }
    public static void ResetLevel()
    {
        s_ht = HtttpManager.Instance().mHashTableRecv;
        lastHt.Clear();
    }
    /// <summary>
    /// An empty stack leaves the cursor where it is.
    /// </summary>
    public static void SetLastLevel()
    {
        if (lastHt == null)
            return;
        if (lastHt.Count < 1)
            return;
        s_ht = lastHt[lastHt.Count - 1] as Hashtable;
        lastHt.RemoveAt(lastHt.Count - 1);
    }
    /// <summary>
    /// Returns "ok" and pushes the parent only when the value is a table; otherwise the cursor is
    /// unchanged and the result is null. For a reply {player {hp 5}}, SetLevel("player") gives
    /// "ok", GetIntKeyValue("hp") gives 5, and SetLastLevel restores the top.
    /// </summary>
    public static string SetLevel(string strKey)
    {
        if ((s_ht == null) || (!s_ht.ContainsKey(strKey)))
            return null;

        Hashtable htChild = s_ht[strKey] as Hashtable;
        if (htChild != null)
        {
            lastHt.Add(s_ht);
            s_ht = htChild;
            return "ok";
        }
        return null;
    }
    public static string GetDataValue(string strKey)
    {
        return GetStringKeyValue(strKey);
    }
    public static bool HasKey(string strKey)
    {
        if (s_ht != null && s_ht.ContainsKey(strKey))
            return true;
        else
            return false;
    }
}
