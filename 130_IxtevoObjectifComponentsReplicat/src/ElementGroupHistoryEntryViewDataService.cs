using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	/// <summary>
	/// Provides a domain services class for <see cref="ElementGroupHistoryEntryViewData"/>
	/// </summary>
	public class ElementGroupHistoryEntryViewDataService : RevisionViewDataServiceBase<ElementGroupHistoryEntryViewData, ElementGroupRevision>
	{
		/// <summary>
		/// Initializes a view data from an entity revision. The members of the given <paramref name="resultViewData"/> 
		/// will be set to the same values as the corresponding members of the given <paramref name="sourceEntity"/>.
		/// </summary>
		/// <param name="session">The session used to load related entities and check user permissions.</param>
		/// <param name="resultViewData">The view data to be initialized with data of the given <paramref name="sourceEntity"/>.</param>
		/// <param name="parentEntity">The entity that holds the <paramref name="sourceEntity"/>.</param>
		/// <param name="sourceEntity">The entity that holds information that should be copied into the given <paramref name="resultViewData"/>.</param>
		/// <param name="depth">Up to which level of nested view data objects should be initialized.</param>
		/// <param name="filter">Filter of search when filling resultViewData.</param>
		protected override void CopyFromEntityRevision(RiaSession session, ElementGroupHistoryEntryViewData resultViewData, object parentEntity,
													   ElementGroupRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Clamped so a depth of zero or less never yields a negative value.
			var remainingDepth = Math.Max(0, depth - 1);

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grand child counts are fetched only at depth 1, but they are not passed to the
				// query below.
				if (depth == 1)
				{
					var id = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, id);
				}

				// The entry view is built from the group revision itself, and a null revision
				// leaves it unset.
				resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity, depth, filter);
			}
		}
	}
}
