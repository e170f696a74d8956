/*
 * Keeps a lazily created list of tips windows that close when a touch lands outside them.
 * ProcessTouch passes the last touched object to CloseIfNotHit for each registered window. In the
 * game state, CloseIfNotHit hides an active window unless the touched object is the window or one
 * of its children. HitTest separately checks a point against an object's BoxCollider, scaled by
 * the UI pixel adjustment, for centre and top-left pivots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITipsScript
{
    static UITipsScript s_Instance = null;

    List<string> mAllTipsWnd = new List<string>();
    /// <summary>
    /// Zero means the scale is not yet known, and HitTest fills it in on first use.
    /// </summary>
    float mfPixelSizeAdjustment = 0.0f;

    private UITipsScript()
    {
        // The constructor reads the UI, so the first Instance() call needs the tips window to be
        // findable for the scale to be set here.
        Init();
    }
    public static UITipsScript Instance()
    {
        if(s_Instance==null)
        {
            s_Instance = new UITipsScript();
        }

        return s_Instance;
    }

    public void Init()
    {
        mfPixelSizeAdjustment = MyGui.GetPixelSizeAdjustment(MyGui.GetCtrlEx(GUIStringDefine.GUI_TIPS));

        AddWnd(GUIStringDefine.GUI_TIPS);
        AddWnd("window_easytips");
    }

    void AddWnd(string strWnd)
    {
        // Keeps each window name once, so Remove's single removal fully unregisters it.
        if(mAllTipsWnd.Contains(strWnd))
        {
            return;
        }

        mAllTipsWnd.Add(strWnd);
    }

    public static void Add(string strWnd)
    {
        Instance().AddWnd(strWnd);
    }

    public static void Remove(string strWnd)
    {
        if(Instance().mAllTipsWnd.Contains(strWnd))
        {
            Instance().mAllTipsWnd.Remove(strWnd);
        }
    }

    public static void ProcessTouch(GameObject objLast)
    {
        if(objLast == null)
        {
            return;
        }

        List<string> list = Instance().mAllTipsWnd;

        for(int i=0; i<list.Count; i++)
        {
            CloseIfNotHit(list[i], objLast);
        }
    }

    static void CloseIfNotHit(string wndName, GameObject objLast)
    {
        // Touches that come before the game procedure exists, or outside the game state, close
        // nothing.
        if(!GameProcedure.Instance())
        {
            return;
        }

        if (!GameProcedure.Instance().IsInGameState())
        {
            return;
        }
        
        GameObject objWnd = MyGui.GetCtrlEx(wndName);

        if(!objWnd)
        {
            return;
        }

        if(!objWnd.activeInHierarchy)
        {
            return;
        }

        if(objLast == objWnd)
        {
            return;
        }

        // A touch on any descendant of the window counts as a touch inside it.
        if(NGUITools.IsChild(objWnd.transform, objLast.transform))
        {
            return;
        }

        NGUITools.SetActive(objWnd, false);
    }

    public static bool HitTest(Vector3 pos, GameObject gameObject, UIWidget.Pivot eType)
    {
        if(!gameObject)
        {
            return false;
        }

        if(!gameObject.activeSelf)
        {
            return false;
        }

        // Taken from this object's UI root when the tips window was not there at Init.
        if (Instance().mfPixelSizeAdjustment == 0)
        {
            Instance().mfPixelSizeAdjustment = MyGui.GetPixelSizeAdjustment(gameObject);
        }
        Vector3 v3Pos = gameObject.transform.localPosition;
        // Position and collider size are both divided by the scale; for example, with an
        // adjustment of 2, a 100-wide collider covers 50 units.
        v3Pos /= Instance().mfPixelSizeAdjustment;

        BoxCollider bc = gameObject.GetComponent<BoxCollider>();

        if(!bc)
        {
            return false;
        }

        Vector3 v3Size = bc.size/Instance().mfPixelSizeAdjustment;

        if(eType == UIWidget.Pivot.Center)
        {
            // For a centred box at x 0 with width 50, x values from -25 to 25 pass, and points on
            // the edge count as hits.
            if(pos.x < v3Pos.x-v3Size.x/2 || pos.x > v3Pos.x + v3Size.x/2
            || pos.y < v3Pos.y - v3Size.y/2 || pos.y > v3Pos.y + v3Size.y/2)
            {
                return false;
            }
        }
        else if(eType == UIWidget.Pivot.TopLeft)
        {
            // With a top-left pivot, the box extends right and down from its position, so y must
            // lie between v3Pos.y - height and v3Pos.y.
            if(pos.x < v3Pos.x || pos.x > v3Pos.x + v3Size.x
            || pos.y > v3Pos.y || pos.y < v3Pos.y - v3Size.y)
            {
                return false;
            }
        }
        
        // Pivots other than centre and top-left skip the bounds test and always count as a hit.
        return true;
    }
}
