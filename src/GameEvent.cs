/*
 * Runs a queue of timed steps one at a time. Callers enqueue an event table with CreateEvent and
 * then attach its parameters, and Process, called repeatedly, moves the queue forward. When the
 * timer runs out, Process ends the current step, removes the next table, builds a step from its
 * Event value through CreateStep, executes it and restarts the timer with that table's time.
 * Between timeouts it forwards OnTimer to the running step. Steps read their parameters through
 * the Get*KeyValue methods, which always look at the current event, and any exception empties the
 * queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameEvent
{
    /// <summary>
    /// The event whose step is running; every Get*KeyValue read goes here, not to the queue.
    /// </summary>
    private Hashtable mCurEvent;                // 当前event参数
    private EventStep mObjStep;                 // 当前特效类
    private List<Hashtable> m_listCmd = new List<Hashtable>();
    /// <summary>
    /// Points at the table most recently enqueued by CreateEvent, so Add*KeyValue calls made after
    /// it still fill that queued table.
    /// </summary>
    private Hashtable mEventToBeAdd = new Hashtable();  // 用来存储需要加入队列的event
    private CTimer mTimerToNext = new CTimer(); // 计时器，觉得何时执行下一个Event

    public GameEvent()
    {
    }

    static GameEvent _instance = null;
    public static GameEvent Instance()
    {
        if (_instance == null)
        {
            _instance = new GameEvent();
        }
        return _instance;
    }
    #region 基本函数
    /// <summary>
    /// 清空队列
    /// </summary>
    public void Clear()
    {
        // Only the pending queue is emptied; the running step and its timer carry on until they
        // time out.
        m_listCmd.Clear();
    }

    public void Process()
    {
        try
        {
            // Do time out.
            if (mTimerToNext.IsTimeOut() == true)
            {
                if (mObjStep != null)
                {
                    // OnEnd runs before the next event is taken, so a step can finish its work;
                    // UINumAnimation, for example, writes its final number here.
                    mObjStep.OnEnd(this);
                    mObjStep = null;
                }
                // Nothing need to do.
                if (m_listCmd.Count <= 0)
                    return;
                mCurEvent = m_listCmd[0];
                m_listCmd.RemoveAt(0);
                // An unknown or missing Event name gives a null step, and the table still takes
                // its time slot with nothing run.
                mObjStep = EventStep.CreateStep(GetStringKeyValue("Event"));
                if (mObjStep != null)
                    mObjStep.Execute(this);
                // Started after Execute, so each step lasts for the time value of its own table; a
                // missing or empty time passes 0.
                mTimerToNext.StartUp(GetTime());
            }
            else // Ontimer
            {
                if (mObjStep != null)
                    mObjStep.OnTimer(this);
            }
        }
        catch (System.Exception e)
        {
            string msg = "EventManager failed!" + e.Message;
            if (mObjStep != null)
            {
                msg += mObjStep.GetAction();
                Debug.LogError(msg);
            }
            // The failing step is dropped without OnEnd and every pending event is discarded, so
            // one bad event stops the rest of the sequence.
            mObjStep = null;
            m_listCmd.Clear();
            ErrorHandle.Instance().HandleException(msg);
        }
    }

    /// <summary>
    /// 立刻强制执行下一个动作
    /// </summary>
    public void ForceNext()
    {
        // Does not end the step directly; it shortens the current wait to 0.1, and the next
        // timeout in Process ends the step.
        mTimerToNext.StartUp(0.1f);
    }

	/// <summary>
	/// 取得Event执行时限，内部函数
	/// </summary>
	public float GetTime()
	{
		// Returns 0 when there is no event, no time key or empty text. CreateEvent stores strings,
		// so "1.5" gives 1.5f; a double is also accepted and turned into text first.
		if (mCurEvent == null)
			return 0;
		// Just for not exec, do not warning here.
		if(mCurEvent.ContainsKey("time")==false)
			return 0;
		string strTime = string.Empty;
		if (mCurEvent["time"] is string)
		{
			strTime = mCurEvent["time"] as string;
		}
		else if (mCurEvent["time"] is double)
		{
			strTime = mCurEvent["time"].ToString();
		}
		if (string.IsNullOrEmpty(strTime))
			return 0;
		return float.Parse(strTime);
	}

    /// <summary>
    /// 获取当前活跃事件的特定数值
    /// 请自己注意类型
    /// </summary>
    public int GetIntKeyValue(string strKey)
    {
        if (mCurEvent == null)
        {
            Debug.LogError("Hashtable is null:");
            return 0;
        }
        if(mCurEvent.ContainsKey(strKey) == false)
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return 0;
        }
        if (mCurEvent[strKey] is string)
        {
            return int.Parse(mCurEvent[strKey] as string);
        }
        else if (mCurEvent[strKey] is double)
        {
            // A double is truncated, so 2.9 gives 2. Any other type reaches the last line, where
            // as string yields null and int.Parse throws, and Process catches that exception.
            return (int)(double)mCurEvent[strKey];
        }
        return int.Parse(mCurEvent[strKey] as string);
    }

    public float GetFloatKeyValue(string strKey)
    {
        if (mCurEvent == null)
        {
            Debug.LogError("Hashtable is null:");
            return 0.0f;
        }
        if (mCurEvent.ContainsKey(strKey) == false)
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return 0;
        }
        // Same conversions as GetIntKeyValue: a string is parsed, a double is cast, and a missing
        // key is logged and answered with 0.
        if (mCurEvent[strKey] is string)
        {
            return float.Parse(mCurEvent[strKey] as string);
        }
        else if (mCurEvent[strKey] is double)
        {
            return (float)(double)mCurEvent[strKey];
        }
        return float.Parse(mCurEvent[strKey] as string);
    }

    /// <summary>
    /// 获取字符串类型
    /// </summary>
    public string GetStringKeyValue(string strKey)
    {
        if (mCurEvent == null)
        {
            Debug.LogError("Hashtable is null");
            return null;
        }
        if (mCurEvent.ContainsKey(strKey) == false)
        {
            // A missing key returns null without a log, so optional keys such as sound can be
            // probed quietly.
            return null;
        }
        if (mCurEvent[strKey] is string)
        {
            return mCurEvent[strKey] as string;
        }
        else if (mCurEvent[strKey] is double)
        {
            return mCurEvent[strKey].ToString();
        }
        return mCurEvent[strKey] as string;
    }

    public GameObject GetGameObjectKeyValue(string strKey)
    {
        if (mCurEvent == null)
        {
            Debug.LogError("Hashtable is null");
            return null;
        }
        if (mCurEvent.ContainsKey(strKey) == false)
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return null;
        }
        // The exact type must be GameObject; any other value, including a name string, gives null.
        if (mCurEvent[strKey].GetType() == typeof(GameObject))
        {
            return mCurEvent[strKey] as GameObject;
        }
        return null;
    }

    public void CreateEvent(string strAction, string strTime)
    {
        // The new table is enqueued at once. Keys must be added after this call, because
        // Add*KeyValue calls made before it land in the previous event's table.
        mEventToBeAdd = new Hashtable();
        AddStringKeyValue("Event", strAction);
        AddStringKeyValue("time", strTime);
        m_listCmd.Add(mEventToBeAdd);
    }

    public void AddIntKeyValue(string strKey, int nValue)
    {
        // Stored as text, so GetIntKeyValue reads it back through int.Parse.
        AddStringKeyValue(strKey, nValue.ToString());
    }

    public void AddStringKeyValue(string strKey, string strValue)
    {
        mEventToBeAdd[strKey] = strValue;
    }

    public void AddGameObjectKeyValue(string strKey, GameObject ObjValue)
    {
        mEventToBeAdd[strKey] = ObjValue;
    }

    /// <summary>
    /// The s_ methods forward to the single instance, so callers can build events without holding a
    /// reference to it.
    /// </summary>
    public static void s_AppendInt(string strKey, int nValue)
    {
        GameEvent.Instance().AddStringKeyValue(strKey, nValue.ToString());
    }

    public static void s_AppendString(string strKey, string strValue)
    {
        GameEvent.Instance().AddStringKeyValue(strKey, strValue);
    }

    public static void s_AppendGameObject(string strKey, GameObject ObjValue)
    {
        GameEvent.Instance().AddGameObjectKeyValue(strKey, ObjValue);
    }

    public static void s_CreateEvent(string strAction, string strTime)
    {
        GameEvent.Instance().CreateEvent(strAction, strTime);
    }

    public static void s_ForceNext()
    {
        GameEvent.Instance().ForceNext();
    }
    #endregion
}

public class EventStep
{
    private string mStrAction = string.Empty;

    public EventStep(string strAction)
    {
        mStrAction = strAction;
    }
    public string GetAction()
    {
        return mStrAction;
    }
    public virtual void Execute(GameEvent gameEvent)
    {
    }

    // Trigger event during process
    public virtual void OnTimer(GameEvent gameEvent)
    {
    }


    public virtual void OnEnd(GameEvent gameEvent)
    {
    }

    /// <summary>
    /// Maps the Event string to a step class by exact, case-sensitive match; any other name returns
    /// null.
    /// </summary>
    public static EventStep CreateStep(string strAction)
    {
        EventStep objStep = null;
        if (strAction == "Wait")
        {
            objStep = new WaitStep(strAction);
        }
        else if (strAction == "SetVisible")
        {
            objStep = new SetVisiableStep(strAction);
        }
        else if (strAction == "CallLua")
        {
            objStep = new CallLuaStep(strAction);
        }
        else if (strAction == "UINumAnimation")
        {
            objStep = new UINumAnimation(strAction);
        }
        else if (strAction == "DestroyObject")
        {
            objStep = new DestroyObjectStep(strAction);
        }
        else if (strAction == "PlaySound")
        {
            objStep = new PlaySoundStep(strAction);
        }
        else if (strAction == "PlayGroupTween")
        {
            objStep = new PlayGroupTween(strAction);
        }
        return objStep;
    }
}

/// <summary>
/// 等待动作
/// </summary>
public class WaitStep : EventStep
{
    public WaitStep(string strAction)
        : base(strAction)
    {
    }
    /// <summary>
    /// Does nothing; the waiting comes from the time value that Process gives the timer.
    /// </summary>
    public override void Execute(GameEvent gameEvent)
    {
    }
}

/// <summary>
/// 播放声效
/// </summary>
public class PlaySoundStep : EventStep
{
    public PlaySoundStep(string strAction)
        : base(strAction)
    {
    }

    public override void Execute(GameEvent gameEvent)
    {
        string strSong = gameEvent.GetStringKeyValue("sound");
        if(string.IsNullOrEmpty(strSong) == false)
            GameProcedure.PlaySound(strSong);
    }
}

/// <summary>
/// 设定显示隐藏
/// </summary>
public class SetVisiableStep : EventStep
{
    public SetVisiableStep(string strAction)
        : base(strAction)
    {
    }
    public override void Execute(GameEvent gameEvent)
    {
        GameObject objWidget = gameEvent.GetGameObjectKeyValue("object");
        int nValue = gameEvent.GetIntKeyValue("isshow");
        // Any isshow value above 0 shows the object; 0, a negative value or a missing key, which
        // is read as 0, hides it.
        if (nValue > 0)
            objWidget.SetActive(true);
        else
            objWidget.SetActive(false);
    }
}

/// <summary>
/// 销毁物体
/// </summary>
public class DestroyObjectStep : EventStep
{
    public DestroyObjectStep(string strAction)
        : base(strAction)
    {
    }
    public override void Execute(GameEvent gameEvent)
    {
        GameObject objWidget = gameEvent.GetGameObjectKeyValue("object");
        if (objWidget != null)
            GameObject.Destroy(objWidget);
    }
}

/// <summary>
/// 触发某脚本事件
/// </summary>
public class CallLuaStep : EventStep
{
    public CallLuaStep(string strAction)
        : base(strAction)
    {
    }
    public override void Execute(GameEvent gameEvent)
    {
        string strScript = gameEvent.GetStringKeyValue("lua");
        // The lua text is passed as stored; a missing key passes null.
        LuaSystem.Instance().RunScript(strScript);
    }
}

/// <summary>
/// 播放动画
/// </summary>
public class PlayGroupTween : EventStep
{
    public PlayGroupTween(string strAction)
        : base(strAction)
    {
    }
    public override void Execute(GameEvent gameEvent)
    {
        GameObject objWidget = gameEvent.GetGameObjectKeyValue("object");
        if (objWidget == null)
            return;
        // Activated first so the tween group plays on an active object.
        objWidget.SetActive(true);
        int nIDGroup = gameEvent.GetIntKeyValue("idgroup");
        NGUITools.PlayGroupTween(objWidget, nIDGroup);
    }
}

/// <summary>
/// label-num动画
/// </summary>
public class UINumAnimation : EventStep
{
    UILabel mObjLabel = null;
    /// <summary>
    /// The number the label shows once OnEnd runs.
    /// </summary>
    int mnValue = 0;           // 动画后value最终值
    int mnStep;                // 累计值
    /// <summary>
    /// Starts at 0 for each event because CreateStep builds a new step object every time, so
    /// counting does not continue from the label's old text.
    /// </summary>
    int mnCurValue = 0;       // 动画时当前显示值
    CTimer mtCheckTime = new CTimer();     // 超过多久刷新显示值

    public UINumAnimation(string strAction)
        : base(strAction)
    {
    }
    /// <summary>
    /// Derives the increment per tick as checktime / time * finalvalue. With time 2, checktime 0.1
    /// and finalvalue 100, mnStep is 5 and about 20 ticks reach 100. The cast truncates, so
    /// finalvalue 30 gives 1.5 → 1, the count lags, and OnEnd then sets the label to 30.
    /// </summary>
    public override void Execute(GameEvent gameEvent)
    {
        float fTimeOut = gameEvent.GetFloatKeyValue("checktime");
        // Started before the object checks, so OnTimer still plays the sound on each tick when no
        // label is found.
        mtCheckTime.StartUp(fTimeOut);
        GameObject objControl = gameEvent.GetGameObjectKeyValue("object");
        if (objControl == null)
            return;
        mObjLabel = objControl.GetComponent<UILabel>();
        if (mObjLabel == null)
            return;

        // 1.获取相关参数
        mnValue = gameEvent.GetIntKeyValue("finalvalue");  // 动画后value换算

        // 2.获取每次step步进
        // checktime / gettime()
        mnStep = (int)(fTimeOut / gameEvent.GetTime() * mnValue);
    }

    // Trigger event during process
    public override void OnTimer(GameEvent gameEvent)
    {
        if (mtCheckTime.IsActive() == true)
        {
            // Each time ToNextTime reports true, the label advances by mnStep and the optional
            // sound plays.
            if (mtCheckTime.ToNextTime() == true)
            {
                // 多少时间累计+1
                mnCurValue += mnStep;
                if (mObjLabel != null)
                    mObjLabel.text = "" + mnCurValue;

                string strSong = gameEvent.GetStringKeyValue("sound");
                if (string.IsNullOrEmpty(strSong) == false)
                    GameProcedure.PlaySound(strSong);
            }
        }
    }

    // 刚好将动画执行结束
    public override void OnEnd(GameEvent gameEvent)
    {
        // Writes mnValue exactly, so neither rounding in mnStep nor a run of ticks cut short by
        // the main timer leaves a wrong number.
        if (mObjLabel != null)
            mObjLabel.text = "" + mnValue;
    }
}
