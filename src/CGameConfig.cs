/*
 * Holds the login account, password, server address, last address and last server index in a
 * lazily created single instance, filled from the gameconfig XML. Instance builds the object, and
 * its constructor runs Init and so LoadXml, which means the file is read before any getter
 * answers. SetUserInfo and the public mstrLastIP field change the values in memory only. SaveData
 * writes them back as one gamecfg section with the password blank, so after a restart the password
 * comes back empty unless it is set again.
 */
using UnityEngine;
using System.Collections;

public class CGameConfig
{
    private static CGameConfig s_Instance = null;
    private string mstrAccounts = string.Empty;
    private string mstrPassword = string.Empty;
    private string mstrIP = string.Empty;
    public string mstrLastIP = string.Empty;
    /// <summary>
    /// Kept as text because that is how the XML stores it; "0" stays when the file lacks the key,
    /// so GetLastServer then returns 0.
    /// </summary>
    private string mstrLastServer = "0";


    private CGameConfig()
    {
        Init();
    }

    private static string XMLFILE = "gameconfig";
    private static string XMLDIR = "/StreamingAssets/xml/";

    public static CGameConfig Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new CGameConfig();
        }

        return s_Instance;
    }

    public string GetAccounts()
    {
        return mstrAccounts;
    }
    public string GetPsd()
    {
        return mstrPassword;
    }
    public string GetIP()
    {
        return mstrIP;
    }

    public string GetLastIP()
    {
        return mstrLastIP;
    }
    public int GetLastServer()
    {
        // int.Parse throws if the stored text is not a whole number, for example an empty value
        // read from the file.
        return int.Parse(mstrLastServer);
    }
    /// <summary>
    /// Leaves mstrLastIP untouched, since that field is set directly, and writes nothing to disk
    /// until SaveData runs.
    /// </summary>
    public void SetUserInfo(string strAccount, string strPsd, string strIP, string strLastServer)
    {
        mstrAccounts = strAccount;
        mstrPassword = strPsd;
        mstrIP = strIP;
        mstrLastServer = strLastServer;
    }

    /// <summary>
    /// Public so it can run again; a reload overwrites only the fields whose keys are present and
    /// keeps the rest.
    /// </summary>
    public void Init()
    {
        //xml
        LoadXml();
    }

    // 加载xml
    bool LoadXml()
    {
        // An empty result leaves every field at its current value and reports false.
        ArrayList arrHashtables = XMLHandler.LoadPersistentXmL(XMLDIR + XMLFILE);
        if (arrHashtables.Count <= 0)
            return false;
        try
        {
            foreach (Hashtable element in arrHashtables)
            {
                // Every child of a gamecfg element is scanned whatever its own name, so the keys
                // may sit in any child; when several children carry the same key, the last one
                // wins.
                if ((element[XMLHandler.NODE_NAME] as string) == "gamecfg")
                {
                    ArrayList nodes = element[XMLHandler.NODES] as ArrayList;
                    foreach (Hashtable node in nodes)
                    {
                        if(node.ContainsKey("account"))
                            mstrAccounts = node["account"] as string;

                        if (node.ContainsKey("psd"))
                            mstrPassword = node["psd"] as string;

                        if(node.ContainsKey("ip"))
                            mstrIP = node["ip"] as string;
                        if(node.ContainsKey("lastip"))
                            mstrLastIP = node["lastip"] as string;

                        if (node.ContainsKey("lastserver"))
                            mstrLastServer = node["lastserver"] as string;
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            string strErr = "Error: [" + XMLDIR + XMLFILE + "]XML load faild!! Msg:" + e.Message;
            Debug.LogError(strErr);
            ErrorHandle.Instance().HandleException(strErr);
            return false;
        }
        return true;
    }

    // 保存信息
    public void SaveData()
    {
        ArrayList objContainer = new ArrayList();
        ArrayList objNodes = new ArrayList();
        Hashtable objGlobal = new Hashtable();
        objGlobal.Add(XMLHandler.NODE_NAME, "gamecfg");

        // Show info
        Hashtable node = HashtableHelper.GetTitleHashtable("serverinfo");
        node.Add("account", mstrAccounts);
        // The password stays in memory only: the file is readable by anyone with file access.
        node.Add("psd", string.Empty);
        node.Add("ip", mstrIP);
        node.Add("lastip", mstrLastIP);
        node.Add("lastserver", mstrLastServer);
        objNodes.Add(node);

        objGlobal.Add(XMLHandler.NODES, objNodes);
        objContainer.Add(objGlobal);
        XMLHandler.SavePersistentXML(XMLDIR, XMLFILE, objContainer);
    }
}
