/*
 * Drives one LuaSystem made during a scene load over a GameFolder. The constructor writes
 * main.lua: its globals give an erroring function, a no-op, a memory probe and a global reader,
 * and the table it returns supplies the awake, start and fixed-update handlers. The tests check
 * three things. Lua memory stays flat across many failing and missing calls of every typed call
 * form, a missing function that should return a value logs one error and gives 0, and EventLua and
 * XML-built controls run their Lua in this same state. Quietly captures Console output while an
 * action runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A LuaSystem on the start object, its entry script given in the inspector field.
public class LuaTests : GameFolder
{
    /// <summary>
    /// Taken from the object made inside LoadScene's callback.
    /// </summary>
    readonly LuaSystem lua;

    public LuaTests()
    {
        // Boom raises an error with a 10000-character message. MemKB runs two full collections
        // before reading collectgarbage('count') in kilobytes. Read returns a global by name.
        Write("/main.lua", "function Boom() error(string.rep('x', 10000)) end\n"
            + "function Noop() end\nfunction InitLogic(login) end\n"
            + "function MemKB() collectgarbage() collectgarbage() return collectgarbage('count') end\n"
            + "function Read(name) return _G[name] end\n"
            + "return { awake = Noop, start = Noop, fixed_update = function() if failing then Boom() end end }");
        LuaSystem made = null;
        // made is read after LoadScene returns, so the tests rely on the callback having run by
        // then.
        EngineLoop.LoadScene(() =>
        {
            made = new GameObject("GameStarterPrefab").AddComponent<LuaSystem>();
            made.LuaScriptFile = Dir + "/main.lua";
        });
        lua = made;
    }

    // Runs with the log captured; returns it.
    internal static string Quietly(Action action)
    {
        // Console.Out is swapped for a StringWriter and restored in finally, even if action
        // throws; the captured text is returned only when action completes.
        TextWriter old = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(old);
        }
        return log.ToString();
    }

    [Fact]
    public void FailedAndMissingCallsLeaveNothingBehindInLua()
    {
        lua.OnLoadFinish(false);
        // Setting failing to true makes the fixed-update handler call Boom, so CallFixedUpdate
        // fails as well.
        lua.RunScript("failing = true");
        // StoreMethod keeps a handle to Boom for CallMethod_IIS_RetI.
        int boom = lua.StoreMethod("Boom");
        // Baseline memory in kilobytes after full collection; the growth measured at the end may
        // be at most 100.
        int before = lua.CallFunction_II_RetI("MemKB", 0, 0);
        Quietly(() =>
        {
            for (int i = 0; i < 20; i++)
            {
                lua.RunScript("Boom()");
                lua.DoString("Boom()");
                lua.CallFixedUpdate();
                lua.CallMethod_IIS_RetI(boom, 1, 2, "s");
                lua.CallFunction("Boom");
                lua.CallFunction_B("Boom", true);
                lua.CallFunction_I("Boom", 1);
                lua.CallFunction_III("Boom", 1, 2, 3);
                lua.CallFunction_IIII("Boom", 1, 2, 3, 4);
                lua.CallFunction_II_RetI("Boom", 1, 2);
                lua.CallFunction_IIS_RetI("Boom", 1, 2, "s");
                lua.CallFunction_III_RetI("Boom", 1, 2, 3);
                lua.CallFunction_IIII_RetI("Boom", 1, 2, 3, 4);
                lua.CallFunction_SIII("Boom", "s", 1, 2, 3);
                lua.CallFunction_SII("Boom", "s", 1, 2);
            }
            // Each entry either fails to compile, because of the unclosed "Boom(", or names a
            // function that is not defined.
            Action[] missing =
            {
                () => lua.RunScript("Boom("),
                () => lua.DoString("Boom("),
                () => lua.CallFunction("Missing"),
                () => lua.CallFunction_B("Missing", true),
                () => lua.CallFunction_I("Missing", 1),
                () => lua.CallFunction_III("Missing", 1, 2, 3),
                () => lua.CallFunction_IIII("Missing", 1, 2, 3, 4),
                () => lua.CallFunction_F_RetI("Missing", 1),
                () => lua.CallFunction_S_RetI("Missing", "s"),
                () => lua.CallFunction_II_RetI("Missing", 1, 2),
                () => lua.CallFunction_IIS_RetI("Missing", 1, 2, "s"),
                () => lua.CallFunction_III_RetI("Missing", 1, 2, 3),
                () => lua.CallFunction_IIII_RetI("Missing", 1, 2, 3, 4),
                () => lua.CallFunction_SIII("Missing", "s", 1, 2, 3),
                () => lua.CallFunction_SII("Missing", "s", 1, 2),
            };
            // A successful call between misses lets Lua grow its stack, as the game's calls do.
            for (int i = 0; i < 2000; i++)
                foreach (Action call in missing)
                {
                    // 2000 rounds over the 15 entries make 30000 missed calls, each followed by a
                    // Noop call.
                    call();
                    lua.CallFunction("Noop");
                }
        });

        // Only growth is bounded; a drop passes, since the low end is int.MinValue.
        Assert.InRange(lua.CallFunction_II_RetI("MemKB", 0, 0) - before, int.MinValue, 100);
    }

    [Fact]
    public void MissingFunctionWithResultIsReportedOnceAndGivesZero()
    {
        // Both start at 1, so a 0 afterwards shows the calls set them.
        int f = 1, s = 1;
        string log = Quietly(() =>
        {
            f = lua.CallFunction_F_RetI("GLGetBallSpeed", 2.5f);
            s = lua.CallFunction_S_RetI("GetBossMaxRound", "12");
        });

        Assert.Equal(new[] { 0, 0 }, new[] { f, s });
        // Exactly two log lines start with "Error:", one for each missing call.
        Assert.Equal(2, log.Split('\n').Count(line => line.StartsWith("Error:")));
    }

    [Fact]
    public void EventLuaRunsItsScriptWhenItsObjectIsDestroyed()
    {
        GameObject tip = new GameObject("tip");
        // The Lua "closed = 7" is bound to OnDestroy. DestroyImmediate destroys the object at
        // once, so the global can be read right after.
        tip.AddComponent<EventLua>().SetEventData("OnDestroy", "closed = 7", 0);
        UnityEngine.Object.DestroyImmediate(tip);

        Assert.Equal(7, lua.CallFunction_S_RetI("Read", "closed"));
    }

    [Fact]
    public void XmlControlGetsItsColliderBoxAndItsTapRunsItsLua()
    {
        // The window's Anchor attribute names this object, so it is tagged UIAnchor and made
        // before InitAnchor.
        new GameObject("Front_NormalCenter").tag = "UIAnchor";
        Write("/StreamingAssets/xml/ui/t/AllWnd.xml", "<AllWnd><w File=\"win\"/></AllWnd>");
        // The Collider text "(0,5,0,120,40,1)" becomes centre (0, 5, 0) and size (120, 40, 1);
        // "none" leaves the label without a BoxCollider.
        Write("/StreamingAssets/xml/ui/t/win.xml", "<window_t Type=\"Gameobject\" Anchor=\"Front_NormalCenter\">"
            + "<btn_t Type=\"Gameobject\" Collider=\"(0,5,0,120,40,1)\"><Script Type=\"UIMessage\" FunctionLua=\"tapped = 3\"/></btn_t>"
            + "<label_t Type=\"Gameobject\" Collider=\"none\"/></window_t>");
        NGUILoader.Instance().InitAnchor();
        // LoadAll reads AllWnd.xml from the folder, then the window file it lists.
        XmlToNGUI.Instance().LoadAll("/StreamingAssets/xml/ui/t/", "AllWnd");

        GameObject button = MyGui.GetCtrl("btn_t");
        BoxCollider box = button.GetComponent<BoxCollider>();
        Assert.Equal(new Vector3(0, 5, 0), box.center);
        Assert.Equal(new Vector3(120, 40, 1), box.size);
        Assert.Null(MyGui.GetCtrl("label_t").GetComponent<BoxCollider>());

        // The OnClick sent to the button runs its UIMessage FunctionLua in this Lua state, so Read
        // sees tapped = 3.
        UICamera.Notify(button, "OnClick", null);
        Assert.Equal(3, lua.CallFunction_S_RetI("Read", "tapped"));
    }
}
