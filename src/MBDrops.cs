/*
 * Times out a drop effect and returns it to the pool. Init records the given start time and pool
 * name, clears Stop and restarts the object's UI tweens. FixedUpdate hands the object to MBGarbage
 * once more than four seconds have passed since that start time. OnGot or OnOver do the same
 * earlier.
 */
using UnityEngine;

// 掉落物效果
public class MBDrops : MonoBehaviour
{
    #region 成员变量

    private float           m_BeginTime;
    private float           mRadius;
    private string          mEffectName;

    #endregion

    #region 公开接口

    public void Init(float beginTime, string strEffectName)
    {
        m_BeginTime = beginTime;
        mEffectName = strEffectName;
        Stop = false;
        NGUITools.StopUITween(gameObject, true);
        NGUITools.PlayAllGroupTween(gameObject);
    }

    public string EffectName
    {
        get
        {
            return mEffectName;
        }
    }

    #endregion

    #region 外部接口

    void Start()
    {
        OnStart();
    }

    void OnStart()
    {
    }

    public void OnOver()
    {
        Stop = true;
        Singleton<MB.MBGarbage>.Instance.Add(mEffectName, gameObject);
    }

    public void OnGot()
    {
        OnOver();
    }

    //停止运行
    public bool Stop { get; set; }

    void FixedUpdate()
    {
        // Stop, set by OnOver, keeps an expired drop from being handed to the pool again on every
        // later tick.
        if (Stop)
        {
            return;
        }
        // The start time is supplied by the caller, so a past value shortens the remaining life.
        if (Time.time - m_BeginTime > 4 )
        {
            OnOver();
            return;
        }
    }

    #endregion
}
