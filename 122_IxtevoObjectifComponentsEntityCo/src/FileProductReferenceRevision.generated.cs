/*
 * Adds revision queries to the FileProductReference entity as extension methods over
 * RevisionQueryService, using the FileProductReferenceRevision table. Calls made with a RiaSession
 * unwrap the NHibernate session first, and the ISession forms pass the table name plus the
 * FileProductReferenceId and revision point column names. The lookup by revision point and the
 * last-revision lookup key on entity.Id, the time-range lookup on entity.Uuid, and the
 * deleted-entities lookup on a start revision point and a system uuid only. The
 * FileProductReferenceRevision declaration here marks the class serializable and gives it the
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
		public partial class FileProductReferenceRevision : IElementRevision
		{
    }
    public static partial class FileProductReferenceRevisionExtension
    {
			/// <summary>
			/// Only unwraps and delegates; a null entity is caught by the ISession overload.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
			}

			/// <summary>
			/// Looks up the single revision of this reference at revisionPointId, with entity.Id
			/// matched against FileProductReferenceId.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ISession session, long revisionPointId)
			{
				// Both public paths to this lookup end here, so this is the one entity check for
				// them.
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetRevisionByRevisionPointId<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision>(session, "FileProductReferenceRevision", "FileProductReferenceId", "FileProductReferenceRevisionPointId", entity.Id, revisionPointId);
			}

			/// <summary>
			/// Uses entity.Uuid rather than entity.Id and passes just the revision point column
			/// together with the start and end times.
			/// </summary>
			public static System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				// Guards the GetNHibernateSession call in the return statement; it runs after the
				// entity check.
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return RevisionQueryService.GetRevisionsByRevisionTime<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision>(session.GetNHibernateSession(), "FileProductReferenceRevision", "FileProductReferenceRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
			}

			/// <summary>
			/// Unwraps the session and defers to the ISession overload, which validates the entity.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetLastRevision(entity, nhSession);
			}

			/// <summary>
			/// Requests the newest revision of entity.Id from the service, naming the
			/// FileProductReferenceRevision table and its id and revision point columns.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ISession session)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetLastRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision>(session, "FileProductReferenceRevision", "FileProductReferenceId", "FileProductReferenceRevisionPointId", entity.Id);
			}

			/// <summary>
			/// A null entity is allowed here, since the entity is never passed to the service.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				// Resolves to the RiaSession overload with a start point, since session keeps its
				// RiaSession type; 0 becomes the start and the session is checked again.
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			/// <summary>
			/// Fills in 0 as the start revision point; nothing is validated on this path.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ISession session, Guid systemUuid)
			{
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			/// <summary>
			/// Checks the session and unwraps it before reaching the ISession overload that runs
			/// the query.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
			}

			/// <summary>
			/// The service call takes the table, the revision point column, startRevisionPointId
			/// and systemUuid; the entity is absent, so the results are not specific to it.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.FileProductReference entity, ISession session, long startRevisionPointId, Guid systemUuid)
			{
				return RevisionQueryService.GetDeletedEntities<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FileProductReferenceRevision>(session, "FileProductReferenceRevision", "FileProductReferenceRevisionPointId", startRevisionPointId, systemUuid);
			}
#region Extension methods for navigating backwards from a FileProductReference entity to its Revisions

#endregion

	}
}
