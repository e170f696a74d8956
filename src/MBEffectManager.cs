/*
 * Drives a pooled effect that returns itself to MBGarbage after mfLastTime seconds. Awake caches
 * all child tweeners and particle systems, including inactive ones. Spawn takes an object from the
 * pool and, when it has this component, calls Init to stamp the start time and name and re-enable
 * it. PlayEffect then restarts the tweens and particles. Stop is the inverse of enabled, so OnOver
 * disables Update, stops and clears the particles, and hands the object back under its effect
 * name.
 */
using UnityEngine;

// 特效管理类，不挂碰撞，不挂AI
public class MBEffectManager : MonoBehaviour
{
    #region 成员变量

    private float m_BeginTime;
    public float mfLastTime;
    private string mEffectName = string.Empty;
    public bool mbIsManualPlay;
    private UITweener[] mVecTweeners;
    private ParticleSystem[] mVecParticleCmp;

    #endregion

    #region 公开接口

    public void Init(string strEffectName)
    {
        m_BeginTime = Time.time;
        mEffectName = strEffectName;
        Stop = false;
    }

    public string EffectName
    {
        get
        {
            return mEffectName;
        }
    }

    private void PlayTween()
    {
        if (null == mVecTweeners)
        {
            return;
        }

        // Every tweener is settled at its end and disabled before any of them is rewound. The
        // second loop then plays each one forward from factor 0, so a reused object starts its
        // tweens afresh.
        for (int i = 0; i < mVecTweeners.Length; i++)
        {
            mVecTweeners[i].SetCurrentValueToEndEx();
            mVecTweeners[i].enabled = false;
        }

        for (int i = 0; i < mVecTweeners.Length; i++)
        {
            mVecTweeners[i].tweenFactor = 0f;
            mVecTweeners[i].Play(true);
        }
    }

    private void PlayParticle()
    {
        if (null == mVecParticleCmp)
        {
            return;
        }
        for (int i = 0; i < mVecParticleCmp.Length; ++i)
        {
            mVecParticleCmp[i].Play();
        }
    }

    public void PlayEffect()
    {
        PlayTween();
        PlayParticle();
    }

    [ContextMenu("Play")]
    public void StartPlay()
    {
        // Unlike PlayEffect, this plays only tween group 1 and does not reset the timer.
        NGUITools.PlayGroupTween(gameObject, 1);
        PlayParticle();
    }

    #endregion

    #region 外部接口

    void Awake()
    {
        mVecTweeners = gameObject.GetComponentsInChildren<UITweener>(true);
        mVecParticleCmp = gameObject.GetComponentsInChildren<ParticleSystem>(true);
    }

    public void OnOver()
    {
        Stop = true;
        // 清理子特效
        for (int i = 0; i < mVecParticleCmp.Length; ++i)
        {
            mVecParticleCmp[i].Stop();
            mVecParticleCmp[i].Clear();
        }

        Singleton<MB.MBGarbage>.Instance.Add(mEffectName, gameObject);
    }

    //停止运行
    public bool Stop
    {
        // Because Stop maps onto enabled, Update stops running once OnOver is called.
        get
        {
            return !enabled;
        }
        private set
        {
            enabled = !value;
        }
    }

    void Update()
    {
        // With mfLastTime 0, the effect returns on the first Update after Init in which Time.time
        // has advanced. A value of 2 keeps it until just past two seconds.
        if (Time.time - m_BeginTime > mfLastTime)
        {
            OnOver();
        }
    }
    #endregion

    #region 静态接口

    public static GameObject Spawn(string asset, string res)
    {
        GameObject obj = Singleton<MB.MBGarbage>.Instance.Spawn(asset, res);
        // Without this component, the pooled object is returned unplayed and has no timer to
        // return it.
        MBEffectManager mb = obj.GetComponent<MBEffectManager>();
        if (mb != null)
        {
            mb.Init(res);
            mb.PlayEffect();
        }

        return obj;
    }

    public static void Play(GameObject ObjTarget)
    {
        if (ObjTarget == null)
        {
            return;
        }

        // Play restarts the visuals but keeps the original start time, so it does not extend the
        // effect's life.
        MBEffectManager mb = ObjTarget.GetComponent<MBEffectManager>();
        if (mb != null)
        {
            mb.PlayEffect();
        }
    }

    #endregion
}
