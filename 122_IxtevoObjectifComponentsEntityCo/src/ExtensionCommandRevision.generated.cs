/*
 * Adds revision queries to the ExtensionCommand entity as extension methods backed by
 * RevisionQueryService. Most queries come in a RiaSession form that unwraps the NHibernate session
 * and an ISession form that calls the service with the ExtensionCommandRevision table name and its
 * column names. Lookups by revision point and for the last revision key on entity.Id, the
 * time-range lookup keys on entity.Uuid and exists only for RiaSession, and the deleted-entities
 * lookup ignores the entity and filters by a start revision point and a system uuid. The revision
 * class declaration here only carries the serializable and revisioned-type attributes and the
 * IElementRevision interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
		[Serializable]
		[RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand))]
		public partial class ExtensionCommandRevision : IElementRevision
		{
    }
    public static partial class ExtensionCommandRevisionExtension
    {
			/// <summary>
			/// Unwraps the NHibernate session and delegates; the entity null check happens in the
			/// ISession overload.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
			}

			/// <summary>
			/// Finds this entity's revision at one revision point by matching entity.Id against
			/// ExtensionCommandId and revisionPointId against ExtensionCommandRevisionPointId in
			/// the ExtensionCommandRevision table.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, ISession session, long revisionPointId)
			{
				if (entity == null)
				{
					// This is ArgumentException rather than ArgumentNullException, so a handler
					// that catches only ArgumentNullException will not see it.
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetRevisionByRevisionPointId<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision>(session, "ExtensionCommandRevision", "ExtensionCommandId", "ExtensionCommandRevisionPointId", entity.Id, revisionPointId);
			}

			/// <summary>
			/// Keys on entity.Uuid instead of entity.Id and passes no id column, only the revision
			/// point column; both null checks run before the session is unwrapped.
			/// </summary>
			public static System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return RevisionQueryService.GetRevisionsByRevisionTime<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision>(session.GetNHibernateSession(), "ExtensionCommandRevision", "ExtensionCommandRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
			}

			/// <summary>
			/// Unwraps the session and hands off to the ISession form, which does the entity check.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetLastRevision(entity, nhSession);
			}

			/// <summary>
			/// Asks the service for the latest revision of entity.Id, naming the table and its id
			/// and revision point columns.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, ISession session)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetLastRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision>(session, "ExtensionCommandRevision", "ExtensionCommandId", "ExtensionCommandRevisionPointId", entity.Id);
			}

			/// <summary>
			/// The entity is never read on this path, so a null entity is accepted; only the
			/// session is checked.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				// session is still a RiaSession here, so this reaches the overload that takes a
				// start point, which checks and unwraps it again; 0 is passed as that start.
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			/// <summary>
			/// Supplies 0 as the start revision point and forwards without any checks.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, ISession session, Guid systemUuid)
			{
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
			}

			/// <summary>
			/// The query uses only the table, the revision point column, the start point and the
			/// system uuid; the entity plays no part, so the result is not narrowed to it.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionCommand entity, ISession session, long startRevisionPointId, Guid systemUuid)
			{
				return RevisionQueryService.GetDeletedEntities<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionCommandRevision>(session, "ExtensionCommandRevision", "ExtensionCommandRevisionPointId", startRevisionPointId, systemUuid);
			}
#region Extension methods for navigating backwards from a ExtensionCommand entity to its Revisions

#endregion

	}
}
