using UnityEngine;

/// <summary>
/// This script, when attached to a UI element, will send event messages to the specified object.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Message")]
public class UIMessage : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
        OnDrag,
    }

    //检查打开关闭静态界面、或其他NGUI事件
    /// <summary>
    /// Object that will receive the OnClick messages.
    /// </summary>

    public GameObject target;

    /// <summary>
    /// Name of the function to invoke on the target object.
    /// </summary>

    public string functionName;

    //增设发送Lua事件
    public string functionLua;

    //增设发送Lua长按事件
    public string functionLuaLongPress;


    //增设发送CSharp事件
    public string functionCSharp;

    /// <summary>
    /// Which type of event will trigger the action.
    /// </summary>

    public Trigger trigger = Trigger.OnClick;

    /// <summary>
    /// Whether the children of this GameObject can also trigger this event.
    /// </summary>

    public bool includeChildren = false;

    /// <summary>
    /// Both flags are passed straight to NGUIMessage.Send.
    /// </summary>
    public bool targetUseMsgmethod = false;

    public bool UseMethodInFirst = false;

    bool mStarted = false;
    bool mHighlighted = false;

    /// <summary>
    /// Register this instance of the callback.
    /// </summary>

    void Start() { mStarted = true; }

    /// <summary>
    /// Check to see if the message should be registered.
    /// </summary>

    void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

    /// <summary>
    /// Message sent by the control scheme when the 'hover' state changes.
    /// </summary>

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if (isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut)
                Send();
            mHighlighted = isOver;
        }
    }

    /// <summary>
    /// Message sent by the control scheme when the 'press' state changes.
    /// </summary>

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease)
                Send();
        }
    }

    /// <summary>
    /// Message sent by the control scheme when a click occurs.
    /// </summary>

    void OnClick()
    {
        if (enabled)
        {
            // During a long press, a click sends whatever the trigger is set to.
            if (trigger == Trigger.OnClick || GameProcedure.Instance().s_bIsLongPress)
                Send();
        }
    }

    /// <summary>
    /// Message sent by the control scheme when a double-click occurs.
    /// </summary>

    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick)
            Send();
    }

    /// <summary>
    /// Message sent by the control scheme when a drag occurs.
    /// </summary>

    void OnDrag()
    {
        if (enabled && trigger == Trigger.OnDrag)
            Send();
    }

    /// <summary>
    /// Last UIMessage that received OnTouch.
    /// </summary>

    static public GameObject LastObject { get; private set; }

    /// <summary>
    /// Actually send the notification.
    /// </summary>

    public void Send()
    {
        LastObject = gameObject;
        // A long press sends the long-press Lua handler instead of the normal one; the C# and
        // plain function names are the same in both cases.
        if (GameProcedure.Instance().s_bIsLongPress)
        {
            NGUIMessage.Send(gameObject, target, functionCSharp, functionLuaLongPress, functionName, includeChildren, targetUseMsgmethod, UseMethodInFirst);
        }
        else
        {
            NGUIMessage.Send(gameObject, target, functionCSharp, functionLua, functionName, includeChildren, targetUseMsgmethod, UseMethodInFirst);
        }
    }

    private void Hide(Transform objIn)
    {
        NGUITools.SetActive(objIn.gameObject, false);
    }

    private void Show(Transform objIn)
    {
        NGUITools.SetActive(objIn.gameObject, true);
    }
}
