/*
 * Turns NGUI input messages on its GameObject into a call of onEvent with the stored
 * functionParam. It fires only for the single Trigger chosen and only while the component is
 * enabled.
 */
using UnityEngine;

class UIHelper : MonoBehaviour
{
	public delegate void OnEvent(string functionParam);
	public delegate void OnEventEx(GameObject obj,string functionParam);

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnDoubleClick,
	}

	/// <summary>
	/// Function to call on the target.
	/// </summary>

	public OnEvent onEvent;

	/// <summary>
	/// Event function call param
	/// </summary>
	public string functionParam;

	/// <summary>
	/// Which input action sends the event.
	/// </summary>

	public Trigger trigger = Trigger.OnClick;

	void Start ()
	{
	}

	void OnPress (bool isPressed)
	{
		if (enabled)
		{		
			// One press handler serves two triggers: pressing down fires OnPress and letting go
			// fires OnRelease.
			if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))
			{
					Send();
			}
		}
	}

	void OnHover (bool isOver)
	{
		if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)))
		{
			Send();
		}
	}

	void OnClick ()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Send();
		}
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick)
		{
			Send ();
		}
	}

	void Send ()
	{
		// With no handler assigned, the input is ignored.
		if (onEvent != null)
		{
			onEvent(functionParam);
		}
	}
}
