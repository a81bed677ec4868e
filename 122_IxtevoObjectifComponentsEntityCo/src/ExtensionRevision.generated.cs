/*
 * Adds revision queries to the Extension entity as extension methods backed by
 * RevisionQueryService. The RiaSession overloads unwrap the NHibernate session and forward to
 * ISession overloads, which pass the ExtensionRevision table name and its id and revision point
 * column names. Revision-point and last-revision lookups use entity.Id, the time-range lookup uses
 * entity.Uuid and has only a RiaSession form, and the deleted-entities lookup is driven by a start
 * revision point and a system uuid rather than by the entity. The ExtensionRevision declaration
 * here attaches IElement and IElementDiagramInformation but no revisioned-type attribute.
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
		public partial class ExtensionRevision : IElement, IElementDiagramInformation
		{
    }
    public static partial class ExtensionRevisionExtension
    {
			/// <summary>
			/// No check on entity or session here; the entity check runs only once the ISession
			/// overload is reached.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetRevisionByRevisionPointId(entity, nhSession, revisionPointId);
			}

			/// <summary>
			/// Matches entity.Id against ExtensionId and revisionPointId against
			/// ExtensionRevisionPointId to select one revision of this extension.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ISession session, long revisionPointId)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetRevisionByRevisionPointId<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", entity.Id, revisionPointId);
			}

			/// <summary>
			/// Unlike the lookups by point, this passes entity.Uuid and only the revision point
			/// column, with the two time bounds handed through unchanged.
			/// </summary>
			public static System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return RevisionQueryService.GetRevisionsByRevisionTime<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(session.GetNHibernateSession(), "ExtensionRevision", "ExtensionRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
			}

			/// <summary>
			/// Forwards to the ISession overload after unwrapping; that overload rejects a null
			/// entity.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, Ixtevo.RiaFramework.RiaServices.RiaSession session)
			{
				ISession nhSession = session.GetNHibernateSession();
				return GetLastRevision(entity, nhSession);
			}

			/// <summary>
			/// Returns what the service finds as the latest revision for entity.Id in the
			/// ExtensionRevision table.
			/// </summary>
			public static Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ISession session)
			{
				if (entity == null)
				{
					throw new ArgumentException("Entity cannot be null.", "entity");
				}
				return RevisionQueryService.GetLastRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(session, "ExtensionRevision", "ExtensionId", "ExtensionRevisionPointId", entity.Id);
			}

			/// <summary>
			/// The entity is only the receiver of the extension call and is not checked or used
			/// further down this chain.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				// Because session is typed RiaSession, this resolves to the overload with a start
				// point, so the session is checked a second time before unwrapping.
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			/// <summary>
			/// Starts from revision point 0 and forwards; neither argument is checked here.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ISession session, Guid systemUuid)
			{
				return GetDeletedEntities(entity, session, 0L, systemUuid);
			}

			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, Ixtevo.RiaFramework.RiaServices.RiaSession session, long startRevisionPointId, Guid systemUuid)
			{
				if (session == null)
				{
					throw new ArgumentException("RiaSession cannot be null.", "session");
				}
				return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
			}

			/// <summary>
			/// The entity is dropped at this step: the service receives only the table, the
			/// revision point column, the start point and the system uuid.
			/// </summary>
			public static IEnumerable<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.Extension entity, ISession session, long startRevisionPointId, Guid systemUuid)
			{
				return RevisionQueryService.GetDeletedEntities<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ExtensionRevision>(session, "ExtensionRevision", "ExtensionRevisionPointId", startRevisionPointId, systemUuid);
			}
#region Extension methods for navigating backwards from a Extension entity to its Revisions

#endregion

	}
}
