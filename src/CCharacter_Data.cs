/*
 * Wraps one DATA_CHARACTER record and exposes its current and maximum HP and MP, Enegy and Level
 * as read-write properties that pass values straight through.
 */
using UnityEngine;

public class CCharacter_Data
{
    /// <summary>
    /// The record is created with the object and never replaced here, so every property reads and
    /// writes this one instance.
    /// </summary>
    DATA_CHARACTER m_Data = new DATA_CHARACTER();
    public int HP
    {
        // No clamping: HP can be set above MaxHP or below zero.
        set { m_Data.m_nCurHP = value; }
        get { return m_Data.m_nCurHP; }
    }
    public int Enegy
    {
        set { m_Data.m_nEnegy = value; }
        get { return m_Data.m_nEnegy; }
    }
    public int MaxHP
    {
        set { m_Data.m_nMaxHP = value; }
        get { return m_Data.m_nMaxHP; }
    }
    public int CurMP
    {
        set { m_Data.m_nCurMP = value; }
        get { return m_Data.m_nCurMP; }
    }
    public int MaxMP
    {
        set { m_Data.m_nMaxMP = value; }
        get { return m_Data.m_nMaxMP; }
    }
    public int Level
    {
        set { m_Data.m_nLevel = value; }
        get { return m_Data.m_nLevel; }
    }
}
