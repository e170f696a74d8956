/*
 * Copies NGUITools.soundVolume onto the first AudioSource under this object on every physics step.
 */
using UnityEngine;

//激活该脚本一定要激活子节点下的AudioSource
[AddComponentMenu("RPG Kit/Controls/AudioVolSet")]
public class AudioVolSet : MonoBehaviour 
{
    AudioSource mSource;
	// Use this for initialization
	public void Start () 
    {
        // GetComponentInChildren skips inactive children, so the AudioSource must be active when
        // Start runs; otherwise mSource stays null and FixedUpdate does nothing.
        mSource = gameObject.GetComponentInChildren<AudioSource>();
	}
	
	void FixedUpdate () 
    {
		if (mSource != null)
            mSource.volume = NGUITools.soundVolume;
	}
}
