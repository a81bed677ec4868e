/*
 * Gives a read-only view of a working folder at one revision point: a path, a relative flag, and
 * navigation to the elements the folder links. Each related element comes as a property resolved
 * at ContextRevisionPointId and a Get method that takes an explicit revision point. The _owner id
 * is queried both as a DirectoryProductRevision and as a FileProductRevision, and the
 * _clientElement id the same way; the _serverElement id resolves to a DatabaseUserRevision.
 * FileProductRevision reaches these folders from the other side and stamps its context on them, so
 * these properties resolve at the same point.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using System.Diagnostics.CodeAnalysis;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    /// <summary>
    /// Links this class to WorkingFolder as its revision type. It has no setters, so every value is
    /// read back exactly as it sits in its field.
    /// </summary>
    [RevisionedEntityType(typeof(WorkingFolder))]
    public class WorkingFolderRevision : IDependsRelationshipRevision
    {
        #region Fields

        private long _workingFolderRevisionPointId;

        private long _workingFolderId;

        /// <summary>
        /// The path exactly as stored; this class only reports _isRelative and never combines the
        /// path with any base.
        /// </summary>
        private string _path;

        private bool _isRelative;

        #endregion Fields

        #region Properties


        public virtual long WorkingFolderRevisionPointId { get { return _workingFolderRevisionPointId; } }



        public virtual long WorkingFolderId { get { return _workingFolderId; } }



        public virtual string Path { get { return _path; } }



        public virtual bool IsRelative { get { return _isRelative; } }

            [Subsets(typeof(IElementRevision), "Owner")]
            public virtual DirectoryProductRevision ParentDirectoryProduct
            {
                get
                {
                    // Queries the _owner id as a directory product; ParentFileProduct queries the
                    // same id as a file product, each in its own call.
                    return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, ContextRevisionPointId);
                }
            }

        public virtual DirectoryProductRevision GetParentDirectoryProduct(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, contextRevisionPointId);
        }

            [Subsets(typeof(IElementRevision), "Owner")]
            public virtual FileProductRevision ParentFileProduct
            {
                get
                {
                    // Same _owner id as ParentDirectoryProduct, read as a file product, at
                    // ContextRevisionPointId.
                    return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _owner, ContextRevisionPointId);
                }
            }

        public virtual FileProductRevision GetParentFileProduct(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _owner, contextRevisionPointId);
        }

            /// <summary>
            /// The client side of the relationship; FileProductRevision.UserWorkingFolders finds
            /// these folders through this same "ClientElement" role.
            /// </summary>
            [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
            public virtual DirectoryProductRevision DirectoryProduct
            {
                get
                {
                    // Resolves the _clientElement id, not _owner, so it can differ from
                    // ParentDirectoryProduct on the same folder.
                    return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _clientElement, ContextRevisionPointId);
                }
            }

        public virtual DirectoryProductRevision GetDirectoryProduct(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _clientElement, contextRevisionPointId);
        }

            [Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
            public virtual FileProductRevision FileProduct
            {
                get
                {
                    return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _clientElement, ContextRevisionPointId);
                }
            }

        public virtual FileProductRevision GetFileProduct(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<FileProductRevision>(_session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", _clientElement, contextRevisionPointId);
        }

            /// <summary>
            /// The server side of the relationship; the _serverElement id resolves to a database
            /// user.
            /// </summary>
            [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
            public virtual DatabaseUserRevision DatabaseUser
            {
                get
                {
                    return RevisionQueryService.GetInverseMappingRelationshipRevision<DatabaseUserRevision>(_session, "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", _serverElement, ContextRevisionPointId);
                }
            }

        /// <summary>
        /// Explicit-point form of DatabaseUser; this instance's ContextRevisionPointId is left
        /// unchanged.
        /// </summary>
        public virtual DatabaseUserRevision GetDatabaseUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<DatabaseUserRevision>(_session, "DatabaseUserRevision", "DatabaseUserId", "DatabaseUserRevisionPointId", _serverElement, contextRevisionPointId);
        }
            #endregion Properties
        }
}
