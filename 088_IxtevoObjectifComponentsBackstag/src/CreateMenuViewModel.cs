/*
 * Binds the create-menu entry of the backstage to CreateMenuViewData. It carries no state of its
 * own beyond its entity id.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CreateMenuViewData))]
    public class CreateMenuViewModel : ViewModel
    {
        public CreateMenuViewModel()
        {
        }

        /// <summary>
        /// Only casts the data. No fields are copied, and a different data type throws
        /// InvalidCastException.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CreateMenuViewData)viewData;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
    }
}
