/*
 * Binds the project revision menu's view data to a view model. CopyFromViewData only casts the
 * incoming data to its view data type and copies no values. GetObservedEntityIds reports the
 * model's own EntityId when one is set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels {
    /// <summary>
    /// Auto generated view model. DO NOT CHANGE!
    /// </summary>
    [ViewModel(typeof(ProjectRevisionMenuViewData))]
    public partial class ProjectRevisionMenuViewModel : ViewModel
    {

        public ProjectRevisionMenuViewModel()
        {
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when the view data is of another type, even
            // though no field is read from it.
            var actualData = (ProjectRevisionMenuViewData) viewData;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields an empty sequence while EntityId is null.
            if(EntityId != null) yield return EntityId;
        }

        }
    }
