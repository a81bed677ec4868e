using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
	/// <summary>
	/// Per-type cache for one cleanup run; the revisions it collects are removed from the database
	/// in one step through DeleteRevisions.
	/// </summary>
	internal interface IEntityRevisionCache
	{
		/// <summary>
		/// Adds a collection of revisions to this cache.
		/// </summary>
		/// <remarks>The revisions contained in this cache are only available until the iteration ends.</remarks>
		/// <typeparam name="TRevisionType">The <see cref="IRevision"/> type.</typeparam>
		/// <param name="revisionsToAdd">The list of revisions to cache.</param>
		/// <returns>A list of <see cref="long"/> values representing the original ids of cached revision instances.</returns>
		List<long> AddRevisionsToCache<TRevisionType>(IList<TRevisionType> revisionsToAdd)
			where TRevisionType : class, IRevision;

		/// <summary>
		/// Checks if a given <see cref="IRevision"/> instance is known to the revision cache.
		/// </summary>
		/// <typeparam name="TRevisionType">Type of the <see cref="IRevision"/></typeparam>
		/// <param name="revision">The revision instance</param>
		/// <returns>True or false</returns>
		bool ContainsRevision<TRevisionType>(TRevisionType revision) where TRevisionType : class, IRevision;

		/// <summary>
		/// Checks if a given <see cref="long"/> value is known to this revision cache.
		/// </summary>
		/// <returns>True or false</returns>
		bool ContainsVersionedEntity(long entityOriginalId);

		/// <summary>
		/// Deletes all revisions from the database that have been added to this cache.
		/// </summary>
		/// <param name="session">The NHibernate session to use.</param>
		void DeleteRevisions(ISession session);

		/// <summary>
		/// Resets the deletion flags for all removed edited and affected revisions.
		/// </summary>
		void ResetDeletedRevisionStubFlags();

		/// <summary>
		/// Gets all <see cref="long"/> values representing the original ids of all cached revision instances.
		/// </summary>
		List<long> GetEntityOriginalIds();

		/// <summary>
		/// Gets the type name of this cache.
		/// </summary>
		string GetTypeName();

		/// <summary>
		/// Gets the number of entries cached.
		/// </summary>
		long GetCount();

		/// <summary>
		/// Cleans up the current iteration cache.
		/// </summary>
		/// <remarks>All individual revision collections (and their revisions) are discarded. Tracking information (i.e. ignore for deletion) stays intact.</remarks>
		void CleanUpCurrentIterationCache();

		/// <summary>
		/// Returns a collection of <see cref="IRevision"/> instances which reference a versioned entity denoted by its original id and type.
		/// </summary>
		/// <typeparam name="TRevisionType">The <see cref="IRevision"/> type.</typeparam>
		/// <param name="revisionOriginalEntityId">The original entity id.</param>
		/// <returns>A collection of referencing <see cref="IRevision"/> instances.</returns>
		IList<TRevisionType> GetInstancesOfRevision<TRevisionType>(long revisionOriginalEntityId)
			where TRevisionType : class, IRevision;

		/// <summary>
		/// Returns a <see cref="IRevision"/> of a certain type with a given id.
		/// </summary>
		/// <typeparam name="TRevisionType">The <see cref="IRevision"/> type.</typeparam>
		/// <param name="revisionInstanceId">The <see cref="IRevision"/> (of the revision entity) id.</param>
		/// <returns>A <see cref="IRevision"/>.</returns>
		TRevisionType GetInstanceOfRevision<TRevisionType>(long revisionInstanceId) where TRevisionType : class, IRevision;

		/// <summary>
		/// A collection of the names of all unique properties in the <see cref="IRevision"/> of a certain type
		/// </summary>
		/// <param name="revisionType">The <see cref="IRevision"/> type.</param>
		/// <returns>A collection of the names of unique properties.</returns>
		List<string> GetEntityUniqueIdentifiers(System.Type revisionType);
	}
}
