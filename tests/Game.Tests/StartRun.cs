using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using Xunit.Sdk;

// The server stand-in and the Player as child processes, as the start script joins them: the server on a free
// loopback port, the Player's HTTP through it (http_proxy) and a fresh persistent folder for each run.
sealed class StartRun : IDisposable
{
    public static readonly string Root = new[] { AppContext.BaseDirectory, Folder() }.SelectMany(Up)
        .First(d => Directory.Exists(Path.Combine(d, "Assets")) && Directory.Exists(Path.Combine(d, "src")));
    public readonly string Persistent = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
    readonly int m_port;
    readonly Process m_server;
    readonly StringBuilder m_serverLog = new StringBuilder();
    readonly StringBuilder m_playerLog = new StringBuilder();
    Process m_player;

    static string Folder([CallerFilePath] string file = "")
    {
        return Path.GetDirectoryName(file);
    }

    static IEnumerable<string> Up(string dir)
    {
        for (; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
        {
            yield return dir;
        }
    }

    // The Player in the main state, logged in and with its main window up.
    public static StartRun InMain(params string[] serverSettings)
    {
        StartRun run = new StartRun(serverSettings);
        run.StartPlayer();
        run.WaitForPlayer("OnProgressFinished");
        return run;
    }

    // What each "show" printed, up to the next command, in order (index 1 is the first).
    public static string[] Shows(string log)
    {
        return System.Text.RegularExpressions.Regex.Split(log, "> show\r?\n").Select(s => s.Split("\n> ")[0]).ToArray();
    }

    public StartRun(params string[] serverSettings)
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        m_port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_server = Launch("GameServer.dll " + m_port + " \"" + Root + "\"", m_serverLog, serverSettings);
        WaitFor(m_serverLog, "listening");
    }

    public string ServerLog
    {
        get { lock (m_serverLog) return m_serverLog.ToString(); }
    }

    public string PlayerLog
    {
        get { lock (m_playerLog) return m_playerLog.ToString(); }
    }

    // A new Player on this run's persistent folder (the previous one must have quit).
    public void StartPlayer()
    {
        lock (m_playerLog)
        {
            m_playerLog.Clear();
        }
        m_player = Launch("Player.dll", m_playerLog, "UNITY_PERSISTENT_PATH=" + Persistent, "UNITY_DATA_PATH=" + Path.Combine(Root, "Assets"),
            "http_proxy=http://127.0.0.1:" + m_port, "no_proxy=");
    }

    public void Send(params string[] lines)
    {
        foreach (string line in lines)
        {
            m_player.StandardInput.WriteLine(line);
        }
        m_player.StandardInput.Flush();
    }

    // The line of the Player's output that holds text, once it is there.
    public string WaitForPlayer(string text)
    {
        return WaitFor(m_playerLog, text);
    }

    public string WaitForServer(string text)
    {
        return WaitFor(m_serverLog, text);
    }

    // Ends the input (a "quit") and waits for the Player to end; returns its whole output.
    public string Quit()
    {
        m_player.StandardInput.Close();
        if (!m_player.WaitForExit(30000))
        {
            throw new XunitException("the Player did not quit:\n" + PlayerLog);
        }
        m_player.WaitForExit();
        return PlayerLog;
    }

    public void Dispose()
    {
        foreach (Process p in new[] { m_player, m_server })
        {
            if (p != null && !p.HasExited)
            {
                p.Kill(true);
            }
        }
        if (Directory.Exists(Persistent))
        {
            Directory.Delete(Persistent, true);
        }
    }

    static Process Launch(string arguments, StringBuilder log, params string[] settings)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", arguments)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        foreach (string setting in settings)
        {
            int eq = setting.IndexOf('=');
            info.Environment[setting.Substring(0, eq)] = setting.Substring(eq + 1);
        }
        Process p = new Process { StartInfo = info };
        DataReceivedEventHandler add = (s, e) =>
        {
            if (e.Data != null)
            {
                lock (log) log.AppendLine(e.Data);
            }
        };
        p.OutputDataReceived += add;
        p.ErrorDataReceived += add;
        p.Start();
        p.BeginOutputReadLine();
        p.BeginErrorReadLine();
        return p;
    }

    static string WaitFor(StringBuilder log, string text)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 30)
        {
            string all;
            lock (log) all = log.ToString();
            int at = all.IndexOf(text, StringComparison.Ordinal);
            if (at >= 0)
            {
                int start = all.LastIndexOf('\n', at) + 1, end = all.IndexOf('\n', at);
                return all.Substring(start, (end < 0 ? all.Length : end) - start).TrimEnd('\r');
            }
            Thread.Sleep(50);
        }
        lock (log) throw new XunitException("no \"" + text + "\" in:\n" + log);
    }
}
