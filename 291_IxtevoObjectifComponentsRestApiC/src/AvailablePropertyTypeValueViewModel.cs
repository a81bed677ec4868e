/*
 * Holds one selectable value of a property type for binding: a Name, an IsEmptyValue flag, an
 * optional LocalizationKey and a LocalizedName derived from the two strings. CopyFromViewData
 * loads Name from an AvailablePropertyTypeValueViewData and CopyToViewData writes it back. Each
 * setter stores only a changed value, then re-runs Validate and raises PropertyChanged. Setting
 * Name or LocalizationKey first recomputes LocalizedName through InitLocalizedName, so a
 * LocalizedName notification comes before the notification of the property that was set.
 */
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq; using System;



namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(AvailablePropertyTypeValueViewData))]
    public class AvailablePropertyTypeValueViewModel : ValidatingViewModel
    {
        private string _name;
        private bool _isEmptyValue;
        private string _localizationKey;
        private string _localizedName;

        ///<summary>
        ///Constructor.
        ///</summary>
        public AvailablePropertyTypeValueViewModel()
        {
        }

        /// <summary>
        /// Check if the value of the property is valid and update ValidationError member.
        /// </summary>
        protected override void Validate()
        {
            // Each of the four checks passes a null error to SetValidationError, and every setter
            // calls this method, so one change refreshes the entry of all four properties.
            ValidateName();
            ValidateIsEmptyValue();
            ValidateLocalizationKey();
            ValidateLocalizedName();
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var avPtvVD = (AvailablePropertyTypeValueViewData)viewData;
            Name = avPtvVD.Name;
            // Needed because the Name setter skips InitLocalizedName when the loaded name equals
            // the current one, so this call recomputes LocalizedName on every load.
            InitLocalizedName();
        }

        /// <summary>
        /// Only Name goes back to the view data; IsEmptyValue, LocalizationKey and LocalizedName
        /// stay in the view model.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ((AvailablePropertyTypeValueViewData)viewData).Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this view model's own EntityId, or an empty sequence while it has none.
            if (EntityId != null) { yield return EntityId; }
        }

        /// <summary>
        /// Value of the Name property.
        /// </summary>
		public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so assigning the same text again changes nothing, runs
                // no validation and raises no notification.
                if (_name != value)
                {
                    _ = _name;
                    _name = value;
                    // Runs before Validate and the Name notification; for example, with no
                    // LocalizationKey, setting Name to "Open" makes LocalizedName "Open" first.
                    InitLocalizedName();
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Value of the IsEmptyValue property.
        /// </summary>
		public bool IsEmptyValue
        {
            get { return _isEmptyValue; }
            set
            {
                if (_isEmptyValue != value)
                {
                    _ = _isEmptyValue;
                    _isEmptyValue = value;
                    Validate();
                    FirePropertyChanged("IsEmptyValue");
                }
            }
        }
        private void ValidateIsEmptyValue()
        {
            string error = null;
            SetValidationError("IsEmptyValue", error);
        }

        /// <summary>
        /// Value of the LocalizationKey property.
        /// </summary>
		public string LocalizationKey
        {
            get { return _localizationKey; }
            set
            {
                if (_localizationKey != value)
                {
                    _ = _localizationKey;
                    _localizationKey = value;
                    // A key change recomputes LocalizedName too, so setting the key to null or
                    // whitespace makes LocalizedName revert to Name.
                    InitLocalizedName();
                    Validate();
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }
        private void ValidateLocalizationKey()
        {
            string error = null;
            SetValidationError("LocalizationKey", error);
        }

        /// <summary>
        /// Value of the LocalizedName property.
        /// </summary>
		public string LocalizedName
        {
            get { return _localizedName; }
            set
            {
                if (_localizedName != value)
                {
                    _ = _localizedName;
                    _localizedName = value;
                    Validate();
                    FirePropertyChanged("LocalizedName");
                }
            }
        }
        /// <summary>
        /// A null, empty or whitespace-only key falls back to the raw Name; otherwise the key is
        /// looked up through the shared LocalizationManager and Name is not used at all.
        /// </summary>
        private void InitLocalizedName()
        {
            if (string.IsNullOrWhiteSpace(LocalizationKey))
            {
                LocalizedName = Name;
            }
            else
            {
                LocalizedName = LocalizationManager.Instance.LocalizeString(LocalizationKey, true, false, false);
            }
        }
        private void ValidateLocalizedName()
        {
            string error = null;
            SetValidationError("LocalizedName", error);
        }
    }
}
