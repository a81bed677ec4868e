using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// View model for recenty imported xmi file setting
    /// </summary>
    [ViewModel(typeof(RecentlyImportedXmiFileSettingViewData))]
    public class RecentlyImportedXmiFileSettingViewModel : ValidatingViewModel
    {        
        #region public properties

        /// <summary>
        /// Path of the xmi file
        /// </summary>
        public string Path
        {
            get => _path;
            set
            {
                // Validation and notification happen only when the path actually changes.
                if (_path != value)
                {
                    // The previous path is captured but not otherwise used.
                    string oldValue = _path;
                    _path = value;
                    Validate();
                    FirePropertyChanged(nameof(Path));
                }
            }
        }
        private string _path;

        #endregion public properties

        #region constructors

        public RecentlyImportedXmiFileSettingViewModel()
        {
        }

        #endregion constructors

        #region protected/private methods

        /// <summary>
        /// Validates the view model.
        /// </summary>
        protected override void Validate()
        {
            ValidatePath();
        }

        /// <summary>
        /// Validates the property <see cref="Path"/>.
        /// </summary>
        void ValidatePath()
        {
            string validationError = null;
            // A null error clears any earlier validation message for the path.
            SetValidationError(nameof(Path), validationError);
        }

        /// <summary>
        /// Copies values from the data object into the view model.
        /// </summary>
        /// <param name="viewData">Data object used to transfer data of a view model.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RecentlyImportedXmiFileSettingViewData data = (RecentlyImportedXmiFileSettingViewData)viewData;
            // Going through the setter means loading from view data also validates the path.
            Path = data.Path;
        }

        /// <summary>
        /// Copies the values from <see cref="ValidatingViewModel"/> to the given <paramref name="viewData"/>.
        /// </summary>
        /// <param name="viewData">The view data retrieve the data from the view model.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            RecentlyImportedXmiFileSettingViewData modelViewData = (RecentlyImportedXmiFileSettingViewData)viewData;
            // The path is the only value written back to the view data.
            modelViewData.Path = Path;
        }

        /// <summary>
        /// See <see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion protected/private methods
    }
}
