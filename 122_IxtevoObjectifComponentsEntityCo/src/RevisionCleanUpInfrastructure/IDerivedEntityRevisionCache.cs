using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RevisionCleanUpInfrastructure
{
	/// <summary>
	/// Adds lookups that return the original ids gathered for a set of entity types, either from
	/// the current iteration only or across all iterations.
	/// </summary>
	internal interface IDerivedEntityRevisionCache : IEntityRevisionCache
	{
		/// <summary>
		/// Retrieves revisions (entities) from cache by given entity types within the LATEST ITERATION only.
		/// </summary>
		/// <param name="entityTypes">A list with the entity types that will be used to retrieve from cache</param>
		/// <param name="entityOriginalIds">A list of <see cref="T:System.Int64"/> representing the original ids of cached revision instances.</param>
		/// <returns>returns false in case the cache does not contain an internal cache item of the high-level entity,
		/// OR the internal revision collection used to hold revisions of the requested type</returns>
		/// <remarks>This includes entities that were removed using the "delete" operation.</remarks>
		bool TryGetCurrentIterationEntityOriginalIdsByEntityTypes(IList<string> entityTypes, out List<long> entityOriginalIds);

		/// <summary>
		/// Retrieves revisions (entities) from cache by given entity types within the LATEST ITERATION only.
		/// </summary>
		/// <param name="entityTypes">A list with the entity types that will be used to retrieve from cache</param>
		/// <param name="entityOriginalIds">A list of <see cref="T:System.Int64"/> representing the original ids of cached revision instances.</param>
		/// <returns>returns false in case the cache does not contain an internal cache item of the high-level entity,
		/// OR the internal revision collection used to hold revisions of the requested type</returns>
		/// <remarks>This includes entities that were removed using the "hard delete" operation.</remarks>
		bool TryGetEntityOriginalIdsByEntityTypes(IList<string> entityTypes, out List<long> entityOriginalIds);

	}
}
