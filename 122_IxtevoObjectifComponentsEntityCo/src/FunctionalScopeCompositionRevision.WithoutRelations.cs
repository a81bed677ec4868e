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
	/// Read-only revision snapshot of a FunctionalScopeComposition. Only DeletedRevisionStub and
	/// ContextRevisionPointId can be set from outside.
	/// </summary>
	[RevisionedEntityType(typeof(FunctionalScopeComposition))]
	public class FunctionalScopeCompositionRevision : ILifecycle, IRevision
	{
			#region  FunctionalScopeCompositionRevision() 

		public FunctionalScopeCompositionRevision()
		{
		}

		#endregion //  FunctionalScopeCompositionRevision()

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

		#region FunctionalScopeCompositionId

		private long _functionalScopeCompositionId;

		public virtual long FunctionalScopeCompositionId
		{
			get
			{
				return _functionalScopeCompositionId;
			}
		}

		#endregion FunctionalScopeCompositionId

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
		/// OriginalId is the revisioned composition's id; Id is the revision row key.
		/// </summary>
		public virtual long OriginalId => FunctionalScopeCompositionId;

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

		#region FunctionalScopeCompositionRevisionPointId

		private long _functionalScopeCompositionRevisionPointId;

		public virtual long FunctionalScopeCompositionRevisionPointId
		{
			get
			{
				return _functionalScopeCompositionRevisionPointId;
			}
		}

		#endregion FunctionalScopeCompositionRevisionPointId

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

		public virtual long RevisionPointId => FunctionalScopeCompositionRevisionPointId;

		#endregion RevisionPointId :

		#region operators and methods

		public override bool Equals(object obj)
		{
			var other = obj as FunctionalScopeCompositionRevision;
			if (other == null)
			{
				return false;
			}
			// Equality is by revision row Id only; the entity id and the revision point are not
			// compared.
			return this.Id == other.Id;
		}

		public static bool operator == (FunctionalScopeCompositionRevision item1,
				FunctionalScopeCompositionRevision item2)
		{
			// The cast to object prevents recursion into this operator during the null test.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			return (object)item2 == null;
		}

		public static bool operator != (FunctionalScopeCompositionRevision item1,
				FunctionalScopeCompositionRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Prefixing the type name keeps hash inputs distinct per type. Equal Ids still give
			// equal hashes, which matches Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FunctionalScopeCompositionRevision" + "|" + this.Id.ToString()).GetHashCode();
		}

		private NHibernate.ISession _session;
        void ILifecycle.OnLoad(NHibernate.ISession s, object id)
        {
            if (_session != s)
            {
				_session = s;
            }
			// Reloading resets the context point to this revision's point and discards any value
			// set earlier.
			ContextRevisionPointId = _functionalScopeCompositionRevisionPointId;
        }

        NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(NHibernate.ISession s)
        {
            RiaSession riaSession;
            // Writes are vetoed when no RiaSession is attached. With a RiaSession, the
            // AllowRevisionAdd mode flag is required.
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
		///  Contains revision functions for the entity FunctionalScopeCompositionRevision
		/// </summary>
	public static class FunctionalScopeCompositionRevisionExtension
    {

		#region GetRevisionByRevisionPointId(RiaSession session, long revisionPointId)

		/// <summary>
		/// Gets revision of the entity <see cref="FunctionalScopeComposition"/>
		/// that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="entity">The entity which revision is to be returned.</param>
		/// <param name="session">The RiaSession.</param>
		/// <param name="revisionPointId">A revision point identifier.</param>
		/// <returns>The revision that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
        public static FunctionalScopeCompositionRevision GetRevisionByRevisionPointId(this FunctionalScopeComposition entity,
            RiaSession session, long revisionPointId)
        {
            // A null RiaSession fails in GetNHibernateSession; only the entity is checked, and
            // only in the ISession overload.
            var nHibernateSession = session.GetNHibernateSession();
            return entity.GetRevisionByRevisionPointId(nHibernateSession, revisionPointId);
        }

		#endregion GetRevisionByRevisionPointId

		#region GetRevisionByRevisionPointId(ISession session, long revisionPointId)

		/// <summary>
		/// Gets revision of the entity <see cref="FunctionalScopeComposition"/>
		/// that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="entity">The entity which revision is to be returned.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <param name="revisionPointId">A revision point identifier.</param>
		/// <returns>The revision that represents the state of the entity of a domain model at the time of the specified <paramref name="revisionPointId"/>.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
        public static FunctionalScopeCompositionRevision GetRevisionByRevisionPointId(this FunctionalScopeComposition entity,
            NHibernate.ISession session, long revisionPointId)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Entity Id selects the composition; revisionPointId selects which revision of it is
            // returned.
            var revision = RevisionQueryService.GetRevisionByRevisionPointId<FunctionalScopeCompositionRevision>(
                session, "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId",
                "FunctionalScopeCompositionRevisionPointId", entity.Id, revisionPointId);
            return revision;
        }

		#endregion GetRevisionByRevisionPointId

		#region GetRevisionsByRevisionTime(RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)

		/// <summary>
		/// Gets revisions of the entity <see cref="FunctionalScopeComposition"/>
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
        public static ReadOnlyCollection<FunctionalScopeCompositionRevision> GetRevisionsByRevisionTime(this FunctionalScopeComposition entity,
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
            // Range lookup keyed on the entity Uuid, with results documented as ordered by time
            // descending.
            return RevisionQueryService.GetRevisionsByRevisionTime<FunctionalScopeCompositionRevision>(
                nHibernateSession, "FunctionalScopeCompositionRevision",
                "FunctionalScopeCompositionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

		#endregion GetRevisionsByRevisionTime

		#region GetLastRevision(RiaSession session)

		/// <summary>
		/// Gets the last revision of the entity <see cref="FunctionalScopeComposition"/>.
		/// </summary>
		/// <param name="entity">The entity which last revision is to be returned.</param>
		/// <param name="session">The RiaSession.</param>
		/// <returns>The last revision of the <paramref name="entity"/> or null when a query does not match any entity.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
		public static FunctionalScopeCompositionRevision GetLastRevision(this FunctionalScopeComposition entity,
            RiaSession session)
        {
            var nHibernateSession = session.GetNHibernateSession();
            return entity.GetLastRevision(nHibernateSession);
        }

		#endregion GetLastRevision

		#region GetLastRevision(ISession session)

		/// <summary>
		/// Gets the last revision of the entity <see cref="FunctionalScopeComposition"/>.
		/// </summary>
		/// <param name="entity">The entity which last revision is to be returned.</param>
		/// <param name="session">The NHibernate session.</param>
		/// <returns>The last revision of the <paramref name="entity"/> or null when a query does not match any entity.</returns>
		/// <exception cref="ArgumentException">Thrown when <paramref name="entity"/> is null.</exception>
		public static FunctionalScopeCompositionRevision GetLastRevision(this FunctionalScopeComposition entity,
            NHibernate.ISession session)
        {
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", "entity");
            }
            // Returns null if the composition has no revision rows.
            var revision = RevisionQueryService.GetLastRevision<FunctionalScopeCompositionRevision>(
                session, "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionId",
                "FunctionalScopeCompositionRevisionPointId", entity.Id);
            return revision;
        }

		#endregion GetLastRevision

		#region GetDeletedEntities

		/// <summary>
		/// Entity only picks the overload; results cover all deleted compositions for systemUuid.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<FunctionalScopeCompositionRevision> GetDeletedEntities(this FunctionalScopeComposition entity,
				RiaSession session, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			// A start point of 0 means the whole history is searched.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<FunctionalScopeCompositionRevision> GetDeletedEntities(this FunctionalScopeComposition entity,
				NHibernate.ISession session, System.Guid systemUuid)
		{
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<FunctionalScopeCompositionRevision> GetDeletedEntities(this FunctionalScopeComposition entity,
				RiaSession session, long startRevisionPointId, System.Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			var nHibernateSession = session.GetNHibernateSession();
			return entity.GetDeletedEntities(nHibernateSession, startRevisionPointId, systemUuid);
		}

		public static System.Collections.Generic.IEnumerable<FunctionalScopeCompositionRevision> GetDeletedEntities(this FunctionalScopeComposition entity,
				NHibernate.ISession session, long startRevisionPointId, System.Guid systemUuid)
		{
			// There is no session null check in this ISession overload.
			var revisions = RevisionQueryService.GetDeletedEntities<FunctionalScopeCompositionRevision>(
							session, "FunctionalScopeCompositionRevision", "FunctionalScopeCompositionRevisionPointId", startRevisionPointId, systemUuid);
			return revisions;
		}

		#endregion GetDeletedEntities
	}
}
