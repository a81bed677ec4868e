/*
 * Models a package as one stored revision at some revision point, and lists the revisions of the
 * elements linked to it. The scalar properties return private fields; nothing in this class
 * assigns them. Most relationships come in pairs: a property that uses the inherited
 * ContextRevisionPointId, and a Get method that takes an explicit revision point. Both send the
 * inherited _session, string type and column names, and an id to RevisionQueryService. The
 * collection members drop revisions of kind Delete, write the revision point into each child they
 * return and wrap the list read-only. The class keeps no result between calls, so each access runs
 * the query again.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
    /// <summary>
    /// The attribute links this revision type to the Entities.IPackage entity type. The class does
    /// not declare _session, _owner or ContextRevisionPointId, so they come from its base
    /// IElementRevision. Every query below reads them, so they must be set before any relationship
    /// member is touched.
    /// </summary>
    [RevisionedEntityTypeAttribute(typeof(Entities.IPackage))]
    public class IPackageRevision : IElementRevision {
        #region Members

        /// <summary>
        /// Revision point id of this stored row. In this class it is only returned by
        /// IPackageRevisionPointId. It is never passed to a query.
        /// </summary>
        private long _iPackageRevisionPointId;
        /// <summary>
        /// Id of the package entity, shared by all revisions of the same package. Nearly every
        /// relationship member passes it to RevisionQueryService as the owner, client or server id,
        /// so it is the key that finds this package's children and links.
        /// </summary>
        private long _iPackageId;
        /// <summary>
        /// The scalar fields from here down to _maxFileSize hold this revision's copy of the
        /// package's own data. This class assigns none of them and only returns them through
        /// read-only properties.
        /// </summary>
        private string _technicalName;
        private string _assignedLanguage;
        private bool _public;
        private string _note;
        /// <summary>
        /// Plain string, returned as is. This class does not parse or check it.
        /// </summary>
        private string _parserConfiguration;
        private bool _nameSpace;
        private bool _project;
        /// <summary>
        /// Held as a long. No conversion to any colour type happens in this class.
        /// </summary>
        private long _color;
        private string _path;
        /// <summary>
        /// Exposed as IsRelativePath next to Path. This class never combines the two values.
        /// </summary>
        private bool _isRelativePath;
        private PackageSortKind _packageSortKind;
        /// <summary>
        /// This is the only protected field. It holds the nullable id of the solution directory.
        /// SolutionDirectory and both GetSolutionDirectory overloads pass it to a query, and
        /// GetSolutionDirectoryId returns it without any lookup.
        /// </summary>
        protected long? _solutionDirectory;
        /// <summary>
        /// Returned by UploadFileSizeLimit. Nothing here checks it against _maxFileSize.
        /// </summary>
        private UploadFileSizeLimit _uploadFileSizeLimit;
        /// <summary>
        /// Nullable, so a package can have no value. The property returns null in that case and
        /// applies no default.
        /// </summary>
        private double? _maxFileSize;

        #endregion

        #region Properties

        /// <summary>
        /// Read-only. No setter exists, so callers cannot change which revision point the instance
        /// reports.
        /// </summary>
        public virtual long IPackageRevisionPointId {
            get {
                return _iPackageRevisionPointId;
            }
        }

        /// <summary>
        /// The entity id that the child queries use. Two revisions of the same package share it but
        /// have different IPackageRevisionPointId values.
        /// </summary>
        public virtual long IPackageId {
            get {
                return _iPackageId;
            }
        }

        public virtual string TechnicalName {
            get {
                return _technicalName;
            }
        }

        public virtual string AssignedLanguage {
            get {
                return _assignedLanguage;
            }
        }

        public virtual bool Public {
            get {
                return _public;
            }
        }

        /// <summary>
        /// The attribute marks Note as large text in RTF format. The getter returns the stored
        /// string unchanged and does no RTF handling.
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
        public virtual string Note {
            get {
                return _note;
            }
        }

        public virtual string ParserConfiguration {
            get {
                return _parserConfiguration;
            }
        }

        public virtual bool NameSpace {
            get {
                return _nameSpace;
            }
        }

        public virtual bool Project {
            get {
                return _project;
            }
        }

        public virtual long Color {
            get {
                return _color;
            }
        }

        public virtual string Path {
            get {
                return _path;
            }
        }

        public virtual bool IsRelativePath {
            get {
                return _isRelativePath;
            }
        }

        /// <summary>
        /// Child packages at this instance's ContextRevisionPointId. The service gets the
        /// "IPackageRevision" type, its id and revision point column names, the "Owner"
        /// relationship and this package's id. Example: if the service returns four revisions, one
        /// of kind Delete, and ContextRevisionPointId is 120, the result holds three items in
        /// service order, each now carrying ContextRevisionPointId 120. The attribute ties this
        /// list to the base "OwnedElements" relationship.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IPackageRevision> Packages {
            get {
                // The strings must match the names RevisionQueryService expects. The fourth
                // argument names the child column that points back to this package. A typo here is
                // caught only at run time, not by the compiler.
                IList<IPackageRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                // A new list on every call. Two reads of Packages return two separate collections,
                // so callers should hold the result rather than read the property in a loop.
                IList<IPackageRevision> allToShow = new List<IPackageRevision>();
                // The filter removes children whose revision at this point is a deletion. If the
                // service returns nothing, the loop does not run and an empty read-only collection
                // comes back. Where is lazy, but the foreach enumerates it exactly once.
                foreach (IPackageRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    // This changes the returned child objects themselves. It makes the child's own
                    // relationship properties query at the same revision point as this package, so
                    // a walk down the tree stays at one point in time.
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                // Callers cannot add or remove items. The child revisions are still the live
                // objects that were just stamped.
                return new ReadOnlyCollection<IPackageRevision>(allToShow);
            }
        }

        /// <summary>
        /// Classes owned by this package, fetched and filtered exactly as Packages does, with
        /// "IClassRevision" names and the "Owner" column.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IClassRevision> Classes {
            get {
                IList<IClassRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<IClassRevision> allToShow = new List<IClassRevision>();
                foreach (IClassRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<IClassRevision>(allToShow);
            }
        }

        /// <summary>
        /// Use cases owned by this package, found through the Owner column. Deleted revisions are
        /// dropped and each child gets this instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IUseCaseRevision> UseCases {
            get {
                IList<IUseCaseRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<IUseCaseRevision> allToShow = new List<IUseCaseRevision>();
                foreach (IUseCaseRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<IUseCaseRevision>(allToShow);
            }
        }

        /// <summary>
        /// Actors owned by this package. It follows the same query, filter and stamp steps as
        /// Packages, using the IActorRevision names.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IActorRevision> Actors {
            get {
                IList<IActorRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IActorRevision>(_session, "IActorRevision", "IActorId", "IActorRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<IActorRevision> allToShow = new List<IActorRevision>();
                foreach (IActorRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<IActorRevision>(allToShow);
            }
        }

        /// <summary>
        /// Model activities owned by this package, read at this instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ModelActivityRevision> ModelActivities {
            get {
                IList<ModelActivityRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<ModelActivityRevision> allToShow = new List<ModelActivityRevision>();
                foreach (ModelActivityRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ModelActivityRevision>(allToShow);
            }
        }

        /// <summary>
        /// Delegates owned by this package. Deleted entries are removed before wrapping.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IDelegateRevision> Delegates {
            get {
                IList<IDelegateRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDelegateRevision>(_session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<IDelegateRevision> allToShow = new List<IDelegateRevision>();
                foreach (IDelegateRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<IDelegateRevision>(allToShow);
            }
        }

        /// <summary>
        /// Enumerations owned by this package. Each child is stamped so that its own lookups use
        /// this revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IEnumerationRevision> Enumerations {
            get {
                IList<IEnumerationRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IEnumerationRevision>(_session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<IEnumerationRevision> allToShow = new List<IEnumerationRevision>();
                foreach (IEnumerationRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<IEnumerationRevision>(allToShow);
            }
        }

        /// <summary>
        /// Source files owned by this package, found through the "Owner" column on
        /// SourceFileRevision rows.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<SourceFileRevision> SourceFiles {
            get {
                IList<SourceFileRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<SourceFileRevision>(_session, "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<SourceFileRevision> allToShow = new List<SourceFileRevision>();
                foreach (SourceFileRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<SourceFileRevision>(allToShow);
            }
        }

        /// <summary>
        /// Documents owned by this package. The property name differs from the type name, but the
        /// query uses "DocumentRevision" and "DocumentId".
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DocumentRevision> ContainedDocuments {
            get {
                IList<DocumentRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentRevision>(_session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<DocumentRevision> allToShow = new List<DocumentRevision>();
                foreach (DocumentRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<DocumentRevision>(allToShow);
            }
        }

        /// <summary>
        /// Document templates owned by this package, filtered to exclude the Delete kind.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DocumentTemplateRevision> DocumentTemplates {
            get {
                IList<DocumentTemplateRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateRevision>(_session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<DocumentTemplateRevision> allToShow = new List<DocumentTemplateRevision>();
                foreach (DocumentTemplateRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<DocumentTemplateRevision>(allToShow);
            }
        }

        /// <summary>
        /// Binary files owned by this package, fetched at this instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<BinaryFileRevision> BinaryFiles {
            get {
                IList<BinaryFileRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<BinaryFileRevision>(_session, "BinaryFileRevision", "BinaryFileId", "BinaryFileRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<BinaryFileRevision> allToShow = new List<BinaryFileRevision>();
                foreach (BinaryFileRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<BinaryFileRevision>(allToShow);
            }
        }

        /// <summary>
        /// Software products owned by this package. The pattern is the same as Packages.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<SoftwareProductRevision> SoftwareProducts {
            get {
                IList<SoftwareProductRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<SoftwareProductRevision>(_session, "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<SoftwareProductRevision> allToShow = new List<SoftwareProductRevision>();
                foreach (SoftwareProductRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<SoftwareProductRevision>(allToShow);
            }
        }

        /// <summary>
        /// State machines owned by this package, with the Delete kind removed and the revision
        /// point stamped on each.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IStateMachineRevision> StateMachines {
            get {
                IList<IStateMachineRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IStateMachineRevision>(_session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<IStateMachineRevision> allToShow = new List<IStateMachineRevision>();
                foreach (IStateMachineRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<IStateMachineRevision>(allToShow);
            }
        }

        /// <summary>
        /// Query types owned by this package, found through the "Owner" column.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<QueryTypeRevision> QueryTypes {
            get {
                IList<QueryTypeRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryTypeRevision>(_session, "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<QueryTypeRevision> allToShow = new List<QueryTypeRevision>();
                foreach (QueryTypeRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<QueryTypeRevision>(allToShow);
            }
        }

        /// <summary>
        /// Query instances owned by this package. Each call runs a fresh query.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<QueryInstanceRevision> QueryInstances {
            get {
                IList<QueryInstanceRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceRevision>(_session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<QueryInstanceRevision> allToShow = new List<QueryInstanceRevision>();
                foreach (QueryInstanceRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<QueryInstanceRevision>(allToShow);
            }
        }

        /// <summary>
        /// Query instance references whose "Owner" is this package. QueryInstanceReferences further
        /// down queries the same type through "ClientElement", so the two lists can differ.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<QueryInstanceReferenceRevision> ChildQueryInstanceReferences {
            get {
                IList<QueryInstanceReferenceRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceReferenceRevision>(_session, "QueryInstanceReferenceRevision", "QueryInstanceReferenceId", "QueryInstanceReferenceRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<QueryInstanceReferenceRevision> allToShow = new List<QueryInstanceReferenceRevision>();
                foreach (QueryInstanceReferenceRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<QueryInstanceReferenceRevision>(allToShow);
            }
        }

        /// <summary>
        /// Looks up the owning element as a package revision, using the inherited _owner id at this
        /// instance's revision point. This call uses a different service method. The result is
        /// returned as is: no Delete filter and no stamping happen in this class.
        /// ParentAsOrganization, ParentAsPattern and ParentAsProject send the same _owner id
        /// against other revision types.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision ParentAsPackage {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Imports where this package is the "ClientElement". The attribute ties them to the base
        /// "Servers" relationship, meaning the elements this package depends on.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<ImportRevision> PackageImports {
            get {
                IList<ImportRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ClientElement", _iPackageId, ContextRevisionPointId);
                IList<ImportRevision> allToShow = new List<ImportRevision>();
                foreach (ImportRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ImportRevision>(allToShow);
            }
        }

        /// <summary>
        /// Queries ImportRevision with "ClientElement" equal to this package's id. These are the
        /// same arguments that PackageImports passes.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<ImportRevision> TypeImports {
            get {
                IList<ImportRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ClientElement", _iPackageId, ContextRevisionPointId);
                IList<ImportRevision> allToShow = new List<ImportRevision>();
                foreach (ImportRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ImportRevision>(allToShow);
            }
        }

        /// <summary>
        /// Imports where this package is the "ServerElement", meaning imports by other elements
        /// that point at this package. The attribute places them under the base "Clients"
        /// relationship.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<ImportRevision> ExportedPackageImports {
            get {
                IList<ImportRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ServerElement", _iPackageId, ContextRevisionPointId);
                IList<ImportRevision> allToShow = new List<ImportRevision>();
                foreach (ImportRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ImportRevision>(allToShow);
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ProfileRevision> Profiles {
            get {
                IList<ProfileRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProfileRevision>(_session, "ProfileRevision", "ProfileId", "ProfileRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<ProfileRevision> allToShow = new List<ProfileRevision>();
                foreach (ProfileRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ProfileRevision>(allToShow);
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<CustomizedViewTypeRevision> CustomizedViewTypes {
            get {
                IList<CustomizedViewTypeRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<CustomizedViewTypeRevision> allToShow = new List<CustomizedViewTypeRevision>();
                foreach (CustomizedViewTypeRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<CustomizedViewTypeRevision>(allToShow);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Same query as Packages, but at the revision point passed in. The children are stamped
        /// with that value, and this instance's own ContextRevisionPointId is left unchanged. So
        /// after GetPackages(80) on a package viewed at 120, the returned children navigate at 80
        /// while the parent stays at 120.
        /// </summary>
        public virtual ReadOnlyCollection<IPackageRevision> GetPackages(long contextRevisionPointId) {
            IList<IPackageRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<IPackageRevision> allToShow = new List<IPackageRevision>();
              
            // The filter and stamp loop matches the property. The only difference is that the
            // parameter is used in place of the inherited ContextRevisionPointId.
            foreach (IPackageRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<IPackageRevision>(allToShow);
        }

        /// <summary>
        /// Classes owned by this package at an explicit revision point. Each returned child is
        /// stamped with that point.
        /// </summary>
        public virtual ReadOnlyCollection<IClassRevision> GetClasses(long contextRevisionPointId) {
            IList<IClassRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<IClassRevision> allToShow = new List<IClassRevision>();
            foreach (IClassRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<IClassRevision>(allToShow);
        }

        /// <summary>
        /// Use cases owned by this package at the given revision point. Revisions of kind Delete
        /// are excluded.
        /// </summary>
        public virtual ReadOnlyCollection<IUseCaseRevision> GetUseCases(long contextRevisionPointId) {
            IList<IUseCaseRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUseCaseRevision>(_session, "IUseCaseRevision", "IUseCaseId", "IUseCaseRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<IUseCaseRevision> allToShow = new List<IUseCaseRevision>();
            foreach (IUseCaseRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<IUseCaseRevision>(allToShow);
        }

        /// <summary>
        /// Actors owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<IActorRevision> GetActors(long contextRevisionPointId) {
            IList<IActorRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IActorRevision>(_session, "IActorRevision", "IActorId", "IActorRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<IActorRevision> allToShow = new List<IActorRevision>();
            foreach (IActorRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<IActorRevision>(allToShow);
        }

        /// <summary>
        /// Model activities owned by this package at the given revision point. The children carry
        /// that point for later navigation.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityRevision> GetModelActivities(long contextRevisionPointId) {
            IList<ModelActivityRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<ModelActivityRevision> allToShow = new List<ModelActivityRevision>();
            foreach (ModelActivityRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ModelActivityRevision>(allToShow);
        }

        /// <summary>
        /// Delegates owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<IDelegateRevision> GetDelegates(long contextRevisionPointId) {
            IList<IDelegateRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDelegateRevision>(_session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<IDelegateRevision> allToShow = new List<IDelegateRevision>();
            foreach (IDelegateRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<IDelegateRevision>(allToShow);
        }

        /// <summary>
        /// Enumerations owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<IEnumerationRevision> GetEnumerations(long contextRevisionPointId) {
            IList<IEnumerationRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IEnumerationRevision>(_session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<IEnumerationRevision> allToShow = new List<IEnumerationRevision>();
            foreach (IEnumerationRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<IEnumerationRevision>(allToShow);
        }

        /// <summary>
        /// Source files owned by this package at the given revision point. The result is read-only
        /// and built fresh on each call.
        /// </summary>
        public virtual ReadOnlyCollection<SourceFileRevision> GetSourceFiles(long contextRevisionPointId) {
            IList<SourceFileRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<SourceFileRevision>(_session, "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<SourceFileRevision> allToShow = new List<SourceFileRevision>();
            foreach (SourceFileRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<SourceFileRevision>(allToShow);
        }

        /// <summary>
        /// Contained documents at the given revision point. The query is the same one the
        /// ContainedDocuments property runs.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentRevision> GetContainedDocuments(long contextRevisionPointId) {
            IList<DocumentRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentRevision>(_session, "DocumentRevision", "DocumentId", "DocumentRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<DocumentRevision> allToShow = new List<DocumentRevision>();
            foreach (DocumentRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<DocumentRevision>(allToShow);
        }

        /// <summary>
        /// Document templates owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateRevision> GetDocumentTemplates(long contextRevisionPointId) {
            IList<DocumentTemplateRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateRevision>(_session, "DocumentTemplateRevision", "DocumentTemplateId", "DocumentTemplateRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<DocumentTemplateRevision> allToShow = new List<DocumentTemplateRevision>();
            foreach (DocumentTemplateRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<DocumentTemplateRevision>(allToShow);
        }

        /// <summary>
        /// Binary files owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<BinaryFileRevision> GetBinaryFiles(long contextRevisionPointId) {
            IList<BinaryFileRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<BinaryFileRevision>(_session, "BinaryFileRevision", "BinaryFileId", "BinaryFileRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<BinaryFileRevision> allToShow = new List<BinaryFileRevision>();
            foreach (BinaryFileRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<BinaryFileRevision>(allToShow);
        }

        /// <summary>
        /// Software products owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<SoftwareProductRevision> GetSoftwareProducts(long contextRevisionPointId) {
            IList<SoftwareProductRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<SoftwareProductRevision>(_session, "SoftwareProductRevision", "SoftwareProductId", "SoftwareProductRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<SoftwareProductRevision> allToShow = new List<SoftwareProductRevision>();
            foreach (SoftwareProductRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<SoftwareProductRevision>(allToShow);
        }

        /// <summary>
        /// State machines owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<IStateMachineRevision> GetStateMachines(long contextRevisionPointId) {
            IList<IStateMachineRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IStateMachineRevision>(_session, "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<IStateMachineRevision> allToShow = new List<IStateMachineRevision>();
            foreach (IStateMachineRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<IStateMachineRevision>(allToShow);
        }

        /// <summary>
        /// Query types owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<QueryTypeRevision> GetQueryTypes(long contextRevisionPointId) {
            IList<QueryTypeRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryTypeRevision>(_session, "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<QueryTypeRevision> allToShow = new List<QueryTypeRevision>();
            foreach (QueryTypeRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<QueryTypeRevision>(allToShow);
        }

        /// <summary>
        /// Query instances owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<QueryInstanceRevision> GetQueryInstances(long contextRevisionPointId) {
            IList<QueryInstanceRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceRevision>(_session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<QueryInstanceRevision> allToShow = new List<QueryInstanceRevision>();
            foreach (QueryInstanceRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<QueryInstanceRevision>(allToShow);
        }

        /// <summary>
        /// Query instance references owned through the "Owner" column at the given revision point.
        /// This matches the ChildQueryInstanceReferences property.
        /// </summary>
        public virtual ReadOnlyCollection<QueryInstanceReferenceRevision> GetChildQueryInstanceReferences(long contextRevisionPointId) {
            IList<QueryInstanceReferenceRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceReferenceRevision>(_session, "QueryInstanceReferenceRevision", "QueryInstanceReferenceId", "QueryInstanceReferenceRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<QueryInstanceReferenceRevision> allToShow = new List<QueryInstanceReferenceRevision>();
            foreach (QueryInstanceReferenceRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<QueryInstanceReferenceRevision>(allToShow);
        }

        /// <summary>
        /// Profiles owned by this package at the given revision point. It matches the Profiles
        /// property except for which revision point is used.
        /// </summary>
        public virtual ReadOnlyCollection<ProfileRevision> GetProfiles(long contextRevisionPointId) {
            IList<ProfileRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProfileRevision>(_session, "ProfileRevision", "ProfileId", "ProfileRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<ProfileRevision> allToShow = new List<ProfileRevision>();
            foreach (ProfileRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ProfileRevision>(allToShow);
        }

        /// <summary>
        /// Customized view types owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<CustomizedViewTypeRevision> GetCustomizedViewTypes(long contextRevisionPointId) {
            IList<CustomizedViewTypeRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session, "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<CustomizedViewTypeRevision> allToShow = new List<CustomizedViewTypeRevision>();
            foreach (CustomizedViewTypeRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<CustomizedViewTypeRevision>(allToShow);
        }

        /// <summary>
        /// Parent lookup at an explicit revision point. Unlike the collection methods, it returns
        /// the service's result without filtering or stamping it.
        /// </summary>
        public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Imports with this package as "ClientElement" at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<ImportRevision> GetPackageImports(long contextRevisionPointId) {
            IList<ImportRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ClientElement", _iPackageId, contextRevisionPointId);
            IList<ImportRevision> allToShow = new List<ImportRevision>();
            foreach (ImportRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ImportRevision>(allToShow);
        }

        /// <summary>
        /// Runs the same query as GetPackageImports, with the "ClientElement" column and this
        /// package's id.
        /// </summary>
        public virtual ReadOnlyCollection<ImportRevision> GetTypeImports(long contextRevisionPointId) {
            IList<ImportRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ClientElement", _iPackageId, contextRevisionPointId);
            IList<ImportRevision> allToShow = new List<ImportRevision>();
            foreach (ImportRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ImportRevision>(allToShow);
        }

        /// <summary>
        /// Imports with this package as "ServerElement" at the given revision point, matching
        /// ExportedPackageImports.
        /// </summary>
        public virtual ReadOnlyCollection<ImportRevision> GetExportedPackageImports(long contextRevisionPointId) {
            IList<ImportRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ImportRevision>(_session, "ImportRevision", "ImportId", "ImportRevisionPointId", "ServerElement", _iPackageId, contextRevisionPointId);
            IList<ImportRevision> allToShow = new List<ImportRevision>();
            foreach (ImportRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ImportRevision>(allToShow);
        }

        /// <summary>
        /// Variation points owned by this package. It sits in the Methods region but is a property
        /// that uses this instance's revision point, like the others.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<VariationPointRevision> VariationPoints {
            get {
                IList<VariationPointRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationPointRevision>(_session, "VariationPointRevision", "VariationPointId", "VariationPointRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<VariationPointRevision> allToShow = new List<VariationPointRevision>();
                foreach (VariationPointRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<VariationPointRevision>(allToShow);
            }
        }

        /// <summary>
        /// Variation points at an explicit revision point. Each returned child is stamped with the
        /// argument.
        /// </summary>
        public virtual ReadOnlyCollection<VariationPointRevision> GetVariationPoints(long contextRevisionPointId) {
            IList<VariationPointRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationPointRevision>(_session, "VariationPointRevision", "VariationPointId", "VariationPointRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<VariationPointRevision> allToShow = new List<VariationPointRevision>();
            foreach (VariationPointRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<VariationPointRevision>(allToShow);
        }

        /// <summary>
        /// Directory products owned by this package, found through the "Owner" column.
        /// SolutionDirectory instead looks up one DirectoryProductRevision by the stored
        /// _solutionDirectory id.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<DirectoryProductRevision> DirectoryProducts {
            get {
                IList<DirectoryProductRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<DirectoryProductRevision> allToShow = new List<DirectoryProductRevision>();
                foreach (DirectoryProductRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<DirectoryProductRevision>(allToShow);
            }
        }

        /// <summary>
        /// Directory products owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<DirectoryProductRevision> GetDirectoryProducts(long contextRevisionPointId) {
            IList<DirectoryProductRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<DirectoryProductRevision> allToShow = new List<DirectoryProductRevision>();
            foreach (DirectoryProductRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<DirectoryProductRevision>(allToShow);
        }

        /// <summary>
        /// Element groups owned by this package at this instance's revision point. Its
        /// explicit-point twin, GetElementGroups, appears further down.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ElementGroupRevision> ElementGroups {
            get {
                IList<ElementGroupRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ElementGroupRevision>(_session, "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<ElementGroupRevision> allToShow = new List<ElementGroupRevision>();
                foreach (ElementGroupRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ElementGroupRevision>(allToShow);
            }
        }

        /// <summary>
        /// Looks up the owning element as an organization revision, using the same _owner id as
        /// ParentAsPackage. The result is returned without a Delete check or stamping.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual OrganizationRevision ParentAsOrganization {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Organization parent lookup at an explicit revision point.
        /// </summary>
        public virtual OrganizationRevision GetParentAsOrganization(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Patterns owned by this package, found through the "Owner" column.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<PatternRevision> Patterns {
            get {
                IList<PatternRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<PatternRevision> allToShow = new List<PatternRevision>();
                foreach (PatternRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<PatternRevision>(allToShow);
            }
        }

        /// <summary>
        /// Patterns owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<PatternRevision> GetPatterns(long contextRevisionPointId) {
            IList<PatternRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<PatternRevision> allToShow = new List<PatternRevision>();
            foreach (PatternRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<PatternRevision>(allToShow);
        }

        /// <summary>
        /// Query instance references where this package is the "ClientElement". The attribute
        /// places them under the base "Servers" relationship, unlike the owned references in
        /// ChildQueryInstanceReferences.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<QueryInstanceReferenceRevision> QueryInstanceReferences {
            get {
                IList<QueryInstanceReferenceRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceReferenceRevision>(_session, "QueryInstanceReferenceRevision", "QueryInstanceReferenceId", "QueryInstanceReferenceRevisionPointId", "ClientElement", _iPackageId, ContextRevisionPointId);
                IList<QueryInstanceReferenceRevision> allToShow = new List<QueryInstanceReferenceRevision>();
                foreach (QueryInstanceReferenceRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<QueryInstanceReferenceRevision>(allToShow);
            }
        }

        /// <summary>
        /// Looks up the owning element as a pattern revision, using the inherited _owner id at this
        /// instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Query instance references with this package as client, at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<QueryInstanceReferenceRevision> GetQueryInstanceReferences(long contextRevisionPointId) {
            IList<QueryInstanceReferenceRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceReferenceRevision>(_session, "QueryInstanceReferenceRevision", "QueryInstanceReferenceId", "QueryInstanceReferenceRevisionPointId", "ClientElement", _iPackageId, contextRevisionPointId);
            IList<QueryInstanceReferenceRevision> allToShow = new List<QueryInstanceReferenceRevision>();
            foreach (QueryInstanceReferenceRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<QueryInstanceReferenceRevision>(allToShow);
        }

        /// <summary>
        /// Pattern parent lookup at an explicit revision point. It uses the same _owner id as the
        /// other parent lookups.
        /// </summary>
        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Looks up the owning element as a project revision. This is the fourth parent lookup that
        /// shares _owner, and each one asks for a different revision type.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual ProjectRevision ParentAsProject {
            get {
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Project parent lookup at an explicit revision point.
        /// </summary>
        public virtual ProjectRevision GetParentAsProject(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Element groups owned by this package at the given revision point. Children are stamped
        /// with the argument.
        /// </summary>
        public virtual ReadOnlyCollection<ElementGroupRevision> GetElementGroups(long contextRevisionPointId) {
            IList<ElementGroupRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ElementGroupRevision>(_session, "ElementGroupRevision", "ElementGroupId", "ElementGroupRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<ElementGroupRevision> allToShow = new List<ElementGroupRevision>();
            foreach (ElementGroupRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ElementGroupRevision>(allToShow);
        }

        /// <summary>
        /// Returns the stored enum value. This class does not use it to order any of the
        /// collections it returns.
        /// </summary>
        public virtual PackageSortKind PackageSortKind {
            get {
                return _packageSortKind;
            }
        }

        /// <summary>
        /// Activity realize package relationships where this package is the "ServerElement". These
        /// are links that point at this package, so the attribute lists them under the base
        /// "Clients" relationship.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<ActivityRealizePackageRshipRevision> ActivityRealizePackageRships {
            get {
                IList<ActivityRealizePackageRshipRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizePackageRshipRevision>(_session, "ActivityRealizePackageRshipRevision", "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", "ServerElement", _iPackageId, ContextRevisionPointId);
                IList<ActivityRealizePackageRshipRevision> allToShow = new List<ActivityRealizePackageRshipRevision>();
                foreach (ActivityRealizePackageRshipRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ActivityRealizePackageRshipRevision>(allToShow);
            }
        }

        /// <summary>
        /// Activity realize package relationships with this package as server, at the given
        /// revision point.
        /// </summary>
        public virtual ReadOnlyCollection<ActivityRealizePackageRshipRevision> GetActivityRealizePackageRships(long contextRevisionPointId) {
            IList<ActivityRealizePackageRshipRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizePackageRshipRevision>(_session, "ActivityRealizePackageRshipRevision", "ActivityRealizePackageRshipId", "ActivityRealizePackageRshipRevisionPointId", "ServerElement", _iPackageId, contextRevisionPointId);
            IList<ActivityRealizePackageRshipRevision> allToShow = new List<ActivityRealizePackageRshipRevision>();
            foreach (ActivityRealizePackageRshipRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ActivityRealizePackageRshipRevision>(allToShow);
        }

        /// <summary>
        /// Forms owned by this package at this instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<FormRevision> Forms {
            get {
                IList<FormRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormRevision>(_session, "FormRevision", "FormId", "FormRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<FormRevision> allToShow = new List<FormRevision>();
                foreach (FormRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<FormRevision>(allToShow);
            }
        }

        /// <summary>
        /// Forms owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<FormRevision> GetForms(long contextRevisionPointId) {
            IList<FormRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormRevision>(_session, "FormRevision", "FormId", "FormRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<FormRevision> allToShow = new List<FormRevision>();
            foreach (FormRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<FormRevision>(allToShow);
        }

        /// <summary>
        /// Extensions owned by this package, found through the "Owner" column.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ExtensionRevision> Extensions {
            get {
                IList<ExtensionRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ExtensionRevision>(_session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<ExtensionRevision> allToShow = new List<ExtensionRevision>();
                foreach (ExtensionRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ExtensionRevision>(allToShow);
            }
        }

        /// <summary>
        /// Extensions owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<ExtensionRevision> GetExtensions(long contextRevisionPointId) {
            IList<ExtensionRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ExtensionRevision>(_session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<ExtensionRevision> allToShow = new List<ExtensionRevision>();
            foreach (ExtensionRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ExtensionRevision>(allToShow);
        }

        /// <summary>
        /// Extension schemas owned by this package at this instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ExtensionSchemaRevision> ExtensionSchemas {
            get {
                IList<ExtensionSchemaRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ExtensionSchemaRevision>(_session, "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<ExtensionSchemaRevision> allToShow = new List<ExtensionSchemaRevision>();
                foreach (ExtensionSchemaRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ExtensionSchemaRevision>(allToShow);
            }
        }

        /// <summary>
        /// Extension schemas owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<ExtensionSchemaRevision> GetExtensionSchemas(long contextRevisionPointId) {
            IList<ExtensionSchemaRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ExtensionSchemaRevision>(_session, "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<ExtensionSchemaRevision> allToShow = new List<ExtensionSchemaRevision>();
            foreach (ExtensionSchemaRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ExtensionSchemaRevision>(allToShow);
        }

        /// <summary>
        /// Resolves the stored _solutionDirectory id to a DirectoryProductRevision at this
        /// instance's revision point. It uses GetInverseRelationshipRevision with
        /// "IElementRevision" as the first name. The result is returned directly, with no Delete
        /// check or stamping.
        /// </summary>
        public virtual DirectoryProductRevision SolutionDirectory {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(
                    _session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _solutionDirectory, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Solution directory lookup at an explicit revision point. It uses the same stored id as
        /// the property.
        /// </summary>
        public virtual DirectoryProductRevision GetSolutionDirectory(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(
                _session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _solutionDirectory, contextRevisionPointId);
        }

        /// <summary>
        /// Use cases linked to this package through the "ArchitectureComponent" column, read with
        /// GetOwnerPersistenRelationshipRevisions. The service result is returned as is, so this
        /// class neither drops Delete revisions nor stamps the children here.
        /// </summary>
        public virtual ReadOnlyCollection<IUseCaseRevision> Specifications {
            get {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUseCaseRevision>(
                    _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "ArchitectureComponent", "IUseCaseRevisionPointId",
                    _iPackageId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Specifications at an explicit revision point. As with the property, no filtering or
        /// stamping happens in this class.
        /// </summary>
        public virtual ReadOnlyCollection<IUseCaseRevision> GetSpecifications(long contextRevisionPointId) {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUseCaseRevision>(
                _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "ArchitectureComponent", "IUseCaseRevisionPointId",
                _iPackageId, contextRevisionPointId);
        }

        /// <summary>
        /// Functional scopes owned by this package, following the Packages pattern.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<FunctionalScopeRevision> FunctionalScopes {
            get {
                IList<FunctionalScopeRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FunctionalScopeRevision>(_session, "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<FunctionalScopeRevision> allToShow = new List<FunctionalScopeRevision>();
                foreach (FunctionalScopeRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<FunctionalScopeRevision>(allToShow);
            }
        }

        /// <summary>
        /// Functional scopes owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<FunctionalScopeRevision> GetFunctionalScopes(long contextRevisionPointId) {
            IList<FunctionalScopeRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FunctionalScopeRevision>(_session, "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<FunctionalScopeRevision> allToShow = new List<FunctionalScopeRevision>();
            foreach (FunctionalScopeRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<FunctionalScopeRevision>(allToShow);
        }

        /// <summary>
        /// Hierarchical queries owned by this package at this instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<HierarchicalQueryRevision> HierarchicalQueries {
            get {
                IList<HierarchicalQueryRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<HierarchicalQueryRevision>(_session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<HierarchicalQueryRevision> allToShow = new List<HierarchicalQueryRevision>();
                foreach (HierarchicalQueryRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<HierarchicalQueryRevision>(allToShow);
            }
        }

        /// <summary>
        /// Hierarchical queries owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<HierarchicalQueryRevision> GetHierarchicalQueries(long contextRevisionPointId) {
            IList<HierarchicalQueryRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<HierarchicalQueryRevision>(_session, "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<HierarchicalQueryRevision> allToShow = new List<HierarchicalQueryRevision>();
            foreach (HierarchicalQueryRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<HierarchicalQueryRevision>(allToShow);
        }

        /// <summary>
        /// Returns the stored limit setting. Together with MaxFileSize it is only exposed here.
        /// </summary>
        public virtual UploadFileSizeLimit UploadFileSizeLimit {
            get {
                return _uploadFileSizeLimit;
            }
        }

        /// <summary>
        /// May be null. It is returned without any unit conversion.
        /// </summary>
        public virtual double? MaxFileSize {
            get {
                return _maxFileSize;
            }
        }

        /// <summary>
        /// Returns the raw id with no query, so callers can test for a solution directory without
        /// loading its revision. The result is null when none is stored.
        /// </summary>
        public virtual long? GetSolutionDirectoryId() {
            return _solutionDirectory;
        }

        /// <summary>
        /// Specifications at this instance's ContextRevisionPointId, with a cache passed to the
        /// service. The overload takes no revision point, so callers who need another point must
        /// use the long overload, which passes no cache.
        /// </summary>
        public virtual ReadOnlyCollection<IUseCaseRevision> GetSpecifications(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUseCaseRevision>(
                _session, "IElementRevision", "IUseCaseRevision", "IUseCaseId", "ArchitectureComponent", "IUseCaseRevisionPointId",
                _iPackageId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Configurable AI assistants owned by this package, with Delete revisions removed and each
        /// child stamped.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ConfigurableAiAssistantRevision> ConfigurableAiAssistants {
            get {
                IList<ConfigurableAiAssistantRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ConfigurableAiAssistantRevision>(_session, "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<ConfigurableAiAssistantRevision> allToShow = new List<ConfigurableAiAssistantRevision>();
                foreach (ConfigurableAiAssistantRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<ConfigurableAiAssistantRevision>(allToShow);
            }
        }

        /// <summary>
        /// Solution directory lookup at this instance's revision point, passing the cache to the
        /// service. Like the other cache overload, it offers no way to choose the revision point.
        /// </summary>
        public virtual DirectoryProductRevision GetSolutionDirectory(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(
                _session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _solutionDirectory, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Configurable AI assistants owned by this package at the given revision point.
        /// </summary>
        public virtual ReadOnlyCollection<ConfigurableAiAssistantRevision> GetConfigurableAiAssistants(long contextRevisionPointId) {
            IList<ConfigurableAiAssistantRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ConfigurableAiAssistantRevision>(_session, "ConfigurableAiAssistantRevision", "ConfigurableAiAssistantId", "ConfigurableAiAssistantRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<ConfigurableAiAssistantRevision> allToShow = new List<ConfigurableAiAssistantRevision>();
            foreach (ConfigurableAiAssistantRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<ConfigurableAiAssistantRevision>(allToShow);
        }

        /// <summary>
        /// MultiReviewRevision children owned by this package at this instance's revision point.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<MultiReviewRevision> MultiReviews {
            get {
                IList<MultiReviewRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewRevision>(_session, "MultiReviewRevision", "MultiReviewId", "MultiReviewRevisionPointId", "Owner", _iPackageId, ContextRevisionPointId);
                IList<MultiReviewRevision> allToShow = new List<MultiReviewRevision>();
                foreach (MultiReviewRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    curr.ContextRevisionPointId = ContextRevisionPointId;
                    allToShow.Add(curr);
                }
                return new ReadOnlyCollection<MultiReviewRevision>(allToShow);
            }
        }

        /// <summary>
        /// MultiReviewRevision children at the given revision point. Each returned child is stamped
        /// with that value.
        /// </summary>
        public virtual ReadOnlyCollection<MultiReviewRevision> GetMultiReviews(long contextRevisionPointId) {
            IList<MultiReviewRevision> all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<MultiReviewRevision>(_session, "MultiReviewRevision", "MultiReviewId", "MultiReviewRevisionPointId", "Owner", _iPackageId, contextRevisionPointId);
            IList<MultiReviewRevision> allToShow = new List<MultiReviewRevision>();
            foreach (MultiReviewRevision curr in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                curr.ContextRevisionPointId = contextRevisionPointId;
                allToShow.Add(curr);
            }
            return new ReadOnlyCollection<MultiReviewRevision>(allToShow);
        }

        #endregion
    }

}
