/*
 * Builds and handles the map messages of the HTTP channel. Create accepts only the map message
 * type. CreateWin adds the win report's fields one by one through HtttpManager.AddSendData.
 * Process handles the reply to entering a map by clearing the game's drops, then feeding the
 * monster drop rows to AddDrop and the shower box rows to AddCutItem.
 */
using System.Collections;

namespace msg
{
    /// <summary>
    /// The map (repetition) messages, MsgType 3. The win report goes out with Action SUCC; the
    /// reply to entering a map (ENTER_SUCC) carries its loot: "cutmoney", "dropnum" rows
    /// "drop1".. {id, money, item} for the monsters, and "cutnum" rows "cut1".. {index, money, item}
    /// for the boxes of the win shower.
    /// </summary>
    public class CMsgRepetitionHttp : CMsgHttp
    {
        public CMsgRepetitionHttp()
        {
            Init();
        }
        public override bool Create(int nMsgType)
        {
            if (!base.Create(nMsgType))
            {
                return false;
            }

            // A message of any other type is refused, even when the base accepts it.
            if (GetMsgType() != CMsgHttp._MSG_REPETION)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Always returns true. Each flag goes out as "1" or "0", so a speed pass gives
        /// speedpass=1.
        /// </summary>
        public bool CreateWin(int idMap, int nMoneyCut, bool bFlag1, bool bFlag2, bool bFlag3, bool bSpeedPass)
        {
            HtttpManager.Instance().AddSendData("MsgType", CMsgHttp._MSG_REPETION.ToString());
            HtttpManager.Instance().AddSendData("Action", ((int)REP_CMD.SUCC).ToString());
            HtttpManager.Instance().AddSendData("idmap", idMap.ToString());
            HtttpManager.Instance().AddSendData("moneycut", nMoneyCut.ToString());
            HtttpManager.Instance().AddSendData("flag1", bFlag1 ? "1" : "0");
            HtttpManager.Instance().AddSendData("flag2", bFlag2 ? "1" : "0");
            HtttpManager.Instance().AddSendData("flag3", bFlag3 ? "1" : "0");
            HtttpManager.Instance().AddSendData("speedpass", bSpeedPass ? "1" : "0");
            return true;
        }
        public override void Process()
        {
            // Only ENTER_SUCC is handled. Any other action falls through the switch and changes
            // nothing.
            REP_CMD eAction = (REP_CMD)GetAction();
            switch (eAction)
            {
                case REP_CMD.ENTER_SUCC:
                    {
                        // Drops are cleared before any row is read. Rows are numbered from 1, so
                        // with dropnum 2 the loop reads drop1 and drop2, and a count of 0 or less
                        // adds none.
                        MBGame.Instance().ClearDrops();
                        MBGame.Instance().CutMoney = LuaNetHttp.GetIntKeyValue("cutmoney");
                        int nNum = LuaNetHttp.GetIntKeyValue("dropnum");
                        for (int i = 1; i <= nNum; i++)
                        {
                            Hashtable hashData = LuaNetHttp.GetHashKeyValue("drop" + i);
                            CDropData drop = new CDropData();
                            // Every field goes through int.Parse on the value taken as a string. A
                            // row that lacks a key or holds a non-number throws, and the rows
                            // after it are never added.
                            drop.id = int.Parse(hashData["id"] as string);
                            drop.nMoney = int.Parse(hashData["money"] as string);
                            drop.nItem = int.Parse(hashData["item"] as string);
                            MBGame.Instance().AddDrop(drop);
                        }
                        // The box rows follow the same scheme, cut1 up to cutnum.
                        nNum = LuaNetHttp.GetIntKeyValue("cutnum");
                        for (int i = 1; i <= nNum; i++)
                        {
                            Hashtable hashData = LuaNetHttp.GetHashKeyValue("cut" + i);
                            CCutItemData cut = new CCutItemData();
                            cut.nindex = int.Parse(hashData["index"] as string);
                            cut.money = int.Parse(hashData["money"] as string);
                            cut.item = int.Parse(hashData["item"] as string);
                            MBGame.Instance().AddCutItem(cut);
                        }
                        break;
                    }
            }
        }
    }
}
