using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using MB;
using UnityEngine;
using Xunit;

// The battle on the repository's own data, as the main state sets it up: the tables, xml/data (skills, game,
// map 1), the effect and atlas bundles, main.lua and window_battle (Battle gives the scene objects, here with
// the start scene's battle camera). Balls come from MBGame.Add.
static class RealBattle
{
    public static MBGame Setup()
    {
        MBGame game = Battle.Setup();
        Battle.Set(typeof(MBGame), "GameStart", false);
        Camera cam = GameObject.Find("BattleCamera").GetComponent<Camera>();
        cam.orthographicSize = 6.4f;
        Battle.Call(Battle.Internal("MB.IMBMap"), "Init", cam, GameObject.Find("MBRoot"), GameObject.Find("MBEffectRoot"));
        // The data is read from a copy in the test's persistent folder, as after an update, so that what the
        // game saves there (the game config) leaves the repository's files alone.
        string xml = Application.streamingAssetsPath + "/xml";
        foreach (string file in System.IO.Directory.GetFiles(xml, "*", System.IO.SearchOption.AllDirectories))
        {
            string copy = Application.persistentDataPath + "/StreamingAssets/xml/" + System.IO.Path.GetRelativePath(xml, file);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy));
            System.IO.File.Copy(file, copy, true);
        }
        BattleDll.BattleSpace.EnvPath = Application.persistentDataPath;
        Battle.Set(typeof(DataMgr), "s_Instance", null);
        object cfg = Singleton("MB.MBCfg");
        Singleton("Rookie");
        new GameObject("Anchor_Center").tag = "UIAnchor";
        new GameObject("Front_NormalCenter").tag = "UIAnchor";
        NGUILoader.Instance().InitAnchor();
        new GameObject("UICamera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
        EngineLoop.LoadScene(() => new GameObject("GameStarterPrefab").AddComponent<LuaSystem>());
        WWWLoader.Instance().LoadRes("jar:file://" + Application.dataPath + "!/assets/bundle/atlas_a.bun", "atlas_a", null);
        for (int i = 0; i < 200 && (!WWWLoader.Instance().IsHaveAsset("atlas") || !WWWLoader.Instance().IsHaveAsset("effect")); i++)
        {
            Thread.Sleep(10);
            EngineLoop.Frame(0.01f);
        }
        Battle.Call(cfg, "Init");
        Battle.Set(game, "idMap", 1);
        Battle.Call(cfg, "GetMap", 1);
        Battle.Call(Singleton("MBUIBattle"), "Init");
        IDictionary pictures = (IDictionary)Battle.Get(WWWLoader.Instance(), "m_mapPrefabs");
        pictures["red"] = new Dictionary<string, UnityEngine.Object> { { "red", new Texture2D(128, 128) } };
        return game;
    }

    // A fresh instance of the named singleton.
    static object Singleton(string name)
    {
        Type type = Battle.Internal(name);
        Battle.Set(type, "s_Instance", null);
        return Battle.Get(type, "Instance");
    }

    public static PlayerBall Player(int seat)
    {
        MBGame.CreatePlayer(seat + 1, 1001001, 0, 0, 0, 0, seat);
        Battle.Game.Add((msg.BattleSoldier)((IDictionary)Battle.Get(Battle.Game, "m_PlayerDatas"))[seat], seat);
        PlayerBall ball = (PlayerBall)Battle.Game.GetPlayerByIndex(seat);
        ball.gameObject.SetActive(true);
        return ball;
    }

    // Monster 1001001 (100 HP at life factor 1) at a cell.
    public static MonsterBall Monster(int serverId, float lifeFactor, float x, float y)
    {
        Battle.Game.Add(new BallMapData { serverid = serverId, id = 1001001, lifeFactor = lifeFactor, pos = new Vector2(x, y) }, serverId);
        MonsterBall ball = (MonsterBall)Battle.Game.GetMonster(serverId);
        ball.gameObject.SetActive(true);
        return ball;
    }

    // Frames of the battle's fixed step and of the engine (coroutines, tweens).
    public static void Run(int frames, params MBSkill[] skills)
    {
        for (int i = 0; i < frames; i++)
        {
            MBGame.CurFrame++;
            MBGame.PerEndFrame = MBGame.CurFrame;
            foreach (MBSkill skill in skills)
                skill.Run(MBGame.CurTime);
            Battle.Call(Battle.Game, "Run");
            EngineLoop.Frame(MBGame.FRAME);
        }
    }

    // The turn of the ball: the shot is aimed and let go on the screen, as window_battle's area passes it on.
    public static void Aim(PlayerBall ball, Vector3 press, Vector3 release)
    {
        ball.Active = true;
        Battle.Set(Battle.Game, "CurActivePlayer", ball);
        Battle.Game.isPlayerTurn = true;
        Battle.Set(typeof(MBGame), "GameStart", true);
        Input.SetMousePosition(press);
        MBGame.OnPressed();
        Input.SetMousePosition(release);
        MBGame.OnDrag();
        MBGame.OnUnPressed();
        Battle.Set(typeof(MBGame), "GameStart", false);
    }
}

public class BattlePlayRulesTests : IDisposable
{
    readonly string m_envPath = BattleDll.BattleSpace.EnvPath;

    // The loaded configuration goes, for the tests that set their own.
    public void Dispose()
    {
        Type cfg = Battle.Internal("MB.MBCfg");
        foreach (PropertyInfo p in cfg.GetProperties(BindingFlags.Static | BindingFlags.Public))
            p.SetValue(null, p.PropertyType.IsValueType ? Activator.CreateInstance(p.PropertyType) : null);
        Battle.Set(cfg, "s_Instance", null);
        Battle.Set(typeof(DataMgr), "s_Instance", null);
        BattleDll.BattleSpace.EnvPath = m_envPath;
        Battle.TearDown();
    }

    [Fact]
    public void AnAimedShotTakesTheBuffOnItsWayAndBouncesOffTheWall()
    {
        RealBattle.Setup();
        PlayerBall ball = RealBattle.Player(0);
        ball.CellPos = new Vector3(5, 2);
        MBBuffMgr.Instance.CreateBuff((int)BUFF_TYPE.ATTACK_BIG, new Vector3(6, 4));

        // A drag of (-2, -4) world units down-left: the ball goes up and right at 64 degrees, at its speed
        // (10 x speed factor 3, through GLGetBallSpeed).
        RealBattle.Aim(ball, new Vector3(360, 800), new Vector3(160, 400));
        Assert.InRange(Vector2.Angle(ball.velocity, Vector2.right), 63f, 64.01f);
        Assert.Equal(30, ball.velocity.magnitude, 3);
        float x = 0;
        for (int f = 0; f < 60 && ball.velocity.x > 0; f++)
        {
            x = ball.CellPos.x;
            RealBattle.Run(1);
        }

        Assert.Equal(0, MBBuffMgr.Instance.Count);
        Assert.Equal(100, ball.GetStatusModule().GetStatus(StatusFlag.AddDamage).Power);
        Assert.True(ball.velocity.x < 0 && ball.velocity.y > 0);
        Assert.True(x > 8.5f && ball.CellPos.x <= 10 - 0.5f);
    }

    [Fact]
    public void AHitThatKillsAMonsterDropsTheLootTheServerGaveIt()
    {
        MBGame game = RealBattle.Setup();
        PlayerBall ball = RealBattle.Player(0);
        ball.CellPos = new Vector3(5, 3);
        MonsterBall monster = RealBattle.Monster(7, 0.05f, 5, 8);
        game.AddDrop(new CDropData { id = 7, nMoney = 12 });

        RealBattle.Aim(ball, new Vector3(360, 1000), new Vector3(360, 500));
        RealBattle.Run(30);
        Assert.True(monster.IsDead());
        RealBattle.Run(60);

        Assert.Equal(12, game.money);
        Assert.Equal("12", MyGui.GetLabel("Label4_h_battle").text);
        Assert.Null(game.GetDrop(7));
    }

    [Fact]
    public void EachSkillOfTheSkillTableFiresOnce()
    {
        MBGame game = RealBattle.Setup();
        PlayerBall player = RealBattle.Player(0);
        player.CellPos = new Vector3(5, 6);
        MonsterBall monster = RealBattle.Monster(1, 10, 5, 8);
        monster.MapData.landminepos = new ArrayList { new Vector2(2, 4), new Vector2(8, 4) };
        MonsterBall dead = RealBattle.Monster(2, 1, 8, 10);
        dead.MapData.bRevive = true;
        dead.hp = 0;
        Battle.Set(game, "CurActivePlayer", player);
        Battle.Set(player, "lastBall", monster);
        Battle.Set(player, "firstMeetBall", monster);
        IList dynamic = (IList)Battle.Get(game, "m_listDynamicObj");
        int[] status = { 4, 14 }, placed = { 10, 11, 17 }, revive = { 12 };

        for (int id = 1; id <= 18; id++)
        {
            SkillParam param = (SkillParam)Battle.Call(Battle.Get(Battle.Internal("MB.MBCfg"), "Instance"), "GetSkillData", id);
            MBSkill skill = MBSkill.CreateNew(id == 17 ? monster : player, param);
            player.GetStatusModule().Init(player);
            int hp = monster.hp, objects = dynamic.Count;
            skill.PreBorn();
            skill.Fire(MBGame.CurTime);
            RealBattle.Run(50, skill);

            if (Array.IndexOf(status, id) >= 0)
                Assert.True(player.GetStatusModule().TestStatus(2), param.name);
            else if (Array.IndexOf(placed, id) >= 0)
                Assert.True(dynamic.Count > objects, param.name);
            else if (Array.IndexOf(revive, id) >= 0)
                Assert.Equal(dead.maxHp, dead.hp);
            else
                Assert.True(monster.hp < hp, param.name + " " + hp + " -> " + monster.hp);
        }
    }

    [Fact]
    public void AStatusOfTheTableAddsItsPowerForItsRoundsThenGoesWithItsEffect()
    {
        RealBattle.Setup();
        PlayerBall player = RealBattle.Player(0);
        MonsterBall monster = RealBattle.Monster(1, 1, 5, 8);
        int damage = MBDamageFormula.CalcDamage(player, monster);

        MBStatusModule.AttachStatus(player, 2);
        Assert.Equal(damage * 3 / 2, MBDamageFormula.CalcDamage(player, monster));
        Assert.True(player.TestEffect("attackup"));
        player.GetStatusModule().OnRoundEnd();
        player.GetStatusModule().OnRoundEnd();

        Assert.False(player.GetStatusModule().TestStatus(2));
        Assert.False(player.TestEffect("attackup"));
        Assert.Equal(damage, MBDamageFormula.CalcDamage(player, monster));
    }

    // Slip mended: a failed last download left the battle waiting, and Lua was never told.
    [Fact]
    public void AFailedLastDownloadEndsTheWaitWithOnEnterBattleFail()
    {
        MBGame game = RealBattle.Setup();
        game.IsWaitBattleRes = true;

        string log = LuaTests.Quietly(() => WWWLoader.Instance().OnDownLoadingFinished("red", false));

        Assert.Contains("Lua: the battle assets did not load", log);
        Assert.False(game.IsWaitBattleRes);
    }

    // Slip mended: the battle's first turn counted a turn off the special skills' cool-down before any
    // was played (cool-down 2 showed 1).
    [Fact]
    public void TheFirstTurnShowsTheWholeCoolDownOfTheSpecialSkill()
    {
        MBGame game = RealBattle.Setup();
        RealBattle.Player(0);
        game.maxHp = game.hp = 100;

        game.SavePlayerOK(HtttpManager.Instance().idUser, true);

        Assert.Equal("2", MyGui.GetLabel("Label_h_battle1").text);
    }

    // Slip mended: a skill that attaches its status itself had it attached again after its volley on a self
    // trigger, so a low-HP attack lost the power it had scaled.
    [Fact]
    public void ALowHpAttackOnASelfTriggerKeepsItsScaledPower()
    {
        MBGame game = RealBattle.Setup();
        PlayerBall player = RealBattle.Player(0);
        Battle.Set(game, "CurActivePlayer", player);
        game.maxHp = 100;
        game.hp = 50;
        MBSkill skill = MBSkill.CreateNew(player, new SkillParam { eType = SkillType.HPLOW_ATTACK, eOffType = OffExecuteType.SELF, idstatus = 2, value = 1 });

        skill.Fire(MBGame.CurTime);

        // Half the HP lost at value 1 halves the table's power of 50.
        Assert.Equal(25, player.GetStatusModule().GetStatus(StatusFlag.AddDamage).Power);
    }

    // Slip mended: a word in a numeric column of the ball table ended the configuration's Init, so the
    // game, skill, relation and tutorial configuration never loaded.
    [Fact]
    public void ABadBallRowLeavesTheRestOfTheConfigurationLoaded()
    {
        RealBattle.Setup();
        foreach (Hashtable row in DataMgr.Instance().GetDataMap("ball").Values)
            row["radius"] = "big";
        Type cfg = Battle.Internal("MB.MBCfg");
        Battle.Set(cfg, "s_Instance", null);

        LuaTests.Quietly(() => Battle.Call(Battle.Get(cfg, "Instance"), "Init"));

        Assert.NotNull(Battle.Call(Battle.Get(cfg, "Instance"), "GetSkillData", 1));
    }

    // Slip mended: the boss of a wave stayed the battle's boss in a later wave without one, as the pooled
    // monster that wave took again.
    [Fact]
    public void AWaveWithoutAnEliteHasNoBoss()
    {
        MBGame game = RealBattle.Setup();
        IDictionary pictures = (IDictionary)Battle.Get(WWWLoader.Instance(), "m_mapPrefabs");
        pictures["blue"] = new Dictionary<string, UnityEngine.Object> { { "blue", new Texture2D(128, 128) } };
        // Map 1: a monster in wave 0, the boss in wave 1.
        game.Round = 1;
        ((IEnumerator)Battle.Call(game, "Begin")).MoveNext();
        Assert.NotNull(game.GetBoss());

        game.Round = 0;
        ((IEnumerator)Battle.Call(game, "Begin")).MoveNext();

        Assert.Null(game.GetBoss());
    }
}
