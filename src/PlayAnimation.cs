/*
 * On start, sets each configured Animation clip to loop and plays it. Each CAnimation_Unit pairs
 * an Animation component with a clip name. Animation_node holds a name with a delay in seconds.
 */
using UnityEngine;
using System;

public struct Animation_node
{
    public string strName;
    public float nSecDelay;

    public Animation_node(string name, float nSec)
    {
        strName = name;
        nSecDelay = nSec;
    }
}

[Serializable]
public sealed class CAnimation_Unit
{
    public Animation m_Anim;
    public string m_strName = string.Empty;

    public void Play()
    {
        m_Anim.Play(m_strName);
    }

    public void SetWrapMode(WrapMode eMode)
    {
        if (m_Anim == null)
            return;
        // Together with the null check above, this makes SetWrapMode do nothing for a unit with no
        // component or no clip name.
        if (m_strName == string.Empty)
            return;

        m_Anim[m_strName].wrapMode = eMode;
    }
}

[AddComponentMenu("RPG Kit/Controls/PlayerAnimation")]
public class PlayAnimation : MonoBehaviour
{
    public CAnimation_Unit[] m_vecAnim;

	void Start () {
        for (int i = 0; i < m_vecAnim.Length; ++i)
        {
            // Null array entries are skipped, so gaps left in the inspector array are harmless
            // here.
            if (m_vecAnim[i] == null)
                continue;
            m_vecAnim[i].SetWrapMode(WrapMode.Loop);
            m_vecAnim[i].Play();
        }
	}
}
