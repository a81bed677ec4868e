/*
 * A view model for one selectable value of an enum query property. It holds a key, a display
 * value, icon bytes, a stereotype id that limits where the value is offered, a position, a
 * selection flag and a localization key, and it maps them to and from
 * QueryEnumPropertyValueViewData. Every setter stores a value only when it differs from the
 * current one, then runs Validate over all properties before raising a change event for that
 * property name. IsAvailableInContext decides visibility by checking whether a stereotype
 * hierarchy string starts with the stored stereotype id. Both automatic and manual refresh are
 * switched off.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    /// <summary>
    /// QueryEnumPropertyValueViewModel
    /// </summary>
    [ViewModel(typeof(QueryEnumPropertyValueViewData))]
    [DebuggerDisplay("\\{QueryEnumPropertyValueViewModel, Key={Key}, Value={Value}\\}")]
    public class QueryEnumPropertyValueViewModel : ValidatingViewModel, IQueryPropertyValue
    {
        #region Properties

        /// <inheritdoc />
        public override bool IsAutoRefreshDisabled
        {
            get
            {
                // Fixed true for every instance, so automatic refresh is disabled regardless of
                // state.
                return true;
            }
        }

        /// <inheritdoc />
        public override bool IsManualRefreshDisabled
        {
            get
            {
                return true;
            }
        }

        /// <inheritdoc />
        public string Key
        {
            get
            {
                return _key;
            }
            set
            {
                // String != compares text, so assigning equal text to Key runs neither Validate
                // nor the change event.
                if (_key != value)
                {
                    string oldValue = _key;
                    _key = value;
                    // Validation runs before the event, so handlers of "Key" already see the
                    // updated validation state for all properties.
                    Validate();
                    FirePropertyChanged("Key");
                }
            }
        }

        /// <inheritdoc />
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if (_value != value)
                {
                    string oldValue = _value;
                    _value = value;
                    Validate();
                    FirePropertyChanged("Value");
                }
            }
        }

        /// <inheritdoc />
        public byte[] Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // Arrays compare by reference here, so a new array holding the same bytes still
                // counts as a change and raises "Icon".
                if (_icon != value)
                {
                    byte[] oldValue = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }

        #endregion

        #region Fields

        private string _key;
        private string _value;
        private byte[] _icon;
        /// <summary>
        /// Prefix matched against a stereotype hierarchy string in IsAvailableInContext; null or
        /// empty means the value is available everywhere.
        /// </summary>
        private string _availableInStereoTypeId;
        #endregion
        #region Constructor
        /// <inheritdoc />
        public QueryEnumPropertyValueViewModel()
        {
        }
        #endregion
        #region Methods

        /// <inheritdoc />
        protected override void Validate()
        {
            // Each per-property check passes a null message for its property name, so a full
            // Validate re-reports every property on any single change.
            ValidateKey();
            ValidateValue();
            ValidateIcon();
            ValidateAvailableInStereoTypeId();
            ValidatePosition();
            ValidateIsValueSelected();
            ValidateLocalizationKey();
        }
        private void ValidateKey()
        {
            string errorMessage = null;

            SetValidationError("Key", errorMessage);
        }
        private void ValidateValue()
        {
            string errorMessage = null;

            SetValidationError("Value", errorMessage);
        }
        private void ValidateIcon()
        {
            string errorMessage = null;

            SetValidationError("Icon", errorMessage);
        }

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework passes any other ViewData
            // type.
            QueryEnumPropertyValueViewData concreteViewData = (QueryEnumPropertyValueViewData) viewData;

            // Assigning through the setters means each differing field reruns Validate and raises
            // its own event, up to seven rounds for one load.
            Key = concreteViewData.Key;
            Value = concreteViewData.Value;
            Icon = concreteViewData.Icon;
            AvailableInStereoTypeId = concreteViewData.AvailableInStereoTypeId;
            Position = concreteViewData.Position;
            IsValueSelected = concreteViewData.IsValueSelected;
            LocalizationKey = concreteViewData.LocalizationKey;
            // IsSelected is seeded from the loaded flag; CopyToViewData writes IsValueSelected
            // back but not IsSelected.
            IsSelected = IsValueSelected;
        }

        /// <inheritdoc />
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryEnumPropertyValueViewData concreteViewData = (QueryEnumPropertyValueViewData) viewData;

            concreteViewData.Key = Key;
            concreteViewData.Value = Value;
            concreteViewData.Icon = Icon;
            concreteViewData.AvailableInStereoTypeId = AvailableInStereoTypeId;
            concreteViewData.Position = Position;
            concreteViewData.IsValueSelected = IsValueSelected;
            concreteViewData.LocalizationKey = LocalizationKey;
        }

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing while EntityId is null, so an unsaved value observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #region AvailableInStereoTypeId
        /// <inheritdoc />
        public string AvailableInStereoTypeId
        {
            get
            {
                return _availableInStereoTypeId;
            }
            set
            {
                if (_availableInStereoTypeId != value)
                {
                    string oldValue = _availableInStereoTypeId;
                    _availableInStereoTypeId = value;
                    Validate();
                    FirePropertyChanged("AvailableInStereoTypeId");
                }
            }
        }
        private void ValidateAvailableInStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError("AvailableInStereoTypeId", errorMessage);
        }
        /// <inheritdoc />
        public bool IsAvailableInContext(string currentStereoTypeHierarchy)
        {
            // Example: hierarchy "A/B/C" with id "A/B" gives true; id "A/C" gives false; a null or
            // empty string on either side gives true without comparing.
            if (string.IsNullOrEmpty(currentStereoTypeHierarchy) ||
                string.IsNullOrEmpty(_availableInStereoTypeId))
            {
                return true;
            }
            // String.StartsWith(string) without a StringComparison argument compares using the
            // current culture.
            return currentStereoTypeHierarchy.StartsWith(_availableInStereoTypeId);
        }
        #endregion AvailableInStereoTypeId
        #region Position
        /// <inheritdoc />
        public long Position
        {
            get
            {
                return _position;
            }
            set
            {
                // Only a different number counts as a change; reordering that keeps the same
                // position raises nothing.
                if (_position != value)
                {
                    long oldValue = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }
        /// <summary>
        /// Ordering number loaded from the view data and written back unchanged; this class does
        /// not interpret it.
        /// </summary>
        private long _position;
        private void ValidatePosition()
        {
            string errorMessage = null;

            SetValidationError("Position", errorMessage);
        }
        #endregion Position
        #region IsValueSelected
        /// <inheritdoc />
        public bool IsValueSelected
        {
            get
            {
                return _isValueSelected;
            }
            set
            {
                // Setting the same boolean again is ignored, so re-marking a selected value raises
                // no event.
                if (_isValueSelected != value)
                {
                    bool oldValue = _isValueSelected;
                    _isValueSelected = value;
                    Validate();
                    FirePropertyChanged("IsValueSelected");
                }
            }
        }
        private bool _isValueSelected;
        private void ValidateIsValueSelected()
        {
            string errorMessage = null;

            SetValidationError("IsValueSelected", errorMessage);
        }
        #endregion IsValueSelected
        #region LocalizationKey
        /// <inheritdoc />
        public string LocalizationKey
        {
            get
            {
                return _localizationKey;
            }
            set
            {
                if (_localizationKey != value)
                {
                    string oldValue = _localizationKey;
                    _localizationKey = value;
                    Validate();
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }
        private string _localizationKey;
        private void ValidateLocalizationKey()
        {
            string errorMessage = null;

            SetValidationError("LocalizationKey", errorMessage);
        }
        #endregion LocalizationKey
        #endregion Methods
    }
}
