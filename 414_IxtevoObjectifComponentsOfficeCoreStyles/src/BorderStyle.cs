using System.Drawing;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// One border edge of a table style section; a value left null is taken from the general section.
    /// </summary>
    public class BorderStyle
    {
        public Color? Color { get; set; }

        public LineStyle? LineStyle { get; set; }

        public LineWidth? Width { get; set; }
    }

    /// <summary>
    /// The four border edges of a table style section.
    /// </summary>
    public class BorderStyles
    {
        public BorderStyle Top { get; } = new BorderStyle();

        public BorderStyle Left { get; } = new BorderStyle();

        public BorderStyle Bottom { get; } = new BorderStyle();

        public BorderStyle Right { get; } = new BorderStyle();
    }
}
