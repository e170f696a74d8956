using System;
using UnityEngine;

// The first touch, or the left mouse button when mouse input is on, as one pointer. A release
// close to its press point is a tap; a second tap soon after the first is a double touch.
[Serializable]
public class MouseTouchControl
{
    const float TAP_DISTANCE = 10f;
    const float DOUBLE_TOUCH_TIME = 0.3f;

    bool mbUseMouse;
    Vector3 mvStartPos;
    Vector3 mvLastPos;
    int mnTaps;
    float mfLastTapTime;

    public MouseTouchControl(bool bUseMouse)
    {
        mbUseMouse = bUseMouse;
    }

    // pos is the screen position of the press.
    public bool Started(ref Vector3 pos)
    {
        if (!IsPhase(TouchPhase.Began, ref pos))
            return false;
        mvStartPos = pos;
        mvLastPos = pos;
        return true;
    }

    // pos is the screen position of the release; it also counts the taps.
    public bool Ended(ref Vector3 pos)
    {
        if (!IsPhase(TouchPhase.Ended, ref pos))
            return false;
        float fNow = Time.realtimeSinceStartup;
        if ((pos - mvStartPos).magnitude > TAP_DISTANCE)
            mnTaps = 0;
        else
            mnTaps = (mnTaps == 1 && fNow - mfLastTapTime < DOUBLE_TOUCH_TIME) ? 2 : 1;
        mfLastTapTime = fNow;
        return true;
    }

    // delta is the movement in pixels since the last call.
    public bool Moved(ref Vector3 delta)
    {
        Vector3 pos = Vector3.zero;
        if (!IsPhase(TouchPhase.Moved, ref pos))
            return false;
        delta = pos - mvLastPos;
        mvLastPos = pos;
        return delta != Vector3.zero;
    }

    public bool IsSingleTouch()
    {
        return mnTaps == 1;
    }

    public bool IsDoubleTouch()
    {
        return mnTaps == 2;
    }

    bool IsPhase(TouchPhase phase, ref Vector3 pos)
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            pos = touch.position;
            return touch.phase == phase || (phase == TouchPhase.Ended && touch.phase == TouchPhase.Canceled);
        }
        if (!mbUseMouse)
            return false;
        pos = Input.mousePosition;
        if (phase == TouchPhase.Began)
            return Input.GetMouseButtonDown(0);
        if (phase == TouchPhase.Ended)
            return Input.GetMouseButtonUp(0);
        return Input.GetMouseButton(0);
    }
}
