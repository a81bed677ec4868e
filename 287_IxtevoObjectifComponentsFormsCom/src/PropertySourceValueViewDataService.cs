/*
 * Builds property source value view data. Its only override has an empty body, so it copies
 * nothing from the source entity and the result keeps only what its base class sets.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    public class PropertySourceValueViewDataService : EntityViewDataServiceBase<
                            PropertySourceValueViewData,
                            object>
    {
        protected override void CopyFromEntity(
            RiaSession session, 
            PropertySourceValueViewData resultViewData, 
            object parentEntity, 
            object sourceEntity, 
            System.Type entityType, 
            int depth, 
            IEnumerable<Filter> filter)
        {
        }
    }
}
