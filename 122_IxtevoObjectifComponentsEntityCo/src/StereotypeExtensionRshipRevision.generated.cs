/*
 * Adds revision queries for the StereotypeExtensionRship entity, all answered by
 * RevisionQueryService from the StereotypeExtensionRshipRevision table. RiaSession overloads turn
 * the RiaSession into an NHibernate session and either forward to an ISession overload or call the
 * service themselves. The lookup by revision point and the last-revision lookup filter on
 * entity.Id, the time-range lookup on entity.Uuid, and the deleted-entities lookup only on a start
 * revision point and a system uuid. The StereotypeExtensionRshipRevision declaration here marks
 * the class serializable and adds IHasUuid.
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
		public partial class StereotypeExtensionRshipRevision : IHasUuid
		{
    }
    public static partial class StereotypeExtensionRshipRevisionExtension
    {
			/// <summary>
			/// Obtains the NHibernate session and delegates; this overload itself checks nothing.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
			}

			/// <summary>
			/// Finds the revision where StereotypeExtensionRshipId equals entity.Id and
			/// StereotypeExtensionRshipRevisionPointId equals revisionPointId.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, ISession session, long revisionPointId)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				// The column names are passed as strings, so renaming the mapped columns means
				// changing these literals as well.
				return RevisionQueryService.GetRevisionByRevisionPointId<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision>(session, "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipId", "StereotypeExtensionRshipRevisionPointId", entity.Id, revisionPointId);
			}

			/// <summary>
			/// Keys on entity.Uuid and names only the revision point column; the two times are
			/// forwarded unchanged.
			/// </summary>
			public static System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				// Must precede the return line, which calls GetNHibernateSession on the session;
				// the entity check comes first.
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return RevisionQueryService.GetRevisionsByRevisionTime<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision>(session.GetNHibernateSession(), "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
			}

			/// <summary>
			/// Hands off to the ISession overload once the session is unwrapped; the entity is
			/// validated there.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetLastRevision(entity, nhSession);
			}

			/// <summary>
			/// Returns the service's most recent revision for entity.Id, naming the relationship
			/// revision table and its id and revision point columns.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, ISession session)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetLastRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision>(session, "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipId", "StereotypeExtensionRshipRevisionPointId", entity.Id);
			}

			/// <summary>
			/// Validates only the session; the entity is not used on this path and may be null.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				// Goes through the RiaSession overload that takes a start point, with 0 as the
				// start, so the null check on session is repeated there.
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			/// <summary>
			/// Forwards with a start revision point of 0; no checks are made.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, ISession session, Guid systemUuid)
			{
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			/// <summary>
			/// Checks and unwraps the session, then passes the caller's start point on to the query
			/// overload.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
			}

			/// <summary>
			/// Only the table, the revision point column, the start point and the system uuid reach
			/// the service; the entity is left out, so the results are not tied to it.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeExtensionRship entity, ISession session, long startRevisionPointId, Guid systemUuid)
			{
				return RevisionQueryService.GetDeletedEntities<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.StereotypeExtensionRshipRevision>(session, "StereotypeExtensionRshipRevision", "StereotypeExtensionRshipRevisionPointId", startRevisionPointId, systemUuid);
			}
#region Extension methods for navigating backwards from a StereotypeExtensionRship entity to its Revisions

#endregion

	}
}
