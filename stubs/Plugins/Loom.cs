// Stand-in for the Loom helper (worker threads plus a main-thread queue run by the Loom component's Update), with
// the project's RunUnZipAsync and numUnzipThreads.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
    public static int numUnzipThreads;
    static Loom mCurrent;
    static readonly List<Action> mActions = new List<Action>();
    readonly List<Action> mRunning = new List<Action>();

    static void Initialize()
    {
        if (mCurrent == null)
        {
            GameObject go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            mCurrent = go.AddComponent<Loom>();
        }
    }

    public static void QueueOnMainThread(Action action)
    {
        Initialize();
        lock (mActions)
        {
            mActions.Add(action);
        }
    }

    /// <summary>
    /// Work items are queued at once with no cap here, while the common Loom script waits until
    /// fewer than its maximum number of threads are running.
    /// </summary>
    public static void RunAsync(Action action)
    {
        Initialize();
        ThreadPool.QueueUserWorkItem(_ => Run(action));
    }

    public static void RunUnZipAsync(Action action)
    {
        Initialize();
        Interlocked.Increment(ref numUnzipThreads);
        ThreadPool.QueueUserWorkItem(_ =>
        {
            Run(action);
            Interlocked.Decrement(ref numUnzipThreads);
        });
    }

    static void Run(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    void Update()
    {
        mRunning.Clear();
        lock (mActions)
        {
            mRunning.AddRange(mActions);
            mActions.Clear();
        }
        foreach (Action a in mRunning)
        {
            a();
        }
    }
}
