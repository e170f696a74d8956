using System.Collections.Generic;
using System.Text.Json;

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
    /// NetManager.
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

        public void SendMsg()
        {
            NetManager.Instance().SendMsg(JsonSerializer.Serialize(mData));
        }
    }
}
