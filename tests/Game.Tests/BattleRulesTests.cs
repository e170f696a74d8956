/*
 * Builds a bare battle scene by hand and checks the cell-space collision and bounce rules through
 * PlayerBall. Battle.Setup resets the engine loop, points UNITY_PERSISTENT_PATH at a new temp
 * folder, clears cached singletons by reflection, initialises the map with an orthographic camera
 * and roots, and creates an MBGame with four WALL-tagged colliders. Ball<T> then places configured
 * balls and adds each to MBGame's player or enemy list, so it needs Setup first. Each test calls
 * Setup itself, and Dispose calls TearDown, which restores the variable and deletes the folder.
 * Set, Get and Call reach private and static members by walking up the base types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MB;
using UnityEngine;
using Xunit;

// A bare battle: MBGame with its walls, the battle camera and roots, and balls placed by cell. The
// tables and prefabs a real Enter loads are not there, so the fields Init would read from them are
// set here, and the few prefabs a path spawns are handed to WWWLoader.
static class Battle
{
    /// <summary>
    /// The MBGame from the latest Setup; Ball&lt;T&gt; adds balls to its lists, so calling Ball
    /// before Setup has no game to add to.
    /// </summary>
    public static MBGame Game;
    /// <summary>
    /// Ball id counter. It is static and never reset, so ids keep rising across tests in one
    /// process and no two balls share one.
    /// </summary>
    static int s_id;
    /// <summary>
    /// The temp folder made by Setup and the variable's value before it, which TearDown puts back.
    /// </summary>
    static string s_persistent, s_oldPersistent;

    public static MBGame Setup()
    {
        // Reset runs before any object is made here, and again in TearDown.
        EngineLoop.Reset();
        s_oldPersistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_PATH");
        // Each Setup gets its own persistent folder, so game files written in one test are not
        // seen by the next.
        s_persistent = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", s_persistent);
        // Passing a Type makes Set work on a static member; this nulls the static s_Instance of
        // Singleton<MBBuffMgr>.
        Set(typeof(Singleton<MBBuffMgr>), "s_Instance", null);
        new GameObject("GameProcedure").AddComponent<GameProcedure>();
        new GameObject("WWWLoader").AddComponent<WWWLoader>();
        Camera cam = new GameObject("BattleCamera").AddComponent<Camera>();
        cam.orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject root = new GameObject("MBRoot");
        // MB.IMBMap is found by name through Internal. Because a Type is passed, Call invokes its
        // static Init with the camera, the MBRoot object and an effect root.
        Call(Internal("MB.IMBMap"), "Init", cam, root, new GameObject("MBEffectRoot"));
        // MBGarbage is only found by name, so its Singleton type is built with MakeGenericType.
        // Its s_Instance is cleared, then Instance is read and given the root's transform in Init.
        Type garbage = typeof(Singleton<>).MakeGenericType(Internal("MB.MBGarbage"));
        Set(garbage, "s_Instance", null);
        Call(Get(garbage, "Instance"), "Init", root.transform);
        Game = new GameObject("MBGame").AddComponent<MBGame>();
        Game.colliderLeft = Wall("left");
        Game.colliderRight = Wall("right");
        Game.colliderUp = Wall("up");
        Game.colliderDown = Wall("down");
        return Game;
    }

    public static void TearDown()
    {
        EngineLoop.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", s_oldPersistent);
        Directory.Delete(s_persistent, true);
    }

    /// <summary>
    /// Looks a type up by full name in MBGame's assembly; Assembly.GetType returns null for an
    /// unknown name.
    /// </summary>
    public static Type Internal(string name)
    {
        return typeof(MBGame).Assembly.GetType(name);
    }

    /// <summary>
    /// Each wall is a new object tagged WALL with a default BoxCollider2D; the wall test compares
    /// hit.collider against the returned component.
    /// </summary>
    static BoxCollider2D Wall(string name)
    {
        GameObject go = new GameObject(name);
        go.tag = "WALL";
        return go.AddComponent<BoxCollider2D>();
    }

    // A prefab of the named bundle, with a child of each component type given.
    public static GameObject Asset(string bundle, string name, params Type[] children)
    {
        GameObject prefab = new GameObject(name);
        foreach (Type type in children)
        {
            GameObject child = new GameObject(type.Name);
            child.transform.parent = prefab.transform;
            child.AddComponent(type);
        }
        // The prefab goes into WWWLoader's private m_mapPrefabs under its bundle, then under its
        // name. The inner dictionary is created on the bundle's first use, and a repeated name
        // replaces the earlier prefab.
        IDictionary prefabs = (IDictionary)Get(WWWLoader.Instance(), "m_mapPrefabs");
        if (!prefabs.Contains(bundle))
            prefabs[bundle] = new Dictionary<string, UnityEngine.Object>();
        ((IDictionary)prefabs[bundle])[name] = prefab;
        return prefab;
    }

    public static T Ball<T>(float x, float y, float radius) where T : Ballbase
    {
        // Only PlayerBall counts as a player; any other Ballbase type gets the MONSTER tag, the
        // Monster type and the enemy list.
        bool player = typeof(T) == typeof(PlayerBall);
        GameObject go = new GameObject(typeof(T).Name);
        go.tag = player ? "PLAYER" : "MONSTER";
        T ball = go.AddComponent<T>();
        BallData data = new BallData();
        // The radius is the only value that differs per ball; fDrag is 1 and idOffSkill is an
        // empty array rather than null.
        Set(data, "typeData", new BallTypeData { radius = radius, fDrag = 1, idOffSkill = new int[0] });
        Set(ball, "CfgData", data);
        Set(ball, "type", player ? BallObjDef.Player : BallObjDef.Monster);
        Set(ball, "colliderBall", go.AddComponent<CircleCollider2D>());
        // Pre-increment, so the first ball made in the process gets id 1.
        Set(ball, "id", ++s_id);
        Set(ball, "mHp", 100);
        ball.myTrans = go.transform;
        // CellPos is in cell units, not world units, with z left at 0.
        ball.CellPos = new Vector3(x, y);
        ball.FlagCollect = true;
        if (player)
        {
            // Players also get an inactive "go" object in mGoObj. Every slot of the
            // mVecPassiveAttr array the ball already holds is filled with a new PASSIVEATTR; its
            // length is the ball's own.
            GameObject goButton = new GameObject("go");
            goButton.SetActive(false);
            Set(ball, "mGoObj", goButton);
            PASSIVEATTR[] attrs = (PASSIVEATTR[])Get(ball, "mVecPassiveAttr");
            for (int i = 0; i < attrs.Length; i++)
                attrs[i] = new PASSIVEATTR();
        }
        ((IList)Get(Game, player ? "m_listPlayers" : "m_listEnemys")).Add(ball);
        return ball;
    }

    /// <summary>
    /// Walks from the given type up through its base types, asking each only for members it
    /// declares, public or not, instance or static. The most derived match wins, and among
    /// same-named members found[0] is whichever GetMember lists first. A name found on no type
    /// throws MissingMemberException.
    /// </summary>
    static MemberInfo Member(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
        {
            MemberInfo[] found = type.GetMember(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            if (found.Length > 0)
                return found[0];
        }
        throw new MissingMemberException(name);
    }

    // obj is an instance, or a Type for a static member.
    public static void Set(object obj, string name, object value)
    {
        // With a Type argument the member is looked up on that type and used with a null target,
        // as a static. Otherwise it is looked up on obj's runtime type.
        MemberInfo m = Member(obj as Type ?? obj.GetType(), name);
        object target = obj is Type ? null : obj;
        if (m is FieldInfo)
            ((FieldInfo)m).SetValue(target, value);
        else
            ((PropertyInfo)m).SetValue(target, value);
    }

    public static object Get(object obj, string name)
    {
        MemberInfo m = Member(obj as Type ?? obj.GetType(), name);
        object target = obj is Type ? null : obj;
        return m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target);
    }

    public static object Call(object obj, string name, params object[] args)
    {
        // The first method found by the name is invoked, so args must fit that method's
        // parameters; MethodInfo.Invoke does not pick an overload.
        return ((MethodInfo)Member(obj as Type ?? obj.GetType(), name)).Invoke(obj is Type ? null : obj, args);
    }

    public static void Near(Vector2 expected, Vector2 actual, float tolerance = 0.001f)
    {
        // Checks that the difference vector is strictly shorter than the tolerance, 0.001 by
        // default. Vector3 arguments such as CellPos convert to Vector2, which drops z.
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", got " + actual);
    }
}

// The cell-space rules the battle's movement rests on, through the calls PlayerBall makes.
public class BattleRulesTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so every test here ends
    /// with TearDown.
    /// </summary>
    public void Dispose()
    {
        Battle.TearDown();
    }

    [Fact]
    public void SweepStopsAtTheMonsterSurfaceAndTheBallBouncesBack()
    {
        Battle.Setup();
        PlayerBall ball = Battle.Ball<PlayerBall>(5.6f, 5, 0.5f);
        MonsterBall monster = Battle.Ball<MonsterBall>(5, 8, 1);
        ball.velocity = new Vector3(0, 120);

        // The ball moves straight up at 120; the monster's surface is reached after 1.625 cells,
        // within the sweep.
        List<MyRaycastHit2D> hits = ball.GetEnterTrriger();

        MyRaycastHit2D hit = Assert.Single(hits);
        Assert.Same(monster.colliderBall, hit.collider);
        Assert.Same(monster.myTrans, hit.transform);
        // Contact when the centres are 1.5 apart: (0.6, t - 3) has length 1.5.
        Assert.Equal(3 - Mathf.Sqrt(1.5f * 1.5f - 0.36f), hit.distance, 3);
        // At contact the normal points from the monster's centre to the ball's: (0.6, -1.3748) /
        // 1.5 = (0.4, -0.9165). The point lies on the monster's surface, (5, 8) + 1 * normal =
        // (5.4, 7.0835).
        Battle.Near(new Vector2(0.4f, -0.9165f), hit.normal);
        Battle.Near(new Vector2(5.4f, 7.0835f), hit.point);

        ball.OnTriggerEnterMonster(hit);
        // The velocity comes back reversed, (0, -120), not mirrored about the slanted normal. The
        // ball is set 0.51 along the normal from the contact point, 0.01 beyond its own radius of
        // 0.5.
        Battle.Near(new Vector2(0, -120), ball.velocity);
        Battle.Near(hit.point + hit.normal * 0.51f, ball.CellPos);
    }

    [Fact]
    public void SweepStopsAtTheWallItHeadsForAndReflectsOffIt()
    {
        Battle.Setup();
        Battle.Asset("effect", "wallref");
        PlayerBall ball = Battle.Ball<PlayerBall>(9, 7, 0.5f);
        ball.velocity = new Vector3(120, 60);

        MyRaycastHit2D hit = Assert.Single(ball.GetEnterTrriger());
        Assert.Same(Battle.Game.colliderRight, hit.collider);
        Battle.Near(new Vector2(-1, 0), hit.normal);
        // The right wall sits at x = 10, so the ball's edge at 9.5 has 0.5 to go in x. Along the
        // direction (120, 60) / 134.16, whose x part is 0.894, that is 0.5 / 0.894 = 0.559.
        Assert.Equal(0.5f / (120 / Mathf.Sqrt(120 * 120 + 60 * 60)), hit.distance, 3);

        ball.OnTriggerEnterWall(hit);
        // Only the x part flips off the vertical wall. The ball is put back at 10 - 0.51 = 9.49.
        Battle.Near(new Vector2(-120, 60), ball.velocity);
        Assert.Equal(10 - 0.51f, ball.CellPos.x, 3);

        // Moving away from a wall it is already in, the wall is no hit.
        ball.CellPos.x = 9.6f;
        // At 9.6 the ball reaches 10.1, 0.1 into the wall, while its velocity (-120, 60) points
        // away from it.
        Assert.Empty(ball.GetEnterTrriger());
    }

    [Fact]
    public void AnOverlappingCircleIsHitAtDistanceZeroAndCountsOnlyOnTheLaunchFrame()
    {
        Battle.Setup();
        PlayerBall ball = Battle.Ball<PlayerBall>(5, 7.2f, 0.5f);
        MonsterBall monster = Battle.Ball<MonsterBall>(5, 8, 1);
        ball.velocity = new Vector3(0, 120);

        // The centres are 0.8 apart against a contact distance of 1.5, so the circles already
        // overlap. The cast reports that at distance 0, with the normal from the monster toward
        // the ball, (0, -1), and the point on the monster's surface below it, (5, 7).
        MyRaycastHit2D hit = Battle.Game.CircleCastAll(ball, ball.CellPos, 0.5f, Vector3.up, 2)[0];
        Assert.Same(monster.colliderBall, hit.collider);
        Assert.Equal(0, hit.distance);
        Battle.Near(new Vector2(0, -1), hit.normal);
        Battle.Near(new Vector2(5, 7), hit.point);

        // With mbBeginFight false, GetEnterTrriger leaves out the overlapping hit. Once
        // mbBeginFight is set to true by reflection, the same overlap is returned with the same
        // normal.
        Assert.Empty(ball.GetEnterTrriger());
        Battle.Set(ball, "mbBeginFight", true);
        hit = Assert.Single(ball.GetEnterTrriger());
        Battle.Near(new Vector2(0, -1), hit.normal);
    }

    [Fact]
    public void CellWorldAndScreenConvertBothWays()
    {
        Battle.Setup();
        Type map = Battle.Internal("MB.MBMap");
        Vector2 cell = new Vector2(3, 5);
        // MBMap's conversions are static, hence the Type argument. Cell (3, 5) must survive screen
        // and world round trips and pass HitTest, while cell (5, -1), below row 0, gives a screen
        // point HitTest rejects.
        Vector3 screen = (Vector3)Battle.Call(map, "CellToScreen", cell);
        Battle.Near(cell, (Vector2)Battle.Call(map, "ScreenToCell", screen));
        Battle.Near(cell, (Vector2)Battle.Call(map, "WorldToCell", Battle.Call(map, "CellToWorld", cell)));
        Assert.True((bool)Battle.Call(map, "HitTest", screen));
        Assert.False((bool)Battle.Call(map, "HitTest", (Vector3)Battle.Call(map, "CellToScreen", new Vector2(5, -1))));
    }
}
