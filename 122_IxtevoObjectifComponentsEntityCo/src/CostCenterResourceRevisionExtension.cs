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

#region Extension class 'CostCenterResourceRevisionExtension'
/// <summary>
/// Query extensions for CostCenterResource history. The RiaSession overloads delegate to the
/// ISession overloads, which hold the checks.
/// </summary>
public static class CostCenterResourceRevisionExtension
{
	#region Query methods
	
	/// <summary>
	/// Returns a representation of the specified Entities.CostCenterResource entity at the specified RevisionPointId.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterResource entity to query a revision for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="revisionPointId">The ID of the RevisionPoint to query a revision for.</param>
	/// <returns>A revision of the Entities.CostCenterResource entity valid at the specified RevisionPointId.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterResourceRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, RiaSession session, long revisionPointId)
	{
		// The RiaSession is unwrapped without a null check. Entity validation follows in the
		// ISession overload.
		ISession sess = session.GetNHibernateSession();
		
		return GetRevisionByRevisionPointId(entity, sess, revisionPointId);

	}

	/// <summary>
	/// Returns a representation of the specified Entities.CostCenterResource entity at the specified RevisionPointId.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterResource entity to query a revision for.</param>
	/// <param name="session">The NHibernate session used do query the database for revision.</param>
	/// <param name="revisionPointId">The ID of the RevisionPoint to query a revision for.</param>
	/// <returns>A revision of the Entities.CostCenterResource entity valid at the specified RevisionPointId.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterResourceRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, ISession session, long revisionPointId)
	{
		// Throws ArgumentException, not ArgumentNullException, matching the documented contract.
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");

		// Keyed by entity.Id. The column names must match the CostCenterResourceRevision mapping.
		return RevisionQueryService.GetRevisionByRevisionPointId<CostCenterResourceRevision>(session, "CostCenterResourceRevision", "CostCenterResourceId", "CostCenterResourceRevisionPointId", entity.Id, revisionPointId);
	}

	/// <summary>
	/// Returns a list of all revisions for the Entities.CostCenterResource entity, that are alive between the specified RevisionPoint.Time's The list may be empty but not null.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterResource entity to query revisions for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionTime">The start time used for querying revisions.</param>
	/// <param name="endRevisionTime">The end time used for querying revisions.</param>
	/// <returns>A list of all revisions for the Entities.CostCenterResource entity, that are alive between the specified RevisionPoint.Time's The list may be empty but not null.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> or <paramref name="session"/> parameter is null.</exception>
	public static System.Collections.ObjectModel.ReadOnlyCollection<CostCenterResourceRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	{
		// Both checks run before any session call.
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");

		// Keyed by Uuid, unlike the Id-based lookups. The result may be empty but never null.
		return RevisionQueryService.GetRevisionsByRevisionTime<CostCenterResourceRevision>(session.GetNHibernateSession(), "CostCenterResourceRevision", "CostCenterResourceRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
	}
	
	/// <summary>
	/// Returns the last revision of the specified Entities.CostCenterResource entity.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterResource entity to query a revision for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <returns>The last revision of the Entities.CostCenterResource entity.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterResourceRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, RiaSession session)
	{
		// The session is dereferenced before any check runs.
		ISession sess = session.GetNHibernateSession();
		
		return GetLastRevision(entity, sess);

	}

	/// <summary>
	/// Returns the last revision of the specified Entities.CostCenterResource entity.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterResource entity to query a revision for.</param>
	/// <param name="session">The session hibernate session to use for querying the last revision.</param>
	/// <returns>The last revision of the Entities.CostCenterResource entity.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterResourceRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, ISession session)
	{
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");

		// Uses the Id key. Duplicate matches raise InvalidOperationException in the query service.
		return RevisionQueryService.GetLastRevision<CostCenterResourceRevision>(session, "CostCenterResourceRevision", "CostCenterResourceId", "CostCenterResourceRevisionPointId", entity.Id);
	}

	/// <summary>
	/// Returns a list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterResource entity specifying the Entities.CostCenterResource entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="session"/> is null.</exception>
	public static System.Collections.Generic.IEnumerable<CostCenterResourceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, RiaSession session, Guid systemUuid)
	{
		// Start point 0 returns every deleted CostCenterResource for the system.
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");
		// This delegates to the RiaSession overload with a start point, which checks the session
		// again.
		return GetDeletedEntities(entity, session, 0, systemUuid);
	}

	/// <summary>
	/// Returns a list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterResource entity specifying the Entities.CostCenterResource entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.</returns>
	public static System.Collections.Generic.IEnumerable<CostCenterResourceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, ISession session, Guid systemUuid)
	{
		// The start point defaults to 0. There is no session check on this path.
		return GetDeletedEntities(entity, session, 0, systemUuid);
	}
	
	/// <summary>
	/// Returns a list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterResource entity specifying the Entities.CostCenterResource entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionPointId">The first RevisionPoint id.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="session"/> is null.</exception>
	public static System.Collections.Generic.IEnumerable<CostCenterResourceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
	{
		// The null check must precede GetNHibernateSession.
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");
		return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
	}
	
	/// <summary>
	/// Returns a list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterResource entity specifying the Entities.CostCenterResource entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionPointId">The first RevisionPoint id.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterResource entities which have been deleted between the given RevisionPoint ids.</returns>
	public static System.Collections.Generic.IEnumerable<CostCenterResourceRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource entity, ISession session, long startRevisionPointId, Guid systemUuid)
	{
		// The entity is not passed to the query. Only its static type picks this overload.
		return RevisionQueryService.GetDeletedEntities<CostCenterResourceRevision>(session, "CostCenterResourceRevision", "CostCenterResourceRevisionPointId", startRevisionPointId, systemUuid);
	}
	
	#endregion
}
#endregion




}
