using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	/// <summary>This class is responsible for Web Service API related tasks
	/// to create, read, update, delete CustomElement per ViewData
	/// </summary>
	public class CustomElementHistoryDialogDataService :
		EntityAndRevisionViewDataServiceBase<CustomElementHistoryDialogData, CustomElement, CustomElementRevision>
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
        /// <param name="entityType">The type of the association to copy from the parent entity; null if association is not part of parent entity</param>
        /// <param name="depth">The maximum depth of recursion. Note that following association leaves always their parent object, but may recurse based on the session copy depth value.
        /// <br />The copy depth akademy protect the application from runaway complex graphs or recursive relations.</param>
        /// <param name="filter">A filter defining which objects and attributes should be ommitted</param>		
        protected override void CopyFromEntity(RiaSession session, CustomElementHistoryDialogData resultViewData, object parentEntity, CustomElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The child depth is computed but the history entries below receive the full depth.
            var childDepth = Math.Max(0, depth - 1);
			// With no source entity the cursor stays an empty list, so HistoryEntries is still
			// set, to an empty collection.
			IEnumerable<CustomElementRevision> historyEntriesCursor = new List<CustomElementRevision>();
            if (sourceEntity != null)
            {
				// The fixed bounds from the year 1800 to the year 2100 take in every revision
				// whose time falls inside them, in effect the whole history of the element.
				historyEntriesCursor = sourceEntity.GetRevisionsByRevisionTime(session, new System.DateTime(1800,1,1), new System.DateTime(2100,1,1));
            }
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only at depth 1.
                if (depth == 1)
                {
                    var sourceEntityEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityEntityId);
                }
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Block != null)
                {
                    // The owner id comes from the block of the element; without a block and
                    // without a source it falls back to the parent entity below.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // Each revision becomes one CustomElementHistoryEntryViewData, so the dialog shows one
            // row per saved revision.
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<CustomElementHistoryEntryViewData>(session, historyEntriesCursor, depth, filter);
        }
        /// <summary>
        /// Copies the revision data over to view data
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData">The target view data</param>
        /// <param name="parentEntity">The logical parent entity of the source entity</param>
        /// <param name="sourceEntity">The data source</param>
        /// <param name="depth">The maximum depth of recursion. Note that following association leaves always their parent object, but may recurse based on the session copy depth value.
        /// <br />The copy depth akademy protect the application from runaway complex graphs or recursive relations.</param>
        /// <param name="filter">A filter defining which objects and attributes should be ommitted</param>		
        protected override void CopyFromEntityRevision(RiaSession session, CustomElementHistoryDialogData resultViewData, object parentEntity, CustomElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);
			IEnumerable<CustomElementRevision> historyEntriesCursor = new List<CustomElementRevision>();
            if (sourceEntity != null)
            {
				// A revision reads the history again through the same time range, so the dialog
				// for a revision also lists all revisions the query returns.
				historyEntriesCursor = sourceEntity.GetRevisionsByRevisionTime(session, new System.DateTime(1800,1,1), new System.DateTime(2100,1,1));
            }
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var sourceEntityEntityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, sourceEntityEntityId);
                }
                // No owner id is set when the dialog is built from a revision.
                resultViewData.Name = sourceEntity.Instance.Name;
            }
            resultViewData.HistoryEntries = ViewDataServiceFactory.QueryViewDataCollection<CustomElementHistoryEntryViewData>(session, historyEntriesCursor, depth, filter);
        }
	}
}
