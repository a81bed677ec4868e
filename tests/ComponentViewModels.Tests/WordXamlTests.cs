/*
 * Checks that removing the add-in customization from a Word file strips the add-in's custom
 * properties and keeps the document's own. The test writes a temporary .docx with the Open XML SDK
 * holding two add-in properties and one other. It then runs UnCustomizeWordDocument on the path,
 * reopens the file read-only and expects only Project to remain.
 */
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using Ixtevo.Objectif.Components.WordComponent.WordXaml;
using Xunit;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// 048 WordXaml. Attaching the add-in needs the Office runtime and opening a document starts Word;
    /// both wait for Windows with Office.
    /// </summary>
    public class WordXamlTests
    {
        [Fact]
        public void UnCustomize_DetachesTheAddInAndKeepsTheDocumentsOwnProperties()
        {
            var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".docx");
            // The package is disposed before the generator runs, so the file is fully written and
            // no longer held open.
            using (var package = WordprocessingDocument.Create(file, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                package.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph()));
                var properties = package.AddCustomFilePropertiesPart();
                properties.Properties = new Properties(
                    Property(2, "_AssemblyName", "*"),
                    Property(3, "_AssemblyLocation", "WordDocumentAddIn.vsto|vstolocal"),
                    Property(4, "Project", "Alpha"));
            }

            new WordDocumentGenerator().UnCustomizeWordDocument(file);

            // Opening read-only shows what the generator saved to disk.
            using (var package = WordprocessingDocument.Open(file, false))
            {
                var names = package.CustomFilePropertiesPart.Properties.Elements<CustomDocumentProperty>().Select(p => p.Name.Value).ToList();
                Assert.Equal(new[] { "Project" }, names);
            }
            File.Delete(file);
        }

        /// <summary>
        /// Builds a string-valued custom property; Open XML custom property ids start at 2, which
        /// is why the ids above begin there.
        /// </summary>
        private static CustomDocumentProperty Property(int id, string name, string value)
        {
            return new CustomDocumentProperty(new VTLPWSTR(value)) { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = id, Name = name };
        }
    }
}
