/*
 * Supplies a view data service for ElementUsageContextEntryViewData with entities typed as object
 * and no revision side. Its CopyFromEntity has an empty body, so the view data passed in is left
 * unchanged.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	#region References

	using System.Collections.Generic;
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;

	#endregion
	public class ElementUsageContextEntryViewDataService : EntityViewDataServiceBase<ElementUsageContextEntryViewData, 
		object
	>
    {
        #region Protected Methods

        protected override void CopyFromEntity(
            RiaSession session, 
            ElementUsageContextEntryViewData resultViewData, 
            object parentEntity, 
            object sourceEntity,
            System.Type entityType,
            int depth, 
            IEnumerable<Filter> filter
        )
        {
        }


        #endregion
    }
}
