/*
 * Models revisions of the project user and project group profile relationships and of the profile
 * view type composition, plus extension methods that look up the stored revisions of the live
 * entities. Related revisions are found through RevisionQueryService, which receives a session, a
 * revision entity name, key column names, a stored id and a revision point. Each extension method
 * has a RiaSession overload and an NHibernate ISession overload, and the RiaSession overloads
 * convert with GetNHibernateSession and forward to the ISession ones.
 * ProfileViewTypeCompositionRevision implements NHibernate's classic lifecycle. On load it
 * captures the session and pins ContextRevisionPointId to its own revision point. Saves, updates
 * and deletes are vetoed unless the session's RiaSession mode carries the matching permission
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(ProjectUserProfileRshp))]
	public partial class ProjectUserProfileRshpRevision : IDependsRelationshipRevision
	{
		/// <summary>
		/// No code shown here assigns these four fields; their values are only read back through
		/// the getters below.
		/// </summary>
		private long _systemUserProfileRshpRevisionPointId;
		private long _projectUserProfileRshpRevisionPointId;
		private long _systemUserProfileRshpId;
		private long _projectUserProfileRshpId;

		public virtual long SystemUserProfileRshpRevisionPointId { get { return _systemUserProfileRshpRevisionPointId; } }
		public virtual long ProjectUserProfileRshpRevisionPointId { get { return _projectUserProfileRshpRevisionPointId; } }
		public virtual long SystemUserProfileRshpId { get { return _systemUserProfileRshpId; } }
		/// <summary>
		/// The profile at the relationship's server end, resolved from _serverElement as of
		/// ContextRevisionPointId. The property keeps no result, so every read runs the lookup
		/// again.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual EntityComponent.EntityRevisions.ProfileRevision TargetProfile { get { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProfileRevision>(_session, "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _serverElement, ContextRevisionPointId); } }
		/// <summary>
		/// Same lookup as TargetProfile but at the supplied revision point, so the relationship can
		/// be read as of a different point than its context.
		/// </summary>
		public virtual EntityComponent.EntityRevisions.ProfileRevision GetTargetProfile(long contextRevisionPointId) { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProfileRevision>(_session, "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _serverElement, contextRevisionPointId); }
		public virtual long ProjectUserProfileRshpId { get { return _projectUserProfileRshpId; } }
		/// <summary>
		/// The owning project user, resolved from _owner rather than from _clientElement.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual EntityComponent.EntityRevisions.ProjectUserRevision ParentProjectUser { get { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _owner, ContextRevisionPointId); } }
		public virtual EntityComponent.EntityRevisions.ProjectUserRevision GetParentProjectUser(long contextRevisionPointId) { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _owner, contextRevisionPointId); }
		/// <summary>
		/// Same target type and query as ParentProjectUser but keyed by _clientElement, so the
		/// owner and the client end may resolve to different revisions.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual EntityComponent.EntityRevisions.ProjectUserRevision ProjectUser { get { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _clientElement, ContextRevisionPointId); } }
		public virtual EntityComponent.EntityRevisions.ProjectUserRevision GetProjectUser(long contextRevisionPointId) { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _clientElement, contextRevisionPointId); }
	}

	[RevisionedEntityType(typeof(ProjectGroupProfileRshp))]
	public partial class ProjectGroupProfileRshpRevision : IDependsRelationshipRevision
	{
		/// <summary>
		/// Group counterpart of the user relationship fields; only the getters below read them.
		/// </summary>
		private long _systemGroupProfileRshpRevisionPointId;
		private long _projectGroupProfileRshpRevisionPointId;
		private long _systemGroupProfileRshpId;
		private long _projectGroupProfileRshpId;

		public virtual long SystemGroupProfileRshpRevisionPointId { get { return _systemGroupProfileRshpRevisionPointId; } }
		public virtual long ProjectGroupProfileRshpRevisionPointId { get { return _projectGroupProfileRshpRevisionPointId; } }
		public virtual long SystemGroupProfileRshpId { get { return _systemGroupProfileRshpId; } }
		/// <summary>
		/// Profile at the server end of the group relationship, looked up from _serverElement at
		/// ContextRevisionPointId on each read.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
		public virtual EntityComponent.EntityRevisions.ProfileRevision TargetProfile { get { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProfileRevision>(_session, "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _serverElement, ContextRevisionPointId); } }
		public virtual EntityComponent.EntityRevisions.ProfileRevision GetTargetProfile(long contextRevisionPointId) { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProfileRevision>(_session, "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _serverElement, contextRevisionPointId); }
		public virtual long ProjectGroupProfileRshpId { get { return _projectGroupProfileRshpId; } }
		/// <summary>
		/// Owning project group, taken from _owner; ProjectGroup below uses _clientElement instead.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual EntityComponent.EntityRevisions.ProjectGroupRevision ParentProjectGroup { get { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _owner, ContextRevisionPointId); } }
		public virtual EntityComponent.EntityRevisions.ProjectGroupRevision GetParentProjectGroup(long contextRevisionPointId) { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _owner, contextRevisionPointId); }
		/// <summary>
		/// Client end of the group relationship; same query as ParentProjectGroup with a different
		/// stored id.
		/// </summary>
		[Subsets(typeof(IDependsRelationshipRevision), "ClientElement")]
		public virtual EntityComponent.EntityRevisions.ProjectGroupRevision ProjectGroup { get { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _clientElement, ContextRevisionPointId); } }
		public virtual EntityComponent.EntityRevisions.ProjectGroupRevision GetProjectGroup(long contextRevisionPointId) { return RevisionQueryService.GetInverseMappingRelationshipRevision<EntityComponent.EntityRevisions.ProjectGroupRevision>(_session, "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _clientElement, contextRevisionPointId); }
	}

	/// <summary>
	/// Revision lookups for ProjectUserProfileRshp. The ISession overloads do the work and the
	/// RiaSession overloads only convert the session.
	/// </summary>
	public static class ProjectUserProfileRshpRevisionExtension
	{
		/// <summary>
		/// Delegates after converting the session. The entity null check happens in the ISession
		/// overload it calls.
		/// </summary>
		public static ProjectUserProfileRshpRevision GetRevisionByRevisionPointId(this ProjectUserProfileRshp entity, RiaSession session, long revisionPointId)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		public static ProjectUserProfileRshpRevision GetRevisionByRevisionPointId(this ProjectUserProfileRshp entity, ISession session, long revisionPointId)
		{
			// The entity's numeric Id is matched against the ProjectUserProfileRshpId column and
			// revisionPointId against the revision point column.
			if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
			return RevisionQueryService.GetRevisionByRevisionPointId<ProjectUserProfileRshpRevision>(session, "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", entity.Id, revisionPointId);
		}

		public static ReadOnlyCollection<ProjectUserProfileRshpRevision> GetRevisionsByRevisionTime(this ProjectUserProfileRshp entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			// Unlike the other lookups this one keys on entity.Uuid, not entity.Id, and passes no
			// entity-id column name.
			return RevisionQueryService.GetRevisionsByRevisionTime<ProjectUserProfileRshpRevision>(session.GetNHibernateSession(), "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		/// <summary>
		/// Converts the RiaSession and forwards; the null check on entity is done by the ISession
		/// overload.
		/// </summary>
		public static ProjectUserProfileRshpRevision GetLastRevision(this ProjectUserProfileRshp entity, RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}

		public static ProjectUserProfileRshpRevision GetLastRevision(this ProjectUserProfileRshp entity, ISession session)
		{
			if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
			// Latest revision for the entity's Id; which row counts as last is decided by
			// RevisionQueryService.
			return RevisionQueryService.GetLastRevision<ProjectUserProfileRshpRevision>(session, "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Fixes the start revision point at 0, so GetDeletedEntities(s, g) returns the same as
		/// GetDeletedEntities(s, 0, g).
		/// </summary>
		public static IEnumerable<ProjectUserProfileRshpRevision> GetDeletedEntities(this ProjectUserProfileRshp entity, RiaSession session, Guid systemUuid)
		{
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static IEnumerable<ProjectUserProfileRshpRevision> GetDeletedEntities(this ProjectUserProfileRshp entity, ISession session, Guid systemUuid)
		{
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static IEnumerable<ProjectUserProfileRshpRevision> GetDeletedEntities(this ProjectUserProfileRshp entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// The entity is never read here, so the result depends only on the revision type,
		/// startRevisionPointId and systemUuid, not on which entity the call is made on.
		/// </summary>
		public static IEnumerable<ProjectUserProfileRshpRevision> GetDeletedEntities(this ProjectUserProfileRshp entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<ProjectUserProfileRshpRevision>(session, "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpRevisionPointId", startRevisionPointId, systemUuid);
		}
	}

	/// <summary>
	/// Same set of lookups as the user extension class, using the group relationship's revision
	/// entity and column names.
	/// </summary>
	public static class ProjectGroupProfileRshpRevisionExtension
	{
		public static ProjectGroupProfileRshpRevision GetRevisionByRevisionPointId(this ProjectGroupProfileRshp entity, RiaSession session, long revisionPointId)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
		}

		/// <summary>
		/// Matches entity.Id on ProjectGroupProfileRshpId together with the given revision point.
		/// </summary>
		public static ProjectGroupProfileRshpRevision GetRevisionByRevisionPointId(this ProjectGroupProfileRshp entity, ISession session, long revisionPointId)
		{
			if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
			return RevisionQueryService.GetRevisionByRevisionPointId<ProjectGroupProfileRshpRevision>(session, "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", entity.Id, revisionPointId);
		}

		public static ReadOnlyCollection<ProjectGroupProfileRshpRevision> GetRevisionsByRevisionTime(this ProjectGroupProfileRshp entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			// Keys on entity.Uuid over the time window, as in the user variant.
			return RevisionQueryService.GetRevisionsByRevisionTime<ProjectGroupProfileRshpRevision>(session.GetNHibernateSession(), "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}

		public static ProjectGroupProfileRshpRevision GetLastRevision(this ProjectGroupProfileRshp entity, RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();
			return entity.GetLastRevision(nhSession);
		}

		public static ProjectGroupProfileRshpRevision GetLastRevision(this ProjectGroupProfileRshp entity, ISession session)
		{
			if (entity == null) throw new ArgumentException("Entity cannot be null.", "entity");
			return RevisionQueryService.GetLastRevision<ProjectGroupProfileRshpRevision>(session, "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Start point defaults to 0 before forwarding to the four-argument overload.
		/// </summary>
		public static IEnumerable<ProjectGroupProfileRshpRevision> GetDeletedEntities(this ProjectGroupProfileRshp entity, RiaSession session, Guid systemUuid)
		{
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static IEnumerable<ProjectGroupProfileRshpRevision> GetDeletedEntities(this ProjectGroupProfileRshp entity, ISession session, Guid systemUuid)
		{
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static IEnumerable<ProjectGroupProfileRshpRevision> GetDeletedEntities(this ProjectGroupProfileRshp entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
			return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// As in the user variant, the entity itself plays no part in the query.
		/// </summary>
		public static IEnumerable<ProjectGroupProfileRshpRevision> GetDeletedEntities(this ProjectGroupProfileRshp entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<ProjectGroupProfileRshpRevision>(session, "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
	
	
	/// <summary>
	/// Full revision class that stores its own id, versions, kind and identifiers and vetoes writes
	/// through NHibernate lifecycle callbacks.
	/// </summary>
	[RevisionedEntityType(typeof(ProfileViewTypeComposition))]
	public class ProfileViewTypeCompositionRevision : NHibernate.Classic.ILifecycle, IRevision
	{
		private long _id;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private long _profileViewTypeCompositionId;
		private Guid _uuid;
		private Guid _cuid;
		private bool _deletedRevisionStub;
		private Guid _ouid;
		private bool _stub;
		private long _profileViewTypeCompositionRevisionPointId;
		private Guid _compositionUuid;

		/// <summary>
		/// Stored id of the related profile component. ProfileComponent and GetProfileComponent
		/// resolve it into a revision.
		/// </summary>
		protected long _profileComponent;
		/// <summary>
		/// Set in OnLoad. Before load it is whatever was assigned, so the navigation properties
		/// depend on OnLoad having run.
		/// </summary>
		protected ISession _session;

		public virtual long Id { get { return _id; } }
		public ProfileViewTypeCompositionRevision() { }
		public virtual long Version { get { return _version; } }
		public virtual long EntityVersion { get { return _entityVersion; } }
		public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }
		public virtual long ProfileViewTypeCompositionId { get { return _profileViewTypeCompositionId; } }
		/// <summary>
		/// Set by OnLoad to this revision's own point. Callers may change it to read
		/// ProfileComponent as of another point.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }
		/// <summary>
		/// Alias used by IRevision consumers; equals ProfileViewTypeCompositionId.
		/// </summary>
		public virtual long OriginalId { get { return ProfileViewTypeCompositionId; } }
		public virtual bool DeletedRevisionStub { get { return _deletedRevisionStub; } set { _deletedRevisionStub = value; } }
		public virtual Guid Cuid { get { return _cuid; } }
		public virtual Guid Uuid { get { return _uuid; } }
		public virtual long ProfileViewTypeCompositionRevisionPointId { get { return _profileViewTypeCompositionRevisionPointId; } }
		public virtual bool Stub { get { return _stub; } }
		public virtual Guid Ouid { get { return _ouid; } }
		public virtual Guid CompositionUuid { get { return _compositionUuid; } }
		/// <summary>
		/// Alias of ProfileViewTypeCompositionRevisionPointId, the value OnLoad copies into
		/// ContextRevisionPointId.
		/// </summary>
		public virtual long RevisionPointId { get { return ProfileViewTypeCompositionRevisionPointId; } }
		/// <summary>
		/// Resolves _profileComponent at ContextRevisionPointId using the inverse-relationship
		/// query, which takes the ProfileComponentRevision name twice.
		/// </summary>
		public virtual ProfileComponentRevision ProfileComponent { get { return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(_session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, ContextRevisionPointId); } }

		/// <summary>
		/// Equality looks only at Id. Version, kind and the Guids play no part, so any two
		/// instances whose Id is still 0 compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A null or a non-matching type makes the cast yield null, and Equals then returns
			// false.
			var data = obj as ProfileViewTypeCompositionRevision;
			if ((object)data == null) return false;
			return Id == data.Id;
		}

		/// <summary>
		/// The casts to object make the null checks use reference comparison instead of calling
		/// this operator again, which would recurse.
		/// </summary>
		public static bool operator ==(ProfileViewTypeCompositionRevision item1, ProfileViewTypeCompositionRevision item2)
		{
			if ((object)item1 != null) return item1.Equals(item2);
			return ((object)item2 == null);
		}

		public static bool operator !=(ProfileViewTypeCompositionRevision item1, ProfileViewTypeCompositionRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Hashes a fixed type-name prefix joined with Id, so equal Ids give equal hashes as Equals
		/// requires. For example, Id 42 hashes the prefix followed by "|42".
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProfileViewTypeCompositionRevision|" + Id.ToString()).GetHashCode();
		}
		#region ILifecycle Members

		/// <summary>
		/// NHibernate calls this after materializing the row; the session captured here is the one
		/// every later navigation query uses.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id) 
		{ 
			if (_session != s)
			{
				_session = s;
			}
			// Pins navigation to the point this revision belongs to, so ProfileComponent defaults
			// to the matching point in time.
			ContextRevisionPointId = _profileViewTypeCompositionRevisionPointId;
		}

		/// <summary>
		/// An insert is allowed only when a RiaSession is attached to the ISession and its Mode has
		/// the AllowRevisionAdd bit; a missing RiaSession vetoes.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s) 
		{
			RiaSession riaSession;

			// Mode is tested as a bit flag. For example, a Mode holding only AllowRevisionUpdate
			// makes OnSave veto while OnUpdate allows.
			return s.TryGetRiaSession(out riaSession) &&
			       (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0
				? NHibernate.Classic.LifecycleVeto.NoVeto
				: NHibernate.Classic.LifecycleVeto.Veto;
		}

		/// <summary>
		/// Same rule as OnSave, checked against the AllowRevisionUpdate bit.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
		{ 
			RiaSession riaSession;

			return s.TryGetRiaSession(out riaSession) &&
			       (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0
				? NHibernate.Classic.LifecycleVeto.NoVeto
				: NHibernate.Classic.LifecycleVeto.Veto;
		}

		/// <summary>
		/// Same rule again for deletes, checked against AllowRevisionDelete.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s) 
		{
			RiaSession riaSession;

			return s.TryGetRiaSession(out riaSession) &&
			       (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0
				? NHibernate.Classic.LifecycleVeto.NoVeto
				: NHibernate.Classic.LifecycleVeto.Veto;
		}

		#endregion
		/// <summary>
		/// Explicit-point version of ProfileComponent; ContextRevisionPointId is left unchanged.
		/// </summary>
		public virtual ProfileComponentRevision GetProfileComponent(long contextRevisionPointId) { return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(_session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, contextRevisionPointId); }
		/// <summary>
		/// Wraps the long field in a nullable, so this method never returns null.
		/// </summary>
		public virtual long? GetProfileComponentId() { return _profileComponent; }
		/// <summary>
		/// Uses ContextRevisionPointId and passes the cache to the service, which may answer from
		/// it instead of querying.
		/// </summary>
		public virtual ProfileComponentRevision GetProfileComponent(IEntityRevisionCache entityRevisionCache) { return RevisionQueryService.GetInverseRelationshipRevision<ProfileComponentRevision>(_session, "ProfileComponentRevision", "ProfileComponentRevision", "ProfileComponentId", "ProfileComponentRevisionPointId", _profileComponent, ContextRevisionPointId, entityRevisionCache); }
	}
}
