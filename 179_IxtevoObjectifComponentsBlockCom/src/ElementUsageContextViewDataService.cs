/*
 * Fills ElementUsageContextViewData by setting its single property UsageEntries, which
 * ViewDataServiceFactory converts into entry view data.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	#region References

	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;

	#endregion
	public class ElementUsageContextViewDataService : EntityViewDataServiceBase<ElementUsageContextViewData, 
		object
	>
    {
        #region Protected Methods

        protected override void CopyFromEntity(
            RiaSession session, 
            ElementUsageContextViewData resultViewData, 
            object parentEntity, 
            object sourceEntity,
            System.Type entityType,
            int depth, 
            IEnumerable<Filter> filter
        )
        {

            int childDepth = System.Math.Max(0, depth - 1);
			#region UsageEntries Child Handling

			// Nothing is added to this list and sourceEntity is never read, so UsageEntries is
			// always built from an empty sequence.
			IEnumerable<object> usageEntriesItems = new List<object>();



			#endregion


            #region ViewData Properties

			// Unlike the block diagram service, no grand-child counts argument is passed here,
			// only session, items, depth and filter.
			resultViewData.UsageEntries = ViewDataServiceFactory.QueryViewDataCollection<ElementUsageContextEntryViewData>(
				session, 
				usageEntriesItems, 
				depth
				, filter
			);




            #endregion
        }


        #endregion
    }
}
