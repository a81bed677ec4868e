using System;
using NHibernate.Classic;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Specialized entity revision type for <see cref="IDiagramElementProperty" />.
    /// </summary>
    [RevisionedEntityType( typeof( IDiagramElementProperty ) )]
    public class IDiagramElementPropertyRevision : ILifecycle, IRevision
    {
        /// <summary>
        /// Database key of this revision row; equality and hashing depend only on this value, so
        /// two snapshots of the same original at different points are never equal.
        /// </summary>
        private long            _id;

        /// <summary>
        /// The technical ID of the revision object on database level.
        /// </summary>
        public virtual long                     Id => _id;

        /// <summary>
        /// NHibernate's optimistic-lock version of the revision row, separate from EntityVersion,
        /// which is the version the original entity had.
        /// </summary>
        private long                            _version;

        /// <summary>Internal revision object version (for version checks by NHibernate).</summary>
        public virtual long                     Version => _version;

        private long                            _entityVersion;

        /// <summary>
        /// Version of the entity object as seen within this revision (used for verifying integrity checks).
        /// </summary>
        public virtual long                     EntityVersion => _entityVersion;

        /// <summary>
        /// Records whether this revision came from a create, an update or a delete; lookups such as
        /// TopmostSharedPart skip revisions of kind Delete.
        /// </summary>
        private EntityRevisionKind              _revisionKind;
        
        /// <summary>
        /// The revision kind describes the type of update operation which lead to the creation of this entity revision.
        /// </summary>
        public virtual EntityRevisionKind       RevisionKind => _revisionKind;

        /// <summary>
        /// ID of the original property entity; every revision of the same property shares it, while
        /// Id differs per revision.
        /// </summary>
        private long                            _iDiagramElementPropertyId;

        /// <summary>
        /// The ID of the original <see cref="IDiagramElementProperty" /> from which this revision was made.
        /// </summary>
        public virtual long                     IDiagramElementPropertyId => _iDiagramElementPropertyId;

        /// <summary>The (poosibly changing) context rev pt ID.</summary>
        public virtual long                     ContextRevisionPointId { get; set; }

        /// <summary>
        /// ID of the original entity.
        /// </summary>
        public virtual long                     OriginalId => IDiagramElementPropertyId;

        /// <summary>
        /// Unlike the other mapped values, this flag has a public setter, so callers can mark a
        /// loaded revision as a deletion stub.
        /// </summary>
        private bool                            _deletedRevisionStub;
        
        /// <summary>
        /// If true, this revision contains no state and serves as a marker for deleted entities.
        /// </summary>
        public virtual bool                     DeletedRevisionStub
        {
            // Returns the stored flag with no check against Stub or RevisionKind.
            get
            {
                return _deletedRevisionStub;
            }
            // Only changes the in-memory value; whether it is saved depends on the veto checks in
            // OnUpdate.
            set
            {
                _deletedRevisionStub = value;
            }
        }

        /// <summary>
        /// Stays the same across all revisions of one original, so it can be used to match
        /// snapshots of the same property.
        /// </summary>
        private System.Guid                     _uuid;

        /// <summary>
        /// Universally unique persistent ID assigned when the original object was first created. This UUID does not
        /// change when the original entity is modified/updated.
        /// </summary>
        public virtual System.Guid              Uuid => _uuid;

        /// <summary>
        /// Stays fixed even when the original is moved to another model, project or building block,
        /// unlike Id.
        /// </summary>
        private System.Guid                     _cuid;

        /// <summary>
        /// Universally unique persistent ID assigned by Creator when the original object was first created. This CUID does not
        /// change when the original entity is modified/updated or when it is moved to a different model, project, or building block.
        /// </summary>
        public virtual System.Guid              Cuid => _cuid;

        /// <summary>
        /// When true, the revision only records that the entity still existed at a later point and
        /// the value fields may not hold its full state.
        /// </summary>
        private bool                            _stub;

        /// <summary>
        /// Describes whether this revision contains full state or if it was created merely to describe the continued existance
        /// of an entity in a later revison point.
        /// </summary>
        public virtual bool                     Stub => _stub;

        /// <summary>
        /// The point this revision was created in; OnLoad copies it into ContextRevisionPointId as
        /// the starting context.
        /// </summary>
        private long                            _iDiagramElementPropertyRevisionPointId;

        /// <summary>
        /// The ID of the revision point in which this revision was created.
        /// </summary>
        public virtual long                     IDiagramElementPropertyRevisionPointId => _iDiagramElementPropertyRevisionPointId;
        /// <summary>
        /// Name of the extension property that this value belongs to; several revisions of
        /// different properties can point to one diagram element.
        /// </summary>
        private string                          _propertyName;

        public virtual string                   PropertyName => _propertyName;
        /// <summary>
        /// Guid copy kept for RIA clients that cannot handle native Guid values.
        /// </summary>
        private System.Guid                     _ouid;

        /// <summary>
        /// Alternative <see cref="System.Guid" /> storage for RIA frameworks that do not supporrt native <see cref="System.Guid" />s.
        /// </summary>
        public virtual System.Guid              Ouid => _ouid;
        /// <summary>
        /// The value is spread over typed columns; any of them can be null, and nothing here ties
        /// one column to the property name.
        /// </summary>
        private string                          _valueAsString;

        public virtual string                   ValueAsString => _valueAsString;
        private System.Nullable<bool>           _valueAsBool;

        public virtual System.Nullable<bool>    ValueAsBool => _valueAsBool;
        /// <summary>
        /// Link for each revision to ID of point in time when it was created.
        /// </summary>
        public virtual long RevisionPointId => IDiagramElementPropertyRevisionPointId;

        /// <summary>
        /// Nullable so that a property stored in another column can leave this one empty.
        /// </summary>
        private System.Nullable<long>           _valueAsLong;

        public virtual System.Nullable<long>    ValueAsLong => _valueAsLong;
        private System.Nullable<double>         _valueAsDouble;

        public virtual System.Nullable<double>  ValueAsDouble => _valueAsDouble;
        /// <summary>
        /// (internal) Back-reference to NHibernate session.
        /// </summary>
        protected ISession                      _session;

        /// <summary>
        /// (internal) Mapped property.
        /// </summary>
        protected long                          _diagramElement;

        /// <summary>
        /// Resolves the owning diagram element as of ContextRevisionPointId, which can point to a
        /// different revision of that element than the one current when this property was saved.
        /// </summary>
        public virtual IDiagramElementRevision  DiagramElement =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _diagramElement, ContextRevisionPointId );

        /// <inheritdoc />
        public override bool Equals( object obj )
        {
            // A null or a different runtime type never equals this revision.
            var i = obj as IDiagramElementPropertyRevision;
            if ( i is null )
            {
                return false;
            }

            // Compares only database IDs; two unsaved revisions with Id 0 would count as equal.
            return this.Id == i.Id;
        }

        /// <inheritdoc />
        public static bool operator ==( IDiagramElementPropertyRevision item1, IDiagramElementPropertyRevision item2 )
        {
            // Two nulls are equal; a null and a non-null are not, whichever side holds the null.
            return item1?.Equals( item2 ) ?? item2 is null;
        }

        /// <inheritdoc />
        public static bool operator !=( IDiagramElementPropertyRevision item1, IDiagramElementPropertyRevision item2 )
        {
            return !(item1 == item2);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Mixes the type name into the hash so that revisions of different types with the same
            // Id hash differently, while staying consistent with Equals for this type.
            return ( "Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IDiagramElementPropertyRevision" + "|" + this.Id ).GetHashCode();
        }

        /// <summary>
        /// Called automatically by NHibernate during entity lifecycle.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the session of the last load so the derived lookups query through it.
            if ( _session != s )
            {
                _session = s;
            }

            // Resets the context to this revision's own point on each load, discarding any earlier
            // value set on the object.
            ContextRevisionPointId = _iDiagramElementPropertyRevisionPointId;
        }

        /// <summary>
        /// Called automatically by NHibernate during entity lifecycle.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            // cancel save if we are in a read-only RIA session
            if ( !s.TryGetRiaSession(out var riaSession) || ( riaSession.Mode & RiaSessionMode.AllowRevisionAdd ) == RiaSessionMode.None )
            {
                // Saving is allowed only in a RIA session whose mode includes SaveOnSave; with no
                // RIA session the save is always vetoed.
                return LifecycleVeto.Veto;
            }

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Called automatically by NHibernate during entity lifecycle.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            // cancel save if we are in a read-only RIA session
            if ( !s.TryGetRiaSession(out var riaSession) || ( riaSession.Mode & RiaSessionMode.AllowRevisionUpdate ) == RiaSessionMode.None )
            {
                // Same rule for updates: the RIA mode must include SaveOnUpdate, otherwise the
                // change is not written.
                return LifecycleVeto.Veto;
            }

            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Called automatically by NHibernate during entity lifecycle.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            // cancel save if we are in a read-only RIA session
            if ( !s.TryGetRiaSession(out var riaSession) || ( riaSession.Mode & RiaSessionMode.AllowRevisionDelete ) == RiaSessionMode.None )
            {
                // Deletes need SaveOnDelete in the RIA mode; without a RIA session the delete is
                // vetoed.
                return LifecycleVeto.Veto;
            }

            return LifecycleVeto.NoVeto;
        }

        // Methods for retrieving dependent objects using an explicit contextRevisionPointId
        /// <summary>Use this method to retrieve all revisions at a specified revision point. </summary>
        public virtual IDiagramElementRevision      GetDiagramElement( long contextRevisionPointId ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _diagramElement, contextRevisionPointId );

        /// <summary>Use this method to retrieve the of-entity ID</summary>
        public virtual long?    GetDiagramElementId() => _diagramElement;

        // Methods for retrieving dependent objects using an existing entity revision cache
        /// <summary>Use this method to retrieve all revisions at a specified revision point using a entity revision cache. </summary>
        public virtual IDiagramElementRevision      GetDiagramElement( IEntityRevisionCache entityRevisionCache ) =>
            RevisionQueryService.GetInverseRelationshipRevision<IDiagramElementRevision>(
                _session, nameof(IElementRevision), nameof( IDiagramElementRevision ),
                "IDiagramElementId", "IDiagramElementRevisionPointId",
                _diagramElement, ContextRevisionPointId, entityRevisionCache );
    }
}
