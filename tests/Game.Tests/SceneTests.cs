/*
 * Checks three scene behaviours driven by EngineLoop: the spawner's object cache, the camera's
 * double-tap view switch and a timed move. Each test builds its objects, then steps frames with
 * explicit seconds, so results depend only on the deltas it passes.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SceneTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every test and no scene
    /// or time carries over.
    /// </summary>
    public SceneTests()
    {
        EngineLoop.Reset();
    }

    [Fact]
    public void FullCacheRecyclesTheOldestObjectAndAFreedOneComesBackFirst()
    {
        GameObject prefab = new GameObject("bullet");
        EngineLoop.LoadScene(() => new GameObject("Spawner").AddComponent<Spawner>().Caches = new[] { new ObjectCache { prefab = prefab, m_nCacheSize = 3 } });
        List<GameObject> spawned = new List<GameObject>();
        // With three cache slots, the fourth and fifth spawns reuse the first and second objects,
        // oldest first, leaving only three distinct objects.
        for (int i = 0; i < 5; i++)
            spawned.Add(Spawner.Spawn(prefab, new Vector3(i, 0, 0), Quaternion.identity));

        Assert.Same(spawned[0], spawned[3]);
        Assert.Same(spawned[1], spawned[4]);
        Assert.Equal(3, new HashSet<GameObject>(spawned).Count);

        // Destroy deactivates the object, and the freed one is handed out before any active one is
        // recycled.
        Spawner.Destroy(spawned[2]);
        Assert.False(spawned[2].activeSelf);
        Assert.Same(spawned[2], Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity));
    }

    [Fact]
    public void DoubleTapSwitchesToTheLowViewKeepingTheCameraRoll()
    {
        GameCamera cam = null;
        EngineLoop.LoadScene(() =>
        {
            GameObject go = new GameObject("Main Camera");
            go.tag = "MainCamera";
            go.AddComponent<Camera>();
            cam = go.AddComponent<GameCamera>();
            cam.mFocalPoint = new GameObject("focus").transform;
            go.transform.eulerAngles = new Vector3(30, 45, 10);
        });

        // The first double tap lowers pitch from 30 to 21 and focus height to 15, keeping yaw 45
        // and roll 10; the second restores 30 and 20.
        DoubleTap();
        Vector3 angles = cam.transform.eulerAngles;
        Assert.Equal(new[] { 21f, 45f, 10f }, new[] { angles.x, angles.y, angles.z }, (a, b) => Mathf.Abs(a - b) < 0.01f);
        Assert.Equal(15f, cam.mFocalPoint.position.y);

        DoubleTap();
        angles = cam.transform.eulerAngles;
        Assert.Equal(new[] { 30f, 45f, 10f }, new[] { angles.x, angles.y, angles.z }, (a, b) => Mathf.Abs(a - b) < 0.01f);
        Assert.Equal(20f, cam.mFocalPoint.position.y);
    }

    [Fact]
    public void AMoveStartedSecondsAfterStartGoesAtItsSpeed()
    {
        LerpMovement mover = new GameObject("mover").AddComponent<LerpMovement>();
        mover.transform.position = new Vector3(1, 1, 0);
        // Over five seconds of frames pass before GoTo, so the move must be timed from its own
        // start.
        EngineLoop.Frame(0.1f);
        EngineLoop.Frame(5f);

        mover.GoTo(new Vector3(5, 1, 0));
        EngineLoop.Frame(1f);

        // One second at speed 1: a quarter of the way.
        Assert.Equal(2, mover.transform.position.x, 3);
        Assert.Equal(1, mover.transform.position.y, 3);
    }

    static void DoubleTap()
    {
        // Each tap is a press frame and a release frame of 0.02 s, so both taps fall within 0.08
        // s.
        for (int i = 0; i < 2; i++)
        {
            Input.SetMouseButton(0, true);
            EngineLoop.Frame(0.02f);
            Input.SetMouseButton(0, false);
            EngineLoop.Frame(0.02f);
        }
    }
}
