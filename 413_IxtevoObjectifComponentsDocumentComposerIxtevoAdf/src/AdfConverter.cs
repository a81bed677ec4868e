/*
 * Converts rich text to the JSON document tree the nodes model and back again. RtfToAdf first
 * turns the RTF into HTML with RtfConverter, parses it with HtmlAgilityPack, and lets an
 * AdfBuilder walk the HTML into AdfNode blocks. The builder also collects the embedded images and
 * any messages along the way. AdfToRtf reads the ADF with Newtonsoft.Json and lets an RtfWriter
 * append RTF for each JSON node to one StringBuilder. Each call makes its own builder or writer,
 * so no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf.Nodes.TopLevelBlockNodes;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoAdf
{
    /// <summary>
    /// Converts between the rich text (RTF) that the entities store and the Atlassian Document
    /// Format (ADF) that Jira Cloud takes and gives for its text fields
    /// (https://developer.atlassian.com/cloud/jira/platform/apis/document/structure/).
    /// </summary>
    public static class AdfConverter
    {
        /// <summary>
        /// Used when AdfToRtf gets a null or empty font family.
        /// </summary>
        private const string FallbackFontFamily = "Segoe UI";

        /// <summary>
        /// An ADF document of the RTF: paragraphs, headings, lists, tables, line breaks, bold,
        /// italic, underlined and struck-out text, links and images. Each image becomes a media node
        /// whose URL is still empty; it is listed in adfMediaInfos with its content, to be uploaded.
        /// Images that can't be read are left out, with a message.
        /// </summary>
        public static AdfDoc RtfToAdf(string rtf, string sourceKey, string propertyName, out List<AdfMediaInfo> adfMediaInfos, out List<string> synchronizationMessages)
        {
            var html = new HtmlDocument();
            // A null RTF is converted as an empty string, which gives an empty document rather
            // than an exception here.
            html.LoadHtml(RtfConverter.ConvertToHtml(rtf ?? string.Empty));

            var builder = new AdfBuilder(sourceKey, propertyName);
            var document = new AdfDoc();
            // The HTML root holds html, head and body; AppendBlocks walks through html and body as
            // containers and skips head, so the body's blocks land straight in document.Content.
            builder.AppendBlocks(html.DocumentNode, document.Content);

            // The builder fills these lists while AppendBlocks runs, so they are read only once
            // the walk is done.
            adfMediaInfos = builder.MediaInfos;
            synchronizationMessages = builder.Messages;
            return document;
        }

        /// <summary>
        /// An RTF document of the ADF in the given default font (size in pixels). Media nodes are
        /// embedded from imagesByMediaId by their id; a PNG or JPEG image is drawn, other media are
        /// left out. Text that is no ADF JSON is taken as plain text.
        /// </summary>
        public static string AdfToRtf(string adf, Dictionary<string, byte[]> imagesByMediaId, string fontFamily, double? fontSize)
        {
            // \fs takes half-points and one pixel is 0.75 pt, so pixels times 1.5 gives
            // half-points: 14 px gives \fs21 (10.5 pt). A null or non-positive size fails the
            // lifted comparison, and no size command is written.
            string fontSizeCommand = fontSize > 0 ? @"\fs" + ((int)Math.Round(fontSize.Value * 1.5)).ToString(CultureInfo.InvariantCulture) : string.Empty;
            // A null image map becomes an empty one, so every media node then finds no image and
            // is left out.
            var writer = new RtfWriter(fontSizeCommand, imagesByMediaId ?? new Dictionary<string, byte[]>());
            // The font table holds a single font, number 0, which \deff0 makes the default and
            // StartParagraph selects with \f0.
            writer.Rtf.Append(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0\fnil ")
                .Append(string.IsNullOrEmpty(fontFamily) ? FallbackFontFamily : fontFamily).Append(";}}");

            // ParseAdf gives null for text that is not an ADF doc, which selects the plain-text
            // branch below.
            JToken document = ParseAdf(adf);
            if (document != null)
            {
                writer.AppendBlocks(document["content"], 0);
            }
            else
            {
                // Each line of the text becomes one paragraph: "a\r\nb" gives the paragraphs "a"
                // and "b", and a null text gives one empty paragraph.
                foreach (string line in (adf ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
                {
                    writer.StartParagraph(0);
                    writer.AppendEscaped(line);
                    writer.Rtf.Append(@"\par ");
                }
            }

            string content = writer.Rtf.ToString();
            // Every block ends with "\par ", which would leave an empty paragraph at the end; all
            // such trailing markers are cut. For "x\par \par " only "x" is left.
            while (content.EndsWith(@"\par ", StringComparison.Ordinal))
            {
                content = content.Substring(0, content.Length - 5);
            }
            // Closes the group opened by {\rtf1 in the header.
            return content + "}";
        }

        private static JToken ParseAdf(string adf)
        {
            // A cheap check first, so plain text such as "Hello" never reaches the JSON parser and
            // its exception.
            if (string.IsNullOrWhiteSpace(adf) || !adf.TrimStart().StartsWith("{", StringComparison.Ordinal))
            {
                return null;
            }
            try
            {
                var token = JToken.Parse(adf);
                // Valid JSON whose type is not "doc", such as {"a":1}, also gives null, so
                // AdfToRtf writes the JSON text out as plain lines.
                return (string)token["type"] == "doc" ? token : null;
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the ADF nodes of the HTML that RtfPipe makes of an RTF document.
        /// </summary>
        private class AdfBuilder
        {
            /// <summary>
            /// Matches lower-cased tag names; group 1 holds the heading level, 1 to 6.
            /// </summary>
            private static readonly Regex Heading = new Regex("^h([1-6])$");
            /// <summary>
            /// Group 1 is the image subtype, such as "png", and group 2 is the base64 payload.
            /// Singleline lets the payload span line breaks.
            /// </summary>
            private static readonly Regex DataUri = new Regex(@"^data:image/(\w+);base64,(.+)$", RegexOptions.Singleline);

            private readonly string _sourceKey;
            private readonly string _propertyName;

            public AdfBuilder(string sourceKey, string propertyName)
            {
                _sourceKey = sourceKey;
                _propertyName = propertyName;
            }

            public List<AdfMediaInfo> MediaInfos { get; } = new List<AdfMediaInfo>();

            public List<string> Messages { get; } = new List<string>();

            /// <summary>
            /// Block elements become block nodes; text and inline elements between them are
            /// gathered into paragraphs.
            /// </summary>
            public void AppendBlocks(HtmlNode parent, List<AdfNode> blocks)
            {
                // The paragraph that loose text and inline elements between block elements are
                // gathered into. Every block element resets it, so the next loose node starts a
                // new paragraph.
                InlineTarget loose = null;
                foreach (HtmlNode node in parent.ChildNodes)
                {
                    string name = node.NodeType == HtmlNodeType.Element ? node.Name.ToLowerInvariant() : null;
                    Match heading = name != null ? Heading.Match(name) : Match.Empty;
                    // "<h2>" gives a heading node with level 2, and "<p>" gives a paragraph. It is
                    // added before its inlines are appended, so InsertBlock can find it as the
                    // last block and replace it.
                    if (name == "p" || heading.Success)
                    {
                        loose = null;
                        AdfNode block = heading.Success
                            ? new AdfBlockNode("heading", new Dictionary<string, object> { { "level", int.Parse(heading.Groups[1].Value, CultureInfo.InvariantCulture) } })
                            : new AdfParagraph();
                        blocks.Add(block);
                        AppendInlines(node, new List<AdfMark>(), new InlineTarget(block, blocks));
                    }
                    else if (name == "ul" || name == "ol")
                    {
                        loose = null;
                        blocks.Add(CreateList(node, name == "ul" ? "bulletList" : "orderedList"));
                    }
                    else if (name == "table")
                    {
                        loose = null;
                        blocks.Add(CreateTable(node));
                    }
                    else if (name == "div" || name == "blockquote" || name == "pre" || name == "html" || name == "body" || name == "section" || name == "thead" || name == "tbody")
                    {
                        loose = null;
                        // Containers add no node of their own; their children are flattened into
                        // the same block list. A blockquote or pre therefore keeps only its inner
                        // blocks.
                        AppendBlocks(node, blocks);
                    }
                    else if (name == "head" || name == "style" || name == "script" || name == "title" || node.NodeType == HtmlNodeType.Comment)
                    {
                    }
                    else if (loose != null || name != null || !string.IsNullOrWhiteSpace(HtmlEntity.DeEntitize(node.InnerText)))
                    {
                        // Whitespace-only text opens no paragraph, but it is kept once one is
                        // open; any other element always opens one. For " x<b>y</b><p>z</p>" the "
                        // x" and the bold "y" share one paragraph, and "z" gets its own.
                        if (loose == null)
                        {
                            var paragraph = new AdfParagraph();
                            blocks.Add(paragraph);
                            loose = new InlineTarget(paragraph, blocks);
                        }
                        // Loose nodes start with no marks; the formatting comes only from the
                        // elements themselves, through MarksOf.
                        AppendInline(node, new List<AdfMark>(), loose);
                    }
                }
            }

            private void AppendInlines(HtmlNode parent, List<AdfMark> marks, InlineTarget target)
            {
                foreach (HtmlNode node in parent.ChildNodes)
                {
                    AppendInline(node, marks, target);
                }
            }

            private void AppendInline(HtmlNode node, List<AdfMark> marks, InlineTarget target)
            {
                if (node.NodeType == HtmlNodeType.Text)
                {
                    // Runs of whitespace, line breaks included, shrink to one space, and leading
                    // space is cut at the start of a block. "\n  Hello   world" at the start of a
                    // paragraph gives "Hello world".
                    string text = Regex.Replace(HtmlEntity.DeEntitize(node.InnerText), @"\s+", " ");
                    if (target.Block.Content.Count == 0)
                    {
                        text = text.TrimStart();
                    }
                    if (text.Length > 0)
                    {
                        // Each text node gets its own copy of the marks, so later changes to the
                        // list passed down don't reach nodes already made.
                        target.Block.Content.Add(new AdfText { Text = text, Marks = marks.ToList() });
                    }
                    return;
                }
                if (node.NodeType != HtmlNodeType.Element)
                {
                    return;
                }

                switch (node.Name.ToLowerInvariant())
                {
                    case "br":
                        target.Block.Content.Add(new AdfNode("hardBreak"));
                        return;
                    case "img":
                        AppendImage(node, target);
                        return;
                    case "ul":
                    case "ol":
                        // A list inside a paragraph can't stay inline; InsertBlock puts it after
                        // the paragraph and opens a new one for the text that follows.
                        InsertBlock(CreateList(node, node.Name.ToLowerInvariant() == "ul" ? "bulletList" : "orderedList"), target);
                        return;
                    case "table":
                        InsertBlock(CreateTable(node), target);
                        return;
                }

                // Any other element, such as span, b or a, adds no node of its own. Its children
                // are appended with the marks of the outer elements plus its own.
                AppendInlines(node, MarksOf(node, marks), target);
            }

            private static List<AdfMark> MarksOf(HtmlNode element, List<AdfMark> marks)
            {
                string name = element.Name.ToLowerInvariant();
                // The style is stripped of spaces and lower-cased, so "font-weight: Bold" matches
                // "font-weight:bold".
                string style = (element.GetAttributeValue("style", string.Empty) ?? string.Empty).Replace(" ", string.Empty).ToLowerInvariant();
                var result = marks.ToList();
                if (name == "b" || name == "strong" || style.Contains("font-weight:bold") || style.Contains("font-weight:700"))
                    AddMark(result, new AdfMark("strong"));
                if (name == "i" || name == "em" || style.Contains("font-style:italic"))
                    AddMark(result, new AdfMark("em"));
                // Any style holding "underline", such as "text-decoration:underline", counts.
                if (name == "u" || name == "ins" || style.Contains("underline"))
                    AddMark(result, new AdfMark("underline"));
                if (name == "s" || name == "strike" || name == "del" || style.Contains("line-through"))
                    AddMark(result, new AdfMark("strike"));
                string href = name == "a" ? element.GetAttributeValue("href", null) : null;
                if (!string.IsNullOrEmpty(href))
                {
                    // Only one link mark is kept: a link inside another link takes the inner href.
                    result.RemoveAll(m => m.Type == "link");
                    result.Add(new AdfLink { Attributes = new Attributes.AdfLinkAttributes { Href = HtmlEntity.DeEntitize(href) } });
                }
                return result;
            }

            private static void AddMark(List<AdfMark> marks, AdfMark mark)
            {
                // Marks are unique by type, so <b><strong>x</strong></b> gives one strong mark.
                if (!marks.Any(m => m.Type == mark.Type))
                {
                    marks.Add(mark);
                }
            }

            /// <summary>
            /// An image becomes a media node of its own below the paragraph it stands in. Its file
            /// name is made from its content, so the same image keeps its attachment from one export
            /// to the next.
            /// </summary>
            private void AppendImage(HtmlNode image, InlineTarget target)
            {
                // Only data URIs carry the image bytes; any other src, such as a file path or web
                // address, fails the match and leads to the message below.
                Match dataUri = DataUri.Match(image.GetAttributeValue("src", string.Empty) ?? string.Empty);
                byte[] content = null;
                if (dataUri.Success)
                {
                    try
                    {
                        // A malformed payload leaves content null, so the image is reported and
                        // left out rather than the whole conversion failing.
                        content = Convert.FromBase64String(dataUri.Groups[2].Value);
                    }
                    catch (FormatException)
                    {
                    }
                }
                if (content == null || content.Length == 0)
                {
                    Messages.Add(string.Format("An image in '{0}' could not be read and was left out.", _propertyName));
                    return;
                }

                // "jpeg" is shortened to "jpg", and other subtypes are kept lower-cased:
                // "data:image/PNG;..." gives "png".
                string extension = dataUri.Groups[1].Value.ToLowerInvariant() == "jpeg" ? "jpg" : dataUri.Groups[1].Value.ToLowerInvariant();
                string hash;
                using (var sha1 = SHA1.Create())
                {
                    // The first 10 of SHA-1's 20 bytes, written as 20 hex digits, so identical
                    // image bytes always give the same file name.
                    hash = string.Concat(sha1.ComputeHash(content).Take(10).Select(b => b.ToString("x2", CultureInfo.InvariantCulture)));
                }

                var media = new AdfMedia();
                // The media node is wrapped in a centred mediaSingle block.
                var mediaSingle = new AdfBlockNode("mediaSingle", new Dictionary<string, object> { { "layout", "center" } });
                mediaSingle.Content.Add(media);
                InsertBlock(mediaSingle, target);

                // AdfMediaNode refers to the node placed in the tree, which ties the uploaded file
                // to where it goes in the document.
                MediaInfos.Add(new AdfMediaInfo
                {
                    SourceKey = _sourceKey,
                    FileName = AdfConverterConstants.ImagePrefix + hash + "." + extension,
                    Content = content,
                    AdfMediaNode = media
                });
            }

            /// <summary>
            /// A block inside a paragraph ends it (an empty one is dropped); the inline nodes after
            /// the block go on in a new paragraph.
            /// </summary>
            private static void InsertBlock(AdfNode block, InlineTarget target)
            {
                // The paragraph is dropped only when it is still empty and is the last block. For
                // "<p><img/>text</p>" the empty paragraph gives way to the image, and "text" goes
                // into the new paragraph.
                if (target.Block.Content.Count == 0 && target.Blocks.LastOrDefault() == target.Block)
                {
                    target.Blocks.Remove(target.Block);
                }
                target.Blocks.Add(block);
                var after = new AdfParagraph();
                target.Blocks.Add(after);
                // The target is changed in place, so AppendBlocks' loose target and the caller's
                // loop both go on in the new paragraph. Its empty content also makes the next text
                // drop its leading space.
                target.Block = after;
            }

            private AdfNode CreateList(HtmlNode list, string type)
            {
                var listNode = new AdfBlockNode(type);
                // Only direct li children count; other children of the list element are ignored.
                foreach (HtmlNode item in list.Elements("li"))
                {
                    var listItem = new AdfBlockNode("listItem");
                    AppendBlocks(item, listItem.Content);
                    // Every item is made to start with a paragraph: an li holding only a nested ul
                    // gets an empty paragraph ahead of the nested list.
                    if (listItem.Content.Count == 0 || !(listItem.Content[0] is AdfParagraph))
                    {
                        listItem.Content.Insert(0, new AdfParagraph());
                    }
                    listNode.Content.Add(listItem);
                }
                return listNode;
            }

            private AdfNode CreateTable(HtmlNode table)
            {
                var tableNode = new AdfBlockNode("table");
                // A row belongs to this table only if this is its nearest table, so rows of nested
                // tables stay with them, while rows under thead or tbody are still found.
                foreach (HtmlNode row in table.Descendants("tr").Where(r => r.Ancestors("table").FirstOrDefault() == table))
                {
                    var rowNode = new AdfBlockNode("tableRow");
                    foreach (HtmlNode cell in row.Elements("td").Concat(row.Elements("th")))
                    {
                        var cellNode = new AdfBlockNode(cell.Name == "th" ? "tableHeader" : "tableCell");
                        AppendBlocks(cell, cellNode.Content);
                        // A cell with no content still gets one empty paragraph, so no cell is
                        // left empty.
                        if (cellNode.Content.Count == 0)
                        {
                            cellNode.Content.Add(new AdfParagraph());
                        }
                        rowNode.Content.Add(cellNode);
                    }
                    tableNode.Content.Add(rowNode);
                }
                return tableNode;
            }

            /// <summary>
            /// The block that inline nodes go into, and the list of blocks it stands in.
            /// </summary>
            private class InlineTarget
            {
                public InlineTarget(AdfNode block, List<AdfNode> blocks)
                {
                    Block = block;
                    Blocks = blocks;
                }

                /// <summary>
                /// Settable because InsertBlock moves the target on to the paragraph that follows a
                /// block.
                /// </summary>
                public AdfNode Block { get; set; }

                public List<AdfNode> Blocks { get; }
            }
        }

        /// <summary>
        /// Writes the RTF of ADF nodes read as JSON.
        /// </summary>
        private class RtfWriter
        {
            private readonly string _fontSizeCommand;
            private readonly Dictionary<string, byte[]> _imagesByMediaId;

            public RtfWriter(string fontSizeCommand, Dictionary<string, byte[]> imagesByMediaId)
            {
                _fontSizeCommand = fontSizeCommand;
                _imagesByMediaId = imagesByMediaId;
            }

            public StringBuilder Rtf { get; } = new StringBuilder();

            public void StartParagraph(int indentLevel)
            {
                // \pard and \plain clear paragraph and character formatting left by the previous
                // paragraph; the trailing space ends the last control word.
                Rtf.Append(@"\pard\plain\f0").Append(_fontSizeCommand);
                if (indentLevel > 0)
                {
                    // Each level indents 360 twips (a quarter inch): level 2 gives \li720.
                    Rtf.Append(@"\li").Append((360 * indentLevel).ToString(CultureInfo.InvariantCulture));
                }
                Rtf.Append(' ');
            }

            public void AppendBlocks(JToken content, int indentLevel)
            {
                foreach (JToken node in Children(content))
                {
                    switch ((string)node["type"])
                    {
                        case "paragraph":
                        // Code blocks are written as ordinary paragraphs, with no monospace font.
                        case "codeBlock":
                            StartParagraph(indentLevel);
                            AppendInlines(node["content"]);
                            Rtf.Append(@"\par ");
                            break;
                        case "heading":
                            StartParagraph(indentLevel);
                            // A heading keeps only its bold; its level is not written.
                            Rtf.Append(@"{\b ");
                            AppendInlines(node["content"]);
                            Rtf.Append(@"}\par ");
                            break;
                        case "bulletList":
                        case "orderedList":
                            AppendList(node, indentLevel);
                            break;
                        case "mediaSingle":
                        case "mediaGroup":
                            // Each media node in the group gets a paragraph of its own.
                            foreach (JToken media in Children(node["content"]))
                            {
                                StartParagraph(indentLevel);
                                AppendPicture(media);
                                Rtf.Append(@"\par ");
                            }
                            break;
                        case "table":
                            // A table is flattened: one paragraph per row, a tab between cells,
                            // and a space between the blocks of one cell. Only their inline text
                            // is kept.
                            foreach (JToken row in Children(node["content"]))
                            {
                                StartParagraph(indentLevel);
                                bool first = true;
                                foreach (JToken cell in Children(row["content"]))
                                {
                                    if (!first)
                                    {
                                        Rtf.Append(@"\tab ");
                                    }
                                    first = false;
                                    bool firstBlock = true;
                                    foreach (JToken cellBlock in Children(cell["content"]))
                                    {
                                        if (!firstBlock)
                                        {
                                            Rtf.Append(' ');
                                        }
                                        firstBlock = false;
                                        AppendInlines(cellBlock["content"]);
                                    }
                                }
                                Rtf.Append(@"\par ");
                            }
                            break;
                        case "rule":
                            // Horizontal rules are dropped.
                            break;
                        default:
                            // Blockquotes, panels, expands and layouts hold blocks of their own.
                            AppendBlocks(node["content"], indentLevel);
                            break;
                    }
                }
            }

            private void AppendList(JToken list, int indentLevel)
            {
                bool ordered = (string)list["type"] == "orderedList";
                // The order attribute sets the first number: order 3 with two items gives "3." and
                // "4.".
                int number = ordered && list["attrs"]?["order"] != null ? (int)list["attrs"]["order"] : 1;
                foreach (JToken item in Children(list["content"]))
                {
                    bool first = true;
                    foreach (JToken block in Children(item["content"]))
                    {
                        // Only an item's first block gets the number or bullet, and only if it is
                        // a paragraph; the item's other blocks follow, indented one level further.
                        if (first && (string)block["type"] == "paragraph")
                        {
                            StartParagraph(indentLevel + 1);
                            Rtf.Append(ordered ? number.ToString(CultureInfo.InvariantCulture) + @".\tab " : @"\bullet\tab ");
                            AppendInlines(block["content"]);
                            Rtf.Append(@"\par ");
                        }
                        else
                        {
                            // The single block is wrapped in an array because AppendBlocks takes a
                            // list of nodes.
                            AppendBlocks(new JArray(block), indentLevel + 1);
                        }
                        first = false;
                    }
                    // The number goes up for each item, even one with no blocks.
                    number++;
                }
            }

            private void AppendInlines(JToken content)
            {
                foreach (JToken node in Children(content))
                {
                    // attrs may be missing; the null-conditional reads below then give null, which
                    // AppendEscaped writes as nothing.
                    JToken attributes = node["attrs"];
                    switch ((string)node["type"])
                    {
                        case "text":
                            AppendText((string)node["text"], node["marks"]);
                            break;
                        case "hardBreak":
                            Rtf.Append(@"\line ");
                            break;
                        case "mention":
                        case "status":
                            // Mentions and statuses keep only their display text.
                            AppendEscaped((string)attributes?["text"]);
                            break;
                        case "emoji":
                            // An emoji with no text falls back to its short name.
                            AppendEscaped((string)attributes?["text"] ?? (string)attributes?["shortName"]);
                            break;
                        case "inlineCard":
                            // A card link becomes its URL as unformatted text.
                            AppendText((string)attributes?["url"], null);
                            break;
                        case "date":
                            // The timestamp is in milliseconds; it is written as a UTC date in the
                            // current culture's short date pattern, and a missing or non-numeric
                            // timestamp writes nothing.
                            if (long.TryParse((string)attributes?["timestamp"], NumberStyles.Integer, CultureInfo.InvariantCulture, out long milliseconds))
                            {
                                AppendEscaped(DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime.ToString("d", CultureInfo.CurrentCulture));
                            }
                            break;
                        case "media":
                        case "mediaInline":
                            AppendPicture(node);
                            break;
                        default:
                            // Unknown inline nodes are searched for text in their own content;
                            // nodes without any write nothing.
                            AppendInlines(node["content"]);
                            break;
                    }
                }
            }

            private void AppendText(string text, JToken marks)
            {
                string href = null;
                var formatting = new StringBuilder();
                // Marks add control words in the order they appear. If there are several link
                // marks, the last one gives the href.
                foreach (JToken mark in Children(marks))
                {
                    switch ((string)mark["type"])
                    {
                        case "strong": formatting.Append(@"\b"); break;
                        case "em": formatting.Append(@"\i"); break;
                        case "underline": formatting.Append(@"\ul"); break;
                        case "strike": formatting.Append(@"\strike"); break;
                        // A subsup mark is subscript only for type "sub"; any other type gives
                        // superscript.
                        case "subsup": formatting.Append((string)mark["attrs"]?["type"] == "sub" ? @"\sub" : @"\super"); break;
                        case "link": href = (string)mark["attrs"]?["href"]; break;
                    }
                }

                if (href != null)
                {
                    Rtf.Append(@"{\field{\*\fldinst{HYPERLINK """);
                    // A quote would end the field's quoted argument early, so it is written
                    // URL-encoded as %22.
                    AppendEscaped(href.Replace("\"", "%22"));
                    Rtf.Append(@"""}}{\fldrslt{\ul");
                }
                else
                {
                    Rtf.Append('{');
                }
                Rtf.Append(formatting);
                if (href != null || formatting.Length > 0)
                {
                    // A control word ends at the space; without one, a space would be text.
                    Rtf.Append(' ');
                }
                AppendEscaped(text);
                Rtf.Append(href != null ? "}}}" : "}");
            }

            /// <summary>
            /// Draws the image of a media node in its size, or in the size that the PNG or JPEG
            /// data gives when the node has none.
            /// </summary>
            private void AppendPicture(JToken media)
            {
                string id = (string)media["attrs"]?["id"];
                // Media with no id, an unknown id or null bytes are left out silently.
                if (id == null || !_imagesByMediaId.TryGetValue(id, out byte[] image) || image == null)
                {
                    return;
                }

                string blip;
                int width, height;
                // The PNG signature, followed by the IHDR chunk, whose width and height are
                // big-endian 4-byte values at bytes 16 and 20. More than 24 bytes guarantees both
                // can be read.
                if (image.Length > 24 && image[0] == 0x89 && image[1] == 0x50 && image[2] == 0x4E && image[3] == 0x47)
                {
                    blip = @"\pngblip";
                    width = ReadBigEndian(image, 16, 4);
                    height = ReadBigEndian(image, 20, 4);
                }
                else if (image.Length > 4 && image[0] == 0xFF && image[1] == 0xD8)
                {
                    // FF D8 opens every JPEG; the size comes from its frame header, and stays 0 by
                    // 0 if none is found.
                    blip = @"\jpegblip";
                    ReadJpegSize(image, out width, out height);
                }
                else
                {
                    // Other formats, such as GIF, can't be drawn this way and are left out.
                    return;
                }

                JToken attributes = media["attrs"];
                // A size given on the node takes the place of the image's own, truncated to whole
                // numbers: 200.7 gives 200.
                if (attributes["width"] != null && attributes["height"] != null)
                {
                    width = (int)(double)attributes["width"];
                    height = (int)(double)attributes["height"];
                }

                // The goal size is in twips, 15 per pixel at 96 dpi: a 640 by 480 image gets
                // \picwgoal9600 and \pichgoal7200.
                Rtf.Append(@"{\pict").Append(blip)
                    .Append(@"\picw").Append(width.ToString(CultureInfo.InvariantCulture))
                    .Append(@"\pich").Append(height.ToString(CultureInfo.InvariantCulture))
                    .Append(@"\picwgoal").Append((width * 15).ToString(CultureInfo.InvariantCulture))
                    .Append(@"\pichgoal").Append((height * 15).ToString(CultureInfo.InvariantCulture))
                    .Append(' ');
                // The picture data is written as two hex digits per byte, so the RTF grows to
                // about twice the image's size.
                foreach (byte b in image)
                {
                    Rtf.Append(b.ToString("x2", CultureInfo.InvariantCulture));
                }
                Rtf.Append('}');
            }

            private static int ReadBigEndian(byte[] data, int offset, int length)
            {
                int value = 0;
                for (int i = 0; i < length; i++)
                {
                    // Each byte shifts in from the right: 00 00 02 80 gives 640.
                    value = (value << 8) | data[offset + i];
                }
                return value;
            }

            /// <summary>
            /// Reads the size from the JPEG's start-of-frame segment; 0 when there is none.
            /// </summary>
            private static void ReadJpegSize(byte[] image, out int width, out int height)
            {
                width = height = 0;
                // Segments start right after the 2-byte start-of-image marker.
                int offset = 2;
                // Stops at the first byte that isn't a segment start, or when fewer than ten bytes
                // are left, which a frame header needs to be read.
                while (offset + 9 < image.Length && image[offset] == 0xFF)
                {
                    byte marker = image[offset + 1];
                    int segmentLength = ReadBigEndian(image, offset + 2, 2);
                    // Markers C0 to CF are frame headers, except C4, C8 and CC, which the JPEG
                    // standard gives other uses.
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        // Past the marker and length comes one precision byte; height then width
                        // follow as 2-byte values.
                        height = ReadBigEndian(image, offset + 5, 2);
                        width = ReadBigEndian(image, offset + 7, 2);
                        return;
                    }
                    // A segment's length counts its own two length bytes but not the FF and marker
                    // bytes: an APP0 at offset 2 with length 16 puts the next segment at 20.
                    offset += 2 + segmentLength;
                }
            }

            public void AppendEscaped(string text)
            {
                foreach (char c in text ?? string.Empty)
                {
                    if (c == '\\' || c == '{' || c == '}') Rtf.Append('\\').Append(c);
                    else if (c == '\t') Rtf.Append(@"\tab ");
                    else if (c == '\n') Rtf.Append(@"\line ");
                    else if (c == '\r') continue;
                    else if (c > 127) Rtf.Append(@"\u").Append(((int)(short)c).ToString(CultureInfo.InvariantCulture)).Append('?');
                    else Rtf.Append(c);
                }
            }

            private static IEnumerable<JToken> Children(JToken token)
            {
                // A missing or non-array token gives no children, so every loop above treats
                // absent content as empty.
                return token as JArray ?? Enumerable.Empty<JToken>();
            }
        }
    }
}
