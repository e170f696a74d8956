using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using Xunit.Sdk;

// Job 14 as two players meet it: two Players (each its own persistent folder, so its own device and account) on
// one server stand-in (StartRun's), joining one room from Lua and playing over the battle socket.
public class RoomTests
{
    sealed class Game : IDisposable
    {
        readonly string m_persistent = Path.Combine(Path.GetTempPath(), "room-" + Guid.NewGuid().ToString("N"));
        readonly StringBuilder m_log = new StringBuilder();
        readonly Process m_player;

        public Game(StartRun run)
        {
            string port = Regex.Match(run.ServerLog, @"listening on http://127\.0\.0\.1:(\d+)/").Groups[1].Value;
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "Player.dll")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.Environment["UNITY_PERSISTENT_PATH"] = m_persistent;
            info.Environment["UNITY_DATA_PATH"] = Path.Combine(StartRun.Root, "Assets");
            info.Environment["http_proxy"] = "http://127.0.0.1:" + port;
            info.Environment["no_proxy"] = string.Empty;
            m_player = new Process { StartInfo = info };
            m_player.OutputDataReceived += (s, e) => Add(e.Data);
            m_player.ErrorDataReceived += (s, e) => Add(e.Data);
            m_player.Start();
            m_player.BeginOutputReadLine();
            m_player.BeginErrorReadLine();
            Uid = WaitFor("Lua: logged in as user ").Split(' ')[5].TrimEnd(',');
        }

        public readonly string Uid;

        public string Log
        {
            get { lock (m_log) return m_log.ToString(); }
        }

        void Add(string line)
        {
            if (line != null)
            {
                lock (m_log) m_log.AppendLine(line);
            }
        }

        public void Send(params string[] lines)
        {
            foreach (string line in lines)
            {
                m_player.StandardInput.WriteLine(line);
            }
            m_player.StandardInput.Flush();
        }

        // The first line that holds text, once the Player wrote it.
        public string WaitFor(string text)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < 30)
            {
                Match line = Regex.Match(Log, "^.*" + Regex.Escape(text) + ".*$", RegexOptions.Multiline);
                if (line.Success)
                {
                    return line.Value.TrimEnd('\r');
                }
                Thread.Sleep(50);
            }
            throw new XunitException("no \"" + text + "\" in:\n" + Log);
        }

        public void Quit()
        {
            m_player.StandardInput.Close();
            m_player.WaitForExit(30000);
        }

        public void Dispose()
        {
            if (!m_player.HasExited)
            {
                m_player.Kill(true);
            }
            if (Directory.Exists(m_persistent))
            {
                Directory.Delete(m_persistent, true);
            }
        }
    }

    // Both join room 1 of map 1 (the first is its owner) and the owner begins: both enter the map with the room's
    // four seats, taken in turn by the two accounts.
    static void JoinAndBegin(StartRun run, Game owner, Game other)
    {
        owner.Send("lua JoinRoom(1)");
        Assert.Equal("Lua: Player " + owner.Uid + " joined the room, 1 in it; you are its owner", owner.WaitFor("joined the room"));
        other.Send("lua JoinRoom(1)");
        Assert.Equal("Lua: Player " + other.Uid + " joined the room, 2 in it", other.WaitFor("joined the room"));
        owner.WaitFor("2 in it; you are its owner");
        owner.Send("lua BeginRoom()");
        Assert.Contains("room 1 begin idmap=1 team=" + owner.Uid + ":1001001," + other.Uid + ":1001001," + owner.Uid + ":1002001," + other.Uid + ":1002001",
            run.WaitForServer("room 1 begin"));
        owner.WaitFor("Lua: entered map 1");
        other.WaitFor("Lua: entered map 1");
    }

    // A straight shot up (the arrow points against the drag), once the turn's banner (2 s) is over.
    static readonly string[] ShotUp = { "wait 2.5", "press touch_battle 360 1000", "drag touch_battle 360 700", "drag touch_battle 360 400", "release touch_battle 360 400" };
    const string LogSeat0 = "lua luanet.import_type('UnityEngine.Debug').Log('seat 0 at ' .. tostring(luanet.import_type('MBGame').Instance():GetPlayerByIndex(0).CellPos))";

    // Map 1 is a monster over seat 0 (the owner's first ball), then a boss over seat 1 (the other's): the owner's
    // shot plays out the same in both games, the other shoots next, and the owner's pass wins the map for both.
    [Fact]
    public void EachShotIsPlayedInBothGamesAndThePassWinsForBoth()
    {
        using (StartRun run = new StartRun())
        using (Game owner = new Game(run))
        using (Game other = new Game(run))
        {
            JoinAndBegin(run, owner, other);
            run.WaitForServer("room 1 turn 1 seat 0");
            owner.Send(ShotUp);
            run.WaitForServer("room 1 shot uid=" + owner.Uid + " angle=90");
            run.WaitForServer("room 1 turn 2 seat 1");
            owner.Send(LogSeat0);
            other.Send(LogSeat0);
            string seat0 = owner.WaitFor("seat 0 at (");
            Assert.Equal(seat0, other.WaitFor("seat 0 at ("));
            Assert.DoesNotContain("seat 0 at (2.0, 2.", seat0);
            other.Send(ShotUp);
            run.WaitForServer("room 1 shot uid=" + other.Uid + " angle=90");
            run.WaitForServer("room 1 pass");
            foreach (Game game in new[] { owner, other })
            {
                game.WaitFor("Lua: battle result win");
                game.WaitFor("Lua: map 1 won, money +");
            }
        }
    }

    // Closing the owner's game during the battle: the other is told and leaves the battle.
    [Fact]
    public void TheOwnersExitIsReportedToTheOther()
    {
        using (StartRun run = new StartRun())
        using (Game owner = new Game(run))
        using (Game other = new Game(run))
        {
            JoinAndBegin(run, owner, other);
            owner.Quit();
            other.WaitFor("Lua: the room owner Player " + owner.Uid + " left, the battle ends");
            other.WaitFor("Lua: left the battle");
            run.WaitForServer("room 1 exit uid=" + other.Uid + " members=0");
        }
    }
}
