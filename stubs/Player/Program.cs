// The host's part (Unity's player is not here): loads the first scene and runs frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using StandIn.Server;
using UnityEngine;

namespace StandIn.Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string web = null;
            // Each start type is a root of the scene, as a test scene held the game's root and its overlay side by side.
            var start = new List<Type>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--web" && i + 1 < args.Length) web = args[++i];
                else if (Assembly.Load("MelmeRen").GetType(args[i]) is Type t) start.Add(t);
                else
                {
                    Console.Error.WriteLine("usage: Player [--web URL] [ComponentTypeName...]  (no type '" + args[i] + "' in the game)");
                    return 1;
                }
            }
            if (start.Count == 0) start.Add(Assembly.Load("MelmeRen").GetType("PhaseManager"));
            ServerHost host = web == null ? ServerHost.Start() : null;
            // The game's first web address.
            Environment.SetEnvironmentVariable("MELMEREN_WEB_URL", web ?? host.WebUrl);
            foreach (Type t in start) SceneStandIn.Load(t);
            try { Run(); }
            finally { host?.Stop(); }
            return 0;
        }

        static void Frames(int n, bool realTime)
        {
            var clock = Stopwatch.StartNew();
            for (int i = 0; i < n && !SceneStandIn.QuitRequested; i++)
            {
                SceneStandIn.RunFrame();
                int ahead = (int)((i + 1) * SceneStandIn.FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (realTime && ahead > 0) Thread.Sleep(ahead);
            }
        }

        static void Run()
        {
            string line;
            while (!SceneStandIn.QuitRequested && (line = Console.ReadLine()) != null)
            {
                string[] w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0) continue;
                switch (w[0])
                {
                    case "frames": Frames(int.Parse(w[1]), false); break;
                    case "wait": Frames((int)Math.Round(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) / SceneStandIn.FrameTime), true); break;
                    case "click":
                        // With no active object of that name, the OnGUI button of that text (a line break written \n).
                        if (w.Length > 1 && GameObject.Find(w[1]) == null && GUIClick(line.Trim().Substring(5).Trim().Replace("\\n", "\n"))) break;
                        // As NGUI's camera does for a touch: press, release, click.
                        if (Target(w) is GameObject b) { b.SendMessage("OnPress", true); b.SendMessage("OnPress", false); b.SendMessage("OnClick"); }
                        break;
                    case "type":
                        if (Target(w) is GameObject f) f.SendMessage("OnInputText", w.Length > 2 ? w[2] : "");
                        break;
                    case "drag": w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries); Drag(float.Parse(w[1]), float.Parse(w[2]), w.Length > 3 ? Target(w.Skip(2).ToArray()) : null); break;
                    case "key":
                        if (w.Length > 1 && w[1] == "back") { Input.PressKey(KeyCode.Escape); Frames(1, false); }
                        break;
                    case "screen": Console.Write(SceneStandIn.ScreenText()); Console.WriteLine("--"); break;
                    case "quit": return;
                    default: Console.WriteLine("unknown command: " + line); break;
                }
            }
        }

        // The button answers in the next frame's OnGUI pass and the pass after shows what it changed; false when no
        // button showed that text.
        static bool GUIClick(string text)
        {
            GUI.clicked = text;
            Frames(1, false);
            bool hit = GUI.clicked == null;
            GUI.clicked = null;
            if (hit) Frames(1, false);
            return hit;
        }

        static GameObject Target(string[] w)
        {
            GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
            if (go == null) Console.WriteLine("no active object: " + (w.Length > 1 ? w[1] : ""));
            return go;
        }

        // A swipe: the touch goes down low in the middle of the screen, moves by (dx, dy) pixels over 10 frames, and lifts.
        // With a NAME the touch begins on that object: the UI camera's raycast hits it while the touch is down.
        static void Drag(float dx, float dy, GameObject on)
        {
            UICamera.touchedObject = on;
            var from = new Vector3(Screen.width / 2f, Screen.height / 4f, 0);
            for (int i = 0; i <= 10; i++)
            {
                Input.SetTouch(from + new Vector3(dx, dy, 0) * (i / 10f), true);
                Frames(1, false);
            }
            Input.SetTouch(from + new Vector3(dx, dy, 0), false);
            UICamera.touchedObject = null;
            Frames(1, false);
        }
    }
}
