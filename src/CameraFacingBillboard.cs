/*
 * Each frame, turns the object so its forward axis points opposite the main camera's and its up
 * axis matches the camera's.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{	
		void Update()
		{
		
			transform.LookAt(transform.position +
			Camera.main.transform.rotation * Vector3.back,
			Camera.main.transform.rotation * Vector3.up);
		}
}
