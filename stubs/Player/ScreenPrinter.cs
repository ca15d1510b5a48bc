// Part of the console player (the host's part, standing in for the Unity player's screen): prints
// what the screen shows, one line an active object that shows something (text, sprite, button,
// input, slider, dropdown, web view, playing audio and particles, the dialog; an image's scale and position
// where they are not the defaults), indented below the nearest shown parent;
// and finds an active object by name for the commands (latest scene first).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StandIn.Player
{
    public static class ScreenPrinter
    {
        public static void Print(TextWriter output)
        {
            output.WriteLine("== screen at " + Engine.time.ToString("0.00", CultureInfo.InvariantCulture) + " s: " + SceneNames());
            output.Write(Snapshot());
        }

        public static string SceneNames()
        {
            return string.Join(", ", Engine.Scenes.Select(s => s.name).ToArray());
        }

        /// <summary>The screen's lines: each scene that shows something, then its objects.</summary>
        public static string Snapshot()
        {
            var sb = new StringBuilder();
            foreach (var scene in Engine.Scenes)
            {
                var lines = Lines(scene);
                if (lines.Count == 0) continue;
                sb.AppendLine("[" + scene.name + "]");
                foreach (var l in lines) sb.AppendLine(l);
            }
            return sb.ToString();
        }

        static List<string> Lines(Scene scene)
        {
            var lines = new List<string>();
            // Indent of each shown object by instance id (objects listed by the engine are used, so their parents are too).
            var depth = new Dictionary<int, int>();
            foreach (var obj in Engine.AllObjects(scene))
            {
                if (!obj.activeInHierarchy) continue;
                var what = Describe(obj);
                if (what.Length == 0) continue;
                int d = 0;
                for (var p = obj.transform.parent; p != null; p = p.parent)
                {
                    int pd;
                    if (depth.TryGetValue(p.gameObject.GetInstanceID(), out pd)) { d = pd + 1; break; }
                }
                depth[obj.GetInstanceID()] = d;
                lines.Add(new string(' ', 2 + 2 * d) + obj.name + ":" + what);
            }
            return lines;
        }

        /// <summary>What the object shows; empty for bare placeholders and containers.</summary>
        static string Describe(GameObject obj)
        {
            var sb = new StringBuilder();
            if (obj.name == "Dialog") sb.Append(" [dialog open]");
            foreach (var c in obj.GetComponents<Component>())
            {
                var b = c as Behaviour;
                if (b != null && !b.enabled) continue;
                if (c is Text) sb.Append(" \"" + Escape(((Text)c).text) + "\"");
                else if (c is Image)
                {
                    var sprite = ((Image)c).sprite;
                    var color = ((Image)c).color;
                    if (sprite != null) sb.Append(" sprite=" + sprite.name);
                    // A plain coloured panel (a fade, the ending's black screen) shows its colour.
                    else if (color.a > 0 && !color.Equals(Color.white)) sb.Append(" color=" + color);
                    // A sized or moved image (the face viewer's size buttons) shows its scale and position, as printed.
                    var t = obj.transform;
                    if (t.localScale.ToString() != Vector3.one.ToString()) sb.Append(" scale=" + t.localScale);
                    if (t.localPosition.ToString() != Vector3.zero.ToString()) sb.Append(" position=" + t.localPosition);
                }
                else if (c is Button) sb.Append(((Button)c).interactable ? " [button]" : " [button, not interactable]");
                else if (c is InputField) sb.Append(" input=\"" + Escape(((InputField)c).text) + "\"" + (((InputField)c).interactable ? "" : " (not interactable)"));
                else if (c is Slider) sb.Append(" slider=" + ((Slider)c).value.ToString("0.###", CultureInfo.InvariantCulture));
                else if (c is Dropdown)
                {
                    var dd = (Dropdown)c;
                    sb.Append(" dropdown=" + dd.value + (dd.value < dd.options.Count ? " \"" + Escape(dd.options[dd.value].text) + "\"" : "") +
                              " of " + dd.options.Count);
                }
                else if (c is AudioSource)
                {
                    var source = (AudioSource)c;
                    if (source.isPlaying && source.clip != null) sb.Append(" playing=" + source.clip.name + (source.loop ? " (loop)" : "") + " volume=" + source.volume.ToString("0.##", CultureInfo.InvariantCulture));
                }
                else if (c is ParticleSystem)
                {
                    if (((ParticleSystem)c).isPlaying) sb.Append(" particles playing at " + obj.transform.localPosition);
                }
                else if (c is WebViewObject)
                {
                    var wv = (WebViewObject)c;
                    sb.Append(" webview url=" + (wv.url ?? "(none)") + (wv.visibility ? " visible" : " hidden"));
                }
                else if (c is EventTrigger && obj.GetComponents<Button>().Length == 0)
                {
                    var ids = ((EventTrigger)c).triggers.Select(e => e.eventID).ToList();
                    if (ids.Contains(EventTriggerType.PointerClick)) sb.Append(" [clickable]");
                    else if (ids.Contains(EventTriggerType.PointerDown) || ids.Contains(EventTriggerType.PointerUp)) sb.Append(" [tappable]");
                }
            }
            return sb.ToString();
        }

        static string Escape(string s)
        {
            return (s ?? "").Replace("\r", "").Replace("\n", "\\n");
        }

        /// <summary>The first active object of that name, latest scene first (null when none).</summary>
        public static GameObject FindActive(string name)
        {
            foreach (var scene in Engine.Scenes.Reverse())
                foreach (var obj in Engine.AllObjects(scene))
                    if (obj.name == name && obj.activeInHierarchy) return obj;
            return null;
        }
    }
}
