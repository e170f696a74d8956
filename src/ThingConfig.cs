/*
 * Reads item definitions from xml/thing into ThingCfgData records keyed by id, on the first call
 * to ThingConfig.Instance(). Each "Thing" child of an "ItemThing" node becomes one record, with
 * its fields parsed from attributes of the same names. GetThingTypeInfo is the only lookup and
 * falls back to the record with id 0.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// One record per Thing node. The byte fields accept only 0 to 255, and a larger value throws
/// OverflowException, which ends the load.
/// </summary>
public class ThingCfgData
{
    public int id;
    public string name;
    public byte level;
    public int amount_limit;
    public byte req_Class;
    public byte req_sex;
    public int expiredTime;
    public byte saleCurrencyType;
    public int saleCurrencyValue;
    public int type;
    public int washNum;
    public int idmodel;
    public int ideffect;
    public int attack;
    public int defence;
    public int att_speed;
    public int move_speed;
    public int life;
    public int hit;
    public int evasion;
    public int crit;
    public int crit_resistance;
    public int swim;
    public int swimRes;
    public int skill_attk;
    public int skill_defend;
    public int ice;
    public int ice_Res;
    public string desc;
    public string pic_paths;

    public ThingCfgData()
    {
    }
}

public class ThingConfig
{
    private ThingConfig()
    {
        LoadData();
    }
    public static ThingConfig Instance()
    {
        if (s_Instance == null)
            s_Instance = new ThingConfig();
        return s_Instance;
    }

    /// <summary>
    /// Every attribute is required, because a missing one gives int.Parse or byte.Parse a null and
    /// throws. On any failure, records read before the bad item stay in the map, later ones are
    /// skipped, and false is returned.
    /// </summary>
    private bool LoadData()
    {
        ArrayList root = XMLHandler.LoadPersistentXmL("/StreamingAssets/xml/thing");
        
        if (root.Count <= 0)
            return false;
        
        try
        {
            foreach (Hashtable node in root)
            {
                if (node[XMLHandler.NODE_NAME] as string != "ItemThing")
                    continue;
                
                if (!node.ContainsKey(XMLHandler.NODES))
                    continue;
                
                ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;
                
                foreach (Hashtable item in arrNodes)
                {
                    if (item[XMLHandler.NODE_NAME] as string == "Thing")
                    {
                        ThingCfgData thingInfo = new ThingCfgData();
                        thingInfo.id = int.Parse((string)item["id"]);
                        thingInfo.name = (string)item["name"];
                        thingInfo.level = byte.Parse((string)item["level"]);
                        thingInfo.amount_limit = int.Parse((string)item["amount_limit"]);
                        thingInfo.req_Class = byte.Parse((string)item["req_Class"]);
                        thingInfo.req_sex = byte.Parse((string)item["req_sex"]);
                        thingInfo.expiredTime = int.Parse((string)item["expiredTime"]);
                        thingInfo.saleCurrencyType = byte.Parse((string)item["saleCurrencyType"]);
                        thingInfo.saleCurrencyValue = int.Parse((string)item["saleCurrencyValue"]);
                        thingInfo.type = int.Parse((string)item["type"]);
                        thingInfo.washNum = int.Parse((string)item["washNum"]);
                        thingInfo.idmodel = int.Parse((string)item["idmodel"]);
                        thingInfo.ideffect = int.Parse((string)item["ideffect"]);
                        thingInfo.attack = int.Parse((string)item["attack"]);
                        thingInfo.defence = int.Parse((string)item["defence"]);
                        thingInfo.att_speed = int.Parse((string)item["att_speed"]);
                        thingInfo.move_speed = int.Parse((string)item["move_speed"]);
                        thingInfo.life = int.Parse((string)item["life"]);
						thingInfo.hit = int.Parse((string)item[ "hit"]);
						thingInfo.evasion = int.Parse((string)item[ "evasion"]);
						thingInfo.crit = int.Parse((string)item[ "crit"]);
						thingInfo.crit_resistance = int.Parse((string)item["crit_resistance"]);
                        thingInfo.swim = int.Parse((string)item["swim"]);
                        thingInfo.swimRes = int.Parse((string)item["swimRes"]);
                        thingInfo.skill_attk = int.Parse((string)item["skill_attk"]);
                        thingInfo.skill_defend = int.Parse((string)item["skill_defend"]);
                        thingInfo.ice = int.Parse((string)item["ice"]);
                        thingInfo.ice_Res = int.Parse((string)item["ice_Res"]);
                        // Regex.Unescape turns escape text in the attribute into real characters.
                        // For example, a backslash followed by n becomes a newline.
                        thingInfo.desc = Regex.Unescape((string)item["desc"]);
                        thingInfo.pic_paths = (string)item["pic_paths"];

                        // A repeated id is logged, but the later record still replaces the earlier
                        // one.
                        if (m_mapTypeInfo.ContainsKey(thingInfo.id))
                        {
                            Debug.LogError("ThingInfo.xml id[" + thingInfo.id + "]重复!!");
                        }
                        m_mapTypeInfo[thingInfo.id] = thingInfo;
                    }
                }
            }
        }
        catch (Exception)
        {
            Debug.Log("Error: [/StreamingAssets/xml/thing]XML couldn't be load");
            return false;
        }
        return true;
    }

    public static ThingCfgData GetThingTypeInfo(int id)
    {
        // An unknown id returns record 0. If the file defines no id 0, this indexer throws
        // KeyNotFoundException.
        if (!Instance().m_mapTypeInfo.ContainsKey(id))
            return Instance().m_mapTypeInfo[0];
        return Instance().m_mapTypeInfo[id];
    }

    /// <summary>
    /// Field initializers run before the constructor body, so this map exists by the time LoadData
    /// fills it.
    /// </summary>
    private Dictionary<int, ThingCfgData> m_mapTypeInfo = new Dictionary<int, ThingCfgData>();
    private static ThingConfig s_Instance;
}
