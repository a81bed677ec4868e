using System.Drawing;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// Formatting of one part of a table (header, even, odd or last row, or the general fallback);
    /// a value left null is taken from the table style's general section.
    /// </summary>
    public class TableStyleSection
    {
        public Color? FillColor { get; set; }

        public FontStyle Font { get; } = new FontStyle();

        public ParagraphStyle Paragraph { get; } = new ParagraphStyle();

        public BorderStyles Borders { get; } = new BorderStyles();

        /// <summary>
        /// Catch-all border of the general section, used where neither a row's edge nor the general
        /// section's same edge is set.
        /// </summary>
        public BorderStyle Border { get; } = new BorderStyle();
    }

    public class FontStyle
    {
        public bool? Bold { get; set; }

        public bool? Italic { get; set; }

        public Color? Color { get; set; }

        public double? Size { get; set; }

        public string Name { get; set; }
    }

    public class ParagraphStyle
    {
        public double? SpaceAfter { get; set; }

        public bool? SpaceAfterAuto { get; set; }

        public double? LineSpacing { get; set; }
    }
}
