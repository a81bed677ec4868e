/*
 * Adds revision lookups to StereoTypeBehaviour entities by passing fixed type and property names,
 * plus a key taken from the entity, to RevisionQueryService. Each query comes in a RiaSession form
 * and an NHibernate ISession form. The RiaSession form gets the underlying NHibernate session with
 * GetNHibernateSession and calls the ISession form, so the shared checks and names are kept in one
 * place. Single-revision lookups use entity.Id as the key, the time-range lookup uses entity.Uuid,
 * and the deleted-entity lookups take no value from the entity.
 */
using NHibernate;
using NHibernate.Classic;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	public static class StereoTypeBehaviourRevisionExtension
	{
		/// <summary>
		/// Gets the NHibernate session and delegates to the ISession overload, which does the
		/// null-entity check.
		/// </summary>
		public static StereoTypeBehaviourRevision GetRevisionByRevisionPointId(this StereoTypeBehaviour entity, RiaSession session, long revisionPointId)
		{
			var nhSession = session.GetNHibernateSession();
			
			return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
		}
		
		/// <summary>
		/// The strings name the revision type, the property holding the owning entity's Id, and the
		/// revision point property. They must match the members of StereoTypeBehaviourRevision, or
		/// the query no longer lines up with the revision class.
		/// </summary>
		public static StereoTypeBehaviourRevision GetRevisionByRevisionPointId(this StereoTypeBehaviour entity, ISession session, long revisionPointId)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			return RevisionQueryService.GetRevisionByRevisionPointId<StereoTypeBehaviourRevision>(session, "StereoTypeBehaviourRevision", "StereoTypeBehaviourId", "StereoTypeBehaviourRevisionPointId", entity.Id, revisionPointId);
		}
		
		/// <summary>
		/// Unlike the Id-based lookups, this one passes entity.Uuid and no Id property name, so the
		/// range search is keyed by Uuid. Both arguments are checked before the session is
		/// unwrapped, so a null gives ArgumentException rather than a failed call later.
		/// </summary>
		public static ReadOnlyCollection<StereoTypeBehaviourRevision> GetRevisionsByRevisionTime(this StereoTypeBehaviour entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return RevisionQueryService.GetRevisionsByRevisionTime<StereoTypeBehaviourRevision>(session.GetNHibernateSession(), "StereoTypeBehaviourRevision", "StereoTypeBehaviourRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
		}
		
		public static StereoTypeBehaviourRevision GetLastRevision(this StereoTypeBehaviour entity, RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();
			
			return GetLastRevision(entity, nhSession);
		}
		
		public static StereoTypeBehaviourRevision GetLastRevision(this StereoTypeBehaviour entity, ISession session)
		{
			if (entity == null)
			{
				throw new ArgumentException("Entity cannot be null.", "entity");
			}
			
			return RevisionQueryService.GetLastRevision<StereoTypeBehaviourRevision>(session, "StereoTypeBehaviourRevision", "StereoTypeBehaviourId", "StereoTypeBehaviourRevisionPointId", entity.Id);
		}
		
		/// <summary>
		/// Starts the search at revision point 0. The literal 0 converts to long, so this resolves
		/// to the RiaSession overload below, which checks the session a second time.
		/// </summary>
		public static IEnumerable<StereoTypeBehaviourRevision> GetDeletedEntities(this StereoTypeBehaviour entity, RiaSession session, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		public static IEnumerable<StereoTypeBehaviourRevision> GetDeletedEntities(this StereoTypeBehaviour entity, ISession session, Guid systemUuid)
		{
			return GetDeletedEntities(entity, session, 0, systemUuid);
		}
		
		public static IEnumerable<StereoTypeBehaviourRevision> GetDeletedEntities(this StereoTypeBehaviour entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
		{
			if (session == null)
			{
				throw new ArgumentException("RiaSession cannot be null.", "session");
			}
			
			return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
		}
		
		/// <summary>
		/// Only the type name, revision point property, start point and systemUuid reach the query.
		/// The entity argument therefore only selects this overload, and it is not checked.
		/// </summary>
		public static IEnumerable<StereoTypeBehaviourRevision> GetDeletedEntities(this StereoTypeBehaviour entity, ISession session, long startRevisionPointId, Guid systemUuid)
		{
			return RevisionQueryService.GetDeletedEntities<StereoTypeBehaviourRevision>(session, "StereoTypeBehaviourRevision", "StereoTypeBehaviourRevisionPointId", startRevisionPointId, systemUuid);
		}
	}
}
