using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>This class is responsible for Web Service API related tasks
	/// to create, read, update, delete CustomElement per ViewData
	/// </summary>
	public class CustomElementHistoryEntryViewDataService :
		RevisionViewDataServiceBase<CustomElementHistoryEntryViewData, CustomElementRevision>
	{
        /// <summary>
        /// Copies the data over from the database entities to the view data
        /// <br />Copy values and IObservableViewData structures. 
        /// <br />Recurse for entity associations based on depth, controlled by framework session. 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The logical parent entity of the source entity</param>
        /// <param name="sourceEntity">The data source</param>
        /// <param name="depth">The maximum depth of recursion. Note that following association leaves always their parent object, but may recurse based on the session copy depth value.
        /// <br />The copy depth akademy protect the application from runaway complex graphs or recursive relations.</param>
        /// <param name="filter">A filter defining which objects and attributes should be ommitted</param>		
        protected override void CopyFromEntityRevision(RiaSession session, CustomElementHistoryEntryViewData resultViewData, object parentEntity, CustomElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The child depth is computed but not passed on; the nested view data is queried with
            // the same depth.
            var childDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1, the last level that is copied.
                if (depth == 1)
                {
                    var sourceEntityEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityEntityId);
                }
                // The history entry view is built from the element the revision wraps, not from
                // the revision itself.
                resultViewData.ElementHistoryEntryView = ViewDataServiceFactory.QueryViewData<ElementHistoryEntryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
	}
}
