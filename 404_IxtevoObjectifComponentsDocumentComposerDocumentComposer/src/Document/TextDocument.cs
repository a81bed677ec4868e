using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// A Word document over its node tree.
    /// </summary>
    internal class TextDocument : ITextDocument
    {
        public TextDocument(Aspose.Words.Document underlyingDocument)
        {
            UnderlyingDocument = underlyingDocument;
        }

        public Aspose.Words.Document UnderlyingDocument { get; private set; }

        public IEnumerable<KeyValuePair<string, string>> GetVariables()
        {
            return UnderlyingDocument.Variables.ToList();
        }

        public void UpdateDocumentProperties(string userName, DateTime time, bool updateAccessTime)
        {
            var properties = UnderlyingDocument.BuiltInDocumentProperties;
            properties.LastSavedBy = userName;
            if (updateAccessTime)
            {
                properties.LastSavedTime = time;
            }
        }

        public Stream GetDocumentAsStream(FileFormat format)
        {
            var stream = new MemoryStream();
            UnderlyingDocument.Save(stream);
            stream.Position = 0;
            return stream;
        }
    }
}
