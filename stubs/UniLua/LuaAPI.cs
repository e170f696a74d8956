// Stand-in for the UniLua library's API (ILuaState, LuaAPI, LuaDef, ThreadStatus), handing on to Lua 5.4 through NLua/KeraLua.
using System.IO;
using System.Text;
using KeraLua;
using UnityEngine;

namespace UniLua
{
    // Target of the TValue/StkId aliases in the game's UniLua files.
    public struct Value
    {
    }

    /// <summary>
    /// LUA_ERRGCMM is missing here, although UniLua, following Lua 5.2, has it between LUA_ERRMEM
    /// and LUA_ERRERR. As a result LUA_ERRERR and LUA_ERRFILE are one lower than UniLua's values,
    /// and they match Lua 5.4's codes, which the casts from KeraLua's LuaStatus rely on.
    /// </summary>
    public enum ThreadStatus
    {
        LUA_OK,
        LUA_YIELD,
        LUA_ERRRUN,
        LUA_ERRSYNTAX,
        LUA_ERRMEM,
        LUA_ERRERR,
        LUA_ERRFILE
    }

    public static class LuaDef
    {
        public const int LUA_REGISTRYINDEX = (int)LuaRegistry.Index;
    }

    public interface ILuaState
    {
        void L_OpenLibs();
        ThreadStatus L_DoFile(string filename);
        ThreadStatus L_DoString(string s);
        ThreadStatus L_LoadString(string s);
        ThreadStatus PCall(int numArgs, int numResults, int errFunc);
        void GetGlobal(string name);
        void GetField(int index, string key);
        void RawGetI(int index, int n);
        int L_Ref(int t);
        bool IsTable(int index);
        bool IsFunction(int index);
        string ToString(int index);
        int ToInteger(int index);
        void PushNumber(double n);
        void PushString(string s);
        void PushBoolean(bool b);
        void Pop(int n);
    }

    public static class LuaAPI
    {
        public static ILuaState NewState()
        {
            return new LuaState();
        }
    }

    class LuaState : ILuaState
    {
        readonly NLua.Lua lua = new NLua.Lua();
        readonly Lua L;

        public LuaState()
        {
            L = lua.State;
            L.Encoding = Encoding.UTF8;
        }

        static string Root
        {
            get { return Application.streamingAssetsPath + "/LuaRoot"; }
        }

        // NLua opened the standard libraries; add its CLR bridge (luanet) and the script root.
        public void L_OpenLibs()
        {
            lua.LoadCLRPackage();
            lua.DoString("luanet.load_assembly('Assembly-CSharp')");
            L.GetGlobal("package");
            L.PushString(Root + "/?.lua;" + Root + "/?/init.lua");
            L.SetField(-2, "path");
            L.Pop(1);
        }

        ThreadStatus Run(LuaStatus loaded)
        {
            return loaded != LuaStatus.OK ? (ThreadStatus)loaded : PCall(0, -1, 0);
        }

        public ThreadStatus L_DoFile(string filename)
        {
            return Run(L.LoadFile(Path.Combine(Root, filename)));
        }

        public ThreadStatus L_DoString(string s)
        {
            return Run(L.LoadString(s, s));
        }

        public ThreadStatus L_LoadString(string s)
        {
            return (ThreadStatus)L.LoadString(s, s);
        }

        public ThreadStatus PCall(int numArgs, int numResults, int errFunc)
        {
            return (ThreadStatus)L.PCall(numArgs, numResults, errFunc);
        }

        public void GetGlobal(string name)
        {
            L.GetGlobal(name);
        }

        public void GetField(int index, string key)
        {
            L.GetField(index, key);
        }

        public void RawGetI(int index, int n)
        {
            L.RawGetInteger(index, n);
        }

        public int L_Ref(int t)
        {
            return L.Ref((LuaRegistry)t);
        }

        public bool IsTable(int index)
        {
            return L.IsTable(index);
        }

        public bool IsFunction(int index)
        {
            return L.IsFunction(index);
        }

        // A C# exception raised through NLua reads as its message; other values through __tostring.
        public string ToString(int index)
        {
            if (L.Type(index) == LuaType.UserData)
            {
                L.PushCopy(index);
                var e = lua.Pop() as NLua.Exceptions.LuaScriptException;
                if (e != null)
                {
                    return e.Source + (e.InnerException ?? e).Message;
                }
            }
            return L.ToString(index, true);
        }

        // UniLua's numbers are doubles: truncate, as its ToInteger does (Lua 5.4 would give 0 for 2.5).
        public int ToInteger(int index)
        {
            return (int)L.ToNumber(index);
        }

        // Whole numbers go in as Lua integers so that they print as "3", like UniLua's, not "3.0".
        public void PushNumber(double n)
        {
            if (n == (long)n)
            {
                L.PushInteger((long)n);
            }
            else
            {
                L.PushNumber(n);
            }
        }

        public void PushString(string s)
        {
            L.PushString(s);
        }

        public void PushBoolean(bool b)
        {
            L.PushBoolean(b);
        }

        public void Pop(int n)
        {
            L.Pop(n);
        }
    }
}
