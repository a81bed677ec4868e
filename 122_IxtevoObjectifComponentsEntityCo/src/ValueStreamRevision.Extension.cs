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
///A static class with methods for retrieving revisions of specific <see cref="ValueStreamRevision">ValueStreamRevision</see>.
///</summary>
public static class ValueStreamRevisionExtension
	{
		///<summary>
		///Returns the revision for a given <see cref="ValueStream">entity</see> based on the given <see cref="RiaSession">session</see> and the revision point id.
		///</summary>
		///<remarks>
		///Please use the method <see cref="RiaSessionExtensions.StartSessionInRevisionMode(RiaSession, long)">&quot;RiaSessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<param name="revisionPointId">The revision point Id for which the revision of the entity is being requested.</param>
		///<returns>
		///If the revision is found, the revision of the <see cref="ValueStream">ValueStream</see> for the given revision point is returned. If no revision is found - perhaps the entity did not exist at the
		///revision point or the revision point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static ValueStreamRevision GetRevisionByRevisionPointId(this ValueStream entity, RiaSession session, long revisionPointId)
		{
			// Unwraps the RIA session and hands off to the ISession overload, which holds the null
			// check and the query. A null session is not checked here, so it fails on this call
			// rather than with the ArgumentException listed above.
			ISession nHibernateSession = session.GetNHibernateSession();

			// Every revision lookup funnels through the ISession overload, so a rule added there
			// applies to both entry points.
			return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
		}

		///<summary>
		///Returns the revision for a given <see cref="ValueStream">entity</see> based on the given <see cref="NHibernateSession">session</see> and the revision point id.
		///</summary>
		///<remarks>
		///Please use the method <see cref="ISessionExtensions.StartSessionInRevisionMode(ISession, long)">"ISessionExtensions.StartSessionInRevisionMode"</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<param name="revisionPointId">The revision point Id for which the revision of the entity is being requested.</param>
		///<returns>
		///If the revision is found, the revision of the <see cref="ValueStream">ValueStream</see> for the given revision point is returned. If no revision is found - perhaps the entity did not exist at the
		///revision point or the revision point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static ValueStreamRevision GetRevisionByRevisionPointId(this ValueStream entity, ISession session, long revisionPointId)
		{
			// The cast to IElement makes this a reference null test, so no equality operator
			// defined on ValueStream takes part in it.
			if (entity == null)
			{
				// Only the entity is checked here. A null or non-revision-mode session is left to
				// RevisionQueryService.
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The lookup is keyed by the entity's database Id. The column names must match the
			// ValueStreamRevision mapping, or the query finds nothing or fails.
			return RevisionQueryService.GetRevisionByRevisionPointId<ValueStreamRevision>(session, "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", entity.Id, revisionPointId);
		}

		///<summary>
		///The method takes an <see cref="ValueStream">entity</see> and it will return a List with changes of that entity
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
		public static ReadOnlyCollection<ValueStreamRevision> GetRevisionsByRevisionTime(this ValueStream entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both checks run before GetNHibernateSession, so a null argument gives an
			// ArgumentException naming it instead of a NullReferenceException.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Unlike the point-id and last-revision lookups, this range query is keyed by the
			// entity's Uuid, not its Id, and passes no entity-id column name. Which end of [start,
			// end] is inclusive is decided inside RevisionQueryService.
			return RevisionQueryService.GetRevisionsByRevisionTime<ValueStreamRevision>(session.GetNHibernateSession(), "ValueStreamRevision", "ValueStreamRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime );
		}

		///<summary>
		///Returns the last revision for a given <see cref="ValueStream">entity</see> based on the given <see cref="RiaSession">session</see>.
		///</summary>
		///<remarks>
		///Please use the method <see cref="RiaSessionExtensions.StartSessionInRevisionMode(RiaSession, long)">&quot;RiaSessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<returns>
		///If the revision is found, the last revision of the <see cref="ValueStream">ValueStream</see> is returned. If no revision is found - perhaps the entity did not exist at the revision point or the revision
		///point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static ValueStreamRevision GetLastRevision(this ValueStream entity, RiaSession session)
		{
			// Same wrapper pattern as GetRevisionByRevisionPointId: the null check and the query
			// live in the ISession overload.
			ISession nHibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nHibernateSession);
		}

		///<summary>
		///Returns the last revision for a given <see cref="ValueStream">entity</see> based on the given <see cref="NHibernateSession">session</see>.
		///</summary>
		///<remarks>
		///Please use the method <see cref="ISessionExtensions.StartSessionInRevisionMode(ISession, long)">&quot;ISessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<returns>
		///If the revision is found, the last revision of the <see cref="ValueStream">ValueStream</see> is returned. If no revision is found - perhaps the entity did not exist at the revision point or the revision
		///point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		///<seealso cref="ValueStream"/>
		public static ValueStreamRevision GetLastRevision(this ValueStream entity, ISession session)
		{
			// The cast to IElement makes this a reference comparison, as in the other ValueStream
			// overloads.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// Called with no revision point, so choosing the "last" revision is left entirely to
			// RevisionQueryService.
			return RevisionQueryService.GetLastRevision<ValueStreamRevision>(session, "ValueStreamRevision", "ValueStreamId", "ValueStreamRevisionPointId", entity.Id);
		}


		///<summary>
		///Gets deleted entities of the type 'ValueStream'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the RiaServices session.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<ValueStreamRevision> GetDeletedEntities(this ValueStream entity, RiaSession session, Guid systemUuid)
		{
			// Checked here because the call below passes the RiaSession on to the four-argument
			// RiaSession overload.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Start revision point 0 is passed as the default. The overload this resolves to
			// checks the session again and then unwraps it.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'ValueStream'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the NHibernate session.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<ValueStreamRevision> GetDeletedEntities(this ValueStream entity, ISession session, Guid systemUuid)
		{
			// Same default start point of 0 as the RiaSession overload, kept in step so both forms
			// return the same set.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'ValueStream'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the RiaServices session.</param>
		///<param name="startRevisionPointId">The revision start point for which the query is being performed.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<ValueStreamRevision> GetDeletedEntities(this ValueStream entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			// Guards the GetNHibernateSession call below. The entity argument is never checked and
			// may be null.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Converts to ISession, so all deleted-entity queries end in the single ISession
			// overload.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'ValueStream'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the NHibernate session.</param>
		///<param name="startRevisionPointId">The revision start point for which the query is being performed.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<ValueStreamRevision> GetDeletedEntities(this ValueStream entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not passed to the query. It only selects this overload by type, and
			// the result covers all deleted ValueStream records for systemUuid from
			// startRevisionPointId on.
			return RevisionQueryService.GetDeletedEntities<ValueStreamRevision>(session, "ValueStreamRevision", "ValueStreamRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
