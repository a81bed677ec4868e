using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// This class stores the file stream identifier and the column name and assigns it to a entity identifier.
    /// </summary>
    public class FileStreamInformation
    {
        /// <summary>
        /// A plain list with no uniqueness check, so every lookup is linear and returns the first
        /// matching entry when there are duplicates.
        /// </summary>
        private List<FileStreamContent> _content;

        /// <summary>
        /// This class stores necessary information of an fileStream entry.
        /// </summary>
        public class FileStreamContent
        {
            /// <summary>
            ///  Unique 128-bit value identifying a single ObjectifLTFilestream row.
            /// </summary>
            public string FileStreamIdentifier { get; set; }

            /// <summary>
            /// The entity identifier of the corresponding change.
            /// </summary>
            public EntityIdentifier EntityIdentifier { get; set; }

            /// <summary>
            /// The foreign key column id which points to the ArchivedStream database entry.
            /// </summary>
            public string ColumnId { get; set; }
        }

        /// <summary>
        /// Fills the entry variable.
        /// </summary>
        public FileStreamInformation()
        {
            _content = new List<FileStreamContent>();
        }

        /// <summary>
        /// Sets up a new entry form the given parameter.
        /// </summary>
        /// <param name="fileStreamIdentifier">Unique 128-bit value identifying a single ObjectifLTFilestream row.</param>
        /// <param name="identifier">The entity identifier.</param>
        /// <param name="fileStreamColumn">The foreign key column id which points to the ArchivedStream database entry.</param>
        public void AddFileStream(string fileStreamIdentifier, EntityIdentifier identifier, string fileStreamColumn)
        {
            _content.Add(new FileStreamContent()
            {
                FileStreamIdentifier = fileStreamIdentifier,
                EntityIdentifier = identifier,
                ColumnId = fileStreamColumn
            });
        }

        /// <summary>
        /// Gets a list of file stream contents
        /// </summary>
        /// <returns>The list of file stream contents.</returns>
        public List<FileStreamContent> GetFileStreams()
        {
            // Returns the live list, not a copy, so callers that change it also change this
            // instance.
            return _content;
        }

        /// <summary>
        /// Gets the file stream content by the given entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">It is the corresponding entity identifier.</param>
        /// <returns>The corresponding file stream content.</returns>
        public FileStreamContent GetFileStreamContent(EntityIdentifier entityIdentifier)
        {
            // First throws InvalidOperationException when nothing matches; use
            // TryGetFileStreamContent when a missing entry is expected.
            return _content.First((c) =>
            {
                // The == operator here may be reference equality unless EntityIdentifier overloads
                // it, so an equal but separate identifier might not match.
                return c.EntityIdentifier == entityIdentifier;
            });
        }

        /// <summary>
        /// Gets the file stream content by the given file stream identifier.
        /// </summary>
        /// <param name="fileStreamIdentifier">It is the corresponding file stream identifier.</param>
        /// <returns>The corresponding file stream content.</returns>
        public FileStreamContent GetFileStreamContent(string fileStreamIdentifier)
        {
            return _content.First((c) =>
            {
                // String comparison is ordinal and case-sensitive, so identifiers that differ only
                // in letter case do not match.
                return c.FileStreamIdentifier == fileStreamIdentifier;
            });
        }

        /// <summary>
        /// Get the file stream content by the given entity identifier.
        /// </summary>
        /// <param name="entityIdentifier">It is the corresponding entity id.</param>
        /// <param name="fileStreamContent">
        /// If the file stream content omits this parameter holds the file stream content,
        /// otherwise this parameter is null.
        /// </param>
        /// <returns>Returns true, if the file stream content was found.</returns>
        public bool TryGetFileStreamContent(EntityIdentifier entityIdentifier, out FileStreamContent fileStreamContent)
        {
            // Returns the first match, or null with a false result, rather than throwing.
            fileStreamContent = _content.FirstOrDefault((c) =>
            {
                return c.EntityIdentifier == entityIdentifier;
            });

            return fileStreamContent != null;
        }

        /// <summary>
        /// Gets the file stream content by the given file stream identifier.
        /// </summary>
        /// <param name="fileStreamIdentifier">It is the corresponding file stream identifier.</param>
        /// <param name="fileStreamContent">
        /// If the file stream content omits this parameter holds the file stream content,
        /// otherwise this parameter is null.
        /// </param>
        /// <returns>Returns true, if the file stream content was found.</returns>
        public bool TryGetFileStreamContent(string fileStreamIdentifier, out FileStreamContent fileStreamContent)
        {
            fileStreamContent = _content.FirstOrDefault((c) =>
            {
                return c.FileStreamIdentifier == fileStreamIdentifier;
            });

            return fileStreamContent != null;
        }
    }
}
