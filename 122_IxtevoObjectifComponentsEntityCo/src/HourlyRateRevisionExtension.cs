/*
 * Extension methods that fetch HourlyRateRevision records for an HourlyRate by revision point, by
 * time range, as the last revision, or as deleted entries. The RiaSession overloads unwrap the
 * NHibernate session and forward to the ISession overloads, which check arguments and call
 * RevisionQueryService with the revision type name and the names of its id and revision-point
 * properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NHibernate.Type;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
public static class  HourlyRateRevisionExtension
{
	#region Revision Helper methods

	/// <summary>
	/// Unwraps the session first; the entity null check is left to the ISession overload.
	/// </summary>
	public static HourlyRateRevision GetRevisionByRevisionPointId(this HourlyRate entity, RiaSession session, long revisionPointId)
	{
		NHibernate.ISession nhSession = session.GetNHibernateSession();
		return entity.GetRevisionByRevisionPointId(nhSession, revisionPointId);
	}

	public static HourlyRateRevision GetRevisionByRevisionPointId(this HourlyRate entity, NHibernate.ISession session, long revisionPointId)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		// Matches the revision by entity.Id together with revisionPointId.
		return RevisionQueryService.GetRevisionByRevisionPointId<HourlyRateRevision>(session, "HourlyRateRevision", "HourlyRateId", "HourlyRateRevisionPointId", entity.Id, revisionPointId);
	}

	/// <summary>
	/// Rejects a null entity or session, then matches on entity.Uuid rather than Id.
	/// </summary>
	public static ReadOnlyCollection<HourlyRateRevision> GetRevisionsByRevisionTime(this HourlyRate entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return RevisionQueryService.GetRevisionsByRevisionTime<HourlyRateRevision>(session.GetNHibernateSession(), "HourlyRateRevision", "HourlyRateRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
	}

	/// <summary>
	/// Forwards to the ISession overload, which performs the entity null check.
	/// </summary>
	public static HourlyRateRevision GetLastRevision(this HourlyRate entity, RiaSession session)
	{
		NHibernate.ISession nhSession = session.GetNHibernateSession();
		return entity.GetLastRevision(nhSession);
	}
	public static HourlyRateRevision GetLastRevision(this HourlyRate entity, NHibernate.ISession session)
	{
		if (entity == null)
		{
			throw new ArgumentException("Entity cannot be null.", "entity");
		}
		// Limits the search to revisions whose HourlyRateId equals entity.Id.
		return RevisionQueryService.GetLastRevision<HourlyRateRevision>(session, "HourlyRateRevision", "HourlyRateId", "HourlyRateRevisionPointId", entity.Id);
	}

	/// <summary>
	/// Starts from revision point 0, the same as passing 0L to the four-argument overload.
	/// </summary>
	public static IEnumerable<HourlyRateRevision> GetDeletedEntities(this HourlyRate entity, RiaSession session, Guid systemUuid)
	{
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return entity.GetDeletedEntities(session, 0L, systemUuid);
	}
	public static IEnumerable<HourlyRateRevision> GetDeletedEntities(this HourlyRate entity, NHibernate.ISession session, Guid systemUuid)
	{
		return entity.GetDeletedEntities(session, 0L, systemUuid);
	}

	/// <summary>
	/// Rejects a null RiaSession before unwrapping it for the ISession overload.
	/// </summary>
	public static IEnumerable<HourlyRateRevision> GetDeletedEntities(this HourlyRate entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
	{
		if (session == null)
		{
			throw new ArgumentException("RiaSession cannot be null.", "session");
		}
		return entity.GetDeletedEntities(session.GetNHibernateSession(), startRevisionPointId, systemUuid);
	}
	public static IEnumerable<HourlyRateRevision> GetDeletedEntities(this HourlyRate entity, NHibernate.ISession session, long startRevisionPointId, Guid systemUuid)
	{
		// Filters by start revision point and systemUuid only.
		return RevisionQueryService.GetDeletedEntities<HourlyRateRevision>(session, "HourlyRateRevision", "HourlyRateRevisionPointId", startRevisionPointId, systemUuid);
	}
	#endregion
}
}
