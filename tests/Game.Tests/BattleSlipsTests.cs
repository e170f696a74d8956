/*
 * Checks battle behaviours that rest on several parts working together: events queued in one
 * frame, a monster's death, missile target order, land-mine and black-hole placement, and
 * effect-manager setup. Each test builds its scene with Battle.Setup and registers only the
 * prefabs its path loads. Dispose calls Battle.TearDown. Frames are driven by calling Run with
 * frame numbers counted on from MBGame.PerEndFrame.
 */
using System;
using System.Collections;
using System.Linq;
using MB;
using UnityEngine;
using Xunit;

// Battle slips that gave wrong results; each test fails without its mend.
public class BattleSlipsTests : IDisposable
{
    public void Dispose()
    {
        Battle.TearDown();
    }

    [Fact]
    public void EventsQueuedInOneFrameAllRun()
    {
        Battle.Setup();
        PlayerBall ball = Battle.Ball<PlayerBall>(5, 5, 0.5f);
        PlayerBall mate = Battle.Ball<PlayerBall>(5, 6, 0.5f);
        ball.velocity = new Vector3(0, 120);
        // Frame numbers given to Run start after this one, so each call is a later frame.
        int start = MBGame.PerEndFrame;

        // In one frame the ball is held by a bounce, then knocks its team-mate on.
        Battle.Call(ball, "DisableBallInMove", new Vector3(4, 4), Vector2.zero, false);
        ball.OnPlayerHit(new MyRaycastHit2D { transform = mate.myTrans, point = new Vector2(5, 5.5f) });
        for (int f = 1; f <= 40; f++)
            ball.Run(start + f);

        Assert.Equal(new Vector3(4, 4), ball.CellPos);
        Assert.Equal(new Vector3(0, 5), mate.velocity);
    }

    [Fact]
    public void ADeathStartsItsDropOnce()
    {
        Battle.Setup();
        Battle.Asset("effect", "dead");
        MonsterBall monster = Battle.Ball<MonsterBall>(5, 8, 1);
        int start = MBGame.PerEndFrame;

        // DeadAction is private, so it is called by reflection. The 80 frames let the death play
        // out until the monster's object is inactive.
        Battle.Call(monster, "DeadAction");
        for (int f = 1; f <= 80; f++)
            monster.Run(start + f);

        Assert.False(monster.gameObject.activeSelf);
        // MBGame runs a drop coroutine per HandleDrop.
        IEnumerable coroutines = (IEnumerable)Battle.Get(typeof(EngineLoop), "coroutines");
        Assert.Single(coroutines.Cast<object>(), c => Battle.Get(c, "owner") == Battle.Game);
    }

    [Fact]
    public void MissileVolleysTakeTheEnemiesInOrder()
    {
        Battle.Setup();
        Battle.Asset("effect", "missile1");
        PlayerBall owner = Battle.Ball<PlayerBall>(5, 2, 0.5f);
        MonsterBall first = Battle.Ball<MonsterBall>(3, 8, 1);
        MonsterBall second = Battle.Ball<MonsterBall>(7, 8, 1);
        // Two volleys (nTimes 2) half a second apart (fInterval 0.5). The monsters were added to
        // the enemy list as first then second, and Fire(0) then Run(0.5) must target them in that
        // order.
        MBSkill skill = MBSkill.CreateNew(owner, new SkillParam { eType = SkillType.MISSILE, prefix = "missile", attrType = 1, nTimes = 2, fInterval = 0.5f, fFireTime = 2, hitNum = 2 });

        skill.Fire(0);
        Assert.Same(first, skill.Target);
        skill.Run(0.5f);
        Assert.Same(second, skill.Target);
    }

    [Fact]
    public void LandMinesGoToTheCellsTheMapGivesThem()
    {
        Battle.Setup();
        Battle.Asset("effect", "landmine", typeof(TweenPosition), typeof(UILabel));
        MonsterBall owner = Battle.Ball<MonsterBall>(5, 10, 1);
        // The map data gives the two mine cells; nEmitNum 2 asks for two mines.
        Battle.Set(owner, "mMapData", new BallMapData { landminepos = new ArrayList { new Vector2(2, 3), new Vector2(4, 3) } });
        // A land-mine skill row has no "pos": its cells come from the map.
        MBSkill skill = MBSkill.CreateNew(owner, new SkillParam { eType = SkillType.LANDMINE, prefab = "landmine", nEmitNum = 2, turn = 3, fFireTime = 2 });

        skill.PreBorn();
        skill.Fire(0);

        // Mines are looked up by owner.id * 10 + index; for example, an owner with id 5 has mines
        // 50 at (2, 3) and 51 at (4, 3).
        Assert.Equal(new Vector3(2, 3), Battle.Game.GetLandMine(owner.id * 10).cellPos);
        Assert.Equal(new Vector3(4, 3), Battle.Game.GetLandMine(owner.id * 10 + 1).cellPos);
    }

    [Fact]
    public void ABlackHoleLeadsToTheNextHoleWhenTwoOwnersHaveHoles()
    {
        Battle.Setup();
        Ballbase[] owners = { Battle.Ball<MonsterBall>(1, 12, 0.5f), Battle.Ball<MonsterBall>(9, 12, 0.5f) };
        PlayerBall ball = Battle.Ball<PlayerBall>(8, 4, 0.5f);
        Battle.Set(ball, "_Active", true);
        ball.velocity = new Vector3(0, 0.5f);
        // Each owner numbers its holes 0 and 1: owner 0 at column 2, owner 1 at column 8.
        BlackHole[] holes = new BlackHole[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject go = new GameObject("blackhole");
            go.tag = "OTHER";
            holes[i] = go.AddComponent<BlackHole>();
            // Init gets the hole index i % 2 and owner i / 2, so holes 0 and 1 belong to owner 0
            // and holes 2 and 3 to owner 1.
            holes[i].Init("blackhole", new SkillParam { turn = 2 }, i % 2, owners[i / 2]);
            holes[i].mCollider2D = go.AddComponent<CircleCollider2D>();
            // Index 0 sits on row 4 and index 1 on row 10, so holes[2] is at (8, 4), the ball's
            // own cell.
            holes[i].cellPos = new Vector3(i < 2 ? 2 : 8, i % 2 == 0 ? 4 : 10);
        }
        int start = MBGame.PerEndFrame;

        // Entering owner 1's hole 0 at (8, 4) must lead to its hole 1 at (8, 10), not to owner 0's
        // hole 1 at (2, 10). The position is checked within 0.05 after frame 15.
        ball.OnTriggerEnterBlackHole(new MyRaycastHit2D { transform = holes[2].myTrans });
        ball.Run(start + 15);

        Battle.Near(new Vector2(8, 10), ball.CellPos, 0.05f);
    }

    [Fact]
    public void ABlackHoleFindsACellOnABoardWithNoFreeOne()
    {
        Battle.Setup();
        // One monster covers the whole board, so no cell is free of enemies.
        MonsterBall owner = Battle.Ball<MonsterBall>(5, 7, 20);
        MBSkill skill = MBSkill.CreateNew(owner, new SkillParam { eType = SkillType.BLACKHOLE, nEmitNum = 2 });

        // PreBorn fills mHolePos. With every cell covered by the radius-20 monster, it still has
        // to yield nEmitNum = 2 cells.
        skill.PreBorn();

        Assert.Equal(2, ((IList)Battle.Get(skill, "mHolePos")).Count);
    }

    [Fact]
    public void TheEffectManagerMadeBeforeTheScenesOneHasAnObject()
    {
        Battle.Setup();
        // With s_Instance null, Instance() has to make the manager itself; the second call must
        // return that same manager.
        EffectManager.s_Instance = null;

        EffectManager manager = EffectManager.Instance();

        // The object is the completion target of the fly and move effects.
        Assert.NotNull(manager.gameObject);
        Assert.Same(manager, EffectManager.Instance());
    }

    [Fact]
    public void AFlyEffectStartsWhereItsSourceShowsThroughTheEffectCamera()
    {
        Battle.Setup();
        Battle.Asset("effect", "fly");
        GameObject main = new GameObject("Main Camera");
        main.tag = "MainCamera";
        Camera mainCam = main.AddComponent<Camera>();
        mainCam.orthographic = true;
        mainCam.cullingMask = 1;
        main.transform.position = new Vector3(0, 0, -10);
        // The effect camera's panel is scaled and moved, as under a UI root.
        Camera effectCam = new GameObject("EffectCamera").AddComponent<Camera>();
        effectCam.orthographic = true;
        effectCam.orthographicSize = 1;
        effectCam.cullingMask = 1 << EffectManager.UIEFFECT_LAYER;
        effectCam.gameObject.AddComponent<UICamera>();
        effectCam.transform.position = new Vector3(100, 0, -10);
        Transform panel = new GameObject("Panel").transform;
        panel.parent = effectCam.transform;
        panel.localPosition = new Vector3(0, 0, 10);
        // The panel is scaled 0.0025 and offset 10 in front of the effect camera, so its local and
        // world positions differ and only a world-space match passes.
        panel.localScale = Vector3.one * 0.0025f;
        UICamera.currentCamera = effectCam;
        GameObject target = new GameObject("target");
        target.AddComponent<BoxCollider>();
        EffectManager manager = new GameObject("EffectManager").AddComponent<EffectManager>();

        Assert.True(manager.CreateUIFlyEffect("fly", new Vector3(1, 2, 0), target, null, "{}"));

        // The start keeps the source's screen position: world (1, 2, 0) goes to the main camera's
        // screen, then back through the effect camera. The screen z is the depth 10 from the main
        // camera. From the effect camera at z -10 that lands on z 0, the panel's plane.
        Vector3 start = effectCam.ScreenToWorldPoint(mainCam.WorldToScreenPoint(new Vector3(1, 2, 0)));
        // The created effect is taken as the panel's first child; its world position must match
        // within 0.001.
        Battle.Near(start, panel.GetChild(0).position);
    }
}
