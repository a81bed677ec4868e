/*
 * Represents one stored revision of a StereoTypeBehaviour as a read-only snapshot that NHibernate
 * loads through the ILifecycle hooks. OnLoad captures the loading session and sets
 * ContextRevisionPointId to this revision's own point. Because of this, the StereoType and
 * StateMachine properties resolve related revisions as they stood at that point unless a caller
 * passes another point or a cache. Related entities are held only as numeric keys and resolved on
 * demand through RevisionQueryService. Equality and hashing depend only on Id.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
    [RevisionedEntityType(typeof(StereoTypeBehaviour))]
    public class StereoTypeBehaviourRevision : ILifecycle, IRevision {
        private long _id;
        private long _stereoTypeBehaviourId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _cuid;
        private bool _deletedRevisionStub;
        private Guid _uuid;
        private long _stereoTypeBehaviourRevisionPointId;
        private Guid _ouid;
        private bool _stub;
        /// <summary>
        /// Raw keys of the related stereotype and state machine, resolved lazily by the
        /// relationship members below.
        /// </summary>
        protected long _stereoType;
        protected long _stateMachine;
        /// <summary>
        /// Remains null until OnLoad runs, so the relationship lookups only have a session on
        /// instances loaded through NHibernate.
        /// </summary>
        protected ISession _session;
        public virtual long Id {
            get {
                return _id;
            }
        }
        public virtual long StereoTypeBehaviourId {
            get {
                return _stereoTypeBehaviourId;
            }
        }
        public virtual long Version {
            get {
                return _version;
            }
        }
        public StereoTypeBehaviourRevision() {
        }
        public virtual long EntityVersion {
            get {
                return _entityVersion;
            }
        }
        public virtual EntityRevisionKind RevisionKind {
            get {
                return _revisionKind;
            }
        }
        /// <summary>
        /// Set by OnLoad to this revision's own point. A caller can reassign it to view the related
        /// revisions as of another point through the parameterless properties.
        /// </summary>
        public virtual long ContextRevisionPointId {
            get;
            set;
        }
        /// <summary>
        /// Maps the IRevision contract onto the type-specific key of the entity this revision
        /// belongs to.
        /// </summary>
        public virtual long OriginalId {
            get {
                return StereoTypeBehaviourId;
            }
        }
        public virtual Guid Cuid {
            get {
                return _cuid;
            }
        }
        public virtual Guid Uuid {
            get {
                return _uuid;
            }
        }
        public virtual bool DeletedRevisionStub {
            get {
                return _deletedRevisionStub;
            }
            set {
                _deletedRevisionStub = value;
            }
        }
        public virtual bool Stub {
            get {
                return _stub;
            }
        }
        public virtual Guid Ouid {
            get {
                return _ouid;
            }
        }
        public virtual long StereoTypeBehaviourRevisionPointId {
            get {
                return _stereoTypeBehaviourRevisionPointId;
            }
        }
        /// <summary>
        /// Exposes the type-specific revision point through the IRevision contract.
        /// </summary>
        public virtual long RevisionPointId {
            get {
                return StereoTypeBehaviourRevisionPointId;
            }
        }
        /// <summary>
        /// Resolves the related stereotype revision at ContextRevisionPointId using the captured
        /// session, querying each time the property is read.
        /// </summary>
        public virtual IStereoTypeRevision StereoType {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Same lookup, but at an explicit point that leaves ContextRevisionPointId untouched.
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
        }
        public virtual IStateMachineRevision StateMachine {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachine, ContextRevisionPointId);
            }
        }
        public virtual IStateMachineRevision GetStateMachine(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachine, contextRevisionPointId);
        }
        public override bool Equals(object obj) {
            // Using `as` means a subclass instance, such as an NHibernate proxy, with the same Id
            // also counts as equal. Two instances whose Id is still 0 compare equal as well.
            StereoTypeBehaviourRevision other = obj as StereoTypeBehaviourRevision;
            if ((object)other == null) {
                return false;
            }
            return this.Id == other.Id;
        }
        public static bool operator ==(StereoTypeBehaviourRevision item1, StereoTypeBehaviourRevision item2) {
            // Null-safe: two nulls are equal, and a null and a non-null are not. Otherwise the
            // comparison defers to Equals.
            if ((object)item1 != null) {
                return item1.Equals(item2);
            }
            return (object)item2 == null;
        }
        public static bool operator !=(StereoTypeBehaviourRevision item1, StereoTypeBehaviourRevision item2) {
            return !(item1 == item2);
        }
        public override int GetHashCode() {
            // Hashes the type name plus Id to stay consistent with Equals; for example, Id 42
            // hashes the string ending in "StereoTypeBehaviourRevision|42".
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereoTypeBehaviourRevision|" + Id).GetHashCode();
        }
        void ILifecycle.OnLoad(ISession s, object id) {
            if (_session != s) {
                _session = s;
            }
            // Anchors relationship navigation to the point at which this revision was recorded.
            this.ContextRevisionPointId = _stereoTypeBehaviourRevisionPointId;
        }
        LifecycleVeto ILifecycle.OnSave(ISession s) {
            RiaSession session;
            // Returns NoVeto when the NHibernate session has no attached RiaSession or its Mode
            // lacks AllowRevisionAdd, and Veto when the flag is set. The update and delete hooks
            // follow the same pattern with their own flags.
            if (!s.TryGetRiaSession(out session) || !session.Mode.HasFlag(RiaSessionMode.AllowRevisionAdd)) {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }
        LifecycleVeto ILifecycle.OnUpdate(ISession s) {
            RiaSession session;
            if (!s.TryGetRiaSession(out session) || !session.Mode.HasFlag(RiaSessionMode.AllowRevisionUpdate)) {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }
        LifecycleVeto ILifecycle.OnDelete(ISession s) {
            RiaSession session;
            if (!s.TryGetRiaSession(out session) || !session.Mode.HasFlag(RiaSessionMode.AllowRevisionDelete)) {
                return LifecycleVeto.NoVeto;
            }
            return LifecycleVeto.Veto;
        }
        /// <summary>
        /// The field is non-nullable, so the returned long? always has a value.
        /// </summary>
        public virtual long? GetStereoTypeId() {
            return _stereoType;
        }
        public virtual long? GetStateMachineId() {
            return _stateMachine;
        }
        /// <summary>
        /// Resolves at ContextRevisionPointId and passes the cache to the service along with the
        /// lookup.
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId, entityRevisionCache);
        }
        public virtual IStateMachineRevision GetStateMachine(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStateMachineRevision>(_session, "IElementRevision", "IStateMachineRevision", "IStateMachineId", "IStateMachineRevisionPointId", _stateMachine, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
