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
    /// Revision for the Revision-enabled entity TextSnippet
    /// </para>
    /// <para>
    /// Text snippets are fragments of text that provide context specific information
    /// </para>
    /// </summary>
    [RevisionedEntityType(typeof (Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet))]
    public class TextSnippetRevision: ILifecycle, IRevision
    {

    #endregion RevisionedEntityType
    #region generated fields

        /// <summary>
        /// No member of this class writes these fields, and the matching properties expose only
        /// getters, so a loaded revision cannot be changed through this type.
        /// </summary>
        private long _id;
        private long _textSnippetId;
        private long _version;
        private long _entityVersion;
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
        /// ContextRevisionPointId.
        /// </summary>
        private long _textSnippetRevisionPointId;
        private System.Guid _ouid;
        private string _name;
        private string _content;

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
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public virtual long TextSnippetId
        {
            get
            {
                return _textSnippetId;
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
            // The context project, context organization and stereotype getters resolve at this
            // point. Changing it changes which linked revisions they return.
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
        public virtual long TextSnippetRevisionPointId
        {
            get
            {
                return _textSnippetRevisionPointId;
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
        /// Exposes the type-specific revision point under the common name expected by IRevision.
        /// </summary>
        public virtual long RevisionPointId
        {
            get
            {
                return TextSnippetRevisionPointId;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public virtual long OriginalId
        {
            // Returns the id of the original text snippet, not the id of this revision row.
            get
            {
                return TextSnippetId;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public virtual string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        [LargeTextFormat("Undefined")]
        public virtual string Content
        {
            get
            {
                return _content;
            }
        }

    #endregion generated properties
    #region dependent Properties

        /// <summary>
        /// Nullable, so a snippet can exist with no context project. The null id is passed to the
        /// lookup as is.
        /// </summary>
        protected long? _contextProject;

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public  virtual ProjectRevision ContextProject
        {
            get
            {
                // Resolved at ContextRevisionPointId through the session captured in OnLoad, so it
                // needs an instance loaded by NHibernate.
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,"IElementRevision","ProjectRevision","ProjectId","ProjectRevisionPointId",_contextProject, this.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup at a caller-given revision point. ContextRevisionPointId is left unchanged.
        /// </summary>
        public virtual ProjectRevision GetContextProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,"IElementRevision","ProjectRevision","ProjectId","ProjectRevisionPointId",_contextProject, contextRevisionPointId);
        }

        /// <summary>
        /// Nullable, so a snippet can exist with no context organization.
        /// </summary>
        protected long? _contextOrganization;

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public  virtual OrganizationRevision ContextOrganization
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session,"IElementRevision","OrganizationRevision","OrganizationId","OrganizationRevisionPointId",_contextOrganization, this.ContextRevisionPointId);
            }
        }

        public virtual OrganizationRevision GetContextOrganization(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session,"IElementRevision","OrganizationRevision","OrganizationId","OrganizationRevisionPointId",_contextOrganization, contextRevisionPointId);
        }

        /// <summary>
        /// A plain long, so GetStereoTypeId always returns a value here, never null.
        /// </summary>
        protected long _stereoType;

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public  virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get
            {
                // Uses the IStereoTypeId and IStereoTypeRevisionPointId columns, unlike the
                // project and organization lookups.
                return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session,"IStereoTypeRevision","IStereoTypeRevision","IStereoTypeId","IStereoTypeRevisionPointId",_stereoType, this.ContextRevisionPointId);
            }
        }

        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session,"IStereoTypeRevision","IStereoTypeRevision","IStereoTypeId","IStereoTypeRevisionPointId",_stereoType, contextRevisionPointId);
        }

        /// <summary>
        /// Assigned only in OnLoad. It stays null until NHibernate loads this object.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Compares two items.
        /// </summary>
        public  override bool Equals(object obj)
        {
             // Equality rests on Id alone. Two unsaved instances both hold 0 and compare equal.
             TextSnippetRevision item =  obj as TextSnippetRevision;
            if (item == null)
            {
                return false;
            }
            return Id == item.Id;
        }

        public static bool operator ==(TextSnippetRevision item1, TextSnippetRevision item2)
        {
            // The cast to object avoids calling this operator again and recursing forever.
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }
            return (object)item2 == null;
        }

        public static bool operator !=(TextSnippetRevision item1, TextSnippetRevision item2)
        {
            return (! (item1 == item2));
        }

        public  override int GetHashCode()
        {
            // Type name plus Id, consistent with Equals. Id 5 gives "...TextSnippetRevision|5".
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.TextSnippetRevision|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Called after objects have been loaded from the database.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the loading session for later relation lookups.
            if (object.ReferenceEquals(_session, s) == false)
            {
                _session = s;
            }
            // Resets the context point to this revision's own point on every load. Any value a
            // caller set earlier is lost on reload.
            ContextRevisionPointId = _textSnippetRevisionPointId;
        }

        /// <summary>
        /// Invoked before inserting entries into the database.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession rs;
            // A session with no RiaSession behind it is never vetoed.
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

        private long _position;

        public virtual long Position
        {
            get
            {
                return _position;
            }
        }

        /// <summary>
        /// Gives the raw stored id without querying, and it can be null.
        /// </summary>
        public virtual long? GetContextProjectId()
        {
            return _contextProject;
        }
        public virtual long? GetContextOrganizationId()
        {
            return _contextOrganization;
        }
        public virtual long? GetStereoTypeId()
        {
            return _stereoType;
        }

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public virtual ProjectRevision GetContextProject(IEntityRevisionCache entityRevisionCache)
        {
            // Same lookup as ContextProject, but it hands the cache to RevisionQueryService for
            // reuse.
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session,"IElementRevision","ProjectRevision","ProjectId","ProjectRevisionPointId",_contextProject, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public virtual OrganizationRevision GetContextOrganization(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session,"IElementRevision","OrganizationRevision","OrganizationId","OrganizationRevisionPointId",_contextOrganization, this.ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// <para>
        /// <para>
        /// Text snippets are fragments of text that provide context specific information
        /// </para>
        /// </para>
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(_session,"IStereoTypeRevision","IStereoTypeRevision","IStereoTypeId","IStereoTypeRevisionPointId",_stereoType, this.ContextRevisionPointId, entityRevisionCache);
        }

    #endregion dependent Properties
    }

    /// <summary>
    /// Extension for getting the revisions from an entity.
    /// </summary>
    public static class TextSnippetRevisionExtension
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
        public static TextSnippetRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, RiaSession session, long revisionPointId)
        {
            // No null check happens here. The entity check takes place in the ISession overload.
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
        public static TextSnippetRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, ISession session, long revisionPointId)
        {
            // we really want to test for null here
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (entity == null)
            {
                // Thrown as ArgumentException, not ArgumentNullException.
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // The revision is matched by entity.Id and the revision point. Per the summary, the
            // result is null when nothing matches.
            return RevisionQueryService.GetRevisionByRevisionPointId<TextSnippetRevision>(session, "TextSnippetRevision", "TextSnippetId", "TextSnippetRevisionPointId", entity.Id, revisionPointId);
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
        public static ReadOnlyCollection<TextSnippetRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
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
            // This helper matches on entity.Uuid, not entity.Id. Per the summary, the end time is
            // exclusive.
            return RevisionQueryService.GetRevisionsByRevisionTime<TextSnippetRevision>(session.GetNHibernateSession(), "TextSnippetRevision", "TextSnippetRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        /// <summary>
        /// <para>
        /// Get the last revision for an entity.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">RiaSession used for querying (required).</param>
        /// <returns>the last revision of the given entity.</returns>
        public static TextSnippetRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, RiaSession session)
        {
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
        public static TextSnippetRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, ISession session)
        {
            // we really want to test for null here
            // ReSharper disable once CompareNonConstrainedGenericWithNull
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Selects by entity.Id, without a revision point.
            return RevisionQueryService.GetLastRevision<TextSnippetRevision>(session, "TextSnippetRevision", "TextSnippetId", "TextSnippetRevisionPointId", entity.Id);
        }

        /// <summary>
        /// <para>
        /// Returns all entities that have been deleted with a revision that is equal to or later than the given revision point. Defaults to the start of the revision system.
        /// </para>
        /// </summary>
        /// <param name="entity">entity to get the revisions for (required).</param>
        /// <param name="session">RiaSession used for querying (required).</param>
        /// <param name="systemUuid">The UUID for this revision system (required).</param>
        public static IEnumerable<TextSnippetRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, RiaSession session, Guid systemUuid)
        {
            if(session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A start of 0 means deletions from the start of the revision system.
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
        public static IEnumerable<TextSnippetRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, ISession session, Guid systemUuid)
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
        public static IEnumerable<TextSnippetRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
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
        public static IEnumerable<TextSnippetRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.TextSnippet entity, ISession session, long startRevisionPointId, Guid systemUuid)
        {
            // Keyed by table, revision point column, start point and systemUuid. No value taken
            // from entity is passed to it.
            return RevisionQueryService.GetDeletedEntities<TextSnippetRevision>(session, "TextSnippetRevision", "TextSnippetRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
