using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Class <c>DirectoryProductRevision</c> models part and revision of DirectoryProduct
    /// </summary>
    [RevisionedEntityType(typeof (DirectoryProduct))]
    public partial class DirectoryProductRevision : IElementRevision
    {
        /// <summary>
        /// Get method for DirectoryProductRevisionPointId property
        /// </summary>
        public virtual long DirectoryProductRevisionPointId
        {
            // Identifies the revision point at which this row was stored, as distinct from
            // ContextRevisionPointId, which is the point the related lookups are evaluated at.
            get { return _directoryProductRevisionPointId; }
        }

        /// <summary>
        /// Get method for DirectoryProductId property
        /// </summary>
        public virtual long DirectoryProductId
        {
            get { return _directoryProductId; }
        }

        /// <summary>
        /// Get method for CreationDate property
        /// </summary>
        public virtual DateTime CreationDate
        {
            get { return _creationDate; }
        }

        /// <summary>
        /// Get method for FileProducts property.
        ///	 Derived attribute: List of Elements owned by the DirectoryProductRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<FileProductRevision> FileProducts
        {
            // Each read runs a new query against _session; nothing is cached between calls.
            get
            {
                var fileProducts = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FileProductRevision>(
                    _session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", "Owner",
                    _directoryProductId, ContextRevisionPointId);

                IList<FileProductRevision> res = new List<FileProductRevision>();
                // Deleted revisions are dropped here, so a file removed by the context point does
                // not appear even though the query returns its deletion row.
                foreach (var item in fileProducts.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    // Each returned child is given this object's context point so that further
                    // navigation from the child resolves at the same point in time.
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    res.Add(item);
                }

                return new ReadOnlyCollection<FileProductRevision>(res);
            }
        }

        /// <summary>
        /// Get method for FileProducts property.
        ///  Derived attribute: List of Elements owned by the DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<FileProductRevision> GetFileProducts(long contextRevisionPointId)
        {
            // Same as FileProducts, but evaluated at the given revision point instead of this
            // object's ContextRevisionPointId; the returned children carry that given point.
            var fileProducts = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FileProductRevision>(
               _session, "FileProductRevision", "FileProductId", "FileProductRevisionPointId", "Owner",
               _directoryProductId, contextRevisionPointId);

            IList<FileProductRevision> res = new List<FileProductRevision>();
            foreach (var item in fileProducts.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                // The children take the caller's point, not this object's, so later navigation
                // from them follows the requested point.
                item.ContextRevisionPointId = contextRevisionPointId;
                res.Add(item);
            }

            return new ReadOnlyCollection<FileProductRevision>(res);
        }
        /// <summary>
        /// Get method for WorkingFolders property.
        ///	 Derived attribute: List of Elements owned by the DirectoryProductRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<WorkingFolderRevision> WorkingFolders
        {
            get
            {
                var workingFolders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(
                    _session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "Owner",
                    _directoryProductId, ContextRevisionPointId);

                IList<WorkingFolderRevision> res = new List<WorkingFolderRevision>();
                foreach (var item in workingFolders.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    res.Add(item);
                }

                return new ReadOnlyCollection<WorkingFolderRevision>(res);
            }
        }

        /// <summary>
        /// Get method for WorkingFolders property.
        ///  Derived attribute: List of Elements owned by the DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingFolderRevision> GetWorkingFolders(long contextRevisionPointId)
        {
            var workingFolders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(
               _session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "Owner",
               _directoryProductId, contextRevisionPointId);

            IList<WorkingFolderRevision> res = new List<WorkingFolderRevision>();
            foreach (var item in workingFolders.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                res.Add(item);
            }

            return new ReadOnlyCollection<WorkingFolderRevision>(res);
        }
        /// <summary>
        /// Get method for SubDirectoryProducts property.
        ///	 Derived attribute: List of Elements owned by the DirectoryProductRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DirectoryProductRevision> SubDirectoryProducts
        {
            get
            {
                // Children of the same type are found by matching their Owner column against this
                // directory's id.
                var subDirectoryProducts = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(
                    _session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner",
                    _directoryProductId, ContextRevisionPointId);

                IList<DirectoryProductRevision> res = new List<DirectoryProductRevision>();
                foreach (var item in subDirectoryProducts.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    res.Add(item);
                }

                return new ReadOnlyCollection<DirectoryProductRevision>(res);
            }
        }

        /// <summary>
        /// Get method for SubDirectoryProducts property.
        ///  Derived attribute: List of Elements owned by the DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<DirectoryProductRevision> GetSubDirectoryProducts(long contextRevisionPointId)
        {
            var subDirectoryProducts = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(
               _session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner",
               _directoryProductId, contextRevisionPointId);

            IList<DirectoryProductRevision> res = new List<DirectoryProductRevision>();
            foreach (var item in subDirectoryProducts.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                res.Add(item);
            }

            return new ReadOnlyCollection<DirectoryProductRevision>(res);
        }
        /// <summary>
        /// Get method for ParentDirectoryProduct property.
        ///	 Derived attribute: If present, then the owning DirectoryProductRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual DirectoryProductRevision ParentDirectoryProduct
        {
            // The parent is resolved from _owner at the context point; the lookup result is
            // returned as is, with no deleted-kind filter applied here.
            get
            {
                return
                    RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(
                        _session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId",
                        _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Get method for ParentDirectoryProduct property.
        ///  Derived attribute: If present, then the owning DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual DirectoryProductRevision GetParentDirectoryProduct(long contextRevisionPointId)
        {
            return
                RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(
                    _session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId",
                    _owner, contextRevisionPointId);
        }
        /// <summary>
        /// Get method for ParentAsPackage property.
        ///	 Derived attribute: If present, then the owning IPackageRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual IPackageRevision ParentAsPackage
        {
            get
            {
                // Reads the same _owner id as ParentDirectoryProduct, ParentAsPattern and
                // Extension, but against the IPackageRevision table, so at most the type that
                // actually owns this directory is expected to match.
                return
                    RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
                        _session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId",
                        _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Get method for ParentAsPackage property.
        ///  Derived attribute: If present, then the owning IPackageRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId)
        {
            return
                RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(
                    _session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId",
                    _owner, contextRevisionPointId);
        }
        /// <summary>
        /// Get method for UserWorkingFolders property.
        ///	 Derived attribute: For a ClientElementId, set of WorkingFolderRevisions that have a ClientElementId value identical to this ClientElementId. 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<WorkingFolderRevision> UserWorkingFolders
        {
            get
            {
                // Matches working folders by their ClientElement column instead of Owner, so these
                // are folders that use this directory rather than folders it contains.
                var userWorkingFolders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(
                    _session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "ClientElement",
                    _directoryProductId, ContextRevisionPointId);

                IList<WorkingFolderRevision> res = new List<WorkingFolderRevision>();
                foreach (var item in userWorkingFolders.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    res.Add(item);
                }

                return new ReadOnlyCollection<WorkingFolderRevision>(res);
            }
        }

        /// <summary>
        /// Get method for MailAttachmentInboxProject property.
        ///	 Derived attribute: If present, then the maitained for this MailAttachment, inverse relationship . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        protected internal virtual ProjectRevision MailAttachmentInboxProject
        {
            // Protected internal and read through the IElementRevision overload of the inverse
            // lookup; _mailAttachmentInboxProject is nullable, and what a null id yields is up to
            // RevisionQueryService.
            get
            {
                return
                    RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                        _session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId",
                        _mailAttachmentInboxProject, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Get method for UserWorkingFolders property.
        ///  Derived attribute: For a ClientElementId, set of WorkingFolderRevisions that have a ClientElementId value identical to this ClientElementId.
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<WorkingFolderRevision> GetUserWorkingFolders(long contextRevisionPointId)
        {
            var userWorkingFolders = RevisionQueryService.GetOwnerMappingRelationshipRevisions<WorkingFolderRevision>(
               _session, "WorkingFolderRevision", "WorkingFolderId", "WorkingFolderRevisionPointId", "ClientElement",
               _directoryProductId, contextRevisionPointId);

            IList<WorkingFolderRevision> res = new List<WorkingFolderRevision>();
            foreach (var item in userWorkingFolders.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                res.Add(item);
            }

            return new ReadOnlyCollection<WorkingFolderRevision>(res);
        }
        /// <summary>
        /// Get method for ParentAsPattern property.
        ///	 Derived attribute: If present, then the owning PatternRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                return
                    RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(
                        _session, "PatternRevision", "PatternId", "PatternRevisionPointId",
                        _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Get method for MailAttachmentInboxProject property.
        ///  Derived attribute: If present, then the maitained for this MailAttachment, inverse relationship .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ProjectRevision GetMailAttachmentInboxProject(long contextRevisionPointId)
        {
            return
                RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                    _session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId",
                    _mailAttachmentInboxProject, contextRevisionPointId);
        }
        /// <summary>
        /// Get method for ParentAsPattern property.
        ///  Derived attribute: If present, then the owning PatternRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
        {
            return
                RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(
                    _session, "PatternRevision", "PatternId", "PatternRevisionPointId",
                    _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Get method for DirectoryProductReferences property.
        ///	 Derived attribute: The collection of references to any other DirectoryProductRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<DirectoryProductReferenceRevision> DirectoryProductReferences
        {
            get
            {
                // References are found through the persistent-relationship query on the
                // ReferencedDirectoryProduct column, so these are references that point at this
                // directory, and no deleted-kind filter is applied here, unlike the owned-element
                // lists.
                return
                    RevisionQueryService
                        .GetOwnerPersistenRelationshipRevisions<DirectoryProductReferenceRevision>(_session,
                                                                                                 "IElementRevision",
                                                                                                 "DirectoryProductReferenceRevision",
                                                                                                 "DirectoryProductReferenceId",
                                                                                                 "ReferencedDirectoryProduct",
                                                                                                 "DirectoryProductReferenceRevisionPointId",
                                                                                                 _directoryProductId,
                                                                                                 ContextRevisionPointId);
            }
        }
       /// <summary>
       /// Get method for DirectoryDescription property.
       /// </summary>
       [LargeTextFormat("RTF")]
        public virtual string DirectoryDescription
        {
            get { return _directoryDescription; }
        }

        /// <summary>
        /// Get method for DirectoryProductReferences property.
        ///  Derived attribute: The collection of references to any other DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<DirectoryProductReferenceRevision> GetDirectoryProductReferences(long contextRevisionPointId)
        {
            return
            RevisionQueryService
               .GetOwnerPersistenRelationshipRevisions<DirectoryProductReferenceRevision>(_session,
                                                                                        "IElementRevision",
                                                                                        "DirectoryProductReferenceRevision",
                                                                                        "DirectoryProductReferenceId",
                                                                                        "ReferencedDirectoryProduct",
                                                                                        "DirectoryProductReferenceRevisionPointId",
                                                                                        _directoryProductId,
                                                                                        contextRevisionPointId);
        }
        /// <summary>
        /// Get method for FileProductReferences property.
        ///	 Derived attribute: List of Elements owned by the DirectoryProductRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<FileProductReferenceRevision> FileProductReferences
        {
            get
            {
                // Reference rows owned by this directory, filtered to non-deleted ones like the
                // other owned-element lists.
                var fileProductReferences = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FileProductReferenceRevision>(
                    _session, "FileProductReferenceRevision", "FileProductReferenceId", "FileProductReferenceRevisionPointId", "Owner",
                    _directoryProductId, ContextRevisionPointId);

                IList<FileProductReferenceRevision> res = new List<FileProductReferenceRevision>();
                foreach (var item in fileProductReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    res.Add(item);
                }

                return new ReadOnlyCollection<FileProductReferenceRevision>(res);
            }
        }

        /// <summary>
        /// Get method for FileProductReferences property.
        ///  Derived attribute: List of Elements owned by the DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<FileProductReferenceRevision> GetFileProductReferences(long contextRevisionPointId)
        {
            var fileProductReferences = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FileProductReferenceRevision>(
               _session, "FileProductReferenceRevision", "FileProductReferenceId", "FileProductReferenceRevisionPointId", "Owner",
               _directoryProductId, contextRevisionPointId);

            IList<FileProductReferenceRevision> res = new List<FileProductReferenceRevision>();
            foreach (var item in fileProductReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                res.Add(item);
            }

            return new ReadOnlyCollection<FileProductReferenceRevision>(res);
        }
        /// <summary>
        /// Get method for ChildDirectoryProductReferences property.
        ///	 Derived attribute: List of Elements owned by the DirectoryProductRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DirectoryProductReferenceRevision> ChildDirectoryProductReferences
        {
            get
            {
                // Same table as DirectoryProductReferences but matched on Owner rather than
                // ReferencedDirectoryProduct, so this lists references held by this directory, not
                // those pointing at it.
                var childDirectoryProductReferences = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductReferenceRevision>(
                    _session, "DirectoryProductReferenceRevision", "DirectoryProductReferenceId", "DirectoryProductReferenceRevisionPointId", "Owner",
                    _directoryProductId, ContextRevisionPointId);

                IList<DirectoryProductReferenceRevision> res = new List<DirectoryProductReferenceRevision>();
                foreach (var item in childDirectoryProductReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    res.Add(item);
                }

                return new ReadOnlyCollection<DirectoryProductReferenceRevision>(res);
            }
        }

        /// <summary>
        /// Get method for ChildDirectoryProductReferences property.
        ///  Derived attribute: List of Elements owned by the DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<DirectoryProductReferenceRevision> GetChildDirectoryProductReferences(long contextRevisionPointId)
        {
            var childDirectoryProductReferences = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductReferenceRevision>(
               _session, "DirectoryProductReferenceRevision", "DirectoryProductReferenceId", "DirectoryProductReferenceRevisionPointId", "Owner",
               _directoryProductId, contextRevisionPointId);

            IList<DirectoryProductReferenceRevision> res = new List<DirectoryProductReferenceRevision>();
            foreach (var item in childDirectoryProductReferences.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                res.Add(item);
            }

            return new ReadOnlyCollection<DirectoryProductReferenceRevision>(res);
        }
        /// <summary>
        /// Get method for Extension property.
        ///	 Derived attribute: If present, then the owning ExtensionRevision . 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        [Subsets(typeof (IElementRevision), "Owner")]
        public virtual ExtensionRevision Extension
        {
            get
            {
                return
                    RevisionQueryService.GetInverseMappingRelationshipRevision<ExtensionRevision>(
                        _session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId",
                        _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Get method for Extension property.
        ///  Derived attribute: If present, then the owning ExtensionRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ExtensionRevision GetExtension(long contextRevisionPointId)
        {
            return
                RevisionQueryService.GetInverseMappingRelationshipRevision<ExtensionRevision>(
                    _session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId",
                    _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Get method for ArchitectureComponents property.
        ///	 Derived attribute: List of Components defined in a solution directory. 
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<IPackageRevision> ArchitectureComponents
        {
            get
            {
                // Packages are matched on their SolutionDirectory column against this directory's
                // id, with no deleted-kind filter applied here.
                return
                    RevisionQueryService
                        .GetOwnerPersistenRelationshipRevisions<IPackageRevision>(_session,
                                                                                "IElementRevision",
                                                                                "IPackageRevision",
                                                                                "IPackageId",
                                                                                "SolutionDirectory",
                                                                                "IPackageRevisionPointId",
                                                                                _directoryProductId,
                                                                                ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Get method for ArchitectureComponents property.
        ///  Derived attribute: List of Components defined in a solution directory.
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<IPackageRevision> GetArchitectureComponents(long contextRevisionPointId)
        {
            return
            RevisionQueryService
               .GetOwnerPersistenRelationshipRevisions<IPackageRevision>(_session,
                                                                       "IElementRevision",
                                                                       "IPackageRevision",
                                                                       "IPackageId",
                                                                       "SolutionDirectory",
                                                                       "IPackageRevisionPointId",
                                                                       _directoryProductId,
                                                                       contextRevisionPointId);
        }
        /// <summary>
        /// Get method for UploadFileSizeLimit property.
        /// </summary>
        public virtual UploadFileSizeLimit UploadFileSizeLimit
        {
            get { return _uploadFileSizeLimit; }
        }

        /// <summary>
        /// Get method for MaxFileSize property.
        /// </summary>
        public virtual double? MaxFileSize
        {
            get { return _maxFileSize; }
        }

        /// <summary>
        /// Get method for MailAttachmentInboxProjectId property.
        /// </summary>
        public virtual long? GetMailAttachmentInboxProjectId()
        {
            // Returns the raw stored project id without a revision lookup; null when no project is
            // set.
            return _mailAttachmentInboxProject;
        }
        /// <summary>
        /// Get method for DirectoryProductReferences property.
        ///  Derived attribute: The collection of references to any other DirectoryProductRevision .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<DirectoryProductReferenceRevision> GetDirectoryProductReferences(
       IEntityRevisionCache entityRevisionCache)
        {
            // Same query as the property, but with a cache passed through and still evaluated at
            // this object's ContextRevisionPointId, not at a caller-supplied point.
            return
            RevisionQueryService
               .GetOwnerPersistenRelationshipRevisions<DirectoryProductReferenceRevision>(_session,
                                                                                        "IElementRevision",
                                                                                        "DirectoryProductReferenceRevision",
                                                                                        "DirectoryProductReferenceId",
                                                                                        "ReferencedDirectoryProduct",
                                                                                        "DirectoryProductReferenceRevisionPointId",
                                                                                        _directoryProductId,
                                                                                        ContextRevisionPointId,
                                                                                        entityRevisionCache);
        }
        /// <summary>
        /// Get method for ArchitectureComponents property.
        ///  Derived attribute: List of Components defined in a solution directory.
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ReadOnlyCollection<IPackageRevision> GetArchitectureComponents(
       IEntityRevisionCache entityRevisionCache)
        {
            // Cached variant of ArchitectureComponents at this object's context point.
            return
            RevisionQueryService
               .GetOwnerPersistenRelationshipRevisions<IPackageRevision>(_session,
                                                                       "IElementRevision",
                                                                       "IPackageRevision",
                                                                       "IPackageId",
                                                                       "SolutionDirectory",
                                                                       "IPackageRevisionPointId",
                                                                       _directoryProductId,
                                                                       ContextRevisionPointId,
                                                                       entityRevisionCache);
        }
        /// <summary>
        /// Get method for MailAttachmentInboxProject property.
        ///  Derived attribute: If present, then the maitained for this MailAttachment, inverse relationship .
        /// Attention: by default only the non deleted elements are returned.
        /// </summary>
        public virtual ProjectRevision GetMailAttachmentInboxProject(IEntityRevisionCache entityRevisionCache)
        {
            // Cached variant of MailAttachmentInboxProject at this object's context point.
            return
                RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(
                    _session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId",
                    _mailAttachmentInboxProject, ContextRevisionPointId, entityRevisionCache);
        }
        #region Backing Fields

        /// <summary>
        /// These fields have no setters in this class; they are only filled from outside, so the
        /// revision row stays read-only through these members.
        /// </summary>
        private long _directoryProductRevisionPointId;
        private long _directoryProductId;
        private DateTime _creationDate;
        /// <summary>
        /// Protected and nullable, unlike the other fields; it holds only the project id, and the
        /// project revision itself is loaded on demand.
        /// </summary>
        protected long? _mailAttachmentInboxProject;
        private string _directoryDescription;
        private UploadFileSizeLimit _uploadFileSizeLimit;
        private double? _maxFileSize;
        #endregion
    }
}
