#region Using Directives

using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

#endregion // Using Directives


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{

	#region References

		using System;
		using System.Collections.ObjectModel;
		using Ixtevo.RiaFramework.RiaEntityAttributes;
		using Ixtevo.RiaFramework.RiaServices;
		using Ixtevo.RiaFramework.RiaServicesNHibernate;
		using NHibernate.Classic;
		using NHibernate.Criterion;
		using Ixtevo.Objectif.Components.EntityComponent.Entities;
		using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
		using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

			using Ixtevo.RiaFramework.RiaAccessScopes;

	#endregion // References

	/// <summary>
	/// Read-only revision snapshot of a ProjectGroupFunctionalScopeAssignment. Equality, hashing
	/// and the write veto follow the same pattern as the other revision types.
	/// </summary>
	[RevisionedEntityType(typeof(ProjectGroupFunctionalScopeAssignment))]
	public class ProjectGroupFunctionalScopeAssignmentRevision : ILifecycle, IRevision
	{
			#region  ProjectGroupFunctionalScopeAssignmentRevision() 

		public ProjectGroupFunctionalScopeAssignmentRevision()
		{
		}

		#endregion //  ProjectGroupFunctionalScopeAssignmentRevision()

		#region Id

		private long _id;

		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		#endregion Id

		#region ProjectGroupFunctionalScopeAssignmentId

		private long _projectGroupFunctionalScopeAssignmentId;

		public virtual long ProjectGroupFunctionalScopeAssignmentId
		{
			get
			{
				return _projectGroupFunctionalScopeAssignmentId;
			}
		}

		#endregion ProjectGroupFunctionalScopeAssignmentId

		#region Version

		private long _version;

		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		#endregion Version

		#region EntityVersion

		private long _entityVersion;

		public virtual long EntityVersion
		{
			get
			{
				return _entityVersion;
			}
		}

		#endregion EntityVersion

		#region RevisionKind

		private EntityRevisionKind _revisionKind;

		public virtual EntityRevisionKind RevisionKind
		{
			get
			{
				return _revisionKind;
			}
		}

		#endregion RevisionKind

		#region ContextRevisionPointId :

		public virtual long ContextRevisionPointId { get; set; }

		#endregion ContextRevisionPointId :

		#region OriginalId :

		/// <summary>
		/// OriginalId is the assignment's own id, which the revision row Id does not match.
		/// </summary>
		public virtual long OriginalId => ProjectGroupFunctionalScopeAssignmentId;

		#endregion OriginalId :

		#region Uuid

		private Guid _uuid;

		public virtual Guid Uuid
		{
			get
			{
				return _uuid;
			}
		}

		#endregion Uuid

		#region DeletedRevisionStub

		private bool _deletedRevisionStub;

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

		#endregion DeletedRevisionStub

		#region Cuid

		private Guid _cuid;

		public virtual Guid Cuid
		{
			get
			{
				return _cuid;
			}
		}

		#endregion Cuid

		#region Stub

		private bool _stub;

		public virtual bool Stub
		{
			get
			{
				return _stub;
			}
		}

		#endregion Stub

		#region ProjectGroupFunctionalScopeAssignmentRevisionPointId

		private long _projectGroupFunctionalScopeAssignmentRevisionPointId;

		public virtual long ProjectGroupFunctionalScopeAssignmentRevisionPointId
		{
			get
			{
				return _projectGroupFunctionalScopeAssignmentRevisionPointId;
			}
		}

		#endregion ProjectGroupFunctionalScopeAssignmentRevisionPointId

		#region Ouid

		private Guid _ouid;

		public virtual Guid Ouid
		{
			get
			{
				return _ouid;
			}
		}

		#endregion Ouid

		#region RevisionPointId :

		public virtual long RevisionPointId => ProjectGroupFunctionalScopeAssignmentRevisionPointId;

		#endregion RevisionPointId :

		#region operators and methods

		public override bool Equals(object obj)
		{
			var other = obj as ProjectGroupFunctionalScopeAssignmentRevision;
			if (other == null)
			{
				return false;
			}
			// Revision row Id alone decides equality.
			return this.Id == other.Id;
		}

		public static bool operator == (ProjectGroupFunctionalScopeAssignmentRevision item1,
				ProjectGroupFunctionalScopeAssignmentRevision item2)
		{
			// The cast to object avoids recursing into this operator when checking for null.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			return (object)item2 == null;
		}

		public static bool operator != (ProjectGroupFunctionalScopeAssignmentRevision item1,
				ProjectGroupFunctionalScopeAssignmentRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The type name is included so Ids from different revision types do not hash to the
			// same string, while still staying consistent with Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupFunctionalScopeAssignmentRevision" + "|" + this.Id.ToString()).GetHashCode();
		}

		private NHibernate.ISession _session;
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (_session != s)
            {
				_session = s;
            }
			// Relationship resolution is anchored to this revision's point and reset on every
			// load.
			ContextRevisionPointId = _projectGroupFunctionalScopeAssignmentRevisionPointId;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // A session without a RiaSession is vetoed. A RiaSession must carry the
            // AllowRevisionAdd flag, otherwise save is vetoed.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Update follows the same rule as save.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Delete follows the same rule as save.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        #endregion operators and methods

	}

		/// <summary>
		///  Contains revision functions for the entity ProjectGroupFunctionalScopeAssignmentRevision
		/// </summary>
	public static class ProjectGroupFunctionalScopeAssignmentRevisionExtension
    {

		#region GetRevisionByRevisionPointId(RiaSession session, long revisionPointId)

		/// <summary>
		/// Gets revision of the entity <see cref="ProjectGroupFunctionalScopeAssignment"/>
		/// that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="entity">The entity which revision is to be returned.</param>
		/// <param name="session">The RiaSession.</param>
		/// <param name="revisionPointId">A revision point identifier.</param>
		/// <returns>The revision that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
        public static ProjectGroupFunctionalScopeAssignmentRevision GetRevisionByRevisionPointId(this ProjectGroupFunctionalScopeAssignment entity,
            RiaSession session, long revisionPointId)
        {
            // Delegates to the ISession overload, which performs the entity null check; the
            // session itself is not checked.
            var nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

		#endregion GetRevisionByRevisionPointId

		#region GetRevisionByRevisionPointId(ISession session, long revisionPointId)

		/// <summary>
		/// Gets revision of the entity <see cref="ProjectGroupFunctionalScopeAssignment"/>
		/// that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="entity">The entity which revision is to be returned.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="revisionPointId">A revision point identifier.</param>
		/// <returns>The revision that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
        public static ProjectGroupFunctionalScopeAssignmentRevision GetRevisionByRevisionPointId(this ProjectGroupFunctionalScopeAssignment entity,
            NHibernate.ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Selects the revision by the assignment's Id at the given revisionPointId.
            var revision = RevisionQueryService.GetRevisionByRevisionPointId<ProjectGroupFunctionalScopeAssignmentRevision>(
                session, "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId",
                "ProjectGroupFunctionalScopeAssignmentRevisionPointId", entity.Id, revisionPointId);
            return revision;
        }

		#endregion GetRevisionByRevisionPointId

		#region GetRevisionsByRevisionTime(RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)

		/// <summary>
		/// Gets revisions of the entity <see cref="ProjectGroupFunctionalScopeAssignment"/>
		/// that represent the states of the entity of a domain model between <paramref name="startRevisionTime"/>
		/// and <paramref name="endRevisionTime"/>.
		/// </summary>
		/// <param name="entity">The entity which revision is to be returned.</param>
		/// <param name="session">The RiaSession.</param>
		/// <param name="startRevisionTime">The start time of the period.</param>
		/// <param name="endRevisionTime">The end time of the period.</param>
		/// <returns>The revisions that represents the states of the entity of a domain model between
		/// <paramref name="startRevisionTime"/> and <paramref name="endRevisionTime"/> ordered by time descending.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null or <paramref name="session"/> is null.</exception>
        public static ReadOnlyCollection<ProjectGroupFunctionalScopeAssignmentRevision> GetRevisionsByRevisionTime(this ProjectGroupFunctionalScopeAssignment entity,
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            var nHibernateSession = session.GetNHibernateSession();
            // Unlike the Id-based lookups, this one identifies the assignment by Uuid.
            return RevisionQueryService.GetRevisionsByRevisionTime<ProjectGroupFunctionalScopeAssignmentRevision>(
                nHibernateSession, "ProjectGroupFunctionalScopeAssignmentRevision",
                "ProjectGroupFunctionalScopeAssignmentRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

		#endregion GetRevisionsByRevisionTime

		#region GetLastRevision(RiaSession session)

		/// <summary>
		/// Gets the last revision of the entity <see cref="ProjectGroupFunctionalScopeAssignment"/>.
		/// </summary>
		/// <param name="entity">The entity which last revision is to be returned.</param>
		/// <param name="session">The RiaSession.</param>
		/// <returns>The last revision of the <paramref name="entity"/> or null when a query does not match any entity.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
		public static ProjectGroupFunctionalScopeAssignmentRevision GetLastRevision(this ProjectGroupFunctionalScopeAssignment entity,
            RiaSession session)
        {
            var nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

		#endregion GetLastRevision

		#region GetLastRevision(ISession session)

		/// <summary>
		/// Gets the last revision of the entity <see cref="ProjectGroupFunctionalScopeAssignment"/>.
		/// </summary>
		/// <param name="entity">The entity which last revision is to be returned.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <returns>The last revision of the <paramref name="entity"/> or null when a query does not match any entity.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
		public static ProjectGroupFunctionalScopeAssignmentRevision GetLastRevision(this ProjectGroupFunctionalScopeAssignment entity,
            NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Returns null when there is no revision for this assignment.
            var revision = RevisionQueryService.GetLastRevision<ProjectGroupFunctionalScopeAssignmentRevision>(
                session, "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId",
                "ProjectGroupFunctionalScopeAssignmentRevisionPointId", entity.Id);
            return revision;
        }

		#endregion GetLastRevision

		#region GetDeletedEntities

		/// <summary>
		/// The entity is not used as a filter, so a null entity still returns deleted assignments
		/// for systemUuid.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<ProjectGroupFunctionalScopeAssignmentRevision> GetDeletedEntities(this ProjectGroupFunctionalScopeAssignment entity,
				RiaSession session, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A start point of 0 searches the full history.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<ProjectGroupFunctionalScopeAssignmentRevision> GetDeletedEntities(this ProjectGroupFunctionalScopeAssignment entity,
				NHibernate.ISession session, System.Guid systemUuid)
		{
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<ProjectGroupFunctionalScopeAssignmentRevision> GetDeletedEntities(this ProjectGroupFunctionalScopeAssignment entity,
				RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			var nHibernateSession = session.GetNHibernateSession();
			return entity.GetDeletedEntities(nHibernateSession, startRevisionPointId, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<ProjectGroupFunctionalScopeAssignmentRevision> GetDeletedEntities(this ProjectGroupFunctionalScopeAssignment entity,
				NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// This overload does not check session for null.
			var revisions = RevisionQueryService.GetDeletedEntities<ProjectGroupFunctionalScopeAssignmentRevision>(
							session, "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentRevisionPointId", startRevisionPointId, systemUuid);
			return revisions;
		}

		#endregion GetDeletedEntities
	}
}
