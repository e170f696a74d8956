/*
 * Hosts one UniLua state for the game and exposes C# entry points into its scripts. Awake creates
 * the state once, runs the framework script, and caches its awake, start and fixed_update
 * functions as registry references, which CallMethod later invokes; Start and CallFixedUpdate
 * reuse them, the latter only after OnLoadFinish has set the enter-game flag. The CallFunction
 * family instead looks up a global by name on every call, pushes the arguments in order, and runs
 * it protected. On failure each call path logs the error, reports it to ErrorHandle and pops what
 * it left, so the stack stays balanced between calls.
 */
using System;
using UnityEngine;
using UniLua;
using BattleDll;
using System.Collections.Generic;

/// <summary>
/// Thin static pass-throughs to Unity's Debug log levels.
/// </summary>
internal class LuaDebugLog
{
    public static void Log(string msg)
    {
        Debug.Log(msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }

    public static void LogWarning(string msg)
    {
        Debug.LogWarning(msg);
    }    
}

/// <summary>
/// Pairs a path with its TextAsset; isLoad starts false and only the constructor sets it.
/// </summary>
public class TextAssetLoad
{
    public TextAssetLoad(string _path, TextAsset _asset)
    {
        path = _path;
        asset = _asset;
        isLoad = false;
    }
    public string path { get; private set; }
    public TextAsset asset { get; private set; }
    public bool isLoad { get; private set; }
}

public class LuaSystem : MonoBehaviour
{
    private LuaSystem()
    {

    }    
    /// <summary>
    /// Returns the component registered by the most recent Awake, or null before any Awake has run.
    /// </summary>
    public static LuaSystem Instance()
    {
        return s_Instance;
    }

    /// <summary>
    /// Lua is created only while the field is null, so a second Awake on the same component reuses
    /// the state and just calls the cached awake function again.
    /// </summary>
    public void Awake()
    {
        s_Instance = this;

        if (Lua == null)
        {
            Lua = LuaAPI.NewState();
            Lua.L_OpenLibs();
           
            // L_DoFile runs the framework file and leaves its return value on the stack; a load or
            // run error leaves the message at -1, which is thrown as-is.
            ThreadStatus status = Lua.L_DoFile(LuaScriptFile);
            if (status != ThreadStatus.LUA_OK)
            {
                throw new Exception(Lua.ToString(-1));
            }
            if (Lua.IsTable(-1) == false)
            {
                throw new Exception("framework main's return value is not a table");
            }
                       
            //  加载缓存方法
            AwakeRef = StoreTableMethod("awake");
            StartRef = StoreTableMethod("start");
            FixedUpdateRef = StoreTableMethod("fixed_update");

            // 将main.lua生成的targettable弹出栈顶
            Lua.Pop(1);
        }

        // Runs on every Awake, including the first, after the references exist.
        CallMethod(AwakeRef);
    }

    void Start()
    {       
        CallMethod(StartRef);
    }

    /// <summary>
    /// Called from outside rather than by Unity; it forwards to Lua's fixed_update only once
    /// m_bEnterGame is true.
    /// </summary>
    public void CallFixedUpdate()
    {
        if (m_bEnterGame)
        {
             CallMethod(FixedUpdateRef);
        }        
    }

    /// <summary>
    /// Runs the global OnQuit through RunScript, so a missing or failing function is logged and
    /// reported, not thrown.
    /// </summary>
    public void OnQuit()
    {
        if (Lua != null)
        {
            RunScript("OnQuit()");
        }
    }
  
    /// <summary>
    /// Expects the framework table at -1: GetField pushes table[name] above it, and L_Ref pops that
    /// value into the registry and returns an integer key for CallMethod, leaving the table in
    /// place for the next lookup.
    /// </summary>
    private int StoreTableMethod(string name)
    {
        // 栈顶是targettable
        Lua.GetField(-1, name);
        if (!Lua.IsFunction(-1))
        {
            throw new Exception(string.Format("StoreTableMethod {0} not found!", name));
        }

        // store local method
        return Lua.L_Ref(LuaDef.LUA_REGISTRYINDEX);
    }

    /// <summary>
    /// Same as StoreTableMethod but reads a global; the returned key can be passed to CallMethod or
    /// CallMethod_IIS_RetI.
    /// </summary>
    public int StoreMethod(string name)
    {
        Lua.GetGlobal(name);
        if (!Lua.IsFunction(-1))
        {
            throw new Exception(string.Format("method {0} not found!", name));
        }

        // store local method
        return Lua.L_Ref(LuaDef.LUA_REGISTRYINDEX);
    }

    /// <summary>
    /// bLogin true calls InitLogic(true) and leaves fixed_update off; false calls InitLogic(false)
    /// and turns it on.
    /// </summary>
    public void OnLoadFinish(bool bLogin)
    {
        LuaSystem.Instance().CallFunction_B("InitLogic", bLogin);
        m_bEnterGame = !bLogin;        
    }
  
    /// <summary>
    /// RawGetI pushes the function stored under funcRef; PCall with no arguments and no results
    /// pops it, and on error the message is logged, reported and popped.
    /// </summary>
    public void CallMethod(int funcRef)
    {
        Lua.RawGetI(LuaDef.LUA_REGISTRYINDEX, funcRef);
        ThreadStatus status = Lua.PCall(0, 0, 0);
        if (status != ThreadStatus.LUA_OK)
        {
            Debug.LogError(Lua.ToString(-1));
            ErrorHandle.Instance().HandleException(Lua.ToString(-1));
            Lua.Pop(1);
        }
    }

    /// <summary>
    /// Arguments arrive in Lua in push order, so param1 is the first parameter. One result is
    /// requested and converted with ToInteger; on error 0 is returned, which callers cannot tell
    /// apart from a script that returned 0.
    /// </summary>
    public int CallMethod_IIS_RetI(int funcRef, int param1, int param2, string param3)
    {
        Lua.RawGetI(LuaDef.LUA_REGISTRYINDEX, funcRef);
        Lua.PushNumber(param1);
        Lua.PushNumber(param2);
        Lua.PushString(param3);
        ThreadStatus status = Lua.PCall(3, 1, 0);
        if (status != ThreadStatus.LUA_OK)
        {
            Debug.LogError(Lua.ToString(-1));
            ErrorHandle.Instance().HandleException(Lua.ToString(-1));
            Lua.Pop(1);
            return 0;
        }
        int ret = Lua.ToInteger(-1);
        Lua.Pop(1);
        return ret;
    }

    /// <summary>
    /// Pushes the global whose name matches this component's object name and leaves it on the stack
    /// for the caller.
    /// </summary>
    public void GetGlobal()
    {
        Lua.GetGlobal(name);
    }

    /// <summary>
    /// Null or empty input is ignored. L_DoString loads and runs in one step; the report carries
    /// the script text, while the Lua message left at -1 is only popped.
    /// </summary>
    public void DoString(string script)
    {
        if (string.IsNullOrEmpty(script))
        {
            return;
        }

        ThreadStatus status = Lua.L_DoString(script);
        if (status != ThreadStatus.LUA_OK)
        {
            string errorMsg = string.Format("DoString {0} failed!", script);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }  
    }

    /// <summary>
    /// Splits loading from running so a syntax error and a runtime error are reported differently:
    /// the first by script text, the second by the Lua message.
    /// </summary>
    public void RunScript(string script)
    {
        if (string.IsNullOrEmpty(script))
        {
            return;
        }

        // load
        ThreadStatus status = Lua.L_LoadString(script);
        if (status != ThreadStatus.LUA_OK)
        {
            string errorMsg = string.Format("RunScript {0} failed!", script);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // exec
        try
        {
            // A managed exception thrown out of PCall is caught here and reported with the script
            // text instead of escaping.
            status = Lua.PCall(0, 0, 0);
        }
        catch
        {
            string errorMsg = string.Format("RunScript {0} failed!", script);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
        }

        if (status != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
        }
    }

    /// <summary>
    /// Looks up the global on each call, so a function redefined by scripts is picked up without
    /// re-registering. A non-function value, including nil, is popped before returning.
    /// </summary>
    public void CallFunction(string name)
    {
        // 存栈
        Lua.GetGlobal(name);
        
        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // 调用
        ThreadStatus st = Lua.PCall(0, 0, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
        }
    }

    /// <summary>
    /// Same as CallFunction with one boolean argument; the error report joins name and Lua message
    /// with no separator, so the message follows the function name directly.
    /// </summary>
    public void CallFunction_B(string name, bool b)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_B {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // 设置参数
        Lua.PushBoolean(b);

        // 调用
        ThreadStatus st = Lua.PCall(1, 0, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = name + Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
        }
    }

    /// <summary>
    /// Same pattern with one integer pushed as a Lua number.
    /// </summary>
    public void CallFunction_I(string name, int nValue)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_I {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // 设置参数
        Lua.PushNumber(nValue);

        // 调用
        ThreadStatus st = Lua.PCall(1, 0, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = name + Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
        }
    }

    /// <summary>
    /// Three integers become the function's first three parameters in order.
    /// </summary>
    public void CallFunction_III(string name, int nValue1, int nValue2, int nValue3)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_II {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // 设置参数
        Lua.PushNumber(nValue1);
        Lua.PushNumber(nValue2);
        Lua.PushNumber(nValue3);

        // 调用
        ThreadStatus st = Lua.PCall(3, 0, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = name + Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
        }
    }

    /// <summary>
    /// Four-integer version of the same pattern.
    /// </summary>
    public void CallFunction_IIII(string name, int nValue1, int nValue2, int nValue3, int nValue4)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_IIII {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // 设置参数
        Lua.PushNumber(nValue1);
        Lua.PushNumber(nValue2);
        Lua.PushNumber(nValue3);
        Lua.PushNumber(nValue4);

        // 调用
        ThreadStatus st = Lua.PCall(4, 0, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = name + Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
        }
    }  

    /// <summary>
    /// The float becomes a Lua number, so 0.5f arrives as 0.5. On call failure there is no early
    /// return: the shared ToInteger and Pop(1) below consume the error message left at -1, keeping
    /// the stack balanced.
    /// </summary>
    public int CallFunction_F_RetI(string name, float fParam)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_F_RetI {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }

        Lua.PushNumber(fParam);

        ThreadStatus st = Lua.PCall(1, 1, 0);       
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
        }  

        int ret = Lua.ToInteger(-1);
        Lua.Pop(1);

        return ret;
    }

    /// <summary>
    /// Same shape as CallFunction_F_RetI with a string argument; a failed call also falls through
    /// to the shared ToInteger and Pop.
    /// </summary>
    public int CallFunction_S_RetI(string name, string param)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_S_RetI {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }

        Lua.PushString(param);

        ThreadStatus st = Lua.PCall(1, 1, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
        }

        int ret = Lua.ToInteger(-1);
        Lua.Pop(1);  
            
        return ret;
    }

    /// <summary>
    /// Unlike the float and string variants, a failed call pops the message and returns 0 at once,
    /// so 0 is both the error value and a possible real result.
    /// </summary>
    public int CallFunction_II_RetI(string name, int nSize, int nType)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_II_RetI {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }

        Lua.PushNumber(nSize);
        Lua.PushNumber(nType);
        ThreadStatus st = Lua.PCall(2, 1, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }
        int ret = Lua.ToInteger(-1);
        Lua.Pop(1);

        return ret;
    }

    /// <summary>
    /// Two numbers then a string; mirrors CallMethod_IIS_RetI but finds the function by global name
    /// instead of a registry key.
    /// </summary>
    public int CallFunction_IIS_RetI(string name, int nSize, int nType, string data)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_IIS_RetI {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }

        // 设置参数
        Lua.PushNumber(nSize);
        Lua.PushNumber(nType);
        Lua.PushString(data);

        // 调用
        ThreadStatus st = Lua.PCall(3, 1, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }
        int ret = Lua.ToInteger(-1);
        Lua.Pop(1);

        return ret;
    }

    /// <summary>
    /// Three-integer form returning ToInteger of the single result, or 0 on a missing function or
    /// failed call.
    /// </summary>
    public int CallFunction_III_RetI(string name, int nSize, int nType, int nData)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_II_RetI {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }

        // 设置参数
        Lua.PushNumber(nSize);
        Lua.PushNumber(nType);
        Lua.PushNumber(nData);

        // 调用
        ThreadStatus st = Lua.PCall(3, 1, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }
        int ret = Lua.ToInteger(-1);
        Lua.Pop(1);

        return ret;
    }

    /// <summary>
    /// Four-integer form with the same 0-on-failure rule.
    /// </summary>
    public int CallFunction_IIII_RetI(string name, int nSize, int nType, int nData, int nData1)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_IIII_RetI {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }

        // 设置参数
        Lua.PushNumber(nSize);
        Lua.PushNumber(nType);
        Lua.PushNumber(nData);
        Lua.PushNumber(nData1);

        // 调用
        ThreadStatus st = Lua.PCall(4, 1, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return 0;
        }
        int ret = Lua.ToInteger(-1);
        Lua.Pop(1);

        return ret;
    }

    /// <summary>
    /// Pushes the string first, then three numbers, and discards any return values.
    /// </summary>
    public void CallFunction_SIII(string name, string param1, int param2, int param3, int param4)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_SIII {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // 设置参数
        Lua.PushString(param1);
        Lua.PushNumber(param2);
        Lua.PushNumber(param3);
        Lua.PushNumber(param4);

        // 调用
        ThreadStatus st = Lua.PCall(4, 0, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }
    }

    /// <summary>
    /// Three-argument form of CallFunction_SIII.
    /// </summary>
    public void CallFunction_SII(string name, string param1, int param2, int param3)
    {
        // 存栈
        Lua.GetGlobal(name);

        if (!Lua.IsFunction(-1))
        {
            string errorMsg = string.Format("CallFunction_SII {0} not found!", name);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }

        // 设置参数
        Lua.PushString(param1);
        Lua.PushNumber(param2);
        Lua.PushNumber(param3);

        // 调用
        ThreadStatus st = Lua.PCall(3, 0, 0);
        if (st != ThreadStatus.LUA_OK)
        {
            string errorMsg = Lua.ToString(-1);
            Debug.LogError(errorMsg);
            ErrorHandle.Instance().HandleException(errorMsg);
            Lua.Pop(1);
            return;
        }
    }
    
    private static LuaSystem s_Instance;
    /// <summary>
    /// Path handed to L_DoFile in Awake; set it before Awake to use another entry file.
    /// </summary>
    public string LuaScriptFile = "main.lua";   
    public UniLua.ILuaState Lua;

    /// <summary>
    /// Registry keys from L_Ref; they hold real references only after the first Awake finishes.
    /// </summary>
    private int AwakeRef;          //  Awake方法缓存
    private int StartRef;          //  Start方法缓存
    private int FixedUpdateRef;    //  FixedUpdate缓存

    private Dictionary<string, TextAssetLoad> AllTextAssets;
    /// <summary>
    /// Set only by OnLoadFinish; gates CallFixedUpdate.
    /// </summary>
    private bool m_bEnterGame = false;   
}
