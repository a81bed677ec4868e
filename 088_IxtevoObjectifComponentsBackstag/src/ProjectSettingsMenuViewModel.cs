/*
 * Backstage view model for the project settings menu, bound to ProjectSettingsMenuViewData; it
 * keeps no state and only registers its entity for observation.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ProjectSettingsMenuViewData))]
    public class ProjectSettingsMenuViewModel : ViewModel
    {
        #region Constructors and Destructors

        public ProjectSettingsMenuViewModel()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The cast fails for view data of another type; nothing is copied from it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectSettingsMenuViewData projectSettingsMenuViewData = (ProjectSettingsMenuViewData)viewData;
        }

        /// <summary>
        /// Yields this view model's EntityId when it is set, and nothing otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        #endregion
    }
}
