using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace msg
{
    /// <summary>
    /// One seat of a battle team. idItemType is the ball id * 1000 + level, posY the start row in
    /// hundredths of a cell.
    /// </summary>
    public struct BattleSoldier
    {
        public long iduser;
        public int id;
        public int idItemType;
        public int posY;
        public string strName;
        public int nLuckValue;
        public int nLifeValue;
        public int nAttackValue;
        public int nSpeedValue;
    }

    public class MsgSkill
    {
        // What a skill's pre-born values sync (the first value of MsgBattle.CreateSyncMsg):
        // a random fire angle, or the cells/wall of a black hole, land mine or damage wall.
        public enum axmSkillType
        {
            axmPreFire = 8,
            HOLEPOS = 9,
        }
    }

    /// <summary>
    /// A message of the battle socket: a "type" and its fields as one JSON object, sent through
    /// NetManager; Process hands a received one to the battle.
    /// </summary>
    public class MsgBattle
    {
        public enum OP_ACTION
        {
            OP_PASS,
            OP_EXIT,
            OP_BEGINBATTLE,
        }

        private Hashtable mData = new Hashtable();
        private List<int> mParams = new List<int>();

        private void Create(string strType)
        {
            mData.Clear();
            mData["type"] = strType;
        }

        public void CreateAction(int nAction)
        {
            Create("action");
            mData["action"] = nAction;
        }

        public void CreateJoinRoom(int idRoom, long idUser, string strName, string strKey)
        {
            Create("joinroom");
            mData["idroom"] = idRoom;
            mData["iduser"] = idUser;
            mData["name"] = strName;
            mData["key"] = strKey;
        }

        public void CreateSubPlayerOK(long idUser)
        {
            Create("playerok");
            mData["iduser"] = idUser;
        }

        // sub 2 syncs the arrow angle, sub 3 is the shot (with the armed skill and the charge).
        public void CreateSubPlayer(ushort usSub, ushort usRotateZ, byte bOffSkill, float fCharge)
        {
            Create("player");
            mData["sub"] = usSub;
            mData["angle"] = usRotateZ;
            mData["offskill"] = bOffSkill;
            mData["charge"] = fCharge;
        }

        public void CreateSubAction(int nAction)
        {
            Create("subaction");
            mData["action"] = nAction;
        }

        public void CreateSubWeak(int nSub, string strWeak)
        {
            Create("weak");
            mData["sub"] = nSub;
            mData["weak"] = strWeak;
        }

        // AppendParam adds the synced values.
        public void CreateSyncMsg(int nType, int idBall, int nIndex)
        {
            Create("sync");
            mData["sync"] = nType;
            mData["idball"] = idBall;
            mData["index"] = nIndex;
            mParams.Clear();
            mData["params"] = mParams;
        }

        public void AppendParam(int nParam)
        {
            mParams.Add(nParam);
        }

        // The room owner's roll of a buff pick-up on a cell.
        public void CreateBuff(int nType, Vector3 cellPos)
        {
            Create("buff");
            mData["buff"] = nType;
            mData["x"] = cellPos.x;
            mData["y"] = cellPos.y;
        }

        public void SendMsg()
        {
            NetManager.Instance().SendMsg(NGUIJson.jsonEncode(mData));
        }

        // What the server sends: the messages above echoed or relayed, and its own "team" (the seats, on
        // the owner's begin), "timeout" (no shot in time) and "exit" (a player left or lost the link; before
        // the battle only a notice).
        public static void Process(string strJson)
        {
            Hashtable htMsg = (Hashtable)NGUIJson.jsonDecode(strJson);
            MBGame game = MBGame.Instance();
            switch (htMsg["type"] as string)
            {
                case "joinroom":
                    LuaSystem.Instance().CallFunction_SII("GLBattleRoomJoin", htMsg["name"] as string, Convert.ToInt32(htMsg["count"]),
                        Convert.ToInt64(htMsg["owner"]) == HtttpManager.Instance().idUser ? 1 : 0);
                    break;
                case "team":
                    ArrayList team = (ArrayList)htMsg["team"];
                    game.ClearTeamData();
                    for (int i = 0; i < team.Count; i++)
                    {
                        Hashtable seat = (Hashtable)team[i];
                        BattleSoldier soldier = new BattleSoldier();
                        soldier.iduser = Convert.ToInt64(seat["iduser"]);
                        soldier.id = Convert.ToInt32(seat["id"]);
                        soldier.idItemType = Convert.ToInt32(seat["idItemType"]);
                        soldier.posY = Convert.ToInt32(seat["posY"]);
                        soldier.strName = seat["strName"] as string;
                        soldier.nLuckValue = Convert.ToInt32(seat["nLuckValue"]);
                        soldier.nLifeValue = Convert.ToInt32(seat["nLifeValue"]);
                        soldier.nAttackValue = Convert.ToInt32(seat["nAttackValue"]);
                        soldier.nSpeedValue = Convert.ToInt32(seat["nSpeedValue"]);
                        game.SaveTeamSoldier(soldier, i);
                    }
                    game.SaveTeamSoldierFlag();
                    LuaSystem.Instance().CallFunction_I("GLBattleRoomBegin", Convert.ToInt32(htMsg["idmap"]));
                    break;
                case "playerok":
                    // The owner rolls the buff before saying OK, so the roll (if any) has come.
                    long idUser = Convert.ToInt64(htMsg["iduser"]);
                    if (idUser == game.idRoomOwner)
                    {
                        MBBuffMgr.Instance.syncFlag = true;
                    }
                    game.SavePlayerOK(idUser, false);
                    break;
                case "player":
                    ushort usAngle = Convert.ToUInt16(htMsg["angle"]);
                    if (Convert.ToInt32(htMsg["sub"]) == 2)
                    {
                        game.CurActivePlayer.RotateArrow(usAngle);
                    }
                    else
                    {
                        game.CurActivePlayer.ShapedCharged = Convert.ToSingle(htMsg["charge"]);
                        game.CurActivePlayer.BeginFight(usAngle, Convert.ToInt32(htMsg["offskill"]) != 0);
                    }
                    break;
                case "subaction":
                    game.CurActivePlayer.CancelRotateArrow();
                    break;
                case "sync":
                    ArrayList syncParams = (ArrayList)htMsg["params"];
                    int[] values = new int[syncParams.Count];
                    for (int i = 0; i < values.Length; i++)
                    {
                        values[i] = Convert.ToInt32(syncParams[i]);
                    }
                    game.SavePreBornSkill(Convert.ToInt32(htMsg["idball"]), Convert.ToInt32(htMsg["index"]), values);
                    game.CheckMonsterOKAndGo(false);
                    break;
                case "weak":
                    ArrayList weak = new ArrayList();
                    foreach (string strIndex in (htMsg["weak"] as string).Split(','))
                    {
                        weak.Add(int.Parse(strIndex));
                    }
                    game.BornWeak(weak);
                    game.CheckMonsterOKAndGo(false);
                    break;
                case "buff":
                    MBBuffMgr.Instance.CreateBuff(Convert.ToInt32(htMsg["buff"]), new Vector3(Convert.ToSingle(htMsg["x"]), Convert.ToSingle(htMsg["y"]), 0));
                    break;
                case "action":
                    if (Convert.ToInt32(htMsg["action"]) == (int)OP_ACTION.OP_PASS)
                    {
                        game.Win();
                    }
                    break;
                case "timeout":
                    game.TimeOut();
                    break;
                case "exit":
                    if (MBGame.IsInMap)
                    {
                        game.PlayerExit(Convert.ToInt64(htMsg["iduser"]));
                    }
                    else
                    {
                        LuaSystem.Instance().CallFunction_SII("GLBattleOtherPlayerExit", htMsg["name"] as string, 0, 0);
                    }
                    break;
            }
        }
    }
}
