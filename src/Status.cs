/*
 * Plain record for one status effect: ID, kind, LastSecond, power, times, effect string and target
 * type. Every field is public and is also exposed through a matching property that performs no
 * checks.
 */
using UnityEngine;

public class Status
{
    public int m_nIDStatus;
    public int m_nStatusKind;
    public int m_nLastSecond;
    public int m_nPower;
    public int m_nTimes;
    public string m_strEffect;

    /// <summary>
    /// The default constructor leaves the integers at 0, m_strEffect null and m_eTargetType at its
    /// default value.
    /// </summary>
    public Status()
    {
    }
    /// <summary>
    /// The property shares its name with its type, which C# allows. Its backing field is declared
    /// at the end of the class.
    /// </summary>
    public TargetType TargetType
    {
        set
        {
            m_eTargetType = value;
        }
        get
        {
            return m_eTargetType;
        }
    }
    public int IDStatus
    {
        set
        {
            m_nIDStatus = value;
        }
        get
        {
            return m_nIDStatus;
        }
    }
    public int StatusKind
    {
        set
        {
            m_nStatusKind = value;
        }
        get
        {
            return m_nStatusKind;
        }
    }
    public int LastSecond
    {
        set
        {
            m_nLastSecond = value;
        }
        get
        {
            return m_nLastSecond;
        }
    }
    public int Power
    {
        set
        {
            m_nPower = value;
        }
        get
        {
            return m_nPower;
        }
    }
    public int Times
    {
        set
        {
            m_nTimes = value;
        }
        get
        {
            return m_nTimes;
        }
    }
    /// <summary>
    /// Because the fields are public too, writing through this property or directly to m_strEffect
    /// changes the same value.
    /// </summary>
    public string strEffect
    {
        set
        {
            m_strEffect = value;
        }
        get
        {
            return m_strEffect;
        }
    }

    public TargetType m_eTargetType;

}
