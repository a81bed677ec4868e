using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// View model describing an owns relationship.
    /// </summary>
    [ViewModel(typeof(OwnsRelationshipViewData))]
    public class OwnsRelationshipViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OwnsRelationshipViewModel" /> class.
        /// </summary>
        public OwnsRelationshipViewModel()
        {
        }

        /// <summary>
        /// See base class overview.
        /// </summary>
        protected override void Validate()
        {
        }

        /// <summary>
        /// See base class for overview.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Use this function to update the view model with data from the corresponding view data.
            var typedData = (OwnsRelationshipViewData)viewData;
        }

        /// <summary>
        /// See base class for overview
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Use this function to update the corresponding view data with data from this view model.
            OwnsRelationshipViewData typedViewData = (OwnsRelationshipViewData)viewData;
        }

        /// <summary>
        /// See base class overview
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the relationship's own entity is observed, since this view model copies no
            // other data.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
