/*
 * Maps a CurrentUserViewData onto a view model that keeps no fields of its own and observes only
 * its own entity id, when that id is set.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels {
    [ViewModel(typeof(CurrentUserViewData))]
    public class CurrentUserViewModel : ViewModel {
        public CurrentUserViewModel() {
        }
        /// <summary>
        /// The explicit cast throws InvalidCastException if another ViewData type is passed;
        /// nothing is then read from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var theViewData = (CurrentUserViewData)viewData;
        }
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
        }
    }
}
