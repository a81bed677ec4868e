/*
 * Gives a read-only view of a file product at one revision point. It exposes three kinds of data:
 * file metadata held in private fields, the binary "Content" column reached through
 * SqlServerFileStreamService, and related revisions fetched through RevisionQueryService. Most
 * related elements come in pairs: a property that resolves at the instance's
 * ContextRevisionPointId, and a Get method that takes an explicit revision point and leaves the
 * instance's own context unchanged. Collection members query by _fileProductId in a named role and
 * drop Delete-kind revisions; each returned item is stamped with the context used, so navigation
 * from it stays at that point. Parent lookups go through _owner, and CheckOutUser and Extension go
 * through their nullable id fields; every read calls the query service again rather than keeping
 * the result on this object.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using System;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices.RiaLargeDataTransfer;

    /// <summary>
    /// Links this class to FileProduct as its revision type. There are no setters, and this class
    /// assigns no field except _contentFilePath, which GetFileStream passes by reference.
    /// </summary>
    [RevisionedEntityType(typeof(FileProduct))]
    public class FileProductRevision : IElementRevision, ILargeDataTransfer
    {
        #region Fields

        /// <summary>
        /// The revision point this row belongs to, kept separate from ContextRevisionPointId, which
        /// is the point at which related revisions are looked up.
        /// </summary>
        private long _fileProductRevisionPointId;

        /// <summary>
        /// Key of the file product itself; every owner-mapping collection query below filters on
        /// this value, not on the revision point id.
        /// </summary>
        private long _fileProductId;

        private DateTime _fileCreationDate;

        private DateTime _fileModificationDate;

        private DateTime _fileAccessDate;

        private long _fileSizeInBytes;

        private long _fileAttributes;

        private string _checkOutPath;

        private DateTime? _checkOutDate;

        private string _checkOutComputer;

        private string _checksum;

        /// <summary>
        /// The only filestream identifier this class accepts. The checks against it use string ==,
        /// which is ordinal and case-sensitive, so "content" or "CONTENT" is rejected.
        /// </summary>
        private const string ContentId = "Content";
        /// <summary>
        /// Path of the Content filestream, handed to the filestream service by reference, so a
        /// value the service writes there stays on this instance for later calls.
        /// </summary>
        private string _contentFilePath;
    
        /// <summary>
        /// Id of the checking-out user, or null; it is protected, so subclasses see it.
        /// CheckOutUser, both GetCheckOutUser overloads and GetCheckOutUserId read it.
        /// </summary>
        protected long? _checkOutUser;
        private string _fileExtension;
    
        private string _fileDescription;
    
        /// <summary>
        /// Id of the related extension, or null. It is distinct from _fileExtension: this id
        /// resolves to an ExtensionRevision, while _fileExtension is plain text.
        /// </summary>
        protected long? _extension;

        #endregion Fields

        #region Properties


        public virtual long FileProductRevisionPointId { get { return _fileProductRevisionPointId; } }



        public virtual long FileProductId { get { return _fileProductId; } }



        public virtual DateTime FileCreationDate { get { return _fileCreationDate; } }



        public virtual DateTime FileModificationDate { get { return _fileModificationDate; } }



        public virtual DateTime FileAccessDate { get { return _fileAccessDate; } }



        public virtual long FileSizeInBytes { get { return _fileSizeInBytes; } }



        public virtual long FileAttributes { get { return _fileAttributes; } }



        public virtual string CheckOutPath { get { return _checkOutPath; } }



        public virtual DateTime? CheckOutDate { get { return _checkOutDate; } }



        public virtual string CheckOutComputer { get { return _checkOutComputer; } }
            


        public virtual string Checksum { get { return _checksum; } }



        /// <summary>
        /// Returns the constant rather than a stored value, so a caller can pass it straight back
        /// to ExistFileStream or GetFileStream.
        /// </summary>
        public virtual string ContentIdentifier { get { return ContentId; } }

        /// <summary>
        /// Existence check of the Content filestream.
        /// </summary>
        /// <returns>True if the file exists.</returns>
        public virtual bool ExistContentFileStream()
        {
            return ExistFileStream(ContentId);
        }

        /// <summary>
        /// Request filestream for the Content column.
        /// Note: If filestream is returned, it is within it's own database transaction scope, and thus the call to Close must be done as soon as the filestream is no longer needed.
        /// </summary>
        /// <param name="fileAccess">Type of file access.</param>
        /// <returns>FileStream</returns>
        public virtual System.IO.Stream GetContentFileStream(System.IO.FileAccess fileAccess)
        {
            return GetFileStream(ContentId, fileAccess);
        }

        /// <summary>
        /// Delete stream of the Content filestream.
        /// </summary>
        public virtual void DeleteContentFileStream()
        {
            // Always ends in NotSupportedException, because DeleteFileStream rejects every
            // identifier on a revision, Content included.
            DeleteFileStream(ContentId);
        }

            /// <summary>
            /// Answers only for the Content identifier. Any other string, null included, throws a
            /// plain Exception naming it instead of returning false.
            /// </summary>
            public virtual bool ExistFileStream(string fileStreamIdentifier)
            {
                if (fileStreamIdentifier == ContentId) { return SqlServerFileStreamService.ExistDocumentFileStream(_session, this, ContentId); }
                throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
            }
            

            public virtual System.IO.Stream GetFileStream(string fileStreamIdentifier, System.IO.FileAccess fileAccess)
            {
                // Routes to the private overload with a reference to _contentFilePath rather than
                // a copy of it.
                if (fileStreamIdentifier == ContentId) { return GetFileStream(ContentId, ref _contentFilePath, fileAccess); }
                throw new Exception(string.Format("filestream property '{0}' does not exist.", fileStreamIdentifier));
            }

            /// <summary>
            /// Request filestream.
            /// Note: If filestream is returned, it is within it's own database transaction scope, and thus the call to Close must be done as soon as the filestream is no longer needed.
            /// </summary>
            /// <param name="fileStreamColumnName">File stream column name.</param>
            /// <param name="filePath">File path.</param>
            /// <param name="fileAccess">Type of file access.</param>
            /// <returns>FileStream</returns>
            private System.IO.Stream GetFileStream(string fileStreamColumnName, ref string filePath, System.IO.FileAccess fileAccess)
            {
                // The filePath reference is forwarded unchanged, so whatever the service assigns
                // to it lands directly in the caller's field.
                return SqlServerFileStreamService.RequestDocumentFileStream(_session, this, fileStreamColumnName, ref filePath, fileAccess);
        }

            public virtual void DeleteFileStream(string fileStreamIdentifier)
            {
                // Throws for every identifier without inspecting it, and touches neither the
                // session nor _contentFilePath.
                throw new NotSupportedException("Removing of FileStreams on EntityRevision is not allowed."); // This should be called on base entity.
            }

            [Subsets(typeof(IElementRevision), "OwnedElements")]
            public virtual ReadOnlyCollection<WorkingFolderRevision> WorkingFolders
            {
                get
                {
                    // Fetches working-folder revisions that point at _fileProductId in the "Owner"
                    // role, as seen at this instance's ContextRevisionPointId.
                    IList<WorkingFolderRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(_session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "Owner", _fileProductId, ContextRevisionPointId);
                    IList<WorkingFolderRevision> i = new List<WorkingFolderRevision>();
                    // Skips Delete-kind revisions, so a folder removed at this point does not
                    // appear; when none survive, the result is an empty collection.
                    foreach (WorkingFolderRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        // Gives each kept item this instance's context so its own navigation
                        // properties resolve at the same revision point; this changes the objects
                        // the query returned.
                        p.ContextRevisionPointId = ContextRevisionPointId;
                        i.Add(p);
                    }
                    // Wrapped read-only so callers cannot add or remove items; the list is rebuilt
                    // on every read of the property.
                    return new ReadOnlyCollection<WorkingFolderRevision>(i);
                }
            }

        /// <summary>
        /// Same query and filter as WorkingFolders, but at the given point, which is also stamped
        /// on each item. For example, on an instance with context 40, passing 25 returns folders
        /// that carry 25, while this instance still reports 40.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingFolderRevision> GetWorkingFolders(long contextRevisionPointId)
        {
            IList<WorkingFolderRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(_session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "Owner", _fileProductId, contextRevisionPointId);
            IList<WorkingFolderRevision> i = new List<WorkingFolderRevision>();
            foreach (WorkingFolderRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                p.ContextRevisionPointId = contextRevisionPointId;
                i.Add(p);
            }
            return new ReadOnlyCollection<WorkingFolderRevision>(i);
        }

            [Subsets(typeof(IElementRevision), "Owner")]
            public virtual DirectoryProductRevision ParentDirectoryProduct
            {
                get
                {
                    // Resolves the parent from the _owner id this row holds, unlike the
                    // collections, which look for rows that point at _fileProductId.
                    return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, ContextRevisionPointId);
                }
            }

        /// <summary>
        /// Explicit-point form of ParentDirectoryProduct. Unlike the collection getters, nothing is
        /// stamped on the returned revision.
        /// </summary>
        public virtual DirectoryProductRevision GetParentDirectoryProduct(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, contextRevisionPointId);
        }

            /// <summary>
            /// Same query shape as WorkingFolders but in the "ClientElement" role, so it lists
            /// folders that name this file as client rather than as owner.
            /// </summary>
            [Subsets(typeof(IElementRevision), "Servers")]
            public virtual ReadOnlyCollection<WorkingFolderRevision> UserWorkingFolders
            {
                get
                {
                    IList<WorkingFolderRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(_session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "ClientElement", _fileProductId, ContextRevisionPointId);
                    IList<WorkingFolderRevision> i = new List<WorkingFolderRevision>();
                    foreach (WorkingFolderRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        p.ContextRevisionPointId = ContextRevisionPointId;
                        i.Add(p);
                    }
                    return new ReadOnlyCollection<WorkingFolderRevision>(i);
                }
            }

        /// <summary>
        /// Explicit-point form of UserWorkingFolders; each kept item carries
        /// contextRevisionPointId, not this instance's context.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingFolderRevision> GetUserWorkingFolders(long contextRevisionPointId)
        {
            IList<WorkingFolderRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(_session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "ClientElement", _fileProductId, contextRevisionPointId);
            IList<WorkingFolderRevision> i = new List<WorkingFolderRevision>();
            foreach (WorkingFolderRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                p.ContextRevisionPointId = contextRevisionPointId;
                i.Add(p);
            }
            return new ReadOnlyCollection<WorkingFolderRevision>(i);
        }

            [Subsets(typeof(IElementRevision), "Clients")]
            public virtual ReadOnlyCollection<UseCaseAttachRshipRevision> UseCaseAttachRships
            {
                get
                {
                    // Attachment relationships that name this file in the "ServerElement" role,
                    // filtered and stamped the same way as the folder collections.
                    IList<UseCaseAttachRshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseAttachRshipRevision>(_session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", "ServerElement", _fileProductId, ContextRevisionPointId);
                    IList<UseCaseAttachRshipRevision> i = new List<UseCaseAttachRshipRevision>();
                    foreach (UseCaseAttachRshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        p.ContextRevisionPointId = ContextRevisionPointId;
                        i.Add(p);
                    }
                    return new ReadOnlyCollection<UseCaseAttachRshipRevision>(i);
                }
            }

        /// <summary>
        /// Explicit-point form of UseCaseAttachRships, stamping the given point on each kept item.
        /// </summary>
        public virtual ReadOnlyCollection<UseCaseAttachRshipRevision> GetUseCaseAttachRships(long contextRevisionPointId)
        {
            IList<UseCaseAttachRshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseAttachRshipRevision>(_session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", "ServerElement", _fileProductId, contextRevisionPointId);
            IList<UseCaseAttachRshipRevision> i = new List<UseCaseAttachRshipRevision>();
            foreach (UseCaseAttachRshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                p.ContextRevisionPointId = contextRevisionPointId;
                i.Add(p);
            }
            return new ReadOnlyCollection<UseCaseAttachRshipRevision>(i);
        }

        /// <summary>
        /// Get users property.
        /// </summary>
        public virtual DatabaseUserRevision CheckOutUser
        {
            get
            {
                // Looks up the user by the nullable _checkOutUser id held on this row, and passes
                // "IElementRevision" as the first name argument, as Extension does.
                return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(_session, "IElementRevision", "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", _checkOutUser, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Plain-text file extension, unrelated to the Extension property, which resolves an
        /// ExtensionRevision from _extension.
        /// </summary>
        public virtual string FileExtension { get { return _fileExtension; } }

        /// <summary>
        /// Get CheckOutUser. Return the related entity in current context.
        /// </summary>
        public virtual DatabaseUserRevision GetCheckOutUser(long contextRevisionPointId)
        {
            // Same lookup as CheckOutUser, but at the given revision point instead of
            // ContextRevisionPointId.
            return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(_session, "IElementRevision", "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", _checkOutUser, contextRevisionPointId);
        }

            [Subsets(typeof(IElementRevision), "Clients")]
            public virtual ReadOnlyCollection<ReviewAttachmentRevision> ReviewAttachments
            {
                get
                {
                    // Review attachments that name this file in the "ServerElement" role;
                    // Delete-kind revisions are dropped and the rest are stamped with this
                    // context.
                    IList<ReviewAttachmentRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewAttachmentRevision>(_session, "ReviewAttachmentRevision", "ReviewAttachmentId", "ReviewAttachmentRevisionPointId", "ServerElement", _fileProductId, ContextRevisionPointId);
                    IList<ReviewAttachmentRevision> i = new List<ReviewAttachmentRevision>();
                    foreach (ReviewAttachmentRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        p.ContextRevisionPointId = ContextRevisionPointId;
                        i.Add(p);
                    }
                    return new ReadOnlyCollection<ReviewAttachmentRevision>(i);
                }
            }

            [Subsets(typeof(IElementRevision), "Owner")]
            public virtual PatternRevision ParentAsPattern
            {
                get
                {
                    // Uses the same _owner id as ParentDirectoryProduct but queries
                    // PatternRevision, so the two parent properties run independent queries on
                    // each read.
                    return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
                }
            }

        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Explicit-point form of ReviewAttachments.
        /// </summary>
        public virtual ReadOnlyCollection<ReviewAttachmentRevision> GetReviewAttachments(long contextRevisionPointId)
        {
            IList<ReviewAttachmentRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewAttachmentRevision>(_session, "ReviewAttachmentRevision", "ReviewAttachmentId", "ReviewAttachmentRevisionPointId", "ServerElement", _fileProductId, contextRevisionPointId);
            IList<ReviewAttachmentRevision> i = new List<ReviewAttachmentRevision>();
            foreach (ReviewAttachmentRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                p.ContextRevisionPointId = contextRevisionPointId;
                i.Add(p);
            }
            return new ReadOnlyCollection<ReviewAttachmentRevision>(i);
        }

            [Subsets(typeof(IElementRevision), "Clients")]
            public virtual ReadOnlyCollection<MailAttachmentRshipRevision> MailAttachmentRships
            {
                get
                {
                    // Mail attachment relationships that name this file in the "ServerElement"
                    // role, filtered and stamped like the other collections.
                    IList<MailAttachmentRshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailAttachmentRshipRevision>(_session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", "ServerElement", _fileProductId, ContextRevisionPointId);
                    IList<MailAttachmentRshipRevision> i = new List<MailAttachmentRshipRevision>();
                    foreach (MailAttachmentRshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        p.ContextRevisionPointId = ContextRevisionPointId;
                        i.Add(p);
                    }
                    return new ReadOnlyCollection<MailAttachmentRshipRevision>(i);
                }
            }

        /// <summary>
        /// Marks the description as RTF-formatted large text; the getter returns the stored string
        /// unchanged.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string FileDescription { get { return _fileDescription; } }

        /// <summary>
        /// Explicit-point form of MailAttachmentRships.
        /// </summary>
        public virtual ReadOnlyCollection<MailAttachmentRshipRevision> GetMailAttachmentRships(long contextRevisionPointId)
        {
            IList<MailAttachmentRshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MailAttachmentRshipRevision>(_session, "MailAttachmentRshipRevision", "MailAttachmentRshipId", "MailAttachmentRshipRevisionPointId", "ServerElement", _fileProductId, contextRevisionPointId);
            IList<MailAttachmentRshipRevision> i = new List<MailAttachmentRshipRevision>();
            foreach (MailAttachmentRshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                p.ContextRevisionPointId = contextRevisionPointId;
                i.Add(p);
            }
            return new ReadOnlyCollection<MailAttachmentRshipRevision>(i);
        }

        public virtual ExtensionRevision Extension
        {
            get
            {
                // Resolves the _extension id at ContextRevisionPointId through the same
                // inverse-relationship lookup that CheckOutUser uses.
                return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _extension, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Get Extension. Return the related entity in current context.
        /// </summary>
        public virtual ExtensionRevision GetExtension(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _extension, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the raw id without using the session or running any query.
        /// </summary>
        public virtual long? GetCheckOutUserId()
        {
            return _checkOutUser;
        }

        /// <summary>
        /// Get Extension for the object, or null if not defined.
        /// </summary>
        public virtual long? GetExtensionId()
        {
            return _extension;
        }

        /// <summary>
        /// Get CheckOutUser from entityRevisionCache.
        /// </summary>
        public virtual DatabaseUserRevision GetCheckOutUser(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-taking overload that still uses ContextRevisionPointId. A null literal
            // argument binds to this overload rather than the long one, because null cannot
            // convert to long.
            return RevisionQueryService.GetInverseRelationshipRevision<DatabaseUserRevision>(_session, "IElementRevision", "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", _checkOutUser, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Get Extension from entityRevisionCache.
        /// </summary>
        public virtual ExtensionRevision GetExtension(IEntityRevisionCache entityRevisionCache)
        {
            // Same as Extension, with the cache passed through as an extra argument to the lookup.
            return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", _extension, ContextRevisionPointId, entityRevisionCache);
        }

            [Subsets(typeof(IElementRevision), "Clients")]
            public virtual ReadOnlyCollection<MultiReviewAttachmentRshipRevision> MultiReviewAttachments
            {
                get
                {
                    // Multi-review attachment relationships in the "ServerElement" role, with
                    // Delete-kind revisions dropped and this context stamped on each.
                    IList<MultiReviewAttachmentRshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewAttachmentRshipRevision>(_session, "MultiReviewAttachmentRshipRevision", "MultiReviewAttachmentRshipId", "MultiReviewAttachmentRshipRevisionPointId", "ServerElement", _fileProductId, ContextRevisionPointId);
                    IList<MultiReviewAttachmentRshipRevision> i = new List<MultiReviewAttachmentRshipRevision>();
                    foreach (MultiReviewAttachmentRshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                    {
                        p.ContextRevisionPointId = ContextRevisionPointId;
                        i.Add(p);
                    }
                    return new ReadOnlyCollection<MultiReviewAttachmentRshipRevision>(i);
                }
            }

        /// <summary>
        /// Explicit-point form of MultiReviewAttachments.
        /// </summary>
        public virtual ReadOnlyCollection<MultiReviewAttachmentRshipRevision> GetMultiReviewAttachments(long contextRevisionPointId)
        {
            IList<MultiReviewAttachmentRshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewAttachmentRshipRevision>(_session, "MultiReviewAttachmentRshipRevision", "MultiReviewAttachmentRshipId", "MultiReviewAttachmentRshipRevisionPointId", "ServerElement", _fileProductId, contextRevisionPointId);
            IList<MultiReviewAttachmentRshipRevision> i = new List<MultiReviewAttachmentRshipRevision>();
            foreach (MultiReviewAttachmentRshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                p.ContextRevisionPointId = contextRevisionPointId;
                i.Add(p);
            }
            return new ReadOnlyCollection<MultiReviewAttachmentRshipRevision>(i);
        }
            #endregion Properties
        }
}
