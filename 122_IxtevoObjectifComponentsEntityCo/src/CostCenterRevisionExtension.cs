namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions{
using System;
using System.Collections;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

#region Extension class 'CostCenterRevisionExtension'
/// <summary>
/// Query extensions for CostCenter history. The RiaSession overloads unwrap and delegate to the
/// ISession overloads, where the entity checks and query calls live.
/// </summary>
public static class CostCenterRevisionExtension
{
	#region Query methods
	
	/// <summary>
	/// Returns a representation of the specified Entities.CostCenter entity at the specified RevisionPointId.
	/// </summary>
	/// <param name="entity">The Entities.CostCenter entity to query a revision for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="revisionPointId">The ID of the RevisionPoint to query a revision for.</param>
	/// <returns>A revision of the Entities.CostCenter entity valid at the specified RevisionPointId.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, RiaSession session, long revisionPointId)
	{
		// The RiaSession is dereferenced without a null check. Only the entity is validated, in
		// the overload called next.
		ISession sess = session.GetNHibernateSession();
		
		return GetRevisionByRevisionPointId(entity, sess, revisionPointId);

	}

	/// <summary>
	/// Returns a representation of the specified Entities.CostCenter entity at the specified RevisionPointId.
	/// </summary>
	/// <param name="entity">The Entities.CostCenter entity to query a revision for.</param>
	/// <param name="session">The NHibernate session used do query the database for revision.</param>
	/// <param name="revisionPointId">The ID of the RevisionPoint to query a revision for.</param>
	/// <returns>A revision of the Entities.CostCenter entity valid at the specified RevisionPointId.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, ISession session, long revisionPointId)
	{
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");

		// Keyed by entity.Id. The revision name and column strings must match the
		// CostCenterRevision mapping, or the lookup returns nothing.
		return RevisionQueryService.GetRevisionByRevisionPointId<CostCenterRevision>(session, "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", entity.Id, revisionPointId);
	}

	/// <summary>
	/// Returns a list of all revisions for the Entities.CostCenter entity, that are alive between the specified RevisionPoint.Time's The list may be empty but not null.
	/// </summary>
	/// <param name="entity">The Entities.CostCenter entity to query revisions for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionTime">The start time used for querying revisions.</param>
	/// <param name="endRevisionTime">The end time used for querying revisions.</param>
	/// <returns>A list of all revisions for the Entities.CostCenter entity, that are alive between the specified RevisionPoint.Time's The list may be empty but not null.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> or <paramref name="session"/> parameter is null.</exception>
	public static System.Collections.ObjectModel.ReadOnlyCollection<CostCenterRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	{
		// Both arguments are validated before the session is unwrapped.
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");

		// The time-span query is keyed by Uuid rather than Id, so it needs only the revision point
		// column.
		return RevisionQueryService.GetRevisionsByRevisionTime<CostCenterRevision>(session.GetNHibernateSession(), "CostCenterRevision", "CostCenterRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
	}
	
	/// <summary>
	/// Returns the last revision of the specified Entities.CostCenter entity.
	/// </summary>
	/// <param name="entity">The Entities.CostCenter entity to query a revision for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <returns>The last revision of the Entities.CostCenter entity.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, RiaSession session)
	{
		// No session check here. A null entity is rejected by the ISession overload.
		ISession sess = session.GetNHibernateSession();
		
		return GetLastRevision(entity, sess);

	}

	/// <summary>
	/// Returns the last revision of the specified Entities.CostCenter entity.
	/// </summary>
	/// <param name="entity">The Entities.CostCenter entity to query a revision for.</param>
	/// <param name="session">The session hibernate session to use for querying the last revision.</param>
	/// <returns>The last revision of the Entities.CostCenter entity.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, ISession session)
	{
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");

		// Uses the same Id key and column names as the point lookup. Several matches surface as
		// the documented InvalidOperationException.
		return RevisionQueryService.GetLastRevision<CostCenterRevision>(session, "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", entity.Id);
	}

	/// <summary>
	/// Returns a list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenter entity specifying the Entities.CostCenter entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="session"/> is null.</exception>
	public static System.Collections.Generic.IEnumerable<CostCenterRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, RiaSession session, Guid systemUuid)
	{
		// Start point 0 means all deleted CostCenters for the system are returned.
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");
		// This routes through the RiaSession overload with a start point, which repeats the null
		// check.
		return GetDeletedEntities(entity, session, 0, systemUuid);
	}

	/// <summary>
	/// Returns a list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenter entity specifying the Entities.CostCenter entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.</returns>
	public static System.Collections.Generic.IEnumerable<CostCenterRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, ISession session, Guid systemUuid)
	{
		// The start point defaults to 0. The session is not checked here.
		return GetDeletedEntities(entity, session, 0, systemUuid);
	}
	
	/// <summary>
	/// Returns a list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenter entity specifying the Entities.CostCenter entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionPointId">The first RevisionPoint id.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="session"/> is null.</exception>
	public static System.Collections.Generic.IEnumerable<CostCenterRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
	{
		// The session must be checked before GetNHibernateSession runs.
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");
		return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
	}
	
	/// <summary>
	/// Returns a list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenter entity specifying the Entities.CostCenter entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionPointId">The first RevisionPoint id.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenter entities which have been deleted between the given RevisionPoint ids.</returns>
	public static System.Collections.Generic.IEnumerable<CostCenterRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter entity, ISession session, long startRevisionPointId, Guid systemUuid)
	{
		// The entity instance is not used in the query. It only selects this overload by its type.
		return RevisionQueryService.GetDeletedEntities<CostCenterRevision>(session, "CostCenterRevision", "CostCenterRevisionPointId", startRevisionPointId, systemUuid);
	}
	
	#endregion
}
#endregion
}
