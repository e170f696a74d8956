/*
 * An interval timer on real time since startup. StartUp stores the interval and start time, and
 * IsTimeOut compares the clock against their sum. ToNextTime restarts the count at each expiry for
 * repeating ticks. An interval of zero marks the timer inactive.
 */
using UnityEngine;

/// <summary>
/// 游戏时间函数
/// </summary>
public class CTimer
{
    //上次心跳时间
    public float m_fStartTime;
    //离下次运动时间差
    public float m_fInterval;


    public CTimer()
    {
        m_fInterval = 0;
    }

    public void StartUp(float nSec)
    {
        m_fInterval = nSec;
        Update();
    }

    void Update()
    {
        m_fStartTime = Time.realtimeSinceStartup;
    }

    public bool IsActive()
    {
        return m_fInterval > 0;
    }

    //计时器是否结束
    public bool IsTimeOut()
    {
        if (Time.realtimeSinceStartup > m_fStartTime + m_fInterval)
        {
            return true;
        }
        return false;
    }


    public bool ToNextTime()
    {
        if (IsTimeOut())
        {
            Update();
            return true;
        }

        return false;

    }
    public void Clear()
    {
        m_fInterval = 0;
        m_fStartTime = 0;
    }
	
}
