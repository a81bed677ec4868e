// The PDF of a Word document is written with PDFsharp from the document's text, a line for each paragraph
// (a table's cells parted by tabs), on A4 pages (RtfConverter's PDF writer of IxtevoRtf). No served package lays
// out WordprocessingML: the PDF holds the document's text, not its fonts, pictures, tables or page layout. The writer
// takes Windows' fonts; on Linux PDFsharp finds none unless a font resolver is set.
using System.IO;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// Converts Word documents to other formats.
    /// </summary>
    public static class DocumentConverter
    {
        /// <summary>
        /// The document as PDF, read from its start.
        /// </summary>
        public static Stream ToPdf(ITextDocument document)
        {
            return RtfConverter.ConvertToPdf(RtfConverter.ConvertFromPlainText(document.ToString(), "Arial", 10 * 96 / 72.0));
        }
    }
}
