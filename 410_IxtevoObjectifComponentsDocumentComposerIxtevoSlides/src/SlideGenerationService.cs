/*
 * Fills placeholder shapes in a presentation from report data. GetBookmarksFromPresentation opens
 * the file read-only and builds a Bookmark for each named shape, taking its kind from the shape
 * type and its navigation path from the name. The caller then sets each bookmark's Content, and
 * UpdateBookmarkContents opens the file for writing and writes each content into the shape of the
 * same name through SetText, SetTable or SetImage. Bookmarks left empty are filled by copying the
 * matching shape from other presentations. Shapes are found again by name in each call, so names
 * must not change between the two calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides.Bookmarks;
using A = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides
{
    /// <summary>
    /// Finds the bookmarks of a presentation (shapes by name) and fills them: a text shape with a
    /// property value, a table with query rows, a picture with an image.
    /// </summary>
    public static class SlideGenerationService
    {
        /// <summary>Start of a shape name that makes the shape a bookmark of its own: "Bookmark:Package/Element/Property|Parameter".</summary>
        public const string BookmarkPrefix = "Bookmark:";

        /// <summary>
        /// Example: a picture 1905000 EMU wide gives 1905000 / 9525 = 200 pixels; integer division
        /// drops any remainder.
        /// </summary>
        private const long EmuPerPixel = 9525;

        /// <summary>
        /// The bookmarks of the presentation by name, in slide order: every shape named as one of
        /// bookmarkNames (the configured ones) or with the bookmark prefix. A text shape is a
        /// property bookmark, a table a query grid bookmark and a picture an image bookmark; other
        /// shapes are none. Where several shapes share a name, the first counts.
        /// </summary>
        public static Dictionary<string, Bookmark> GetBookmarksFromPresentation(SlidePresentation presentation, List<string> bookmarkNames)
        {
            var bookmarks = new Dictionary<string, Bookmark>();
            using (PresentationDocument document = presentation.Open(false))
            {
                // The slide size is used only as the size of a picture that has no extents of its
                // own.
                long slideWidth = document.PresentationPart.Presentation.SlideSize?.Cx?.Value ?? 9144000;
                long slideHeight = document.PresentationPart.Presentation.SlideSize?.Cy?.Value ?? 6858000;
                // Shapes come slide by slide in presentation order, and within a slide in document
                // order; this order decides which of several same-named shapes counts.
                foreach (OpenXmlElement shape in Slides(document).SelectMany(s => s.Slide.Descendants().Where(IsBookmarkShape)))
                {
                    string name = ShapeName(shape);
                    bool isConfigured = bookmarkNames != null && bookmarkNames.Contains(name);
                    // Skips shapes without a name, names already taken, and names that are neither
                    // configured nor prefixed.
                    if (string.IsNullOrEmpty(name) || bookmarks.ContainsKey(name) || !isConfigured && !name.StartsWith(BookmarkPrefix, StringComparison.Ordinal))
                    {
                        continue;
                    }

                    // A configured name carries no path, even if it also starts with the prefix; a
                    // prefixed name keeps what follows the prefix.
                    string path = isConfigured ? string.Empty : name.Substring(BookmarkPrefix.Length);
                    string parameter = null;
                    int parameterStart = path.IndexOf('|');
                    if (parameterStart >= 0)
                    {
                        // Example: "Bookmark:Sales/Order/Total|x" gives path "Sales/Order/Total"
                        // and parameter "x"; only image bookmarks keep the parameter.
                        parameter = path.Substring(parameterStart + 1);
                        path = path.Substring(0, parameterStart);
                    }

                    // Empty segments from doubled or trailing slashes are dropped. The example
                    // gives Sales, Order, Total; a text shape then gets PropertyName Total and
                    // NavigationPath Sales, Order, while a configured name gets a null
                    // PropertyName and an empty path.
                    List<string> segments = path.Split('/').Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
                    Bookmark bookmark;
                    if (shape is P.Picture picture)
                    {
                        // Width and height come from the picture's own extents, or else from the
                        // slide size.
                        A.Extents extents = picture.ShapeProperties?.Transform2D?.Extents;
                        bookmark = new ImageBookmark
                        {
                            Width = (extents?.Cx?.Value ?? slideWidth) / EmuPerPixel,
                            Height = (extents?.Cy?.Value ?? slideHeight) / EmuPerPixel,
                            Parameter = parameter,
                            NavigationPath = segments
                        };
                    }
                    else if (shape is P.GraphicFrame)
                    {
                        // IsBookmarkShape admits a graphic frame only if it holds a table, so this
                        // frame always has one.
                        bookmark = new QueryGridBookmark { NavigationPath = segments };
                    }
                    else
                    {
                        // the last segment names the property, the ones before it the way to the element
                        bookmark = new ElementPropertyBookmark
                        {
                            PropertyName = segments.LastOrDefault(),
                            NavigationPath = segments.Take(Math.Max(0, segments.Count - 1)).ToList()
                        };
                    }

                    bookmark.Name = name;
                    // The ContainsKey check above means Add never meets an existing key.
                    bookmarks.Add(name, bookmark);
                }
            }

            return bookmarks;
        }

        /// <summary>
        /// Writes each bookmark's content into its shape. A bookmark left without content takes the
        /// content of the shape of the same name and kind in the first of the additional (linked,
        /// already generated) presentations that has one; else its shape stays as it is.
        /// </summary>
        public static void UpdateBookmarkContents(SlidePresentation presentation, Dictionary<string, Bookmark> bookmarks, List<SlidePresentation> additionalPresentations)
        {
            using (PresentationDocument document = presentation.Open(true))
            {
                foreach (Bookmark bookmark in bookmarks.Values)
                {
                    // Takes the first slide that holds a bookmark shape of this name, which
                    // matches the shape chosen when the bookmarks were read; a bookmark whose
                    // shape is gone is skipped.
                    SlidePart slidePart = Slides(document).FirstOrDefault(s => FindShape(s, bookmark.Name) != null);
                    if (slidePart == null)
                    {
                        continue;
                    }

                    OpenXmlElement shape = FindShape(slidePart, bookmark.Name);
                    // Only null content triggers the merge; an empty string still replaces the
                    // text with one empty paragraph.
                    if (bookmark.Content == null)
                    {
                        MergeFromAdditionalPresentation(slidePart, shape, additionalPresentations);
                    }
                    else if (shape is P.Shape textShape && bookmark is ElementPropertyBookmark)
                    {
                        SetText(textShape, bookmark.Content);
                    }
                    else if (shape is P.GraphicFrame frame && bookmark.Content is QueryGridContent grid)
                    {
                        SetTable(frame, grid);
                    }
                    else if (shape is P.Picture picture && bookmark.Content is byte[] image)
                    {
                        SetImage(slidePart, picture, image);
                    }

                    // Content that does not suit the shape's kind changes nothing, but the slide
                    // is still saved back to its part after each bookmark.
                    slidePart.Slide.Save();
                }
            }
        }

        private static IEnumerable<SlidePart> Slides(PresentationDocument document)
        {
            PresentationPart presentationPart = document.PresentationPart;
            // SlideIdList gives the presentation order of the slides; a presentation without the
            // list yields no slides.
            return presentationPart.Presentation.SlideIdList?.Elements<P.SlideId>().Select(id => (SlidePart)presentationPart.GetPartById(id.RelationshipId))
                ?? Enumerable.Empty<SlidePart>();
        }

        private static bool IsBookmarkShape(OpenXmlElement element)
        {
            // Charts and other graphic frames without a table are not bookmark shapes.
            return element is P.Shape || element is P.Picture || element is P.GraphicFrame && element.Descendants<A.Table>().Any();
        }

        private static string ShapeName(OpenXmlElement shape)
        {
            // For these shape kinds, the first non-visual drawing properties found under the shape
            // are the shape's own; a shape without them has a null name.
            return shape.Descendants<P.NonVisualDrawingProperties>().FirstOrDefault()?.Name?.Value;
        }

        private static OpenXmlElement FindShape(SlidePart slidePart, string name)
        {
            // Returns the first matching shape in document order, the same one the bookmark scan
            // picks on that slide.
            return slidePart.Slide.Descendants().Where(IsBookmarkShape).FirstOrDefault(s => ShapeName(s) == name);
        }

        private static void MergeFromAdditionalPresentation(SlidePart slidePart, OpenXmlElement shape, List<SlidePresentation> additionalPresentations)
        {
            string name = ShapeName(shape);
            // Presentations are tried in list order and their slides in presentation order. The
            // first shape with the same name and kind wins and ends the search; a same-named shape
            // of another kind is passed over.
            foreach (SlidePresentation additionalPresentation in additionalPresentations ?? new List<SlidePresentation>())
            {
                using (PresentationDocument document = additionalPresentation.Open(false))
                {
                    foreach (SlidePart sourceSlidePart in Slides(document))
                    {
                        OpenXmlElement source = FindShape(sourceSlidePart, name);
                        // A source text shape without a text body does not count, so the search
                        // goes on.
                        if (source is P.Shape sourceText && shape is P.Shape targetText && sourceText.TextBody != null)
                        {
                            // A deep clone is needed because an element belongs to only one tree
                            // and the source document is disposed after this loop.
                            targetText.TextBody = (P.TextBody)sourceText.TextBody.CloneNode(true);
                            return;
                        }

                        if (source is P.GraphicFrame sourceFrame && shape is P.GraphicFrame targetFrame)
                        {
                            // The whole graphic is copied, including the table and its style.
                            targetFrame.Graphic = (A.Graphic)sourceFrame.Graphic.CloneNode(true);
                            return;
                        }

                        string sourceImageId = (source as P.Picture)?.BlipFill?.Blip?.Embed?.Value;
                        if (sourceImageId != null && shape is P.Picture targetPicture)
                        {
                            // Parts cannot be shared between packages, so the bytes are read from
                            // the source part and SetImage stores them as a new part of the target
                            // slide.
                            using (Stream imageStream = sourceSlidePart.GetPartById(sourceImageId).GetStream())
                            using (var image = new MemoryStream())
                            {
                                imageStream.CopyTo(image);
                                SetImage(slidePart, targetPicture, image.ToArray());
                            }

                            return;
                        }
                    }
                }
            }
        }

        /// <summary>The shape's text becomes the value, a paragraph per value of a collection, in the format of its first run.</summary>
        private static void SetText(P.Shape shape, object content)
        {
            // Strings and byte arrays are enumerable but count as single values; any other
            // collection gives one value per item.
            IEnumerable<object> values = content is IEnumerable items && !(content is string) && !(content is byte[]) ? items.Cast<object>() : new[] { content };
            // Example: the values "a" and "b\r\nc" give the lines a, b and c; "\r\n" becomes "\n"
            // first so that no stray carriage return is left at a line end.
            List<string> lines = values.SelectMany(v => Text(v).Replace("\r\n", "\n").Split('\n')).ToList();

            if (shape.TextBody == null)
            {
                shape.TextBody = new P.TextBody(new A.BodyProperties(), new A.ListStyle());
            }

            // Taken before the old paragraphs are removed so that the first run's and the first
            // paragraph's formatting survive; a shape without runs gets default run properties.
            A.RunProperties runProperties = shape.TextBody.Descendants<A.RunProperties>().FirstOrDefault();
            A.ParagraphProperties paragraphProperties = shape.TextBody.Descendants<A.ParagraphProperties>().FirstOrDefault();
            // ToList takes a snapshot, so removing paragraphs does not change the sequence being
            // enumerated.
            foreach (A.Paragraph paragraph in shape.TextBody.Elements<A.Paragraph>().ToList())
            {
                paragraph.Remove();
            }

            foreach (string line in lines)
            {
                var paragraph = new A.Paragraph();
                if (paragraphProperties != null)
                {
                    // Cloned for each paragraph, because one element cannot be appended to several
                    // parents.
                    paragraph.Append(paragraphProperties.CloneNode(true));
                }

                paragraph.Append(new A.Run((A.RunProperties)runProperties?.CloneNode(true) ?? new A.RunProperties(), new A.Text(line)));
                shape.TextBody.Append(paragraph);
            }
        }

        /// <summary>
        /// The table becomes a header row of the master columns and a row per query row; a row with
        /// detail rows is followed by a header of the detail columns and the detail rows, one column
        /// further in. The table keeps its style and width.
        /// </summary>
        private static void SetTable(P.GraphicFrame frame, QueryGridContent content)
        {
            // Hidden columns are left out of both the headers and the rows.
            List<ReportColumnInfo> master = Visible(content.MasterColumns), detail = Visible(content.DetailColumns);
            // Each line holds its indent, a bold header flag and its cell texts. The first line is
            // the master header, so lines is never empty and the Max below always has a value.
            var lines = new List<Tuple<int, bool, List<string>>> { Tuple.Create(0, true, master.Select(c => c.DisplayName ?? c.Key).ToList()) };
            foreach (ReportRowData row in content.ReportRowData ?? new List<ReportRowData>())
            {
                lines.Add(Tuple.Create(0, false, Cells(master, row.Data)));
                if (row.DetailData == null || row.DetailData.Count == 0 || detail.Count == 0)
                {
                    continue;
                }

                // The detail header is repeated before each master row's details; details are left
                // out when there are none or when no detail column is visible.
                lines.Add(Tuple.Create(1, true, detail.Select(c => c.DisplayName ?? c.Key).ToList()));
                lines.AddRange(row.DetailData.Select(d => Tuple.Create(1, false, Cells(detail, d))));
            }

            A.Table table = frame.Descendants<A.Table>().First();
            // Example: 3 visible master columns and 4 detail columns indented by one need 1 + 4 =
            // 5 grid columns, and master lines are padded with empty cells.
            int columnCount = Math.Max(1, lines.Max(l => l.Item1 + l.Item3.Count));
            // The width comes from the frame, else from the sum of the old grid columns, else 0,
            // which gives each column the fixed fallback width below.
            long width = frame.Transform?.Extents?.Cx?.Value ?? table.TableGrid?.Elements<A.GridColumn>().Sum(c => c.Width?.Value ?? 0) ?? 0;
            // New rows take the height of the old first row.
            long rowHeight = table.Elements<A.TableRow>().FirstOrDefault()?.Height?.Value ?? 370840;

            // The old grid and rows are removed before the new grid is appended, so the new grid
            // comes ahead of the new rows as the table layout requires.
            table.TableGrid?.Remove();
            foreach (A.TableRow oldRow in table.Elements<A.TableRow>().ToList())
            {
                oldRow.Remove();
            }

            var grid = new A.TableGrid();
            for (int i = 0; i < columnCount; i++)
            {
                // Example: a frame 5000000 EMU wide with 5 columns gives 1000000 per column; any
                // remainder of the division is lost.
                grid.Append(new A.GridColumn { Width = width > 0 ? width / columnCount : 914400 });
            }

            table.Append(grid);
            foreach (Tuple<int, bool, List<string>> line in lines)
            {
                var tableRow = new A.TableRow { Height = rowHeight };
                for (int i = 0; i < columnCount; i++)
                {
                    // An indented line's cells move right by its indent, so detail cells start
                    // under the master's second column; positions outside a line's range stay
                    // empty.
                    int index = i - line.Item1;
                    string text = index >= 0 && index < line.Item3.Count ? line.Item3[index] : string.Empty;
                    // Header cells are bold; all other formatting comes from the table's own
                    // style, which is kept.
                    tableRow.Append(new A.TableCell(
                        new A.TextBody(new A.BodyProperties(), new A.ListStyle(), new A.Paragraph(new A.Run(new A.RunProperties { Bold = line.Item2 }, new A.Text(text)))),
                        new A.TableCellProperties()));
                }

                table.Append(tableRow);
            }
        }

        private static List<ReportColumnInfo> Visible(Dictionary<string, ReportColumnInfo> columns)
        {
            // Column order follows the dictionary's enumeration; a null dictionary gives no
            // columns.
            return (columns ?? new Dictionary<string, ReportColumnInfo>()).Values.Where(c => !c.IsHidden).ToList();
        }

        private static List<string> Cells(List<ReportColumnInfo> columns, IDictionary<string, object> data)
        {
            return columns.Select(c =>
            {
                // A missing key or a null value falls back to the column's DefaultValue; a null
                // data dictionary uses the default for every column.
                object value = data != null && data.TryGetValue(c.Key, out object v) && v != null ? v : c.DefaultValue;
                // EnumText's result is used when it is not null; otherwise CellText formats the
                // value.
                return c.EnumText(value) ?? CellText(value, c);
            }).ToList();
        }

        private static string CellText(object value, ReportColumnInfo column)
        {
            switch (value)
            {
                case DateTime date:
                    // A Date column shows only the short date, a Time column only the short time,
                    // and any other format both; the current culture decides the pattern.
                    return date.ToString(column.CellStyleFormat == ReportCellStyleFormat.Date ? "d" : column.CellStyleFormat == ReportCellStyleFormat.Time ? "t" : "g", CultureInfo.CurrentCulture);
                // Enums implement IFormattable but are excluded, since N2 is not an enum format.
                case IFormattable number when !(value is Enum) && column.CellStyleFormat == ReportCellStyleFormat.DECIMAL_2_CELL:
                    // Example: 1234.5 shows as 1,234.50 under an English culture.
                    return number.ToString("N2", CultureInfo.CurrentCulture);
                default:
                    return Text(value);
            }
        }

        private static string Text(object value)
        {
            switch (value)
            {
                case null:
                case byte[] _:
                    return string.Empty;
                case string text:
                    // RTF strings are reduced to plain text; other strings are used as given.
                    return RtfConverter.IsRTF(text) ? RtfConverter.ConvertToText(text) : text;
                case DateTime date:
                    // A date at midnight is shown without its time.
                    return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "d" : "g", CultureInfo.CurrentCulture);
                case IFormattable formattable:
                    return formattable.ToString(null, CultureInfo.CurrentCulture);
                default:
                    return value.ToString();
            }
        }

        /// <summary>The picture shows the image instead of its former one, at its place and size.</summary>
        private static void SetImage(SlidePart slidePart, P.Picture picture, byte[] image)
        {
            // A picture without a blip has nowhere to put an image and is left unchanged.
            A.Blip blip = picture.BlipFill?.Blip;
            if (blip == null)
            {
                return;
            }

            // The part type comes from the content's first bytes, not from any declared type.
            ImagePart imagePart = slidePart.AddImagePart(ImageType(image));
            using (var imageStream = new MemoryStream(image))
            {
                imagePart.FeedData(imageStream);
            }

            string formerId = blip.Embed?.Value;
            blip.Embed = slidePart.GetIdOfPart(imagePart);
            // The former image part is deleted only when no other picture on this slide still
            // refers to it. Relationship ids belong to the slide part, so other slides are not
            // affected.
            if (formerId != null && !slidePart.Slide.Descendants<A.Blip>().Any(b => b.Embed?.Value == formerId))
            {
                slidePart.DeletePart(formerId);
            }
        }

        private static PartTypeInfo ImageType(byte[] image)
        {
            // The first two bytes select JPEG, GIF or BMP; data of fewer than three bytes, and
            // anything else, is stored as PNG.
            if (image.Length > 2 && image[0] == 0xFF && image[1] == 0xD8)
            {
                return ImagePartType.Jpeg;
            }

            if (image.Length > 2 && image[0] == (byte)'G' && image[1] == (byte)'I')
            {
                return ImagePartType.Gif;
            }

            if (image.Length > 2 && image[0] == (byte)'B' && image[1] == (byte)'M')
            {
                return ImagePartType.Bmp;
            }

            return ImagePartType.Png;
        }
    }
}
