/*
 * Message objects for the HTTP protocol: CMsgHttp holds the MsgType ids and a Create/Process pair
 * that subclasses override. Outgoing messages write key/value pairs into HtttpManager and then
 * call SendMsg, which queues them with waiting on. Incoming replies reach Process through
 * HtttpManager.CreateMsg, which instantiates the class, checks the type in Create and then runs
 * Process, which switches on the reply's Action. Building a message object calls Init, which
 * clears HtttpManager's pending data, so an object must be built before its parameters are added.
 */
using System;
using System.Collections;
using UnityEngine;

namespace msg
{
    public class CMsgHttp
    {
        public const int _MAX_MSGSIZE = 2048;

        //http进程
        public const int _MSG_LOGINSERVER = 1;
        public const int _MSG_REPETION = 3;
        public const int _MSG_MAIL = 4;

        public const int _MSG_LOGINEX = 100;

        //通过服务器返回的msgtype
        public const int _MSG_LOGIN_GAMESERVER      =  10000;   //用户登录成功

        public const int _MSG_ROLE_INFO             =  10002;	//进入游戏时 角色的消息
        public const int _MSG_KEEPLIVE              =  10201;	// 心跳包

        public const int _MSG_PYNOTE = 10300;	//拼音提示

        public const int _MSG_PLAYER = 15000;//玩家数据
        public const int _MSG_WALK = 15005;//ai行为消息

        public const int _MSG_PLAYER_SKILL          =  21023;  //玩家的技能数据

        public const int _MSG_PLAYERATTR            =	21704;//属性值同步
        public const int _MSG_ACTION                =	21705;//行为消息

        public const int _MSG_ITEM                  =  21703; // 物品消息

        public const int _MSG_MAP = 21726;//副本消息

        public const int _MSG_SYN_PLAYER_BASE_PROPERTY = 20202; //玩家身上物体属性变化会映射为同步消息，如背包使用物品，装备物品交换什么的

        //聊天
        public const int _MSG_TALK                  =	20800;	//	普通聊天  
        public const int _MSG_TALKCHANNEL           =   20801;  //  世界聊天
        public const int _MSG_MONSTER_TALK          =   20802;   //  怪物说话
        public const int _MSG_CHAT_RETURN           =   20803;  //  服务端发起的返回消息

        //NPC 消息处理
        public const int _MSG_NPC                   =  30000; // 发送给某人一个消息框
        public const int _MSG_DIALOG                =  30001;	//通知客户端弹出对话框
        public const int _MSG_MOVIE                 =  30002;// 动画，未实现
        public const int _MSG_QUEST                 =       30003;
        public const int _MSG_SOLDIER               =  30006; //战士操作
        public const int _MSG_BUILD                 =  30009; //建筑操作
        public const int _MSG_PK                    =  30010; //比武消息
        public const int _MSG_WARRIORSOUL           =  30031;

        int m_nMsgType;

        /// <summary>
        /// Subclass constructors call Init again after this one; the second call repeats the same
        /// clearing.
        /// </summary>
        public CMsgHttp()
        {
            Init();
        }
        /// <summary>
        /// Only records the type; subclasses return false when it is not their own.
        /// </summary>
        public virtual bool Create(int nMsgType)
        {
            m_nMsgType = nMsgType;
            return true;
        }

        public virtual void Process()
        {
        }

        public int GetMsgType()
        {
            return m_nMsgType;
        }
        /// <summary>
        /// Reads from the reply HtttpManager is dispatching, so the value is meaningful only inside
        /// Process; a missing key gives 0.
        /// </summary>
        public int GetAction()
        {
            return HtttpManager.Instance().GetIntKeyValue("Action");
        }
        public int GetSize()
        {
            return 0;
        }

        public bool Init()
        {
            m_nMsgType = 0;
            HtttpManager.Instance().ClearSendHashTable();
            return true;
        }
        /// <summary>
        /// Always queues with waiting on and always returns 0.
        /// </summary>
        public int SendMsg()
        {
            HtttpManager.Instance().SendMsg(true);
            return 0;
        }
    }
    public class CMsgLoginHttp : CMsgHttp
    {
        public CMsgLoginHttp()
        {
            Init();
        }
        public override bool Create(int nMsgType)
        {
            if (!base.Create(nMsgType))
            {
                return false;
            }

            if (GetMsgType() != CMsgHttp._MSG_LOGINSERVER)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Writes only the routing pair; the caller adds any other parameters before sending.
        /// </summary>
        public bool CreateAction(LOGINCMD eAction)
        {
            HtttpManager.Instance().AddSendData("MsgType", CMsgHttp._MSG_LOGINSERVER.ToString());
            HtttpManager.Instance().AddSendData("Action", ((int)eAction).ToString());
            return true;
        }
        /// <summary>
        /// The Lua module is loaded first because the three Lua functions called next are expected
        /// to come from it, and their int results are sent as text. The "sign" field is the MD5 of
        /// GameProcedure's KEY, the account and the time, sent alongside the time. This is separate
        /// from the msgsign that SendMsg adds when a session exists.
        /// </summary>
        public bool CreateLoginMsg(string  strAccount)
        {
            HtttpManager.Instance().AddSendData("MsgType", CMsgHttp._MSG_LOGINSERVER.ToString());
            HtttpManager.Instance().AddSendData("Action", ((int)LOGINCMD.LOGINCMD_LOGINGS).ToString());
            HtttpManager.Instance().AddSendData("account", strAccount);
            HtttpManager.Instance().AddSendData("session", GameProcedure.GetSession());
            LuaSystem.Instance().RunScript("require 'logic.monsterbag'");
            HtttpManager.Instance().AddSendData("usermonster", LuaSystem.Instance().CallFunction_S_RetI("LoadUserMonster", string.Empty).ToString());
            HtttpManager.Instance().AddSendData("usermonsterparam", LuaSystem.Instance().CallFunction_S_RetI("GetUserMonsterParam", string.Empty).ToString());
            HtttpManager.Instance().AddSendData("allmonsterparam", LuaSystem.Instance().CallFunction_S_RetI("GetAllMonsterParam", string.Empty).ToString());
            HtttpManager.Instance().AddSendData("mac", GameProcedure.GetMacAddress());


            string strTime = ((int)GameProcedure.ConvertDateTimeInt(System.DateTime.Now)).ToString();
            string strSign = GameProcedure.GetMd5String(GameProcedure.Instance().KEY + strAccount + strTime);
            HtttpManager.Instance().AddSendData("time", strTime);
            HtttpManager.Instance().AddSendData("sign", strSign);
            return true;
        }
        /// <summary>
        /// Built like the login message without the monster and machine fields, and signed the same
        /// way from KEY, account and time.
        /// </summary>
        public bool CreateRoleMsg(string strAccount, string strName)
        {
            HtttpManager.Instance().AddSendData("MsgType",  _MSG_LOGINSERVER.ToString());
            HtttpManager.Instance().AddSendData("Action",   ((int)LOGINCMD.CREATEROLE).ToString());
            HtttpManager.Instance().AddSendData("account", strAccount);
            HtttpManager.Instance().AddSendData("session", GameProcedure.GetSession());
            HtttpManager.Instance().AddSendData("rolename", strName);

            string strTime = ((int)GameProcedure.ConvertDateTimeInt(System.DateTime.Now)).ToString();
            string strSign = GameProcedure.GetMd5String(GameProcedure.Instance().KEY + strAccount + strTime);
            HtttpManager.Instance().AddSendData("time", strTime);
            HtttpManager.Instance().AddSendData("sign", strSign);
            return true;
        }
        /// <summary>
        /// For LOGINGS, the session id and "id" are stored, and setting strUID also parses idUser.
        /// CREATEROLE takes the uid from "user_id" and only on "success". In both cases null values
        /// keep the previous values. For CREATETEAM, success immediately builds and queues a new
        /// login message; building it clears any pending send data, and it goes out on a later
        /// ProcessSendMsg.
        /// </summary>
        public override void Process()
        {
            LOGINCMD eAction = (LOGINCMD)GetAction();
            switch (eAction)
            {
                case LOGINCMD.LOGINCMD_LOGINGS:
                    {
                        string strSessionID = HtttpManager.Instance().GetStringKeyValue("sessionid");
                        string struid = HtttpManager.Instance().GetStringKeyValue("id");
                        if (strSessionID != null)
                        {
                            HtttpManager.Instance().strSessionID = strSessionID;
                        }
                        if (struid != null)
                        {
                            HtttpManager.Instance().strUID = struid;
                        }
                        break;
                    }
                case LOGINCMD.CREATEROLE:
                    {
                        string strret = HtttpManager.Instance().GetStringKeyValue("ret");
                        if (strret == "success")
                        {
                            string strSessionID = HtttpManager.Instance().GetStringKeyValue("sessionid");
                            string struid = HtttpManager.Instance().GetStringKeyValue("user_id");
                            if (strSessionID != null)
                            {
                                HtttpManager.Instance().strSessionID = strSessionID;
                            }
                            if (struid != null)
                            {
                                HtttpManager.Instance().strUID = struid;
                            }
                        }
                        break;
                    }
                case LOGINCMD.CREATETEAM:
                    {
                        string strret = HtttpManager.Instance().GetStringKeyValue("ret");
                        if (strret == "success")
                        {
                            string strAccount = GameProcedure.GetAccount();
                            CMsgLoginHttp Msg = new CMsgLoginHttp();
                            Msg.CreateLoginMsg(strAccount);
                            Msg.SendMsg();
                        }
                        break;
                    }
            }
        }
       
    }

    public class CMsgMailHttp : CMsgHttp
    {
        public CMsgMailHttp()
        {
            Init();
        }
        public override bool Create(int nMsgType)
        {
            if (!base.Create(nMsgType))
            {
                return false;
            }

            if (GetMsgType() != CMsgHttp._MSG_MAIL)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// For LIST, the reply holds "num" and tables keyed "1" to "num"; num 2 reads "1" and "2".
        /// Each table with an "id" is stored as local "mail" data under that id, then saved once.
        /// The reads go through LuaNetHttp's cursor, which ResetLevel set to this level before
        /// Process ran.
        /// </summary>
        public override void Process()
        {
            MAILCMD eAction = (MAILCMD)GetAction();
            switch (eAction)
            {
                case MAILCMD.LIST:
                    {
                        int nNum = LuaNetHttp.GetIntKeyValue("num");
                        if (nNum > 0)
                        {
                            for (int i = 1; i <= nNum; i++)
                            {
                                Hashtable hashData = LuaNetHttp.GetHashKeyValue(i.ToString());
                                if (hashData != null)
                                {
                                    if (hashData.Contains("id"))
                                    {
                                        int nkey = int.Parse(hashData["id"] as string);
                                        DataMgr.Instance().AddLocalData("mail", nkey, hashData);
                                    }
                                }
                            }
                            DataMgr.Instance().SaveLocalData("mail");
                        }
                        break;
                    }
            }
        }
    }
}
