using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DranoNo.Utils.Html;

namespace Host
{
    /// <summary>
    /// One run of the program: the scene, the frame loop and the user's commands (one a line; a frame
    /// runs after each). Execute returns what the command prints.
    /// </summary>
    public class Session
    {
        /// <summary>Frames per second: in real time a frame starts no sooner than 1/60 s after the one before.</summary>
        const int FramesPerSecond = 60;

        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        double lastFrame;

        public Scene Scene { get; }
        public bool Done { get; private set; }

        readonly bool realTime;

        /// <summary>With realTime false every frame lasts 1/60 s and none waits for the clock, so a script gives the same screen every run.</summary>
        public Session(bool realTime = true)
        {
            this.realTime = realTime;
            Engine.Reset();
            // The view service must be registered before any page view model exists.
            Tortaria.Controls.ViewAbstraction.UnityViewServiceImpl.EnsureServiceInstance();
            Scene = new Scene();
            foreach (GameObject root in Engine.Roots) RecordWidths((RectTransform)root.transform);
            Frames();
        }

        public static void Run(TextReader input, TextWriter output)
        {
            var session = new Session();
            string line;
            while (!session.Done && (line = input.ReadLine()) != null)
            {
                string text = session.Execute(line);
                if (text.Length > 0) output.Write(text);
            }
        }

        /// <summary>A frame, and another when it showed objects not started yet, so the screen shows them ready.</summary>
        void Frames()
        {
            Frame();
            if (Engine.StartPending) Frame();
        }

        void Frame()
        {
            double early = lastFrame + 1.0 / FramesPerSecond - clock.Elapsed.TotalSeconds;
            if (realTime && early > 0) Thread.Sleep(TimeSpan.FromSeconds(early));
            double now = clock.Elapsed.TotalSeconds;
            Engine.RunFrame(realTime ? (float)(now - lastFrame) : 1f / FramesPerSecond);
            lastFrame = now;
        }

        public string Execute(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            string said;
            try { said = Do(words, line.Trim()); }
            catch (FormatException) { said = "not a number in: " + line.Trim(); }
            if (Done) return "";
            Frames();
            return said.Length == 0 ? "" : said + "\n";
        }

        string Do(string[] w, string line)
        {
            string arg = w.Length > 1 ? w[1] : "";
            switch (w[0])
            {
                case "show": return Show();
                case "quit": Done = true; return "";
                case "click": return Click(arg);
                case "drag": return w.Length < 3 ? "usage: drag PATH VALUE" : Drag(arg, Number(w[2]));
                case "type": return w.Length < 2 ? "usage: type PATH TEXT" : Type(arg, line.Substring(line.IndexOf(arg, 4) + arg.Length).TrimStart());
                case "key": if (arg != "escape") return "unknown key: " + arg; Engine.PressKey(KeyCode.Escape); return "";
                case "swipe": return Swipe(arg);
                case "link": return Link(arg);
                case "resize": if (w.Length < 3) return "usage: resize W H"; Engine.SetScreenSize((int)Number(arg), (int)Number(w[2])); return "";
                case "wait":
                    // In real time frames run until the time is up (the frame after the command comes just after);
                    // otherwise as many frames as the time holds.
                    double end = clock.Elapsed.TotalSeconds + Number(arg);
                    int frames = (int)Math.Round(Number(arg) * FramesPerSecond);
                    for (int i = 0; realTime ? lastFrame + 1.0 / FramesPerSecond <= end : i < frames; i++) Frame();
                    return "";
                default: return "unknown command: " + w[0] + " (show, click, drag, type, key escape, swipe, link, resize, wait, quit)";
            }
        }

        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>The object at a path of names from the root, '/'-separated, "Name#n" the n-th (1-based) of that name; null if none.</summary>
        public static GameObject Find(string path)
        {
            IEnumerable<Transform> level = Engine.Roots.Select(r => r.transform);
            Transform at = null;
            foreach (string part in path.Split('/'))
            {
                int hash = part.LastIndexOf('#'), n = 1;
                string name = hash > 0 && int.TryParse(part.Substring(hash + 1), out n) ? part.Substring(0, hash) : part;
                at = level.Where(t => t.gameObject.name == name).Skip(Math.Max(n, 1) - 1).FirstOrDefault();
                if (at == null) return null;
                level = Enumerable.Range(0, at.childCount).Select(at.GetChild);
            }
            return at.gameObject;
        }

        /// <summary>An object's step in a path: its name, with "#n" (1-based) when siblings share the name.</summary>
        static string Step(Transform t)
        {
            IEnumerable<Transform> siblings = t.parent == null ? Engine.Roots.Select(r => r.transform) : Enumerable.Range(0, t.parent.childCount).Select(t.parent.GetChild);
            List<Transform> same = siblings.Where(x => x.gameObject.name == t.gameObject.name).ToList();
            return same.Count > 1 ? t.gameObject.name + "#" + (same.IndexOf(t) + 1) : t.gameObject.name;
        }

        /// <summary>The control at path when a user can act on it now; otherwise why not.</summary>
        static T Control<T>(string path, out string why) where T : Selectable
        {
            GameObject go = Find(path);
            T c = go == null ? null : go.GetComponent<T>();
            why = go == null ? "no object at " + path
                : c == null ? "no " + typeof(T).Name.ToLowerInvariant() + " at " + path
                : !go.activeInHierarchy ? path + " is not on screen"
                : !c.enabled || !c.interactable ? path + " cannot be used now"
                : null;
            return why == null ? c : null;
        }

        string Click(string path)
        {
            var toggle = Find(path)?.GetComponent<Toggle>();
            if (toggle != null)
            {
                if (Control<Toggle>(path, out string whyNot) == null) return whyNot;
                toggle.OnPointerClick(new PointerEventData());
                return "";
            }
            Button b = Control<Button>(path, out string why);
            if (b == null) return why;
            b.OnPointerClick(new PointerEventData());
            return "";
        }

        /// <summary>The event system's drag: the value, OnDrag to every drag handler, a frame, then OnEndDrag.</summary>
        string Drag(string path, float value)
        {
            Slider s = Control<Slider>(path, out string why);
            if (s == null) return why;
            s.value = value;
            var data = new PointerEventData { pointerDrag = s.gameObject };
            foreach (IDragHandler h in s.GetComponents<IDragHandler>()) h.OnDrag(data);
            Frame();
            foreach (IEndDragHandler h in s.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
            return "";
        }

        string Type(string path, string text)
        {
            InputField f = Control<InputField>(path, out string why);
            if (f == null) return why;
            f.text = text;
            return "";
        }

        /// <summary>A finger across the middle of the screen: pressed in one frame, lifted in the next.</summary>
        string Swipe(string direction)
        {
            if (direction != "left" && direction != "right") return "swipe left or swipe right";
            float from = Screen.width * 0.8f, to = Screen.width * 0.2f;
            if (direction == "right") (from, to) = (to, from);
            Engine.Pointer(from, Screen.height / 2f, true);
            Frame();
            Engine.Pointer(to, Screen.height / 2f, false);
            return "";
        }

        string Link(string href)
        {
            HtmlControler page = UnityEngine.Object.FindObjectOfType<HtmlControler>();
            if (page == null) return "no HTML page on screen";
            if (!page.Links.Contains(href)) return "no link " + href + " on the page (links: " + string.Join(" ", page.Links) + ")";
            page.ClickLink(href);
            return "";
        }

        // ---- show ---------------------------------------------------------------------------------

        /// <summary>What the screen shows: one line per active object that shows something.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            sb.Append("screen ").Append(Screen.width).Append('x').Append(Screen.height).Append(' ').Append(Screen.orientation);
            foreach (GameObject root in Engine.Roots) Show(root, Step(root.transform), sb);
            return sb.ToString();
        }

        void Show(GameObject go, string path, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (group != null && group.alpha == 0f) return;
            bool labelled = false;
            foreach (Component c in go.GetComponents<Component>())
            {
                string what = Describe(c);
                if (what != null) sb.Append('\n').Append(path).Append(": ").Append(what);
                labelled |= c is Button || c is Toggle || c is InputField;
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject child = go.transform.GetChild(i).gameObject;
                if (labelled && child.GetComponent<Text>() != null) continue;
                Show(child, path + "/" + Step(child.transform), sb);
            }
        }

        /// <summary>The widths the scene was built with; show prints a width changed since.</summary>
        readonly Dictionary<RectTransform, float> builtWidths = new Dictionary<RectTransform, float>();

        void RecordWidths(RectTransform r) { builtWidths[r] = r.rect.width; for (int i = 0; i < r.childCount; i++) RecordWidths((RectTransform)r.GetChild(i)); }

        string Describe(Component c)
        {
            switch (c)
            {
                case RectTransform r: return builtWidths.TryGetValue(r, out float w) && w != r.rect.width ? "width " + r.rect.width.ToString(CultureInfo.InvariantCulture) : null;
                case Text t: return t.enabled ? Quote(t.text) : null;
                case Button b: return "button " + Quote(LabelOf(b)) + (b.enabled && b.interactable ? "" : " (cannot be clicked)");
                case Toggle t: return "toggle " + Quote(LabelOf(t)) + (t.isOn ? " on" : " off") + (t.enabled && t.interactable ? "" : " (locked)");
                case Slider s: return string.Format(CultureInfo.InvariantCulture, "slider {0:G4} in [{1:G4}, {2:G4}]{3}", s.value, s.minValue, s.maxValue, s.interactable ? "" : " (locked)");
                case InputField f: return "input " + Quote(f.text) + " colour " + Hex(f.textComponent != null ? f.textComponent.color : Color.black);
                case Image i: return "image " + (i.enabled ? "shown" : "hidden") + (i.transform.localEulerAngles.z == 0 ? "" : string.Format(CultureInfo.InvariantCulture, " turned {0:G3}°", i.transform.localEulerAngles.z));
                case RawImage r: return r.enabled ? "picture" + Picture(r.texture as Texture2D) : null;
                case Animator a: return a.playing.Length > 0 ? "animation " + a.playing : null;
                case HtmlControler h:
                    return "html page\n  " + h.PlainText.Replace("\n", "\n  ") + "\n  links: " + (h.Links.Length > 0 ? string.Join(" ", h.Links) : "none");
                default: return null;
            }
        }

        static string LabelOf(Component c) { Text t = c.GetComponentInChildren<Text>(); return t == null ? "" : t.text; }

        static string Quote(string s) { return "\"" + s + "\""; }

        static string Hex(Color c) { Color32 k = c; return string.Format("#{0:X2}{1:X2}{2:X2}", k.r, k.g, k.b); }

        /// <summary>Columns and rows of the text picture of a texture.</summary>
        const int PictureColumns = 40, PictureRows = 10;

        /// <summary>A character per cell: blank where the texture is empty, else the colour that fills most of it (r, b, g for grey, # other).</summary>
        static string Picture(Texture2D tex)
        {
            if (tex == null) return " (none)";
            Color32[] px = tex.GetPixels32();
            var sb = new StringBuilder();
            for (int row = PictureRows - 1; row >= 0; row--)
            {
                sb.Append("\n  |");
                for (int col = 0; col < PictureColumns; col++)
                {
                    var count = new Dictionary<char, int>();
                    for (int y = row * tex.height / PictureRows; y < (row + 1) * tex.height / PictureRows; y++)
                        for (int x = col * tex.width / PictureColumns; x < (col + 1) * tex.width / PictureColumns; x++)
                        {
                            Color32 p = px[y * tex.width + x];
                            if (p.a == 0) continue;
                            char k = p.r > 200 && p.g < 80 && p.b < 80 ? 'r' : p.b > 200 && p.r < 80 && p.g < 80 ? 'b'
                                : Math.Abs(p.r - p.g) < 20 && Math.Abs(p.g - p.b) < 20 && p.r > 60 && p.r < 200 ? 'g' : '#';
                            count[k] = count.GetValueOrDefault(k) + 1;
                        }
                    sb.Append(count.Count == 0 ? ' ' : count.OrderByDescending(e => e.Value).First().Key);
                }
                sb.Append('|');
            }
            return sb.ToString();
        }
    }
}
