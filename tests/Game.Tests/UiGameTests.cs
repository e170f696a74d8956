using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 5, 7, 8, 15 and 16 in the running game: taps on the main UI and Lua chunks typed to the Player ("lua ..."),
// run through LuaSystem as the UI's Lua strings are, against the server stand-in (see StartRun).
public class UiGameTests
{
    // Job 5: the notice board opens with the publisher's bulletin (OpenWnd) and closes by OK (its SendMessage
    // target hides it before its Lua runs, then CloseWnd) or by X (ShowWnd); the music button's confirm dialog
    // closes on No (OnCancel) and on Yes (OnOK), whose Lua switches the music off.
    [Fact]
    public void TapsOpenAndCloseTheNoticeBoardAndTheConfirmDialog()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send("tap Button_main_notice", "show", "tap Button_gonggao_ok", "show", "tap Button_main_notice", "tap Button_gonggao_close",
                "show", "tap Button_main_music", "show", "tap Button_MessageConfirm_no1", "show", "tap Button_main_music",
                "tap Button_MessageConfirm_yes3", "show");
            string log = run.Quit();
            string[] shown = StartRun.Shows(log);
            Assert.Contains("text_gonggao \"Welcome.\"", shown[1]);
            Assert.Contains("Lua: notice read, board hidden", log);
            Assert.DoesNotContain("window_gonggao", shown[2] + shown[3]);
            Assert.Contains("Label_MessageConfirm \"Turn the music off?\"", shown[4]);
            Assert.Contains("Button_MessageConfirm_yes3 \"Yes\"", shown[4]);
            Assert.DoesNotContain("Button_MessageConfirm_yes1", shown[4]);
            Assert.DoesNotContain("window_messageconfirm", shown[5]);
            Assert.Contains("Button_main_music \"Music: on\"", shown[5]);
            Assert.DoesNotContain("window_messageconfirm", shown[6]);
            Assert.Contains("Button_main_music \"Music: off\"", shown[6]);
        }
    }

    // Job 7: the mail button's request reaches the server (session and msgsign checked there), its reply fills
    // and saves table "mail" (CMsgMailHttp) before Lua lists it in the mail window, which the tips script closes on
    // a touch outside it; a role is created from Lua.
    [Fact]
    public void MailListFillsTableMailAndARoleIsCreated()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send("tap Button_main_mail", "lua GameProcedure.CreateRole('Hero')");
            run.WaitForPlayer("Lua: role creation");
            run.Send("show", "lua UITipsScript.Add('window_mail'); UITipsScript.ProcessTouch(MyGui.GetCtrl('Panel_mail'))", "show",
                "lua UITipsScript.ProcessTouch(MyGui.GetCtrl('Button_main_notice'))", "show");
            string log = run.Quit();
            string account = Regex.Match(log, "signed in as (\\S+)").Groups[1].Value;
            Assert.Contains("mail list account=" + account + " num=1", run.ServerLog);
            Assert.Contains("Lua: 1 mail(s)", log);
            Assert.Contains("title=\"Welcome\"", File.ReadAllText(Path.Combine(run.Persistent, "StreamingAssets/xml/data", account, "mail.xml")));
            Assert.Contains("mail_item(Clone) \"Welcome\"", StartRun.Shows(log)[1]);
            Assert.Contains("createrole account=" + account + " rolename=Hero", run.ServerLog);
            Assert.Contains("Lua: role creation success", log);
            Assert.Contains("window_mail", StartRun.Shows(log)[2]);
            Assert.DoesNotContain("window_mail", StartRun.Shows(log)[3]);
        }
    }

    // Job 8: rows set from Lua are handed to Lua as a mail list; saved, and with the game config saved, they are
    // there again after a restart; message strings come from xml/message.
    [Fact]
    public void SavedRowAndConfigComeBackAfterARestart()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send("lua GameProcedure.SetLocalData('mail', '7', 'title', 'Kept'); GameProcedure.SetLocalData('mail', '8', 'title', 'Second'); GameProcedure.SaveLocalData('mail')",
                "lua GameProcedure.GetLocalData('mail', 4, 1)",
                "lua local c = CGameConfig.Instance(); c:SetUserInfo(c:GetAccounts(), c:GetPsd(), c:GetIP(), '3'); c:SaveData()");
            string log = run.Quit();
            Assert.Contains("Lua: 2 mail(s)", log);
            Assert.DoesNotContain("HandleHttpMsg failed", log);
            run.StartPlayer();
            run.WaitForPlayer("OnProgressFinished");
            run.Send("lua print('row', GameProcedure.GetData('mail', 7, 'title'), CGameConfig.Instance():GetLastServer(), GameMessage.GetString('onwaiting'))");
            Assert.Contains("row\tKept\t3\tPlease wait", run.Quit());
        }
    }

    // Jobs 15 and 16: tweens end at their targets, a queued timed event runs all its steps, a notice shows, the
    // music switch mutes the track and the sound switch the sounds, the card carousel turns by a drag and tells Lua its front card, and the wait
    // indicator shows its message a while after it is started, until it is cleared.
    [Fact]
    public void TweensTimedEventNoticeMusicAndCarouselFromLua()
    {
        using (StartRun run = StartRun.InMain())
        {
            run.Send("lua GameProcedure.MoveTo(MyGui.GetCtrl('Label_main_title'), Vector3(0, 300, 0), 0.3, true); "
                    + "GameProcedure.ScaleTo(MyGui.GetCtrl('Label_main_user'), Vector3(2, 2, 1), 0.3); "
                    + "GameProcedure.AddTweenAlpha(MyGui.GetCtrl('Button_main_map'), '{\"alphaFrom\":\"1\",\"alphaTo\":\"0\",\"time\":\"0.3\"}'); "
                    + "GameProcedure.Itween(MyGui.GetCtrl('Button_main_mail'), '{\"action\":\"MoveTo\",\"time\":\"0.3\",\"position\":\"(-100,100,0)\",\"islocal\":\"1\"}'); "
                    + "GameProcedure.MoveFrom(MyGui.GetCtrl('Button_main_music'), Vector3(100, 0, 0), 0.3, true)",
                "lua GameEvent.s_CreateEvent('Wait', '0.2'); GameEvent.s_CreateEvent('SetVisible', '0.1'); "
                    + "GameEvent.s_AppendGameObject('object', MyGui.GetCtrl('Button_main_notice')); GameEvent.s_AppendInt('isshow', 0); "
                    + "GameEvent.s_CreateEvent('UINumAnimation', '0.3'); GameEvent.s_AppendGameObject('object', MyGui.GetCtrl('Label_main_title')); "
                    + "GameEvent.s_AppendString('checktime', '0.05'); GameEvent.s_AppendInt('finalvalue', 60); "
                    + "GameEvent.s_CreateEvent('CallLua', '0'); GameEvent.s_AppendString('lua', \"print('event done')\"); GameEvent.s_ForceNext()",
                "lua GameProcedure.ShowNotice('Hello'); GameProcedure.PlayMusic(3); GameProcedure.SetBgm(false); GameProcedure.SetSound(false)",
                "lua UI.ShowCards()", "press window_cards 500 300", "drag window_cards 530 300", "release window_cards 530 300", "wait 1",
                "lua local t = MyGui.GetCtrl('Label_main_title').transform; print('at', t.localPosition.y, MyGui.GetCtrl('Label_main_user').transform.localScale.x, "
                    + "MyGui.GetWidget('Button_main_map').alpha, MyGui.GetCtrl('card_a').transform.localPosition.x, "
                    + "luanet.import_type('GameHandler').GetMusicHandler():GetCurrentID(), luanet.import_type('GameHandler').GetMusicHandler():GetCurrentVolume(), "
                    + "tostring(GameProcedure.isSoundPlaying()), MyGui.GetCtrl('Button_main_mail').transform.localPosition.y, MyGui.GetCtrl('Button_main_music').transform.localPosition.y)",
                "show", "lua UIWait.Instance():StartWait()", "wait 2.5", "show", "lua ClearWait()", "show");
            string log = run.Quit();
            Assert.Contains("Label_wait \"Please wait", StartRun.Shows(log)[2]);
            Assert.DoesNotContain("window_wait", StartRun.Shows(log)[1] + StartRun.Shows(log)[3]);
            Assert.Contains("at\t300.0\t2.0\t0.0\t0.0\t3\t0.0\tfalse\t100.0\t300.0", log);
            Assert.Contains("event done", log);
            Assert.Contains("Label_main_title \"60\"", StartRun.Shows(log)[1]);
            Assert.DoesNotContain("Button_main_notice", StartRun.Shows(log)[1]);
            Assert.Contains("\"Hello\"", StartRun.Shows(log)[1]);
            Assert.Contains("Lua: chose card_a", log);
            Assert.Contains("Label_cards \"card_a\"", StartRun.Shows(log)[1]);
        }
    }
}
