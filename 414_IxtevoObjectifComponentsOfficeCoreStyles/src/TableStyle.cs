using System.Drawing;
using Aspose.Words;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles
{
    /// <summary>
    /// Formatting of a generated table: the header row, the alternating even and odd rows and the
    /// last row, each falling back to the general section for what it leaves unset.
    /// </summary>
    public class TableStyle
    {
        public TableStyleSection General { get; } = new TableStyleSection();

        public TableStyleSection Header { get; } = new TableStyleSection();

        public TableStyleSection EvenRow { get; } = new TableStyleSection();

        public TableStyleSection OddRow { get; } = new TableStyleSection();

        public TableStyleSection LastRow { get; } = new TableStyleSection();

        /// <summary>
        /// Sets the builder's cell fill and font to the section's, or the general section's where it
        /// leaves one unset, for the cells it inserts next.
        /// </summary>
        public void CopyToBuilder(DocumentBuilder builder, TableStyleSectionType sectionType)
        {
            TableStyleSection section;
            switch (sectionType)
            {
                case TableStyleSectionType.Header:
                    section = Header;
                    break;
                case TableStyleSectionType.OddRow:
                    section = OddRow;
                    break;
                case TableStyleSectionType.EvenRow:
                    section = EvenRow;
                    break;
                default:
                    section = LastRow;
                    break;
            }
            builder.CellFormat.Shading.BackgroundPatternColor = section.FillColor ?? General.FillColor ?? Color.Empty;
            builder.Font.Bold = section.Font.Bold ?? General.Font.Bold ?? false;
            builder.Font.Italic = section.Font.Italic ?? General.Font.Italic ?? false;
            builder.Font.Color = section.Font.Color ?? General.Font.Color ?? Color.Empty;
            builder.Font.Size = section.Font.Size ?? General.Font.Size ?? 0;
            builder.Font.Name = string.IsNullOrEmpty(section.Font.Name) ? General.Font.Name : section.Font.Name;
        }
    }
}
