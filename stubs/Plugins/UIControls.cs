// Stand-in for NGUI's buttons, button helpers, toggles, progress bars, sliders, scroll bars, inputs and popup lists,
// with the project's UIToggle.functionLua/functionCSharp and UIProgressBar.PlayAnimateBg.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;
    Color mDefaultColor;
    bool mInitDone;

    protected void TweenTo(int state)
    {
        if (!mInitDone)
        {
            mInitDone = true;
            if (tweenTarget == null)
            {
                tweenTarget = gameObject;
            }
            UIWidget w = tweenTarget.GetComponentInChildren<UIWidget>();
            mDefaultColor = w != null ? w.color : Color.white;
        }
        TweenColor.Begin(tweenTarget, duration, state == 1 ? pressed : state == 2 ? disabledColor : mDefaultColor);
    }

    /// <summary>
    /// Only presses are handled here, so the hover color is never shown, while NGUI's UIButtonColor
    /// also reacts to hover, selection and drag-over.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            TweenTo(isPressed ? 1 : 0);
        }
    }
}

public class UIButton : UIButtonColor
{
    public bool isEnabled
    {
        // With no collider the button counts as enabled here whenever the component is, while
        // NGUI's UIButton reports false unless an enabled collider is present; the setter here
        // also tweens on every call, not just on a change.
        get
        {
            Collider col = GetComponent<Collider>();
            return enabled && (col == null || col.enabled);
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
            }
            else
            {
                enabled = value;
            }
            TweenTo(value ? 0 : 2);
        }
    }
}

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    /// <summary>
    /// Only the pressed and normal sprites are used here; hoverSprite and disabledSprite are never
    /// shown, while NGUI's UIImageButton shows them on hover and when the button is disabled.
    /// </summary>
    void OnPress(bool isPressed)
    {
        if (target == null)
        {
            target = GetComponentInChildren<UISprite>();
        }
        if (enabled && target != null)
        {
            target.spriteName = isPressed ? pressedSprite : normalSprite;
        }
    }
}

public class UIButtonOffset : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = Vector3.zero;
    public Vector3 pressed = new Vector3(2f, -2f);
    public float duration = 0.2f;
    Vector3 mPos;
    bool mStarted;

    void OnPress(bool isPressed)
    {
        if (!enabled)
        {
            return;
        }
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null)
            {
                tweenTarget = transform;
            }
            mPos = tweenTarget.localPosition;
        }
        // A release always returns to the start position here and hover never moves it; NGUI goes
        // to the hover offset while the pointer is still over the button.
        TweenPosition.Begin(tweenTarget.gameObject, duration, isPressed ? mPos + pressed : mPos);
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;
    Vector3 mScale;
    bool mStarted;

    void OnPress(bool isPressed)
    {
        if (!enabled)
        {
            return;
        }
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null)
            {
                tweenTarget = transform;
            }
            mScale = tweenTarget.localScale;
        }
        Vector3 s = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
        TweenScale.Begin(tweenTarget.gameObject, duration, s);
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren;

    void OnHover(bool isOver)
    {
        if (isOver ? trigger == Trigger.OnMouseOver : trigger == Trigger.OnMouseOut) Send();
    }

    void OnPress(bool isPressed)
    {
        if (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease) Send();
    }

    void OnClick()
    {
        if (trigger == Trigger.OnClick) Send();
    }

    void OnDoubleClick()
    {
        if (trigger == Trigger.OnDoubleClick) Send();
    }

    void Send()
    {
        if (!enabled || string.IsNullOrEmpty(functionName))
        {
            return;
        }
        if (target == null)
        {
            target = gameObject;
        }
        if (!includeChildren)
        {
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            return;
        }
        foreach (Transform t in target.GetComponentsInChildren<Transform>())
        {
            t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIPlaySound : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, Custom }

    public AudioClip audioClip;
    public Trigger trigger = Trigger.OnClick;
    public float volume = 1f;
    public float pitch = 1f;

    void OnHover(bool isOver)
    {
        if (isOver ? trigger == Trigger.OnMouseOver : trigger == Trigger.OnMouseOut) Play();
    }

    void OnPress(bool isPressed)
    {
        if (isPressed ? trigger == Trigger.OnPress : trigger == Trigger.OnRelease) Play();
    }

    void OnClick()
    {
        if (trigger == Trigger.OnClick) Play();
    }

    void Play()
    {
        if (enabled)
        {
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
    }
}

// The trigger, direction and conditions are the enums of namespace AnimationOrTween, which the game's own code
// defines; they are held here as System.Enum and read by their numbers (null means NGUI's default).
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public Enum trigger;
    public Enum playDirection;
    public Enum ifDisabledOnPlay;
    public Enum disableWhenFinished;
    public bool resetOnPlay;
    public bool includeChildren;

    static int Num(Enum e, int defaultValue)
    {
        return e == null ? defaultValue : Convert.ToInt32(e);
    }

    void OnClick()
    {
        if (Num(trigger, 0) == 0) Play(true);
    }

    void OnDoubleClick()
    {
        if (Num(trigger, 0) == 10) Play(true);
    }

    void OnHover(bool isOver)
    {
        int t = Num(trigger, 0);
        if (t == 1 || (t == 3 && isOver) || (t == 4 && !isOver)) Play(isOver);
    }

    void OnPress(bool isPressed)
    {
        int t = Num(trigger, 0);
        if (t == 2 || (t == 5 && isPressed) || (t == 6 && !isPressed)) Play(isPressed);
    }

    void OnActivate(bool isActive)
    {
        int t = Num(trigger, 0);
        if (t == 7 || (t == 8 && isActive) || (t == 9 && !isActive)) Play(isActive);
    }

    public void Play(bool forward)
    {
        if (!enabled)
        {
            return;
        }
        GameObject go = tweenTarget == null ? gameObject : tweenTarget;
        if (!go.activeInHierarchy)
        {
            if (Num(ifDisabledOnPlay, 0) != 1)
            {
                return;
            }
            NGUITools.SetActive(go, true);
        }
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
        int dir = Num(playDirection, 1);
        if (dir == -1)
        {
            forward = !forward;
        }
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup)
            {
                continue;
            }
            tw.onFinishedOnce += OnFinished;
            if (dir == 0)
            {
                tw.Toggle();
                continue;
            }
            if (resetOnPlay)
            {
                tw.Play(forward);
                tw.ResetToBeginning();
            }
            tw.Play(forward);
        }
    }

    /// <summary>
    /// Each tween disables its own object as it ends in the matching direction (1 after forward, -1
    /// after reverse); NGUI waits for the last tween of the group to finish and then disables the
    /// target.
    /// </summary>
    void OnFinished(UITweener tw)
    {
        int disable = Num(disableWhenFinished, 0);
        if (disable != 0 && (disable == 1) == tw.forward)
        {
            NGUITools.SetActive(tw.gameObject, false);
        }
    }
}

public class UIToggle : MonoBehaviour
{
    static List<UIToggle> list = new List<UIToggle>();
    static UIToggle current;
    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool instantTween;
    public bool optionCanBeNone;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public string functionLua;
    public string functionCSharp;
    bool mIsActive = true;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted)
            {
                startsActive = value;
            }
            else if (group == 0 || value || optionCanBeNone)
            {
                Set(value);
            }
        }
    }

    void OnEnable()
    {
        list.Add(this);
    }

    void OnDisable()
    {
        list.Remove(this);
    }

    void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        bool instant = instantTween;
        instantTween = true;
        Set(startsActive);
        instantTween = instant;
    }

    void OnClick()
    {
        if (enabled)
        {
            value = !value;
        }
    }

    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null)
            {
                activeSprite.alpha = state ? 1f : 0f;
            }
            return;
        }
        if (mIsActive == state)
        {
            return;
        }
        if (group != 0 && state)
        {
            foreach (UIToggle t in list.ToArray())
            {
                if (t != this && t.group == group)
                {
                    t.Set(false);
                }
            }
        }
        mIsActive = state;
        if (activeSprite != null)
        {
            if (instantTween || !gameObject.activeInHierarchy)
            {
                activeSprite.alpha = state ? 1f : 0f;
            }
            else
            {
                TweenAlpha.Begin(activeSprite.gameObject, 0.15f, state ? 1f : 0f);
            }
        }
        if (current == null)
        {
            current = this;
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            {
                eventReceiver.SendMessage(functionName, mIsActive, SendMessageOptions.DontRequireReceiver);
            }
            NGUITools.CallGame("NGUIMessage", "RunLua", functionLua);
            NGUITools.CallGame("NGUIMessage", "RunCsharp", functionCSharp);
            current = null;
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public Transform thumb;
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public FillDirection fillDirection = FillDirection.LeftToRight;
    public int numberOfSteps;
    float mValue = 1f;
    float mAniFrom;
    float mAniTo;
    float mAniTime = -1f;

    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (before != this.value)
            {
                ForceUpdate();
            }
        }
    }

    public float alpha
    {
        get { return foregroundWidget != null ? foregroundWidget.alpha : backgroundWidget != null ? backgroundWidget.alpha : 1f; }
        set
        {
            if (foregroundWidget != null) foregroundWidget.alpha = value;
            if (backgroundWidget != null) backgroundWidget.alpha = value;
        }
    }

    protected virtual Vector2 range
    {
        get { return new Vector2(0f, value); }
    }

    protected virtual void Start()
    {
        ForceUpdate();
    }

    public void ForceUpdate()
    {
        bool horizontal = fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft;
        bool inverted = fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom;
        Vector2 r = range;
        if (inverted)
        {
            r = new Vector2(1f - r.y, 1f - r.x);
        }
        UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
        // The filled sprite's fillDirection is left as set, and any other foreground is never
        // turned off, while NGUI sets the fill direction to match and disables such a foreground
        // when the value is not above 0.001.
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
        {
            sprite.fillAmount = r.y - r.x;
            sprite.invert = inverted;
        }
        else if (foregroundWidget != null)
        {
            foregroundWidget.drawRegion = horizontal ? new Vector4(r.x, 0f, r.y, 1f) : new Vector4(0f, r.x, 1f, r.y);
        }
        UIWidget w = backgroundWidget != null ? backgroundWidget : foregroundWidget;
        if (thumb != null && w != null)
        {
            Vector3[] c = w.worldCorners;
            float f = inverted ? r.x : r.y;
            thumb.position = horizontal ? Vector3.Lerp((c[0] + c[1]) * 0.5f, (c[2] + c[3]) * 0.5f, f) : Vector3.Lerp((c[0] + c[3]) * 0.5f, (c[1] + c[2]) * 0.5f, f);
        }
    }

    // The project's trailing bar: the value slides to the given one over half a second.
    public void PlayAnimateBg(float to)
    {
        mAniFrom = value;
        mAniTo = to;
        mAniTime = 0f;
    }

    protected virtual void Update()
    {
        if (mAniTime < 0f)
        {
            return;
        }
        mAniTime += RealTime.deltaTime;
        value = Mathf.Lerp(mAniFrom, mAniTo, mAniTime / 0.5f);
        if (mAniTime >= 0.5f)
        {
            mAniTime = -1f;
        }
    }
}

/// <summary>
/// Empty here; NGUI's UISlider also sets the value from presses, drags and keys on the bar.
/// </summary>
public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
    public float barSize = 1f;

    protected override Vector2 range
    {
        get
        {
            float size = Mathf.Clamp01(barSize);
            float lo = value * (1f - size);
            return new Vector2(lo, lo + size);
        }
    }
}

/// <summary>
/// Fields only: no text is taken in or shown, while NGUI's UIInput edits its label from keyboard
/// input.
/// </summary>
public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

    public UILabel label;
    public GameObject selectOnTab;
    public InputType inputType;
    public Validation validation;
    public int characterLimit;
    public string savedAs;
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
}

/// <summary>
/// Fields only: no list ever opens, while NGUI's UIPopupList shows its items when clicked and keeps
/// the chosen one.
/// </summary>
public class UIPopupList : MonoBehaviour
{
    public enum Position { Auto, Above, Below }

    public UIAtlas atlas;
    public UIFont bitmapFont;
    public int fontSize = 16;
    public string backgroundSprite;
    public string highlightSprite;
    public Position position;
    public List<string> items = new List<string>();
    public Vector2 padding = new Vector2(4f, 4f);
    public Color textColor = Color.white;
    public Color backgroundColor = Color.white;
    public Color highlightColor = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public bool isAnimated = true;
    public bool isLocalized;
}
