using System.Collections.Generic;
using System.Drawing;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// The table styles a user picks from for a generated table; bookmarks store the index into this
    /// list, and index 0 is the default.
    /// </summary>
    public static class TableStyleTemplates
    {
        public static readonly List<TableStyle> AvailableTableStyles = new List<TableStyle>
        {
            CreateTableStyle(Color.White, Color.White, Color.White),
            CreateTableStyle(Color.LightSteelBlue, Color.White, Color.AliceBlue),
            CreateTableStyle(Color.LightGray, Color.White, Color.WhiteSmoke)
        };

        /// <summary>
        /// A style with single 0.5 pt black borders, 10 pt Calibri text, a bold header and the given
        /// fills; the general section sets every value, as the row sections fall back to it.
        /// </summary>
        private static TableStyle CreateTableStyle(Color headerFill, Color evenRowFill, Color oddRowFill)
        {
            var tableStyle = new TableStyle();
            var general = tableStyle.General;
            general.FillColor = Color.White;
            general.Font.Bold = false;
            general.Font.Italic = false;
            general.Font.Color = Color.Black;
            general.Font.Size = 10;
            general.Font.Name = "Calibri";
            general.Paragraph.SpaceAfter = 0;
            general.Paragraph.SpaceAfterAuto = false;
            general.Paragraph.LineSpacing = 12;
            general.Border.Color = Color.Black;
            general.Border.LineStyle = LineStyle.Single;
            general.Border.Width = LineWidth.Wd050pt;
            tableStyle.Header.FillColor = headerFill;
            tableStyle.Header.Font.Bold = true;
            tableStyle.EvenRow.FillColor = evenRowFill;
            tableStyle.OddRow.FillColor = oddRowFill;
            tableStyle.LastRow.FillColor = evenRowFill;
            return tableStyle;
        }
    }
}
