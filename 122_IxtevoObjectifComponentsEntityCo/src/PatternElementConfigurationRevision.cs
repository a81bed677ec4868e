namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{

    #region dependent usings

    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaServices;
    using NHibernate.Classic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
    using NHibernate.Linq;
    using ISession = NHibernate.ISession;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

    #endregion dependent usings
    #region RevisionedEntityType

    /// <summary>
    /// <para>
    /// Revision for the Revision-enabled entity PatternElementConfiguration
    /// </para>
    /// <para>
    /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
    /// </para>
    /// </summary>
    [RevisionedEntityType(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration))]
    public class PatternElementConfigurationRevision: ILifecycle, IRevision
    {

    #endregion RevisionedEntityType
    #region generated fields

        /// <summary>
        /// No member of this class writes these fields, and the matching properties expose only
        /// getters, so a loaded revision's stored values cannot be changed through this type.
        /// </summary>
        private long _id;
        private long _patternElementConfigurationId;
        private long _version;
        private long _entityVersion;
        /// <summary>
        /// The kind of change this revision records. A Delete revision is what the deleted-entity
        /// helpers at the bottom of the file look for.
        /// </summary>
        private EntityRevisionKind _revisionKind;
        private System.Guid _cuid;
        /// <summary>
        /// This is the only stored flag with a public setter, so callers can mark a loaded revision
        /// as a deleted stub after the fact.
        /// </summary>
        private bool _deletedRevisionStub;
        private System.Guid _uuid;
        private bool _stub;
        /// <summary>
        /// This revision point identifies the revision itself. OnLoad copies it into
        /// ContextRevisionPointId, so linked items start out resolved at this same point.
        /// </summary>
        private long _patternElementConfigurationRevisionPointId;
        private System.Guid _ouid;
        private string _label;
        private string _description;
        private long _position;

    #endregion generated fields
    #region generated properties


        /// <summary>
        /// <para>
        /// Reference to the original entity
        /// </para>
        /// </summary>
        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual long PatternElementConfigurationId
        {
            get
            {
                return _patternElementConfigurationId;
            }
        }

        /// <summary>
        /// <para>
        /// The version number of the corresponding entity used (default = 0)
        /// </para>
        /// </summary>
        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// <para>
        /// The version number of the corresponding entity used (default = 0)
        /// </para>
        /// </summary>
        public virtual long EntityVersion
        {
            get
            {
                return _entityVersion;
            }
        }

        /// <summary>
        /// <para>
        /// The revision kind (Create/Update/Delete)
        /// </para>
        /// </summary>
        public virtual EntityRevisionKind RevisionKind
        {
            get
            {
                return _revisionKind;
            }
        }

        /// <summary>
        /// <para>
        /// The revision point used to resolve related revisions
        /// </para>
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            // Every parameterless relation getter below resolves its linked revision at this
            // point. Setting it changes which revision of the pattern element, pattern, target
            // element or stereotype those getters return, without touching this record's own
            // values.
            get;
            set;
        }

        public virtual System.Guid Cuid
        {
            get
            {
                return _cuid;
            }
        }

        /// <summary>
        /// <para>
        /// True if this revision is a deleted revision stub
        /// </para>
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get
            {
                return _deletedRevisionStub;
            }
            set
            {
                _deletedRevisionStub = value;
            }
        }

        /// <summary>
        /// <para>
        /// The universal unique identifier from the original entity
        /// </para>
        /// </summary>
        public virtual System.Guid Uuid
        {
            get
            {
                return _uuid;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// True if a stub is returned by the service
        /// </para>
        /// </para>
        /// </summary>
        public virtual bool Stub
        {
            get
            {
                return _stub;
            }
        }

        /// <summary>
        /// <para>
        /// The revision point identifier for this revision (read / write)
        /// </para>
        /// </summary>
        public virtual long PatternElementConfigurationRevisionPointId
        {
            get
            {
                return _patternElementConfigurationRevisionPointId;
            }
        }

        public virtual System.Guid Ouid
        {
            get
            {
                return _ouid;
            }
        }

        /// <summary>
        /// Exposes the type-specific revision point under the common name expected by IRevision, so
        /// shared code can read it without knowing the entity type.
        /// </summary>
        public virtual long RevisionPointId
        {
            get
            {
                return PatternElementConfigurationRevisionPointId;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual long OriginalId
        {
            // Returns the id of the original entity, not the id of this revision row (that is Id).
            get
            {
                return PatternElementConfigurationId;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual string Label
        {
            get
            {
                return _label;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual long Position
        {
            get
            {
                return _position;
            }
        }

    #endregion generated properties
    #region dependent Properties

        /// <summary>
        /// This link is a plain long, so GetPatternElementId always returns a value here, never
        /// null, even though its return type is nullable.
        /// </summary>
        protected long _patternElement;

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public  virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision PatternElement
        {
            get
            {
                // Resolved at ContextRevisionPointId. Each read goes back to RevisionQueryService
                // through the session captured in OnLoad, so it needs an instance loaded through
                // NHibernate, not one built by hand.
                return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session,"IElementRevision","IElementRevision","IElementId","IElementRevisionPointId",_patternElement, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as PatternElement, but at a caller-given revision point.
        /// ContextRevisionPointId is left unchanged.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetPatternElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session,"IElementRevision","IElementRevision","IElementId","IElementRevisionPointId",_patternElement, contextRevisionPointId);
        }

        protected long _pattern;

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public  virtual PatternRevision Pattern
        {
            get
            {
                // The lookup uses the PatternId column and PatternRevisionPointId to find the
                // pattern's revision that applies at the context point.
                return RevisionQueryService.GetInverseRelationshipRevision<PatternRevision>(_session,"IElementRevision","PatternRevision","PatternId","PatternRevisionPointId",_pattern, this.ContextRevisionPointId);
            }
        }

        public virtual PatternRevision GetPattern(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<PatternRevision>(_session,"IElementRevision","PatternRevision","PatternId","PatternRevisionPointId",_pattern, contextRevisionPointId);
        }

        /// <summary>
        /// Assigned only in OnLoad. Until NHibernate has loaded this object, it is null, and every
        /// relation lookup passes that null on.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Compares two items.
        /// </summary>
        public  override bool Equals(object obj)
        {
             // Equality rests on Id alone. Two revisions with the same Id compare equal even if
             // other loaded values differ.
             PatternElementConfigurationRevision item =  obj as PatternElementConfigurationRevision;
            if (item == null)
            {
                return false;
            }
            // Two instances that never got a database Id both hold 0 here, so they compare equal.
            return Id == item.Id;
        }

        public static bool operator ==(PatternElementConfigurationRevision item1, PatternElementConfigurationRevision item2)
        {
            // The cast to object makes this a reference null check. Comparing with == directly
            // would call this operator again and recurse forever.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }
            // Two nulls are equal. Exactly one null is not equal.
            return (object)item2 == null;
        }

        public static bool operator !=(PatternElementConfigurationRevision item1, PatternElementConfigurationRevision item2)
        {
            return (! (item1 == item2));
        }

        public  override int GetHashCode()
        {
            // The hash is built from the full type name plus Id, matching Equals, which also uses
            // only Id. Revision 5 hashes as "...PatternElementConfigurationRevision|5", so it
            // differs from a TextSnippetRevision with Id 5.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.PatternElementConfigurationRevision|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Called after objects have been loaded from the database.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the session that loaded this object. Relation getters use it for later
            // lookups, so reloading in another session moves lookups there.
            if (object.ReferenceEquals(_session, s) == false)
            {
                _session = s;
            }
            // Resets the context point to this revision's own point on every load. A
            // ContextRevisionPointId set earlier by a caller does not survive a reload.
            ContextRevisionPointId = _patternElementConfigurationRevisionPointId;
        }

        /// <summary>
        /// Invoked before inserting entries into the database.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession rs;
            // A session with no RiaSession behind it is never vetoed. Only RiaSession modes can
            // block the write.
            if (s.TryGetRiaSession(out rs))
            {
                // do not allow manual insert
                if ((rs.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
                {
                    return LifecycleVeto.Veto;
                }
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Invoked before updating entries in the database.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession rs;
            if (s.TryGetRiaSession(out rs))
            {
                // do not allow manual update
                if ((rs.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
                {
                    return LifecycleVeto.Veto;
                }
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Invoked before deleting entries from the database.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession rs;
            if (s.TryGetRiaSession(out rs))
            {
                // do not allow manual delete
                if ((rs.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
                {
                    return LifecycleVeto.Veto;
                }
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// No member of this class assigns this field, and the property exposes only a getter.
        /// </summary>
        private bool _isNameReadOnly;

        /// <summary>
        /// True if Name is read only
        /// </summary>
        public virtual bool IsNameReadOnly
        {
            get
            {
                return _isNameReadOnly;
            }
        }

        /// <summary>
        /// Gives the raw stored id without loading the related revision, so no query is made.
        /// </summary>
        public virtual long? GetPatternElementId()
        {
            return _patternElement;
        }
        public virtual long? GetPatternId()
        {
            return _pattern;
        }
        /// <summary>
        /// Read-only. Per its summary, it matters only when the pattern is applied.
        /// </summary>
        private bool _excludeElementOnApplyPattern;

        /// <summary>
        /// <para>
        ///  Set to true if the pattern element should be deleted when applying its pattern. Has no meaning otherwise.
        /// </para>
        /// </summary>
        public virtual bool ExcludeElementOnApplyPattern
        {
            get
            {
                return _excludeElementOnApplyPattern;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetPatternElement(IEntityRevisionCache entityRevisionCache)
        {
            // Same lookup as PatternElement at ContextRevisionPointId, but it hands the cache to
            // RevisionQueryService so repeated lookups can be served from it.
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session,"IElementRevision","IElementRevision","IElementId","IElementRevisionPointId",_patternElement, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual PatternRevision GetPattern(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<PatternRevision>(_session,"IElementRevision","PatternRevision","PatternId","PatternRevisionPointId",_pattern, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Nullable, unlike _patternElement, so a configuration can exist with no default target
        /// element. The null id is passed to the lookup as is.
        /// </summary>
        protected long? _defaultTargetElement;

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public  virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision DefaultTargetElement
        {
            get
            {
                // Resolved at ContextRevisionPointId using the IElementId and
                // IElementRevisionPointId columns, like PatternElement.
                return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session,"IElementRevision","IElementRevision","IElementId","IElementRevisionPointId",_defaultTargetElement, this.ContextRevisionPointId);
            }
        }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetDefaultTargetElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session,"IElementRevision","IElementRevision","IElementId","IElementRevisionPointId",_defaultTargetElement, contextRevisionPointId);
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision GetDefaultTargetElement(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(_session,"IElementRevision","IElementRevision","IElementId","IElementRevisionPointId",_defaultTargetElement, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Nullable, so a configuration can exist with no stereotype restriction. The null id is
        /// passed to the lookup as is.
        /// </summary>
        protected long? _stereotypeRestrictionForTargetElement;

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public  virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereotypeRestrictionForTargetElement
        {
            get
            {
                // Uses the IStereoTypeId and IStereoTypeRevisionPointId columns, unlike the
                // element relations.
                return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session,"IStereoTypeRevision","IStereoTypeRevision","IStereoTypeId","IStereoTypeRevisionPointId",_stereotypeRestrictionForTargetElement, this.ContextRevisionPointId);
            }
        }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereotypeRestrictionForTargetElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session,"IStereoTypeRevision","IStereoTypeRevision","IStereoTypeId","IStereoTypeRevisionPointId",_stereotypeRestrictionForTargetElement, contextRevisionPointId);
        }

        /// <summary>
        /// <para>
        /// <para>
        /// An entity for a pattern element attaching attributes and relations to a pattern element. It may also hold one or several new attributes and relations
        /// </para>
        /// </para>
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereotypeRestrictionForTargetElement(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session,"IStereoTypeRevision","IStereoTypeRevision","IStereoTypeId","IStereoTypeRevisionPointId",_stereotypeRestrictionForTargetElement, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the raw stored id, which is null when no default target element is linked,
        /// without loading the related revision.
        /// </summary>
        public virtual long? GetDefaultTargetElementId()
        {
            return _defaultTargetElement;
        }
        public virtual long? GetStereotypeRestrictionForTargetElementId()
        {
            return _stereotypeRestrictionForTargetElement;
        }

    #endregion dependent Properties
    }

    /// <summary>
    /// Extension for getting the revisions from an entity.
    /// </summary>
    public static class PatternElementConfigurationRevisionExtension
    {
        /// <summary>
        /// <para>
        /// Get the revision for a given revision point for an entity.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">RiaSession used for querying (required).</param>
        /// <param name="revisionPointId">The Id of the revision point for which the entity revision is wanted (required)..</param>
        /// <returns>revision or null if no revision exists for the given revision point.</returns>
        public static PatternElementConfigurationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, RiaSession session, long revisionPointId)
        {
            // No null check happens here. The null check on entity takes place in the ISession
            // overload this delegates to.
            ISession qsess = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(qsess, revisionPointId);
        }

        /// <summary>
        /// <para>
        /// Get the revision for a given revision point for an entity.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">NHibernate session used for querying (required).</param>
        /// <param name="revisionPointId">The Id of the revision point for which the entity revision is wanted (required)..</param>
        /// <returns>revision or null if no revision exists for the given revision point.</returns>
        public static PatternElementConfigurationRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, ISession session, long revisionPointId)
        {
            // we really want to test for null here
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (entity == null)
            {
                // Thrown as ArgumentException, not ArgumentNullException, and the same holds for
                // every null check in this class.
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The revision is matched by entity.Id against PatternElementConfigurationId and by
            // the revision point column. Per the summary, the result is null when nothing matches.
            return RevisionQueryService.GetRevisionByRevisionPointId<PatternElementConfigurationRevision>(session, "PatternElementConfigurationRevision", "PatternElementConfigurationId", "PatternElementConfigurationRevisionPointId", entity.Id, revisionPointId);
        }

        /// <summary>
        /// <para>
        /// Get all the entity revisions for an entity that were created between the given range of times.
        /// </para>
        /// </summary>
        /// <param name="entity">the original entity to get the revisions for (required).</param>
        /// <param name="session">RiaSession used for querying (required).</param>
        /// <param name="startRevisionTime">start of the time range (required).</param>
        /// <param name="endRevisionTime">end of the time range exclusive (required).</param>
        /// <returns>all entity revisions of the given entity that were created in the given range of times.</returns>
        public static ReadOnlyCollection<PatternElementConfigurationRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // we really want to test for null here
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // we really want to test for null here
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Unlike the other helpers, this one matches on entity.Uuid, not entity.Id. Per the
            // summary, the end time is exclusive.
            return RevisionQueryService.GetRevisionsByRevisionTime<PatternElementConfigurationRevision>(session.GetNHibernateSession(), "PatternElementConfigurationRevision", "PatternElementConfigurationRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// <para>
        /// Get the last revision for an entity.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">RiaSession used for querying (required).</param>
        /// <returns>the last revision of the given entity.</returns>
        public static PatternElementConfigurationRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, RiaSession session)
        {
            // No null check happens here. The entity check takes place in the ISession overload.
            ISession qsess = session.GetNHibernateSession();
            return entity.GetLastRevision(qsess);
        }

        /// <summary>
        /// <para>
        /// Get the last revision for an entity.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">NHibernate session used for querying (required).</param>
        /// <returns>the last revision of the given entity.</returns>
        public static PatternElementConfigurationRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, ISession session)
        {
            // we really want to test for null here
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Selects by entity.Id, as GetRevisionByRevisionPointId does, without a revision
            // point.
            return RevisionQueryService.GetLastRevision<PatternElementConfigurationRevision>(session, "PatternElementConfigurationRevision", "PatternElementConfigurationId", "PatternElementConfigurationRevisionPointId", entity.Id);
        }

        /// <summary>
        /// <para>
        /// Returns all entities that have been deleted with a revision that is equal to or later than the given revision point. Defaults to the start of the revision system.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">RiaSession used for querying (required).</param>
        /// <param name="systemUuid">The UUID for this revision system (required).</param>
        public static IEnumerable<PatternElementConfigurationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, RiaSession session, Guid systemUuid)
        {
            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Passing 0 as the start point means deletions from the start of the revision system,
            // as the summary states.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// <para>
        /// Returns all entities that have been deleted with a revision that is equal to or later than the given revision point. Defaults to the start of the revision system.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">Nhibernate session used for querying (required).</param>
        /// <param name="systemUuid">The UUID for this revision system (required).</param>
        public static IEnumerable<PatternElementConfigurationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, ISession session, Guid systemUuid)
        {
            // No session null check happens in this overload.
            return entity.GetDeletedEntities(session, 0, systemUuid);
        }

        /// <summary>
        /// <para>
        /// Returns all entities that have been deleted with a revision that is equal to or later than the given revision point.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">RiaSession used for querying (required).</param>
        /// <param name="startRevisionPointId">Starting revision point id.</param>
        /// <param name="systemUuid">The UUID for this revision system (required).</param>
        public static IEnumerable<PatternElementConfigurationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
        {
            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        /// <summary>
        /// <para>
        /// Returns all entities that have been deleted with a revision that is equal to or later than the given revision point.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">Nhibernate session used for querying (required).</param>
        /// <param name="startRevisionPointId">Starting revision point id.</param>
        /// <param name="systemUuid">The UUID for this revision system (required).</param>
        public static IEnumerable<PatternElementConfigurationRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.PatternElementConfiguration entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // The query is keyed by table, revision point column, start point and systemUuid. No
            // value taken from entity is passed to it.
            return RevisionQueryService.GetDeletedEntities<PatternElementConfigurationRevision>(session, "PatternElementConfigurationRevision", "PatternElementConfigurationRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
