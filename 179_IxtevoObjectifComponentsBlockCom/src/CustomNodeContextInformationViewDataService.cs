/*
 * Supplies the view data service for CustomNodeContextInformationViewData, with object as both the
 * entity and the revision type. Both overrides have empty bodies. Whichever one is called leaves
 * the view data it receives exactly as it was, regardless of depth, filter, parent or source.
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
	public class CustomNodeContextInformationViewDataService : EntityAndRevisionViewDataServiceBase<CustomNodeContextInformationViewData, 
		object, object
	>
    {
        #region Protected Methods

        protected override void CopyFromEntity(
            RiaSession session, 
            CustomNodeContextInformationViewData resultViewData, 
            object parentEntity, 
            object sourceEntity,
            System.Type entityType,
            int depth, 
            IEnumerable<Filter> filter
        )
        {
        }

        protected override void CopyFromEntityRevision(
            RiaSession session, 
            CustomNodeContextInformationViewData resultViewData, 
            object parentEntity,
            object sourceEntity,
            int depth, 
            IEnumerable<Filter> filter
        )
        {
        }


        #endregion
    }
}
