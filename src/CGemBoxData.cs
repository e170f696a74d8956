/*
 * Keeps an X and a Z position for each index in a dictionary behind a lazily created single
 * instance. Unlike the config class, the constructor loads nothing, so Init must be called to read
 * the user gembox XML. AddNode inserts or moves entries. SaveData writes the whole dictionary back
 * as gempos children under one gemboxinfo element.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGemBoxData
{
    private static CGemBoxData s_Instance = null;
    private class CGemBoxNode
    {
        public int index;
        public int nPosX;
        public int nPosZ;
    }
    /// <summary>
    /// Keyed by index, so one index holds at most one position.
    /// </summary>
    private Dictionary<int, CGemBoxNode> mMapGemBoxData = new Dictionary<int, CGemBoxNode>();

    private CGemBoxData()
    {
    }

    private static string XMLFILE = "gembox";
    private static string XMLDIR = "/StreamingAssets/xml/user/";

    public static CGemBoxData Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new CGemBoxData();
        }

        return s_Instance;
    }

    public void AddNode(int nIndex, int nPosX, int nPosZ)
    {
        // An existing entry is changed in place rather than replaced: AddNode(3, 10, 20) then
        // AddNode(3, 5, 6) leaves one entry at (5, 6).
        if (this.mMapGemBoxData.ContainsKey(nIndex))
        {
            this.mMapGemBoxData[nIndex].nPosX = nPosX;
            this.mMapGemBoxData[nIndex].nPosZ = nPosZ;
        }
        else
        {
            CGemBoxNode newnode = new CGemBoxNode();
            newnode.index = nIndex;
            newnode.nPosX = nPosX;
            newnode.nPosZ = nPosZ;

            this.mMapGemBoxData[nIndex] = newnode;
        }
    }

    public void Init()
    {
        // Loading adds to the entries already in memory and does not clear them first, so entries
        // that are absent from the file survive.
        LoadXml();
    }

    // 加载xml
    bool LoadXml()
    {
        ArrayList arrHashtables = XMLHandler.LoadPersistentXmL(XMLDIR + XMLFILE);
        if (arrHashtables.Count <= 0)
            return false;

        try
        {
            foreach (Hashtable element in arrHashtables)
            {
                
                if ((element[XMLHandler.NODE_NAME] as string) == "gemboxinfo")
                {
                    ArrayList nodes = element[XMLHandler.NODES] as ArrayList;
                    foreach (Hashtable node in nodes)
                    {
                        if ((node[XMLHandler.NODE_NAME] as string) == "gempos")
                        {
                            CGemBoxNode newnode = new CGemBoxNode();
                            // int.Parse throws if a key is missing or not numeric; the catch then
                            // returns false, but the nodes parsed before that point stay in the
                            // map.
                            newnode.index = int.Parse((string)(node["index"]));
                            newnode.nPosX = int.Parse((string)(node["posx"]));
                            newnode.nPosZ = int.Parse((string)(node["posz"]));
                            // A repeated index in the file overwrites the earlier one.
                            this.mMapGemBoxData[newnode.index] = newnode;
                        }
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
        objGlobal.Add(XMLHandler.NODE_NAME, "gemboxinfo");

        foreach (CGemBoxData.CGemBoxNode data in this.mMapGemBoxData.Values)
        {
            // Show info
            Hashtable node = HashtableHelper.GetTitleHashtable("gempos");
            node.Add("index", data.index);
            node.Add("posx", data.nPosX);
            node.Add("posz", data.nPosZ);
            objNodes.Add(node);

            // Set inside the loop, so with an empty dictionary the element gets a name but no
            // NODES entry.
            objGlobal[XMLHandler.NODES] = objNodes;
        }

        objContainer.Add(objGlobal);
        XMLHandler.SaveXMLEx(XMLDIR, XMLFILE, objContainer);
    }
    
}
