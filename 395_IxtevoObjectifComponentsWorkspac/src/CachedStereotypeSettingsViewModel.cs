/*
 * Holds an optional custom color for a cached stereotype setting and moves it between the view
 * data and the view model. Loading and editing both go through the CustomColor setter, which
 * revalidates and then raises a change notification. Validation never produces an error message
 * here. Only the view model's own entity id is reported for observation.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    /// <summary>Represents the CachedStereotypeSettings.</summary>
    [ViewModel(typeof(CachedStereotypeSettingsViewData))]
    public class CachedStereotypeSettingsViewModel : ValidatingViewModel
    {
        #region fields
        /// <summary>
        /// Nullable, so a missing color travels as null through both copy methods.
        /// </summary>
        private long? _customColor;
        #endregion

        #region properties
        /// <summary>Gets or sets the custom color.</summary>
        public long? CustomColor
        {
            get
            {
                return _customColor;
            }
            set
            {
                // Nullable long comparison is by value, and null equals null, so assigning the
                // same value fires nothing.
                if (_customColor != value)
                {
                    var oldValue = _customColor;
                    _customColor = value;

                    // Validation runs before the notification, so listeners reacting to the change
                    // already see the refreshed validation state.
                    Validate();

                    FirePropertyChanged("CustomColor");
                }
            }
        }
        #endregion

        #region constructors
        /// <summary>Initializes a new instance of the <see cref="CachedStereotypeSettingsViewModel"/> class.</summary>
        public CachedStereotypeSettingsViewModel()
        {
        }
        #endregion

        #region validation
        protected override void Validate()
        {
            ValidateCustomColor();
        }

        private void ValidateCustomColor()
        {
            string errorMessage = null;

            // The message is always null, because no check in this method produces an error.
            SetValidationError("CustomColor", errorMessage);
        }
        #endregion

        /// <summary>
        ///   Core implementation of inherited<see cref="ViewModel.CopyFromViewData"/>
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if view data of another type is passed in.
            var cachedStereotypeSettingsViewData = (CachedStereotypeSettingsViewData) viewData;

            // Assigning through the property rather than the field runs validation and fires the
            // notification when the value differs.
            CustomColor = cachedStereotypeSettingsViewData.CustomColor;
        }

        /// <summary>
        ///   Core implementation of inherited<see cref="ViewModel.CopyToViewData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var cachedStereotypeSettingsViewData = (CachedStereotypeSettingsViewData) viewData;

            cachedStereotypeSettingsViewData.CustomColor = CustomColor;
        }

        /// <summary>
        ///   Core implementation of inherited<see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while the view model has no entity id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
