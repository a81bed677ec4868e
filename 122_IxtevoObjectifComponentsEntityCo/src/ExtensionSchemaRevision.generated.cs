/*
 * Adds revision queries for the ExtensionSchema entity, resolved by RevisionQueryService against
 * the ExtensionSchemaRevision table. Each RiaSession overload either unwraps the NHibernate
 * session and calls its ISession twin or, for the time-range query, calls the service directly.
 * Lookups by revision point and for the last revision filter on entity.Id with the
 * ExtensionSchemaId column, the time-range query uses entity.Uuid, and the deleted-entities query
 * takes only a start revision point and a system uuid. The ExtensionSchemaRevision declaration
 * here only marks the class serializable and adds the IExtension interface.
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
		public partial class ExtensionSchemaRevision : IExtension
		{
    }
    public static partial class ExtensionSchemaRevisionExtension
    {
			/// <summary>
			/// Converts the RiaSession to its NHibernate session and delegates, leaving all checks
			/// to the overload below.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
			}

			/// <summary>
			/// Selects the revision whose ExtensionSchemaId equals entity.Id and whose
			/// ExtensionSchemaRevisionPointId equals revisionPointId.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, ISession session, long revisionPointId)
			{
				// Checked before entity.Id is read, so a null entity surfaces as ArgumentException
				// and not as NullReferenceException.
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetRevisionByRevisionPointId<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision>(session, "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", entity.Id, revisionPointId);
			}

			/// <summary>
			/// Filters by entity.Uuid over the given time window; this query names no id column,
			/// only ExtensionSchemaRevisionPointId.
			/// </summary>
			public static System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				// Needed because the session is dereferenced in the return line; the entity check
				// comes first, so with both null the entity error is the one thrown.
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return RevisionQueryService.GetRevisionsByRevisionTime<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision>(session.GetNHibernateSession(), "ExtensionSchemaRevision", "ExtensionSchemaRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
			}

			/// <summary>
			/// Delegates to the ISession form after unwrapping the session.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetLastRevision(entity, nhSession);
			}

			/// <summary>
			/// Returns the service's latest revision for entity.Id, identified by the
			/// ExtensionSchemaId and ExtensionSchemaRevisionPointId columns.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, ISession session)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetLastRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision>(session, "ExtensionSchemaRevision", "ExtensionSchemaId", "ExtensionSchemaRevisionPointId", entity.Id);
			}

			/// <summary>
			/// Only the session is validated; the entity may be null because nothing down this
			/// chain reads it.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				// Calls the RiaSession overload that takes a start point, with 0 as the start, so
				// the session check runs twice on this path.
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			/// <summary>
			/// Forwards with 0 as the start revision point and performs no checks.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, ISession session, Guid systemUuid)
			{
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
			}

			/// <summary>
			/// Passes the ExtensionSchemaRevision table and revision point column with the start
			/// point and system uuid; the entity is not among the arguments, so results are not
			/// limited to it.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.ExtensionSchema entity, ISession session, long startRevisionPointId, Guid systemUuid)
			{
				return RevisionQueryService.GetDeletedEntities<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionSchemaRevision>(session, "ExtensionSchemaRevision", "ExtensionSchemaRevisionPointId", startRevisionPointId, systemUuid);
			}
#region Extension methods for navigating backwards from a ExtensionSchema entity to its Revisions

#endregion

	}
}
