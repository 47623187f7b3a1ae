using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

using DranoNo.Utils.Events;

namespace DranoNo.Utils.Html
{
    /// <summary>
    /// Holds an HTML page, its offsets and its links. Setting html renders it again: the text
    /// without tags and the list of link targets. Clicking a link raises the link clicked event
    /// with the link's href.
    /// </summary>
    public class HtmlControler : MonoBehaviour
    {
        static readonly Regex TAG = new Regex(@"<!--.*?-->|<\s*(/?)\s*([a-zA-Z][a-zA-Z0-9]*)([^>]*)>", RegexOptions.Singleline);
        static readonly Regex HREF = new Regex(@"\bhref\s*=\s*(?:'([^']*)'|""([^""]*)""|([^\s>'""]+))", RegexOptions.IgnoreCase);
        static readonly Regex SPACES = new Regex(@"\s+");

        LinkClickedEvent linkClickedEvent = new LinkClickedEvent();

        string source = "";
        int horizontalOffset;
        int verticalOffset;

        /// <summary>
        /// The page's text without tags, one line per line break (br) or paragraph.
        /// </summary>
        public string PlainText { get; private set; } = "";

        /// <summary>
        /// The hrefs of the page's links, in page order, each once.
        /// </summary>
        public string[] Links { get; private set; } = new string[0];

        /// <summary>
        /// The HTML source; setting it renders the page again.
        /// </summary>
        public string html
        {
            get { return source; }
            set
            {
                source = value ?? "";
                Render();
            }
        }

        /// <summary>
        /// Offsets of the page from the top left corner of the view, in pixels.
        /// </summary>
        public void SetOffset(int horizontal, int vertical)
        {
            horizontalOffset = horizontal;
            verticalOffset = vertical;
        }

        public UnityEvent<string> GetLinkClickedEvent()
        {
            return linkClickedEvent;
        }

        /// <summary>
        /// Clicks the page's link with this href; an href the page does not hold does nothing.
        /// </summary>
        public void ClickLink(string href)
        {
            if (System.Array.IndexOf(Links, href) >= 0) linkClickedEvent.Invoke(href);
        }

        void Render()
        {
            var lines = new List<string>();
            var line = new StringBuilder();
            var links = new List<string>();
            int at = 0;
            foreach (Match m in TAG.Matches(source))
            {
                AppendText(line, source.Substring(at, m.Index - at));
                at = m.Index + m.Length;

                string name = m.Groups[2].Value.ToLowerInvariant();
                bool closing = m.Groups[1].Length > 0;
                if (name == "br" || (name == "p" && line.ToString().Trim().Length > 0))
                {
                    lines.Add(FinishLine(line));
                }
                else if (name == "a" && !closing)
                {
                    Match h = HREF.Match(m.Groups[3].Value);
                    if (h.Success)
                    {
                        string href = h.Groups[1].Success ? h.Groups[1].Value : h.Groups[2].Success ? h.Groups[2].Value : h.Groups[3].Value;
                        href = System.Net.WebUtility.HtmlDecode(href);
                        if (!links.Contains(href)) links.Add(href);
                    }
                }
            }
            AppendText(line, source.Substring(at));
            lines.Add(FinishLine(line));

            PlainText = string.Join("\n", lines).Trim('\n');
            Links = links.ToArray();
        }

        /// <summary>
        /// Appends text as HTML shows it: runs of white space become one space, entities are decoded.
        /// </summary>
        static void AppendText(StringBuilder line, string text)
        {
            line.Append(System.Net.WebUtility.HtmlDecode(SPACES.Replace(text, " ")));
        }

        /// <summary>
        /// The line's text with runs of spaces (also across tags) made one and its ends trimmed;
        /// the builder is emptied for the next line.
        /// </summary>
        static string FinishLine(StringBuilder line)
        {
            string text = Regex.Replace(line.ToString(), " {2,}", " ").Trim();
            line.Clear();
            return text;
        }
    }
}
