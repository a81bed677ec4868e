namespace WordServices.Tests
{
    using System.IO;
    using System.Linq;

    using Aspose.Words;

    using DocumentFormat.OpenXml.Packaging;
    using W = DocumentFormat.OpenXml.Wordprocessing;

    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;

    using Xunit;

    /// <summary>
    /// The table styles the generated history and query tables are formatted with.
    /// </summary>
    public class TableStyleTests
    {
        [Fact]
        public void TheHeaderRowAndTheFirstDataRowTakeTheirSectionsFillAndWeight()
        {
            // The second template: a light steel blue header, alice blue odd rows.
            var style = TableStyleTemplates.AvailableTableStyles[1];
            var document = new Document();
            var builder = new DocumentBuilder(document);
            builder.StartTable();
            style.CopyToBuilder(builder, TableStyleSectionType.HeaderRow);
            builder.InsertCell();
            builder.Write("Requirement");
            builder.EndRow();
            style.CopyToBuilder(builder, TableStyleSectionType.Row1);
            builder.InsertCell();
            builder.Write("Stop within 40 m");
            builder.EndRow();
            builder.EndTable();

            var content = new MemoryStream();
            document.Save(content);
            content.Position = 0;
            using (var word = WordprocessingDocument.Open(content, false))
            {
                var cells = word.MainDocumentPart.Document.Body.Descendants<W.TableCell>().ToList();
                Assert.Equal("B0C4DE", cells[0].TableCellProperties.Shading.Fill.Value);
                Assert.NotNull(cells[0].Descendants<W.Bold>().FirstOrDefault());
                Assert.Equal("F0F8FF", cells[1].TableCellProperties.Shading.Fill.Value);
                Assert.Null(cells[1].Descendants<W.Bold>().FirstOrDefault());
            }
        }
    }
}
