using UnityEngine;

//激活该脚本一定要激活子节点下的AudioSource
[AddComponentMenu("RPG Kit/Controls/AudioVolSet")]
public class AudioVolSet : MonoBehaviour 
{
    AudioSource s;
	// Use this for initialization
	public void Start () 
    {
        s = gameObject.GetComponentInChildren<AudioSource>();
	}
	
	/// <summary>
	/// Copies NGUI's sound volume every physics step so a settings change applies at once. The
	/// source is found once in Start, and inactive children are not searched.
	/// </summary>
	void FixedUpdate () 
    {
		if (s != null)
            s.volume = NGUITools.soundVolume;
	}
}
