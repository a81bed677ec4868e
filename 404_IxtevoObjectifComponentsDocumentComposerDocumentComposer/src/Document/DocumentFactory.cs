using System.IO;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// Loads Word documents (.docx).
    /// </summary>
    public class DocumentFactory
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
                return LoadTextDocument(stream);
            }
        }
    }
}
