/*
 * View model for a class aggregation top-most label whose only tracked state is the inherited
 * EntityId; it reads nothing from its view data and reports just that id for observation.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ClassAggregationTopMostLabelViewData))]
    public class ClassAggregationTopMostLabelViewModel : ViewModel
    {
        public ClassAggregationTopMostLabelViewModel()
        {
        }

        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type; nothing is copied
            // afterwards.
            var data = (ClassAggregationTopMostLabelViewData)viewData;
        }

        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            // An empty sequence results when EntityId is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
