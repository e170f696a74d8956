using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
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

        private Dictionary<string, object> mData = new Dictionary<string, object>();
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
            NetManager.Instance().SendMsg(JsonSerializer.Serialize(mData));
        }

        static readonly JsonSerializerOptions s_Fields = new JsonSerializerOptions { IncludeFields = true };

        // What the server sends: the messages above echoed or relayed, and its own "team" (the seats, on
        // the owner's begin), "timeout" (no shot in time) and "exit" (a player left or lost the link; before
        // the battle only a notice).
        public static void Process(string strJson)
        {
            JsonElement m = JsonDocument.Parse(strJson).RootElement;
            MBGame game = MBGame.Instance();
            switch (m.GetProperty("type").GetString())
            {
                case "joinroom":
                    LuaSystem.Instance().CallFunction_SII("GLBattleRoomJoin", m.GetProperty("name").GetString(), m.GetProperty("count").GetInt32(),
                        m.GetProperty("owner").GetInt64() == HtttpManager.Instance().idUser ? 1 : 0);
                    break;
                case "team":
                    BattleSoldier[] team = m.GetProperty("team").Deserialize<BattleSoldier[]>(s_Fields);
                    game.ClearTeamData();
                    for (int i = 0; i < team.Length; i++)
                    {
                        game.SaveTeamSoldier(team[i], i);
                    }
                    game.SaveTeamSoldierFlag();
                    LuaSystem.Instance().CallFunction_I("GLBattleRoomBegin", m.GetProperty("idmap").GetInt32());
                    break;
                case "playerok":
                    // The owner rolls the buff before saying OK, so the roll (if any) has come.
                    long idUser = m.GetProperty("iduser").GetInt64();
                    if (idUser == game.idRoomOwner)
                    {
                        MBBuffMgr.Instance.syncFlag = true;
                    }
                    game.SavePlayerOK(idUser, false);
                    break;
                case "player":
                    ushort usAngle = m.GetProperty("angle").GetUInt16();
                    if (m.GetProperty("sub").GetInt32() == 2)
                    {
                        game.CurActivePlayer.RotateArrow(usAngle);
                    }
                    else
                    {
                        game.CurActivePlayer.ShapedCharged = m.GetProperty("charge").GetSingle();
                        game.CurActivePlayer.BeginFight(usAngle, m.GetProperty("offskill").GetInt32() != 0);
                    }
                    break;
                case "subaction":
                    game.CurActivePlayer.CancelRotateArrow();
                    break;
                case "sync":
                    game.SavePreBornSkill(m.GetProperty("idball").GetInt32(), m.GetProperty("index").GetInt32(), m.GetProperty("params").Deserialize<int[]>());
                    game.CheckMonsterOKAndGo(false);
                    break;
                case "weak":
                    ArrayList weak = new ArrayList();
                    foreach (string strIndex in m.GetProperty("weak").GetString().Split(','))
                    {
                        weak.Add(int.Parse(strIndex));
                    }
                    game.BornWeak(weak);
                    game.CheckMonsterOKAndGo(false);
                    break;
                case "buff":
                    MBBuffMgr.Instance.CreateBuff(m.GetProperty("buff").GetInt32(), new Vector3(m.GetProperty("x").GetSingle(), m.GetProperty("y").GetSingle(), 0));
                    break;
                case "action":
                    if (m.GetProperty("action").GetInt32() == (int)OP_ACTION.OP_PASS)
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
                        game.PlayerExit(m.GetProperty("iduser").GetInt64());
                    }
                    else
                    {
                        LuaSystem.Instance().CallFunction_SII("GLBattleOtherPlayerExit", m.GetProperty("name").GetString(), 0, 0);
                    }
                    break;
            }
        }
    }
}
