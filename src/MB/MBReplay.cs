/*
 * Keeps battle actions in memory as ReplayData and writes them out in one pass through XMLHandler
 * as a tree of hashtables. Clear starts a new recording, SaveReplayNode appends in call order,
 * which is the order of the saved nodes, and SaveXml writes the file; the first two ignore idMap,
 * which only SaveXml uses, for the file name and root attribute.
 */
using System.Collections;
using System.Collections.Generic;

namespace MB
{
    public class ReplayData
    {
        public ReplayAction action;
        public int round;
        public int subRound;
        public int param1;
        public int param2;
        public string param3;

        public ReplayData(ReplayAction eAction, int nRound, int nSubRound, int nParam1, int nParam2, string strParam3)
        {
            action = eAction;
            round = nRound;
            subRound = nSubRound;
            param1 = nParam1;
            param2 = nParam2;
            param3 = strParam3;
        }
    }

    /// <summary>
    /// Records the actions of the battle on one map and saves them as
    /// /StreamingAssets/xml/user/replay/map{id:0000}.xml: &lt;replay map&gt; with one &lt;node&gt;
    /// per action (action, round, subround, param1..3).
    /// </summary>
    public class MBReplay : Singleton<MBReplay>
    {
        private List<ReplayData> mListData = new List<ReplayData>();

        public void Clear(int idMap)
        {
            mListData.Clear();
        }

        public void SaveReplayNode(int idMap, ReplayData data)
        {
            mListData.Add(data);
        }

        /// <summary>
        /// The list is left as it is, so saving again without Clear writes the same actions again,
        /// plus any added since.
        /// </summary>
        public void SaveXml(int idMap)
        {
            ArrayList nodes = new ArrayList();
            foreach (ReplayData data in mListData)
            {
                Hashtable node = new Hashtable();
                node[XMLHandler.NODE_NAME] = "node";
                node["action"] = (int)data.action;
                node["round"] = data.round;
                node["subround"] = data.subRound;
                node["param1"] = data.param1;
                node["param2"] = data.param2;
                node["param3"] = data.param3;
                nodes.Add(node);
            }
            Hashtable root = new Hashtable();
            root[XMLHandler.NODE_NAME] = "replay";
            root["map"] = idMap;
            root[XMLHandler.NODES] = nodes;
            // The id is padded to four digits, so map 7 saves as map0007, while wider ids keep all
            // their digits.
            XMLHandler.SavePersistentXML("/StreamingAssets/xml/user/replay/", "map" + idMap.ToString("0000"), new ArrayList { root });
        }
    }
}
