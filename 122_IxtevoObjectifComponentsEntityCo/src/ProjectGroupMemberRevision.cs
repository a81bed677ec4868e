/*
 * Represents one stored revision of a project group membership as mostly read-only data: ids,
 * versions, role weight and flag, GUIDs and the revision point it belongs to. Related group and
 * user revisions are not held as objects. The class keeps only their raw ids and the NHibernate
 * session, and each navigation property or method asks RevisionQueryService for the related
 * revision at a revision point. The NHibernate lifecycle hooks capture the session on load. They
 * veto saves, updates and deletes unless the session's RiaSession mode allows them.
 */
using System;
using NHibernate.Proxy;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Linq;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RiaFramework.RiaEntityAttributes.RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember))]
	public partial class ProjectGroupMemberRevision : ILifecycle, IRevision
	{
		/// <summary>
		/// No constructor or setter here writes these fields; apart from DeletedRevisionStub and
		/// ContextRevisionPointId, every property is read-only.
		/// </summary>
		private Int64 _id = 0;
		private Int64 _projectGroupMemberId = 0;
		private Int64 _version = 0;
		private Boolean _isDefaultRoleMembership = default(Boolean);
		private Int64 _entityVersion = 0;
		private Int64 _roleWeight = default(Int64);
		private RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
		private Guid _cuid;
		private Boolean _deletedRevisionStub = false;
		private Guid _uuid;
		private Int64 _projectGroupMemberRevisionPointId = 0;
		private Guid _ouid;
		private Boolean _stub = false;
		/// <summary>
		/// Raw ids of related revisions, passed to the lookups as they stand, null included.
		/// </summary>
		protected Nullable<Int64> _memberProjectGroup = null;
		protected Nullable<Int64> _memberProjectUser = null;
		protected Int64 _projectGroup = 0;
		/// <summary>
		/// Assigned only in OnLoad, and every relationship lookup uses it, so an instance created
		/// with new and never loaded has null here.
		/// </summary>
		protected ISession _session;
		public virtual Int64 Id
		{
			get { return _id; }
		}

		public virtual Int64 ProjectGroupMemberId
		{
			get { return _projectGroupMemberId; }
		}

		public ProjectGroupMemberRevision() :
			base()
		{
		}

		public virtual Int64 Version
		{
			get { return _version; }
		}

		public virtual Int64 EntityVersion
		{
			get { return _entityVersion; }
		}

		public virtual Boolean IsDefaultRoleMembership
		{
			get { return _isDefaultRoleMembership; }
		}

		public virtual Int64 RoleWeight
		{
			get { return _roleWeight; }
		}

		public virtual RiaFramework.RiaEntityAttributes.EntityRevisionKind RevisionKind
		{
			get { return _revisionKind; }
		}

		/// <summary>
		/// Point used by the parameterless navigation properties; OnLoad sets it to this revision's
		/// own point, and callers may change it to resolve relatives as of another point.
		/// </summary>
		public virtual Int64 ContextRevisionPointId
		{
			get;
			set;
		}

		public virtual Int64 OriginalId
		{
			get { return ProjectGroupMemberId; }
		}

		/// <summary>
		/// Client unique identifier (CUID).
		/// CUID is inherited from the entity and makes it possible to track an entity across revision points.
		/// </summary>
		public virtual Guid Cuid
		{
			get { return _cuid; }
		}

		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}

		/// <summary>
		/// Universal unique id (UUID).
		/// </summary>
		public virtual Guid Uuid
		{
			get { return _uuid; }
		}

		/// <summary>
		/// Original unique identifier (OUID).
		/// </summary>
		public virtual Guid Ouid
		{
			get { return _ouid; }
		}

		public virtual Int64 ProjectGroupMemberRevisionPointId
		{
			get { return _projectGroupMemberRevisionPointId; }
		}

		/// <summary>
		/// if true revision is only a stub containing no data except key values that references the real revision
		/// </summary>
		public virtual Boolean Stub
		{
			get { return _stub; }
		}

		/// <summary>
		/// Nothing is stored here; each read calls the lookup again with the current
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ProjectGroupRevision MemberProjectGroup
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>
				(
					_session,
					"IElementRevision",
					"ProjectGroupRevision",
					"ProjectGroupId",
					"ProjectGroupRevisionPointId",
					_memberProjectGroup,
					ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as MemberProjectGroup but at an explicit point, leaving
		/// ContextRevisionPointId unchanged.
		/// </summary>
		public virtual ProjectGroupRevision GetMemberProjectGroup(Int64 contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>
			(
				_session,
				"IElementRevision",
				"ProjectGroupRevision",
				"ProjectGroupId",
				"ProjectGroupRevisionPointId",
				_memberProjectGroup,
				contextRevisionPointId);
		}

		public virtual Int64 RevisionPointId
		{
			get { return ProjectGroupMemberRevisionPointId; }
		}

		public virtual ProjectUserRevision MemberProjectUser
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>
				(
					_session,
					"IElementRevision",
					"ProjectUserRevision",
					"ProjectUserId",
					"ProjectUserRevisionPointId",
					_memberProjectUser,
					ContextRevisionPointId);
			}
		}

		public virtual ProjectUserRevision GetMemberProjectUser(Int64 contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>
			(
				_session,
				"IElementRevision",
				"ProjectUserRevision",
				"ProjectUserId",
				"ProjectUserRevisionPointId",
				_memberProjectUser,
				contextRevisionPointId);
		}

		public virtual ProjectGroupRevision ProjectGroup
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>
				(
					_session,
					"IElementRevision",
					"ProjectGroupRevision",
					"ProjectGroupId",
					"ProjectGroupRevisionPointId",
					_projectGroup,
					ContextRevisionPointId);
			}
		}

		public virtual ProjectGroupRevision GetProjectGroup(Int64 contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>
			(
				_session,
				"IElementRevision",
				"ProjectGroupRevision",
				"ProjectGroupId",
				"ProjectGroupRevisionPointId",
				_projectGroup,
				contextRevisionPointId);
		}

		/// <summary>
		/// Identity is Id alone: instances with the same Id are equal even if other fields differ,
		/// and two instances still at Id 0 compare equal.
		/// </summary>
		public override Boolean Equals(object obj)
		{
			ProjectGroupMemberRevision other = obj as ProjectGroupMemberRevision;
			if (other == null)
			{
				return false;
			}

			return this.Id == other.Id;
		}

		public static Boolean operator==(ProjectGroupMemberRevision item1, ProjectGroupMemberRevision item2)
		{
			// Comparing against object uses reference equality rather than recursing into this
			// operator; two nulls are equal, one null is not.
			if (item1 != ((object)null))
			{
				return item1.Equals(item2);
			}
			else
			{
				return item2 == ((object)null);
			}
		}

		public static Boolean operator!=(ProjectGroupMemberRevision item1, ProjectGroupMemberRevision item2)
		{
			return !(item1 == item2);
		}

		public override Int32 GetHashCode()
		{
			// Hashes the type name plus Id, so it depends only on Id and stays consistent with
			// Equals; Id 5 hashes the string ending in "|5".
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision|" + Id.ToString()).GetHashCode();
		}

		void ILifecycle.OnLoad(ISession s, object id)
		{
			if (_session != s)
			{
				_session = s;
			}

			// Runs after each load and resets the context point, so a revision at point 12
			// resolves its relatives at 12 until a caller changes it.
			this.ContextRevisionPointId = _projectGroupMemberRevisionPointId;
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession riaSession;
			// A session without a RiaSession, or whose mode lacks the AllowRevisionAdd bit,
			// returns Veto, which stops NHibernate from saving this object.
			if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != RiaSessionMode.AllowRevisionAdd)
			{
				return LifecycleVeto.Veto;
			}
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession riaSession;
			// Same rule for updates, keyed on AllowRevisionUpdate.
			if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != RiaSessionMode.AllowRevisionUpdate)
			{
				return LifecycleVeto.Veto;
			}
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession riaSession;
			// Same rule for deletes, keyed on AllowRevisionDelete.
			if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != RiaSessionMode.AllowRevisionDelete)
			{
				return LifecycleVeto.Veto;
			}
			return LifecycleVeto.NoVeto;
		}
	}
}
