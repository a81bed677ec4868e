/*
 * View model for the context of the apply-pattern dialog, bound to ApplyPatternContextViewData
 * through the ViewModel attribute. It keeps no state of its own, and the entity it observes is at
 * most its own.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    /// <summary>
    /// ViewModel representing the context of apply pattern dialog.
    /// </summary>
    [ViewModel(typeof(ApplyPatternContextViewData))]
    public class ApplyPatternContextViewModel : ValidatingViewModel
    {
        public ApplyPatternContextViewModel()
        {
        }

        protected override void Validate()
        {
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ApplyPatternContextViewData) viewData;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ApplyPatternContextViewData) viewData;
        }

        /// <summary>
        /// Yields nothing while EntityId is null, so an uninitialized context watches no entity;
        /// otherwise it yields exactly that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
