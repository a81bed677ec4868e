/*
 * Holds one stored revision of an aggregation link between a container end and a part end. Each
 * end has a role name, a cardinality string and ordered, unique and standard flags, and the link
 * also carries constraint text, a composition flag and an RTF note. Scalar values live in private
 * fields and are read through get-only virtual properties. Links to related revisions are kept
 * only as numeric ids, and each navigation member resolves its id on demand through
 * RevisionQueryService, using the inherited _session and a revision point. The six container and
 * part links each come as a property bound to ContextRevisionPointId, a Get method taking an
 * explicit revision point, a Get method taking an IEntityRevisionCache, and a raw-id accessor;
 * Parent has only the property and the revision-point method.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
    
    
    /// <summary>
    /// The attribute ties this revision type to the IAggregation entity type. The members _session,
    /// _owner and ContextRevisionPointId, used throughout, are inherited from IElementRevision and
    /// not declared here.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAggregation))]
    public class IAggregationRevision : IElementRevision {
        
        /// <summary>
        /// Kept apart from _iAggregationId: this one is returned by IAggregationRevisionPointId and
        /// the other by IAggregationId, each unchanged and with no lookup.
        /// </summary>
        private long _iAggregationRevisionPointId;
        
        private long _iAggregationId;
        
        /// <summary>
        /// The container end is described by five fields (role name, cardinality and three flags),
        /// and the part end below has the same group of five; this class only reads them.
        /// </summary>
        private string _containerRoleName;
        
        /// <summary>
        /// Cardinality is held as plain text rather than numeric bounds, and nothing in this class
        /// parses or checks it, so its format is whatever was stored.
        /// </summary>
        private string _containerCardinality;
        
        private bool _containerIsOrdered;
        
        private bool _containerIsUnique;
        
        private bool _containerIsStandard;
        
        private string _partRoleName;
        
        private string _partCardinality;
        
        private bool _partIsOrdered;
        
        private bool _partIsUnique;
        
        private bool _partIsStandard;
        
        /// <summary>
        /// Constraints and Note are free text returned as stored; null or empty values pass
        /// straight through their getters.
        /// </summary>
        private string _constraints;
        
        /// <summary>
        /// A single flag for the whole link, unlike the ordered, unique and standard flags that
        /// exist once per end.
        /// </summary>
        private bool _composition;
        
        private string _note;
        
        /// <summary>
        /// Ids of the related revisions. The property and attribute links are Nullable&lt;long&gt;,
        /// so either end may lack them; they are protected, so derived types can read the raw ids
        /// directly.
        /// </summary>
        protected System.Nullable<long> _partProperty;
        
        protected System.Nullable<long> _containerProperty;
        
        /// <summary>
        /// Unlike the property and attribute ids, _container and _part are plain long, so both ends
        /// always carry an id value.
        /// </summary>
        protected long _container;
        
        protected long _part;
        
        /// <summary>
        /// Nullable like the property ids; the value is handed unchanged to RevisionQueryService by
        /// ContainerAttribute and its Get overloads.
        /// </summary>
        protected System.Nullable<long> _containerAttribute;
        
        protected System.Nullable<long> _partAttribute;
        
        /// <summary>
        /// Every scalar getter in this class is read-only and returns its field with no lookup or
        /// conversion; no setters exist here.
        /// </summary>
        public virtual long IAggregationRevisionPointId {
            get {
                return this._iAggregationRevisionPointId;
            }
        }
        
        public virtual long IAggregationId {
            get {
                return this._iAggregationId;
            }
        }
        
        public virtual string ContainerRoleName {
            get {
                return this._containerRoleName;
            }
        }
        
        public virtual string ContainerCardinality {
            get {
                return this._containerCardinality;
            }
        }
        
        public virtual bool ContainerIsOrdered {
            get {
                return this._containerIsOrdered;
            }
        }
        
        public virtual bool ContainerIsUnique {
            get {
                return this._containerIsUnique;
            }
        }
        
        public virtual bool ContainerIsStandard {
            get {
                return this._containerIsStandard;
            }
        }
        
        public virtual string PartRoleName {
            get {
                return this._partRoleName;
            }
        }
        
        public virtual string PartCardinality {
            get {
                return this._partCardinality;
            }
        }
        
        public virtual bool PartIsOrdered {
            get {
                return this._partIsOrdered;
            }
        }
        
        public virtual bool PartIsUnique {
            get {
                return this._partIsUnique;
            }
        }
        
        public virtual bool PartIsStandard {
            get {
                return this._partIsStandard;
            }
        }
        
        public virtual string Constraints {
            get {
                return this._constraints;
            }
        }
        
        public virtual bool Composition {
            get {
                return this._composition;
            }
        }
        
        /// <summary>
        /// The attribute marks Note as large text in RTF format; the getter itself returns the
        /// stored string without converting it.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
        public virtual string Note {
            get {
                return this._note;
            }
        }
        
        /// <summary>
        /// Not cached: every read runs a fresh query through RevisionQueryService, passing the
        /// session, the source type name, the target revision type, its id and revision-point key
        /// names, the stored _partProperty id and this object's ContextRevisionPointId. Reading it
        /// twice costs two lookups, so keep the result in a local when it is used repeatedly.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision PartProperty {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._partProperty, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Same lookup as PartProperty with identical type and key names; only the stored id
        /// differs, here _containerProperty.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision ContainerProperty {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._containerProperty, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Resolves the container class revision from the non-nullable _container id, using
        /// IClassRevision with the IClassId and IClassRevisionPointId key names.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision Container {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", this._container, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Mirrors Container but passes _part, so the two ends of the aggregation resolve to class
        /// revisions in the same way.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision Part {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", this._part, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Resolves an IAttributeRevision from the nullable _containerAttribute id, again at this
        /// object's ContextRevisionPointId.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision ContainerAttribute {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", this._containerAttribute, this.ContextRevisionPointId);
            }
        }
        
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision PartAttribute {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", this._partAttribute, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// The Subsets attribute declares Parent as a narrower view of the inherited Owner link.
        /// Unlike the other navigation members it calls GetInverseMappingRelationshipRevision,
        /// which takes no source type name, and it resolves the inherited _owner id rather than a
        /// field declared in this class.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision Parent {
            get {
                return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, this.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// Same query as PartProperty, but contextRevisionPointId replaces this object's
        /// ContextRevisionPointId, so one stored _partProperty id can be resolved against any
        /// revision point the caller names.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision GetPartProperty(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._partProperty, contextRevisionPointId);
        }
        
        /// <summary>
        /// Container property at a caller-chosen revision point; the stored _containerProperty id
        /// is the same as for the ContainerProperty getter.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision GetContainerProperty(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._containerProperty, contextRevisionPointId);
        }
        
        /// <summary>
        /// Only the revision point changes from the Container getter; the _container id passed to
        /// the service stays the same.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision GetContainer(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", this._container, contextRevisionPointId);
        }
        
        /// <summary>
        /// Part class revision resolved at the caller's revision point instead of
        /// ContextRevisionPointId.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision GetPart(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", this._part, contextRevisionPointId);
        }
        
        /// <summary>
        /// Container attribute at a chosen revision point; a null _containerAttribute is passed to
        /// the service unchanged.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision GetContainerAttribute(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", this._containerAttribute, contextRevisionPointId);
        }
        
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision GetPartAttribute(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", this._partAttribute, contextRevisionPointId);
        }
        
        /// <summary>
        /// Parent resolved at a caller-chosen revision point through the mapping query and the
        /// inherited _owner id; unlike the six container and part links, Parent has no overload
        /// taking a cache and no raw-id accessor.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision GetParent(long contextRevisionPointId) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, contextRevisionPointId);
        }
        
        /// <summary>
        /// The raw-id accessors return stored ids without any query, so they do not touch _session
        /// and cost nothing to call.
        /// </summary>
        public virtual System.Nullable<long> GetPartPropertyId() {
            return this._partProperty;
        }
        
        /// <summary>
        /// Returns the nullable container property id as stored; null means no id is held.
        /// </summary>
        public virtual System.Nullable<long> GetContainerPropertyId() {
            return this._containerProperty;
        }
        
        /// <summary>
        /// _container is a long widened to Nullable&lt;long&gt; here, so the result always has a
        /// value even though the signature allows null; for a field never assigned that value would
        /// be 0.
        /// </summary>
        public virtual System.Nullable<long> GetContainerId() {
            return this._container;
        }
        
        /// <summary>
        /// As with GetContainerId, _part is a plain long, so this never returns null.
        /// </summary>
        public virtual System.Nullable<long> GetPartId() {
            return this._part;
        }
        
        /// <summary>
        /// Returns the nullable _containerAttribute id directly; no revision lookup takes place.
        /// </summary>
        public virtual System.Nullable<long> GetContainerAttributeId() {
            return this._containerAttribute;
        }
        
        /// <summary>
        /// Last raw-id accessor; like GetContainerAttributeId it can return null.
        /// </summary>
        public virtual System.Nullable<long> GetPartAttributeId() {
            return this._partAttribute;
        }
        
        /// <summary>
        /// The cache overloads keep this object's ContextRevisionPointId and pass
        /// entityRevisionCache to RevisionQueryService as an extra last argument, so a caller
        /// resolving many links can hand the same cache to each call; what the cache holds is
        /// decided by the service.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision GetPartProperty(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._partProperty, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Same as GetPartProperty with a cache, applied to _containerProperty.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision GetContainerProperty(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassPropertyRevision>(_session, "IElementRevision", "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._containerProperty, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Container class revision at ContextRevisionPointId, with the caller's cache passed
        /// through.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision GetContainer(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", this._container, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Part class revision at ContextRevisionPointId, with the caller's cache passed through.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision GetPart(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", this._part, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Container attribute resolved with the shared cache; the nullable id goes to the service
        /// unchanged.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision GetContainerAttribute(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", this._containerAttribute, this.ContextRevisionPointId, entityRevisionCache);
        }
        
        /// <summary>
        /// Part attribute resolved with the shared cache. None of the cache overloads takes a
        /// revision point, so each one always resolves at this object's ContextRevisionPointId.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision GetPartAttribute(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) {
            return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", this._partAttribute, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
