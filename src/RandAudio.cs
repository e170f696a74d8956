/*
 * On start, plays one of two clips picked at random, since Range excludes its upper bound. It uses
 * a child or its own AudioSource, adding a 2D one when none exists.
 */
using UnityEngine;

/// <summary>
/// 	脚本rand recource 中的音效 引擎bug播放不出来～～～
/// </summary>
[AddComponentMenu("RPG Kit/Controls/RandAudio")]
public class RandAudio : MonoBehaviour {
	private const int MAX_AUDIO = 2;
	public AudioClip[] vecAudio = new AudioClip[MAX_AUDIO];
	public void Start()
	{
		int nIndex = UnityEngine.Random.Range(0,MAX_AUDIO);
		AudioSource source = (AudioSource)gameObject.GetComponentInChildren(typeof(AudioSource));
		if(source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
			source.panLevel = 0;
		}
		
		if(source != null)
		    source.PlayOneShot(vecAudio[nIndex]);
	}
}
