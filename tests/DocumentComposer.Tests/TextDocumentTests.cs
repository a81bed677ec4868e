namespace DocumentComposer.Tests
{
    using System.IO;
    using System.Linq;

    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Packaging;
    using DocumentFormat.OpenXml.Wordprocessing;

    using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
    using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;

    using Xunit;

    /// <summary>
    /// The Word document model the server's documentation services load documents with.
    /// </summary>
    public class TextDocumentTests
    {
        [Fact]
        public void TheVariablesOfASavedDocumentAreReadWhenItIsLoaded()
        {
            var written = new Aspose.Words.Document();
            written.Variables.Add("ObjectifBookmark_1", "<Property>Name</Property>");
            written.Variables.Add("Other", "x");
            var content = new MemoryStream();
            written.Save(content);

            content.Position = 0;
            var loaded = new DocumentFactory().LoadTextDocument(content);

            Assert.Equal(new[] { "ObjectifBookmark_1", "Other" }, loaded.GetVariables().Select(v => v.Key));
            Assert.Equal("<Property>Name</Property>", loaded.GetVariables().First().Value);
        }

        [Fact]
        public void EachHeadingOfTheImportLevelTakesTheTextUpToTheNextHeadingAtOrAboveIt()
        {
            var content = new MemoryStream();
            using (var word = WordprocessingDocument.Create(content, WordprocessingDocumentType.Document))
            {
                var main = word.AddMainDocumentPart();
                main.AddNewPart<StyleDefinitionsPart>().Styles = new Styles(
                    new Style(new StyleName { Val = "heading 1" }) { Type = StyleValues.Paragraph, StyleId = "Heading1" },
                    new Style(new StyleName { Val = "heading 2" }) { Type = StyleValues.Paragraph, StyleId = "Heading2" });
                main.Document = new Document(new Body(
                    Paragraph("Heading1", "Braking"), Paragraph("Heading2", "Stop within 40 m"), Paragraph(null, "from 100 km/h"),
                    Paragraph("Heading2", "Hold on slopes"), Paragraph(null, "up to 20 %"), Paragraph("Heading1", "Appendix"), Paragraph(null, "glossary")));
            }
            content.Position = 0;

            var headings = new DocumentFactory().LoadTextDocument(content).GetHeadingsWithChildren(2, new[] { 1 }, true, null).ToList();

            Assert.Equal(new[] { "Stop within 40 m", "Hold on slopes" }, headings.Select(h => h.Heading));
            Assert.Equal(new[] { "from 100 km/h", "up to 20 %" }, headings.Select(h => RtfConverter.ConvertToText(h.ChildrenContentRtf)));
        }

        private static Paragraph Paragraph(string styleId, string text)
        {
            var paragraph = new Paragraph(new Run(new Text(text)));
            if (styleId != null)
                paragraph.PrependChild(new ParagraphProperties(new ParagraphStyleId { Val = styleId }));
            return paragraph;
        }
    }
}
