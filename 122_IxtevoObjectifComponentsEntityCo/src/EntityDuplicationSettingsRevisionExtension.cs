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
///A static class with methods for retrieving revisions of specific <see cref="EntityDuplicationSettingsRevision">EntityDuplicationSettingsRevision</see>.
///</summary>
public static class EntityDuplicationSettingsRevisionExtension
	{
		///<summary>
		///Returns the revision for a given <see cref="EntityDuplicationSettings">entity</see> based on the given <see cref="RiaSession">session</see> and the revision point id.
		///</summary>
		///<remarks>
		///Please use the method <see cref="RiaSessionExtensions.StartSessionInRevisionMode(RiaSession, long)">&quot;RiaSessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<param name="revisionPointId">The revision point Id for which the revision of the entity is being requested.</param>
		///<returns>
		///If the revision is found, the revision of the <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> for the given revision point is returned. If no revision is found - perhaps the entity did not exist at the
		///revision point or the revision point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static EntityDuplicationSettingsRevision GetRevisionByRevisionPointId(this EntityDuplicationSettings entity, RiaSession session, long revisionPointId)
		{
			// Unwraps the RIA session and defers to the ISession overload. A null session is not
			// checked before this call.
			ISession nHibernateSession = session.GetNHibernateSession();

			// Null checks and the query live in the ISession overload, so both entry points share
			// them.
			return GetRevisionByRevisionPointId(entity, nHibernateSession, revisionPointId);
		}

		///<summary>
		///Returns the revision for a given <see cref="EntityDuplicationSettings">entity</see> based on the given <see cref="NHibernateSession">session</see> and the revision point id.
		///</summary>
		///<remarks>
		///Please use the method <see cref="ISessionExtensions.StartSessionInRevisionMode(ISession, long)">"ISessionExtensions.StartSessionInRevisionMode"</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<param name="revisionPointId">The revision point Id for which the revision of the entity is being requested.</param>
		///<returns>
		///If the revision is found, the revision of the <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> for the given revision point is returned. If no revision is found - perhaps the entity did not exist at the
		///revision point or the revision point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static EntityDuplicationSettingsRevision GetRevisionByRevisionPointId(this EntityDuplicationSettings entity, ISession session, long revisionPointId)
		{
			// Rejects a null entity before entity.Id is read below.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// The lookup is keyed by entity.Id. The names must match the
			// EntityDuplicationSettingsRevision mapping, whose revision-point field is
			// _entityDuplicationSettingsRevisionPointId.
			return RevisionQueryService.GetRevisionByRevisionPointId<EntityDuplicationSettingsRevision>(session, "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsId", "EntityDuplicationSettingsRevisionPointId", entity.Id, revisionPointId);
		}

		///<summary>
		///The method takes an <see cref="EntityDuplicationSettings">entity</see> and it will return a List with changes of that entity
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
		public static ReadOnlyCollection<EntityDuplicationSettingsRevision> GetRevisionsByRevisionTime(this EntityDuplicationSettings entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			// Both arguments are checked before the session is unwrapped, so a null is reported by
			// name.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Keyed by the entity's Uuid, not its Id, and no entity-id column is passed. Which
			// ends of the range are inclusive is decided inside RevisionQueryService.
			return RevisionQueryService.GetRevisionsByRevisionTime<EntityDuplicationSettingsRevision>(session.GetNHibernateSession(), "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime );
		}

		///<summary>
		///Returns the last revision for a given <see cref="EntityDuplicationSettings">entity</see> based on the given <see cref="RiaSession">session</see>.
		///</summary>
		///<remarks>
		///Please use the method <see cref="RiaSessionExtensions.StartSessionInRevisionMode(RiaSession, long)">&quot;RiaSessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<returns>
		///If the revision is found, the last revision of the <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> is returned. If no revision is found - perhaps the entity did not exist at the revision point or the revision
		///point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		public static EntityDuplicationSettingsRevision GetLastRevision(this EntityDuplicationSettings entity, RiaSession session)
		{
			// Wrapper only: no null checks happen before GetNHibernateSession.
			ISession nHibernateSession = session.GetNHibernateSession();

			return GetLastRevision(entity, nHibernateSession);
		}

		///<summary>
		///Returns the last revision for a given <see cref="EntityDuplicationSettings">entity</see> based on the given <see cref="NHibernateSession">session</see>.
		///</summary>
		///<remarks>
		///Please use the method <see cref="ISessionExtensions.StartSessionInRevisionMode(ISession, long)">&quot;ISessionExtensions.StartSessionInRevisionMode&quot;</see> before using this method.
		///</remarks>
		///<param name="entity">The entity whose revision point is being requested.</param>
		///<param name="session">An NHibernate session.</param>
		///<returns>
		///If the revision is found, the last revision of the <see cref="EntityDuplicationSettings">EntityDuplicationSettings</see> is returned. If no revision is found - perhaps the entity did not exist at the revision point or the revision
		///point is unknown - null is returned.
		///</returns>
		///<exception cref="ArgumentException">The parameter entity is null.</exception>
		///<exception cref="MultipleRevisionsException">The entity has more than one revision, in which case the entity is corrupt.</exception>
		///<exception cref="NHibernateException">An error occurred while accessing the database.</exception>
		///<exception cref="InvalidOperationException">The provided RIA session is not in revision mode.</exception>
		///<seealso cref="MultipleRevisionsException"/>
		///<seealso cref="EntityDuplicationSettings"/>
		public static EntityDuplicationSettingsRevision GetLastRevision(this EntityDuplicationSettings entity, ISession session)
		{
			// Rejects a null entity before entity.Id is read.
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}

			// No revision point is passed. Choosing the latest revision is left to
			// RevisionQueryService.
			return RevisionQueryService.GetLastRevision<EntityDuplicationSettingsRevision>(session, "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsId", "EntityDuplicationSettingsRevisionPointId", entity.Id);
		}


		///<summary>
		///Gets deleted entities of the type 'EntityDuplicationSettings'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the RiaServices session.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<EntityDuplicationSettingsRevision> GetDeletedEntities(this EntityDuplicationSettings entity, RiaSession session, Guid systemUuid)
		{
			// This is the only validation on this path. The entity may be null.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// A start revision point of 0 is the default for the short form.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'EntityDuplicationSettings'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the NHibernate session.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<EntityDuplicationSettingsRevision> GetDeletedEntities(this EntityDuplicationSettings entity, ISession session, Guid systemUuid)
		{
			// The same default of 0 as the RiaSession short form, so both return the same set.
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'EntityDuplicationSettings'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the RiaServices session.</param>
		///<param name="startRevisionPointId">The revision start point for which the query is being performed.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<EntityDuplicationSettingsRevision> GetDeletedEntities(this EntityDuplicationSettings entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			// Guards the GetNHibernateSession call below.
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}

			// Converts to ISession so that all deleted-entity queries end in one overload.
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}

		///<summary>
		///Gets deleted entities of the type 'EntityDuplicationSettings'
		///</summary>
		///<param name="entity">The entity against which the query is being performed.</param>
		///<param name="session">The instance of the NHibernate session.</param>
		///<param name="startRevisionPointId">The revision start point for which the query is being performed.</param>
		///<param name="systemUuid">Definitive identifier of the model.</param>
		///<returns>
		///Null in the case of erroneous use - the session is not in revision mode, or the the Entity does not exist in the session.
		///</returns>
		public static IEnumerable<EntityDuplicationSettingsRevision> GetDeletedEntities(this EntityDuplicationSettings entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			// The entity is not used by the query. Results cover all deleted
			// EntityDuplicationSettings records for systemUuid from startRevisionPointId on.
			return RevisionQueryService.GetDeletedEntities<EntityDuplicationSettingsRevision>(session, "EntityDuplicationSettingsRevision", "EntityDuplicationSettingsRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
