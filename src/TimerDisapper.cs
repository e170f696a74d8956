/*
 * Hides its object, or destroys it when bIsDestroy is set, once more than m_fTimeDisapper seconds
 * pass after enabling or Reset. It uses real time, so changes to timeScale do not delay it.
 */
using UnityEngine;

/// <summary>
/// 显示一段时间后消失
/// </summary>
[AddComponentMenu("RPG Kit/Controls/Timer Disapper")]
public class TimerDisapper : MonoBehaviour {
	private bool m_bIsDestroy = false;
	public bool bIsDestroy{
		get{return m_bIsDestroy;}
		set{m_bIsDestroy = value;}
	}
	public float m_fTimeDisapper = 5.0f;
	private float m_fStartTime;
	
	public void OnEnable () {
        m_fStartTime = Time.realtimeSinceStartup;
	}
	public void OnDisable () {
		
	}
	
	public void Update () {
        if(Time.realtimeSinceStartup - m_fStartTime > m_fTimeDisapper)
        {
	    	if(m_bIsDestroy){
    			DestroyObject(gameObject);
    		}else{
    			gameObject.SetActive(false);
    		}
        }
	}
	
	public void SetDisapperTime(float fTime)
	{
		m_fTimeDisapper = fTime;
	}
	
	public void Reset()
	{
		m_fStartTime = Time.realtimeSinceStartup;
	}
}
