namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
	using NHibernate;
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// Provides property access to access revisions for <see cref="EmployeePresenceEntry"/>.
	/// </summary>
	public static class EmployeePresenceEntryRevisionExtension
	{
		/// <summary>
		/// Retrieve the revision of <paramref name="entity"/> at revision point <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="revisionPointId">The revision point at which to obtain the revision.</param>
		/// <returns>A <see cref="EmployeePresenceEntryRevision"/> that represents the revision of <paramref name="entity"/> at <paramref name="revisionPointId"/>.</returns>
		public static EmployeePresenceEntryRevision GetRevisionByRevisionPointId(this EmployeePresenceEntry entity, RiaSession session, long revisionPointId)
		{
			// No null check on session here, so a null RiaSession fails in GetNHibernateSession
			// before the entity check in the ISession overload is reached.
			var nhsession = session.GetNHibernateSession();
			return GetRevisionByRevisionPointId(entity, nhsession, revisionPointId);
		}

		/// <summary>
		/// Retrieve the revision of <paramref name="entity"/> at revision point <paramref name="revisionPointId"/>.
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <param name="revisionPointId">The revision point at which to obtain the revision.</param>
		/// <returns>A <see cref="EmployeePresenceEntryRevision"/> that represents the revision of <paramref name="entity"/> at <paramref name="revisionPointId"/>.</returns>
		public static EmployeePresenceEntryRevision GetRevisionByRevisionPointId(this EmployeePresenceEntry entity, ISession session, long revisionPointId)
		{
			// Entity is checked because its Id is read below; session is passed on without a
			// check.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}
			
			// Matches on the database Id and the revision point column, while the time-range
			// lookup below matches on Uuid instead.
			return RevisionQueryService.GetRevisionByRevisionPointId<EmployeePresenceEntryRevision>(session, nameof(EmployeePresenceEntryRevision), "EmployeePresenceEntryId", "EmployeePresenceEntryRevisionPointId", entity.Id, revisionPointId);
		}

		/// <summary>
		/// Retrieves the revision of the given entity that correspond to the given time range.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="entity">The entity.</param>
		/// <param name="startRevisionTime">The UTC start time.</param>
		/// <param name="endRevisionTime">The UTC end time.</param>
		/// <returns>A read-only list of <see cref="EmployeePresenceEntryRevision"/> for the given time range.</returns>
		/// <exception cref="System.ArgumentException">If <paramref name="entity"/> is null.</exception>
		/// <exception cref="System.ArgumentException">If <paramref name="session"/> is null.</exception>
		public static ReadOnlyCollection<EmployeePresenceEntryRevision> GetRevisionsByRevisionTime(this EmployeePresenceEntry entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	    {
            // Both arguments are checked before use, because entity.Uuid and
            // session.GetNHibernateSession() would otherwise fail with a less clear error.
            if (entity == null)
            {
                throw new ArgumentException("Entity cannot be null.", nameof(entity));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Only the revision point column name is passed, with the entity's Uuid as key, so
            // this lookup does not use EmployeePresenceEntryId.
            return RevisionQueryService.GetRevisionsByRevisionTime<EmployeePresenceEntryRevision>(session.GetNHibernateSession(), nameof(EmployeePresenceEntryRevision), "EmployeePresenceEntryRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
        }

		/// <summary>
		/// Retrieves the latest revision of <paramref name="entity"/> known by the database.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <returns>A <see cref="EmployeePresenceEntryRevision"/> that represents the last revision of <paramref name="entity"/>.</returns>
		public static EmployeePresenceEntryRevision GetLastRevision(this EmployeePresenceEntry entity, RiaSession session)
		{
			// A null session fails here, before the entity check in the ISession overload.
			var nhsession = session.GetNHibernateSession();
			return GetLastRevision(entity, nhsession);
		}

		/// <summary>
		/// Retrieves the latest revision of <paramref name="entity"/> known by the database.
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <returns>A <see cref="EmployeePresenceEntryRevision"/> that represents the last revision of <paramref name="entity"/>.</returns>
		public static EmployeePresenceEntryRevision GetLastRevision(this EmployeePresenceEntry entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", nameof(entity));
			}

		    // Same id and revision point columns as GetRevisionByRevisionPointId, but no revision
		    // point is given, so the service picks the latest.
		    return RevisionQueryService.GetLastRevision<EmployeePresenceEntryRevision>(session, nameof(EmployeePresenceEntryRevision), "EmployeePresenceEntryId", "EmployeePresenceEntryRevisionPointId", entity.Id);
		}

		/// <summary>
		/// Retrieve the deleted EmployeePresenceEntry stubs (from all time).
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all deleted EmployeePresenceEntry.</returns>
		public static IEnumerable<EmployeePresenceEntryRevision> GetDeletedEntities(this EmployeePresenceEntry entity, RiaSession session, Guid systemUuid)
		{
			// The session is checked here, but the entity is not; it is passed on only as the
			// extension target and is never read.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}
			// Start point 0 stands for "from all time", so the result covers every deletion the
			// service returns for this type.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}

		/// <summary>
		/// Retrieve the deleted EmployeePresenceEntry stubs (from all time).
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all deleted EmployeePresenceEntry.</returns>
		public static IEnumerable<EmployeePresenceEntryRevision> GetDeletedEntities(this EmployeePresenceEntry entity, ISession session, Guid systemUuid)
		{
			// There is no session check in this overload; the ISession goes straight to the
			// four-argument version.
			return entity.GetDeletedEntities(session, 0, systemUuid);
		}
		/// <summary>
		/// Retrieve the deleted EmployeePresenceEntry stubs from the given startRevisionPointId.
		/// </summary>
		/// <param name="session"><see cref="RiaSession"/> to be used during revision retrieval.</param>
		/// <param name="startRevisionPointId">The revision point at which to start the cleanup operation.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all EmployeePresenceEntry deleted after <paramref name="startRevisionPointId"/></returns>
		public static IEnumerable<EmployeePresenceEntryRevision> GetDeletedEntities(this EmployeePresenceEntry entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", nameof(session));
			}

            // The session is converted once here, so the ISession overload holds the only call to
            // the query service.
            return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		/// <summary>
		/// Retrieve the deleted EmployeePresenceEntry stubs from the given startRevisionPointId.
		/// </summary>
		/// <param name="session"><see cref="ISession"/> to be used during revision retrieval.</param>
		/// <param name="startRevisionPointId">The revision point at which to start the cleanup operation.</param>
		/// <param name="systemUuid">Current revision uuid.</param>
		/// <returns>An enumeration of stubs for all EmployeePresenceEntry deleted after <paramref name="startRevisionPointId"/></returns>
		public static IEnumerable<EmployeePresenceEntryRevision> GetDeletedEntities(this EmployeePresenceEntry entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
		    // The entity is not used, so callers may invoke this through any instance, or a null
		    // one, of EmployeePresenceEntry.
		    return RevisionQueryService.GetDeletedEntities<EmployeePresenceEntryRevision>(session, nameof(EmployeePresenceEntryRevision), "EmployeePresenceEntryRevisionPointId", startRevisionPointId, systemUuid);
        }
	}
}
