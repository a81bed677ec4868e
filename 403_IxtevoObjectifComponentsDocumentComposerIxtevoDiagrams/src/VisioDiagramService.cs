/*
 * Lays a network plan out on a grid and writes it either as a Visio XML drawing or as a
 * single-page PDF. Layout assigns every node the top-left corner of its box in inches, and both
 * writers read only these positions together with the node and edge flags. Lines supplies the same
 * three text lines to both formats. Edges always run from the right edge of the source box to the
 * left edge of the target box, both at mid-height. Every node and every edge endpoint must have a
 * position, which Layout guarantees for all nodes in Nodes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoDiagrams
{
    /// <summary>
    /// Draws a calculated network plan: one box a node, in columns by the node's depth in the plan
    /// (a node stands right of every predecessor), one arrow an edge, critical edges and nodes without
    /// buffer in red. A file name ending in ".vdx" gives a Visio XML drawing, any other a PDF.
    /// </summary>
    public static class VisioDiagramService
    {
        /// <summary>
        /// Every element of the drawing is created in this namespace, so the whole document uses a
        /// single namespace.
        /// </summary>
        private static readonly XNamespace Vdx = "http://schemas.microsoft.com/visio/2003/core";
        // Sizes in inches.
        private const double BoxWidth = 2.2, BoxHeight = 1.0, GapX = 0.8, GapY = 0.4, Margin = 0.5;
        /// <summary>
        /// These are hex RGB colours. Critical is the same red the PDF writer builds from 0xC0, 0,
        /// 0.
        /// </summary>
        private const string Critical = "#C00000", Normal = "#000000", FinishedFill = "#D9D9D9", Fill = "#FFFFFF";

        public static void ExportToVisio(NetworkPlan networkPlan, string filePath, bool showDates)
        {
            Dictionary<NetworkNode, (double X, double Y)> positions = Layout(networkPlan);
            // The page is sized to the right and bottom of the farthest boxes plus a margin. For
            // example, a box at column 2 has x 6.5, so the width is 6.5 + 2.2 + 0.5 = 9.2.
            double width = positions.Count == 0 ? 2 * Margin : positions.Values.Max(p => p.X) + BoxWidth + Margin;
            double height = positions.Count == 0 ? 2 * Margin : positions.Values.Max(p => p.Y) + BoxHeight + Margin;
            // The extension test ignores case, so ".VDX" also gives the XML drawing.
            if (filePath.EndsWith(".vdx", StringComparison.OrdinalIgnoreCase))
                WriteVdx(networkPlan, positions, width, height, showDates, filePath);
            else
                WritePdf(networkPlan, positions, width, height, showDates, filePath);
        }

        // Top left corner of each node's box; column = longest chain of predecessors, row = order within the column.
        private static Dictionary<NetworkNode, (double X, double Y)> Layout(NetworkPlan networkPlan)
        {
            var depth = new Dictionary<NetworkNode, int>();
            var open = networkPlan.Nodes.ToDictionary(n => n, n => n.IncomingEdges.Count);
            var ready = new Queue<NetworkNode>(networkPlan.Nodes.Where(n => open[n] == 0));
            while (ready.Count > 0)
            {
                NetworkNode node = ready.Dequeue();
                // Kahn's order guarantees that all predecessors already have a depth. A node is
                // one column right of its deepest predecessor, so A→B, A→C and B→C put A, B and C
                // in columns 0, 1 and 2.
                depth[node] = node.IncomingEdges.Select(e => depth.TryGetValue(e.Source, out int d) ? d + 1 : 0).DefaultIfEmpty(0).Max();
                foreach (NetworkEdge edge in node.OutgoingEdges)
                    if (--open[edge.Target] == 0)
                        ready.Enqueue(edge.Target);
            }
            // Nodes on a cycle (not expected in a calculated plan) go into the first column.
            foreach (NetworkNode node in networkPlan.Nodes.Where(n => !depth.ContainsKey(n)))
                depth[node] = 0;

            var positions = new Dictionary<NetworkNode, (double X, double Y)>();
            // Rows restart at 0 in each column. Within a column, earlier-starting nodes come first
            // and Index breaks ties.
            foreach (var column in networkPlan.Nodes.GroupBy(n => depth[n]))
            {
                int row = 0;
                foreach (NetworkNode node in column.OrderBy(n => n.EarliestStart).ThenBy(n => n.Index))
                    positions[node] = (Margin + column.Key * (BoxWidth + GapX), Margin + row++ * (BoxHeight + GapY));
            }
            return positions;
        }

        /// <summary>
        /// A node drawn as critical is one with no total buffer left, the same test the calculation
        /// applies to edge ends.
        /// </summary>
        private static bool IsCritical(NetworkNode node) => node.TotalBuffer <= 0;

        private static string[] Lines(NetworkNode node, bool showDates)
        {
            // With dates, both earliest times appear in the current culture's short date format;
            // otherwise the four raw day numbers are shown.
            string times = showDates
                ? string.Format(CultureInfo.CurrentCulture, "{0:d} - {1:d}", node.EarliestStartAsDate, node.EarliestFinishAsDate)
                : string.Format(CultureInfo.CurrentCulture, "ES {0}  EF {1}  LS {2}  LF {3}", node.EarliestStart, node.EarliestFinish, node.LatestStart, node.LatestFinish);
            return new[]
            {
                node.Name ?? node.Id.ToString(CultureInfo.InvariantCulture),
                string.Format(CultureInfo.CurrentCulture, "D {0}  TB {1}  FB {2}", node.Duration, node.TotalBuffer, node.FreeBuffer),
                times
            };
        }

        /// <summary>
        /// The invariant culture keeps the decimal point a dot whatever the machine's culture, and
        /// at most four decimals are written, so 1.23456 becomes "1.2346".
        /// </summary>
        private static string In(double value) => value.ToString("0.####", CultureInfo.InvariantCulture);

        private static void WriteVdx(NetworkPlan networkPlan, Dictionary<NetworkNode, (double X, double Y)> positions, double width, double height, bool showDates, string filePath)
        {
            var shapes = new XElement(Vdx + "Shapes");
            var connects = new XElement(Vdx + "Connects");
            // Nodes take IDs 1 to N in Nodes order, and edges continue from N + 1. The Connect
            // elements refer to nodes through this map.
            var ids = new Dictionary<NetworkNode, int>();
            int id = 1;
            foreach (NetworkNode node in networkPlan.Nodes)
            {
                ids[node] = id;
                (double x, double y) = positions[node];
                // Layout measures y downward from the top, so the centre is flipped against the
                // page height. The pin lies at the box centre, and LocPin places it there.
                shapes.Add(new XElement(Vdx + "Shape", new XAttribute("ID", id), new XAttribute("NameU", "Node." + id), new XAttribute("Type", "Shape"),
                    new XElement(Vdx + "XForm",
                        new XElement(Vdx + "PinX", In(x + BoxWidth / 2)), new XElement(Vdx + "PinY", In(height - y - BoxHeight / 2)),
                        new XElement(Vdx + "Width", In(BoxWidth)), new XElement(Vdx + "Height", In(BoxHeight)),
                        new XElement(Vdx + "LocPinX", In(BoxWidth / 2)), new XElement(Vdx + "LocPinY", In(BoxHeight / 2))),
                    new XElement(Vdx + "Line", new XElement(Vdx + "LineWeight", In(IsCritical(node) ? 0.025 : 0.01)), new XElement(Vdx + "LineColor", IsCritical(node) ? Critical : Normal)),
                    new XElement(Vdx + "Fill", new XElement(Vdx + "FillForegnd", node.IsFinished ? FinishedFill : Fill), new XElement(Vdx + "FillPattern", 1)),
                    new XElement(Vdx + "Char", new XAttribute("IX", 0), new XElement(Vdx + "Size", In(0.1111))),
                    new XElement(Vdx + "Geom", new XAttribute("IX", 0), new XElement(Vdx + "NoFill", 0), new XElement(Vdx + "NoLine", 0),
                        Move(1, 0, 0), Line(2, BoxWidth, 0), Line(3, BoxWidth, BoxHeight), Line(4, 0, BoxHeight), Line(5, 0, 0)),
                    new XElement(Vdx + "Text", string.Join("\n", Lines(node, showDates)))));
                // The counter keeps running after the loop, so edge IDs never clash with node IDs.
                id++;
            }
            foreach (NetworkEdge edge in networkPlan.Edges)
            {
                (double sx, double sy) = positions[edge.Source];
                (double tx, double ty) = positions[edge.Target];
                // Begin and end points use the same flipped y as the node boxes.
                double bx = sx + BoxWidth, by = height - sy - BoxHeight / 2, ex = tx, ey = height - ty - BoxHeight / 2;
                // For example, adjacent columns on the same row give a horizontal edge of length
                // 3.5 − 2.7 = 0.8, the gap between columns, and an angle of 0.
                double length = Math.Sqrt((ex - bx) * (ex - bx) + (ey - by) * (ey - by));
                // The connector is a straight line of this length along its local x axis, rotated
                // by the angle in radians and centred between its ends. Derived edges get their
                // own line pattern, just as the PDF dashes them.
                shapes.Add(new XElement(Vdx + "Shape", new XAttribute("ID", id), new XAttribute("NameU", "Edge." + id), new XAttribute("Type", "Shape"),
                    new XElement(Vdx + "XForm",
                        new XElement(Vdx + "PinX", In((bx + ex) / 2)), new XElement(Vdx + "PinY", In((by + ey) / 2)),
                        new XElement(Vdx + "Width", In(length)), new XElement(Vdx + "Height", 0),
                        new XElement(Vdx + "LocPinX", In(length / 2)), new XElement(Vdx + "LocPinY", 0),
                        new XElement(Vdx + "Angle", In(Math.Atan2(ey - by, ex - bx)))),
                    new XElement(Vdx + "XForm1D",
                        new XElement(Vdx + "BeginX", In(bx)), new XElement(Vdx + "BeginY", In(by)),
                        new XElement(Vdx + "EndX", In(ex)), new XElement(Vdx + "EndY", In(ey))),
                    new XElement(Vdx + "Line",
                        new XElement(Vdx + "LineWeight", In(edge.IsCritical ? 0.025 : 0.01)), new XElement(Vdx + "LineColor", edge.IsCritical ? Critical : Normal),
                        new XElement(Vdx + "LinePattern", edge.IsDerived ? 2 : 1), new XElement(Vdx + "EndArrow", 4)),
                    new XElement(Vdx + "Geom", new XAttribute("IX", 0), new XElement(Vdx + "NoFill", 1), new XElement(Vdx + "NoLine", 0),
                        Move(1, 0, 0), Line(2, length, 0))));
                // FromPart 9 is the connector's begin, 12 its end; ToPart 3 glues to the whole shape.
                connects.Add(new XElement(Vdx + "Connect", new XAttribute("FromSheet", id), new XAttribute("FromCell", "BeginX"), new XAttribute("FromPart", 9),
                                          new XAttribute("ToSheet", ids[edge.Source]), new XAttribute("ToCell", "PinX"), new XAttribute("ToPart", 3)));
                connects.Add(new XElement(Vdx + "Connect", new XAttribute("FromSheet", id), new XAttribute("FromCell", "EndX"), new XAttribute("FromPart", 12),
                                          new XAttribute("ToSheet", ids[edge.Target]), new XAttribute("ToCell", "PinX"), new XAttribute("ToPart", 3)));
                id++;
            }
            // The page size is given in inches, matching the layout units.
            var page = new XElement(Vdx + "Page", new XAttribute("ID", 0), new XAttribute("NameU", "Page-1"),
                new XElement(Vdx + "PageSheet", new XElement(Vdx + "PageProps",
                    new XElement(Vdx + "PageWidth", new XAttribute("Unit", "IN"), In(width)),
                    new XElement(Vdx + "PageHeight", new XAttribute("Unit", "IN"), In(height)))),
                shapes);
            // A Connects element is only added when the plan has at least one edge.
            if (connects.HasElements)
                page.Add(connects);
            new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(Vdx + "VisioDocument", new XElement(Vdx + "Pages", page))).Save(filePath);
        }

        /// <summary>
        /// Geometry rows are numbered by IX. The box outline starts at row 1 and closes by
        /// returning to (0, 0) in row 5.
        /// </summary>
        private static XElement Move(int ix, double x, double y) => new XElement(Vdx + "MoveTo", new XAttribute("IX", ix), new XElement(Vdx + "X", In(x)), new XElement(Vdx + "Y", In(y)));

        private static XElement Line(int ix, double x, double y) => new XElement(Vdx + "LineTo", new XAttribute("IX", ix), new XElement(Vdx + "X", In(x)), new XElement(Vdx + "Y", In(y)));

        private static void WritePdf(NetworkPlan networkPlan, Dictionary<NetworkNode, (double X, double Y)> positions, double width, double height, bool showDates, string filePath)
        {
            // This is a process-wide PdfSharp setting and has to be in place before the first font
            // is created below.
            GlobalFontSettings.UseWindowsFontsUnderWindows = true;
            // There are 72 points to an inch, so a box 1 inch high is 72 points.
            const double pt = 72;
            var document = new PdfDocument();
            PdfPage page = document.AddPage();
            page.Width = XUnit.FromPoint(width * pt);
            page.Height = XUnit.FromPoint(height * pt);
            using (XGraphics graphics = XGraphics.FromPdfPage(page))
            {
                var font = new XFont("Arial", 8);
                var bold = new XFont("Arial", 8, XFontStyleEx.Bold);
                // Edges are drawn before boxes, so lines crossing a box are covered by its fill.
                // The arrow tips end at the box edge and stay visible.
                foreach (NetworkEdge edge in networkPlan.Edges)
                {
                    (double sx, double sy) = positions[edge.Source];
                    (double tx, double ty) = positions[edge.Target];
                    var pen = new XPen(XColor.FromArgb(edge.IsCritical ? 0xC0 : 0, 0, 0), edge.IsCritical ? 1.8 : 0.7);
                    if (edge.IsDerived)
                        pen.DashStyle = XDashStyle.Dash;
                    // PDF y already runs downward like the layout, so no flip is needed here.
                    XPoint from = new XPoint((sx + BoxWidth) * pt, (sy + BoxHeight / 2) * pt), to = new XPoint(tx * pt, (ty + BoxHeight / 2) * pt);
                    graphics.DrawLine(pen, from, to);
                    // The head is a filled triangle: the tip plus two points 6 points back along
                    // the edge, turned 0.4 radians to either side of its direction.
                    double angle = Math.Atan2(to.Y - from.Y, to.X - from.X), head = 6;
                    graphics.DrawPolygon(new XSolidBrush(pen.Color), new[]
                    {
                        to,
                        new XPoint(to.X - head * Math.Cos(angle - 0.4), to.Y - head * Math.Sin(angle - 0.4)),
                        new XPoint(to.X - head * Math.Cos(angle + 0.4), to.Y - head * Math.Sin(angle + 0.4))
                    }, XFillMode.Winding);
                }
                foreach (NetworkNode node in networkPlan.Nodes)
                {
                    (double x, double y) = positions[node];
                    var box = new XRect(x * pt, y * pt, BoxWidth * pt, BoxHeight * pt);
                    // Critical nodes get the same thicker red pen as critical edges.
                    var pen = new XPen(IsCritical(node) ? XColor.FromArgb(0xC0, 0, 0) : XColors.Black, IsCritical(node) ? 1.8 : 0.7);
                    graphics.DrawRectangle(pen, node.IsFinished ? XBrushes.LightGray : XBrushes.White, box);
                    string[] lines = Lines(node, showDates);
                    // Text longer than the box is cut at its edge.
                    graphics.Save();
                    // The clip is set between Save and Restore, so it limits only this box's text
                    // and not the next box.
                    graphics.IntersectClip(box);
                    // The box is split into three horizontal bands, one per line, inset by 4
                    // points. A 72-point box gives bands 24 points apart, each with a 20-point
                    // text area, and the first line is bold.
                    for (int i = 0; i < lines.Length; i++)
                        graphics.DrawString(lines[i], i == 0 ? bold : font, XBrushes.Black,
                            new XRect(box.X + 4, box.Y + 4 + i * box.Height / 3, box.Width - 8, box.Height / 3 - 4), XStringFormats.CenterLeft);
                    graphics.Restore();
                }
            }
            document.Save(filePath);
        }
    }
}
