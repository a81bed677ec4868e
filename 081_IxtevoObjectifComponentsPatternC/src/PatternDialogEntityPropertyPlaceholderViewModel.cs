/*
 * Represents one property placeholder of a pattern dialog entity, loaded from and saved to
 * PatternDialogEntityPropertyPlaceholderViewData. On load it copies the placeholder name, type
 * kind, localization key and property name. It then derives the display Name by localizing the
 * key, falling back to the raw property name. Name and IsReadOnly exist only in the view model and
 * are not written back, and IsReadOnly is not filled from the data. Only the model's own EntityId
 * is observed, and validation clears every property's error.
 */
#nullable disable

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof (PatternDialogEntityPropertyPlaceholderViewData))]
    public class PatternDialogEntityPropertyPlaceholderViewModel : ValidatingViewModel
    {
        private bool _isReadOnly;
        private string _localizationKey;
        private string _name;
        private string _placeholderName;
        private string _propertyName;
        private PropertyTypeKind _propertyTypeKind;

        #region Construction

        public PatternDialogEntityPropertyPlaceholderViewModel()
        {
        }

        #endregion

        #region Public properties

        public bool IsReadOnly
        {
            set
            {
                if (_isReadOnly == value)
                    return;

                _isReadOnly = value;
                FirePropertyChanged(nameof (IsReadOnly));
            }
            get => _isReadOnly;
        }

        public string LocalizationKey
        {
            // Revalidates on change before notifying. Name and IsReadOnly skip validation.
            set
            {
                if (_localizationKey != value)
                {
                    _localizationKey = value;
                    Validate();
                    FirePropertyChanged(nameof (LocalizationKey));
                }
            }
            get => _localizationKey;
        }

        public string Name
        {
            // Name is derived in CopyFromViewData rather than loaded, so a value assigned here is
            // replaced on the next load.
            set
            {
                if (_name == value)
                    return;

                _name = value;
                FirePropertyChanged(nameof (Name));
            }
            get => _name;
        }

        public string PlaceholderName
        {
            set
            {
                if (_placeholderName != value)
                {
                    _placeholderName = value;
                    Validate();
                    FirePropertyChanged(nameof (PlaceholderName));
                }
            }
            get => _placeholderName;
        }

        public string PropertyName
        {
            set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    Validate();
                    FirePropertyChanged(nameof (PropertyName));
                }
            }
            get => _propertyName;
        }

        public PropertyTypeKind PropertyTypeKind
        {
            set
            {
                if (_propertyTypeKind != value)
                {
                    _propertyTypeKind = value;
                    Validate();
                    FirePropertyChanged(nameof (PropertyTypeKind));
                }
            }
            get => _propertyTypeKind;
        }

        #endregion

        #region Protected methods

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (PatternDialogEntityPropertyPlaceholderViewData)viewData;
            PlaceholderName = data.PlaceholderName;
            PropertyTypeKind = data.PropertyTypeKind;
            LocalizationKey = data.LocalizationKey;
            PropertyName = data.PropertyName;
            // Requires LocalizationKey and PropertyName to be set already, which is why they are
            // assigned first.
            var localizedName = LocalizationManager.Instance.LocalizeString(LocalizationKey);
            // A null or empty result, or one identical to the key, counts as no translation.
            // Example: if the key "EntityName_Label" comes back unchanged, Name becomes
            // PropertyName; if a translated "Entity name" comes back, that text is used as is.
            Name = string.IsNullOrEmpty(localizedName) || localizedName.Equals(LocalizationKey) ? PropertyName : localizedName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Name is omitted because it is recomputed from LocalizationKey and PropertyName on
            // each load.
            var data = (PatternDialogEntityPropertyPlaceholderViewData)viewData;
            data.PlaceholderName = PlaceholderName;
            data.PropertyTypeKind = PropertyTypeKind;
            data.LocalizationKey = LocalizationKey;
            data.PropertyName = PropertyName;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

        #region Protected methods: Validation

        /// <summary>
        /// Each step clears one property's error, so this model never reports a validation error.
        /// </summary>
        protected override void Validate()
        {
            ValidatePlaceholderName();
            ValidatePropertyTypeKind();
            ValidateLocalizationKey();
            ValidatePropertyName();
            ValidateName();
            ValidateIsReadOnly();
        }

        private void ValidateIsReadOnly()
        {
            SetValidationError(nameof (IsReadOnly), null);
        }

        private void ValidateLocalizationKey()
        {
            SetValidationError(nameof (LocalizationKey), null);
        }

        private void ValidateName()
        {
            SetValidationError(nameof (Name), null);
        }

        private void ValidatePlaceholderName()
        {
            SetValidationError(nameof (PlaceholderName), null);
        }

        private void ValidatePropertyName()
        {
            SetValidationError(nameof (PropertyName), null);
        }

        private void ValidatePropertyTypeKind()
        {
            SetValidationError(nameof (PropertyTypeKind), null);
        }

        #endregion
    }
}
