/*
 * Reads an XPS package as a zip archive and redraws every fixed page onto a PDFsharp page.
 * ConvertXpsToPdf gets the page part names from PageParts, which follows the package relationships
 * to the document sequence, its documents and their page contents. It hands each parsed page to a
 * new PageRenderer. The renderer walks the page's element tree and resolves properties, static
 * resources, geometries, brushes and colours through the static parsers of the outer class. Every
 * part lookup goes through ResolvePart and Open, so pages, resource dictionaries and images are
 * all read from the same archive, which must stay open until the last page is drawn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoPdf
{
    /// <summary>
    /// Converts an XPS document (as WPF's XpsDocumentWriter writes it) to PDF: one PDF page per fixed
    /// page, of the same size, with its canvases, paths (solid, gradient and image fills, strokes,
    /// transforms and clips) and glyph runs, the text set in Arial at the glyphs' positions.
    /// </summary>
    public static class PdfService
    {
        /// <summary>
        /// XAML namespace whose Key attribute names the entries of resource dictionaries.
        /// </summary>
        private static readonly XNamespace XamlNs = "http://schemas.microsoft.com/winfx/2006/xaml";
        /// <summary>
        /// Tokens of the abbreviated geometry syntax are either a single command letter or a signed
        /// decimal with an optional exponent, so "M10,20l-5.5e1 3" yields M, 10, 20, l, -5.5e1, 3;
        /// commas and spaces fall between matches and are dropped.
        /// </summary>
        private static readonly Regex GeometryToken = new Regex(@"[A-Za-z]|[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");

        /// <summary>The PDF of the XPS document in the stream, in a new stream positioned at its start.</summary>
        public static Stream ConvertXpsToPdf(Stream xpsStream)
        {
            // Lets PDFsharp resolve fonts from the installed Windows fonts when running on
            // Windows, which the Arial text drawn by DrawGlyphs relies on.
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            var result = new MemoryStream();
            // The caller's stream is left open when the archive is disposed. The PDF is saved
            // inside this block because pages, resources and images are read from the archive
            // while drawing.
            using (var package = new ZipArchive(xpsStream, ZipArchiveMode.Read, true))
            {
                var document = new PdfDocument();
                foreach (string pagePart in PageParts(package))
                {
                    XElement fixedPage = Load(package, pagePart);
                    PdfPage page = document.AddPage();
                    // XPS measures in 1/96 inch, PDF in points (1/72 inch).
                    page.Width = XUnit.FromPoint(Number(fixedPage.Attribute("Width")?.Value, 816) * 0.75);
                    // Without Width or Height the page falls back to 816 by 1056 units, which
                    // become 612 by 792 points.
                    page.Height = XUnit.FromPoint(Number(fixedPage.Attribute("Height")?.Value, 1056) * 0.75);
                    using (XGraphics graphics = XGraphics.FromPdfPage(page))
                    {
                        // Everything drawn below uses XPS units; this scale maps them onto the
                        // point-sized page, so an origin at 96 lands at 72 points.
                        graphics.ScaleTransform(0.75);
                        new PageRenderer(package, pagePart, graphics, fixedPage).Draw(fixedPage);
                    }
                }
                // A package with no pages still yields a blank one-page PDF, so the saved document
                // always has a page.
                if (document.PageCount == 0)
                    document.AddPage();
                // Passing false keeps the memory stream open after saving so it can be rewound and
                // returned.
                document.Save(result, false);
            }
            result.Position = 0;
            return result;
        }

        // The fixed pages in order: package relationship -> document sequence -> documents -> page contents.
        private static IEnumerable<string> PageParts(ZipArchive package)
        {
            // Runs lazily as the caller enumerates, so the archive must still be open then. The
            // sequence is the part named by the first relationship whose Type ends in
            // /fixedrepresentation, and First throws when there is none.
            XElement rels = Load(package, "_rels/.rels");
            string sequencePart = rels.Elements().Where(r => ((string)r.Attribute("Type") ?? string.Empty).EndsWith("/fixedrepresentation", StringComparison.Ordinal))
                                      .Select(r => ResolvePart("", (string)r.Attribute("Target"))).First();
            XElement root = Load(package, sequencePart);
            // That part may itself be a FixedDocument, in which case it is the only document;
            // otherwise each DocumentReference Source is resolved against the sequence part.
            IEnumerable<string> documentParts = root.Name.LocalName == "FixedDocument"
                ? new[] { sequencePart }
                : root.Elements().Where(e => e.Name.LocalName == "DocumentReference").Select(e => ResolvePart(sequencePart, (string)e.Attribute("Source")));
            foreach (string documentPart in documentParts.ToList())
                foreach (XElement content in Load(package, documentPart).Elements().Where(e => e.Name.LocalName == "PageContent"))
                    yield return ResolvePart(documentPart, (string)content.Attribute("Source"));
        }

        /// <summary>
        /// Turns a relative or absolute part URI into a zip entry name. Example: base
        /// "Documents/1/FixedDocument.fdoc" with "Pages/1.fpage" gives "Documents/1/Pages/1.fpage",
        /// while "/Documents/1/FixedDocument.fdoc" just drops its leading slash, since entry names
        /// have none.
        /// </summary>
        private static string ResolvePart(string basePart, string uri)
        {
            // Unescaped first so that %-encoded characters match the literal entry names.
            uri = Uri.UnescapeDataString(uri);
            string path = uri.StartsWith("/", StringComparison.Ordinal)
                ? uri.Substring(1)
                : basePart.Substring(0, basePart.LastIndexOf('/') + 1) + uri;
            // A base without a slash, such as the empty base used for the package relationships,
            // contributes no folder. Dot segments and the empty segments left by doubled slashes
            // are dropped, and ".." removes the previous segment.
            var segments = new List<string>();
            foreach (string segment in path.Split('/'))
            {
                if (segment == "..")
                    segments.RemoveAt(segments.Count - 1);
                else if (segment != "." && segment != string.Empty)
                    segments.Add(segment);
            }
            return string.Join("/", segments);
        }

        private static Stream Open(ZipArchive package, string part)
        {
            // An exact name match is tried first, then a case-insensitive scan of all entries,
            // since URIs and entry names may differ in case; if neither matches,
            // InvalidDataException is thrown.
            ZipArchiveEntry entry = package.GetEntry(part)
                                    ?? package.Entries.FirstOrDefault(e => string.Equals(e.FullName, part, StringComparison.OrdinalIgnoreCase))
                                    ?? throw new InvalidDataException("The XPS document has no part " + part + ".");
            return entry.Open();
        }

        private static XElement Load(ZipArchive package, string part)
        {
            // The stream is disposed once parsed; the returned root element stays usable because
            // the whole XML is loaded into memory.
            using (Stream stream = Open(package, part))
                return XDocument.Load(stream).Root;
        }

        private static double Number(string text, double fallback = 0)
        {
            // Blank or missing text gives the fallback. Otherwise the invariant culture keeps "."
            // as the decimal point whatever the machine's locale, and text that is not a number
            // throws FormatException.
            return string.IsNullOrWhiteSpace(text) ? fallback : double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static double[] Numbers(string text)
        {
            // Commas and spaces both separate values, so "1,0 0,1" yields four values.
            return text.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(n => Number(n)).ToArray();
        }

        private static XPoint Point(string text)
        {
            // Only the first two values are used, as X and Y.
            double[] values = Numbers(text);
            return new XPoint(values[0], values[1]);
        }

        /// <summary>Colours as "#RRGGBB", "#AARRGGBB" or "sc#A,R,G,B" / "sc#R,G,B" (scRGB, 0..1).</summary>
        private static XColor Color(string text, double opacity = 1)
        {
            text = text.Trim();
            XColor color;
            if (text.StartsWith("sc#", StringComparison.OrdinalIgnoreCase))
            {
                // The scRGB values are comma-separated floats; when only three are given, alpha
                // defaults to 1.
                double[] v = Numbers(text.Substring(3));
                double[] argb = v.Length == 3 ? new[] { 1, v[0], v[1], v[2] } : v;
                // Only the colour channels pass through Gamma; alpha stays as given. Example: a
                // linear channel of 0.5 becomes about 0.735 in sRGB and 188 as a byte.
                color = XColor.FromArgb(Channel(argb[0]), Channel(Gamma(argb[1])), Channel(Gamma(argb[2])), Channel(Gamma(argb[3])));
            }
            else
            {
                string hex = text.TrimStart('#');
                // Six hex digits carry no alpha, so full alpha is ORed in; eight digits are read
                // directly as AARRGGBB.
                uint value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                color = XColor.FromArgb(hex.Length == 6 ? (int)(value | 0xFF000000) : (int)value);
            }
            return XColor.FromArgb(Channel(color.A * opacity), color.R, color.G, color.B);
        }

        /// <summary>
        /// Clamps to 0..1 and scales to a byte. Example: 0.5 gives 127.5, which Math.Round's
        /// default rounding to even makes 128; values below 0 or above 1 give 0 or 255.
        /// </summary>
        private static int Channel(double value) => (int)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);

        // scRGB is linear; sRGB channels as PDF takes them.
        private static double Gamma(double linear) => linear <= 0.0031308 ? linear * 12.92 : 1.055 * Math.Pow(linear, 1 / 2.4) - 0.055;

        /// <summary>
        /// Draws one fixed page onto the graphics it is given. It keeps the page's part name so
        /// that relative resource and image sources resolve against the page, and it holds the
        /// page's static resources for Property to look up.
        /// </summary>
        private class PageRenderer
        {
            private readonly ZipArchive _package;
            private readonly string _pagePart;
            private readonly XGraphics _graphics;
            /// <summary>
            /// Keyed by x:Key. Entries without a key share the empty key, and a later entry with
            /// the same key replaces an earlier one.
            /// </summary>
            private readonly Dictionary<string, XElement> _resources = new Dictionary<string, XElement>();

            public PageRenderer(ZipArchive package, string pagePart, XGraphics graphics, XElement fixedPage)
            {
                _package = package;
                _pagePart = pagePart;
                _graphics = graphics;
                // Each child of FixedPage.Resources is a resource dictionary, either inline or
                // loaded from the part its Source names, resolved relative to the page.
                foreach (XElement dictionary in fixedPage.Elements().Where(e => e.Name.LocalName == "FixedPage.Resources").Elements())
                {
                    string source = (string)dictionary.Attribute("Source");
                    XElement entries = source == null ? dictionary : Load(package, ResolvePart(pagePart, source));
                    foreach (XElement entry in entries.Elements())
                        _resources[(string)entry.Attribute(XamlNs + "Key") ?? string.Empty] = entry;
                }
            }

            /// <summary>
            /// Draws the children of a page or canvas in document order, so later elements paint
            /// over earlier ones.
            /// </summary>
            public void Draw(XElement container)
            {
                // Names containing a dot are property elements such as Canvas.Resources or
                // Path.Fill; Property reads those, so they are not drawn here.
                foreach (XElement element in container.Elements().Where(e => !e.Name.LocalName.Contains(".")))
                {
                    // Saving before the transform and clip and restoring afterwards confines both
                    // to this element and, for a canvas, its descendants. Other element kinds
                    // still get the save and restore but draw nothing.
                    _graphics.Save();
                    ApplyTransformAndClip(element);
                    switch (element.Name.LocalName)
                    {
                        case "Canvas":
                            // Canvases recurse, so nested transforms and clips accumulate.
                            Draw(element);
                            break;
                        case "Path":
                            DrawPath(element);
                            break;
                        case "Glyphs":
                            DrawGlyphs(element);
                            break;
                    }
                    _graphics.Restore();
                }
            }

            // A property given as attribute (text, or "{StaticResource key}") or as property element (its first child).
            private object Property(XElement element, string name)
            {
                // The result is the attribute text as a string, the resource XElement for a
                // "{StaticResource key}" reference, the first child of a property element, or null
                // when the property is absent.
                string text = (string)element.Attribute(name);
                if (text == null)
                    return element.Element(element.Name.Namespace + (element.Name.LocalName + "." + name))?.Elements().FirstOrDefault();
                Match reference = Regex.Match(text, @"^\{StaticResource\s+([^}\s]+)\s*\}$");
                // A key missing from the page's resources throws KeyNotFoundException from the
                // dictionary.
                return reference.Success ? _resources[reference.Groups[1].Value] : text;
            }

            private void ApplyTransformAndClip(XElement element)
            {
                // The transform is applied before the clip, so the clip geometry is read in the
                // element's own transformed coordinates.
                object transform = Property(element, "RenderTransform");
                XMatrix? matrix = Matrix(transform);
                if (matrix.HasValue)
                    _graphics.MultiplyTransform(matrix.Value);
                object clip = Property(element, "Clip");
                if (clip != null)
                    _graphics.IntersectClip(Geometry(clip));
            }

            private static XMatrix? Matrix(object transform)
            {
                // Accepts the attribute form "m11,m12,m21,m22,offsetX,offsetY" or an element with
                // a Matrix attribute, as MatrixTransform has; anything else yields null and leaves
                // the graphics untouched. Example: "1,0,0,1,10,20" shifts 10 right and 20 down.
                string text = transform as string ?? (string)(transform as XElement)?.Attribute("Matrix");
                if (text == null)
                    return null;
                double[] m = Numbers(text);
                return new XMatrix(m[0], m[1], m[2], m[3], m[4], m[5]);
            }

            private void DrawPath(XElement path)
            {
                // A path without Data draws nothing.
                object data = Property(path, "Data");
                if (data == null)
                    return;
                XGraphicsPath geometry = Geometry(data);
                double opacity = Number((string)path.Attribute("Opacity"), 1);
                object fill = Property(path, "Fill");
                // An image fill is painted by clipping to the path and drawing the image into the
                // brush's Viewport rectangle (x, y, width, height), under the brush's own
                // Transform when one is given.
                if (fill is XElement brush && brush.Name.LocalName == "ImageBrush")
                {
                    _graphics.Save();
                    _graphics.IntersectClip(geometry);
                    XMatrix? brushTransform = Matrix(Property(brush, "Transform"));
                    if (brushTransform.HasValue)
                        _graphics.MultiplyTransform(brushTransform.Value);
                    double[] viewport = Numbers((string)brush.Attribute("Viewport"));
                    using (Stream stream = Open(_package, ResolvePart(_pagePart, (string)brush.Attribute("ImageSource"))))
                    using (var buffer = new MemoryStream())
                    {
                        // The entry stream is copied into a seekable memory buffer and rewound to
                        // its start before the image is read from it.
                        stream.CopyTo(buffer);
                        buffer.Position = 0;
                        _graphics.DrawImage(XImage.FromStream(buffer), viewport[0], viewport[1], viewport[2], viewport[3]);
                    }
                    _graphics.Restore();
                    // Clearing the fill stops the image's area from being filled again with a
                    // solid colour, while a stroke is still drawn over it.
                    fill = null;
                }
                object stroke = Property(path, "Stroke");
                XPen pen = null;
                if (stroke != null)
                {
                    // A stroke takes a single colour, because BrushColor reduces a gradient brush
                    // to its first stop; thickness defaults to 1 XPS unit.
                    pen = new XPen(BrushColor(stroke, opacity), Number((string)path.Attribute("StrokeThickness"), 1));
                    string dashes = (string)path.Attribute("StrokeDashArray");
                    if (!string.IsNullOrWhiteSpace(dashes))
                        pen.DashPattern = Numbers(dashes);
                    // Only Round and Bevel are mapped; any other value leaves the pen's default
                    // join.
                    switch ((string)path.Attribute("StrokeLineJoin"))
                    {
                        case "Round": pen.LineJoin = XLineJoin.Round; break;
                        case "Bevel": pen.LineJoin = XLineJoin.Bevel; break;
                    }
                }
                // Fill and stroke go into one DrawPath call, and a path with neither is skipped.
                XBrush fillBrush = fill == null ? null : Brush(fill, opacity);
                if (pen != null || fillBrush != null)
                    _graphics.DrawPath(pen, fillBrush, geometry);
            }

            private void DrawGlyphs(XElement glyphs)
            {
                // A leading "{}" is the XAML escape for text that starts with a brace; it is
                // stripped before drawing, and empty text draws nothing.
                string text = (string)glyphs.Attribute("UnicodeString") ?? string.Empty;
                if (text.StartsWith("{}", StringComparison.Ordinal))
                    text = text.Substring(2);
                if (text.Length == 0)
                    return;
                // A missing FontRenderingEmSize parses as 0.
                double size = Number((string)glyphs.Attribute("FontRenderingEmSize"));
                string simulations = (string)glyphs.Attribute("StyleSimulations") ?? string.Empty;
                // A value such as "BoldItalicSimulation" contains both words and gives Bold |
                // Italic.
                XFontStyleEx style = (simulations.Contains("Bold") ? XFontStyleEx.Bold : XFontStyleEx.Regular)
                                     | (simulations.Contains("Italic") ? XFontStyleEx.Italic : XFontStyleEx.Regular);
                var font = new XFont("Arial", size, style);
                // Without a Fill the text is opaque black.
                XBrush brush = Brush(Property(glyphs, "Fill") ?? "#FF000000", Number((string)glyphs.Attribute("Opacity"), 1));
                double x = Number((string)glyphs.Attribute("OriginX")), y = Number((string)glyphs.Attribute("OriginY"));
                // Indices "glyph,advance;..." with advances in 1/100 em: each character at its own place where one is given for each.
                string[] indices = ((string)glyphs.Attribute("Indices") ?? string.Empty).Split(';');
                // An entry yields an advance only when it has a non-empty value after its comma.
                double?[] advances = indices.Select(i => i.Contains(",") && i.Split(',')[1].Length > 0 ? Number(i.Split(',')[1]) : (double?)null).ToArray();
                // Per-character positions are used only when there is one entry per character and
                // every entry but the last has an advance. Example: "AB" at size 10 with Indices
                // "36,60;37" gives advances 60 and none, so A is drawn at OriginX and B 6 units
                // further right.
                if (advances.Length == text.Length && advances.Take(text.Length - 1).All(a => a.HasValue))
                {
                    for (int i = 0; i < text.Length; i++)
                    {
                        _graphics.DrawString(text[i].ToString(), font, brush, new XPoint(x, y), XStringFormats.BaseLineLeft);
                        x += (advances[i] ?? 0) * size / 100;
                    }
                }
                else
                {
                    // Otherwise the whole string is drawn at the origin with Arial's own spacing.
                    _graphics.DrawString(text, font, brush, new XPoint(x, y), XStringFormats.BaseLineLeft);
                }
            }

            private XColor BrushColor(object brush, double opacity)
            {
                // A string is a colour literal; an element is a brush, and its own Opacity
                // multiplies the opacity passed in.
                if (brush is string text)
                    return Color(text, opacity);
                var element = (XElement)brush;
                opacity *= Number((string)element.Attribute("Opacity"), 1);
                // The colour comes from a solid brush's Color first, then the first GradientStop
                // in document order, then opaque black, which is also what an image brush gives
                // here.
                string color = (string)element.Attribute("Color")
                               ?? (string)element.Descendants().FirstOrDefault(e => e.Name.LocalName == "GradientStop")?.Attribute("Color")
                               ?? "#FF000000";
                return Color(color, opacity);
            }

            private XBrush Brush(object brush, double opacity)
            {
                var element = brush as XElement;
                // A linear gradient is reduced to its lowest and highest stops by Offset, drawn
                // between StartPoint and EndPoint. Example: stops at Offset 1 and 0, in that
                // order, are sorted so the Offset 0 colour starts the gradient.
                if (element?.Name.LocalName == "LinearGradientBrush")
                {
                    List<XElement> stops = element.Descendants().Where(e => e.Name.LocalName == "GradientStop").OrderBy(e => Number((string)e.Attribute("Offset"))).ToList();
                    if (stops.Count > 0)
                    {
                        opacity *= Number((string)element.Attribute("Opacity"), 1);
                        return new XLinearGradientBrush(Point((string)element.Attribute("StartPoint")), Point((string)element.Attribute("EndPoint")),
                                                        Color((string)stops.First().Attribute("Color"), opacity), Color((string)stops.Last().Attribute("Color"), opacity));
                    }
                }
                // Colour strings, solid brushes, other gradient kinds and linear gradients without
                // stops all become a single solid colour.
                return new XSolidBrush(BrushColor(brush, opacity));
            }

            private XGraphicsPath Geometry(object geometry)
            {
                // A string uses the abbreviated syntax; an element is a geometry whose optional
                // Figures string is parsed first, with its PathFigure children appended after it.
                if (geometry is string text)
                    return Abbreviated(text);
                var element = (XElement)geometry;
                string figures = (string)element.Attribute("Figures");
                XGraphicsPath path = figures != null ? Abbreviated(figures) : new XGraphicsPath();
                foreach (XElement figure in element.Elements().Where(e => e.Name.LocalName == "PathFigure"))
                {
                    path.StartFigure();
                    XPoint current = Point((string)figure.Attribute("StartPoint"));
                    foreach (XElement segment in figure.Elements())
                    {
                        // A segment's points come from Points (poly segments) or Point (single
                        // segments), written as "x,y" pairs separated by spaces; a segment with
                        // neither is skipped.
                        XPoint[] points = ((string)segment.Attribute("Points") ?? (string)segment.Attribute("Point") ?? string.Empty)
                                          .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Point).ToArray();
                        if (points.Length == 0)
                            continue;
                        // Each segment continues from the end of the previous one. Bezier and line
                        // segments are prefixed with the current point, and an arc runs from the
                        // current point to its Point with the radii given in Size.
                        if (segment.Name.LocalName == "PolyBezierSegment")
                            path.AddBeziers(new[] { current }.Concat(points).ToArray());
                        else if (segment.Name.LocalName == "ArcSegment")
                            path.AddArc(current, points[0], new XSize(Point((string)segment.Attribute("Size")).X, Point((string)segment.Attribute("Size")).Y),
                                        Number((string)segment.Attribute("RotationAngle")), (string)segment.Attribute("IsLargeArc") == "true",
                                        (string)segment.Attribute("SweepDirection") == "Clockwise" ? XSweepDirection.Clockwise : XSweepDirection.Counterclockwise);
                        else
                            path.AddLines(new[] { current }.Concat(points).ToArray());
                        // The last point becomes the start of the next segment.
                        current = points[points.Length - 1];
                    }
                    if ((string)figure.Attribute("IsClosed") == "true")
                        path.CloseFigure();
                }
                // NonZero selects winding fill; otherwise the path keeps the fill mode it already
                // has, whether set by an F command in Figures or left at the default.
                if ((string)element.Attribute("FillRule") == "NonZero")
                    path.FillMode = XFillMode.Winding;
                return path;
            }

            /// <summary>The abbreviated geometry syntax: F0/F1, M L H V C Q S A Z, capitals absolute, small letters relative.</summary>
            private static XGraphicsPath Abbreviated(string data)
            {
                var path = new XGraphicsPath();
                // All tokens are gathered first; i is the shared read position, advanced by next
                // and nextPoint.
                List<string> tokens = GeometryToken.Matches(data).Cast<Match>().Select(m => m.Value).ToList();
                int i = 0;
                // Starting with M lets data that begins with numbers be read as a move.
                char command = 'M';
                XPoint current = new XPoint(), start = new XPoint(), lastControl = new XPoint();
                Func<double> next = () => Number(tokens[i++]);
                Func<bool, XPoint> nextPoint = relative =>
                {
                    double x = next(), y = next();
                    // Relative points add to current as it stands when read, so every point of one
                    // relative command is an offset from where that command started.
                    return relative ? new XPoint(current.X + x, current.Y + y) : new XPoint(x, y);
                };
                while (i < tokens.Count)
                {
                    // A number where a letter could stand repeats the previous command with the
                    // next values.
                    if (char.IsLetter(tokens[i][0]))
                        command = tokens[i++][0];
                    bool relative = char.IsLower(command);
                    switch (char.ToUpperInvariant(command))
                    {
                        case 'F':
                            // F1 selects nonzero (winding) fill and F0 even-odd (alternate).
                            // Clearing the command afterwards makes any numbers that follow
                            // without a new letter throw in the default case.
                            path.FillMode = next() == 1 ? XFillMode.Winding : XFillMode.Alternate;
                            command = '\0';
                            break;
                        case 'M':
                            path.StartFigure();
                            // The move point is also the figure start that Z returns to.
                            current = start = lastControl = nextPoint(relative);
                            // Further pairs after a move are lines.
                            command = relative ? 'l' : 'L';
                            break;
                        case 'L':
                        {
                            XPoint to = nextPoint(relative);
                            path.AddLine(current, to);
                            current = lastControl = to;
                            break;
                        }
                        case 'H':
                        case 'V':
                        {
                            double value = next();
                            XPoint to = char.ToUpperInvariant(command) == 'H'
                                ? new XPoint(relative ? current.X + value : value, current.Y)
                                : new XPoint(current.X, relative ? current.Y + value : value);
                            path.AddLine(current, to);
                            current = lastControl = to;
                            break;
                        }
                        case 'C':
                        case 'S':
                        {
                            // S reflects the previous second control point through the current
                            // point. Example: current (10,10) after a curve whose second control
                            // was (5,5) gives (15,15). After a move, line, quadratic, arc or
                            // close, lastControl equals current, so the reflection is the current
                            // point itself.
                            XPoint control1 = char.ToUpperInvariant(command) == 'C'
                                ? nextPoint(relative)
                                : new XPoint(2 * current.X - lastControl.X, 2 * current.Y - lastControl.Y);
                            XPoint control2 = nextPoint(relative), to = nextPoint(relative);
                            path.AddBezier(current, control1, control2, to);
                            lastControl = control2;
                            current = to;
                            break;
                        }
                        case 'Q':
                        {
                            XPoint control = nextPoint(relative), to = nextPoint(relative);
                            // The quadratic curve becomes a cubic whose controls lie two thirds of
                            // the way from each end toward the quadratic control. Example: from
                            // (0,0) via (30,0) to (30,30) gives controls (20,0) and (30,10).
                            path.AddBezier(current, new XPoint(current.X + 2.0 / 3 * (control.X - current.X), current.Y + 2.0 / 3 * (control.Y - current.Y)),
                                           new XPoint(to.X + 2.0 / 3 * (control.X - to.X), to.Y + 2.0 / 3 * (control.Y - to.Y)), to);
                            current = lastControl = to;
                            break;
                        }
                        case 'A':
                        {
                            // Arc values come in this order: radii, rotation, large-arc flag,
                            // sweep flag (non-zero means clockwise), end point.
                            var size = new XSize(next(), next());
                            double angle = next();
                            bool large = next() != 0, clockwise = next() != 0;
                            XPoint to = nextPoint(relative);
                            path.AddArc(current, to, size, angle, large, clockwise ? XSweepDirection.Clockwise : XSweepDirection.Counterclockwise);
                            current = lastControl = to;
                            break;
                        }
                        case 'Z':
                            path.CloseFigure();
                            // Closing moves the current point back to the figure's start.
                            current = lastControl = start;
                            command = '\0';
                            break;
                        default:
                            // Any other letter, or numbers after F or Z, ends parsing with this
                            // exception; running out of numbers mid-command throws
                            // ArgumentOutOfRangeException from the token list index.
                            throw new InvalidDataException("Unknown path command " + command + " in " + data + ".");
                    }
                }
                return path;
            }
        }
    }
}
