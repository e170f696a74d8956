/*
 * Shows a floating number whose label counts from a start value up to a target over half a second.
 * InitPos places it at a map cell and sets the label pivot from the wall side. Show sets the
 * target, and Update advances the shown number each frame until the half second has passed.
 */
using UnityEngine;
using MB;

public class MBHud : MonoBehaviour
{
    int m_EndNumber = 0;
    float m_startTime = 0;
    int m_BeginNumber = 0;
    int m_curNumber = 0;
    bool m_bOver;

    UILabel m_label = null;

    
    public MBHud()
    {
    }

    public int GetBeginNumber() { return m_BeginNumber; }
    public int GetEndNumber() { return m_EndNumber; }

    /// <summary>
    /// hitPos is in cell coordinates and is turned into a world position; any direction other than
    /// Left, Right or Up gets a Bottom pivot.
    /// </summary>
    public void InitPos(Vector3 hitPos, WALLDIR wallDir)
    {
        Vector3 vWorldPos = MBMap.CellToWorld(hitPos);

        if(wallDir == WALLDIR.Left)
        {
            m_label.pivot = UIWidget.Pivot.Left;
        }
        else if(wallDir == WALLDIR.Right)
        {
            m_label.pivot = UIWidget.Pivot.Right;
        }
        else if(wallDir == WALLDIR.Up)
        {
            m_label.pivot = UIWidget.Pivot.Top;
        }
        else
        {
            m_label.pivot = UIWidget.Pivot.Bottom;
        }
        transform.position = vWorldPos;
    }

    void Awake()
    {
        // Cached here because InitPos and Update use m_label without a null check.
        m_label = GetComponentInChildren<UILabel>();
    }

    public void Reset()
    {
        if(m_label)
        {
            m_label.text = string.Empty;
        }

        m_BeginNumber = 0;
        m_curNumber = 0;
        m_startTime = 0;
        // Setting m_bOver makes Update do nothing until Show is called again.
        m_bOver = true;
    }

    public void Show(int value, bool bStart)
    {
        Show(value, transform.position, bStart);
    }
    /// <summary>
    /// With bStart the count restarts from 0 and tween group 1 plays; otherwise m_startTime is
    /// kept, group 2 plays only after 0.5 s, and counting resumes from the number now shown.
    /// </summary>
    public void Show(int value, Vector3 position, bool bStart)
    {
        m_bOver = false;
        m_EndNumber = value;
        if(bStart)
        {
            m_startTime = Time.time;
            m_BeginNumber = 0;
            m_curNumber = 0;
            NGUITools.PlayGroupTween(this.gameObject, 1);
        }
        else if (Time.time - m_startTime > 0.5f)
        {
            NGUITools.PlayGroupTween(this.gameObject, 2);
        }
        m_BeginNumber = m_curNumber;
        transform.position = position;
    }
    void Update()
    {
        if(m_bOver)
        {
            return;
        }

        float durTime = 0.5f;
        float deltaTime = Time.time - m_startTime;
        if(deltaTime > durTime)
        {
            m_label.text = m_EndNumber.ToString();
            m_bOver = true;
        }
        else
        {
            // Example: begin 0, end 100, 0.25 s elapsed gives 0 + floor(100 × 0.25 / 0.5) = 50.
            m_curNumber = m_BeginNumber + Mathf.FloorToInt((m_EndNumber - m_BeginNumber) * deltaTime / durTime);
            m_label.text = m_curNumber.ToString();
        }
    }
}
