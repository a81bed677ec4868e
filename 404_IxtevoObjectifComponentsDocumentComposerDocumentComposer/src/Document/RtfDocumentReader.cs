/*
 * Converts RTF to HTML, then walks the HTML tree recursively and appends Word paragraphs and runs
 * to the end of the given body. Bold, italic and underline are passed down the recursion as flags,
 * so an element inherits its ancestors' formatting. Exactly one paragraph is open at a time. Block
 * elements close it before and after their content, and Current opens a new one only when
 * something is written. Line breaks come only from br elements, because newlines in the text are
 * dropped.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using HtmlAgilityPack;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// Writes rich text (RTF) into a document body as Word paragraphs: its paragraphs, headings, list
    /// items (with a bullet) and table rows (cells parted by tabs), their line breaks, and bold, italic
    /// and underlined text. The RTF is read through its HTML (RtfPipe).
    /// </summary>
    internal class RtfDocumentReader
    {
        private readonly W.Body body;
        /// <summary>
        /// Null means the next write starts a new paragraph at the end of the body.
        /// </summary>
        private W.Paragraph paragraph;

        private RtfDocumentReader(W.Body body)
        {
            this.body = body;
        }

        public static void Read(string rtf, W.Body body)
        {
            var html = new HtmlDocument();
            html.LoadHtml(RtfConverter.ConvertToHtml(rtf));
            // The walk starts at the document root with no formatting.
            new RtfDocumentReader(body).Walk(html.DocumentNode, false, false, false);
        }

        private void Walk(HtmlNode node, bool bold, bool italic, bool underline)
        {
            foreach (var child in node.ChildNodes)
            {
                if (child.NodeType == HtmlNodeType.Text)
                {
                    // Source newlines are HTML whitespace and are removed. Entities are decoded,
                    // so "&amp;" becomes "&".
                    Write(HtmlEntity.DeEntitize(child.InnerText).Replace("\r", string.Empty).Replace("\n", string.Empty), bold, italic, underline);
                    continue;
                }
                if (child.NodeType != HtmlNodeType.Element)
                {
                    continue;
                }
                string name = child.Name.ToLowerInvariant();
                // Spaces are removed and the text lowercased, so "Font-Weight: Bold" also matches
                // the checks below.
                string style = (child.GetAttributeValue("style", string.Empty) ?? string.Empty).Replace(" ", string.Empty).ToLowerInvariant();
                // Any two-character name of h followed by a digit counts as a heading and is bold,
                // as are table header cells.
                bool childBold = bold || name == "b" || name == "strong" || name == "th" || (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]))
                                 || style.Contains("font-weight:bold") || style.Contains("font-weight:700");
                bool childItalic = italic || name == "i" || name == "em" || style.Contains("font-style:italic");
                bool childUnderline = underline || name == "u" || style.Contains("text-decoration:underline");
                switch (name)
                {
                    // The content of these elements is neither walked nor written.
                    case "style":
                    case "script":
                    case "head":
                    case "title":
                        break;
                    case "br":
                        // The break goes into the open paragraph, creating one if none is open.
                        Current().AppendChild(new W.Run(new W.Break()));
                        break;
                    case "p":
                    case "li":
                    case "tr":
                    case "h1":
                    case "h2":
                    case "h3":
                    case "h4":
                    case "h5":
                    case "h6":
                        // An empty paragraph is created even when the element holds no text, so an
                        // empty p keeps its blank line. Clearing it afterwards makes any following
                        // text start a new paragraph.
                        paragraph = null;
                        Current();
                        if (name == "li")
                        {
                            // The bullet and its tab are written unformatted, ahead of the item's
                            // own runs.
                            Write("\u2022\t", false, false, false);
                        }
                        Walk(child, childBold, childItalic, childUnderline);
                        paragraph = null;
                        break;
                    case "div":
                    case "ul":
                    case "ol":
                    case "table":
                        // Containers close the open paragraph but create none of their own; their
                        // children create paragraphs as needed.
                        paragraph = null;
                        Walk(child, childBold, childItalic, childUnderline);
                        paragraph = null;
                        break;
                    case "td":
                    case "th":
                        // A tab precedes a cell only once the row's paragraph holds a run. The
                        // first cell therefore gets no leading tab, and neither do cells before
                        // the first one with text.
                        if (paragraph != null && paragraph.Elements<W.Run>().Any())
                        {
                            Write("\t", false, false, false);
                        }
                        Walk(child, childBold, childItalic, childUnderline);
                        break;
                    default:
                        Walk(child, childBold, childItalic, childUnderline);
                        break;
                }
            }
        }

        private W.Paragraph Current()
        {
            // The paragraph is created lazily and appended at the end of the body.
            return paragraph ?? (paragraph = body.AppendChild(new W.Paragraph()));
        }

        private void Write(string text, bool bold, bool italic, bool underline)
        {
            // Empty text yields no run, so stripped whitespace-only nodes leave nothing behind.
            if (text.Length == 0)
            {
                return;
            }
            var run = new W.Run();
            if (bold || italic || underline)
            {
                var properties = run.AppendChild(new W.RunProperties());
                if (bold)
                    properties.Append(new W.Bold());
                if (italic)
                    properties.Append(new W.Italic());
                if (underline)
                    properties.Append(new W.Underline { Val = W.UnderlineValues.Single });
            }
            // Each tab becomes a tab element inside the same run, so "a\tb" gives Text "a", a tab,
            // then Text "b", and empty parts add no Text.
            var parts = text.Split('\t');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                    run.Append(new W.TabChar());
                if (parts[i].Length > 0)
                    run.Append(new W.Text(parts[i]) { Space = SpaceProcessingModeValues.Preserve });
            }
            Current().AppendChild(run);
        }
    }
}
