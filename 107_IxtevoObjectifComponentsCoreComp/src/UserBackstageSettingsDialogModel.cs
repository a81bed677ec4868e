/*
 * Dialog model that owns one BackstageContentSettingsViewModel child plus a read-only flag. The
 * child enters either through the BackstageContentSettings setter, which parents it, revalidates
 * and notifies, or through AddChild, which stores it directly. CopyFromViewData reuses or creates
 * the child from the view data with ViewModelFactory.GetOrCreate, and CopyToViewData writes the
 * child's own view data back. SelfAndChildrenAreValid defers to the child, whereas IsValid runs
 * PropagateDialogValidation and reads the base result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(UserBackstageSettingsDialogData))]
    public class UserBackstageSettingsDialogModel : ValidatingViewModel
    {
        private BackstageContentSettingsViewModel _backstageContentSettings;
        private Boolean _isReadOnly;

        #region Properties

        public BackstageContentSettingsViewModel BackstageContentSettings
        {
            get { return _backstageContentSettings; }
            set
            {
                // Compares references, so assigning the same instance does nothing; a null value
                // is stored without parenting.
                if (_backstageContentSettings != value)
                {
                    _backstageContentSettings = value;
                    if (_backstageContentSettings != null)
                    {
                        // Parenting happens before Validate and the change event.
                        _backstageContentSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("BackstageContentSettings");
                }
            }
        }

        #endregion

        #region Initialization

        public UserBackstageSettingsDialogModel()
        {
        }
        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateBackstageContentSettings();

            ValidateIsReadOnly();
        }

        private void ValidateBackstageContentSettings()
        {
            string message = null;

            SetValidationError("BackstageContentSettings", message);
        }

        #endregion

        #region Hierarchy management methods

        /// <summary>
        /// Appends the settings child field to the base list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_backstageContentSettings);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "BackstageContentSettings":
                    // The child is stored in the field directly, bypassing the setter, so Validate
                    // and the property change event do not run here; the parent is still set after
                    // the switch.
                    _backstageContentSettings = (BackstageContentSettingsViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Copy/Paste

        protected override void CopyFromViewData(ViewData viewData)
        {
            UserBackstageSettingsDialogData viewDataCasted = (UserBackstageSettingsDialogData)viewData;

            // A null settings entry in the view data clears the child; otherwise GetOrCreate
            // supplies the model, and the setter then parents and validates it.
            BackstageContentSettings = viewDataCasted.BackstageContentSettings != null ? ViewModelFactory.GetOrCreate<BackstageContentSettingsViewModel>(this, viewDataCasted.BackstageContentSettings) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            UserBackstageSettingsDialogData viewDataCasted = (UserBackstageSettingsDialogData)viewData;

            // Builds the child's view data with GetViewData; a null child writes null.
            viewDataCasted.BackstageContentSettings = BackstageContentSettings != null ? BackstageContentSettings.GetViewData<BackstageContentSettingsViewData>() : null;
        }

        #endregion

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId; // this viewmodel.);
            }
        }

        #region Validity and read-only state

        public Boolean SelfAndChildrenAreValid
        {
            // Reports valid when no backstage settings child is set.
            get { return BackstageContentSettings == null || BackstageContentSettings.SelfAndChildrenAreValid; }
        }

        /// <summary>
        /// PropagateDialogValidation runs on each read, before the base validity is returned.
        /// </summary>
        public override Boolean IsValid
        {
            get
            {
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        /// <summary>
        /// Not exchanged with the view data; the setter revalidates and notifies only when the
        /// value changes.
        /// </summary>
        public Boolean IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    bool oldValue = _isReadOnly;
                    _isReadOnly = value;
                    Validate();
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string message = null;

            SetValidationError("IsReadOnly", message);
        }

        #endregion
    }
}
