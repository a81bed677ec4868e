/*
 * Converts between RTF and plain text, HTML and PDF, and rebuilds RTF streams. Each RTF writer
 * starts with Header, which sets the font table and the default font and size. The writer appends
 * escaped text and control words, then closes the outer group. ConvertToText is a small
 * hand-written RTF scanner. ConvertToPdf lays out the text it returns on A4 pages, while
 * ConvertToHtml hands RTF to RtfPipe. RebuildRtf patches raw RTF with regular expressions so a
 * rich text box can load it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf
{
    /// <summary>
    /// Converts the rich text (RTF) that the entities store to and from HTML, plain text and PDF,
    /// and rebuilds RTF so that the rich text boxes can load it.
    /// </summary>
    public static class RtfConverter
    {
        /// <summary>
        /// Used by Header when the caller gives no font family, so the font table always names a
        /// font.
        /// </summary>
        private const string FallbackFontFamily = "Segoe UI";

        // Destinations whose content is no document text.
        private static readonly string[] SkippedDestinations =
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "header", "footer", "headerl", "headerr", "footerl", "footerr",
            "listtable", "listoverridetable", "rsidtbl", "generator", "themedata", "colorschememapping", "latentstyles",
            "datastore", "xmlnstbl", "fldinst", "object", "revtbl", "filetbl", "mmathPr", "pgdsctbl", "bkmkstart", "bkmkend"
        };

        /// <summary>True when the text is an RTF document.</summary>
        public static bool IsRTF(string text)
        {
            // Leading whitespace is ignored, but the prefix match is ordinal and case-sensitive,
            // so "{\RTF" is not recognised.
            return text != null && text.TrimStart().StartsWith(@"{\rtf", StringComparison.Ordinal);
        }

        /// <summary>Wraps plain text into an RTF document in the given default font; line breaks become paragraphs.</summary>
        public static string ConvertFromPlainText(string plainText, string defaultFontFamily, double defaultFontSizeInPx)
        {
            // The header leaves the outer group open; the closing brace is appended at the end.
            var rtf = new StringBuilder(Header(defaultFontFamily, defaultFontSizeInPx));
            // CRLF and lone CR are both folded to LF first, so "a\r\nb\rc" gives three lines and
            // two paragraph breaks. Null input gives a single empty line, an empty document in the
            // default font.
            string[] lines = (plainText ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                // A paragraph break goes between lines rather than after each one, so no empty
                // paragraph trails the text.
                if (i > 0)
                    rtf.Append("\\par ");
                AppendEscaped(rtf, lines[i]);
            }
            return rtf.Append('}').ToString();
        }

        /// <summary>The text of an RTF document, paragraphs on lines of their own. Text that is no RTF comes back as it is.</summary>
        public static string ConvertToText(string rtf)
        {
            if (!IsRTF(rtf))
                return rtf;

            var text = new StringBuilder();
            var skipStack = new System.Collections.Generic.Stack<bool>();
            bool skip = false;
            int unicodeSkip = 1, pendingSkip = 0;
            int i = 0;
            while (i < rtf.Length)
            {
                char c = rtf[i];
                if (c == '{') { skipStack.Push(skip); i++; continue; }
                // An unbalanced "}" with an empty stack resets skip to false instead of throwing.
                if (c == '}') { skip = skipStack.Count > 0 && skipStack.Pop(); i++; continue; }
                // Raw line breaks in RTF source are not text; only escaped ones count.
                if (c == '\r' || c == '\n') { i++; continue; }
                if (c != '\\')
                {
                    if (pendingSkip > 0) pendingSkip--;
                    else if (!skip) text.Append(c);
                    i++;
                    continue;
                }
                i++;
                if (i >= rtf.Length) break;
                c = rtf[i];
                if (!char.IsLetter(c))
                {
                    i++;
                    string symbol = null;
                    switch (c)
                    {
                        case '\'':
                            // \'hh is one byte in code page 1252, for example \'e9 gives "é". The
                            // two hex digits are stepped over even when they fail to parse.
                            if (i + 2 <= rtf.Length && int.TryParse(rtf.Substring(i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int code))
                                symbol = Encoding.GetEncoding(1252).GetString(new[] { (byte)code });
                            i += 2;
                            break;
                        // \* marks an optional destination, so the rest of its group is skipped.
                        case '*': skip = true; break;
                        case '~': symbol = " "; break;
                        case '_': symbol = "-"; break;
                        case '\r':
                        // A backslash followed by a raw line break is the same as \par.
                        case '\n': symbol = Environment.NewLine; break;
                        case '\\':
                        case '{':
                        case '}': symbol = c.ToString(); break;
                    }
                    if (symbol != null)
                    {
                        if (pendingSkip > 0) pendingSkip--;
                        else if (!skip) text.Append(symbol);
                    }
                    continue;
                }

                // A control word is a run of letters, then an optional signed number, then at most
                // one space delimiter, which is consumed.
                int start = i;
                while (i < rtf.Length && char.IsLetter(rtf[i])) i++;
                string word = rtf.Substring(start, i - start);
                int paramStart = i;
                if (i < rtf.Length && rtf[i] == '-') i++;
                while (i < rtf.Length && char.IsDigit(rtf[i])) i++;
                // A lone "-" with no digits fails to parse and leaves the parameter null.
                int? param = i > paramStart && int.TryParse(rtf.Substring(paramStart, i - paramStart), out int p) ? p : null;
                if (i < rtf.Length && rtf[i] == ' ') i++;

                if (Array.IndexOf(SkippedDestinations, word) >= 0) { skip = true; continue; }
                if (word == "uc") { unicodeSkip = param ?? 1; continue; }
                string wordText = null;
                switch (word)
                {
                    case "par":
                    case "line":
                    case "sect":
                    case "page":
                    case "row": wordText = Environment.NewLine; break;
                    case "tab":
                    case "cell": wordText = "\t"; break;
                    case "emdash": wordText = "\u2014"; break;
                    case "endash": wordText = "\u2013"; break;
                    case "bullet": wordText = "\u2022"; break;
                    case "lquote": wordText = "\u2018"; break;
                    case "rquote": wordText = "\u2019"; break;
                    case "ldblquote": wordText = "\u201C"; break;
                    case "rdblquote": wordText = "\u201D"; break;
                    case "u":
                        if (param.HasValue)
                        {
                            if (!skip) text.Append((char)(param.Value < 0 ? param.Value + 65536 : param.Value));
                            pendingSkip = unicodeSkip;
                        }
                        continue;
                }
                if (wordText != null && !skip)
                    text.Append(wordText);
            }
            // Trailing paragraph breaks, for example from a final \par, are dropped.
            return text.ToString().TrimEnd('\r', '\n');
        }

        /// <summary>The HTML of an RTF document (formatting, tables and lists kept).</summary>
        public static string ConvertToHtml(string rtf)
        {
            // Non-RTF text is entity-encoded and each line break becomes <br />, so "a<b\nc" gives
            // "a&lt;b<br />c".
            if (!IsRTF(rtf))
                return HtmlEntity.Entitize(rtf ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "<br />");
            return RtfPipe.Rtf.ToHtml(rtf);
        }

        /// <summary>
        /// An RTF document of the given HTML: paragraphs, line breaks, bold, italic, underline,
        /// struck out, sub- and superscript, headings, list items and table cells.
        /// </summary>
        public static string ConvertFromHtml(string html, string defaultFontFamily, double defaultFontSizeInPx)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html ?? string.Empty);
            var body = new StringBuilder();
            bool atParagraphStart = true;
            // atParagraphStart is shared with every recursive call. It drives trimming of leading
            // whitespace and stops block elements from emitting empty paragraphs.
            AppendHtmlNodes(body, document.DocumentNode, ref atParagraphStart);
            string content = body.ToString();
            // Each "\par " is 5 characters. Stripping them stops closing block elements from
            // leaving empty paragraphs at the end.
            while (content.EndsWith("\\par ", StringComparison.Ordinal))
                content = content.Substring(0, content.Length - 5);
            return Header(defaultFontFamily, defaultFontSizeInPx) + content + "}";
        }

        /// <summary>A PDF document (A4 pages) with the text of the RTF document.</summary>
        public static Stream ConvertToPdf(string rtfText)
        {
            // Lets PDFsharp resolve "Arial" from the installed fonts when it runs on Windows.
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            var font = new XFont("Arial", 10);
            var document = new PdfDocument();
            // Sizes are in points. On an A4 page, which is 842 pt high, a new line fits while y +
            // 13 <= 786. Starting at y = 56, that gives 56 lines per page.
            const double margin = 56, lineHeight = 13;
            PdfPage page = null;
            XGraphics graphics = null;
            double y = 0;
            foreach (string paragraph in (ConvertToText(rtfText) ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
            {
                // Tabs become single spaces, and paragraphs are cut at 95 characters, a character
                // count rather than a measured width.
                foreach (string line in WrapLine(paragraph.Replace('\t', ' '), 95))
                {
                    if (graphics == null || y + lineHeight > page.Height.Point - margin)
                    {
                        graphics?.Dispose();
                        page = document.AddPage();
                        page.Size = PdfSharp.PageSize.A4;
                        graphics = XGraphics.FromPdfPage(page);
                        y = margin;
                    }
                    // Adding 10 moves the baseline down so the glyphs sit inside the line slot
                    // that starts at y.
                    graphics.DrawString(line, font, XBrushes.Black, new XPoint(margin, y + 10));
                    y += lineHeight;
                }
            }
            // Ensures the saved document has a page even if no line was drawn.
            if (graphics == null)
                document.AddPage();
            graphics?.Dispose();
            var pdf = new MemoryStream();
            document.Save(pdf, false);
            // Rewound so the caller can read the PDF from the start.
            pdf.Position = 0;
            return pdf;
        }

        /// <summary>
        /// Reads the RTF from the start of the stream (which stays open) and returns it rebuilt in a
        /// new stream: plain text becomes RTF in the default font, a document without a font table
        /// gets the default font, and list paragraphs that point at a list the document does not
        /// define lose that reference and keep their own bullet text, which a rich text box can load.
        /// With onlyIfContainsListsToRepair, a document without such lists comes back unchanged.
        /// </summary>
        public static Stream RebuildRtf(Stream source, string defaultFontFamily = null, double defaultFontSize = 0d, bool onlyIfContainsListsToRepair = false)
        {
            if (source.CanSeek)
                source.Position = 0;
            string rtf;
            // Reads UTF-8 unless a byte order mark says otherwise; the last argument leaves the
            // caller's stream open.
            using (var reader = new StreamReader(source, new UTF8Encoding(false), true, 1024, true))
                rtf = reader.ReadToEnd();

            // Lists need repair when paragraphs use \lsN but the document has no list override
            // table to resolve them.
            bool listsToRepair = IsRTF(rtf) && Regex.IsMatch(rtf, @"\\ls\d") && !rtf.Contains(@"\listoverridetable");
            if (!IsRTF(rtf))
            {
                if (!onlyIfContainsListsToRepair)
                    rtf = ConvertFromPlainText(rtf, defaultFontFamily, defaultFontSize);
            }
            else if (listsToRepair || !onlyIfContainsListsToRepair)
            {
                if (listsToRepair)
                    rtf = Regex.Replace(rtf, @"\\(ls|ilvl)-?\d+ ?", string.Empty);
                if (!string.IsNullOrEmpty(defaultFontFamily) && !rtf.Contains(@"\fonttbl"))
                {
                    // The font table goes right after "{\rtfN". For "{\rtf1\ansi…", headerEnd
                    // stops after the "1".
                    int headerEnd = rtf.IndexOf(@"{\rtf", StringComparison.Ordinal) + 5;
                    while (headerEnd < rtf.Length && char.IsDigit(rtf[headerEnd])) headerEnd++;
                    rtf = rtf.Substring(0, headerEnd) + FontTable(defaultFontFamily, defaultFontSize) + rtf.Substring(headerEnd);
                }
            }
            // Always a new stream without a byte order mark; the source is never changed.
            return new MemoryStream(new UTF8Encoding(false).GetBytes(rtf));
        }

        private static string Header(string fontFamily, double fontSizeInPx)
        {
            // Gives the opening group without its closing brace. The trailing space ends \fsN, or
            // \f0 when no size is given, so text can follow directly.
            return @"{\rtf1\ansi\ansicpg1252" + FontTable(string.IsNullOrEmpty(fontFamily) ? FallbackFontFamily : fontFamily, fontSizeInPx) + @"\pard\plain\f0" + FontSize(fontSizeInPx) + " ";
        }

        private static string FontTable(string fontFamily, double fontSizeInPx)
        {
            // Font 0 is the only font and the default. Its size is appended after the table.
            return @"\deff0{\fonttbl{\f0\fnil " + fontFamily + ";}}" + FontSize(fontSizeInPx);
        }

        // RTF counts font sizes in half points; a pixel is three quarters of a point.
        private static string FontSize(double fontSizeInPx)
        {
            // Half points are pixels times 0.75 times 2, so 16 px gives \fs24, which is 12 pt. A
            // size of 0 or less adds no size word, leaving the reader's default.
            return fontSizeInPx > 0 ? @"\fs" + ((int)Math.Round(fontSizeInPx * 1.5)).ToString(CultureInfo.InvariantCulture) : string.Empty;
        }

        private static void AppendEscaped(StringBuilder rtf, string text)
        {
            foreach (char c in text)
            {
                if (c == '\\' || c == '{' || c == '}') rtf.Append('\\').Append(c);
                else if (c == '\t') rtf.Append("\\tab ");
                else if (c > 127) rtf.Append("\\u").Append(((int)(short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                else rtf.Append(c);
            }
        }

        private static void AppendHtmlNodes(StringBuilder rtf, HtmlNode parent, ref bool atParagraphStart)
        {
            foreach (HtmlNode node in parent.ChildNodes)
            {
                if (node.NodeType == HtmlNodeType.Text)
                {
                    // Entities are decoded and runs of whitespace collapse to one space, as HTML
                    // rendering would show them.
                    string text = Regex.Replace(HtmlEntity.DeEntitize(node.InnerText), @"\s+", " ");
                    // At a paragraph start leading spaces are dropped, so whitespace-only text
                    // between blocks adds nothing.
                    if (atParagraphStart)
                        text = text.TrimStart();
                    if (text.Length == 0)
                        continue;
                    AppendEscaped(rtf, text);
                    atParagraphStart = false;
                    continue;
                }
                if (node.NodeType != HtmlNodeType.Element)
                    continue;

                string name = node.Name.ToLowerInvariant();
                switch (name)
                {
                    case "script":
                    case "style":
                    case "head":
                    case "title":
                        continue;
                    case "br":
                        rtf.Append("\\line ");
                        // A line break starts a new line within the paragraph, so following
                        // leading whitespace is trimmed too.
                        atParagraphStart = true;
                        continue;
                }

                bool block = Regex.IsMatch(name, "^(p|div|h[1-6]|li|tr|table|ul|ol|blockquote|pre)$");
                // A block element closes any open paragraph before it starts and after it ends.
                // Nested blocks therefore produce one break, not several.
                if (block && !atParagraphStart)
                {
                    rtf.Append("\\par ");
                    atParagraphStart = true;
                }
                // Headings h1 to h6 are only made bold; their sizes are not kept.
                string format = name == "b" || name == "strong" || name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]) ? "\\b "
                    : name == "i" || name == "em" ? "\\i "
                    : name == "u" || name == "ins" ? "\\ul "
                    : name == "s" || name == "strike" || name == "del" ? "\\strike "
                    : name == "sub" ? "\\sub "
                    : name == "sup" ? "\\super "
                    : null;
                if (format != null)
                    rtf.Append('{').Append(format);
                if (name == "li")
                {
                    // Items in an ordered list are numbered by their position among the parent's
                    // li elements, so the third item gets "3.\tab ".
                    rtf.Append(node.ParentNode != null && node.ParentNode.Name == "ol"
                        ? (node.ParentNode.Elements("li").ToList().IndexOf(node) + 1).ToString(CultureInfo.InvariantCulture) + ".\\tab "
                        : "\\bullet\\tab ");
                    atParagraphStart = false;
                }
                // Every cell after the first in its row is preceded by a tab, so a row reads
                // "a\tab b\tab c".
                if ((name == "td" || name == "th") && node.ParentNode.ChildNodes.Where(n => n.Name == "td" || n.Name == "th").ToList().IndexOf(node) > 0)
                    rtf.Append("\\tab ");
                AppendHtmlNodes(rtf, node, ref atParagraphStart);
                if (format != null)
                    rtf.Append('}');
                if (block && !atParagraphStart)
                {
                    rtf.Append("\\par ");
                    atParagraphStart = true;
                }
            }
        }

        private static System.Collections.Generic.IEnumerable<string> WrapLine(string line, int width)
        {
            // An empty paragraph still yields one empty line, so blank lines keep their vertical
            // space in the PDF.
            if (line.Length == 0)
                yield return line;
            while (line.Length > 0)
            {
                // Cuts at the last space at or before index width. If that space is at index 0 or
                // there is none, it cuts hard at width. For a 120-character line whose last such
                // space is at 90, the first line is 90 characters.
                int cut = line.Length <= width ? line.Length : line.LastIndexOf(' ', width) > 0 ? line.LastIndexOf(' ', width) : width;
                yield return line.Substring(0, cut);
                // Leading spaces of the remainder are trimmed so wrapped lines do not start with a
                // space.
                line = line.Substring(cut).TrimStart();
            }
        }
    }
}
