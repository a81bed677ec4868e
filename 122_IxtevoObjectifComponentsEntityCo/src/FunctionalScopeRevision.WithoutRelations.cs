#region Using Directives

using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;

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
	/// Read-only revision snapshot of a FunctionalScope. Equality, hashing and the write veto
	/// follow the same pattern as the other revision types.
	/// </summary>
	[RevisionedEntityType(typeof(FunctionalScope))]
	public class FunctionalScopeRevision : ILifecycle, IRevision
	{
			#region  FunctionalScopeRevision() 

		public FunctionalScopeRevision()
		{
		}

		#endregion //  FunctionalScopeRevision()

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

		#region FunctionalScopeId

		private long _functionalScopeId;

		public virtual long FunctionalScopeId
		{
			get
			{
				return _functionalScopeId;
			}
		}

		#endregion FunctionalScopeId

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
		/// OriginalId maps to the id of the revisioned entity, not to this revision row's Id.
		/// </summary>
		public virtual long OriginalId => FunctionalScopeId;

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

		#region FunctionalScopeRevisionPointId

		private long _functionalScopeRevisionPointId;

		public virtual long FunctionalScopeRevisionPointId
		{
			get
			{
				return _functionalScopeRevisionPointId;
			}
		}

		#endregion FunctionalScopeRevisionPointId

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

		public virtual long RevisionPointId => FunctionalScopeRevisionPointId;

		#endregion RevisionPointId :

		#region operators and methods

		public override bool Equals(object obj)
		{
			var other = obj as FunctionalScopeRevision;
			if (other == null)
			{
				return false;
			}
			// Compares revision row Ids only, so different revisions of one scope are unequal.
			return this.Id == other.Id;
		}

		public static bool operator == (FunctionalScopeRevision item1,
				FunctionalScopeRevision item2)
		{
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			return (object)item2 == null;
		}

		public static bool operator != (FunctionalScopeRevision item1,
				FunctionalScopeRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FunctionalScopeRevision" + "|" + this.Id.ToString()).GetHashCode();
		}

		private NHibernate.ISession _session;
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (_session != s)
            {
				_session = s;
            }
			// Anchors related-revision lookups at this snapshot's own revision point each time it
			// is loaded.
			ContextRevisionPointId = _functionalScopeRevisionPointId;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // As in the stereotype configuration, a session with no RiaSession is vetoed, and so
            // is a RiaSession whose mode lacks AllowRevisionAdd.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(NHibernate.ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
        }

        #endregion operators and methods

	}

		/// <summary>
		///  Contains revision functions for the entity FunctionalScopeRevision
		/// </summary>
	public static class FunctionalScopeRevisionExtension
    {

		#region GetRevisionByRevisionPointId(RiaSession session, long revisionPointId)

		/// <summary>
		/// Gets revision of the entity <see cref="FunctionalScope"/>
		/// that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="entity">The entity which revision is to be returned.</param>
		/// <param name="session">The RiaSession.</param>
		/// <param name="revisionPointId">A revision point identifier.</param>
		/// <returns>The revision that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
        public static FunctionalScopeRevision GetRevisionByRevisionPointId(this FunctionalScope entity,
            RiaSession session, long revisionPointId)
        {
            // There is no null check here, so a null session fails inside GetNHibernateSession
            // before the entity check runs.
            var nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

		#endregion GetRevisionByRevisionPointId

		#region GetRevisionByRevisionPointId(ISession session, long revisionPointId)

		/// <summary>
		/// Gets revision of the entity <see cref="FunctionalScope"/>
		/// that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="entity">The entity which revision is to be returned.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="revisionPointId">A revision point identifier.</param>
		/// <returns>The revision that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
        public static FunctionalScopeRevision GetRevisionByRevisionPointId(this FunctionalScope entity,
            NHibernate.ISession session, long revisionPointId)
        {
            // The cast to IElement makes the null test and Id use that interface's members, which
            // also avoids any == overload defined on FunctionalScope.
            if ((IElement)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Looks up the revision by entity Id, while GetRevisionsByRevisionTime below keys on
            // Uuid.
            var revision = RevisionQueryService.GetRevisionByRevisionPointId<FunctionalScopeRevision>(
                session, "FunctionalScopeRevision", "FunctionalScopeId",
                "FunctionalScopeRevisionPointId", ((IElement)entity).Id, revisionPointId);
            return revision;
        }

		#endregion GetRevisionByRevisionPointId

		#region GetRevisionsByRevisionTime(RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)

		/// <summary>
		/// Gets revisions of the entity <see cref="FunctionalScope"/>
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
        public static ReadOnlyCollection<FunctionalScopeRevision> GetRevisionsByRevisionTime(this FunctionalScope entity,
            RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if ((IElement)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            var nHibernateSession = session.GetNHibernateSession();
            // Unlike the other lookups, this range query identifies the entity by Uuid and not by
            // Id.
            return RevisionQueryService.GetRevisionsByRevisionTime<FunctionalScopeRevision>(
                nHibernateSession, "FunctionalScopeRevision",
                "FunctionalScopeRevisionPointId", ((IElement)entity).Uuid, startRevisionTime, endRevisionTime);
        }

		#endregion GetRevisionsByRevisionTime

		#region GetLastRevision(RiaSession session)

		/// <summary>
		/// Gets the last revision of the entity <see cref="FunctionalScope"/>.
		/// </summary>
		/// <param name="entity">The entity which last revision is to be returned.</param>
		/// <param name="session">The RiaSession.</param>
		/// <returns>The last revision of the <paramref name="entity"/> or null when a query does not match any entity.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
		public static FunctionalScopeRevision GetLastRevision(this FunctionalScope entity,
            RiaSession session)
        {
            var nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

		#endregion GetLastRevision

		#region GetLastRevision(ISession session)

		/// <summary>
		/// Gets the last revision of the entity <see cref="FunctionalScope"/>.
		/// </summary>
		/// <param name="entity">The entity which last revision is to be returned.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <returns>The last revision of the <paramref name="entity"/> or null when a query does not match any entity.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
		public static FunctionalScopeRevision GetLastRevision(this FunctionalScope entity,
            NHibernate.ISession session)
        {
            if ((IElement)entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Returns null when the entity has no revision rows.
            var revision = RevisionQueryService.GetLastRevision<FunctionalScopeRevision>(
                session, "FunctionalScopeRevision", "FunctionalScopeId",
                "FunctionalScopeRevisionPointId", ((IElement)entity).Id);
            return revision;
        }

		#endregion GetLastRevision

		#region GetDeletedEntities

		/// <summary>
		/// The entity argument is not used for filtering. The lookup covers every deleted
		/// FunctionalScope for systemUuid, and a null entity is accepted.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<FunctionalScopeRevision> GetDeletedEntities(this FunctionalScope entity,
				RiaSession session, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// Passing 0 as the start point searches from the beginning of revision history.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<FunctionalScopeRevision> GetDeletedEntities(this FunctionalScope entity,
				NHibernate.ISession session, System.Guid systemUuid)
		{
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<FunctionalScopeRevision> GetDeletedEntities(this FunctionalScope entity,
				RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			var nHibernateSession = session.GetNHibernateSession();
			return entity.GetDeletedEntities(nHibernateSession, startRevisionPointId, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<FunctionalScopeRevision> GetDeletedEntities(this FunctionalScope entity,
				NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// This overload has no null check on session, unlike the RiaSession overloads.
			var revisions = RevisionQueryService.GetDeletedEntities<FunctionalScopeRevision>(
							session, "FunctionalScopeRevision", "FunctionalScopeRevisionPointId", startRevisionPointId, systemUuid);
			return revisions;
		}

		#endregion GetDeletedEntities
	}
}
