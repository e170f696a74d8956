using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

// Jobs 9-13 as a player meets them: the Player against the server stand-in (see StartRun); a map is entered from
// the main window and its balls are aimed by press, drag and release on the battle area.
public class BattlePlayTests
{
    // Press on the field, drag 5 world units (500 px) down and let go: the ball flies straight up.
    static readonly string[] ShootUp = { "press touch_battle 360 1000", "drag touch_battle 360 500", "release touch_battle 360 500" };

    static string[] Then(params object[] lines)
    {
        return lines.SelectMany(l => l as string[] ?? new[] { (string)l }).ToArray();
    }

    [Fact]
    public void Map1IsWonByAimedShotsMap2IsLostRevivedAndLeft()
    {
        using (StartRun run = new StartRun())
        {
            run.StartPlayer();
            run.WaitForPlayer("Lua: logged in");
            // Map 1: the first battle's tutorial; a shot kills wave 1's monster (coins), the next the boss of
            // wave 2 (an egg); the boss tutorial, the coin shower (a touch on its first coin, windrops row 1, collects
            // cutmoney 3), the result and the win report.
            run.Send("wait 1", "tap Button_main_map");
            run.WaitForPlayer("Lua: entered map 1");
            run.Send(Then("wait 7", "tap Button_ok_battlerookie", ShootUp, "wait 11", ShootUp, "wait 4", "tap Button_ok_battlerookie",
                "wait 1", "press - 371 766", "release - 371 766"));
            run.WaitForPlayer("Lua: battle result win");
            Assert.Contains("idmap=1 moneycut=3 speedpass=1", run.WaitForServer("win account="));
            run.WaitForPlayer("Lua: map 1 won, money +23");
            // Map 2: two actions recorded from Lua in the battle, one shot, then its boss's quake takes the team's HP; revive, then
            // leave from the menu, which saves the replay.
            run.Send("show", "tap Button_menu_battle", "tap Button_main_map2");
            run.WaitForPlayer("Lua: entered map 2");
            run.Send(Then("wait 9", "lua local G, A = luanet.import_type('MBGame'), luanet.import_type('MB.ReplayAction'); G.SaveReplayNode(A.POS, 5); "
                + "G.SaveReplayNode(A.HIT, 7, 8, 'x'); print('replay at', G.Instance().Round, G.Instance().SubRound)", ShootUp));
            run.WaitForPlayer("Lua: battle result fail");
            run.Send("show", "tap Button_reborn_battle", "wait 2", "show", "tap Button_menu_battle", "show");
            string log = run.Quit();

            Assert.Contains("battle asset red_1.bun", run.ServerLog);
            Assert.Contains("enter map account=", run.ServerLog);
            string won = StartRun.Shows(log)[1];
            Assert.Contains("Label5_h_battle \"STAGE  2\"", won);
            Assert.Contains("Label4_h_battle \"8\"", won);
            Assert.Contains("Label3_h_battle \"1\"", won);
            Assert.Contains("Label_result_battle \"Stage clear\"", won);
            Assert.Contains("Label_m_battle \"0/310\"", StartRun.Shows(log)[2]);
            Assert.Contains("Label_result_battle \"Defeated\"", StartRun.Shows(log)[2]);
            Assert.Contains("Label_m_battle \"310/310\"", StartRun.Shows(log)[3]);
            Assert.DoesNotContain("result_battle", StartRun.Shows(log)[3]);
            Assert.Contains("window_main", StartRun.Shows(log)[4]);
            Assert.DoesNotContain("window_battle", StartRun.Shows(log)[4]);
            Assert.True(log.LastIndexOf("Lua: left the battle") > log.IndexOf("Lua: battle result fail"));
            string at = Regex.Match(log, "replay at\t(\\d+)\t(\\d+)").Result("$1 $2");
            XElement replay = XElement.Load(Path.Combine(run.Persistent, "StreamingAssets/xml/user/replay/map0002.xml"));
            Assert.Equal("2", (string)replay.Attribute("map"));
            Assert.Equal(new[] { "5 " + at + " 5 0 ", "8 " + at + " 7 8 x" }, replay.Elements("node").Select(n => string.Join(" ",
                new[] { "action", "round", "subround", "param1", "param2", "param3" }.Select(a => (string)n.Attribute(a)))));
        }
    }
}
