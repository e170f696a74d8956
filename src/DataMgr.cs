/*
 * Loads table-style XML data into memory and serves it by file name and integer item id. The
 * constructor reads a picture-name map from the "body" file, then walks the "AllData" index:
 * SYSTEM files are read from the shared data folder and USER files from a per-account subfolder,
 * each becoming a dictionary of item Hashtables keyed by their "id" attribute. Reads go through
 * GetDataHash, GetString and GetDataString, and the last of these reuses the row most recently
 * found by GetString. AddLocalData, SetLocalData and DelLocalData change only the in-memory maps,
 * and SaveLocalData writes one file's map back to the account folder.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class DataMgr
{
    /// <summary>
    /// Receives the File value of every AllData entry, whatever its type, in index order.
    /// </summary>
    private ArrayList m_listXML = new ArrayList();
    /// <summary>
    /// The outer key is the file name as written in AllData, and the inner key is the parsed "id".
    /// Each value is the item's Hashtable as parsed, including its node-name entry.
    /// </summary>
    private Dictionary<string, Dictionary<int, Hashtable>> m_mapInfo = new Dictionary<string, Dictionary<int, Hashtable>>();
    static private DataMgr s_Instance;
    /// <summary>
    /// These three fields cache the last row found by GetString. They hold the row object itself,
    /// so in-place edits by SetLocalData or AddLocalData stay visible through the cache.
    /// DelLocalData and a user reload clear m_lastHash.
    /// </summary>
    private string m_lastFile = string.Empty;
    private int m_lastId;
    private Hashtable m_lastHash;
    static string XMLDIR = "/StreamingAssets/xml/data/";
    /// <summary>
    /// Maps a picture name to its asset name, read from the "pic" nodes of the body file.
    /// </summary>
    Dictionary<string, string> mMapPic = new Dictionary<string, string>();

    /// <summary>
    /// Both loaders signal failure only through a return value that is ignored here, so a missing
    /// file leaves the related maps empty instead of failing construction.
    /// </summary>
    private DataMgr()
    {
        LoadPicData();
        LoadAllData();
    }

    static public DataMgr Instance()
    {
        // The check is not locked, and DataSync.Sync calls Instance from a Loom worker thread, so
        // the first call performs all of the file loading.
        if (s_Instance == null)
            s_Instance = new DataMgr();
        return s_Instance;
    }

    /// <summary>
    /// Returns false only when the body file yields no root nodes. Every child of each "pic" node
    /// must carry name and assetname, and a repeated name overwrites the earlier one.
    /// </summary>
    private bool LoadPicData()
    {
        ArrayList root = XMLHandler.LoadPersistentXmL("/StreamingAssets/xml/data/body");

        if (root.Count <= 0)
            return false;

        foreach (Hashtable node in root)
        {
            if (node[XMLHandler.NODE_NAME] as string != "pic")
                continue;

            if (!node.ContainsKey(XMLHandler.NODES))
                continue;

            ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;

            foreach (Hashtable item in arrNodes)
            {
                string name = (string)item["name"];
                string assetNmae = (string)item["assetname"];
                mMapPic[name] = assetNmae;
            }
        }
        return true;
    }

    public string GetPicVersion(string picName)
    {
        // Falls back to a name built from the input. For example, "hero" with no entry in the map
        // gives "hero_1.bun".
        string pngName = picName + "_1.bun";
        if (mMapPic.ContainsKey(picName))
            pngName = mMapPic[picName];
        return pngName;
    }

    private bool LoadAllData()
    {
        ArrayList root = XMLHandler.LoadPersistentXmL ("/StreamingAssets/xml/data/AllData");

        if (root.Count <= 0)
            return false;

        foreach (Hashtable node in root)
        {
            if (node[XMLHandler.NODE_NAME] as string != "AllData")
                continue;

            if (!node.ContainsKey(XMLHandler.NODES))
                continue;

            ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;
            
            foreach (Hashtable item in arrNodes)
            {
                string fileName = (string)item["File"];
				string type = (string)item["type"];
				// Entries whose type is neither SYSTEM nor USER are not loaded, but they are still
				// recorded in m_listXML.
				if(type == "SYSTEM")
				{
					LoadAllDataXML(fileName);
				}
				else if(type == "USER")
				{
					LoadUserDataXML(fileName);
				}
                m_listXML.Add(fileName);
            }
        }

        return true;
    }

    // 更新Account后加载玩家数据
    static public bool ReLoadUserData()
    {
        // Returns false rather than building the instance, so a reload requested before the first
        // load does not trigger a full load.
        if (s_Instance == null)
            return false;
        return s_Instance.ReLoadUserDataXml();
    }

    private bool ReLoadUserDataXml()
    {
        // The cached row may belong to a user map that is about to be replaced, so the cache is
        // dropped first.
        m_lastHash = null;
        ArrayList root = XMLHandler.LoadPersistentXmL("/StreamingAssets/xml/data/AllData");

        if (root.Count <= 0)
            return false;

        foreach (Hashtable node in root)
        {
            if (node[XMLHandler.NODE_NAME] as string != "AllData")
                continue;

            if (!node.ContainsKey(XMLHandler.NODES))
                continue;

            ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;
            
            foreach (Hashtable item in arrNodes)
            {
                string fileName = (string)item["File"];
                string type = (string)item["type"];
                // Only USER files are re-read, and each one's map is replaced wholesale under the
                // new account. SYSTEM maps stay as they were.
                if (type == "USER")
                {
        			LoadUserDataXML(fileName);
        		}
            }
        }
        return true;
    }


    private bool LoadUserDataXML(string filename)
    {
        Dictionary<int, Hashtable> hashMap = new Dictionary<int, Hashtable>();
        string accounts = GameProcedure.Instance().Account;
        // A non-empty account from CGameConfig overrides the account held by GameProcedure.
        // SaveLocalData uses the same rule, so saves go back to the folder loads read from.
        if (!string.IsNullOrEmpty(CGameConfig.Instance().GetAccounts()))
            accounts = CGameConfig.Instance().GetAccounts();

        string filedir = XMLDIR + accounts + "/";
        // Creating the account folder here gives SaveLocalData a place to write for an account
        // with no data yet.
        if (!System.IO.Directory.Exists(GameProcedure.PersistentPath() + filedir))
        {
            System.IO.Directory.CreateDirectory(GameProcedure.PersistentPath() + filedir);
        }

        ArrayList root = XMLHandler.LoadPersistentXmL(filedir + filename);

        if (root.Count <= 0)
        {
            // An empty or absent file still registers an empty map. The edit methods and
            // SaveLocalData all require the file key, so this lets a new account start saving.
            m_mapInfo[filename] = hashMap;
            return false;
        }
        // A missing id (int.Parse of null), a non-numeric id, or a repeated id (Dictionary.Add)
        // throws here. m_mapInfo is then not assigned, so on a reload the previous map for this
        // file survives, and on a first load the file gets no entry.
        try
        {
            foreach (Hashtable node in root)
            {
                if (node[XMLHandler.NODE_NAME] as string != "Data")
                    continue;

                if (!node.ContainsKey(XMLHandler.NODES))
                    continue;

                ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;

                foreach (Hashtable item in arrNodes)
                {
                    // Only children named "Item" become rows, and other child nodes are skipped.
                    if (item[XMLHandler.NODE_NAME] as string == "Item")
                    {
                        int id = int.Parse((string)item["id"]);
                        hashMap.Add(id, item);
                    }
                }
            }

            m_mapInfo[filename] = hashMap;
        }
        catch (Exception)
        {
            Debug.Log("Error: [" + filedir + filename + "]XML couldn't be load");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Works the same way as LoadUserDataXML, but reads from the shared data folder without an
    /// account subfolder.
    /// </summary>
    private bool LoadAllDataXML(string filename)
    {
        Dictionary<int, Hashtable> hashMap = new Dictionary<int, Hashtable>();
        string filedir = "/StreamingAssets/xml/data/";
        ArrayList root = XMLHandler.LoadPersistentXmL(filedir + filename);

        if (root.Count <= 0)
        {
            m_mapInfo[filename] = hashMap;
            return false;
        }
        try
        {
            foreach (Hashtable node in root)
            {
                if (node[XMLHandler.NODE_NAME] as string != "Data")
                    continue;

                if (!node.ContainsKey(XMLHandler.NODES))
                    continue;

                ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;

                foreach (Hashtable item in arrNodes)
                {
                    if (item[XMLHandler.NODE_NAME] as string == "Item")
                    {
                        int id = int.Parse((string)item["id"]);
                        hashMap.Add(id, item);
                    }
                }
            }

            m_mapInfo[filename] = hashMap;
        }
        catch (Exception)
        {
            Debug.Log("Error: [" + filedir + filename + "]XML couldn't be load");
            return false;
        }
        return true;
    }

    public Dictionary<int, Hashtable> GetDataMap(string filename)
    {
        // Throws KeyNotFoundException for a file that was never loaded. The live map is returned,
        // so changes made through it alter the stored data.
        return m_mapInfo[filename];
    }

    public Hashtable GetDataHash(string filename, int id)
    {
        // Returns null for an unknown file or id and leaves the GetDataString cache untouched.
        if (!m_mapInfo.ContainsKey(filename))
            return null;

        Dictionary<int, Hashtable> hashMap = m_mapInfo[filename];
        if (!hashMap.ContainsKey(id))
            return null;

        return hashMap[id];
    }

    public string GetString(string filename, int id, string col)
    {
        if (!m_mapInfo.ContainsKey(filename))
            return string.Empty;

        Dictionary<int, Hashtable> hashMap = m_mapInfo[filename];
        if (!hashMap.ContainsKey(id))
            return string.Empty;

        // The cache is updated as soon as the row is found, even if the column turns out to be
        // missing.
        m_lastFile = filename;
        m_lastId   = id;
        m_lastHash = hashMap[id];

        if (!hashMap[id].ContainsKey(col))
            return string.Empty;

        return hashMap[id][col].ToString();
    }

    public string GetDataString(string filename, int id, string col)
    {
        // For example, GetDataString("a", 5, "name") followed by GetDataString("a", 5, "level")
        // serves the second call from m_lastHash with no dictionary lookups.
        if (m_lastHash != null &&
            m_lastFile == filename &&
            m_lastId	== id)
        {
            if (!m_lastHash.ContainsKey(col))
                return string.Empty;

            return m_lastHash[col].ToString();
        }
        else
        {
            return GetString(filename, id, col);
        }
    }

    /// <summary>
    /// Numbers the rows as string keys "1" to "n" in the map's enumeration order and adds "num"
    /// holding n. Three rows give "1", "2", "3" and "num"="3", and an empty map gives only
    /// "num"="0".
    /// </summary>
    public Hashtable LocalDataToNetworkHashTable(string strFileName)
    {
        if (!m_mapInfo.ContainsKey(strFileName))
            return null;
        Hashtable table = new Hashtable();
        int curNum = 1;
        Dictionary<int, Hashtable> hashMap = m_mapInfo[strFileName];
        foreach (Hashtable item in hashMap.Values)
        {
            table[curNum.ToString()] = item;
            ++curNum;
        }

        // curNum started at 1 and moved one past the last row, so decrementing it gives the row
        // count.
        --curNum;
        table.Add("num", curNum.ToString());
        return table;
    }

    public bool AddLocalData(string strFileName, int nID, Hashtable ht)
    {
        try
        {
            if (!m_mapInfo.ContainsKey(strFileName))
                return false;

            Dictionary<int, Hashtable> hashMap = m_mapInfo[strFileName];

            // Stamps the caller's table as an "Item" node so SaveLocalData writes it in the shape
            // the loaders read.
            ht[XMLHandler.NODE_NAME] = "Item";
            if (!hashMap.ContainsKey(nID))
            {
                hashMap[nID] = ht;
            }
            else
            {
                // For an existing id the incoming keys are merged into the stored row, and keys
                // absent from ht keep their old values.
                Hashtable table = hashMap[nID];
				foreach (DictionaryEntry dic in ht)
				{
					table[dic.Key] = dic.Value;
				}
            }
        }
		catch (System.Exception e)
		{
			UnityEngine.Debug.LogError(e.Message + strFileName + nID.ToString());
		}

        return true;
    }

    public void DelLocalData(string strFileName, int nID)
    {
        if (!m_mapInfo.ContainsKey(strFileName))
            return;

        Dictionary<int, Hashtable> hashMap = m_mapInfo[strFileName];
        hashMap.Remove(nID);
        // The removed row may be the cached one, so the GetDataString cache is cleared.
        m_lastHash = null;
    }

    public void SetLocalData(string strFileName, int nID, string strKey, string strValue)
    {
        if (!m_mapInfo.ContainsKey(strFileName))
            return;

        // An id of 0 is rejected with an error log and nothing is stored.
        if (nID == 0)
        {
            UnityEngine.Debug.LogError(strFileName + strKey + strValue + "error: id is zero");
            return;
        }

        Dictionary<int, Hashtable> hashMap = m_mapInfo[strFileName];

        if (!hashMap.ContainsKey(nID))
        {
            // A new row gets the Item node name and an "id" string, so it loads back correctly
            // after a save. All values are stored as strings.
            Hashtable tableAdd = new Hashtable();
            tableAdd.Add(XMLHandler.NODE_NAME, "Item");
            tableAdd["id"] = nID.ToString();
            hashMap[nID] = tableAdd;
        }

        Hashtable table = hashMap[nID];
        table[strKey] = strValue;
    }
    /// <summary>
    /// Wraps all rows in a single "Data" node, mirroring what the loaders expect. It always writes
    /// to the account folder, whichever folder the file was loaded from.
    /// </summary>
    public void SaveLocalData(string strFileName)
    {
        if (!m_mapInfo.ContainsKey(strFileName))
            return;

        ArrayList root   = new ArrayList();
        ArrayList nodes  = new ArrayList();
        Hashtable node   = new Hashtable();
        node.Add(XMLHandler.NODE_NAME, "Data");

        Dictionary<int, Hashtable> hashMap = m_mapInfo[strFileName];
        foreach (Hashtable item in hashMap.Values)
        {
            nodes.Add(item);
        }
        node.Add(XMLHandler.NODES, nodes);
        root.Add(node);

        string accounts = GameProcedure.Instance().Account;
        if (!string.IsNullOrEmpty(CGameConfig.Instance().GetAccounts()))
            accounts = CGameConfig.Instance().GetAccounts();

        string filedir = XMLDIR + accounts + "/";
        XMLHandler.SavePersistentXML(filedir, strFileName, root);
    }
}
