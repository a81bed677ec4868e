/*
 * Holds one stored revision of a customized view type as a read-only snapshot. Plain values come
 * straight from fields, while each related object is fetched on demand through
 * RevisionQueryService, or in GetPackage through an HQL query run on _session. Most relationships
 * come as a pair: a parameterless property that resolves at the object's own
 * ContextRevisionPointId, and a Get method that takes an explicit revision point. A few also have
 * an overload taking an IEntityRevisionCache, which still resolves at ContextRevisionPointId.
 * Child lookups key on _customizedViewTypeId, parent lookups key on _owner, and reference lookups
 * key on nullable ids such as _contextElement. Nothing is kept between calls, so each read of a
 * navigation member calls the service again.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using System.Collections.ObjectModel;

    
    [RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType))]
    public partial class CustomizedViewTypeRevision : IElementRevision {
        
        /// <summary>
        /// Revision point at which this snapshot was recorded. It is exposed only through
        /// CustomizedViewTypeRevisionPointId; every navigation member below resolves at
        /// ContextRevisionPointId or at a passed-in point instead.
        /// </summary>
        private long _customizedViewTypeRevisionPointId;
        
        /// <summary>
        /// Id of the customized view type, common to all of its revisions. Every child lookup here
        /// (extensions, compositions, paths, attributes and both context element lists) passes it
        /// as the owner key, so a wrong value here returns another type's children.
        /// </summary>
        private long _customizedViewTypeId;
        
        /// <summary>
        /// Both guids are only returned unchanged, by ViewUuid and CustomizedViewUuid; no lookup in
        /// this class uses them as keys.
        /// </summary>
        private System.Guid _viewUuid;
        
        private System.Guid _customizedViewUuid;
        
        /// <summary>
        /// Raw filter text, returned by Filter as stored, with no parsing or validation.
        /// </summary>
        private string _filter;
        
        /// <summary>
        /// Nullable id of the context element. ContextElement and both GetContextElement overloads
        /// pass it, null included, straight to GetInverseRelationshipRevision, while
        /// GetContextElementId returns it without any lookup. It is protected, so derived types can
        /// read it directly.
        /// </summary>
        protected System.Nullable<long> _contextElement;
        
        /// <summary>
        /// Returned unchanged by WorkloadUnit; like _timeUnit below, it is a value of this revision
        /// and not a lookup key.
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit _workloadUnit;
        
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit _timeUnit;
        
        /// <summary>
        /// XML text, per the LargeTextFormatAttribute on AdditionalSettings; it is returned as a
        /// string and never parsed here.
        /// </summary>
        private string _additionalSettings;
        
        private string _contextMenuConfiguration;
        
        /// <summary>
        /// Icon bytes. The getter hands out this same array, so a caller that writes into it
        /// changes this snapshot's data too.
        /// </summary>
        private byte[] _icon;
        
        /// <summary>
        /// Nullable stereotype ids for the source and target context element. Each is used as the
        /// key of its own stereotype lookup and is also returned raw by its Get…Id method.
        /// </summary>
        protected System.Nullable<long> _sourceContextElementStereoType;
        
        protected System.Nullable<long> _targetContextElementStereoType;
        
        /// <summary>
        /// Read-only, like every property in this class: values come only from the fields, and no
        /// setters exist here.
        /// </summary>
        public virtual long CustomizedViewTypeRevisionPointId {
            get {
                return this._customizedViewTypeRevisionPointId;
            }
        }
        
        public virtual long CustomizedViewTypeId {
            get {
                return this._customizedViewTypeId;
            }
        }
        
        public virtual System.Guid ViewUuid {
            get {
                return this._viewUuid;
            }
        }
        
        public virtual System.Guid CustomizedViewUuid {
            get {
                return this._customizedViewUuid;
            }
        }
        
        /// <summary>
        /// The attribute marks Filter as large text with format "Undefined", unlike the "XML"
        /// format used for AdditionalSettings and ContextMenuConfiguration.
        /// </summary>
        [LargeTextFormatAttribute("Undefined")]
        public virtual string Filter {
            get {
                return this._filter;
            }
        }
        
        /// <summary>
        /// Extension revisions owned by this view type at ContextRevisionPointId, with deleted ones
        /// left out. For example, if the service returns three extension revisions and one has kind
        /// Delete, the result holds the other two.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeExtensionRevision> ExtendedCustomizedViewTypes {
            get {
                // The "Owner" column joins each extension revision to this view type through
                // _customizedViewTypeId; the other strings name the revision entity, its id column
                // and its revision point column.
                System.Collections.Generic.IList<CustomizedViewTypeExtensionRevision> unfilteredCustomizedViewTypeExtensionRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeExtensionRevision>(this._session, "CustomizedViewTypeExtensionRevision", "CustomizedViewTypeExtensionId", "CustomizedViewTypeExtensionRevisionPointId", "Owner", this._customizedViewTypeId, this.ContextRevisionPointId);
                System.Collections.Generic.IList<CustomizedViewTypeExtensionRevision> filteredCustomizedViewTypeExtensionRevions = new System.Collections.Generic.List<CustomizedViewTypeExtensionRevision>();
                foreach(CustomizedViewTypeExtensionRevision customizedViewTypeExtensionRevision in unfilteredCustomizedViewTypeExtensionRevions) {
                    // A Delete-kind revision marks a child removed at or before this point, so it
                    // is skipped rather than shown as a live child.
                    if((customizedViewTypeExtensionRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                        // This writes onto the child object itself, so the caller gets each child
                        // bound to the same revision point the parent was read at.
                        customizedViewTypeExtensionRevision.ContextRevisionPointId = this.ContextRevisionPointId;
                        filteredCustomizedViewTypeExtensionRevions.Add(customizedViewTypeExtensionRevision);
                    }
                }
                // A new list is built and wrapped on every read, so callers cannot add or remove
                // items, and two reads return separate collections. The result is empty when there
                // are no children or when all of them are deleted.
                return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeExtensionRevision>(filteredCustomizedViewTypeExtensionRevions);
            }
        }
        
        /// <summary>
        /// Composition revisions owned by this view type at ContextRevisionPointId. It uses the
        /// same query, Delete filter and point stamping as ExtendedCustomizedViewTypes, with the
        /// composition entity and columns.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeCompositionRevision> ChildCustomizedViewTypeCompositions {
            get {
                System.Collections.Generic.IList<CustomizedViewTypeCompositionRevision> unfilteredCustomizedViewTypeCompositionRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeCompositionRevision>(this._session, "CustomizedViewTypeCompositionRevision", "CustomizedViewTypeCompositionId", "CustomizedViewTypeCompositionRevisionPointId", "Owner", this._customizedViewTypeId, this.ContextRevisionPointId);
                System.Collections.Generic.IList<CustomizedViewTypeCompositionRevision> filteredCustomizedViewTypeCompositionRevions = new System.Collections.Generic.List<CustomizedViewTypeCompositionRevision>();
                foreach(CustomizedViewTypeCompositionRevision customizedViewTypeCompositionRevision in unfilteredCustomizedViewTypeCompositionRevions) {
                    if((customizedViewTypeCompositionRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                        customizedViewTypeCompositionRevision.ContextRevisionPointId = this.ContextRevisionPointId;
                        filteredCustomizedViewTypeCompositionRevions.Add(customizedViewTypeCompositionRevision);
                    }
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeCompositionRevision>(filteredCustomizedViewTypeCompositionRevions);
            }
        }
        
        /// <summary>
        /// Path revisions whose "CustomizedViewType" column holds _customizedViewTypeId. This goes
        /// through GetOwnerPersistenRelationshipRevisions and returns its result directly: this
        /// class neither drops Delete-kind rows nor stamps a revision point on them.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypePathRevision> CustomizedViewTypePaths {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewTypePathRevision>(this._session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewType", "CustomizedViewTypePathRevisionPointId", this._customizedViewTypeId, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Attribute revisions linked by the "CustomizedViewType" column. As with
        /// CustomizedViewTypePaths, the service result is returned as-is, with no local filtering.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewAttributeRevision> CustomizedViewAttributes {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewAttributeRevision>(this._session, "CustomizedViewAttributeRevision", "CustomizedViewAttributeRevision", "CustomizedViewAttributeId", "CustomizedViewType", "CustomizedViewAttributeRevisionPointId", this._customizedViewTypeId, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Package revision whose id equals _owner, at ContextRevisionPointId. The same _owner
        /// value also feeds ParentAsCustomizedViewTypeComposition,
        /// ParentAsCustomizedViewTypeExtension and ParentAsPattern, each querying a different
        /// entity; this class does not record which kind of parent actually owns it.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision ParentAsPackage {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Same as ExtendedCustomizedViewTypes, but it queries at the given point and stamps each
        /// kept child with that argument, not with this object's ContextRevisionPointId. This
        /// object's own context is left unchanged.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeExtensionRevision> GetExtendedCustomizedViewTypes(long contextRevisionPointId) {
            System.Collections.Generic.IList<CustomizedViewTypeExtensionRevision> unfilteredCustomizedViewTypeExtensionRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeExtensionRevision>(this._session, "CustomizedViewTypeExtensionRevision", "CustomizedViewTypeExtensionId", "CustomizedViewTypeExtensionRevisionPointId", "Owner", this._customizedViewTypeId, contextRevisionPointId);
            System.Collections.Generic.IList<CustomizedViewTypeExtensionRevision> filteredCustomizedViewTypeExtensionRevions = new System.Collections.Generic.List<CustomizedViewTypeExtensionRevision>();
            foreach(CustomizedViewTypeExtensionRevision customizedViewTypeExtensionRevision in unfilteredCustomizedViewTypeExtensionRevions) {
                if((customizedViewTypeExtensionRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    customizedViewTypeExtensionRevision.ContextRevisionPointId = contextRevisionPointId;
                    filteredCustomizedViewTypeExtensionRevions.Add(customizedViewTypeExtensionRevision);
                }
            }
            return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeExtensionRevision>(filteredCustomizedViewTypeExtensionRevions);
        }
        
        /// <summary>
        /// Point-specific form of ChildCustomizedViewTypeCompositions. The Delete filter is the
        /// same, and children are stamped with contextRevisionPointId.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeCompositionRevision> GetChildCustomizedViewTypeCompositions(long contextRevisionPointId) {
            System.Collections.Generic.IList<CustomizedViewTypeCompositionRevision> unfilteredCustomizedViewTypeCompositionRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeCompositionRevision>(this._session, "CustomizedViewTypeCompositionRevision", "CustomizedViewTypeCompositionId", "CustomizedViewTypeCompositionRevisionPointId", "Owner", this._customizedViewTypeId, contextRevisionPointId);
            System.Collections.Generic.IList<CustomizedViewTypeCompositionRevision> filteredCustomizedViewTypeCompositionRevions = new System.Collections.Generic.List<CustomizedViewTypeCompositionRevision>();
            foreach(CustomizedViewTypeCompositionRevision customizedViewTypeCompositionRevision in unfilteredCustomizedViewTypeCompositionRevions) {
                if((customizedViewTypeCompositionRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    customizedViewTypeCompositionRevision.ContextRevisionPointId = contextRevisionPointId;
                    filteredCustomizedViewTypeCompositionRevions.Add(customizedViewTypeCompositionRevision);
                }
            }
            return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeCompositionRevision>(filteredCustomizedViewTypeCompositionRevions);
        }
        
        /// <summary>
        /// Point-specific form of CustomizedViewTypePaths; like the property, it returns the
        /// service result without filtering it here.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypePathRevision> GetCustomizedViewTypePaths(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewTypePathRevision>(this._session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewType", "CustomizedViewTypePathRevisionPointId", this._customizedViewTypeId, contextRevisionPointId);
        }
        
        /// <summary>
        /// Point-specific form of CustomizedViewAttributes, keyed by _customizedViewTypeId at the
        /// given point.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewAttributeRevision> GetCustomizedViewAttributes(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewAttributeRevision>(this._session, "CustomizedViewAttributeRevision", "CustomizedViewAttributeRevision", "CustomizedViewAttributeId", "CustomizedViewType", "CustomizedViewAttributeRevisionPointId", this._customizedViewTypeId, contextRevisionPointId);
        }
        
        /// <summary>
        /// Looks up the owning package with its own HQL instead of the service. It returns the
        /// newest package revision at or before contextRevisionPointId, or null when there is no
        /// owner, no such revision, or that revision is a deletion.
        /// </summary>
        public virtual IPackageRevision GetPackage(long contextRevisionPointId) {
            // An owner of 0 is treated as no owner, so null is returned without touching the
            // session.
            if((this._owner == 0)) {
                return null;
            }
            // The subquery finds, for package _owner, the largest revision point not above the
            // requested one; the outer query then loads the revision row with that point.
            string hql = "from IPackageRevision as rev " + global::System.Environment.NewLine;
            hql = (hql + ("where rev.IPackageRevisionPointId in (" + global::System.Environment.NewLine));
            hql = (hql + ("   select MAX(sub.IPackageRevisionPointId)" + global::System.Environment.NewLine));
            hql = (hql + ("   from IPackageRevision as sub" + global::System.Environment.NewLine));
            hql = (hql + ("   where sub.IPackageId = :keyAttribute and" + global::System.Environment.NewLine));
            // The <= makes the bound inclusive. Example: with revisions at points 3, 8 and 15 and
            // contextRevisionPointId 10, the subquery yields 8; with 15, it yields 15.
            hql = (hql + ("         sub.IPackageRevisionPointId <= :revisionAttribute and" + global::System.Environment.NewLine));
            // This correlates the subquery with the outer row, so the maximum is taken within the
            // same package id as the outer revision.
            hql = (hql + ("         sub.IPackageId = rev.IPackageId" + global::System.Environment.NewLine));
            // Grouping by package id yields one maximum per id; since the id is fixed by
            // :keyAttribute, that is a single value.
            hql = (hql + "   group by sub.IPackageId)");
            // _owner is bound as Nullable<long> to :keyAttribute, and the requested point to
            // :revisionAttribute; the query runs immediately and the results are listed as
            // IPackageRevision.
            System.Collections.Generic.IList<IPackageRevision> revisions = this._session.CreateQuery(hql).SetParameter<System.Nullable<long>>("keyAttribute", this._owner).SetParameter<long>("revisionAttribute", contextRevisionPointId).List<IPackageRevision>();
            // No rows means the package has no revision at or before the point. Example: its first
            // revision is at 12 and the request is for 10, so null is returned.
            if((revisions.Count == 0)) {
                return null;
            }
            // Only the first row is used; any further rows are ignored.
            IPackageRevision revision = revisions[0];
            // If the newest revision at that point is a deletion, the package no longer exists
            // there, so null is returned rather than the deleted snapshot.
            if((revision.RevisionKind == global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                return null;
            }
            // The returned package is stamped with the requested point, matching how child lists
            // stamp their items.
            revision.ContextRevisionPointId = contextRevisionPointId;
            return revision;
        }
        
        /// <summary>
        /// Service-based package lookup keyed by _owner at the given point, the counterpart of
        /// ParentAsPackage. Unlike GetPackage, it does not check _owner for 0 here.
        /// </summary>
        public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, contextRevisionPointId);
        }
        
        /// <summary>
        /// Composition revision whose id equals _owner, at ContextRevisionPointId; this is one of
        /// the four parent lookups that share _owner.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual CustomizedViewTypeCompositionRevision ParentAsCustomizedViewTypeComposition {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeCompositionRevision>(this._session, "CustomizedViewTypeCompositionRevision", "CustomizedViewTypeCompositionId", "CustomizedViewTypeCompositionRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Point-specific form of ParentAsCustomizedViewTypeComposition.
        /// </summary>
        public virtual CustomizedViewTypeCompositionRevision GetParentAsCustomizedViewTypeComposition(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeCompositionRevision>(this._session, "CustomizedViewTypeCompositionRevision", "CustomizedViewTypeCompositionId", "CustomizedViewTypeCompositionRevisionPointId", this._owner, contextRevisionPointId);
        }
        
        /// <summary>
        /// Extension revision whose id equals _owner, at ContextRevisionPointId.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual CustomizedViewTypeExtensionRevision ParentAsCustomizedViewTypeExtension {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeExtensionRevision>(this._session, "CustomizedViewTypeExtensionRevision", "CustomizedViewTypeExtensionId", "CustomizedViewTypeExtensionRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Point-specific form of ParentAsCustomizedViewTypeExtension.
        /// </summary>
        public virtual CustomizedViewTypeExtensionRevision GetParentAsCustomizedViewTypeExtension(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<CustomizedViewTypeExtensionRevision>(this._session, "CustomizedViewTypeExtensionRevision", "CustomizedViewTypeExtensionId", "CustomizedViewTypeExtensionRevisionPointId", this._owner, contextRevisionPointId);
        }
        
        /// <summary>
        /// Resolves _contextElement through GetInverseRelationshipRevision, the non-mapping variant
        /// that takes the entity name twice, rather than the mapping lookups used for parents.
        /// </summary>
        public virtual IElementRevision ContextElement {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._contextElement, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Point-specific form of ContextElement, keyed by the same nullable _contextElement.
        /// </summary>
        public virtual IElementRevision GetContextElement(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._contextElement, contextRevisionPointId);
        }
        
        /// <summary>
        /// Pattern revision whose id equals _owner, at ContextRevisionPointId.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(this._session, "PatternRevision", "PatternId", "PatternRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Returns the stored enum value directly, with no lookup.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit WorkloadUnit {
            get {
                return this._workloadUnit;
            }
        }
        
        /// <summary>
        /// Point-specific form of ParentAsPattern.
        /// </summary>
        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(this._session, "PatternRevision", "PatternId", "PatternRevisionPointId", this._owner, contextRevisionPointId);
        }
        
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit TimeUnit {
            get {
                return this._timeUnit;
            }
        }
        
        /// <summary>
        /// Context revisions whose "Owner" column holds _customizedViewTypeId, meaning context
        /// records owned by this view type. Deleted ones are dropped and the kept ones are stamped
        /// with ContextRevisionPointId.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision> ChildContextElements {
            get {
                System.Collections.Generic.IList<CustomizedViewTypeContextRevision> unfilteredCustomizedViewTypeContextRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeContextRevision>(this._session, "CustomizedViewTypeContextRevision", "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", "Owner", this._customizedViewTypeId, this.ContextRevisionPointId);
                System.Collections.Generic.IList<CustomizedViewTypeContextRevision> filteredCustomizedViewTypeContextRevions = new System.Collections.Generic.List<CustomizedViewTypeContextRevision>();
                foreach(CustomizedViewTypeContextRevision customizedViewTypeContextRevision in unfilteredCustomizedViewTypeContextRevions) {
                    if((customizedViewTypeContextRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                        customizedViewTypeContextRevision.ContextRevisionPointId = this.ContextRevisionPointId;
                        filteredCustomizedViewTypeContextRevions.Add(customizedViewTypeContextRevision);
                    }
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision>(filteredCustomizedViewTypeContextRevions);
            }
        }
        
        /// <summary>
        /// Point-specific form of ChildContextElements; kept children are stamped with the
        /// argument.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision> GetChildContextElements(long contextRevisionPointId) {
            System.Collections.Generic.IList<CustomizedViewTypeContextRevision> unfilteredCustomizedViewTypeContextRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeContextRevision>(this._session, "CustomizedViewTypeContextRevision", "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", "Owner", this._customizedViewTypeId, contextRevisionPointId);
            System.Collections.Generic.IList<CustomizedViewTypeContextRevision> filteredCustomizedViewTypeContextRevions = new System.Collections.Generic.List<CustomizedViewTypeContextRevision>();
            foreach(CustomizedViewTypeContextRevision customizedViewTypeContextRevision in unfilteredCustomizedViewTypeContextRevions) {
                if((customizedViewTypeContextRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    customizedViewTypeContextRevision.ContextRevisionPointId = contextRevisionPointId;
                    filteredCustomizedViewTypeContextRevions.Add(customizedViewTypeContextRevision);
                }
            }
            return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision>(filteredCustomizedViewTypeContextRevions);
        }
        
        /// <summary>
        /// Same entity and filtering as ChildContextElements, but matched on the "ClientElement"
        /// column, so it returns context records in which this view type is the client rather than
        /// the owner. The two lists can differ.
        /// </summary>
        [SubsetsAttribute(typeof(IElementRevision), "Servers")]
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision> ContextElements {
            get {
                // The "ClientElement" argument is the only difference from the query in
                // ChildContextElements.
                System.Collections.Generic.IList<CustomizedViewTypeContextRevision> unfilteredCustomizedViewTypeContextRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeContextRevision>(this._session, "CustomizedViewTypeContextRevision", "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", "ClientElement", this._customizedViewTypeId, this.ContextRevisionPointId);
                System.Collections.Generic.IList<CustomizedViewTypeContextRevision> filteredCustomizedViewTypeContextRevions = new System.Collections.Generic.List<CustomizedViewTypeContextRevision>();
                foreach(CustomizedViewTypeContextRevision customizedViewTypeContextRevision in unfilteredCustomizedViewTypeContextRevions) {
                    if((customizedViewTypeContextRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                        customizedViewTypeContextRevision.ContextRevisionPointId = this.ContextRevisionPointId;
                        filteredCustomizedViewTypeContextRevions.Add(customizedViewTypeContextRevision);
                    }
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision>(filteredCustomizedViewTypeContextRevions);
            }
        }
        
        /// <summary>
        /// Point-specific form of ContextElements, matched on "ClientElement" at
        /// contextRevisionPointId.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision> GetContextElements(long contextRevisionPointId) {
            System.Collections.Generic.IList<CustomizedViewTypeContextRevision> unfilteredCustomizedViewTypeContextRevions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeContextRevision>(this._session, "CustomizedViewTypeContextRevision", "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", "ClientElement", this._customizedViewTypeId, contextRevisionPointId);
            System.Collections.Generic.IList<CustomizedViewTypeContextRevision> filteredCustomizedViewTypeContextRevions = new System.Collections.Generic.List<CustomizedViewTypeContextRevision>();
            foreach(CustomizedViewTypeContextRevision customizedViewTypeContextRevision in unfilteredCustomizedViewTypeContextRevions) {
                if((customizedViewTypeContextRevision.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
                    customizedViewTypeContextRevision.ContextRevisionPointId = contextRevisionPointId;
                    filteredCustomizedViewTypeContextRevions.Add(customizedViewTypeContextRevision);
                }
            }
            return new System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypeContextRevision>(filteredCustomizedViewTypeContextRevions);
        }
        
        /// <summary>
        /// Stored XML string, returned unparsed; it may be null when nothing was stored.
        /// </summary>
        [LargeTextFormatAttribute("XML")]
        public virtual string AdditionalSettings {
            get {
                return this._additionalSettings;
            }
        }
        
        /// <summary>
        /// Stored XML string, returned as-is; no schema is checked here.
        /// </summary>
        [LargeTextFormatAttribute("XML")]
        public virtual string ContextMenuConfiguration {
            get {
                return this._contextMenuConfiguration;
            }
        }
        
        /// <summary>
        /// Returns the field's own array reference, not a copy.
        /// </summary>
        [ByteArrayFormatAttribute("Icon")]
        public virtual byte[] Icon {
            get {
                return this._icon;
            }
        }
        
        /// <summary>
        /// Returns the raw nullable id so a caller can test for a context element without running
        /// the lookup that ContextElement performs.
        /// </summary>
        public virtual System.Nullable<long> GetContextElementId() {
            return this._contextElement;
        }
        
        /// <summary>
        /// Stereotype revision for _sourceContextElementStereoType at ContextRevisionPointId; the
        /// null id is passed through to the service unchanged.
        /// </summary>
        public virtual IStereoTypeRevision SourceContextElementStereoType {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._sourceContextElementStereoType, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Point-specific form of SourceContextElementStereoType.
        /// </summary>
        public virtual IStereoTypeRevision GetSourceContextElementStereoType(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._sourceContextElementStereoType, contextRevisionPointId);
        }
        
        /// <summary>
        /// Stereotype revision for _targetContextElementStereoType at ContextRevisionPointId.
        /// </summary>
        public virtual IStereoTypeRevision TargetContextElementStereoType {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._targetContextElementStereoType, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Point-specific form of TargetContextElementStereoType.
        /// </summary>
        public virtual IStereoTypeRevision GetTargetContextElementStereoType(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._targetContextElementStereoType, contextRevisionPointId);
        }
        
        /// <summary>
        /// Same lookup as ContextElement, plus the given cache. It resolves at
        /// ContextRevisionPointId; there is no overload that takes both a cache and an explicit
        /// point.
        /// </summary>
        public virtual IElementRevision GetContextElement(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._contextElement, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Raw source stereotype id, with no lookup; it may be null.
        /// </summary>
        public virtual System.Nullable<long> GetSourceContextElementStereoTypeId() {
            return this._sourceContextElementStereoType;
        }
        
        /// <summary>
        /// Raw target stereotype id, with no lookup; it may be null.
        /// </summary>
        public virtual System.Nullable<long> GetTargetContextElementStereoTypeId() {
            return this._targetContextElementStereoType;
        }
        
        /// <summary>
        /// Cached form of SourceContextElementStereoType, still resolved at ContextRevisionPointId.
        /// </summary>
        public virtual IStereoTypeRevision GetSourceContextElementStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._sourceContextElementStereoType, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Cached form of TargetContextElementStereoType, resolved at ContextRevisionPointId and
        /// keyed by _targetContextElementStereoType.
        /// </summary>
        public virtual IStereoTypeRevision GetTargetContextElementStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._targetContextElementStereoType, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Cached form of CustomizedViewTypePaths. Like the uncached version, it does no Delete
        /// filtering or point stamping here.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewTypePathRevision> GetCustomizedViewTypePaths(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewTypePathRevision>(this._session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewType", "CustomizedViewTypePathRevisionPointId", this._customizedViewTypeId, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Cached form of CustomizedViewAttributes, keyed by _customizedViewTypeId at
        /// ContextRevisionPointId, with the cache passed to the service.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<CustomizedViewAttributeRevision> GetCustomizedViewAttributes(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<CustomizedViewAttributeRevision>(this._session, "CustomizedViewAttributeRevision", "CustomizedViewAttributeRevision", "CustomizedViewAttributeId", "CustomizedViewType", "CustomizedViewAttributeRevisionPointId", this._customizedViewTypeId, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
#pragma warning restore 1591
