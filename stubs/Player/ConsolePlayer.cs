// Part of the console player (the host's part, standing in for the Unity player): loads the first
// scene, runs the engine stand-in's frames on simulated time, prints scene changes and the engine
// log, and carries out the typed commands (show, click, tap, swipe, type, slide, select, key, wait,
// quit). Between commands it runs frames until the screen settles; after a command that changed
// the screen it prints it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StandIn.Player
{
    public class ConsolePlayer
    {
        /// <summary>Frames run at least this long after a command (simulated seconds).</summary>
        const float MinSettle = 2f;
        /// <summary>...and on until nothing happened (scene change, log line, change on the screen) for this long...</summary>
        const float QuietTime = 1f;
        /// <summary>...but no longer than this.</summary>
        const float MaxSettle = 10f;
        const float SwipeDistance = 400f;
        const int SwipeSteps = 4;

        public readonly PlayerSettings settings = new PlayerSettings();
        /// <summary>The scene loaded at start; null goes on with the scenes already loaded.</summary>
        public string firstScene = "Initialize";
        public bool quiet;
        public bool withServer;

        TextWriter output;
        float lastActivity;
        AssetServer server;

        /// <summary>Plays until the input ends or the game quits; prints to writer (standard output when null).</summary>
        public int Run(TextReader input, TextWriter writer = null)
        {
            output = writer ?? Console.Out;
            settings.Refresh();
            if (withServer) StartServer();

            UnityEngine.Application.logMessageReceived += OnLog;
            CalbeTia.SceneManager.KeyUpEvent += OnKeyUp;
            SceneManager.sceneLoaded += (scene, mode) => { lastActivity = Engine.time; output.WriteLine("-- scene loaded: " + scene.name); };
            SceneManager.sceneUnloaded += scene => { lastActivity = Engine.time; output.WriteLine("-- scene unloaded: " + scene.name); };

            output.WriteLine("player: data=" + Settings.persistentDataPath + " language=" + Settings.systemLanguage +
                             " network=" + Settings.internetReachability + " asset_host=" + settings.values["asset_host"]);
            if (firstScene != null) SceneManager.LoadScene(firstScene);
            Settle();
            if (!Engine.QuitRequested) ScreenPrinter.Print(output);

            bool interactive = writer == null && !Console.IsInputRedirected;
            while (!Engine.QuitRequested)
            {
                if (interactive) output.Write("> ");
                var line = input.ReadLine();
                if (line == null) break;
                line = line.TrimStart();
                if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                if (!interactive) output.WriteLine("> " + line);
                if (settings.Refresh())
                    output.WriteLine("player: settings read: network=" + Settings.internetReachability + " language=" + Settings.systemLanguage);
                if (!Command(line)) break;
            }

            if (!Engine.QuitRequested)
            {
                Settle(0f, MaxSettle);
                if (!Engine.QuitRequested) ScreenPrinter.Print(output);
            }
            if (Engine.QuitRequested) output.WriteLine("player: Application.Quit called");
            server?.Stop();
            UnityEngine.Application.logMessageReceived -= OnLog;
            CalbeTia.SceneManager.KeyUpEvent -= OnKeyUp;
            output.Flush();
            return 0;
        }

        void StartServer()
        {
            try
            {
                server = new AssetServer { log = s => output.WriteLine("asset server: " + s) };
                server.Start(settings.AssetPort(), Program.StreamingAndroidPath);
                output.WriteLine("asset server: serving " + Program.StreamingAndroidPath + " on http://127.0.0.1:" + settings.AssetPort() + "/");
            }
            catch (Exception e)
            {
                server = null;
                output.WriteLine("asset server: not started: " + e.Message);
            }
        }

        void OnLog(string condition, string stackTrace, LogType type)
        {
            if (quiet && condition.Contains("elapsed time")) return;
            lastActivity = Engine.time;
            var prefix = type == LogType.Log ? "log: " : type.ToString().ToLowerInvariant() + ": ";
            output.WriteLine(prefix + condition.TrimEnd('\n').Replace("\n", "\n    "));
            if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace))
                foreach (var l in stackTrace.Split('\n').Select(s => s.Trim()).Where(s => s.Length > 0).Take(12))
                    output.WriteLine("    " + l);
        }

        void OnKeyUp(object sender, EventArgs e)
        {
            lastActivity = Engine.time;
            output.WriteLine("-- back key: SceneManager.KeyUpEvent raised");
        }

        /// <summary>One frame; an exception that escapes it is printed as Unity logs it, and play goes on.</summary>
        void Step()
        {
            try { Engine.Frame(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        void Settle() { Settle(MinSettle, MaxSettle); }

        /// <summary>Runs frames for at least min seconds, then until QuietTime passed without a scene change, log line
        /// or change on the screen (max seconds at most).</summary>
        void Settle(float min, float max)
        {
            float start = Engine.time;
            lastActivity = start;
            var screen = ScreenPrinter.Snapshot();
            while (!Engine.QuitRequested)
            {
                float t = Engine.time - start;
                if (t >= max - 1e-4f) break;
                if (t >= min - 1e-4f && Engine.time - lastActivity >= QuietTime - 1e-4f) break;
                Step();
                var now = ScreenPrinter.Snapshot();
                if (now != screen) lastActivity = Engine.time;
                screen = now;
            }
        }

        void RunFor(float seconds)
        {
            float end = Engine.time + seconds - 1e-4f;
            while (Engine.time < end && !Engine.QuitRequested) Step();
        }

        /// <summary>Carries out one command line; false on quit.</summary>
        bool Command(string line)
        {
            var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var cmd = parts[0].ToLowerInvariant();
            var screenBefore = ScreenState();
            switch (cmd)
            {
                case "quit":
                    return false;
                case "show":
                    ScreenPrinter.Print(output);
                    return true;
                case "wait":
                {
                    float seconds;
                    if (parts.Length < 2 || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Error("usage: wait SECONDS");
                        return true;
                    }
                    RunFor(seconds);
                    break;
                }
                case "click":
                {
                    var obj = Need(parts, 2, "click NAME");
                    if (obj == null) return true;
                    if (!Engine.Click(obj)) Error(obj.name + " takes no click (no interactable button, no PointerClick)");
                    Settle();
                    break;
                }
                case "tap":
                {
                    var obj = Need(parts, 2, "tap NAME [x y]");
                    if (obj == null) return true;
                    Vector2 pos = ScreenPoint(obj);
                    float x, y;
                    if (parts.Length >= 4 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                        && float.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
                        pos = new Vector2(x, y);
                    Engine.PointerDownUp(obj, pos);
                    // A tap effect lasts about a second: the screen while it plays.
                    if (ScreenState() != screenBefore) ScreenPrinter.Print(output);
                    Settle();
                    break;
                }
                case "swipe":
                {
                    Vector2 dir;
                    switch (parts.Length > 1 ? parts[1].ToLowerInvariant() : "")
                    {
                        case "left": dir = new Vector2(-1, 0); break;
                        case "right": dir = new Vector2(1, 0); break;
                        case "up": dir = new Vector2(0, 1); break;
                        case "down": dir = new Vector2(0, -1); break;
                        default: Error("usage: swipe left|right|up|down"); return true;
                    }
                    Swipe(dir);
                    Settle();
                    break;
                }
                case "type":
                {
                    var obj = Need(parts, 2, "type NAME TEXT");
                    if (obj == null) return true;
                    var field = Own<InputField>(obj);
                    if (field == null) { Error(parts[1] + " is no input field"); return true; }
                    // The text is the rest of the line after the name and one space (its spaces kept).
                    var afterName = line.IndexOf(parts[1], parts[0].Length, StringComparison.Ordinal) + parts[1].Length;
                    var text = afterName < line.Length ? line.Substring(afterName + 1) : "";
                    field.text = text;
                    field.onEndEdit.Invoke(field.text);
                    Settle();
                    break;
                }
                case "slide":
                {
                    var obj = Need(parts, 3, "slide NAME VALUE");
                    if (obj == null) return true;
                    var slider = Own<Slider>(obj);
                    float v;
                    if (slider == null) { Error(parts[1] + " is no slider"); return true; }
                    if (!float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out v)) { Error("usage: slide NAME VALUE"); return true; }
                    slider.value = v;
                    Settle();
                    break;
                }
                case "select":
                {
                    var obj = Need(parts, 3, "select NAME INDEX");
                    if (obj == null) return true;
                    var dropdown = Own<Dropdown>(obj);
                    int i;
                    if (dropdown == null) { Error(parts[1] + " is no dropdown"); return true; }
                    if (!int.TryParse(parts[2], out i)) { Error("usage: select NAME INDEX"); return true; }
                    dropdown.value = i;
                    Settle();
                    break;
                }
                case "key":
                {
                    KeyCode key;
                    if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out key)) { Error("usage: key escape"); return true; }
                    Engine.PressKey(key);
                    Settle();
                    break;
                }
                default:
                    Error("unknown command '" + parts[0] + "' (show, click, tap, swipe, type, slide, select, key, wait, quit)");
                    return true;
            }
            if (!Engine.QuitRequested && ScreenState() != screenBefore) ScreenPrinter.Print(output);
            return true;
        }

        /// <summary>Pointer down at the screen centre, moved by SwipeDistance over a few frames, then up.</summary>
        void Swipe(Vector2 dir)
        {
            var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
            Engine.SetPointer(true, from);
            Step();
            for (int i = 1; i <= SwipeSteps; i++)
            {
                Engine.SetPointer(true, from + dir * (SwipeDistance * i / SwipeSteps));
                Step();
            }
            Engine.SetPointer(false, from + dir * SwipeDistance);
            Step();
        }

        void Error(string message)
        {
            output.WriteLine("player: " + message);
        }

        GameObject Need(string[] parts, int count, string usage)
        {
            if (parts.Length < count)
            {
                Error("usage: " + usage);
                return null;
            }
            var obj = ScreenPrinter.FindActive(parts[1]);
            if (obj == null) Error("no active object named " + parts[1]);
            return obj;
        }

        static T Own<T>(GameObject obj) where T : Component
        {
            return obj.GetComponents<T>().FirstOrDefault();
        }

        static Vector2 ScreenPoint(GameObject obj)
        {
            var p = obj.transform.position;
            return new Vector2(p.x + Screen.width / 2f, p.y + Screen.height / 2f);
        }

        /// <summary>The loaded scenes and what they show, to tell whether a command changed the screen.</summary>
        static string ScreenState()
        {
            return ScreenPrinter.SceneNames() + ScreenPrinter.Snapshot();
        }
    }
}
