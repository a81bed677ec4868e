/*
 * Builds a four-row placeholder table in Word at a given range and paints each row from a style
 * description. CreatePlaceholderTable inserts the table, writes the header texts and hands each
 * row to SetRowStyle. SetRowStyle sets shading, font and paragraph spacing from the row's own
 * section, falling back to the table's general section. It then passes each border edge of the row
 * and of its cells to SetBorderProperties, which falls back in three levels. Colors are packed
 * through the Visual Basic RGB helper, and line styles and widths are mapped from the style enums
 * to Word enums.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Interop.Word;
using Microsoft.VisualBasic;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
    public static class TableFactory
    {
        /// <summary>
        /// Type.Missing is passed by ref so that the COM call leaves its optional arguments, the
        /// table behavior and autofit settings of Tables.Add, at Word's defaults.
        /// </summary>
        private static object missing = Type.Missing;

        /// <summary>
        /// The table always has four rows, used as header, even, odd and last row, and one column
        /// per entry in columns. The range of the whole new table is returned, so the caller can
        /// work with the inserted block.
        /// </summary>
        public static Range CreatePlaceholderTable(Range position, TableStyle tableStyle, List<string> columns)
        {
            Table newTable = position.Tables.Add(position, 4, columns.Count, ref missing, ref missing);
            // Word cell indices start at 1, so header cell i takes columns[i - 1]; with columns
            // "A", "B", "C", cells (1,1), (1,2) and (1,3) get "A", "B" and "C".
            for (int i = 1; i <= columns.Count; i++)
            {
                newTable.Cell(1, i).Range.Text = columns[i - 1];
            }

            // Rows 2 and 3 are styled before the header row, and row 4 comes last. Where settings
            // on neighbouring rows touch the same edge, the call made later writes its values
            // last.
            SetRowStyle(newTable.Rows[2], tableStyle, tableStyle.EvenRow);
            SetRowStyle(newTable.Rows[3], tableStyle, tableStyle.OddRow);
            SetRowStyle(newTable.Rows[1], tableStyle, tableStyle.Header);
            SetRowStyle(newTable.Rows[4], tableStyle, tableStyle.LastRow);

            return newTable.Range;
        }

        /// <summary>
        /// Each property takes the section's value when it is set and otherwise the General
        /// section's value. The fallback reads .Value on a nullable, so a General property left
        /// null throws InvalidOperationException once a section also leaves it unset.
        /// </summary>
        private static void SetRowStyle(Row row, TableStyle tableStyle, TableStyleSection tableStyleSection)
        {
            if (tableStyleSection.FillColor.HasValue)
            {
                row.Shading.BackgroundPatternColor = ConvertSystemColorToWdColor(tableStyleSection.FillColor.Value);
            }
            else
            {
                row.Shading.BackgroundPatternColor = ConvertSystemColorToWdColor(tableStyle.General.FillColor.Value);
            }

            if (tableStyleSection.Font.Bold.HasValue)
            {
                // Convert.ToInt32 turns true into 1 and false into 0, the integer form that Word's
                // Font.Bold property takes; Italic and SpaceAfterAuto below use the same
                // conversion.
                row.Range.Font.Bold = Convert.ToInt32(tableStyleSection.Font.Bold.Value);
            }
            else
            {
                row.Range.Font.Bold = Convert.ToInt32(tableStyle.General.Font.Bold.Value);
            }

            if (tableStyleSection.Font.Italic.HasValue)
            {
                row.Range.Font.Italic = Convert.ToInt32(tableStyleSection.Font.Italic.Value);
            }
            else
            {
                row.Range.Font.Italic = Convert.ToInt32(tableStyle.General.Font.Italic.Value);
            }

            if (tableStyleSection.Font.Color.HasValue)
            {
                row.Range.Font.Color = ConvertSystemColorToWdColor(tableStyleSection.Font.Color.Value);
            }
            else
            {
                row.Range.Font.Color = ConvertSystemColorToWdColor(tableStyle.General.Font.Color.Value);
            }

            if (tableStyleSection.Font.Size.HasValue)
            {
                row.Range.Font.Size = (float)tableStyleSection.Font.Size.Value;
            }
            else
            {
                row.Range.Font.Size = (float)tableStyle.General.Font.Size.Value;
            }

            // The font name is a string rather than a nullable, so both null and empty count as
            // unset and fall back to the General name.
            if (!string.IsNullOrEmpty(tableStyleSection.Font.Name))
            {
                row.Range.Font.Name = tableStyleSection.Font.Name;
            }
            else
            {
                row.Range.Font.Name = tableStyle.General.Font.Name;
            }

            if (tableStyleSection.Paragraph.SpaceAfter.HasValue)
            {
                row.Range.ParagraphFormat.SpaceAfter = (float)tableStyleSection.Paragraph.SpaceAfter.Value;
            }
            else
            {
                row.Range.ParagraphFormat.SpaceAfter = (float)tableStyle.General.Paragraph.SpaceAfter.Value;
            }

            if (tableStyleSection.Paragraph.SpaceAfterAuto.HasValue)
            {
                row.Range.ParagraphFormat.SpaceAfterAuto = Convert.ToInt32(tableStyleSection.Paragraph.SpaceAfterAuto.Value);
            }
            else
            {
                row.Range.ParagraphFormat.SpaceAfterAuto = Convert.ToInt32(tableStyle.General.Paragraph.SpaceAfterAuto.Value);
            }

            if (tableStyleSection.Paragraph.LineSpacing.HasValue)
            {
                row.Range.ParagraphFormat.LineSpacing = (float)tableStyleSection.Paragraph.LineSpacing.Value;
            }
            else
            {
                row.Range.ParagraphFormat.LineSpacing = (float)tableStyle.General.Paragraph.LineSpacing.Value;
            }

            // These four calls style the outer edges of the whole row. The loop that follows
            // applies the same edge settings to every cell, so the vertical lines between
            // neighbouring cells also get the section's left and right border.
            SetBorderProperties(tableStyle, tableStyle.General.Borders.Bottom, tableStyleSection.Borders.Bottom, row.Borders[WdBorderType.wdBorderBottom]);
            SetBorderProperties(tableStyle, tableStyle.General.Borders.Left, tableStyleSection.Borders.Left, row.Borders[WdBorderType.wdBorderLeft]);
            SetBorderProperties(tableStyle, tableStyle.General.Borders.Right, tableStyleSection.Borders.Right, row.Borders[WdBorderType.wdBorderRight]);
            SetBorderProperties(tableStyle, tableStyle.General.Borders.Top, tableStyleSection.Borders.Top, row.Borders[WdBorderType.wdBorderTop]);

            foreach (Cell cell in row.Cells)
            {
                SetBorderProperties(tableStyle, tableStyle.General.Borders.Bottom, tableStyleSection.Borders.Bottom, cell.Borders[WdBorderType.wdBorderBottom]);
                SetBorderProperties(tableStyle, tableStyle.General.Borders.Left, tableStyleSection.Borders.Left, cell.Borders[WdBorderType.wdBorderLeft]);
                SetBorderProperties(tableStyle, tableStyle.General.Borders.Right, tableStyleSection.Borders.Right, cell.Borders[WdBorderType.wdBorderRight]);
                SetBorderProperties(tableStyle, tableStyle.General.Borders.Top, tableStyleSection.Borders.Top, cell.Borders[WdBorderType.wdBorderTop]);
            }
        }

        /// <summary>
        /// Each of color, line style and width is resolved separately in three steps. The section's
        /// own edge comes first, then the General edge on the same side, then the single General
        /// border shared by all sides. For example, if the section's bottom color is null and
        /// General.Borders.Bottom.Color is set, that color is used. If both are null,
        /// General.Border.Color is used, and it must have a value.
        /// </summary>
        private static void SetBorderProperties(TableStyle tableStyle, BorderStyle generalBorderStyle, BorderStyle borderStyle, Border wordBorder)
        {
            if (borderStyle.Color.HasValue)
            {
                SetBorderColor(borderStyle.Color.Value, wordBorder);
            }
            else if (generalBorderStyle.Color.HasValue)
            {
                SetBorderColor(generalBorderStyle.Color.Value, wordBorder);
            }
            else
            {
                SetBorderColor(tableStyle.General.Border.Color.Value, wordBorder);
            }

            if (borderStyle.LineStyle.HasValue)
            {
                SetBorderLineStyle(borderStyle.LineStyle.Value, wordBorder);
            }
            else if (generalBorderStyle.LineStyle.HasValue)
            {
                SetBorderLineStyle(generalBorderStyle.LineStyle.Value, wordBorder);
            }
            else
            {
                SetBorderLineStyle(tableStyle.General.Border.LineStyle.Value, wordBorder);
            }

            if (borderStyle.Width.HasValue)
            {
                SetBorderLineWidth(borderStyle.Width.Value, wordBorder);
            }
            else if (generalBorderStyle.Width.HasValue)
            {
                SetBorderLineWidth(generalBorderStyle.Width.Value, wordBorder);
            }
            else
            {
                SetBorderLineWidth(tableStyle.General.Border.Width.Value, wordBorder);
            }
        }

        private static void SetBorderColor(System.Drawing.Color color, Border wordBorder)
        {
            var wdColor = ConvertSystemColorToWdColor(color);
            // Word is only written when the converted color differs from the border's current one,
            // so an unchanged border causes no property assignment.
            if (wordBorder.Color != wdColor)
            {
                wordBorder.Color = wdColor;
            }
        }

        private static void SetBorderLineStyle(LineStyle lineStyle, Border wordBorder)
        {
            // As with color, the line style is assigned only when it differs from what the border
            // already has.
            var wdLineStyle = ConvertLineStyle(lineStyle);
            if (wordBorder.LineStyle != wdLineStyle)
            {
                wordBorder.LineStyle = wdLineStyle;
            }
        }

        private static void SetBorderLineWidth(LineWidth lineWidth, Border wordBorder)
        {
            // Any exception from the conversion or from reading or writing LineWidth is swallowed
            // here. The border then keeps whatever width it had, and the rest of the row and cell
            // styling still runs.
            try
            {
                var wdLineWidth = ConvertLineWidth(lineWidth);
                if (wordBorder.LineWidth != wdLineWidth)
                {
                    wordBorder.LineWidth = wdLineWidth;
                }
            }
            catch
            {
                // this will fail for some Table styles that somehow do not have Width setted. Only happens
                // on Add In environment and track changes mode. By now should be ignored.
            }
        }

        private static int ConvertSystemColorToRGB(System.Drawing.Color color)
        {
            // Information.RGB packs the channels as red + green * 256 + blue * 65536, and the
            // alpha channel is dropped. For example, (255, 0, 0) gives 255 and (0, 0, 255) gives
            // 16711680.
            return Information.RGB(color.R, color.G, color.B);
        }

        private static WdColor ConvertSystemColorToWdColor(System.Drawing.Color color)
        {
            // WdColor accepts a packed RGB integer in the same byte order, so the value from
            // ConvertSystemColorToRGB is cast directly without any further mapping.
            return (WdColor)ConvertSystemColorToRGB(color);
        }

        /// <summary>
        /// Each named style maps to the Word line style of the same name. Single and any value not
        /// listed fall to the default branch and become a single solid line.
        /// </summary>
        private static WdLineStyle ConvertLineStyle(LineStyle lineStyle)
        {
            switch (lineStyle)
            {
                case LineStyle.DashDotStroked:
                    return WdLineStyle.wdLineStyleDashDotStroked;
                case LineStyle.DashLargeGap:
                    return WdLineStyle.wdLineStyleDashLargeGap;
                case LineStyle.DashSmallGap:
                    return WdLineStyle.wdLineStyleDashSmallGap;
                case LineStyle.Dot:
                    return WdLineStyle.wdLineStyleDot;
                case LineStyle.DashDot:
                    return WdLineStyle.wdLineStyleDashDot;
                case LineStyle.DashDotDot:
                    return WdLineStyle.wdLineStyleDashDotDot;
                case LineStyle.Double:
                    return WdLineStyle.wdLineStyleDouble;
                case LineStyle.DoubleWavy:
                    return WdLineStyle.wdLineStyleDoubleWavy;
                case LineStyle.Emboss3D:
                    return WdLineStyle.wdLineStyleEmboss3D;
                case LineStyle.Engrave3D:
                    return WdLineStyle.wdLineStyleEngrave3D;
                case LineStyle.Inset:
                    return WdLineStyle.wdLineStyleInset;
                case LineStyle.None:
                    return WdLineStyle.wdLineStyleNone;
                case LineStyle.Outset:
                    return WdLineStyle.wdLineStyleOutset;
                case LineStyle.ThickThinLargeGap:
                    return WdLineStyle.wdLineStyleThickThinLargeGap;
                case LineStyle.ThickThinMedGap:
                    return WdLineStyle.wdLineStyleThickThinMedGap;
                case LineStyle.ThickThinSmallGap:
                    return WdLineStyle.wdLineStyleThickThinSmallGap;
                case LineStyle.ThinThickLargeGap:
                    return WdLineStyle.wdLineStyleThinThickLargeGap;
                case LineStyle.ThinThickMedGap:
                    return WdLineStyle.wdLineStyleThinThickMedGap;
                case LineStyle.ThinThickSmallGap:
                    return WdLineStyle.wdLineStyleThinThickSmallGap;
                case LineStyle.ThinThickThinLargeGap:
                    return WdLineStyle.wdLineStyleThinThickThinLargeGap;
                case LineStyle.ThinThickThinMedGap:
                    return WdLineStyle.wdLineStyleThinThickThinMedGap;
                case LineStyle.ThinThickThinSmallGap:
                    return WdLineStyle.wdLineStyleThinThickThinSmallGap;
                case LineStyle.Triple:
                    return WdLineStyle.wdLineStyleTriple;
                case LineStyle.SingleWavy:
                    return WdLineStyle.wdLineStyleSingleWavy;
                default: // LineStyle.Single
                    return WdLineStyle.wdLineStyleSingle;
            }
        }

        /// <summary>
        /// The eight named widths map to the matching Word widths in points. Wd100pt and any value
        /// not listed fall to the default branch and give a 1 pt line.
        /// </summary>
        private static WdLineWidth ConvertLineWidth(LineWidth lineWidth)
        {
            switch (lineWidth)
            {
                case LineWidth.Wd025pt:
                    return WdLineWidth.wdLineWidth025pt;
                case LineWidth.Wd050pt:
                    return WdLineWidth.wdLineWidth050pt;
                case LineWidth.Wd075pt:
                    return WdLineWidth.wdLineWidth075pt;
                case LineWidth.Wd150pt:
                    return WdLineWidth.wdLineWidth150pt;
                case LineWidth.Wd225pt:
                    return WdLineWidth.wdLineWidth225pt;
                case LineWidth.Wd300pt:
                    return WdLineWidth.wdLineWidth300pt;
                case LineWidth.Wd450pt:
                    return WdLineWidth.wdLineWidth450pt;
                case LineWidth.Wd600pt:
                    return WdLineWidth.wdLineWidth600pt;
                default: // LineWidth.Wd100pt:
                    return WdLineWidth.wdLineWidth100pt;
            }
        }
    }
}
