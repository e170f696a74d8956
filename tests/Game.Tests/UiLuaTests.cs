using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The UI part of the start scene in this process (UI root, camera and anchors, HUD root, loader, effect root) on
// a persistent folder holding the shipped xml/, its resources loaded as the update state loads them, and a
// LuaSystem whose entry script brings the shipped logic/ui.lua. Each job is started by a Lua chunk through
// LuaSystem, or by a touch through UICamera.
public class UiLuaTests : GameFolder
{
    readonly LuaSystem lua;

    public UiLuaTests()
    {
        string xml = Path.Combine(StartRun.Root, "Assets", "StreamingAssets", "xml");
        foreach (string file in Directory.GetFiles(xml, "*.xml", SearchOption.AllDirectories))
            Write("/StreamingAssets/xml" + file.Substring(xml.Length), File.ReadAllText(file));
        Write("/main.lua", "MSGTYPE = {}\nrequire 'logic.ui'\nlocal log = {}\nfunction Log(s) log[#log + 1] = s end\n"
            + "function Logged() return table.concat(log, ',') end\nfunction InitLogic(b) end\n"
            + "function StartWait() Log('wait') end\nfunction ClearWait() end\n"
            + "function OnWWWTimeOut() Log('timeout') LuaNetHttp.ReSendMsg() end\n"
            + "function ProcessHttpMsg(t) Log('lua ' .. t .. ' ' .. tostring(GameProcedure.GetData('mail', 5, 'title'))) "
            + "LuaNetHttp.SetLevel('1') Log(LuaNetHttp.GetStringKeyValue('title')) LuaNetHttp.SetLastLevel() Log(LuaNetHttp.GetIntKeyValue('num')) end\n"
            + "local function noop() end\nreturn { awake = noop, start = noop, fixed_update = noop }");
        LuaSystem made = null;
        EngineLoop.LoadScene(() =>
        {
            GameObject root = new GameObject("UI Root");
            root.AddComponent<UIRoot>();
            GameObject camera = Child(root, "Camera");
            camera.layer = 8;
            Camera c = camera.AddComponent<Camera>();
            c.orthographic = true;
            c.orthographicSize = 1;
            camera.AddComponent<UICamera>();
            foreach (string name in new[] { "Anchor_Center", "Front_NormalCenter", "Prefab_Anchor" })
                Child(camera, name).tag = "UIAnchor";
            new GameObject("HUDRoot").AddComponent<HUDRoot>();
            new GameObject("WWWLoader").AddComponent<WWWLoader>();
            new GameObject("EffectManager").AddComponent<EffectManager>().EffectRootTrans = Child(camera, "UIEffectRoot").transform;
            made = new GameObject("GameStarterPrefab").AddComponent<LuaSystem>();
            made.LuaScriptFile = Dir + "/main.lua";
        });
        lua = made;
        NGUILoader.Instance().InitAnchor();
        NGUIResourceMgr.Instance().LoadResource();
        Frames(() => NGUIResourceMgr.Instance().IsDone());
        XmlToNGUI.Instance().LoadAll(NGUILoader.filePath, "InitWnd");
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.layer = parent.layer;
        return go;
    }

    // Frames of 1/30 s, 5 ms of real time apart (for the loader's worker thread), until done.
    internal static void Frames(Func<bool> done)
    {
        for (int i = 0; i < 400 && !done(); i++)
        {
            EngineLoop.Frame(1f / 30);
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(done());
    }

    static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30)
            EngineLoop.Frame(1f / 30);
    }

    string Logged()
    {
        return Eval("Logged()");
    }

    // Job 7: a message built in Lua waits for its reply; with none in time Lua's OnWWWTimeOut runs and its ReSendMsg
    // sends it again (with the wait indicator); a reply goes to its C# handler (CMsgMailHttp fills table "mail")
    // before Lua's ProcessHttpMsg reads it, one level down and back.
    [Fact]
    public void HttpReplyGoesToItsHandlerThenToLuaAndATimeOutResends()
    {
        HtttpManager http = HtttpManager.Instance();
        http.CancelReSendMsg();
        DataMgr.ReLoadUserData();
        lua.RunScript("UI.RequestMail()");
        Frames(0.2f);
        Assert.Equal("wait", Logged());
        typeof(HtttpManager).GetField("mfLastWaitTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(http, -100f);
        Frames(0.1f);
        Assert.Equal("wait,timeout,wait", Logged());

        http.SimilateMsg(new Hashtable { ["MsgType"] = "4", ["Action"] = "1", ["num"] = "1", ["1"] = new Hashtable { ["id"] = "5", ["title"] = "Hi" } });
        Frames(0.1f);
        Assert.Equal(1, http.GetTobeSendCount());
        http.CancelReSendMsg();
        Assert.Equal("wait,timeout,wait,lua 4 Hi,Hi,1", Logged());
    }

    // Job 7: a reply with an error code (a number) and a reply that is no JSON each end their request, so the
    // next queued message goes out and its reply is handled. The server here is a folder of reply files.
    [Fact]
    public void ErrorAndUndecodableRepliesLetTheNextQueuedMessageGo()
    {
        HtttpManager http = HtttpManager.Instance();
        http.CancelReSendMsg();
        EngineLoop.Frame(1f / 30);
        DataMgr.ReLoadUserData();
        string server = http.m_strServer;
        http.m_strServer = "file://" + Dir + "/";
        var queue = (System.Collections.Generic.List<HTTP_REQNODE>)typeof(HtttpManager).GetField("mListRequestList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(http);
        string[] replies = { "{\"error\":3}", "busy", "{\"MsgType\":\"4\",\"Action\":\"1\",\"num\":\"1\",\"1\":{\"id\":\"5\",\"title\":\"Hi\"}}" };
        try
        {
            for (int i = 0; i < replies.Length; i++)
            {
                http.AddSendData("MsgType", "4");
                http.AddSendData("Action", "1");
                http.AddSendData("page", i.ToString());
                http.SendMsg(true);
                Write(queue[i].strURL.Substring(http.m_strServer.Length - 1), replies[i]);
            }
            Frames(() => Logged().Contains("lua 4"));
        }
        finally
        {
            http.m_strServer = server;
            http.CancelReSendMsg();
        }
        Assert.Equal("wait,wait,wait,lua 4 Hi,Hi,1", Logged());
    }

    // Job 16: the mail window's recycled list (UILoopScrollView, driven by Lua) shows the first rows of table "mail"
    // in five cells made from the prefab XML; dragged up, the cell that left the top goes below the last one and
    // Lua fills it with the next row.
    [Fact]
    public void DraggedListMovesTheCellThatLeftToTheEndWithTheNextRow()
    {
        DataMgr.ReLoadUserData();
        lua.RunScript("local ids = {} for i = 1, 8 do GameProcedure.SetLocalData('mail', tostring(i), 'title', 'm' .. i) ids[i] = i end UI.ShowMail(ids)");
        UILoopScrollView list = MyGui.GetCtrl("Grid_mail").GetComponent<UILoopScrollView>();
        Assert.Equal(new[] { "m1", "m2", "m3", "m4", "m5" }, Enumerable.Range(0, 5).Select(i => list.GetItem(i).GetComponent<UILabel>().text));
        Frames(0.1f);
        GameObject cell = list.GetItem(1);
        UICamera.Press(cell, true);
        for (int i = 0; i < 4; i++)
        {
            UICamera.Drag(cell, new Vector2(0, 20));
            EngineLoop.Frame(1f / 30);
        }
        UICamera.Press(cell, false);

        Transform last = list.GetItem(4).transform, moved = list.transform.Cast<Transform>().Single(t => t.GetComponent<UILabel>().text == "m6");
        Assert.Same(list.GetItem(4), moved.gameObject);
        Assert.Equal("m2", list.GetItem(0).GetComponent<UILabel>().text);
        Assert.Equal(list.GetItem(3).transform.localPosition.y - 50, last.localPosition.y, 3);
    }

    // Job 16: a flying icon (GameUIAnimate) goes from its start to its end along its curve and runs its Lua at the
    // end; one whose atlas is missing still ends and runs its Lua.
    [Fact]
    public void FlyingIconReachesItsEndAndRunsItsLuaEvenWithoutItsAtlas()
    {
        lua.RunScript("local c = AnimationCurve.Linear(0, 0, 1, 1) local one = AnimationCurve.Linear(0, 1, 1, 1) "
            + "GameUIAnimate.Animate(0.4, Vector3(0, 0, 0), Vector3(2, 4, 0), 'main', 'coin', c, one, one, 0, \"Log('coin')\") "
            + "GameUIAnimate.Animate(0.4, Vector3(0, 0, 0), Vector3(2, 4, 0), 'nosuch', 'coin', c, one, one, 0, \"Log('gem')\")");
        Frames(0.2f);
        Transform icon = HUDRoot.go.transform.GetChild(0);
        Assert.InRange(icon.position.y, 1.2f, 2.8f);
        Assert.Equal(icon.position.x * 2, icon.position.y, 3);
        Frames(0.3f);
        Assert.Equal("coin,gem", Logged());
        Assert.Equal(0, HUDRoot.go.transform.childCount);
    }

    // Job 16: a control given back to the UI pool (UIGarbage) before anything was spawned is kept hidden in the
    // pool and is the one the next spawn of its name hands out; then a new one is made from its prefab XML.
    [Fact]
    public void PooledControlComesBackThenANewOneIsMadeFromItsPrefabXml()
    {
        lua.RunScript("local go = MyGui.GetCtrl('Button_main_mail') go.name = 'pooled' UIGarbage.DestroyCtrl('mail_item', go) "
            + "again = UIGarbage.SpawnCtrl('mail_item') other = UIGarbage.SpawnCtrl('mail_item')");
        Assert.Equal("pooled,false,mail_item(Clone)", Eval("again.name .. ',' .. tostring(again.activeSelf) .. ',' .. other.name"));
        Assert.NotNull(UIGarbage.Instance.cachedTransform.Find("pooled"));
    }

    // Job 16: Lua run by an object's events (EventLua): once its timer is up, and when it is disabled.
    [Fact]
    public void EventLuaRunsOnItsTimerAndOnDisable()
    {
        lua.RunScript("MyGui.ShowCtrl('window_main', true) local go = MyGui.GetCtrl('Button_main_mail') go:AddComponent('EventLua'):SetEventData('OnTimer', \"Log('timer')\", 0.1) "
            + "local other = MyGui.GetCtrl('Button_main_notice') other:AddComponent('EventLua'):SetEventData('OnDisable', \"Log('off')\", 0) other:SetActive(false)");
        Assert.Equal("off", Logged());
        Frames(() => Logged() == "off,timer");
    }

    // Job 16: a UI effect flies from a point to a control and is gone when it arrives; another is put beside a
    // control at its place.
    [Fact]
    public void UiEffectFliesToItsControlAndAnotherIsPutBesideOne()
    {
        lua.RunScript("local to = MyGui.GetCtrl('Button_main_music') GameProcedure.CreatePureUIEffect('fly', Vector3(0, 0, 0), to, 'main', 'coin', '{}') "
            + "glow = GameProcedure.AddUIEffect('glow', 'Button_main_notice', 8, 2)");
        Transform root = EffectManager.Instance().EffectRootTrans, to = MyGui.GetCtrl("Button_main_music").transform;
        Frames(0.5f);
        Transform fly = root.GetChild(0);
        Assert.InRange(fly.position.x / to.position.x, 0.3f, 0.7f);
        Assert.Equal(fly.position.x / to.position.x, fly.position.y / to.position.y, 3);
        Frames(0.6f);
        Assert.Equal(0, root.childCount);
        Assert.Equal("window_main,-300.0,300.0", Eval("glow.transform.parent.name .. ',' .. glow.transform.localPosition.x .. ',' .. glow.transform.localPosition.y"));
    }

    // Rule of the tips (UITipsScript): a touch point is in a control's box, in UI units, also when no tips window
    // was there when the tips were first used.
    [Fact]
    public void TouchPointIsInAControlsBoxWithoutATipsWindow()
    {
        GameObject button = MyGui.GetCtrl("Button_main_mail");
        Assert.True(UITipsScript.HitTest(new Vector3(-100, 310, 0), button, UIWidget.Pivot.Center));
        Assert.False(UITipsScript.HitTest(new Vector3(-100, 340, 0), button, UIWidget.Pivot.Center));
    }

    // Rule of the HTTP messages: each byte of a value is sent as two hex digits, as the server decodes them.
    [Fact]
    public void ValuesAreSentAsTwoHexDigitsAByte()
    {
        Assert.Equal("%41%0a%e9%82%ae", GameProcedure.UrlEncode("A\n邮"));
    }

    // The value of a Lua expression, as text.
    string Eval(string expr)
    {
        lua.RunScript("__value = tostring(" + expr + ")");
        lua.Lua.GetGlobal("__value");
        string value = lua.Lua.ToString(-1);
        lua.Lua.Pop(1);
        return value;
    }

    class CardsWnd : UIBase
    {
    }

    // Job 5: a window opened while its loading coroutine (UIBase.InitEx) is under way shows at once.
    [Fact]
    public void WindowOpenedWhileItsLoadingCoroutineRunsShows()
    {
        CardsWnd wnd = new CardsWnd();
        UI.UIManager.RegWnd("window_cards", wnd);
        lua.StartCoroutine(wnd.InitEx());
        UI.UIManager.OpenWnd("window_cards");
        Assert.True(MyGui.GetCtrl("window_cards").activeSelf);
        Frames(0.1f);
        Assert.True(MyGui.GetCtrl("window_cards").activeSelf);
    }

    // Job 5: a vertical scroll bar from the XML, at value 0, has its bar at the top (the end a scroll view's
    // vertical value 0 stands for); inverted, at the bottom.
    [Fact]
    public void VerticalScrollBarFromXmlStartsAtTheTopAndInvertedAtTheBottom()
    {
        foreach (Hashtable node in XMLHandler.ParseXML("<bar_v Type=\"UIScrollBar\" Anchor=\"Anchor_Center\" Direction=\"1\" Value=\"0\" Size=\"0.25\" Foreground=\"bar_v_fg\">"
            + "<bar_v_fg Type=\"UISprite\" Width=\"20\" Height=\"200\" /></bar_v>"
            + "<bar_i Type=\"UIScrollBar\" Anchor=\"Anchor_Center\" Direction=\"1\" Inverted=\"1\" Value=\"0\" Size=\"0.25\" Foreground=\"bar_i_fg\">"
            + "<bar_i_fg Type=\"UISprite\" Width=\"20\" Height=\"200\" /></bar_i>"))
            XmlToNGUI.Instance().LoadNode(node, null);
        XmlToNGUI.Instance().SetRelation();
        Frames(0.1f);
        Assert.Equal(new Vector4(0, 0.75f, 1, 1), MyGui.GetCtrl("bar_v_fg").GetComponent<UIWidget>().drawRegion);
        Assert.Equal(new Vector4(0, 0, 1, 0.25f), MyGui.GetCtrl("bar_i_fg").GetComponent<UIWidget>().drawRegion);
    }

    // Job 16: in a horizontal recycled list dragged left, the cell that left on the left goes to the right of the
    // last one.
    [Fact]
    public void HorizontalListMovesTheCellThatLeftToTheRightOfTheLastOne()
    {
        foreach (Hashtable node in XMLHandler.ParseXML("<window_hlist Type=\"UIPanel\" Anchor=\"Front_NormalCenter\" Depth=\"70\">"
            + "<Panel_hlist Type=\"UIPanel\" Depth=\"71\" Clipping=\"3\" ClipRange=\"0,0,200,50\"><Script Type=\"UIScrollView\" movement=\"0\" />"
            + "<Grid_hlist Type=\"Gameobject\" Pos=\"-75,0,0\"><Script Type=\"UIGrid\" Arrangement=\"0\" CellWidth=\"50\" CellHeight=\"50\" />"
            + "<Script Type=\"UILoopScrollView\" /></Grid_hlist></Panel_hlist></window_hlist>"))
            XmlToNGUI.Instance().LoadNode(node, null);
        XmlToNGUI.Instance().SetRelation();
        UILoopScrollView list = MyGui.GetCtrl("Grid_hlist").GetComponent<UILoopScrollView>();
        list.Init("mail_item");
        list.MaxNum = 8;
        list.Reposition();
        Frames(0.1f);
        GameObject first = list.GetItem(0), cell = list.GetItem(1);
        UICamera.Press(cell, true);
        for (int i = 0; i < 4; i++)
        {
            UICamera.Drag(cell, new Vector2(-20, 0));
            EngineLoop.Frame(1f / 30);
        }
        UICamera.Press(cell, false);

        Assert.Same(first, list.GetItem(4));
        Assert.Equal(list.GetItem(3).transform.localPosition.x + 50, first.transform.localPosition.x, 3);
    }
}

// Rules the UI's resources rest on, on a fresh persistent folder (see GameFolder).
public class UiRuleTests : GameFolder
{
    // Rule of the update's resource step: it is done only once the prefab XML is built (and the delay windows'
    // XML read before it), so the list cells the UI asks for later are there.
    [Fact]
    public void ResourcesAreDoneOnlyWithTheirPrefabXmlBuilt()
    {
        string prefab = "/StreamingAssets/xml/prefab/mail_item.xml";
        Write(prefab, File.ReadAllText(StartRun.Root + "/Assets" + prefab));
        EngineLoop.LoadScene(() => new GameObject("Prefab_Anchor").tag = "UIAnchor");
        NGUILoader.Instance().InitAnchor();
        new GameObject("WWWLoader").AddComponent<WWWLoader>();
        NGUIResourceMgr.Instance().LoadResource();
        UiLuaTests.Frames(() => NGUIResourceMgr.Instance().IsDone());
        Assert.NotNull(NGUIResourceMgr.GetPrefab("mail_item"));
    }

    // Rule: an atlas asked for before its bundle is there is found once the bundle is loaded.
    [Fact]
    public void AtlasMissedBeforeItsBundleIsFoundLater()
    {
        new GameObject("WWWLoader").AddComponent<WWWLoader>();
        Write("/later.bun", "GameObject later <<END\nlater\n  +UIAtlas\n    spriteMaterial: @later\nEND\nTexture2D later 64x64\n");
        Assert.Null(NGUIResourceMgr.GetAtlas("later"));
        WWWLoader.Instance().AddAssetBundle("atlas", AssetBundle.CreateFromFile(Dir + "/later.bun"));
        Assert.NotNull(NGUIResourceMgr.GetAtlas("later"));
    }

    // Rule of the UI XML: a color written while the culture writes decimal commas reads back as the same color.
    [Fact]
    public void ColorWrittenWithDecimalCommasInTheCultureReadsBackTheSame()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal(new Color(0.5f, 0.25f, 1f, 0.75f), NGuiPlusImport.GetColor(NGuiPlusImport.TransformColor(new Color(0.5f, 0.25f, 1f, 0.75f))));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // Rule: when the atlas bundle cannot be read, its loader is still told it has finished (the resource step, and
    // the update state waiting on it, go on from there).
    [Fact]
    public void AtlasBundleLoaderIsToldItHasFinishedAlsoWhenTheBundleCannotBeRead()
    {
        new GameObject("WWWLoader").AddComponent<WWWLoader>();
        Write("/plain.bun", "GameObject card <<END\ncard\nEND\n");
        int told = 0;
        WWWLoader.Instance().LoadRes("file://" + Dir + "/nosuch.bun", "atlas_a", b => told++);
        WWWLoader.Instance().LoadRes("file://" + Dir + "/plain.bun", "atlas_a", b => told++);
        UiLuaTests.Frames(() => told == 2);
    }

    // Rule: a bundle cleared by name (GameProcedure.UnLoadAsset) is gone, and one added again under that name is used.
    [Fact]
    public void ClearedBundleIsGoneAndOneAddedAgainIsUsed()
    {
        new GameObject("WWWLoader").AddComponent<WWWLoader>();
        Write("/old.bun", "GameObject card <<END\ncard\nEND\n");
        Write("/new.bun", "GameObject card <<END\ncard\nEND\nGameObject badge <<END\nbadge\nEND\n");
        WWWLoader.Instance().AddAssetBundle("cards", AssetBundle.CreateFromFile(Dir + "/old.bun"));
        GameProcedure.UnLoadAsset("cards");
        Assert.False(WWWLoader.Instance().IsHaveAsset("cards"));
        WWWLoader.Instance().AddAssetBundle("cards", AssetBundle.CreateFromFile(Dir + "/new.bun"));
        Assert.NotNull(WWWLoader.Instance().GetResource<GameObject>("cards", "badge"));
    }

    // Rule: two widgets asking for the same big texture before it has loaded both get it.
    [Fact]
    public void BigTextureAskedForTwiceBeforeItLoadsReachesBothWidgets()
    {
        Write("/StreamingAssets/Texture/bg.png", "not a png");
        UITexture a = new GameObject("a").AddComponent<UITexture>(), b = new GameObject("b").AddComponent<UITexture>();
        NGUIResourceMgr.Instance().SetBigTexture(a, "bg.png");
        NGUIResourceMgr.Instance().SetBigTexture(b, "bg.png");
        UiLuaTests.Frames(() => a.mainTexture != null && b.mainTexture != null);
    }
}
