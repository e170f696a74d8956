using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

public class SceneTests
{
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
        for (int i = 0; i < 5; i++)
            spawned.Add(Spawner.Spawn(prefab, new Vector3(i, 0, 0), Quaternion.identity));

        Assert.Same(spawned[0], spawned[3]);
        Assert.Same(spawned[1], spawned[4]);
        Assert.Equal(3, new HashSet<GameObject>(spawned).Count);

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

        DoubleTap();
        Vector3 angles = cam.transform.eulerAngles;
        Assert.Equal(new[] { 21f, 45f, 10f }, new[] { angles.x, angles.y, angles.z }, (a, b) => Mathf.Abs(a - b) < 0.01f);
        Assert.Equal(15f, cam.mFocalPoint.position.y);

        DoubleTap();
        angles = cam.transform.eulerAngles;
        Assert.Equal(new[] { 30f, 45f, 10f }, new[] { angles.x, angles.y, angles.z }, (a, b) => Mathf.Abs(a - b) < 0.01f);
        Assert.Equal(20f, cam.mFocalPoint.position.y);
    }

    static void DoubleTap()
    {
        for (int i = 0; i < 2; i++)
        {
            Input.SetMouseButton(0, true);
            EngineLoop.Frame(0.02f);
            Input.SetMouseButton(0, false);
            EngineLoop.Frame(0.02f);
        }
    }

    [Fact]
    public void LastQueuedNumberAnimationCountsUpAndEndsOnItsFinalValue()
    {
        UILabel label = new GameObject("num").AddComponent<UILabel>();
        GameEvent.Instance().Clear();
        GameEvent.s_ForceNext();
        GameEvent.s_CreateEvent("UINumAnimation", "0.3");
        GameEvent.s_AppendGameObject("object", label.gameObject);
        GameEvent.s_AppendString("checktime", "0.05");
        GameEvent.s_AppendInt("finalvalue", 60);

        HashSet<string> shown = new HashSet<string>();
        for (Stopwatch clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 800; Thread.Sleep(5))
        {
            GameEvent.Instance().Process();
            shown.Add(label.text);
        }

        Assert.Contains(shown, t => t != "" && t != "60");
        Assert.Equal("60", label.text);
    }

    [Fact]
    public void BgmSwitchMutesEveryTrackUntilItIsOnAgain()
    {
        MusicHandler music = GameHandler.GetMusicHandler();
        GameProcedure.PlayMusic(3);
        GameProcedure.SetBgm(false);
        GameProcedure.PlayMusic(4);
        Assert.False(GameProcedure.isBgmPlaying());
        Assert.Equal(0f, music.GetCurrentVolume());

        GameProcedure.SetBgm(true);
        music.SetVolume(music.GetCurrentVolume() / 2);
        Assert.Equal(0.5f, music.GetCurrentVolume());
        Assert.Equal(1f, music.mBgmVolume);
    }

    [Fact]
    public void CurrentTrackFollowsPlayAndUnload()
    {
        MusicHandler music = GameHandler.GetMusicHandler();
        GameProcedure.PlayMusic(2);
        Assert.Equal(2, music.GetCurrentID());
        music.UnLoadMusic(0);
        Assert.Equal(2, music.GetCurrentID());
        music.UnLoadMusic(2);
        Assert.Equal(-1, music.GetCurrentID());
    }
}
