/*
 * Runs a stored Lua script through LuaSystem when its chosen event fires. For "OnTimer" the script
 * runs once after the timer set by SetEventData runs out; for "OnDisable" or "OnDestroy" it runs
 * in that Unity callback.
 */
using UnityEngine;

public class EventLua : MonoBehaviour
{  
    public string eventtype = null; //当前生命周期进行注册脚本
    public string functionLua = null;
    CTimer mTimer = null;

	void Start () 
    {        
	}

    public void SetEventData (string strType, string strLua, float nSec)
    {
        // A timer is created only for "OnTimer". Any other type keeps the existing timer, but
        // Update checks eventtype, so that timer no longer fires.
        if (strType == "OnTimer")
        {
            mTimer = new CTimer();
            mTimer.StartUp(nSec);
        }
        eventtype = strType;
        functionLua = strLua; 
    }
	
	void Update () 
    {
        if (eventtype == "OnTimer" && mTimer != null && mTimer.IsActive())
        {
            if (mTimer.IsTimeOut())
            {
                LuaSystem.Instance().RunScript(functionLua);
                mTimer.Clear();
                // Removing only this component after firing makes the timer one-shot. OnDestroy
                // runs no script here because eventtype is "OnTimer".
                Destroy(this);
            }
        }
	}

    void OnDisable()
    {
        if (functionLua != null && eventtype == "OnDisable")
        {
            LuaSystem.Instance().RunScript(functionLua);            
        }
    }
    void OnDestroy()
    {                
        if (functionLua != null && eventtype == "OnDestroy")
        {         
            LuaSystem.Instance().RunScript(functionLua);
        }
    }




}
