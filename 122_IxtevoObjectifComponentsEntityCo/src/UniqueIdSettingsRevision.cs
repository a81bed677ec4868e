/*
 * Holds one stored revision of a UniqueIdSettings as a read-only snapshot. Its own values are the
 * identifier pattern, seed and increment; its links are a stereotype plus optional organization
 * and project parents, stored as keys. NHibernate calls OnLoad, which captures the session and
 * sets ContextRevisionPointId to this revision's point. The relationship properties then use both
 * to fetch related revisions from RevisionQueryService as of that point. Overloads let a caller
 * choose a different point or supply an IEntityRevisionCache. Identity for Equals and GetHashCode
 * is the Id alone.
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
    [RevisionedEntityType(typeof(UniqueIdSettings))]
    public class UniqueIdSettingsRevision : ILifecycle, IRevision {
        private long _id;
        private long _uniqueIdSettingsId;
        private long _version;
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private Guid _uuid;
        private bool _deletedRevisionStub;
        private Guid _cuid;
        private bool _stub;
        private Guid _ouid;
        private long _uniqueIdSettingsRevisionPointId;
        /// <summary>
        /// Snapshot values as recorded in this revision. Only getters expose them, so callers
        /// cannot change a loaded revision through this class.
        /// </summary>
        private string _identifierPattern;
        private long _identitySeed;
        private long _identityIncrement;
        /// <summary>
        /// The stereotype key is non-nullable, while both parent keys are long?, so either parent
        /// link may be absent in a revision.
        /// </summary>
        protected long _stereoType;
        protected long? _parentAsOrganization;
        /// <summary>
        /// Assigned only in OnLoad; every relationship lookup uses it, so a newly constructed
        /// instance has no session to query with.
        /// </summary>
        protected ISession _session;
        protected long? _parentAsProject;
        public virtual long Id {
            get {
                return _id;
            }
        }
        public virtual long UniqueIdSettingsId {
            get {
                return _uniqueIdSettingsId;
            }
        }
        public virtual long Version {
            get {
                return _version;
            }
        }
        /// <summary>
        /// Parameterless constructor, as NHibernate needs to create instances when loading. Virtual
        /// members likewise allow proxies.
        /// </summary>
        public UniqueIdSettingsRevision() {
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
        /// OnLoad sets this to the revision's own point; changing it shifts what StereoType,
        /// ParentAsOrganization and ParentAsProject return.
        /// </summary>
        public virtual long ContextRevisionPointId {
            get;
            set;
        }
        /// <summary>
        /// Satisfies IRevision by returning the key of the UniqueIdSettings this revision belongs
        /// to.
        /// </summary>
        public virtual long OriginalId {
            get {
                return UniqueIdSettingsId;
            }
        }
        public virtual Guid Cuid {
            get {
                return _cuid;
            }
        }
        /// <summary>
        /// The one field-backed property with a setter, so a caller can flag this instance as a
        /// stub for a deleted revision.
        /// </summary>
        public virtual bool DeletedRevisionStub {
            get {
                return _deletedRevisionStub;
            }
            set {
                _deletedRevisionStub = value;
            }
        }
        public virtual Guid Uuid {
            get {
                return _uuid;
            }
        }
        public virtual long UniqueIdSettingsRevisionPointId {
            get {
                return _uniqueIdSettingsRevisionPointId;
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
        /// <summary>
        /// IRevision view of the type-specific revision point.
        /// </summary>
        public virtual long RevisionPointId {
            get {
                return UniqueIdSettingsRevisionPointId;
            }
        }
        public virtual string IdentifierPattern {
            get {
                return _identifierPattern;
            }
        }
        public virtual long IdentitySeed {
            get {
                return _identitySeed;
            }
        }
        public virtual long IdentityIncrement {
            get {
                return _identityIncrement;
            }
        }
        /// <summary>
        /// Runs a fresh service query on every read, at ContextRevisionPointId.
        /// </summary>
        public virtual IStereoTypeRevision StereoType {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId);
            }
        }
        public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
        }
        /// <summary>
        /// Passes the nullable organization key straight to the service, so a missing parent is
        /// sent as null. The lookup is made at ContextRevisionPointId.
        /// </summary>
        public virtual OrganizationRevision ParentAsOrganization {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _parentAsOrganization, ContextRevisionPointId);
            }
        }
        /// <summary>
        /// Resolves the organization parent at the given point without changing
        /// ContextRevisionPointId.
        /// </summary>
        public virtual OrganizationRevision GetParentAsOrganization(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _parentAsOrganization, contextRevisionPointId);
        }
        public override bool Equals(object obj) {
            // The `as` cast admits subclasses such as proxies, and the comparison then uses only
            // Id.
            UniqueIdSettingsRevision other = obj as UniqueIdSettingsRevision;
            if ((object)other == null) {
                return false;
            }
            return this.Id == other.Id;
        }
        public static bool operator ==(UniqueIdSettingsRevision item1, UniqueIdSettingsRevision item2) {
            // Handles nulls on either side before deferring to Equals, so null == null is true.
            if ((object)item1 != null) {
                return item1.Equals(item2);
            }
            return (object)item2 == null;
        }
        public static bool operator !=(UniqueIdSettingsRevision item1, UniqueIdSettingsRevision item2) {
            return !(item1 == item2);
        }
        public override int GetHashCode() {
            // Builds the hash from the type name and Id, so equal Ids give equal hashes; for
            // example, Id 7 hashes the text ending in "UniqueIdSettingsRevision|7".
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UniqueIdSettingsRevision|" + Id).GetHashCode();
        }
        void ILifecycle.OnLoad(ISession s, object id) {
            if (_session != s) {
                _session = s;
            }
            // Sets the default navigation point to the revision's own point, so the related
            // revisions match this snapshot.
            this.ContextRevisionPointId = _uniqueIdSettingsRevisionPointId;
        }
        LifecycleVeto ILifecycle.OnSave(ISession s) {
            RiaSession session;
            // Returns NoVeto when there is no RiaSession or its Mode lacks AllowRevisionAdd, and
            // Veto when the flag is present. OnUpdate and OnDelete test AllowRevisionUpdate and
            // AllowRevisionDelete in the same way.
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
        /// Resolves the project parent at ContextRevisionPointId from the nullable project key.
        /// </summary>
        public virtual ProjectRevision ParentAsProject {
            get {
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _parentAsProject, ContextRevisionPointId);
            }
        }
        public virtual ProjectRevision GetParentAsProject(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _parentAsProject, contextRevisionPointId);
        }
        /// <summary>
        /// Returns the raw stereotype key, which always has a value because the field is
        /// non-nullable.
        /// </summary>
        public virtual long? GetStereoTypeId() {
            return _stereoType;
        }
        /// <summary>
        /// These two return the stored parent keys without a query, and either may be null.
        /// </summary>
        public virtual long? GetParentAsOrganizationId() {
            return _parentAsOrganization;
        }
        public virtual long? GetParentAsProjectId() {
            return _parentAsProject;
        }
        /// <summary>
        /// The cache overloads keep ContextRevisionPointId as the point and only add the
        /// IEntityRevisionCache to the service call.
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId, entityRevisionCache);
        }
        public virtual OrganizationRevision GetParentAsOrganization(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _parentAsOrganization, ContextRevisionPointId, entityRevisionCache);
        }
        public virtual ProjectRevision GetParentAsProject(IEntityRevisionCache entityRevisionCache) {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _parentAsProject, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
