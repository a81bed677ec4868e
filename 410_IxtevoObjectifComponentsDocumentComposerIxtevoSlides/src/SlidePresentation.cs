using System.IO;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides
{
    /// <summary>A presentation held in memory while its bookmarks are read and filled.</summary>
    public class SlidePresentation
    {
        private readonly MemoryStream _content = new MemoryStream();

        /// <summary>
        /// Reads the presentation from the stream (copied, so the stream may be closed after); a
        /// stream that holds no presentation throws.
        /// </summary>
        public SlidePresentation(Stream stream)
        {
            stream.CopyTo(_content);
            using (Open(false))
            {
            }
        }

        internal PresentationDocument Open(bool isEditable)
        {
            _content.Position = 0;
            return PresentationDocument.Open(_content, isEditable);
        }

        /// <summary>
        /// Writes the presentation to the stream as the file type its extension names (.potx,
        /// .pptm, .ppsx …); any other extension writes a presentation (.pptx).
        /// </summary>
        public void Save(Stream stream, string extension)
        {
            using (var copy = new MemoryStream())
            {
                _content.Position = 0;
                _content.CopyTo(copy);
                using (PresentationDocument document = PresentationDocument.Open(copy, true))
                {
                    PresentationDocumentType type = DocumentType(extension);
                    if (document.DocumentType != type)
                    {
                        document.ChangeDocumentType(type);
                    }
                }

                copy.Position = 0;
                copy.CopyTo(stream);
            }
        }

        private static PresentationDocumentType DocumentType(string extension)
        {
            switch ((extension ?? string.Empty).TrimStart('.').ToLowerInvariant())
            {
                case "pptm": return PresentationDocumentType.MacroEnabledPresentation;
                case "potx": return PresentationDocumentType.Template;
                case "potm": return PresentationDocumentType.MacroEnabledTemplate;
                case "ppsx": return PresentationDocumentType.Slideshow;
                case "ppsm": return PresentationDocumentType.MacroEnabledSlideshow;
                default: return PresentationDocumentType.Presentation;
            }
        }
    }
}
