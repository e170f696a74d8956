/*
 * Forwards Unity animation callbacks and 2D trigger entries to delegates that other code assigns.
 * Each forwarder does nothing while its delegate is unassigned.
 */
using UnityEngine;

public class AniEvent : MonoBehaviour
{
    public delegate void OnAnimationComplete();
    public delegate void OnAnimationKeyFrame(string param);
	public delegate void OnTriggerEnter2DEx(Collider2D collider);

    public OnAnimationComplete complete;
    public OnAnimationKeyFrame keyEvent;
	public OnTriggerEnter2DEx triggerEvent;

	public float radius;

    public void OnComplete()
    {
        if (complete != null)
        {
            complete();
        }
    }

    public void OnKeyFrame(string param)
    {
        if (keyEvent != null)
        {
            keyEvent(param);
        }
    }

	/// <summary>
	/// Unity calls this by its message name when a trigger is entered, and the collider is passed
	/// on as it is.
	/// </summary>
	public void OnTriggerEnter2D(Collider2D collider)
	{
		if (triggerEvent != null)
		{
			triggerEvent (collider);
		}
	}
}
