using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NHibernate;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
///<summary>
///A static class with methods for retrieving revisions of specific <see cref="AssignedResourcePoolRevision">AssignedResourcePoolRevision</see>.
///</summary>
public static class AssignedResourcePoolRevisionExtension
	{
		///<summary>
		///Returns the revision for a given <see cref="AssignedResourcePool">entity</see> based on the given <see cref="RiaSession">session</see> and the revision point id.
		///</summary>
		///<remarks>
		///Please use the method <see cref="RiaSessionExtensions.StartSessionInRevisionMode(RiaSession, long)">&quot;RiaSessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<param name="revisionPointId">The revision point Id for which the revision of the entity is being requested.</param>
		///<returns>
		///If the revision is found, the revision of the <see cref="AssignedResourcePool">AssignedResourcePool</see> for the given revision point is returned. If no revision is found - perhaps the entity did not exist at the
		///revision point or the revision point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static AssignedResourcePoolRevision GetRevisionByRevisionPointId(this AssignedResourcePool entity, RiaSession session, long revisionPointId)
		{
			// Unwraps the RIA session and defers to the ISession overload. A null session is not
			// checked before this call.
			ISession nHibernateSession = session.GetNHibernateSession();

			// The ISession overload holds the null check and the query, so both entry points share
			// them.
			return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
		}

		///<summary>
		///Returns the revision for a given <see cref="AssignedResourcePool">entity</see> based on the given <see cref="NHibernateSession">session</see> and the revision point id.
		///</summary>
		///<remarks>
		///Please use the method <see cref="ISessionExtensions.StartSessionInRevisionMode(ISession, long)">"ISessionExtensions.StartSessionInRevisionMode"</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<param name="revisionPointId">The revision point Id for which the revision of the entity is being requested.</param>
		///<returns>
		///If the revision is found, the revision of the <see cref="AssignedResourcePool">AssignedResourcePool</see> for the given revision point is returned. If no revision is found - perhaps the entity did not exist at the
		///revision point or the revision point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static AssignedResourcePoolRevision GetRevisionByRevisionPointId(this AssignedResourcePool entity, ISession session, long revisionPointId)
		{
			// The test uses AssignedResourcePool's own == if one is defined, unlike the
			// ValueStream version, which casts to IElement first.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The lookup is keyed by entity.Id. The table and column names must match the
			// AssignedResourcePoolRevision mapping.
			return RevisionQueryService.GetRevisionByRevisionPointId<AssignedResourcePoolRevision>(session, "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedResourcePoolRevisionPointId", entity.Id, revisionPointId);
		}

		///<summary>
		///The method takes an <see cref="AssignedResourcePool">entity</see> and it will return a List with changes of that entity
		///that happened between startRevisionTime which occured before or at that RevisionTime and endRevisionTime
		///which occured after that time.
		///Include the StartRevision Time because the method is looking fo changes between the startRevisionTime and the endRevisionTime.
		///Revision from [startRevisionTime...endRevisionTime]
		///</summary>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">A client side session object.</param>
		///<param name="startRevisionTime">The duration for which to include changes.</param>
		///<param name="endRevisionTime">The duration for which to exclude changes.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static ReadOnlyCollection<AssignedResourcePoolRevision> GetRevisionsByRevisionTime(this AssignedResourcePool entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both arguments are checked before GetNHibernateSession is called, so a null session
			// is reported by name.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// This range query is keyed by the entity's Uuid, while the point-id and last-revision
			// queries use Id. Which ends of the range are inclusive is decided inside
			// RevisionQueryService.
			return RevisionQueryService.GetRevisionsByRevisionTime<AssignedResourcePoolRevision>(session.GetNHibernateSession(), "AssignedResourcePoolRevision", "AssignedResourcePoolRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime );
		}

		///<summary>
		///Returns the last revision for a given <see cref="AssignedResourcePool">entity</see> based on the given <see cref="RiaSession">session</see>.
		///</summary>
		///<remarks>
		///Please use the method <see cref="RiaSessionExtensions.StartSessionInRevisionMode(RiaSession, long)">&quot;RiaSessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<returns>
		///If the revision is found, the last revision of the <see cref="AssignedResourcePool">AssignedResourcePool</see> is returned. If no revision is found - perhaps the entity did not exist at the revision point or the revision
		///point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static AssignedResourcePoolRevision GetLastRevision(this AssignedResourcePool entity, RiaSession session)
		{
			// Wrapper only: no null checks happen before the session is unwrapped.
			ISession nHibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nHibernateSession);
		}

		///<summary>
		///Returns the last revision for a given <see cref="AssignedResourcePool">entity</see> based on the given <see cref="NHibernateSession">session</see>.
		///</summary>
		///<remarks>
		///Please use the method <see cref="ISessionExtensions.StartSessionInRevisionMode(ISession, long)">&quot;ISessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<returns>
		///If the revision is found, the last revision of the <see cref="AssignedResourcePool">AssignedResourcePool</see> is returned. If no revision is found - perhaps the entity did not exist at the revision point or the revision
		///point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		///<seealso cref="AssignedResourcePool"/>
		public static AssignedResourcePoolRevision GetLastRevision(this AssignedResourcePool entity, ISession session)
		{
			// Rejects a null entity before entity.Id is read below.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Asks for the latest revision with no revision point. The ordering that defines
			// "last" belongs to RevisionQueryService.
			return RevisionQueryService.GetLastRevision<AssignedResourcePoolRevision>(session, "AssignedResourcePoolRevision", "AssignedResourcePoolId", "AssignedResourcePoolRevisionPointId", entity.Id);
		}


		///<summary>
		///Gets deleted entities of the type 'AssignedResourcePool'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the RiaServices session.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<AssignedResourcePoolRevision> GetDeletedEntities(this AssignedResourcePool entity, RiaSession session, Guid systemUuid)
		{
			// Checked here although the overload called below checks it again. This is the only
			// validation on this path.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// A start revision point of 0 is the default for the short form.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'AssignedResourcePool'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the NHibernate session.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<AssignedResourcePoolRevision> GetDeletedEntities(this AssignedResourcePool entity, ISession session, Guid systemUuid)
		{
			// The same default of 0 as the RiaSession short form, so both return the same set.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'AssignedResourcePool'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the RiaServices session.</param>
		///<param name="startRevisionPointId">The revision start point for which the query is being performed.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<AssignedResourcePoolRevision> GetDeletedEntities(this AssignedResourcePool entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			// Guards the GetNHibernateSession call. The entity is never checked and may be null.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Converts to ISession so that every deleted-entity query ends in one place.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'AssignedResourcePool'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the NHibernate session.</param>
		///<param name="startRevisionPointId">The revision start point for which the query is being performed.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<AssignedResourcePoolRevision> GetDeletedEntities(this AssignedResourcePool entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not used by the query. Results cover all deleted AssignedResourcePool
			// records for systemUuid from startRevisionPointId on.
			return RevisionQueryService.GetDeletedEntities<AssignedResourcePoolRevision>(session, "AssignedResourcePoolRevision", "AssignedResourcePoolRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
