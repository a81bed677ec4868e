using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// Loads Word documents (.docx).
    /// </summary>
    public class DocumentFactory : IDocumentFactory
    {
        /// <summary>
        /// The document read from the stream; the stream may be closed afterwards.
        /// </summary>
        public ITextDocument LoadTextDocument(Stream stream)
        {
            return new TextDocument(new Aspose.Words.Document(stream));
        }

        /// <summary>
        /// The document read from the file.
        /// </summary>
        public ITextDocument LoadTextDocument(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return new TextDocument(new Aspose.Words.Document(stream), fileName);
            }
        }

        /// <summary>
        /// A document of the rich text (RTF): its paragraphs, list items and table rows, with their bold,
        /// italic and underlined text.
        /// </summary>
        public ITextDocument LoadTextDocumentFromRTFString(string rtf)
        {
            var content = new MemoryStream();
            using (var package = WordprocessingDocument.Create(content, WordprocessingDocumentType.Document))
            {
                var body = new Body();
                package.AddMainDocumentPart().Document = new DocumentFormat.OpenXml.Wordprocessing.Document(body);
                RtfDocumentReader.Read(rtf, body);
            }
            content.Position = 0;
            return new TextDocument(new Aspose.Words.Document(content));
        }

        /// <summary>
        /// Drops the list numbering of paragraphs whose list is not defined in the document (as text
        /// converted from RTF can leave them), which Word would show as broken lists.
        /// </summary>
        public static void RepairLists(ITextDocument document)
        {
            ((TextDocument)document).Edit(package =>
            {
                var main = package.MainDocumentPart;
                var defined = main.NumberingDefinitionsPart?.Numbering?.Elements<NumberingInstance>().Select(n => n.NumberID?.Value).ToList();
                foreach (var numbering in main.Document.Descendants<NumberingProperties>().ToList())
                {
                    var numberId = numbering.NumberingId?.Val?.Value;
                    // numId 0 means "no list" and is left as it is.
                    if (numberId != null && numberId != 0 && (defined == null || !defined.Contains(numberId)))
                    {
                        numbering.Remove();
                    }
                }
                main.Document.Save();
            });
        }
    }
}
