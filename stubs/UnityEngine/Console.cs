// Stand-in for the Unity player's input and screen: typed commands from a reader drive the player (wait,
// back, quit, and the NGUI commands click, press, release, show), and the hardware keys (Input).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public static class Input
    {
        internal static readonly Dictionary<KeyCode, int> downFrames = new Dictionary<KeyCode, int>();

        // The key goes down in the next frame and up in the one after.
        public static void Press(KeyCode key) { downFrames[key] = Time.frameCount + 1; }

        public static bool GetKeyDown(KeyCode key) { int f; return downFrames.TryGetValue(key, out f) && f == Time.frameCount; }
    }

    public static partial class Player
    {
        // Reads commands until quit or the end of the input; each command but wait runs one frame after it.
        public static void Run(TextReader input)
        {
            Frame();
            string line;
            while (!quit && (line = input.ReadLine()) != null)
            {
                var parts = line.Trim().Split(new[] { ' ' }, 2);
                var arg = parts.Length > 1 ? parts[1].Trim() : "";
                switch (parts[0])
                {
                    case "": continue;
                    case "wait": Step(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); continue;
                    case "back": Input.Press(KeyCode.Escape); break;
                    case "quit": Application.Quit(); continue;
                    default:
                        if (!Command(parts[0], arg)) Console.WriteLine("Unknown command: " + line);
                        break;
                }
                Frame();
            }
            if (quit) Console.WriteLine("The application quit.");
            else Application.Quit();
        }

        // NGUI's part: a click or press goes to the active object of that name or path, as a touch would.
        static bool Command(string name, string arg)
        {
            if (name == "show") { Show(); return true; }
            if (name != "click" && name != "press" && name != "release") return false;
            // "NAME N": the Nth active object of that name, as show counts them.
            int space = arg.LastIndexOf(' '), nth;
            var go = (0 < space && int.TryParse(arg.Substring(space + 1), out nth))
                ? GameObject.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>())
                    .Where(t => t.name == arg.Substring(0, space)).Select(t => t.gameObject).ElementAtOrDefault(nth - 1)
                : GameObject.Find(arg);
            if (go == null) { Console.WriteLine("No active object " + arg); return true; }
            if (name == "click") go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage("OnPress", name == "press", SendMessageOptions.DontRequireReceiver);
            return true;
        }

        // Each active panel with its visible labels' texts and its buttons' and toggles' names (a toggle with its state).
        static void Show()
        {
            foreach (var root in GameObject.Roots())
                foreach (var panel in root.GetComponentsInChildren<UIPanel>())
                {
                    var labels = panel.GetComponentsInChildren<UILabel>()
                        .Where(l => l.enabled && l.alpha > 0 && l.text != "" && l.GetComponentInParent<UIPanel>() == panel)
                        .Select(l => l.text.Replace("\n", " "));
                    var buttons = panel.GetComponentsInChildren<MonoBehaviour>()
                        .Where(b => (b is UIButton || b is UIEventTrigger || b is UIToggle) && b.GetComponentInParent<UIPanel>() == panel)
                        .Select(b => b is UIToggle t ? b.name + (t.value ? " [on]" : " [off]") : b.name)
                        .GroupBy(n => n).Select(g => g.Count() == 1 ? g.Key : g.Key + " (" + g.Count() + ")");
                    Console.WriteLine("[" + panel.name + "] " + string.Join(" | ", labels));
                    if (buttons.Any()) Console.WriteLine("  buttons: " + string.Join(", ", buttons));
                }
        }
    }
}
