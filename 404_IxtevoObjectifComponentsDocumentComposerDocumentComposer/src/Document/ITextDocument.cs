using System;
using System.Collections.Generic;
using System.IO;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer
{
    /// <summary>
    /// A Word document loaded on the server: its node tree, and its document variables, which name the
    /// bookmarks the add-in fills.
    /// </summary>
    public interface ITextDocument
    {
        /// <summary>
        /// The document's node tree.
        /// </summary>
        Aspose.Words.Document UnderlyingDocument { get; }

        /// <summary>
        /// The document variables by name, in document order.
        /// </summary>
        IEnumerable<KeyValuePair<string, string>> GetVariables();

        /// <summary>
        /// Stamps the user as the one who last saved the document; with updateAccessTime the time is
        /// stamped as its last save too.
        /// </summary>
        void UpdateDocumentProperties(string userName, DateTime time, bool updateAccessTime);

        /// <summary>
        /// The document written in the format, read from its start.
        /// </summary>
        Stream GetDocumentAsStream(FileFormat format);

        /// <summary>
        /// The built-in document property of that name (e.g. "Author", "LastSavedBy").
        /// </summary>
        string ReadDocumentProperty(string name);

        void SetDocumentProperty(string name, string value);

        /// <summary>
        /// Sets the document variable, adding it where the document has none of that name.
        /// </summary>
        void SetVariable(string name, string value);

        /// <summary>
        /// Detaches the Office add-in: drops the custom properties that name its assembly.
        /// </summary>
        void UnCustomizeDocument();

        /// <summary>
        /// Writes the document back to the file it was loaded from.
        /// </summary>
        void Save();

        void SaveAs(string fileName);
    }
}
