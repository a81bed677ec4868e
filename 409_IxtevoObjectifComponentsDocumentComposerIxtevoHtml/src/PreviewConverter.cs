/*
 * Turns a file into a preview page on disk: images become an SVG file and every other supported
 * type becomes an HTML file. Convert checks the extension against SupportedFileExtensions and
 * buffers the whole stream in memory. It then picks a writer by type: ImagePage for images, the
 * source itself for HTML, RtfConverter for RTF, WordBody and WorkbookBody for Office files, and an
 * escaped pre block for plain text. Every extension goes through Normalize, so case, surrounding
 * spaces and a leading dot make no difference. Bodies other than HTML are wrapped in one page
 * whose style sets max-width to the requested width.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using DocumentFormat.OpenXml.Packaging;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using S = DocumentFormat.OpenXml.Spreadsheet;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoHtml
{
    /// <summary>
    /// Writes the preview of a file: an image as an SVG page that shows it, any other supported
    /// file as an HTML page with its content (text, rich text, Word paragraphs, Excel sheets).
    /// </summary>
    public static class PreviewConverter
    {
        /// <summary>The file types a preview can be made of (the names are the extensions).</summary>
        public enum SupportedFileExtensions
        {
            /// <summary>
            /// Names are compared in lower case with the normalized extension. A member added here
            /// makes Convert accept that extension, which then falls to the plain-text branch
            /// unless a case is added for it.
            /// </summary>
            Png, Jpg, Jpeg, Gif, Bmp, Svg,
            Txt, Csv, Xml, Json, Log,
            Htm, Html, Rtf, Docx, Xlsx
        }

        /// <summary>
        /// Must stay in step with the image members of the enum: Convert rejects an extension
        /// listed here but missing there before this list is consulted.
        /// </summary>
        private static readonly string[] ImageExtensions = { "png", "jpg", "jpeg", "gif", "bmp", "svg" };

        /// <summary>True for the image types, whose preview is an SVG page (the others get an HTML page).</summary>
        public static bool IsSupportedImage(string extension)
        {
            return ImageExtensions.Contains(Normalize(extension));
        }

        /// <summary>
        /// Writes the preview of the file in the stream to targetFolder/fileName.svg (images) or
        /// .html, width the page width in pixels, at most maxPages sheets of a workbook.
        /// </summary>
        public static void Convert(Stream source, string extension, string targetFolder, string fileName, int width, int maxPages)
        {
            string type = Normalize(extension);
            // Example: ".XLSX" normalizes to "xlsx" and matches Xlsx; "pdf" matches nothing and
            // throws before any folder is created.
            if (!Enum.GetNames(typeof(SupportedFileExtensions)).Any(n => n.ToLowerInvariant() == type))
                throw new NotSupportedException($"No preview can be made of '{extension}' files.");

            // Creates the folder and any missing parents; an existing folder is left as it is.
            Directory.CreateDirectory(targetFolder);
            // The Office readers need a seekable stream and the other branches need the bytes, so
            // the source is buffered once. WordBody and WorkbookBody reuse this buffer.
            var content = new MemoryStream();
            source.CopyTo(content);
            byte[] bytes = content.ToArray();

            if (IsSupportedImage(type))
            {
                File.WriteAllText(Path.Combine(targetFolder, fileName + ".svg"), ImagePage(bytes, type, width), Encoding.UTF8);
                return;
            }

            string body;
            switch (type)
            {
                case "htm":
                case "html":
                    // HTML is written unchanged, without the wrapper and without escaping, and is
                    // read as UTF-8.
                    body = Encoding.UTF8.GetString(bytes);
                    break;
                case "rtf":
                    // RTF text is decoded with the platform's default encoding, not UTF-8.
                    body = RtfConverter.ConvertToHtml(Encoding.Default.GetString(bytes));
                    break;
                case "docx":
                    body = WordBody(content);
                    break;
                case "xlsx":
                    // A maxPages of zero or less still shows the first sheet.
                    body = WorkbookBody(content, Math.Max(1, maxPages));
                    break;
                default:
                    // Text, CSV, XML, JSON and log files are shown verbatim and HTML-escaped, so
                    // any markup in them is displayed rather than interpreted.
                    body = "<pre>" + WebUtility.HtmlEncode(Encoding.UTF8.GetString(bytes)) + "</pre>";
                    break;
            }
            // Braces are doubled in the interpolated string so that the CSS blocks come out
            // literally.
            string page = type == "htm" || type == "html"
                ? body
                : $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><style>body{{max-width:{width}px;font-family:sans-serif}}table{{border-collapse:collapse}}td{{border:1px solid #ccc;padding:2px 4px}}</style></head><body>{body}</body></html>";
            File.WriteAllText(Path.Combine(targetFolder, fileName + ".html"), page, Encoding.UTF8);
        }

        /// <summary>
        /// Example: " .PNG " gives "png"; null gives empty text, which matches no type.
        /// </summary>
        private static string Normalize(string extension) => (extension ?? string.Empty).Trim().TrimStart('.').ToLowerInvariant();

        private static string ImagePage(byte[] bytes, string type, int width)
        {
            if (type == "svg")
                return Encoding.UTF8.GetString(bytes);
            // Only "jpg" needs mapping; the other image types are valid MIME subtypes under their
            // own names.
            string mime = type == "jpg" ? "image/jpeg" : "image/" + type;
            // The image fills a square view of width by width pixels. preserveAspectRatio keeps
            // its proportions, centred horizontally and aligned to the top, so a wide image leaves
            // empty space below.
            return $"<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"{width}\" viewBox=\"0 0 {width} {width}\">" +
                   $"<image width=\"{width}\" height=\"{width}\" preserveAspectRatio=\"xMidYMin meet\" xlink:href=\"data:{mime};base64,{System.Convert.ToBase64String(bytes)}\"/></svg>";
        }

        private static string WordBody(Stream content)
        {
            // Rewinds the buffer that Convert filled; otherwise Open would start reading at its
            // end.
            content.Position = 0;
            var html = new StringBuilder();
            using (WordprocessingDocument document = WordprocessingDocument.Open(content, false))
            {
                // Only top-level paragraphs and tables are shown, as plain text: formatting and
                // images are dropped, and a table cell shows all of the text within it.
                foreach (var element in document.MainDocumentPart.Document.Body.ChildElements)
                {
                    if (element is W.Paragraph paragraph)
                        html.Append("<p>").Append(WebUtility.HtmlEncode(paragraph.InnerText)).Append("</p>");
                    else if (element is W.Table table)
                        html.Append("<table>").Append(string.Concat(table.Elements<W.TableRow>().Select(r =>
                            "<tr>" + string.Concat(r.Elements<W.TableCell>().Select(c => "<td>" + WebUtility.HtmlEncode(c.InnerText) + "</td>")) + "</tr>"))).Append("</table>");
                }
            }
            return html.ToString();
        }

        private static string WorkbookBody(Stream content, int maxSheets)
        {
            content.Position = 0;
            var html = new StringBuilder();
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(content, false))
            {
                WorkbookPart workbook = document.WorkbookPart;
                // A cell of shared-string type holds an index into this list; a workbook without
                // the part gets an empty list.
                List<string> shared = workbook.SharedStringTablePart?.SharedStringTable.Elements<S.SharedStringItem>().Select(s => s.InnerText).ToList() ?? new List<string>();
                // Sheets come in workbook order, at most maxSheets of them.
                foreach (S.Sheet sheet in workbook.Workbook.Sheets.Elements<S.Sheet>().Take(maxSheets))
                {
                    html.Append("<h3>").Append(WebUtility.HtmlEncode(sheet.Name)).Append("</h3><table>");
                    var part = (WorksheetPart)workbook.GetPartById(sheet.Id);
                    foreach (S.Row row in part.Worksheet.Descendants<S.Row>())
                    {
                        html.Append("<tr>");
                        foreach (S.Cell cell in row.Elements<S.Cell>())
                        {
                            // A cell without a CellValue, such as an inline string, shows its
                            // InnerText. Numbers and dates appear as stored, without their cell
                            // format.
                            string value = cell.CellValue?.Text ?? cell.InnerText;
                            // Example: a shared-string cell with value "3" shows the fourth shared
                            // string; an index past the end of the list leaves the number as it
                            // is.
                            if (cell.DataType?.Value == S.CellValues.SharedString && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) && index < shared.Count)
                                value = shared[index];
                            html.Append("<td>").Append(WebUtility.HtmlEncode(value)).Append("</td>");
                        }
                        html.Append("</tr>");
                    }
                    html.Append("</table>");
                }
            }
            return html.ToString();
        }
    }
}
