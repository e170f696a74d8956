/*
 * Runs a turn-based ball battle from one scene-wide MonoBehaviour reached through Instance().
 * Enter calls Init and LoadAllAsset, and once downloads finish, OnDownLoadFinished starts Begin.
 * Begin spawns the current round's balls from MBCfg map data, plays the intro and marks the local
 * seat ready through SavePlayerOK. When every seat flag is set and the buff manager is synced,
 * PlayerEmit activates the next player ball and installs PlayerUpdate as the phase callback that
 * FixedUpdate calls each tick. PlayerOK then waits for monsters, and ToNextByPlayer either wins,
 * advances Round into Begin, or runs MonsterTurn, whose MonsterUpdate loops back through
 * MonsterOK. The same object owns the ball and dynamic-object lists behind the range, cast and
 * targeting queries, and several queries return shared buffers that the next call overwrites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MB;
using UnityEngine;

// 游戏主类
public class MBGame : MonoBehaviour
{
    /// <summary>
    /// Wall positions in cell units: the side walls sit at x 0 and x 10, the floor and ceiling at y
    /// 1 and y 13. The same values place the wall colliders, bound the IsIn*Wall tests and define
    /// the wall lines in CircleCastWall.
    /// </summary>
    public enum MAP
    {
        LEFT = 0,
        RIGHT = 10,
        UP = 13,
        DOWN = 1
    }
    /// <summary>
    /// The four wall colliders are moved and resized in InitGame to match MAP, and the
    /// IsLeft/IsRight/IsUp/IsDown checks compare against their GameObjects.
    /// </summary>
    public BoxCollider2D colliderLeft;
    public BoxCollider2D colliderRight;
    public BoxCollider2D colliderUp;
    public BoxCollider2D colliderDown;
    /// <summary>
    /// Set in Awake, so Instance() returns null before this component has awakened.
    /// </summary>
    static MBGame s_Instance;
    /// <summary>
    /// Lazily built by ThroughArrow and ReflectArrow and kept across battles; Init hides them by
    /// setting their scale to zero, not by destroying them.
    /// </summary>
    static Transform _ThroughArrow;
    static Transform _ReflectArrow;

    /// <summary>
    /// Victory colour-bar effect spawned in OnBattleWin and handed back to the "colorbar" pool by
    /// Clear.
    /// </summary>
    GameObject mWinLineObj;

    /// <summary>
    /// Identifies a hit object by reference equality with a wall collider's GameObject, so names
    /// and tags play no part.
    /// </summary>
    public bool IsLeft(GameObject obj)
    {
        return colliderLeft.gameObject == obj;
    }
    public bool IsRight(GameObject obj)
    {
        return colliderRight.gameObject == obj;
    }
    public bool IsUp(GameObject obj)
    {
        return colliderUp.gameObject == obj;
    }
    public bool IsDown(GameObject obj)
    {
        return colliderDown.gameObject == obj;
    }

    /// <summary>
    /// True when the circle's edge crosses the wall line, e.g. x 0.3 with radius 0.5 gives -0.2
    /// &lt; 0. Positions and radius must be in cell units, like MAP.
    /// </summary>
    public bool IsInLeftWall(Vector2 pos, float radius)
    {
        return pos.x - radius < (float)MAP.LEFT;
    }
    public bool IsInRightWall(Vector2 pos, float radius)
    {
        return pos.x + radius > (float)MAP.RIGHT;
    }
    public bool IsInUpWall(Vector2 pos, float radius)
    {
        return pos.y + radius > (float)MAP.UP;
    }
    public bool IsInDownWall(Vector2 pos, float radius)
    {
        return pos.y - radius < (float)MAP.DOWN;
    }

    /// <summary>
    /// Holds Time.time as captured by Init at battle entry.
    /// </summary>
    public static float s_startTime = 0;
    /// <summary>
    /// Fixed step length in seconds; CurTime is CurFrame times this value, so frame 90 maps to 2.97
    /// s.
    /// </summary>
    public static readonly float FRAME = 0.033f; // 1秒30帧
    /// <summary>
    /// Scales FrameDelta only: at 2.0 the delta becomes 0.066, while CurTime keeps the unscaled
    /// step.
    /// </summary>
    public static float TimeFactor = 1.0f;
    /// <summary>
    /// Gates FixedUpdate and the static input handlers. Begin, Pause and Exit clear it;
    /// SavePlayerOK, CheckMonsterOKAndGo, PlayerExit and Resume set it.
    /// </summary>
    public static bool GameStart { get; private set; }
    /// <summary>
    /// True from Init until Exit.
    /// </summary>
    public static bool IsInMap { get; private set; }
    /// <summary>
    /// Set by Win and Exit and cleared by Init; Offline reads it to decide whether to report a
    /// drop-out.
    /// </summary>
    public static bool IsGameOver { get; private set; }
    public static float FrameDelta
    {
        get
        {
            return FRAME * TimeFactor;
        }
    }

    public static MBGame Instance()
    {
        return s_Instance;
    }

    /// <summary>
    /// Built on the first call under MBMap.Root from the "arrow" prefab, then reused. Unity's
    /// overloaded null check also treats a destroyed arrow as null, which causes a rebuild.
    /// </summary>
    public static Transform ThroughArrow()
    {
        if(_ThroughArrow == null)
        {
            GameObject obj = NGUITools.AddChild(MBMap.Root, NGUIResourceMgr.GetPrefab("arrow"));
            _ThroughArrow = obj.transform;
            MyGui.SetSprite(obj.GetComponent<UISprite>(), "battle2", "gcjt");
        }
        return _ThroughArrow;
    }
    public static Transform ReflectArrow()
    {
        if (_ReflectArrow == null)
        {
            GameObject obj = NGUITools.AddChild(MBMap.Root, NGUIResourceMgr.GetPrefab("arrow"));
            _ReflectArrow = obj.transform;
            MyGui.SetSprite(obj.GetComponent<UISprite>(), "battle2", "fsjt");
        }
        return _ReflectArrow;
    }
    public MonsterBall GetBoss()
    {
        return m_boss;
    }

    /// <summary>
    /// Per-tick phase callback: PlayerUpdate while a player ball is in play, MonsterUpdate during
    /// the monster phase, null between phases.
    /// </summary>
    delegate void InnerUpdate();
    InnerUpdate _realUpdate;
    public bool isPlayerTurn;
    /// <summary>
    /// The setter keeps isPlayerTurn in step with the callback. Delegate equality compares target
    /// and method, so a newly created PlayerUpdate delegate still counts as the player turn, while
    /// null or MonsterUpdate clears the flag.
    /// </summary>
    private InnerUpdate realUpdate
    {
        get
        {
            return _realUpdate;
        }
        set
        {
            _realUpdate = value;
            isPlayerTurn = _realUpdate == PlayerUpdate;
        }
    }

    /// <summary>
    /// Dynamic objects register here. Clear and Begin destroy and empty the list, and MonsterTurn
    /// removes objects that report themselves unavailable.
    /// </summary>
    public void RegToDynamic(DynamicObjBase obj)
    {
        m_listDynamicObj.Add(obj);
    }
    public void UnRegToDynamic(DynamicObjBase obj)
    {
        m_listDynamicObj.Remove(obj);
    }
    /// <summary>
    /// Linear search for the first landmine whose parameter equals nID; null when none matches.
    /// </summary>
    public DynamicObjBase GetLandMine(int nID)
    {
        for (int i = 0; i < m_listDynamicObj.Count; i++)
        {
            DynamicObjBase obj = m_listDynamicObj[i];
            if (obj.GetObjType() == DynamicObjBase.DyType.LANDMINE && obj.GetParam() == nID)
            {
                return obj;
            }
        }
        return null;
    }
    /// <summary>
    /// Set at the end of LoadAllAsset. OnDownLoadFinished clears it on either branch, so a repeated
    /// finish notification does nothing.
    /// </summary>
    public bool IsWaitBattleRes
    {
        get;
        set;
    }
    /// <summary>
    /// Reset at the start of LoadAllAsset; if set by the time OnDownLoadFinished runs, battle entry
    /// is reported as failed.
    /// </summary>
    public bool IsLoadingResFail
    {
        get;
        set;
    }
    /// <summary>
    /// The failure branch is checked first. On success the battle UI is initialised before Lua
    /// hears about the map and before the Begin coroutine starts spawning.
    /// </summary>
    public void OnDownLoadFinished()
    {
        if (IsLoadingResFail)
        {
            IsWaitBattleRes = false;
            LuaSystem.Instance().CallFunction("OnEnterBattleFail");
        }
        else if (IsWaitBattleRes)
        {
            MBUIBattle.Instance.Init();
            IsWaitBattleRes = false;
            LuaSystem.Instance().CallFunction_I("OnEnterBattle", idMap);
            Instance().StartCoroutine(Instance().Begin());
        }
    }
    /// <summary>
    /// A map id of 0 or below returns before IsWaitBattleRes is set, so no battle starts. Otherwise
    /// every round, and every ball in each round, is checked against the loader.
    /// </summary>
    public void LoadAllAsset()
    {
        if (idMap <= 0) return;

        IsLoadingResFail = false;
        int nCount = 0;
        ArrayList ObjList = MBCfg.Instance.GetMap(idMap);
        if (ObjList != null)
        {
            // Outer entries are rounds and inner entries are BallMapData balls, matching how Begin
            // indexes map[Round].
            for (int i = 0, iMax = ObjList.Count; i < iMax; i++)
            {
                ArrayList arr = ObjList[i] as ArrayList;
                for (int j = 0, jMax = arr.Count; j < jMax; j++)
                {
                    BallMapData info = arr[j] as BallMapData;
                    BallData data = MBCfg.Instance.GetBallData(info.id);

                    if (!WWWLoader.Instance().IsHaveAsset(data.typeData.strBig))
                    {
                        // Counts queued downloads only. One monster with a missing asset plus a
                        // guard missing all three variants gives nCount 4.
                        nCount++;
                        WWWLoader.Instance().DownLoadResource(data.typeData.strBig, "BATTLE");
                    }

                    List<BallMapData> guards = info.guards;
                    if (guards != null)
                    {
                        for (int k = 0, kMax = guards.Count; k < kMax; k++)
                        {
                            BallMapData info1 = guards[k];
                            BallData data1 = MBCfg.Instance.GetBallData(info1.id);
                            // Each guard type needs three variant assets, named by appending 1, 2
                            // and 3 to its base asset name.
                            for (int nVariant = 1; nVariant <= 3; ++nVariant)
                            {
                                if (!WWWLoader.Instance().IsHaveAsset(data1.typeData.strBig + nVariant))
                                {
                                    nCount++;
                                    WWWLoader.Instance().DownLoadResource(data1.typeData.strBig + nVariant, "BATTLE");
                                }
                            }
                        }
                    }
                }
            }
        }

        // Set before the zero check so the immediate OnDownLoadFinished call below takes its
        // success branch.
        IsWaitBattleRes = true;
        if (nCount <= 0)
        {
            OnDownLoadFinished();
        }
    }

    /// <summary>
    /// Resets per-battle counters and tears down the previous battle before idMap changes. The boss
    /// turn limit is read from Lua using the map id as a string. Round 0 makes the next Begin run
    /// its battle-start path.
    /// </summary>
    void Init(int _idMap)
    {
        s_startTime = Time.time;
        Round = 0; 
        ActivePlayerIndex = 0;
        SubRound = 0;
        money = 0;
        moneycutgot = 0;
        itemnum = 0;
        normaleggnum = 0;
        eggnum = 0;
        MBMap.Root.SetActive(true);
        Clear();
        bossMaxRound = LuaSystem.Instance().CallFunction_S_RetI("GetBossMaxRound", _idMap.ToString());
        IsSpeedPass = true;
        IsGameOver = false;
        IsInMap = true;
        idMap = _idMap;
        // Hides a hit-counter effect left active from an earlier battle.
        HitEffectAfterTween();

        if (_ThroughArrow != null)
        {
            _ThroughArrow.localScale = Vector3.zero;
        }
        if (_ReflectArrow != null)
        {
            _ReflectArrow.localScale = Vector3.zero;
        }
    }
    /// <summary>
    /// Nulling realUpdate first stops FixedUpdate from running phase logic and also clears
    /// isPlayerTurn through the setter.
    /// </summary>
    void Clear()
    {
        realUpdate = null;

        Clear(m_listPlayers);
        Clear(m_listEnemys);
        Clear(m_listDynamicObj);

        MBBuffMgr.Instance.Clear();
        // m_listMonsters is only emptied, because every entry is also in m_listEnemys, which has
        // just been released.
        m_listMonsters.Clear();
        m_boss = null;

        if (mWinLineObj != null)
        {
            MBGarbage.Instance.Add("colorbar", mWinLineObj);
            mWinLineObj = null;
        }

        // The true argument includes inactive effects, so each effect under the effect root is
        // told to finish.
        MBEffectManager[] arrEffect = MBMap.EffectRootTrans.GetComponentsInChildren<MBEffectManager>(true);
        if (arrEffect != null)
        {
            for (int i = 0; i < arrEffect.Length; i++)
            {
                MBEffectManager effect = arrEffect[i];
                effect.OnOver();
            }
        }
    }
    /// <summary>
    /// Each live ball gets OnDestroy and is returned to a pool keyed by its kind. The "monster" and
    /// "shield" keys match the Spawn calls in Add and AddGuards. Unity's bool check skips destroyed
    /// entries.
    /// </summary>
    void Clear(List<Ballbase> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase obj = list[i];
            if (obj)
            {
                obj.OnDestroy();
                if(obj.IsPlayer())
                    MBGarbage.Instance.Add("player", obj.gameObject);
                else if (obj.IsShield())
                    MBGarbage.Instance.Add("shield", obj.gameObject);
                else
                    MBGarbage.Instance.Add("monster", obj.gameObject);
            }
        }
        list.Clear();
    }
    /// <summary>
    /// Dynamic objects are destroyed outright rather than pooled.
    /// </summary>
    void Clear(List<DynamicObjBase> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            DynamicObjBase obj = list[i];
            if (obj)
            {
                Destroy(obj.gameObject);
            }
        }
        list.Clear();
    }

    /// <summary>
    /// One-time setup: loads config and map, fills the object pools with the configured prefab
    /// counts and logs how long that took, then places the wall colliders.
    /// </summary>
    public void InitGame()
    {
        MBCfg.Instance.Init();
        MBMap.Init();
        IsWaitBattleRes = false;
        float fStartTime = Time.realtimeSinceStartup;
        Dictionary<string, PreLoadData> preLoads = MBCfg.Instance.GetPreLoadData();
        foreach (KeyValuePair<string, PreLoadData> pair in preLoads)
        {
            PreLoadData data = pair.Value;
            MBGarbage.Instance.PreInitPrefab(data.strAsset, data.prefab, data.num, data.script);
        }
        Debug.LogWarning("preload time:" + (Time.realtimeSinceStartup - fStartTime));
        // 墙体位置
        colliderLeft.transform.position = MBMap.CellToWorld(new Vector2((float)MAP.LEFT, 7));
        colliderRight.transform.position = MBMap.CellToWorld(new Vector2((float)MAP.RIGHT, 7));
        colliderDown.transform.position = MBMap.CellToWorld(new Vector2(5, (float)MAP.DOWN));
        colliderUp.transform.position = MBMap.CellToWorld(new Vector2(5, (float)MAP.UP));
        // 墙体大小
        colliderLeft.center = new Vector2(-7 * MBMap.cellLocalLen, 0);
        colliderLeft.size = new Vector2(14 * MBMap.cellLocalLen, 32 * MBMap.cellLocalLen);
        colliderRight.center = new Vector2(7 * MBMap.cellLocalLen, 0);
        colliderRight.size = new Vector2(14 * MBMap.cellLocalLen, 32 * MBMap.cellLocalLen);
        colliderDown.center = new Vector2(0, -5 * MBMap.cellLocalLen);
        colliderDown.size = new Vector2(24 * MBMap.cellLocalLen, 10 * MBMap.cellLocalLen);
        colliderUp.center = new Vector2(0, 5 * MBMap.cellLocalLen);
        colliderUp.size = new Vector2(24 * MBMap.cellLocalLen, 10 * MBMap.cellLocalLen);
        // The battle root stays hidden until Enter reactivates it.
        MBMap.RootTrans.parent.gameObject.SetActive(false);
        // Holds the drop animation that OnBattleWin plays.
        mCmpWinDrops = gameObject.AddComponent<WinDrops>();
        if (idMap == 1)
            GameProcedure.SendJALVEDORStep(4);
    }

    /// <summary>
    /// Player balls in seat order. PlayerEmit cycles through them and ToNextByPlayer casts each
    /// entry to PlayerBall.
    /// </summary>
    List<Ballbase> m_listPlayers = new List<Ballbase>();
    /// <summary>
    /// Subset of m_listEnemys whose entries report IsMonster. Readiness, round-end and monster-fire
    /// checks read this list, so guards do not count.
    /// </summary>
    List<Ballbase> m_listMonsters = new List<Ballbase>();
    /// <summary>
    /// Registered dynamic objects such as landmines, damage walls and black holes.
    /// </summary>
    List<DynamicObjBase> m_listDynamicObj = new List<DynamicObjBase>();
    /// <summary>
    /// Every non-player ball, including guards attached by AddGuards and top-level shields.
    /// </summary>
    List<Ballbase> m_listEnemys = new List<Ballbase>();
    /// <summary>
    /// Last elite spawned by Add. It fires first in MonsterEmit and decides IsBossDead.
    /// </summary>
    MonsterBall m_boss;

    /// <summary>
    /// Reusable results for GetBlackHoles and GetDamageWallsInRange; each call clears its own
    /// buffer, so callers must copy before the next call.
    /// </summary>
    ArrayList objsOfDynamic = new ArrayList(4);
    ArrayList objsOfDynamicRange = new ArrayList(4);

    /// <summary>
    /// Lookups loop i from 0 to Count-1 and index by i, so seats must be stored under contiguous
    /// keys starting at 0.
    /// </summary>
    Dictionary<int, msg.BattleSoldier> m_PlayerDatas = new Dictionary<int, msg.BattleSoldier>();//<索引(0-3), 角色数据>
    // 跟战场上的玩家一一对应(目前最大数量4)
    class PlayerFlag
    {
        public PlayerFlag(long _idUser, bool _bFlag)
        {
            idUser = _idUser;
            bFlag = _bFlag;
        }
        public long idUser;
        public bool bFlag; //true:此玩家已经完成一个回合的出牌; false:未完成
    }
    List<PlayerFlag> mPlayerFlags = new List<PlayerFlag>();

    /// <summary>
    /// User id stored in seat 0 by SaveTeamSoldier.
    /// </summary>
    public long idRoomOwner { get; private set; }
    public bool IsRoomOwner()
    {
        return HtttpManager.Instance().idUser == idRoomOwner;
    }
    // 存储队伍
    public void SaveTeamSoldier(msg.BattleSoldier soldier, int nPos)
    {
        if (m_PlayerDatas.ContainsKey(nPos))
            m_PlayerDatas[nPos] = soldier;
        else
            m_PlayerDatas.Add(nPos, soldier);
        if (nPos == 0)
            idRoomOwner = soldier.iduser;
    }
    // 保存参与战斗的玩家
    public void SaveTeamSoldierFlag()
    {
        mPlayerFlags.Clear();
        for (int i = 0; i < m_PlayerDatas.Count; i++)
        {
            msg.BattleSoldier soldier = m_PlayerDatas[i];
            if (ContainFlag(soldier.iduser)) continue;
            mPlayerFlags.Add(new PlayerFlag(soldier.iduser, false));
        }
    }
    // 清除队伍数据
    public void ClearTeamData()
    {
        m_PlayerDatas.Clear();
    }
    // 重新存储队伍(队友退出后)
    public void ResetTeamSoldier(long idSoldier)
    {
        // Looked up before the loop; if the owner has no seat, this is an empty soldier and the
        // copied name is that soldier's default.
        msg.BattleSoldier newRoomOwner = GetPlayerData(idRoomOwner);
        List<int> list = new List<int>();
        // Keys are copied first so the loop does not enumerate the dictionary it writes to.
        list.AddRange(m_PlayerDatas.Keys);
        foreach (int key in list)
        {
            if (m_PlayerDatas[key].iduser == idSoldier)
            {
                msg.BattleSoldier soldier = m_PlayerDatas[key];
                // Every seat of the leaving user passes to the owner's id and name, and the
                // modified entry is stored back under the same key.
                soldier.iduser = idRoomOwner;
                soldier.strName = newRoomOwner.strName;
                m_PlayerDatas[key] = soldier;
            }
        }
    }
    /// <summary>
    /// Name of the lowest seat held by idUser, or an empty string.
    /// </summary>
    string GetPlayerNameByID(long idUser)
    {
        for (int i = 0; i < m_PlayerDatas.Count; i++)
        {
            if(m_PlayerDatas[i].iduser == idUser)
                return m_PlayerDatas[i].strName;
        }
        return string.Empty;
    }
    /// <summary>
    /// Lowest seat index held by idPlayer, or -1.
    /// </summary>
    public int GetPlayerPos(long idPlayer)
    {
        for (int i = 0; i < m_PlayerDatas.Count; i++)
        {
            if (m_PlayerDatas[i].iduser == idPlayer)
                return i;
        }
        return -1;
    }
    /// <summary>
    /// Returns a new empty soldier, never null, when no seat matches.
    /// </summary>
    public msg.BattleSoldier GetPlayerData(long idPlayer)
    {
        for (int i = 0; i < m_PlayerDatas.Count; i++)
        {
            if (m_PlayerDatas[i].iduser == idPlayer)
                return m_PlayerDatas[i];
        }
        return new msg.BattleSoldier();
    }

    /// <summary>
    /// Spawns a player ball in seat nIndex at column nIndex*2 + 2, which gives 2, 4, 6 and 8.
    /// Multiplayer takes the row from the server (posY/100); single player picks a random row of
    /// 2.0, 2.25 or 2.5. The ball starts inactive and Begin enables it.
    /// </summary>
    public void Add(msg.BattleSoldier info, int nIndex)
    {
        int nType = info.idItemType;
        int x = nIndex * 2 + 2;
        float y = IsMultiPlayer() ? (info.posY * 0.01f) : (NGUITools.RandomRange(0, 2) * 0.25f + 2);
        // 球体类型数据
        BallTypeData ballTypeData = MBCfg.Instance.GetBallTypeData(nType / 1000);
        if (ballTypeData == null) return;
        // 新建
        GameObject objPrefab = WWWLoader.Instance().GetResource<GameObject>("effect", "player");
        GameObject go = NGUITools.AddChild(MBMap.Root, objPrefab);
        go.transform.position = MBMap.CellToWorld(new Vector2(x, y));
        PlayerBall player = NGUITools.AddMissingComponent<PlayerBall>(go);
        // 初始化
        player.Init(info.id, nType, info, nIndex);
        player.CellPos = new Vector2(x, y);
        // 碰撞体
        player.colliderBall.radius = MBMap.cellLocalLen * ballTypeData.radius;
        // 加入
        go.name += info.id;
        go.SetActive(false);
        m_listPlayers.Add(player);
    }
    /// <summary>
    /// Spawns one enemy from the "monster" pool at its map cell and attaches a MonsterBall whatever
    /// the entry's type. Any elite becomes m_boss, so the last elite wins. The ball is left
    /// inactive after registration, and its guards are attached under it.
    /// </summary>
    public void Add(BallMapData info, int nIndex)
    {
        float x = info.pos.x;
        float y = info.pos.y;
        BallTypeData ballTypeData = MBCfg.Instance.GetBallTypeData(info.id / 1000);
        if (ballTypeData == null) return;

        GameObject objPrefab = MBGarbage.Instance.Spawn("effect", "monster");
        // Re-parents the pooled object under the map root.
        GameObject go = NGUITools.SetChild(MBMap.Root, objPrefab);
        go.SetActive(true);
        go.transform.position = MBMap.CellToWorld(new Vector2(x, y));
        Ballbase target = null;
        MonsterBall monster = NGUITools.AddMissingComponent<MonsterBall>(go);
        monster.Init(info, nIndex);
        target = monster;
        if (monster.IsElite())
        {
            m_boss = monster;
        }

        target.colliderBall.radius = MBMap.cellLocalLen * ballTypeData.radius;
        go.name = "monster" + info.serverid;
        m_listEnemys.Add(target);
        if (target.IsMonster())
        {
            m_listMonsters.Add(target);
        }
        go.SetActive(false);

        AddGuards(target, info.guards);
    }

    /// <summary>
    /// Each guard comes from the "shield" pool, is parented to its owner, registered with it and
    /// added to the enemy list but not the monster list. It therefore joins enemy range and cast
    /// queries while staying out of monster readiness and round-end checks. Guards with no type
    /// data are skipped.
    /// </summary>
    void AddGuards(Ballbase owner, List<BallMapData> guards)
    {
        if (guards == null || guards.Count <= 0) return;
        for (int i = 0; i < guards.Count; i++ )
        {
            BallMapData info = guards[i];
            BallTypeData ballTypeData = MBCfg.Instance.GetBallTypeData(info.id / 1000);
            if (ballTypeData == null) continue;
            GameObject objPrefab = MBGarbage.Instance.Spawn("effect", "shield");
            NGUITools.SetChild(owner.gameObject, objPrefab);
            ShieldBall shield = NGUITools.AddMissingComponent<ShieldBall>(objPrefab);
            shield.Init(info);
            // The position is set after parenting, in world space from the guard's own map cell.
            objPrefab.transform.position = MBMap.CellToWorld(info.pos);
            shield.colliderBall.radius = MBMap.cellLocalLen * ballTypeData.radius;
            objPrefab.SetActive(false);
            owner.RegGuards(shield);
            m_listEnemys.Add(shield);
        }
    }

    /// <summary>
    /// Builds a soldier for the local user and stores it at seat nIndex; posY is left at its
    /// default.
    /// </summary>
    public static void CreatePlayer(int nidServer, int nTypeID, int nLuckValue, int nLifeValue, int nAttackValue, int nSpeedValue, int nIndex)
    {
        msg.BattleSoldier soldier = new msg.BattleSoldier();
        soldier.iduser = HtttpManager.Instance().idUser;
        soldier.id = nidServer;
        soldier.idItemType = nTypeID;
        soldier.nLuckValue = nLuckValue;
        soldier.nLifeValue = nLifeValue;
        soldier.nAttackValue = nAttackValue;
        soldier.nSpeedValue = nSpeedValue;
        Instance().SaveTeamSoldier(soldier, nIndex);
    }

    /// <summary>
    /// Adds or removes the "target" effect on every shield. The TestEffect check keeps a second
    /// "target" effect off a shield that has one.
    /// </summary>
    public void OnShieldShowTarget(bool bShow)
    {
        for(int i = 0; i < m_listEnemys.Count; i++)
        {
            Ballbase ball = m_listEnemys[i];
            if (ball.IsShield())
            {
                if (bShow)
                {
                    if (!ball.TestEffect("target"))
                        ball.AddEffect("effect", "target", false);
                }
                else
                {
                    ball.DelEffect("target");
                }
            }
        }
    }

    /// <summary>
    /// Dead enemies are skipped so hiding and re-showing cannot make them visible again; players
    /// and dynamic objects are toggled whatever their state.
    /// </summary>
    public void ShowObj(bool bShow, Ballbase except)
    {
        for (int i = 0; i < m_listEnemys.Count; i++)
        {
            Ballbase ball = m_listEnemys[i];
            if (ball == except || ball.IsDead()) continue;
            ball.Show(bShow);
        }
        for (int i = 0; i < m_listPlayers.Count; i++)
        {
            Ballbase ball = m_listPlayers[i];
            if (ball == except) continue;
            ball.Show(bShow);
        }
        for (int i = 0; i < m_listDynamicObj.Count; i++)
        {
            DynamicObjBase ball = m_listDynamicObj[i];
            ball.Show(bShow);
        }
    }

    // 在重力0半径内
    static ArrayList arrayOfBall = new ArrayList(8);
    static ArrayList arrayOfBallRange = new ArrayList(8);
    /// <summary>
    /// True when any living monster's gravity field overlaps the ball's cell circle.
    /// </summary>
    public bool IsInGravityRange(Ballbase ball)
    {
        Vector3 pos = ball.CellPos;
        float radius = ball.cellRadius;
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase target = m_listMonsters[i];
            if (target.IsDead()) continue;
            MonsterBall monster = target as MonsterBall;
            if (monster != null)
            {
                if (monster.IsInGravityRange(pos, radius))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public ArrayList GetObjInRange(Ballbase ball, Vector3 pos, float radius)
    {
        return GetObjInRange(ball, pos, radius, true);
    }
    /// <summary>
    /// Monsters that report IsHurt; destroyed entries are skipped by Unity's bool check.
    /// </summary>
    public ArrayList GetAllHittedMonsters()
    {
        arrayOfBall.Clear();
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase target = m_listMonsters[i];
            if (target && target.IsHurt())
            {
               arrayOfBall.Add(target);
            }
        }
        return arrayOfBall;
    }
    /// <summary>
    /// Monsters whose BeMeeted flag is set.
    /// </summary>
    public ArrayList GetAllMeetedMonsters()
    {
        arrayOfBall.Clear();
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase target = m_listMonsters[i];
            if (target && target.BeMeeted)
            {
                arrayOfBall.Add(target);
            }
        }
        return arrayOfBall;
    }
    /// <summary>
    /// Dead monsters that report they can be revived.
    /// </summary>
    public ArrayList GetAllCanBeReviveMonsters()
    {
        arrayOfBall.Clear();
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase target = m_listMonsters[i];
            if (target.IsDead() && target.CanBeRevive())
            {
                arrayOfBall.Add(target);
            }
        }
        return arrayOfBall;
    }
    /// <summary>
    /// Collects colliders, not balls: enemy bodies that are collectable and overlap, each monster's
    /// gravity collider and weak-point colliders, player bodies, dynamic-object colliders and buff
    /// colliders. The caller's own ball is excluded. One monster can add several colliders.
    /// </summary>
    public ArrayList GetObjInRange(Ballbase ball, Vector3 pos, float radius, bool bTestDead)
    {
        arrayOfBallRange.Clear();
        for (int i = 0; i < m_listEnemys.Count; i++)
        {
            Ballbase target = m_listEnemys[i];
            if (target == ball) continue;
            // Enemies with FlagCollect cleared are skipped entirely, including their gravity and
            // weak points.
            if (!target.FlagCollect) continue;
            if(MBMap.IsInRange(target.CellPos, target.cellRadius, pos, radius))
            {
                arrayOfBallRange.Add(target.colliderBall);
            }
            MonsterBall monster = target as MonsterBall;
            if (monster != null)
            {
                if (monster.IsInGravityRange(pos, radius))
                {
                    arrayOfBallRange.Add(monster.mGravityCollider);
                }
                monster.GetWeakByRange(arrayOfBallRange, pos, radius);
            }
        }
        for (int i = 0; i < m_listPlayers.Count; i++)
        {
            Ballbase target = m_listPlayers[i];
            if (target == ball) continue;
            if (MBMap.IsInRange(target.CellPos, target.cellRadius, pos, radius))
            {
                arrayOfBallRange.Add(target.colliderBall);
            }
        }
        for (int i = 0; i < m_listDynamicObj.Count;i++)
        {
            DynamicObjBase obj = m_listDynamicObj[i];
            if(obj.IsInRange(pos, radius))
            {
                arrayOfBallRange.Add(obj.mCollider2D);
            }
        }
        MBBuffMgr.Instance.GetBufByRange(arrayOfBallRange, pos, radius);
        return arrayOfBallRange;
    }
    /// <summary>
    /// True as soon as one damage wall overlaps the circle.
    /// </summary>
    public bool IsInDamageWallRange(Vector3 pos, float radius)
    {
        for (int i = 0; i < m_listDynamicObj.Count; i++)
        {
            DynamicObjBase obj = m_listDynamicObj[i];
            if (obj.GetObjType() != DynamicObjBase.DyType.DAMAGEWALL) continue;
            if (obj.IsInRange(pos, radius))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Fills objsOfDynamic with every black hole.
    /// </summary>
    public ArrayList GetBlackHoles()
    {
        objsOfDynamic.Clear();
        for (int i = 0; i < m_listDynamicObj.Count; i++)
        {
            DynamicObjBase obj = m_listDynamicObj[i];
            if (obj.GetObjType() != DynamicObjBase.DyType.BLACKHOLE) continue;
            objsOfDynamic.Add(obj);
        }
        return objsOfDynamic;
    }
    /// <summary>
    /// Uses objsOfDynamicRange, a separate buffer from GetBlackHoles, so both results can be held
    /// at once.
    /// </summary>
    public ArrayList GetDamageWallsInRange(Vector3 pos, float radius)
    {
        objsOfDynamicRange.Clear();
        for (int i = 0; i < m_listDynamicObj.Count; i++)
        {
            DynamicObjBase obj = m_listDynamicObj[i];
            if (obj.GetObjType() != DynamicObjBase.DyType.DAMAGEWALL) continue;
            if (obj.IsInRange(pos, radius))
            {
                objsOfDynamicRange.Add(obj);
            }
        }
        return objsOfDynamicRange;
    }

    /// <summary>
    /// Returns the collider of the first overlapping ball in list order, optionally skipping dead
    /// ones, or null when nothing overlaps.
    /// </summary>
    private Collider2D GetObjInRange(List<Ballbase> list, Vector3 pos, float radius, bool bTestDead)
    {
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase target = list[i];
            if (bTestDead)
            {
                if (target.IsDead()) continue;
            }

            if (MBMap.IsInRange(pos, radius, target.CellPos, target.cellRadius))
            {
                return target.colliderBall;
            }
        }
        return null;
    }

    // 是否在怪物半径中
    public Collider2D IsInMonsterRange(Vector3 pos, float radius)
    {
        return GetObjInRange(m_listMonsters, pos, radius, true);
    }
    public Collider2D IsInEnemyRange(Vector3 pos, float radius)
    {
        return GetObjInRange(m_listEnemys, pos, radius, true);
    }
    // 是否在自己身体的范围内
    public Collider2D IsInPlayerRange(Vector3 pos, float radius)
    {
        // Dead players are not skipped.
        return GetObjInRange(m_listPlayers, pos, radius, false);
    }

    void Awake()
    {
        s_Instance = this;
    }

    /// <summary>
    /// Incremented on every FixedUpdate while GameStart is true, including aiming ticks; Begin
    /// resets it to 0 at battle start.
    /// </summary>
    public static int CurFrame = 0;
    /// <summary>
    /// Last frame on which the simulation actually ran, as opposed to waiting for an aim.
    /// </summary>
    public static int PerEndFrame = 0;
    public static float CurTime
    {
        get
        {
            return CurFrame * FRAME;
        }
    }

    /// <summary>
    /// While the battle has not started, only a pending exit is handled, and only when some seat is
    /// not ready. During the player turn before the active ball is shot, no ball runs: the tick
    /// handles exit, rookie guidance and the multiplayer timer. Otherwise every ball runs and then
    /// the phase callback.
    /// </summary>
    void FixedUpdate()
    {
        if (!GameStart)
        {
            if(!IsAllPlayerOK())
            {
                if (m_bExit)
                {
                    Exit();
                }
            }
            return;
        }
        CurFrame++;
        if (isPlayerTurn && !CurActivePlayer.HasBeenShot())
        {
            if (m_bExit)
            {
                Exit();
                return;
            }

            if (Rookie.Instance.DoBattle())
            {
                return;
            }

            CurActivePlayer.UpdateMultiTime();
            return;
        }

        PerEndFrame = CurFrame;
        Run();
        // A pending exit is honoured only at quiet points: waiting for seats, aiming, or between
        // phases.
        if (realUpdate == null)
        {
            if (m_bExit)
            {
                Exit();
            }
            return;
        }
        realUpdate();
    }
    /// <summary>
    /// Enemies run before players, both with the same frame number; destroyed enemies are skipped.
    /// </summary>
    void Run()
    {
        for (int i = 0; i < m_listEnemys.Count; i++)
        {
            Ballbase target = m_listEnemys[i];
            if (target)
            {
                target.Run(CurFrame);
            }
        }
        for (int i = 0; i < m_listPlayers.Count; i++)
        {
            Ballbase target = m_listPlayers[i];
            target.Run(CurFrame);
        }
    }
    public int GetPlayerCount()
    {
        return m_listPlayers.Count;
    }
    /// <summary>
    /// Matches on each ball's own index field, not its position in the list.
    /// </summary>
    public Ballbase GetPlayerByIndex(int nIndex)
    {
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; ++i)
        {
            Ballbase ball = m_listPlayers[i];
            if(ball.index == nIndex)
                return ball;
        }
        return null;
    }
    public Ballbase GetMonsterByIndex(int nIndex)
    {
        for (int i = 0, iMax = m_listMonsters.Count; i < iMax; ++i)
        {
            Ballbase ball = m_listMonsters[i];
            if (ball.index == nIndex)
                return ball;
        }
        return null;
    }

    /// <summary>
    /// Waits until the active ball goes inactive, which ends the shot. It then hides the hit
    /// counter, ends the phase and either loses on an empty team hp pool or hands over to PlayerOK.
    /// </summary>
    void PlayerUpdate()
    {
        if (CurActivePlayer.Active) return;
        HideHitNumEffect();
        realUpdate = null;
        if (Instance().hp <= 0)
        {
            ToLose(false);
            return;
        }
        PlayerOK();
    }
    // 判断是否为双人模式
    public bool IsMultiPlayer()
    {
        // Depends on SaveTeamSoldierFlag having run; before that, or after Exit clears the flags,
        // this returns false.
        return mPlayerFlags.Count > 1;
    }
    // 是否包含指定玩家
    bool ContainFlag(long idUser)
    {
        for (int i = 0; i < mPlayerFlags.Count; i++)
        {
            if (mPlayerFlags[i].idUser == idUser) return true;
        }
        return false;
    }
    // 重置同步标识
    public void ResetSyncFlag()
    {
        // Used by TimeOut: monster sync flags, player ready flags and the buff manager's sync
        // state are all reset.
        ResetAllMonsterSyncFlag();
        ResetAllPlayerFlag();
        MBBuffMgr.Instance.ResetSyncFlag();
    }
    // 重置玩家标识
    public void ResetAllPlayerFlag()
    {
        for (int i = 0; i < mPlayerFlags.Count; i++)
        {
            mPlayerFlags[i].bFlag = false;
        }
    }
    public void ResetAllMonsterSyncFlag()
    {
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase ball = m_listMonsters[i];
            ball.ResetSyncFlag();
        }
    }
    // 是否所有玩家都已经出牌了
    bool IsAllPlayerOK()
    {
        // With no flags at all this returns true.
        for (int i = 0; i < mPlayerFlags.Count; i++)
        {
            if (!mPlayerFlags[i].bFlag) return false;
        }
        return true;
    }
    // 是否指定玩家出牌了
    bool IsPlayerOK(long idUser)
    {
        for (int i = 0; i < mPlayerFlags.Count; i++)
        {
            if (mPlayerFlags[i].idUser == idUser) return mPlayerFlags[i].bFlag;
        }
        return false;
    }
    void SetPlayerOK(long idUser)
    {
        for (int i = 0; i < mPlayerFlags.Count; i++)
        {
            if (mPlayerFlags[i].idUser == idUser) mPlayerFlags[i].bFlag = true;
        }
    }
    /// <summary>
    /// The leaving user's flag is renamed to the owner and takes the owner's current ready state,
    /// read before the loop. If the owner was ready and the leaver was not, both entries are now
    /// ready and IsAllPlayerOK can turn true.
    /// </summary>
    void UpdatePlayerOKList(long idUser)
    {
        bool bFlag = IsPlayerOK(idRoomOwner);
        for (int i = 0; i < mPlayerFlags.Count; i++)
        {
            if (mPlayerFlags[i].idUser == idUser)
            {
                mPlayerFlags[i].idUser = idRoomOwner;
                mPlayerFlags[i].bFlag = bFlag;
            }
        }
    }
    /// <summary>
    /// Does nothing for a user already marked ready. For the local user sending a message, buffs
    /// are pre-born first: PreBornBuf1 when hp is at most 20 percent of max, so 40 of 200
    /// qualifies.
    /// </summary>
    public void SavePlayerOK(long idUser, bool bSendMsg)
    {
        if (IsPlayerOK(idUser)) return;

        if (bSendMsg && idUser == HtttpManager.Instance().idUser)
        {
            if(hp / (float)maxHp <= 0.2f)
                MBBuffMgr.Instance.PreBornBuf1();
            else
                MBBuffMgr.Instance.PreBornBuf();
            // In multiplayer the local seat is not marked here; a ready message is sent and
            // SetPlayerOK is not reached on this call.
            if (IsMultiPlayer())
            {
                msg.MsgBattle MsgBattle = new msg.MsgBattle();
                MsgBattle.CreateSubPlayerOK(idUser);
                MsgBattle.SendMsg();
                return;
            }
        }

        SetPlayerOK(idUser);
        // The first shot starts only when every seat is ready and the buff manager has synced;
        // bStart is true only for the very first turn of the battle.
        if (IsAllPlayerOK() && MBBuffMgr.Instance.syncFlag)
        {
            GameStart = true;
            StartCoroutine(PlayerEmit(Round == 0 && SubRound == 0));
        }
    }

    WinDrops mCmpWinDrops;
    /// <summary>
    /// Set by PlayerOK to mark that the player shot has finished. CheckMonsterOKAndGo only moves to
    /// ToNextByPlayer while it is set, and clears it once it dispatches; Begin also clears it.
    /// </summary>
    bool mPlayerOKFunction;
    /// <summary>
    /// Records whether the last loss came from a monster attack; ToReburn uses it to choose which
    /// phase resumes.
    /// </summary>
    public bool bDeadByMonster;
    /// <summary>
    /// False while MonsterEmit is still firing; MonsterUpdate waits on it.
    /// </summary>
    private bool mMonsterEmitOK;
    /// <summary>
    /// Ends the monster phase by marking the local seat ready, which can start the next player
    /// shot.
    /// </summary>
    public void MonsterOK()
    {
        if (m_bExit)
        {
            Exit();
            return;
        }
        SavePlayerOK(HtttpManager.Instance().idUser, true);
    }

    /// <summary>
    /// Nothing happens until every living monster is ready. For the player side it also needs every
    /// seat ready, then starts the next shot. For the monster side it needs PlayerOK to have run,
    /// then starts ToNextByPlayer. Clearing the flag afterwards stops a repeated call from
    /// dispatching twice.
    /// </summary>
    public void CheckMonsterOKAndGo(bool bPlayerTurn)
    {
        if (!IsAllMonsterOK())
        {
            return;
        }
        if (!bPlayerTurn && !mPlayerOKFunction)
        {
            return;
        }
        if (bPlayerTurn)
        {
            if (!IsAllPlayerOK()) return;
            GameStart = true;
            StartCoroutine(PlayerEmit(false));
        }
        else
        {
            StartCoroutine(ToNextByPlayer());
        }

        mPlayerOKFunction = false;
    }

    /// <summary>
    /// In multiplayer only the room owner pre-borns monsters; living monsters only.
    /// </summary>
    void MonsterPreBorn()
    {
        if (Instance().IsMultiPlayer() && !Instance().IsRoomOwner()) return;
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase ball = m_listMonsters[i];
            if (ball.IsDead()) continue;
            ball.PreBorn();
        }
    }
    /// <summary>
    /// Dead monsters are ignored, so a board with no living monsters counts as ready.
    /// </summary>
    bool IsAllMonsterOK()
    {
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase ball = m_listMonsters[i];
            if (ball.IsDead()) continue;
            if (!ball.isReady) return false;
        }
        return true;
    }

    /// <summary>
    /// Pre-born runs before the flag is set. If monsters are not ready yet, this call returns and
    /// the move to ToNextByPlayer waits for a later CheckMonsterOKAndGo call.
    /// </summary>
    public void PlayerOK()
    {
        if (m_bExit)
        {
            Exit();
            return;
        }
        MonsterPreBorn();
        mPlayerOKFunction = true;
        CheckMonsterOKAndGo(false);
    }
    /// <summary>
    /// Resets every player's cooldown, shows hp and waits 1 s. A dead boss is checked first, so
    /// killing it wins even with other monsters alive. With no living monsters Round advances into
    /// Begin; otherwise the monster turn runs.
    /// </summary>
    IEnumerator ToNextByPlayer()
    {
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            PlayerBall player = (PlayerBall)m_listPlayers[i];
            player.ResetCD();
        }
        MBUIBattle.PlayMyHp();
        yield return new WaitForSeconds(1);

        if (IsBossDead())
        {
            ToWin();
        }
        else if (CanTurnToNextRound())
        {
            Round++;
            MBBuffMgr.Instance.OnNewRound(Round);
            MBUIBattle.Instance.Update();
            yield return StartCoroutine(Begin());
        }
        else
        {
            yield return StartCoroutine(MonsterTurn());
        }
    }
    /// <summary>
    /// True when no monster in the monster list is alive, including when the list is empty; guards
    /// do not count.
    /// </summary>
    public bool CanTurnToNextRound()
    {
        for (int i = 0, iMax = m_listMonsters.Count; i < iMax; i++)
        {
            Ballbase ball = m_listMonsters[i];
            if ((ball != null) && !ball.IsDead())
                return false;
        }
        return true;
    }
    /// <summary>
    /// Needs a boss-typed m_boss that has no multi-life and is dead; an elite that is not a boss
    /// never ends the battle here.
    /// </summary>
    bool IsBossDead()
    {
        return m_boss && m_boss.IsBoss() && !m_boss.IsMulitLife() && m_boss.IsDead();
    }

    bool IsPlayerDead()
    {
        return Instance().hp <= 0;
    }
    /// <summary>
    /// Plays drops for 4 s, places the colour bar, shows "stageclear", waits 3 s, then reports the
    /// win to Lua and sends the win message with the cut money and speed-pass flag, about 7 s in
    /// all.
    /// </summary>
    IEnumerator OnBattleWin()
    {
        mCmpWinDrops.StartPlay();
        yield return new WaitForSeconds(4);
        mCmpWinDrops.StopPlay();

        mWinLineObj = MBGarbage.Instance.Spawn("effect", "colorbar");
        mWinLineObj.SetActive(true);
        NGUITools.SetChild(MBMap.EffectRoot, mWinLineObj);
        // Screen point at the horizontal centre and top edge of the game screen, converted to
        // cells and then to world space.
        Vector3 vColorBarPos = new Vector3(MBMap.gameScreenSize.xMin + MBMap.gameScreenSize.width / 2, MBMap.gameScreenSize.yMax, 0);
        mWinLineObj.transform.position = MBMap.CellToWorld(MBMap.ScreenToCell(vColorBarPos));

        EffectManager.Instance().AddEffectByRecycle("atlas", "stageclear", Vector3.zero, MBMap.EffectRootTrans);
        yield return new WaitForSeconds(3);

        LuaSystem.Instance().RunScript("OnBattleResult('win')");

        msg.CMsgRepetitionHttp Msg = new msg.CMsgRepetitionHttp();
        Msg.CreateWin(idMap, moneycutgot, false, false, false, IsSpeedPass);
        Msg.SendMsg();
    }

    /// <summary>
    /// In multiplayer only the room owner sends the pass action, and other clients do nothing here;
    /// single player wins at once.
    /// </summary>
    void ToWin()
    {
        if (IsMultiPlayer())
        {
            if (IsRoomOwner())
            {
                msg.MsgBattle MsgBattle = new msg.MsgBattle();
                MsgBattle.CreateAction((int)msg.MsgBattle.OP_ACTION.OP_PASS);
                MsgBattle.SendMsg();
            }
        }
        else
        {
            Win();
        }
    }
    /// <summary>
    /// IsGameOver is set before the rookie check, so it holds even when rookie guidance takes over
    /// and the rest is skipped. Clearing m_bExit stops a pending exit from cutting the win sequence
    /// short.
    /// </summary>
    public void Win()
    {
        IsGameOver = true;
        if (Rookie.Instance.DoBattleRookie(RookieType.BOSSDIE, null, false)) return;

        GameProcedure.PlaySound("battle_win");
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            Ballbase player = m_listPlayers[i];
            if (player)
            {
                player.Win();
            }
        }
        m_bExit = false;
        StartCoroutine(OnBattleWin());
    }
    /// <summary>
    /// Records the cause, kills every player ball and ends the phase so FixedUpdate stops calling
    /// it. IsGameOver is left unchanged.
    /// </summary>
    void ToLose(bool bMonsterEmit)
    {
        bDeadByMonster = bMonsterEmit;
        GameProcedure.PlaySound("battle_lose");
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            Ballbase player = m_listPlayers[i];
            if (player)
            {
                player.Dead();
            }
        }
        MBUIBattle.PlayMyHp();
        StartCoroutine(OnBattleLose());
        realUpdate = null;
    }
    /// <summary>
    /// Only acts when the team pool is empty. It refills hp, resets each player's next turn and
    /// resumes the phase that caused death: a monster kill resumes through MonsterOK, a player-turn
    /// death through PlayerOK.
    /// </summary>
    void ToReburn()
    {
        if (Instance().hp > 0) return;

        // 恢复血量
        Instance().hp = Instance().maxHp;
        MBUIBattle.SetMyHp(Instance().hp, Instance().hp, false);
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            PlayerBall player = (PlayerBall)m_listPlayers[i];
            if (player)
            {
                player.SetNextTurn(0);
                player.OnReborn();
            }
        }

        if(Instance().bDeadByMonster)
            MonsterOK();
        else
            PlayerOK();
    }
    /// <summary>
    /// One second, the "youlose" effect, another second, then the result is sent to Lua.
    /// </summary>
    IEnumerator OnBattleLose()
    {
        yield return new WaitForSeconds(1);

        EffectManager.Instance().AddEffectByRecycle("atlas", "youlose", Vector3.zero, MBMap.EffectRootTrans);
        yield return new WaitForSeconds(1);

        LuaSystem.Instance().RunScript("OnBattleResult('fail')");
    }
    /// <summary>
    /// Waits for MonsterEmit to finish and for every monster to stop firing. It then deactivates
    /// and cools down each active living monster, checks for a loss, and otherwise ends the phase
    /// through MonsterOK.
    /// </summary>
    void MonsterUpdate()
    {
        if (!mMonsterEmitOK)
        {
            return;
        }
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase ball = m_listMonsters[i];
            if (ball && ball.IsFireIng())
            {
                return;
            }
        }
        for (int i = 0; i < m_listMonsters.Count; i++)
        {
            Ballbase target = m_listMonsters[i];
            if (target != null && !target.IsDead() && target.Active)
            {
                target.Active = false;
                target.CoolDown();
            }
        }
        if (Instance().hp <= 0)
        {
            ToLose(true);
            return;
        }   
        realUpdate = null;
        MonsterOK();
    }

    /// <summary>
    /// Advances the round and restarts Begin without the HUD update or boss check that
    /// ToNextByPlayer performs.
    /// </summary>
    public void ToNextRound()
    {
        Round++;
        MBBuffMgr.Instance.OnNewRound(Round);
        StartCoroutine(Begin());
    }

    /// <summary>
    /// Dead enemies play their hurt HUD and are skipped; living ones start their turn, and any
    /// active living monster means the monster side must fire.
    /// </summary>
    IEnumerator MonsterTurn()
    {
        bool bNeedEmit = false;
        for (int i = 0, iMax = m_listEnemys.Count; i < iMax; i++)
        {
            Ballbase target = m_listEnemys[i];
            if (target.IsDead())
            {
                target.PlayHurtHud();
                continue;
            }
            target.ToMyTrun(false);
            if(target.IsMonster() && target.Active)
            {
                bNeedEmit = true;
            }
        }
        // Walks backwards so RemoveAt does not skip the entry that moves into the freed slot.
        for (int i = m_listDynamicObj.Count - 1; i >= 0; i--)
        {
            DynamicObjBase obj = m_listDynamicObj[i];
            obj.ToMyTrun(false);
            if(!obj.IsAvailable())
            {
                obj.Destroy();
                m_listDynamicObj.RemoveAt(i);
            }
        }
        yield return new WaitForSeconds(1);

        if (bNeedEmit)
        {
            mMonsterEmitOK = false;
            StartCoroutine(MonsterEmit());
        }
        else
        {
            mMonsterEmitOK = true;
        }
        // Installed only after the 1 s wait, so realUpdate stays null during it. If nothing fires,
        // mMonsterEmitOK is already true and MonsterUpdate can finish on its first tick.
        realUpdate = MonsterUpdate;
    }
    /// <summary>
    /// The boss fires first, then each active living non-elite monster, 0.2 s apart. Elites are
    /// skipped in the loop, so among them only m_boss fires. A boss plus three monsters gives 0.5 +
    /// 0.2 + 0.6 = 1.3 s before the flag is set.
    /// </summary>
    IEnumerator MonsterEmit()
    {
        EffectManager.Instance().AddEffect("atlas", "monstershoot");
        yield return new WaitForSeconds(0.5f);

        if (m_boss != null && !m_boss.IsDead() && m_boss.Active)
        {
            m_boss.Fire(CurTime);
            yield return new WaitForSeconds(0.2f);
        }
        for (int i = 0, iMax = m_listMonsters.Count; i < iMax; i++)
        {
            Ballbase monster = m_listMonsters[i];
            if (monster != null && !monster.IsElite() && !monster.IsDead() && monster.Active)
            {
                monster.Fire(CurTime);
                yield return new WaitForSeconds(0.2f);
            }
        }
        mMonsterEmitOK = true;
    }

    /// <summary>
    /// Player activity means firing; monster activity uses the broader IsActionIng.
    /// </summary>
    public bool IsPlayerActionIng()
    {
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            Ballbase player = m_listPlayers[i];
            if (player != null && player.IsFireIng())
            {
                return true;
            }
        }
        return false;
    }
    public bool IsMonsterActionIng()
    {
        for (int i = 0, iMax = m_listMonsters.Count; i < iMax; i++)
        {
            Ballbase monster = m_listMonsters[i];
            if (monster != null && monster.IsActionIng())
            {
                return true;
            }
        }
        return false;
    }
    public bool IsActionIng()
    {
        return IsPlayerActionIng() || IsMonsterActionIng();
    }

    public PlayerBall CurActivePlayer { get; private set; }
    /// <summary>
    /// List index of the next player ball to activate; it only grows and is reduced modulo the
    /// player count when used.
    /// </summary>
    int ActivePlayerIndex;
    /// <summary>
    /// Counts how many activations remain before the local user's ball, starting from
    /// ActivePlayerIndex. With four balls, index 3 and the local ball at 1, slots 3 and 0 are
    /// passed and the result is 2. It returns 0 when the local ball is next or when none is found.
    /// </summary>
    int GetNearActiveTrun()
    {
        // 当前帧是这了哪一个玩家的回合
        int t = ActivePlayerIndex;
        // 从这一个序列开始查找属于自己的回合
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            t %= m_listPlayers.Count;
            Ballbase player = m_listPlayers[t];
            if (player != null && player.idUser == HtttpManager.Instance().idUser)
            {
                return i;
            }
            t++;
        }
        return 0;
    }
    IEnumerator PlayerEmit(bool bStart)
    {
        MBUIBattle.PlayMyHp();
        // 发射前，还原球位置
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            Ballbase player = m_listPlayers[i];
            if (player != null)
            {
                player.ToMyTrun(bStart);
            }
        }

        yield return new WaitForSeconds(0.5f);

        // In multiplayer, "yourturn" appears when the local ball is next; otherwise "countdown"
        // shows how many turns remain.
        if (IsMultiPlayer())
        {
            int count = GetNearActiveTrun();
            if (count == 0)
            {
                EffectManager.Instance().AddEffectByRecycle("atlas", "yourturn", Vector3.zero, MBMap.EffectRootTrans);
            }
            else
            {
                GameObject effect = EffectManager.Instance().AddEffectByRecycle("atlas", "countdown", Vector3.zero, MBMap.EffectRootTrans);
                UILabel label = MyGui.FindChildLabel(effect, "Label2_count");
                label.text = count.ToString();
            }
        }
        else
        {
            EffectManager.Instance().AddEffectByRecycle("atlas", "nextturn", Vector3.zero, MBMap.EffectRootTrans);
        }
        
        yield return new WaitForSeconds(1.5f);
        if (m_listPlayers.Count > 0)
        {
            // Wraps the index, so with four balls index 4 activates ball 0.
            ActivePlayerIndex %= m_listPlayers.Count;
            m_listPlayers[ActivePlayerIndex].Active = true;
            CurActivePlayer = (PlayerBall)m_listPlayers[ActivePlayerIndex];
            ActivePlayerIndex++;
            SubRound++;
            // Begin sets bossRound to -1 when the boss appears, so the first shot afterwards makes
            // it 0. With bossMaxRound 5 the label then shows 5 turns left.
            bossRound++;
            if (IsMultiPlayer())
            {
                CurActivePlayer.SetMultiTimeStart();
            }
            int restNum = bossMaxRound - bossRound;
            MBUIBattle.Instance.mbossRoundLabel.text = restNum.ToString();
            if (m_bBornBoss && bossRound < bossMaxRound)
            {
                MBUIBattle.Instance.mbossRoundObj.SetActive(true);
                MBUIBattle.Instance.mbossRoundBgObj.SetActive(false);
                // "overspeed" shows on the first shot of each later round while the boss countdown
                // runs, but not on the shot right after the boss appears.
                if(SubRound == 1 && bossRound != 0)
                {
                    GameObject effect = EffectManager.Instance().AddEffect("atlas", "overspeed", Vector3.zero);
                    UILabel overLabel;
                    overLabel = MyGui.FindChildLabel(effect, "Label3_overspeed");
                    overLabel.text = restNum.ToString();
                    yield return new WaitForSeconds(2);
                }
            }

            else
            {
                MBUIBattle.Instance.mbossRoundObj.SetActive(false);
                MBUIBattle.Instance.mbossRoundBgObj.SetActive(true);
                // Once the boss turn limit is reached, the countdown is hidden and the win is no
                // longer reported as a speed pass.
                if (m_bBornBoss && bossRound >= bossMaxRound)
                {
                    IsSpeedPass = false;
                }
            }
            MBBuffMgr.Instance.OnNewTurn(SubRound);
            // Installing PlayerUpdate makes isPlayerTurn true, which pauses the simulation in
            // FixedUpdate until the ball is shot.
            realUpdate = PlayerUpdate;

            MBStatus ObjStatus = CurActivePlayer.GetStatusModule().GetStatus((int)MBStatus.STATUS.PALSY);
            // A valid PALSY status skips the turn: the status round ends, the ball is deactivated
            // and PlayerOK hands over to the monster side.
            if (ObjStatus != null && ObjStatus.IsValid())
            {
                CurActivePlayer.GetStatusModule().OnRoundEnd();
                CurActivePlayer.Active = false;
                PlayerOK();
            }
        }
    }
    /// <summary>
    /// Shots taken in the current round; Begin resets it when it loads round data.
    /// </summary>
    public int SubRound { get; set; }
    /// <summary>
    /// Index into the map's round list; 0 is the battle start.
    /// </summary>
    public int Round { get; set; }
    public int money { get; set; }
    public int moneycutgot { get; set; }
    public bool IsSpeedPass { get; set; }
    public int itemnum { get; set; }
    public int eggnum { get; set; }
    public int normaleggnum { get; set; }
    /// <summary>
    /// Sums every player ball's max hp; Begin uses this as the shared team pool at battle start.
    /// </summary>
    public int GetPlayerHp()
    {
        int n = 0;
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            Ballbase player = m_listPlayers[i];
            if (player != null)
            {
                n += player.maxHp;
            }
        }
        return n;
    }
    public int idMap { get; private set; }

    /// <summary>
    /// Shared team hp, not per ball: PlayerUpdate, MonsterUpdate, TimeOut and ExitMap test it for a
    /// loss.
    /// </summary>
    public int hp { get; set; }
    public int maxHp { get; set; }
    /// <summary>
    /// Shared buffer for GetTargets, GetParterners and GetPlayers; each call clears it.
    /// </summary>
    static ArrayList ballbaseArray = new ArrayList(8);

    /// <summary>
    /// True if any entry in the round is an elite or a boss; ContainBoss below accepts bosses only.
    /// </summary>
    bool ContainElite(ArrayList battleData)
    {
        for (int i = 0, iMax = battleData.Count; i < iMax; i++)
        {
            BallMapData ball = battleData[i] as BallMapData;
            if (ball.type == (int)BallObjDef.Elite ||
                ball.type == (int)BallObjDef.Boss)
            {
                return true;
            }
        }
        return false;
    }
    bool ContainBoss(ArrayList battleData)
    {
        for (int i = 0, iMax = battleData.Count; i < iMax; i++)
        {
            BallMapData ball = battleData[i] as BallMapData;
            if (ball.type == (int)BallObjDef.Boss)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsMyTrun()
    {
        if (CurActivePlayer == null) return false;
        return CurActivePlayer.idUser == HtttpManager.Instance().idUser;
    }

    /// <summary>
    /// Pushes any player overlapping the monster out along the line between centres to the sum of
    /// radii plus 0.1. With a monster of radius 1 at (5,5) and a player of radius 0.5 at (5.5,5),
    /// distance 0.5 &lt; 1.6 moves the player to (6.6,5). A spot inside another monster is replaced
    /// by CalcObjPos.
    /// </summary>
    void CheckPlayerPosInner(Ballbase monster)
    {
        if (!monster) return;
        for (int j = 0, jMax = m_listPlayers.Count; j < jMax; j++)
        {
            Ballbase ball = m_listPlayers[j];
            if (ball == null) continue;
            float dis = Vector3.Distance(ball.CellPos, monster.CellPos);
            float dela = ball.cellRadius + monster.cellRadius + 0.1f;
            // 存在重叠
            if (dis < dela)
            {
                Vector3 pos = (ball.CellPos - monster.CellPos).normalized * dela + monster.CellPos;
                // 位置不合法，需调整
                if (IsInMonsterRange(pos, ball.cellRadius))
                {
                    ball.CellPos = CalcObjPos(pos, monster.CellPos, ball.cellRadius);
                }
                else
                {
                    ball.CellPos = pos;
                }
                ball.myTrans.position = MBMap.CellToWorld(ball.CellPos);
            }
        }
    }
    /// <summary>
    /// Rotates the offset from the centre by the start angle plus 30, 60 and so on up to plus 360
    /// degrees, twelve tries, and returns the first spot clear of every living monster. The last
    /// try is a full turn; if all fail, the original spot is kept.
    /// </summary>
    Vector3 CalcObjPos(Vector2 posBegin, Vector2 posCenter, float radius)
    {
        // 求以posCenter为圆心，半径为r的圆上是否有合理的点位置
        Vector2 distance = posBegin - posCenter;
        // Vector2.Angle is unsigned, so the start angle is between 0 and 180.
        int nStartAngle = (int)Vector2.Angle(distance, Vector2.right);
        for (int i = nStartAngle + 30; i <= nStartAngle + 360; i+=30)
        {
            Vector2 vHelp = Quaternion.Euler(0, 0, i) * distance;
            Vector2 posNew = vHelp + posCenter;
            Collider2D ball = IsInMonsterRange(posNew, radius);
            if (!ball)
            {
                return posNew;
            }
        }
        print("CalcObjPos failed!!");
        return posBegin;
    }

    void ShowEliteHpBar(bool bShow)
    {
        for (int i = 0, iMax = m_listMonsters.Count; i < iMax; i++)
        {
            Ballbase monster = m_listMonsters[i];
            if (monster.IsElite())
            {
                monster.ShowHpBar(bShow);
            }
        }
    }
    /// <summary>
    /// Player balls are spawned only at battle start, one per seat in seat order. Player entries in
    /// the map are skipped, shields get index -1, and other balls get consecutive indexes, so
    /// monster, shield, monster gives 0, -1, 1.
    /// </summary>
    void PreBornMBObjs(ArrayList battleData, bool bStart)
    {
        if (bStart)
        {
            for (int i = 0; i < m_PlayerDatas.Count; i++)
            {
                msg.BattleSoldier soldier = m_PlayerDatas[i];
                Add(soldier, i);
            }
        }

        int idIndex = 0;
        for (int i = 0, iMax = battleData.Count; i < iMax; i++)
        {
            BallMapData info = battleData[i] as BallMapData;
            if (Ballbase.IsPlayer((BallObjDef)info.type))
                continue;
            if (Ballbase.IsShield((BallObjDef)info.type))
            {
                Add(info, -1);
            }
            else
            {
                Add(info, idIndex);
                idIndex++;
            }
        }
    }
    /// <summary>
    /// Stops the boss intro from repeating; reset at battle start.
    /// </summary>
    bool m_bBornBoss;
    /// <summary>
    /// Exit request stored by ExitMap; FixedUpdate, MonsterOK and PlayerOK act on it at their
    /// checkpoints.
    /// </summary>
    bool m_bExit;
    public int bossRound;
    public int bossMaxRound;
    /// <summary>
    /// Clears GameStart so FixedUpdate idles during the intro. Player balls survive between rounds,
    /// while enemies and dynamic objects are rebuilt from map[Round]. If Round is past the last
    /// round, only the wait and walk sound happen.
    /// </summary>
    IEnumerator Begin()
    {
        GameStart = false;
        bool bStart = Round == 0;

        ArrayList map = MBCfg.Instance.GetMap(idMap);
        if (map != null && Round < map.Count)
        {
            SubRound = 0;
            mPlayerOKFunction = false;
            Clear(m_listEnemys);
            Clear(m_listDynamicObj);
            m_listMonsters.Clear();
            m_boss = null;

            ArrayList battleData = map[Round] as ArrayList;
            PreBornMBObjs(battleData, bStart);
        }
        yield return new WaitForEndOfFrame();

        // Map 1 reports a step for rounds 1 to 3, so round 2 sends step 5.
        if (idMap == 1 && Round > 0 && Round <= 3)
            GameProcedure.SendJALVEDORStep(3 + Round);
        GameProcedure.PlaySound("battle_walk2");
        yield return new WaitForSeconds(1);

        if (map != null && Round < map.Count)
        {
            if (bStart)
                MBUIBattle.Open();
            ArrayList battleData = map[Round] as ArrayList;
            if (bStart)
            {
                CurFrame = 0;
                MBReplay.Instance.Clear(idMap);
                m_bBornBoss = false;
                // The team hp pool is set only at battle start; later rounds heal instead.
                maxHp = GetPlayerHp();
                hp = maxHp;
                MBUIBattle.Instance.InitMulity();
                for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
                {
                    Ballbase playerBall = m_listPlayers[i];                    
                    playerBall.gameObject.SetActive(true);
                }
                GameHandler.GetMusicHandler().Play(3);
            }
            else
            {
                // Music is halved for the intro of a later round and doubled back below, after the
                // enemies are born.
                GameHandler.GetMusicHandler().SetVolume(GameHandler.GetMusicHandler().GetCurrentVolume() / 2);
            }
            
            MBUIBattle.InitBossUI();
            if (!bStart)
                MBUIBattle.PlayWall(false);

            bool bBornBoss = ContainBoss(battleData);
            bool bElite = ContainElite(battleData);
            if (bBornBoss && !m_bBornBoss)
            {
                GameObject gameobject = EffectManager.Instance().AddEffectByRecycle("atlas", "bossappearpic", Vector3.zero, MBMap.EffectRootTrans);
                GameProcedure.PlaySound("battle_warning");
                m_bBornBoss = true;
                // Set to -1 so the next PlayerEmit increment lands on 0.
                bossRound = -1;
                UILabel label;
                label = MyGui.FindChildLabel(gameobject, "Label2_bap");
                label.text = bossMaxRound.ToString();
                GameHandler.GetMusicHandler().Play(4);
            }

            // Waits for the map scroll to finish before enemies are born.
            yield return StartCoroutine(MBUIBattle.Instance.MoveMap());
            if (bBornBoss)
            {
                EffectManager.Instance().AddEffectByRecycle("atlas", "bossappear", Vector3.zero, MBMap.EffectRootTrans);
                GameProcedure.PlaySound("battle_gogo");
                yield return new WaitForSeconds(2);
            }
            GameProcedure.PlaySound("battle_debut");
            MBUIBattle.PlayWall(true);

            for (int i = 0, iMax = m_listEnemys.Count; i < iMax; i++)
            {
                Ballbase ball = m_listEnemys[i];
                ball.Born();
            }
            if (bElite)
            {
                // Elite rounds wait 1.3 s instead of 1 s before their hp bars show.
                yield return new WaitForSeconds(1.3f);
                ShowEliteHpBar(true);
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
            if (bStart)
            {
                EffectManager.Instance().AddEffectByRecycle("atlas", "stagestart", Vector3.zero, MBMap.EffectRootTrans);
                yield return new WaitForSeconds(.5f);
            }

            // 回血
            else
            {
                GameHandler.GetMusicHandler().SetVolume(GameHandler.GetMusicHandler().GetCurrentVolume() * 2);
                // Heals half the missing hp with integer division: max 200 and hp 75 give 62, so
                // hp becomes 137.
                int nRecoverHp = (maxHp - hp)/2;
                if (nRecoverHp > 0)
                {
                    hp += nRecoverHp;
                    MBUIBattle.SetMyHp(hp, maxHp, true);
                    EffectManager.Instance().AddEffectByRecycle("atlas", "bloodreturn", Vector3.zero, MBMap.EffectRootTrans);
                }
            }


            // 保存玩家准备好的状态
            SavePlayerOK(HtttpManager.Instance().idUser, true);
        }
    }
    /// <summary>
    /// Hit-counter effect and its label, created once and reused for the whole session.
    /// </summary>
    GameObject mHitNumEffect;
    UILabel mHitNumEffectLabel;
    /// <summary>
    /// The show tween replays only when the effect is new or hidden, so consecutive hits update the
    /// number without restarting the animation.
    /// </summary>
    public void ShowHitNumEffect(int nHit)
    {
        bool bFlag = false;
        if (!mHitNumEffect)
        {
            mHitNumEffect = EffectManager.Instance().AddEffect("atlas", "hits", false);
            bFlag = true;
        }
        if (!mHitNumEffect.activeInHierarchy)
        {
            bFlag = true;
        }
        if (bFlag)
        {
            mHitNumEffect.SetActive(true);
            NGUITools.PlayGroupTween(mHitNumEffect, 1);
        }
        if (mHitNumEffectLabel == null)
        {
            mHitNumEffectLabel = mHitNumEffect.GetComponentInChildren<UILabel>();
        }
        mHitNumEffectLabel.text = nHit.ToString();
    }

    /// <summary>
    /// Plays the hide tween and deactivates the object 0.6 s later. Invoke finds the method by
    /// name, so renaming HitEffectAfterTween breaks the hide.
    /// </summary>
    public void HideHitNumEffect()
    {
        if (!mHitNumEffect || !mHitNumEffect.activeInHierarchy) return;

        NGUITools.PlayGroupTween(mHitNumEffect, 0);
        Instance().Invoke("HitEffectAfterTween", 0.6f);
    }
    void HitEffectAfterTween()
    {
        if (!mHitNumEffect || !mHitNumEffect.activeInHierarchy) return;
        mHitNumEffect.SetActive(false);
    }

    public int CutMoney
    {
        get { return mCutMoney; }
        set { mCutMoney = value;}
    }
    int mCutMoney;

    /// <summary>
    /// Used as a stack: AddCutItem pushes and GetLastCutBox pops the most recent, returning null
    /// when empty.
    /// </summary>
    private List<CCutItemData> mListCutItemData = new List<CCutItemData>();
    public void AddCutItem(CCutItemData vNode)
    {
        mListCutItemData.Add(vNode);
    }
    public int CutBoxCount
    {
        get
        {
            return mListCutItemData.Count;
        }
    }
    public CCutItemData GetLastCutBox()
    {
        if (mListCutItemData.Count <= 0)
        {
            return null;
        }

        CCutItemData node = mListCutItemData[mListCutItemData.Count - 1];
        mListCutItemData.RemoveAt(mListCutItemData.Count - 1);
        return node;
    }


    /// <summary>
    /// Drops by id; adding the same id again replaces the earlier entry.
    /// </summary>
    private Dictionary<int, CDropData> mmapDrop = new Dictionary<int, CDropData>();
    public void ClearDrops()
    {
        mmapDrop.Clear();
        mListCutItemData.Clear();

        CutMoney = 0;
    }
    public void AddDrop(CDropData vNode)
    {
        mmapDrop[vNode.id] = vNode;
    }
    public void DelDrop(int idServer)
    {
        if (mmapDrop.ContainsKey(idServer))
        {
            mmapDrop.Remove(idServer);
        }
    }
    public CDropData GetDrop(int idServer)
    {
        if (mmapDrop.ContainsKey(idServer))
        {
            return mmapDrop[idServer];
        }
        return null;
    }

    public void HandleDrop(int idServer, Vector3 vPos)
    {
        StartCoroutine(DropCoroute(idServer, vPos));
    }
    /// <summary>
    /// After 1.5 s the drop is looked up, so one removed or never added by then plays nothing.
    /// Money above 0 plays coins, nonzero values below 1000 an item, and 1000 or more an egg; the
    /// drop is then removed.
    /// </summary>
    public IEnumerator DropCoroute(int nidServer, Vector3 vPos)
    {
        yield return new WaitForSeconds(1.5f);

        CDropData ObjDrop = Instance().GetDrop(nidServer);
        if (ObjDrop != null)
        {
            if (ObjDrop.nMoney > 0)
            {
                DropItem(ObjDrop.nMoney, vPos, DROPTYPE.MONEY);
            }

            if (ObjDrop.nItem != 0 && ObjDrop.nItem < 1000)
            {
                DropItem(ObjDrop.nItem, vPos, DROPTYPE.ITEM);
            }
            else if (ObjDrop.nItem >= 1000)
            {
                DropItem(ObjDrop.nItem, vPos, DROPTYPE.EGG);
            }
            Instance().DelDrop(nidServer);
        }
    }
    public enum DROPTYPE
    {
        MONEY =     1,
        ITEM =      2,
        EGG =       3,
    }
    /// <summary>
    /// Updates the loot counters, then animates the pickup. Money adds its amount, an item counts
    /// 1, and an egg's ball id is the value divided by 1000, so 15002 reads ball 15. More than
    /// three stars counts as a rare egg, otherwise a normal one; missing star data logs an error
    /// and counts nothing.
    /// </summary>
    public void DropItem(int nItem, Vector3 vPos, DROPTYPE eDropType)
    {
        if (eDropType == DROPTYPE.MONEY)
        {
            Instance().money += nItem;
        }
        else if (nItem < 1000)
        {
            Instance().itemnum += 1;
        }
        else
        {
            int nBallID = nItem / 1000;
            string sStarNum = GameProcedure.GetData("ball", nBallID, "star");

            if (string.IsNullOrEmpty(sStarNum) == false)
            {
                int nStarNum = int.Parse(sStarNum);
                if (nStarNum > 3)
                {
                    Instance().eggnum += 1;
                }
                else
                {
                    Instance().normaleggnum += 1;
                }
            }
            else
            {
                Debug.LogError("not such ball id" + nBallID);
            }
        }

        // The path runs from the start through a side point, lowered by a third of the vertical
        // gap to y -2800, to a fixed end per type. Money at (300,-1000) gives a gap of 1800, a
        // side point at (1300,-1600) and an end at (1200,-2800).
        Vector3[] vtrack = new Vector3[3];
        vtrack[0] = vPos;

        int highdif = Mathf.Abs(-2800 - (int)vPos.y);
        if (eDropType == DROPTYPE.MONEY)
        {           
            if (vPos.x > 200)
            {
                vtrack[1] = new Vector3(vPos.x + 1000, vPos.y - highdif / 3, 0);
            }
            else
            {
                vtrack[1] = new Vector3(vPos.x - 800, vPos.y - highdif / 3, 0);
            }
            vtrack[2] = new Vector3(1200, -2800, 0);
            EffectManager.Instance().CreateTrackEffect("atlas", "coinappear", vtrack, 0.8F, .6F);
        }
        else if (eDropType == DROPTYPE.ITEM)
        {          
            if (vPos.x > 1100)
            {
                vtrack[1] = new Vector3(vPos.x + 500, vPos.y - highdif / 3, 0);
            }
            else
            {
                vtrack[1] = new Vector3(vPos.x - 500, vPos.y -highdif/3, 0);
            }
            vtrack[2] = new Vector3(1000f, -2800, 0);
            GameObject effect = EffectManager.Instance().CreateTrackEffect("atlas", "itemappear", vtrack, 0.8F, .6F);
            UISprite sprite = MyGui.FindChildSprite(effect, "item");
            if (sprite != null)
            {
                MyGui.SetSprite(sprite, GameProcedure.GetData("item", nItem, "atlas"), GameProcedure.GetData("item", nItem, "name"));
            }
        }
        else
        {           
            if (vPos.x > 1500)
            {
                vtrack[1] = new Vector3(vPos.x + 500, vPos.y - highdif / 3, 0);
            }
            else
            {
                vtrack[1] = new Vector3(vPos.x - 500, vPos.y - highdif / 3, 0);
            }          
            vtrack[2] = new Vector3(1500f, -2800, 0);
            GameObject effect = EffectManager.Instance().CreateTrackEffect("atlas", "eggappear", vtrack, 0.8F, .6F);
            UISprite sprite = MyGui.FindChildSprite(effect, "egg");
            if (sprite != null)
            {
                MyGui.SetSprite(sprite, GameProcedure.GetData("item", nItem, "atlas"), GameProcedure.GetData("item", nItem, "name"));
            }
        }
        GameProcedure.PlaySound("battle_get1");
        MBUIBattle.Instance.Update();
    }
    /// <summary>
    /// Ignored when the list is empty or no boss exists.
    /// </summary>
    public void BornWeak(ArrayList index)
    {
        if (index.Count <= 0 || m_boss == null) return;
        m_boss.SaveWeakInfo(index);
    }
    /// <summary>
    /// First monster whose id matches, or null; guards are not searched.
    /// </summary>
    public Ballbase GetMonster(int idBall)
    {
        for (int i = 0, iMax = m_listMonsters.Count; i < iMax; i++)
        {
            Ballbase monster = m_listMonsters[i];
            if (monster.id == idBall)
            {
                return monster;
            }
        }
        return null;
    }
    /// <summary>
    /// Does nothing when the monster id is unknown.
    /// </summary>
    public void SavePreBornSkill(int idBall, int idIndex, int[] param)
    {
        Ballbase ball = GetMonster(idBall);
        if (ball)
        {
            ball.GetSkillModule().SavePreBorn(idIndex, param);
        }
    }

    /// <summary>
    /// When the owner leaves, only a notice is shown. When another player leaves, their seats,
    /// ready flag and balls pass to the owner. If the room waited only for that player, the next
    /// shot starts.
    /// </summary>
    public void PlayerExit(long idPlayer)
    {
        if(idPlayer == idRoomOwner)
        {
            LuaSystem.Instance().CallFunction_SII("GLBattleRoomOwnerExit", GetPlayerNameByID(idPlayer), 0, 0);
        }
        else
        {
            LuaSystem.Instance().CallFunction_SII("GLBattleOtherPlayerExit", GetPlayerNameByID(idPlayer), 0, 0);
            // Captured before the flags are rewritten, so it shows whether the room was still
            // waiting before the player left.
            bool bWaitOK = !IsAllPlayerOK();
            ResetTeamSoldier(idPlayer);
            UpdatePlayerOKList(idPlayer);
            for (int i = 0; i < m_listPlayers.Count; i++)
            {
                Ballbase player = m_listPlayers[i];
                if (player.idUser == idPlayer)
                {
                    player.ResetIDUser(idRoomOwner);
                }
            }
            MBUIBattle.Instance.UpdateAllName();

            // Starts the shot only if the room had been waiting, no player turn is running, every
            // flag is now ready and buffs are synced.
            if (bWaitOK && !isPlayerTurn && IsAllPlayerOK() && MBBuffMgr.Instance.syncFlag)
            {
                GameStart = true;
                StartCoroutine(PlayerEmit(false));
            }
        }
    }

    /// <summary>
    /// Only in multiplayer with hp left: the active ball times out, sync state resets and the
    /// player phase ends through PlayerOK.
    /// </summary>
    public void TimeOut()
    {
        if (IsMultiPlayer() && !IsPlayerDead())
        {
            CurActivePlayer.TimeOut();
            ResetSyncFlag();
            PlayerOK();
        }
    }
    /// <summary>
    /// Tells Lua about the local drop-out only while a multiplayer battle is still running.
    /// </summary>
    public void Offline()
    {
        if(!IsGameOver && IsMultiPlayer())
        {
            LuaSystem.Instance().CallFunction_SII("GLBattleRoomOffline", GetPlayerNameByID(HtttpManager.Instance().idUser), 0, 0);
        }
    }

    /// <summary>
    /// Static swap slot for Swap; listCast is reused by both cast methods, so each call overwrites
    /// the other's result.
    /// </summary>
    static MyRaycastHit2D temp = new MyRaycastHit2D();
    List<MyRaycastHit2D> listCast = new List<MyRaycastHit2D>(32);

    /// <summary>
    /// Monsters cast against their own shapes, other enemies as simple circles; the casting ball
    /// and non-collectable enemies are skipped.
    /// </summary>
    void CircleCastEnemy(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        for (int i = 0, iMax = m_listEnemys.Count; i < iMax; i++)
        {
            Ballbase target = m_listEnemys[i];
            if (target == ball) continue;
            if (!target.FlagCollect) continue;
            if (target.IsMonster())
            {
                MonsterBall monster = (MonsterBall)target;
                monster.CircleCast(list, origin, radius, direction, distance);
            }
            else
            {
                MBMap.CircleCast(list, origin, radius, direction, distance, target.CellPos, target.cellRadius, target.colliderBall, target.myTrans);
            }            
        }
    }
    void CircleCastPlayer(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        for (int i = 0, iMax = m_listPlayers.Count; i < iMax; i++)
        {
            Ballbase target = m_listPlayers[i];
            if (target == ball) continue;
            MBMap.CircleCast(list, origin, radius, direction, distance, target.CellPos, target.cellRadius, target.colliderBall, target.myTrans);            
        }
    }
    /// <summary>
    /// Each wall is a line through a point on it with a direction: the left wall at (0,7) going up,
    /// the right at (10,7) going down, the floor at (5,1) going left and the ceiling at (5,13)
    /// going right.
    /// </summary>
    void CircleCastWall(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        MBMap.Circle2LineCast(list, origin, radius, direction, distance, new Vector2((float)MAP.LEFT, 7), Vector3.up, colliderLeft, colliderLeft.transform);
        MBMap.Circle2LineCast(list, origin, radius, direction, distance, new Vector2((float)MAP.RIGHT, 7), Vector3.down, colliderRight, colliderRight.transform);
        MBMap.Circle2LineCast(list, origin, radius, direction, distance, new Vector2((float)MAP.RIGHT / 2, (float)MAP.DOWN), Vector3.left, colliderDown, colliderDown.transform);
        MBMap.Circle2LineCast(list, origin, radius, direction, distance, new Vector2((float)MAP.RIGHT / 2, (float)MAP.UP), Vector3.right, colliderUp, colliderUp.transform);
    }
    void CircleCastDynamicObj(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        for (int i = 0, iMax = m_listDynamicObj.Count; i < iMax; i++)
        {
            DynamicObjBase target = m_listDynamicObj[i];
            target.CircleCast(list, ball, origin, radius, direction, distance);
        }
    }

    static int SortByDistance(MyRaycastHit2D a, MyRaycastHit2D b)
    {
        return a.distance < b.distance ? -1 : 1;
    }

    /// <summary>
    /// Gathers hits from enemies, players, walls, dynamic objects and buffs, then sorts them
    /// nearest first.
    /// </summary>
    public List<MyRaycastHit2D> CircleCastAll(Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        listCast.Clear();
        CircleCastEnemy(listCast, ball, origin, radius, direction, distance);
        CircleCastPlayer(listCast, ball, origin, radius, direction, distance);
        CircleCastWall(listCast, ball, origin, radius, direction, distance);
        CircleCastDynamicObj(listCast, ball, origin, radius, direction, distance);
        MBBuffMgr.Instance.CircleCast(listCast, ball, origin, radius, direction, distance);
        SortList(listCast);
        return listCast;
    }
    void Swap(List<MyRaycastHit2D> list, int nFrom, int nTo)
    {
        if (nFrom == nTo) return;
        temp = list[nFrom];
        list[nFrom] = list[nTo];
        list[nTo] = temp;
    }
    /// <summary>
    /// Finds the index of the smallest distance from nIndexBegin onward.
    /// </summary>
    int GetMinValueIndex(List<MyRaycastHit2D> list, int nIndexBegin)
    {
        int minIndex = nIndexBegin;
        for (int i = nIndexBegin, iMax = list.Count; i < iMax; i++)
        {
            if (list[i].distance < (list[minIndex].distance))
            {
                minIndex = i;
            }
        }
        return minIndex;
    }
    /// <summary>
    /// Selection sort on distance: distances 3, 1, 2 become 1, 3, 2 after the first swap and 1, 2,
    /// 3 after the second. Equal distances may be reordered.
    /// </summary>
    void SortList(List<MyRaycastHit2D> list)
    {
        if (list.Count <= 1) return;
        int max = list.Count;
        for (int i = 0; i < max; i++)
        {
            Swap(list, i, GetMinValueIndex(list, i));
        }
    }
    /// <summary>
    /// Only the opposing side is cast against; walls, dynamic objects and buffs are left out.
    /// </summary>
    public List<MyRaycastHit2D> CircleCastAllEnemyObjs(Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        listCast.Clear();
        if (ball.IsPlayer())
            CircleCastEnemy(listCast, ball, origin, radius, direction, distance);
        else
            CircleCastPlayer(listCast, ball, origin, radius, direction, distance);
        SortList(listCast);
        return listCast;
    }
    /// <summary>
    /// Fires the gravity exit on the player for each trigger it is leaving whose name is "gravity".
    /// </summary>
    void SimulateLeave(PlayerBall player)
    {
        Collider2D[] list = player.GetLeaveTrriger();
        if (list == null || list.Length <= 0)
            return;
        for (int i = 0; i < list.Length; i++)
        {
            if(list[i].name == "gravity")
            {
                player.OnTriggerExitGravity();
            }
        }
    }

    /// <summary>
    /// Living opposing ball with the lowest hp, the first one on ties; players target monsters and
    /// monsters target players. Null when none is alive.
    /// </summary>
    public static Ballbase GetTargetByLife(Ballbase ball)
    {
        List<Ballbase> list = ball.IsPlayer() ? Instance().m_listMonsters : Instance().m_listPlayers;
        Ballbase ballTarget = null;
        int minHp = int.MaxValue;
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase temp = list[i];
            if (temp.IsDead()) continue;
            if (minHp > temp.hp)
            {
                minHp = temp.hp;
                ballTarget = temp;
            }
        }
        return ballTarget;
    }
    // 敌方所有存活单位中随即获取一个
    public static Ballbase GetRandomTarget(Ballbase ball)
    {
        // Builds a new list on each call; Random.Range with integer bounds excludes the upper
        // bound, so every living target can be picked.
        List<Ballbase> list = ball.IsPlayer() ? Instance().m_listMonsters : Instance().m_listPlayers;
        ArrayList array = new ArrayList();
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase temp = list[i];
            if (temp.IsDead())continue;
            array.Add(temp);
        }
        if (array.Count <= 0) return null;
        int index = UnityEngine.Random.Range(0, array.Count);
        return array[index] as Ballbase;
    }
    /// <summary>
    /// For players the list is all enemies, including shields, unlike the other targeting queries.
    /// Null when the index is negative or everything is dead.
    /// </summary>
    public static Ballbase GetTargetsByOrder(Ballbase ball, int index)
    {
        List<Ballbase> list = ball.IsPlayer() ? Instance().m_listEnemys : Instance().m_listPlayers;
        bool bAllDead = true;
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].IsDead())
            {
                bAllDead = false;
                break;
            }
        }
        if (index < 0 || bAllDead) return null;
        return GetTarget(list, index);
    }
    /// <summary>
    /// Wraps the index and moves forward past dead entries. With four entries, index 6 picks 2, or
    /// 3 if 2 is dead; the caller's living check keeps the recursion bounded.
    /// </summary>
    static Ballbase GetTarget(List<Ballbase> list, int index)
    {
        int idx = index%list.Count;
        if (list[idx].IsDead())
        {
            idx += 1;
            return GetTarget(list, idx);
        }
        return list[idx];
    }

    /// <summary>
    /// Compares squared distances, which preserves order; with bTest false, dead balls can also be
    /// chosen.
    /// </summary>
    public static Ballbase GetTargetByNearestDis(Ballbase ball, bool bTest)
    {
        List<Ballbase> list = ball.IsPlayer() ? Instance().m_listMonsters : Instance().m_listPlayers;
        Ballbase ballTarget = null;
        float dis = float.MaxValue;
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase temp = list[i];
            if (bTest)
            {
                if (temp.IsDead()) continue;
            }

            float tempDis = (ball.CellPos - temp.CellPos).sqrMagnitude;
            if (dis > tempDis)
            {
                dis = tempDis;
                ballTarget = temp;
            }
        }
        return ballTarget;
    }
    public static ArrayList GetTargets(Ballbase ball, Vector3 pos, float radius)
    {
        ballbaseArray.Clear();
        List<Ballbase> list = ball.IsPlayer() ? Instance().m_listMonsters : Instance().m_listPlayers;
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase temp = list[i];
            if (temp.IsDead()) continue;
            if (MBMap.IsInRange(pos, radius, temp.CellPos, temp.cellRadius))
            {
                ballbaseArray.Add(temp);
            }
        }
        return ballbaseArray;
    }
    /// <summary>
    /// Same-side balls other than the caller, alive and overlapping the circle; for non-players
    /// this includes shields.
    /// </summary>
    public static ArrayList GetParterners(Ballbase ball, Vector3 pos, float radius)
    {
        ballbaseArray.Clear();
        List<Ballbase> list = ball.IsPlayer() ? Instance().m_listPlayers : Instance().m_listEnemys;
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase temp = list[i];
            if (ball == temp || temp.IsDead()) continue;
            if (MBMap.IsInRange(pos, radius, temp.CellPos, temp.cellRadius))
            {
                ballbaseArray.Add(temp);
            }
        }
        return ballbaseArray;
    }
    /// <summary>
    /// Living players overlapping the circle, whatever side asks.
    /// </summary>
    public static ArrayList GetPlayers(Vector3 pos, float radius)
    {
        ballbaseArray.Clear();
        List<Ballbase> list = Instance().m_listPlayers;
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase temp = list[i];
            if (temp.IsDead()) continue;
            if (MBMap.IsInRange(pos, radius, temp.CellPos, temp.cellRadius))
            {
                ballbaseArray.Add(temp);
            }
        }
        return ballbaseArray;
    }
    public static void ShowPlayerSkillIcon(bool bShow)
    {
        List<Ballbase> list = Instance().m_listPlayers;
        for (int i = 0; i < list.Count; i++)
        {
            Ballbase temp = list[i];
            ((PlayerBall)temp).ShowIcon(bShow);
        }
    }

    public static void CheckPlayerPos(Ballbase monster)
    {
        Instance().CheckPlayerPosInner(monster);
    }
    /// <summary>
    /// Kills every living monster; guards not in the monster list are left as they are.
    /// </summary>
    public static void GameOver()
    {
        List<Ballbase> list = Instance().m_listMonsters;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].IsDead()) continue;
            list[i].Dead();
        }
    }

    /// <summary>
    /// Stops FixedUpdate and the input handlers until Resume.
    /// </summary>
    public static void Pause()
    {
        GameStart = false;
    }
    public static void Resume()
    {
        GameStart = true;
    }
    /// <summary>
    /// Init must run first because it sets idMap, which LoadAllAsset reads.
    /// </summary>
    public static void Enter(int idMap)
    {
        MBMap.RootTrans.parent.gameObject.SetActive(true);
        GameHandler.GetMusicHandler().Stop();
        Instance().Init(idMap);
        Instance().LoadAllAsset();
    }
    /// <summary>
    /// Tears the battle down at once. Coroutines are stopped last, so a Begin, PlayerEmit or drop
    /// sequence in progress cannot continue afterwards.
    /// </summary>
    public static void Exit()
    {
        if (Instance().IsMultiPlayer())
        {
            msg.MsgBattle MsgBattle = new msg.MsgBattle();
            MsgBattle.CreateAction((int)msg.MsgBattle.OP_ACTION.OP_EXIT);
            MsgBattle.SendMsg();
        }

        MBUIBattle.Close();
        Instance().Clear();
        Instance().mPlayerFlags.Clear();
        GameStart = false;
        IsGameOver = true;
        IsInMap = false;
        Instance().m_bExit = false;
        MBMap.Root.SetActive(false);
        LuaSystem.Instance().CallFunction("OnExitBattle");
        MBMap.RootTrans.parent.gameObject.SetActive(false);
        GameHandler.GetMusicHandler().Play(1);
        // 停止所有协同方法
        Instance().StopAllCoroutines();
    }
    /// <summary>
    /// Saves the replay first. When the boss is dead or hp is gone it exits now; otherwise it only
    /// sets m_bExit so the battle exits at its next safe checkpoint.
    /// </summary>
    public static void ExitMap()
    {
        MBReplay.Instance.SaveXml(Instance().idMap);
        if (Instance().IsBossDead() || Instance().IsPlayerDead())
        {
            Exit();
        }
        else
            Instance().m_bExit = true;
    }
    public static void BeginBattle()
    {
        msg.MsgBattle MsgBattle = new msg.MsgBattle();
        MsgBattle.CreateAction((int)msg.MsgBattle.OP_ACTION.OP_BEGINBATTLE);
        MsgBattle.SendMsg();
    }
    // 进入UI界面成功后会继续进入,否则发送挑战请求
    public static bool JoinRoomFromLua(int idRoom, string strIP, int nPort, string name, string strkey)
    {
        // Returns false only when the connection fails; the stored uid string is parsed as a long
        // for the join request.
        if (!NetManager.Instance().Connect(strIP, nPort))
        {
            Debug.LogError("connect server failed" + strIP);
            return false;
        }
        msg.MsgBattle MsgBattle = new msg.MsgBattle();
        MsgBattle.CreateJoinRoom(idRoom, long.Parse(HtttpManager.Instance().strUID), name, strkey);
        MsgBattle.SendMsg();
        return true;
    }
    public static void Reborn()
    {
        Instance().ToReburn();
    }
    /// <summary>
    /// Each replay node is stamped with the current Round and SubRound.
    /// </summary>
    public static void SaveReplayNode(ReplayAction eAction, int param1)
    {
        MBReplay.Instance.SaveReplayNode(Instance().idMap, new ReplayData(eAction, Instance().Round, Instance().SubRound, param1, 0, string.Empty));
    }
    public static void SaveReplayNode(ReplayAction eAction, int param1, int param2, string param3)
    {
        MBReplay.Instance.SaveReplayNode(Instance().idMap, new ReplayData(eAction, Instance().Round, Instance().SubRound, param1, param2, param3));
    }
    /// <summary>
    /// Input reaches the active ball only while the battle is started, a ball is active and the
    /// player phase is running.
    /// </summary>
    public static void OnDrag()
    {
        if (!GameStart) return;
        PlayerBall player = Instance().CurActivePlayer;
        if (player == null) return;
        if (Instance().isPlayerTurn)
        {
            player.OnDrag();
        }
    }
    public static void OnPressed()
    {
        if (!GameStart) return;
        PlayerBall player = Instance().CurActivePlayer;
        if (player == null) return;
        if (Instance().isPlayerTurn)
        {
            player.OnPressed();
        }
    }
    public static void OnUnPressed()
    {
        if (!GameStart) return;
        PlayerBall player = Instance().CurActivePlayer;
        if (player == null) return;
        if (Instance().isPlayerTurn)
        {
            player.OnUnPressed();
        }
    }
    /// <summary>
    /// ContextMenu exposes this as an "Execute" entry on the component in the Unity inspector.
    /// </summary>
    [ContextMenu("Execute")]
    void test()
    {
        MBUIBattle.Instance._MoveMap(true);
    }
}
