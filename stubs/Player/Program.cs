// The start of the game on this machine, doing Unity's part: it loads the start scene
// (Assets/Resources/Scenes/Start.prefab), runs the frame loop at 30 frames a second and carries out a player's
// commands from standard input, one a line, between frames.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
    const double FrameTime = 1.0 / 30;
    const string Usage = "commands: tap NAME | press NAME X Y | drag NAME X Y | release NAME X Y | key NAME | focus on|off | wait SECONDS | lua CHUNK | show | quit";
    static readonly BlockingCollection<string> s_input = new BlockingCollection<string>();
    static readonly Stopwatch s_clock = Stopwatch.StartNew();
    static double s_waitUntil;

    static void Main()
    {
        // As Unity does, the script assemblies are loaded before the scene, so components are found by name.
        foreach (AssemblyName name in Assembly.GetEntryAssembly().GetReferencedAssemblies())
        {
            Assembly.Load(name);
        }
        EngineLoop.LoadScene(() => UnityEngine.Object.Instantiate(Resources.Load("Scenes/Start")).name = "Start");
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                s_input.Add(line);
            }
            s_input.Add("quit");
        }) { IsBackground = true }.Start();
        GAMESTATE state = GAMESTATE.NONE;
        double last = s_clock.Elapsed.TotalSeconds;
        while (!Application.quitRequested)
        {
            string line;
            if (s_clock.Elapsed.TotalSeconds >= s_waitUntil && s_input.TryTake(out line))
            {
                Run(line);
            }
            double now = s_clock.Elapsed.TotalSeconds;
            EngineLoop.Frame((float)(now - last));
            last = now;
            GameProcedure game = GameProcedure.Instance();
            if (game != null && game.GetCurState() != state)
            {
                state = game.GetCurState();
                Console.WriteLine("state " + state);
            }
            double rest = last + FrameTime - s_clock.Elapsed.TotalSeconds;
            if (rest > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }
    }

    // NAME is an active object ("-" for none); X Y are screen pixels from the bottom left.
    static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line.Trim());
        try
        {
            bool pointer = w[0] == "tap" || w[0] == "press" || w[0] == "drag" || w[0] == "release";
            GameObject go = pointer && w[1] != "-" ? GameObject.Find(w[1]) : null;
            if (pointer && go == null && (w[0] == "tap" || w[1] != "-"))
            {
                Console.WriteLine("no active object " + w[1]);
                return;
            }
            switch (w[0])
            {
                case "tap":
                    UICamera.Click(go);
                    break;
                case "press":
                case "drag":
                case "release":
                    Vector3 pos = new Vector3(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture), 0f);
                    Vector3 delta = pos - Input.mousePosition;
                    Input.SetMousePosition(pos);
                    if (w[0] != "drag")
                    {
                        Input.SetMouseButton(0, w[0] == "press");
                    }
                    if (go != null && w[0] == "drag")
                    {
                        UICamera.Drag(go, delta);
                    }
                    else if (go != null)
                    {
                        UICamera.Press(go, w[0] == "press");
                    }
                    break;
                case "key":
                    Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    break;
                case "lua":
                    if (LuaSystem.Instance() == null)
                    {
                        Console.WriteLine("Lua is not running yet");
                        break;
                    }
                    LuaSystem.Instance().RunScript(line.Trim().Substring(3));
                    break;
                case "focus":
                    // The player leaves the game (off) or comes back to it (on), as with the device's home button.
                    EngineLoop.SendToAll("OnApplicationPause", w[1] == "off");
                    EngineLoop.SendToAll("OnApplicationFocus", w[1] == "on");
                    break;
                case "wait":
                    s_waitUntil = s_clock.Elapsed.TotalSeconds + double.Parse(w[1], CultureInfo.InvariantCulture);
                    break;
                case "show":
                    foreach (Transform root in UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Where(t => t.parent == null))
                    {
                        Show(root, 0);
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine(Usage);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Usage);
        }
    }

    // One line an active object, indented by depth: name, "label text", [sprite name], =slider value.
    static void Show(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        UILabel label = t.GetComponent<UILabel>();
        UISprite sprite = t.GetComponent<UISprite>();
        UISlider slider = t.GetComponent<UISlider>();
        Console.WriteLine(new string(' ', 2 * depth) + t.name + (label != null ? " \"" + label.text + "\"" : "")
            + (sprite != null ? " [" + sprite.spriteName + "]" : "") + (slider != null ? " =" + slider.value.ToString("0.00", CultureInfo.InvariantCulture) : ""));
        foreach (Transform child in t)
        {
            Show(child, depth + 1);
        }
    }
}
