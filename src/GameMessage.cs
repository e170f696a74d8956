/*
 * Loads key-to-text pairs from the message XML into a dictionary behind a lazily created single
 * instance and serves them through the static GetString overloads. The constructor loads once.
 * GetMsgString loads again whenever the dictionary is empty, so a failed first load is retried on
 * each lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

class GameMessage
{
    private static GameMessage s_Instance = null;
    string filePath = "/StreamingAssets/xml/message";
    private Dictionary<string, string> m_mapMsg = new Dictionary<string, string>();


    private GameMessage()
    {
        if (this.GetCount() <= 0 && (!LoadData()))
            Debug.LogError(filePath + "Load Failed");
    }

    public int GetCount()
    {
        return m_mapMsg.Count;
    }

    public static GameMessage Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new GameMessage();
        }

        return s_Instance;
    }

    public bool LoadData()
    {
        // Cleared first, so a reload that finds no data leaves no messages rather than old ones.
        m_mapMsg.Clear();

        ArrayList arrHashtables = XMLHandler.LoadPersistentXmL(filePath);
        if (arrHashtables.Count <= 0)
            return false;

        foreach (Hashtable element in arrHashtables)
        {
            if ((element[XMLHandler.NODE_NAME] as string) == "messages" && element.ContainsKey(XMLHandler.NODES) == true)
            {
                ArrayList nodes = element[XMLHandler.NODES] as ArrayList;
                foreach (Hashtable node in nodes)
                {
                    if ((node[XMLHandler.NODE_NAME] as string) == "message")
                    {
                        string strMsgKey = (string)(node["name"]);
                        // Regex.Unescape turns escapes in the stored text, such as a backslash
                        // followed by n, into real characters; a repeated name keeps the last
                        // text.
                        m_mapMsg[strMsgKey] = Regex.Unescape((string)(node["string"]));
                    }
                }
            }
        }
        return true;
    }

    string GetMsgString(string strKey,bool bIgoreWaring)
    {
        if(m_mapMsg.Count <= 0 )
            LoadData();
        if (m_mapMsg.ContainsKey(strKey) == true)
            return m_mapMsg[strKey];
        // A missing key returns string.Empty, not null; the flag only suppresses the log.
        if(bIgoreWaring == false)
            Debug.LogError("Gamemassage datakey not exist[" + strKey + "]");
        return string.Empty;
    }

    // Can ignore waring.
    public static string GetString(string strKey,bool bIgoreWaring)
    {
        return GameMessage.Instance().GetMsgString(strKey,bIgoreWaring);
    }

    public static string GetString(string strKey)
    {
        return GameMessage.Instance().GetMsgString(strKey, false);
    }
}
