/*
 * Holds a read-only snapshot of an ExtensionParameter as stored at one revision point, plus
 * extension methods that fetch such snapshots for a live ExtensionParameter. On load, the
 * ILifecycle hook records the session and sets ContextRevisionPointId to the snapshot's own
 * revision point. The Extension accessors then use that session and point to fetch the owning
 * ExtensionRevision as of the same moment. The save, update and delete hooks veto any write unless
 * the session carries a RiaSession whose mode flags allow that kind of revision write. Equality
 * and hashing go by Id alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// The attribute ties this revision type to the ExtensionParameter entity it snapshots.
    /// </summary>
    [RevisionedEntityType(typeof(ExtensionParameter))]
    public class ExtensionParameterRevision : ILifecycle, IRevision
    {
        /// <summary>
        /// Id of this revision row itself; Equals, GetHashCode and the operators compare only this
        /// value.
        /// </summary>
        private long _id;
        /// <summary>
        /// Id of the live ExtensionParameter this row is a snapshot of, exposed again as
        /// OriginalId.
        /// </summary>
        private long _extensionParameterId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private System.Guid _cuid;
        private bool _deletedRevisionStub;
        private System.Guid _uuid;
        /// <summary>
        /// Revision point this snapshot belongs to; OnLoad copies it into ContextRevisionPointId
        /// and RevisionPointId returns it.
        /// </summary>
        private long _extensionParameterRevisionPointId;
        private bool _stub;
        private System.Guid _ouid;
        private string _name;
        private bool _isBuiltIn;
        private string _valueAsString;
        private System.Nullable<bool> _valueAsBool;
        private System.Nullable<double> _valueAsDouble;
        private ExtensionParameterType _type;
        /// <summary>
        /// Raw id of the owning Extension, kept as a plain long so it always has a value, 0 if
        /// never set; the Extension accessors wrap it in a nullable for the query.
        /// </summary>
        protected long _extension;
        /// <summary>
        /// Session captured in OnLoad; the relationship accessors pass it on as is, so a revision
        /// that never went through OnLoad hands them null.
        /// </summary>
        protected ISession _session;
        private string _semanticName;
        private bool _isDynamic;
        private bool _isRequired;

        public virtual long Id
        {
            get { return _id; }
        }

        public virtual long ExtensionParameterId
        {
            get { return _extensionParameterId; }
        }

        public ExtensionParameterRevision()
        {
        }

        public virtual long Version
        {
            get { return _version; }
        }

        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Revision point used when resolving the owning Extension; OnLoad resets it to this
        /// snapshot's own point, and setting it lets a caller view the Extension as of another
        /// point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// Maps the IRevision id of the live entity onto ExtensionParameterId.
        /// </summary>
        public virtual long OriginalId
        {
            get { return ExtensionParameterId; }
        }

        public virtual System.Guid Cuid
        {
            get { return _cuid; }
        }

        public virtual System.Guid Uuid
        {
            get { return _uuid; }
        }

        /// <summary>
        /// The only stored flag with a setter, so callers can mark a revision as a deleted stub
        /// after loading.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        public virtual bool Stub
        {
            get { return _stub; }
        }

        public virtual long ExtensionParameterRevisionPointId
        {
            get { return _extensionParameterRevisionPointId; }
        }

        public virtual System.Guid Ouid
        {
            get { return _ouid; }
        }

        /// <summary>
        /// IRevision view of ExtensionParameterRevisionPointId.
        /// </summary>
        public virtual long RevisionPointId
        {
            get { return ExtensionParameterRevisionPointId; }
        }

        public virtual string Name
        {
            get { return _name; }
        }

        public virtual bool IsBuiltIn
        {
            get { return _isBuiltIn; }
        }

        public virtual string ValueAsString
        {
            get { return _valueAsString; }
        }

        public virtual System.Nullable<bool> ValueAsBool
        {
            get { return _valueAsBool; }
        }

        public virtual System.Nullable<double> ValueAsDouble
        {
            get { return _valueAsDouble; }
        }

        public virtual ExtensionParameterType Type
        {
            get { return _type; }
        }

        /// <summary>
        /// Runs a fresh inverse-relationship query on every read, looking up the ExtensionRevision
        /// whose ExtensionId matches _extension at ContextRevisionPointId; nothing is kept on this
        /// object.
        /// </summary>
        public virtual ExtensionRevision Extension
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", new System.Nullable<long>(_extension), ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Same lookup as the Extension property but at an explicit point, leaving
        /// ContextRevisionPointId unchanged.
        /// </summary>
        public virtual ExtensionRevision GetExtension(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", new System.Nullable<long>(_extension), contextRevisionPointId);
        }

        /// <summary>
        /// Two revisions are equal when their Ids match, whatever their other values; a null or
        /// differently typed argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExtensionParameterRevision revision = obj as ExtensionParameterRevision;
            // The object cast keeps the overloaded == from calling back into Equals and recursing.
            if ((object)revision == null)
            {
                return false;
            }
            return Id == revision.Id;
        }

        /// <summary>
        /// Two nulls are equal and one null is not; otherwise Equals decides, so revisions with Ids
        /// 5 and 5 compare equal.
        /// </summary>
        public static bool operator ==(ExtensionParameterRevision item1, ExtensionParameterRevision item2)
        {
            if ((object)item1 != null)
            {
                return item1.Equals(item2);
            }
            return (object)item2 == null;
        }

        public static bool operator !=(ExtensionParameterRevision item1, ExtensionParameterRevision item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Hashes a string made of a fixed type-name prefix and the Id, so equal Ids give equal
        /// hashes as Equals requires; Id 42 hashes the prefix followed by 42.
        /// </summary>
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionParameterRevision|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Runs after NHibernate loads the row: binds the loading session for later relationship
        /// queries and points ContextRevisionPointId at this snapshot's own revision point.
        /// </summary>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (_session != s)
            {
                _session = s;
            }
            ContextRevisionPointId = _extensionParameterRevisionPointId;
        }

        /// <summary>
        /// Vetoes the insert when the NHibernate session has no RiaSession attached or its Mode
        /// lacks AllowRevisionInsert; the bitwise AND tests just that flag, so other mode bits
        /// don't matter.
        /// </summary>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionInsert) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Same gate as OnSave, but keyed to the AllowRevisionUpdate flag.
        /// </summary>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        /// <summary>
        /// Same gate again for deletes, keyed to AllowRevisionDelete.
        /// </summary>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        public virtual string SemanticName
        {
            get { return _semanticName; }
        }

        public virtual bool IsDynamic
        {
            get { return _isDynamic; }
        }

        public virtual bool IsRequired
        {
            get { return _isRequired; }
        }

        /// <summary>
        /// Returns the stored owner id without a query; the result is never null, since _extension
        /// is a non-nullable long.
        /// </summary>
        public virtual System.Nullable<long> GetExtensionId()
        {
            return new System.Nullable<long>(_extension);
        }

        /// <summary>
        /// Same lookup as the Extension property at ContextRevisionPointId, but also hands the
        /// lookup an entityRevisionCache.
        /// </summary>
        public virtual ExtensionRevision GetExtension(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ExtensionRevision>(_session, "IElementRevision", "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", new System.Nullable<long>(_extension), ContextRevisionPointId, entityRevisionCache);
        }
    }

    /// <summary>
    /// Extension methods for the <see cref="ExtensionParameter" />-class.
    /// </summary>
    public static class ExtensionParameterRevisionExtension
    {
        /// <summary>
        /// Unwraps the RiaSession and delegates; the entity null check is done by the ISession
        /// overload.
        /// </summary>
        public static ExtensionParameterRevision GetRevisionByRevisionPointId(this ExtensionParameter entity, RiaSession session, long revisionPointId)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nhibernateSession, revisionPointId);
        }

        public static ExtensionParameterRevision GetRevisionByRevisionPointId(this ExtensionParameter entity, ISession session, long revisionPointId)
        {
            // A null entity throws ArgumentException naming the parameter, before any query runs.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Keys on entity.Id in the ExtensionParameterId column at the requested revision
            // point.
            return RevisionQueryService.GetRevisionByRevisionPointId<ExtensionParameterRevision>(session, "ExtensionParameterRevision", "ExtensionParameterId", "ExtensionParameterRevisionPointId", entity.Id, revisionPointId);
        }

        public static ReadOnlyCollection<ExtensionParameterRevision> GetRevisionsByRevisionTime(this ExtensionParameter entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // Checked here because this overload unwraps the session inline instead of delegating.
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }

            // Matches by entity.Uuid within the start and end revision times, not by the numeric
            // Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<ExtensionParameterRevision>(session.GetNHibernateSession(), "ExtensionParameterRevision", "ExtensionParameterRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

        public static ExtensionParameterRevision GetLastRevision(this ExtensionParameter entity, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nhibernateSession);
        }

        public static ExtensionParameterRevision GetLastRevision(this ExtensionParameter entity, ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }

            // No revision point is given, so this asks for the latest revision of entity.Id.
            return RevisionQueryService.GetLastRevision<ExtensionParameterRevision>(session, "ExtensionParameterRevision", "ExtensionParameterId", "ExtensionParameterRevisionPointId", entity.Id);
        }

        public static IEnumerable<ExtensionParameterRevision> GetDeletedEntities(this ExtensionParameter entity, RiaSession session, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Start point 0; session is still a RiaSession, so this lands on the RiaSession
            // overload below, which checks it again.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<ExtensionParameterRevision> GetDeletedEntities(this ExtensionParameter entity, ISession session, System.Guid systemUuid)
        {
            // Delegates to the ISession overload with start point 0.
            return entity.GetDeletedEntities(session, 0L, systemUuid);
        }

        public static IEnumerable<ExtensionParameterRevision> GetDeletedEntities(this ExtensionParameter entity, RiaSession session, long startRevisionPointId, System.Guid systemUuid)
        {
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
        }

        public static IEnumerable<ExtensionParameterRevision> GetDeletedEntities(this ExtensionParameter entity, ISession session, long startRevisionPointId, System.Guid systemUuid)
        {
            // The entity is not passed to the query, so results depend only on the start point and
            // systemUuid, and a null entity is accepted.
            return RevisionQueryService.GetDeletedEntities<ExtensionParameterRevision>(session, "ExtensionParameterRevision", "ExtensionParameterRevisionPointId", startRevisionPointId, systemUuid);
        }
    }
}
