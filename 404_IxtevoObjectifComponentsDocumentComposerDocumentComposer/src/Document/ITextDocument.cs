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

        /// <summary>
        /// The document's path among its owners (e.g. "Root\Manual\Intro"), named in messages.
        /// </summary>
        string HierarchicalDocumentName { get; set; }

        /// <summary>
        /// Writes the document in the format to the stream.
        /// </summary>
        void CopyTo(Stream stream, FileFormat format);

        void RemoveVariable(string name);

        /// <summary>
        /// Drops the custom document property of that name.
        /// </summary>
        void RemoveDocumentProperty(string name);

        /// <summary>
        /// The document's protection: NoProtection, ReadOnly, AllowOnlyComments, AllowOnlyRevisions or
        /// AllowOnlyFormFields.
        /// </summary>
        string GetProtectionTypeAsString();

        /// <summary>
        /// Makes the paragraph a heading of the level (1 to 9) and writes the text into it.
        /// </summary>
        void CreateHeading(Aspose.Words.Paragraph paragraph, string text, int level);

        /// <summary>
        /// Inserts the content of the other document after the paragraph, in its place where it is
        /// empty; returns the last node inserted (the paragraph where the other document is empty).
        /// </summary>
        Aspose.Words.Node InsertDocument(Aspose.Words.Paragraph paragraph, ITextDocument document);

        /// <summary>
        /// Moves every heading of the document down by the levels (a chapter inserted at that depth).
        /// </summary>
        void UpdateHeadingStyles(int level);

        /// <summary>
        /// Removes the nodes from the start node to the end node, both included; with
        /// skipCommentsAndBookmarks the bookmark and comment marks between them stay. Returns the node
        /// where the removed content stood.
        /// </summary>
        Aspose.Words.Node RemoveNodes(Aspose.Words.Node startNode, Aspose.Words.Node endNode, bool skipCommentsAndBookmarks);

        /// <summary>
        /// Replaces the bookmark's content by the text, in the formatting of the content it replaces;
        /// a heading holding the bookmark moves down by headingLevelShift levels.
        /// </summary>
        void ReplaceBookmarkContent(string bookmarkName, string text, int headingLevelShift = 0);

        /// <summary>
        /// Removes the bookmark's content; the bookmark stays, empty.
        /// </summary>
        void RemoveBookmarkContent(string bookmarkName);

        /// <summary>
        /// Empties the bookmark before content is appended to it.
        /// </summary>
        void ClearBookmarkContent(string bookmarkName);

        /// <summary>
        /// Removes the bookmark (its content stays) and the document variable of that name.
        /// </summary>
        void RemoveBookmarkAndVariable(string bookmarkName);

        /// <summary>
        /// Removes the bookmark with its content.
        /// </summary>
        void RemoveBookmarkAndContent(string bookmarkName);

        /// <summary>
        /// Writes the text at the end of the bookmark.
        /// </summary>
        void AppendTextToBookmark(string bookmarkName, string text, bool bold, bool italic);

        /// <summary>
        /// Ends the paragraph where text was last appended to a bookmark; what follows goes on in a new one.
        /// </summary>
        void AppendParagraphBreak();

        /// <summary>
        /// Appends the content of the other document at the end of the bookmark, in paragraphs of its
        /// own, without its page and section breaks; its headings move down by headingLevelShift
        /// levels. Where given, its paragraphs are indented by leftIndent and followed by spaceAfter
        /// points, and its text is set in the font and size.
        /// </summary>
        void AppendDocumentContentWithoutBreaksToBookmark(string bookmarkName, ITextDocument document, int headingLevelShift,
            double leftIndent = 0, string fontName = null, double fontSize = 0, double spaceAfter = 0);

        /// <summary>
        /// Replaces the bookmark's content by a link to the address, shown as the alias.
        /// </summary>
        void GenerateWeblink(string bookmarkName, string hyperlink, string alias);

        /// <summary>
        /// Writes the rich text at the end of the paragraph (its further paragraphs after it).
        /// </summary>
        void InsertRTF(Aspose.Words.Paragraph paragraph, string rtf);

        /// <summary>
        /// Shows the image in the pictures of that name, fitted into their frames; an image smaller
        /// than its frame is enlarged only with allowUpscaling.
        /// </summary>
        void UpdateImageShapeByName(string shapeName, byte[] imageBytes, bool allowUpscaling);

        void RenameShapes(string shapeName, string newShapeName);

        /// <summary>
        /// The headings of the level in the sections (numbered from 1), each with the text below it.
        /// Unless documentExists, the document keeping only those sections is saved at serverFilePath,
        /// where a later reading finds it.
        /// </summary>
        IEnumerable<HeadingWithChildren> GetHeadingsWithChildren(int headingLevel, IEnumerable<int> sectionIndices, bool documentExists, string serverFilePath);

        /// <summary>
        /// The sections of the document, each named by its first text.
        /// </summary>
        IEnumerable<string> GetSectionNames();
    }
}
