using UnityEngine;

public class LerpMovement : MonoBehaviour
{
	private float startTime;
	private Vector3 mvTarget = Vector3.zero;
	private Vector3 mvStart = Vector3.zero;
	private float journeyLength ;
	public float speed = 1;
	
	void Start () 
	{
		startTime = Time.time;
	}
	
	public void GoTo(Vector3 vTarget)
	{
		startTime = Time.time;
		mvTarget = vTarget;
		mvStart = transform.position;
		journeyLength = Vector3.Distance(mvStart, vTarget);
	}
	
	void Update ()
	{
		// Before GoTo there is no journey; moving then would pin the object to the origin, or
		// to NaN when no time has passed.
		if (journeyLength == 0)
			return;
		// Progress counts from GoTo, and Lerp clamps past 1, so the object holds at the target.
		// At speed 1 over 4 units it arrives 4 seconds after GoTo.
		float distCovered = (Time.time - startTime) * speed;		
		float fractionOfJourney = distCovered / journeyLength;
		transform.position = Vector3.Lerp (mvStart,mvTarget,fractionOfJourney);


	}
}
