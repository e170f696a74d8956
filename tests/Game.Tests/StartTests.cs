using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Xunit;

// Jobs 1-4 as a player meets them: the Player program against the server stand-in (see StartRun).
public class StartTests
{
    static string Shown(string log)
    {
        return log.Substring(log.IndexOf("> show"));
    }

    // Job 1: the start scene boots into the update state, whose window shows the version.
    [Fact]
    public void StartShowsTheUpdateWindowWithTheVersion()
    {
        using (StartRun run = new StartRun())
        {
            run.StartPlayer();
            run.Send("wait 0.1", "show");
            string log = run.Quit();
            Assert.Contains("state UPDATE_STATE", log);
            Assert.Contains("window_update", Shown(log));
            Assert.Contains("Label_version_update \"v1.0.6\"", Shown(log));
        }
    }

    // Job 2: the update downloads the package, unzips it into the persistent folder, saves its version and
    // loads the resources, then the login state follows; a second start finds the package already there.
    [Fact]
    public void UpdateUnzipsThePackageSavesItsVersionAndReachesLogin()
    {
        using (StartRun run = new StartRun())
        {
            run.StartPlayer();
            run.WaitForPlayer("state LOGIN_STATE");
            run.Quit();
            Assert.Contains("package download res_2.zip", run.ServerLog);
            Assert.Equal("[SYSTEM]\r\nVersion=2", File.ReadAllText(Path.Combine(run.Persistent, "config.ini")));
            Assert.False(File.Exists(Path.Combine(run.Persistent, "res_2.zip")));
            string file = "StreamingAssets/xml/ui/login/window_progress.xml";
            Assert.Equal(File.ReadAllText(Path.Combine(StartRun.Root, "Assets", file)), File.ReadAllText(Path.Combine(run.Persistent, file)));

            run.StartPlayer();
            run.WaitForPlayer("state LOGIN_STATE");
            run.Quit();
            Assert.Equal(2, Regex.Matches(run.ServerLog, "update.php platform=zhandouli").Count);
            Assert.Single(Regex.Matches(run.ServerLog, "package download"));
        }
    }

    // Job 2 with the package already in the persistent folder (left by an interrupted run): it is unzipped
    // there, not downloaded, with no error reported, and the update goes on to login.
    [Fact]
    public void UpdateUnzipsAPackageAlreadyInTheFolderWithoutDownloadingIt()
    {
        using (StartRun run = new StartRun())
        {
            Directory.CreateDirectory(run.Persistent);
            ZipFile.CreateFromDirectory(Path.Combine(StartRun.Root, "Assets", "StreamingAssets"), Path.Combine(run.Persistent, "res_2.zip"), CompressionLevel.Fastest, true);
            run.StartPlayer();
            run.WaitForPlayer("state LOGIN_STATE");
            run.Quit();
            Assert.DoesNotContain("package download", run.ServerLog);
            Assert.DoesNotContain("logerror", run.ServerLog);
            Assert.Equal("[SYSTEM]\r\nVersion=2", File.ReadAllText(Path.Combine(run.Persistent, "config.ini")));
            Assert.False(File.Exists(Path.Combine(run.Persistent, "res_2.zip")));
            string file = "StreamingAssets/xml/ui/login/window_progress.xml";
            Assert.Equal(File.ReadAllText(Path.Combine(StartRun.Root, "Assets", file)), File.ReadAllText(Path.Combine(run.Persistent, file)));
        }
    }

    // Jobs 3 and 4: the device signs a local player in; the main state logs that account in to the game
    // server (session, sign and its time checked there, the team from Lua's monster bag), keeps the session and user id of
    // the reply and shows the main UI; when the game gets the focus, Lua keeps the session alive; Escape there goes to Lua's
    // OnQuit. An account and password kept in the config are saved with the account only; the password stays in memory.
    [Fact]
    public void SignInReachesMainWithTheSessionOfTheServer()
    {
        using (StartRun run = new StartRun())
        {
            run.StartPlayer();
            string account = run.WaitForPlayer("device: local player signed in as ").Split(' ')[^1];
            string lua = run.WaitForPlayer("Lua: logged in as user ");
            Match login = Regex.Match(run.WaitForServer("login account="), @"account=(\S+) id=(\d+) sessionid=(\w+) .* usermonster=(\d+) usermonsterparam=(\d+) allmonsterparam=(\d+)");
            Assert.Equal(account, login.Groups[1].Value);
            Assert.Equal("Lua: logged in as user " + login.Groups[2].Value + ", session " + login.Groups[3].Value, lua);
            Assert.Equal("3 3 3", login.Groups[4].Value + " " + login.Groups[5].Value + " " + login.Groups[6].Value);
            run.Send("wait 0.3", "show", "focus on");
            Stopwatch clock = Stopwatch.StartNew();
            Assert.StartsWith("keepalive account=" + account, run.WaitForServer("keepalive account="));
            Assert.InRange(clock.Elapsed.TotalSeconds, 0, 5); // before the first timed keep-alive (10 s)
            run.Send("lua C = luanet.import_type('CGameConfig').Instance() C:SetUserInfo('player1', 'secret1', '', '0') C:SaveData() print('psd', C:GetPsd())");
            run.Send("key Escape");
            string log = run.Quit();
            string config = File.ReadAllText(Path.Combine(run.Persistent, "StreamingAssets", "xml", "gameconfig.xml"));
            Assert.Contains("account=\"player1\"", config);
            Assert.DoesNotContain("secret1", config);
            Assert.Contains("psd\tsecret1", log);
            Assert.Contains("state MAIN_STATE", log);
            Assert.Contains("Label_main_user \"ID " + login.Groups[2].Value + "\"", Shown(log));
            Assert.Matches("Lua: OnQuit\r?\nApplication.Quit", log);
        }
    }

    // Job 2 stopped: a forced version whose patch number has two digits is above the app's, so its box shows
    // and the update goes no further.
    [Fact]
    public void ForcedVersionWithATwoDigitPartShowsItsBox()
    {
        using (StartRun run = new StartRun("GAME_SERVER_FORCE_VERSION=v1.0.10"))
        {
            run.StartPlayer();
            run.WaitForServer("config maintain=0 isUpdate=1 force=v1.0.10");
            run.Send("wait 1", "show");
            string log = run.Quit();
            Assert.Contains("Label_info_big \"A new version is available.\"", Shown(log));
            Assert.DoesNotContain("update.php", run.ServerLog);
            Assert.DoesNotContain("state LOGIN_STATE", log);
        }
    }

    // Job 2 stopped: a config in maintenance shows its box with the publisher's message and the update goes no
    // further; Escape outside the main state quits.
    [Fact]
    public void MaintenanceShowsItsBoxAndStopsThere()
    {
        using (StartRun run = new StartRun("GAME_SERVER_MAINTAIN=1", "GAME_SERVER_MESSAGE=Back at noon."))
        {
            run.StartPlayer();
            run.WaitForServer("config maintain=1");
            run.Send("wait 1", "show", "key Escape");
            string log = run.Quit();
            Assert.Contains("Label_title_big \"Maintenance Announcement\"", Shown(log));
            Assert.Contains("Label_info_big \"Back at noon.\"", Shown(log));
            Assert.DoesNotContain("update.php", run.ServerLog);
            Assert.DoesNotContain("state LOGIN_STATE", log);
            Assert.DoesNotContain("Lua: OnQuit", log);
            Assert.Contains("Application.Quit", log);
        }
    }
}
