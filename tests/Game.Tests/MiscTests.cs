using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 17-21 as a player reaches them in the running game: Lua chunks typed to the Player ("lua ...") and
// taps in the windows, against the server stand-in (see StartRun).
public class MiscTests
{
    const string Game = "lua G = luanet.import_type('GameProcedure') ";

    static string[] Shown(string log)
    {
        return Regex.Split(log, "> show\r?\n");
    }

    static int Count(string log, string text)
    {
        return Regex.Matches(log, Regex.Escape(text)).Count;
    }

    // Job 17: entering a scene goes through the enter state (the main state is left and entered again), the
    // progress window shows the load and closes, and the main window is back with the new scene id.
    [Fact]
    public void EnterSceneShowsProgressLoadsTheSceneAndReturnsToMain()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send(Game + "G.m_ProEnterScene:EnterScene(2, 0, 0)", "show", "wait 0.3",
                "lua print('scene', luanet.import_type('WorldManager').Instance():GetCurSceneID(), G.Instance():GetCurState())", "show");
            string[] shown = Shown(run.Quit());
            Assert.Contains("Label_progress \"100/100\"", shown[1]);
            Assert.DoesNotContain("window_progress", shown[2]);
            Assert.Contains("Label_main_user \"ID ", shown[2]);
            Assert.Contains("scene\t2\tMAIN_STATE", shown[1]);
            Assert.Equal(2, Count(shown[0] + shown[1], "device: event identermap"));
        }
    }

    // Job 19: the logo window shows the last server; its server button fetches the list, a page and a server
    // are chosen, and entering logs in on that server's login.php, whose reply the login state takes on to
    // character creation. Showing the list again does not list its pages twice.
    [Fact]
    public void ServerListLoginReachesCharacterCreation()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send(Game + "G.ProcessUIEvent(luanet.import_type('UI_CMD').UI_CMD_LOGOVISIABLE, 1, 0)", "show",
                "tap btn1_group1_Login", "wait 1", "tap btn_back_server", "tap btn1_group1_Login", "wait 1",
                "tap server_list_Item(Clone)", "wait 1", "tap sever1_LoginInfo", "show", "tap btn_enter_server");
            run.WaitForPlayer("state CHARCREATE_STATE");
            string[] shown = Shown(run.Quit());
            Assert.Contains("lab_btn1_group1_Login \"Local server\"", shown[1]);
            Assert.Single(Regex.Matches(shown[2], "server_list_Item\\(Clone\\)"));
            Assert.Contains("Label_server_list_Item \"1 -- 8", shown[2]);
            Assert.Matches("bg2_btn_LoginInfo_sever1.*\r?\n.*\r?\n.*\r?\n *lab_btn_LoginInfo_sever1 \"Local server\"", shown[2]);
            Assert.Contains("queryserverlist begin=1 servers=1", run.ServerLog);
            Assert.Contains("login.php idserver=1", run.ServerLog);
            Assert.Matches("state LOGIN_STATE\r?\n(.*\r?\n)*state CHARCREATE_STATE", shown[2]);
        }
    }

    // Job 19: in the recommended list a recommended server is chosen, then the last-played one (a server whose
    // id is no recommended slot): entering logs in on the last-played server.
    [Fact]
    public void LastPlayedServerChosenInTheRecommendedListIsTheOneEntered()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send(Game + "G.ProcessUIEvent(luanet.import_type('UI_CMD').UI_CMD_LOGOVISIABLE, 1, 0)",
                "tap btn1_group1_Login", "wait 1", "tap sever1_LoginInfo",
                "lua S = luanet.import_type('CServerInfo').Instance() S:AddServerNode(luanet.import_type('SERVER_NODE')(7, 'Seven', "
                + "'http://203.0.113.10:8080/game/login.php?idserver=7', luanet.import_type('eServerState').SEVER_STATE_NORMAL, "
                + "luanet.import_type('eServerSpecialFlag').SEVER_SPECIAL_NORMAL)) S.LastServerId = 7",
                "tap sever0_LoginInfo", "tap btn_enter_server");
            run.WaitForServer("login.php");
            run.Quit();
            Assert.Contains("login.php idserver=7", run.ServerLog);
        }
    }

    // Job 18: the create window picks a class and a random name, refuses an empty or too long name, sends the
    // role to the server and shows the avatar; the created role is selected and entered, back in the main state
    // with the window and the avatar gone.
    [Fact]
    public void CharacterCreationSendsTheRoleAndSelectEntersTheGame()
    {
        using (StartRun run = StartRun.InMain())
        {
            const string name = "lua luanet.import_type('MyGui').GetLabel('RoleCreate_Label_Name').text = ";
            run.Send(Game + "G.m_ProLogin:ChangeToCharacterCreate()", "wait 0.2",
                "lua G.m_ProCharCreate:ChangeAvatar(luanet.import_type('AvatarIO')(), 1, 1, 'Avatar/warrior')",
                "tap RoleCreate_Checkbox_Magic", name + "''", "tap Button_Confirm_RoleCreate", "show",
                name + "'Abcdefghijk'", "tap Button_Confirm_RoleCreate", "show",
                "wait 0.6", "tap Button_RandName_RoleCreate", "show", "tap Button_Confirm_RoleCreate");
            run.WaitForServer("createrole");
            run.WaitForPlayer("Enter GamePro_CharSel");
            run.Send("wait 0.3", "show");
            string[] shown = Shown(run.Quit());
            Assert.Contains("Lable_word_RoleCreate \"Mage: strong magic from afar.\"", shown[1]);
            Assert.Contains("bg_title_RoleCreate_Magic", shown[1]);
            Assert.DoesNotContain("bg_title_RoleCreate_Warrail", shown[1]);
            Assert.Contains("warrior(Clone)", shown[1]);
            Assert.Contains("RoleCreate_Label_Warning \"Please enter a name.\"", shown[1]);
            Assert.Contains("RoleCreate_Label_Warning \"The name is too long.\"", shown[2]);
            string rolename = Regex.Match(shown[3], "RoleCreate_Label_Name \"(Player\\d{4})\"").Groups[1].Value;
            Assert.Matches("createrole account=\\S+ rolename=" + rolename + " ", run.ServerLog);
            Assert.Single(Regex.Matches(run.ServerLog, "createrole"));
            Assert.Contains("Lua: role creation success", shown[3]);
            Assert.Contains("state MAIN_STATE", shown[3]);
            Assert.Contains("window_main", shown[4]);
            Assert.DoesNotContain("Window_RoleCreate", shown[4]);
            Assert.DoesNotContain("warrior", shown[4]);
        }
    }

    // Job 20: a purchase reaches the device's billing, which completes none (no pay items either); the
    // publisher's pages open through Application.OpenURL.
    [Fact]
    public void PurchaseNeverCompletesAndPagesOpenInTheBrowser()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send(Game + "G.Charge(100) G.FreshPayItem() print('payitems', G.GetPayItemNum())",
                "lua G.OpenForumURL() G.OpenLCURL() G.OpenTermsOfServiceURL()");
            string log = run.Quit();
            Assert.Contains("device: purchase of 100 not completed", log);
            Assert.Contains("payitems\t0", log);
            Assert.Contains("Application.OpenURL http://forum.publisher.example/", log);
            Assert.Matches("Application.OpenURL http://livechat.example/\\S+&uid=local\\w+", log);
            Assert.Contains("Application.OpenURL http://www.publisher.example/member/agreement.php", log);
        }
    }

    // Job 21: an error report goes to logerror.php; the step statistics go out only for a step higher than
    // any sent before.
    [Fact]
    public void ErrorReportIsUploadedAndOnlyGrowingStepsAreSent()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send("lua luanet.import_type('ErrorHandle').Instance():HandleException('boom one')", "wait 0.5",
                "lua luanet.import_type('ErrorHandle').Instance():HandleException('boom two')", "wait 0.5",
                Game + "G.SendJALVEDORStep(20) G.SendJALVEDORStep(20) G.SendJALVEDORStep(19) G.SendJALVEDORStep(21)");
            run.WaitForServer("log=boom two");
            run.WaitForServer("stats step=20");
            run.WaitForServer("stats step=21");
            run.Quit();
            Assert.Contains("logerror account=local", run.ServerLog);
            // The requests are not awaited, so they may reach the server in any order.
            Assert.Equal(new[] { 1, 20, 21 }, Regex.Matches(run.ServerLog, "stats step=(\\d+)").Select(m => int.Parse(m.Groups[1].Value)).Order());
        }
    }

    // After a reply other than "ok" the error report stops: later reports are not sent.
    [Fact]
    public void ErrorReportStopsAfterAReplyOtherThanOk()
    {
        using (StartRun run = StartRun.InMain("GAME_SERVER_LOGERROR_RESULT=busy"))
        {
            run.Send("lua luanet.import_type('ErrorHandle').Instance():HandleException('boom one')", "wait 1",
                "lua luanet.import_type('ErrorHandle').Instance():HandleException('boom two')", "wait 1");
            run.Quit();
            Assert.Contains("log=boom one", run.ServerLog);
            Assert.DoesNotContain("boom two", run.ServerLog);
        }
    }
}
