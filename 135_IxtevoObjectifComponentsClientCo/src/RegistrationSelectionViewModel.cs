/*
 * View model with no state of its own. Validate does nothing, and both copy methods only cast
 * their argument to RegistrationSelectionViewData, which throws InvalidCastException for any other
 * ViewData. The only observed entity is EntityId, and only when it is not null.
 */
using Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClientComponent.ProductlineClientViewModels
{
    [ViewModel(typeof(RegistrationSelectionViewData))]
    public class RegistrationSelectionViewModel : ValidatingViewModel
    {
        public RegistrationSelectionViewModel()
        {
        }

        protected override void Validate()
        {
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
			var registrationSelectionViewData = (RegistrationSelectionViewData)viewData;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
			var registrationSelectionViewData = (RegistrationSelectionViewData)viewData;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
