/*
 * Maps one source value (key and name) onto a value of the parent property mapping's chosen target
 * type. Only the key and name go to and from the view data; the chosen target value is kept only
 * here. InitAvailablePropertyTypeValues is called by the parent when its target changes. It
 * reloads the choices from that target's PropertyTypeValues and reselects the previous value or an
 * empty placeholder. Setting MappedPropertyTypeValue revalidates the sibling value mappings so
 * their duplicate checks stay current, except while the _initializingPropertyTypeValues flag marks
 * a reload.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    [ViewModel(typeof(RestApiArtifactPropertyValueMappingViewData))]
    public partial class RestApiArtifactPropertyValueMappingViewModel : ValidatingViewModel
    {
        /// <summary>
        /// True only inside the try block of InitAvailablePropertyTypeValues. While it is set,
        /// sibling revalidation and dialog propagation from IsValid are skipped.
        /// </summary>
        private bool _initializingPropertyTypeValues;
        private string _sourceKey;
        private string _sourceName;
        /// <summary>
        /// Either a real candidate or the empty placeholder. It is compared by reference in the
        /// duplicate check.
        /// </summary>
        private AvailablePropertyTypeValueViewModel _mappedPropertyTypeValue;

        public string SourceKey
        {
            get { return _sourceKey; }
            // Same pattern for both setters: on a real change, store the value, run Validate,
            // raise PropertyChanged; equal values are ignored.
            set
            {
                if (_sourceKey != value)
                {
                    var oldValue = _sourceKey;
                    _sourceKey = value;
                    Validate();
                    FirePropertyChanged("SourceKey");
                }
            }
        }
        public string SourceName
        {
            get { return _sourceName; }
            set
            {
                if (_sourceName != value)
                {
                    var oldValue = _sourceName;
                    _sourceName = value;
                    Validate();
                    FirePropertyChanged("SourceName");
                }
            }
        }

        /// <summary>
        /// Choices loaded from the parent's target. After each reload, index 0 holds the
        /// placeholder.
        /// </summary>
        private ObservableCollection<AvailablePropertyTypeValueViewModel> _availablePropertyTypeValues = new ObservableCollection<AvailablePropertyTypeValueViewModel>();

        public RestApiArtifactPropertyValueMappingViewModel()
        {
        }

        /// <summary>
        /// Only the MappedPropertyTypeValue check can set an error; the key and name checks always
        /// clear theirs.
        /// </summary>
        protected override void Validate()
        {
            ValidateSourceKey();
            ValidateSourceName();
            ValidateMappedPropertyTypeValue();
        }

        private void ValidateSourceKey()
        {
            string errorMessage = null;
            SetValidationError("SourceKey", errorMessage);
        }

        private void ValidateSourceName()
        {
            string errorMessage = null;
            SetValidationError("SourceName", errorMessage);
        }

        /// <summary>
        /// The chosen value is not read here. It is set later by InitAvailablePropertyTypeValues or
        /// by the parent's default name matching.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (RestApiArtifactPropertyValueMappingViewData)viewData;

            SourceKey = vd.SourceKey;
            SourceName = vd.SourceName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (RestApiArtifactPropertyValueMappingViewData)viewData;

            vd.SourceKey = SourceKey;
            vd.SourceName = SourceName;
        }

        /// <summary>
        /// Observes only this mapping's own entity, and nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Sets an error naming the value when a sibling value mapping already uses it; otherwise
        /// clears the error.
        /// </summary>
        private void ValidateMappedPropertyTypeValue()
        {
            string errorMessage = null;

            if (IsMappedPropertyTypeValueAlreadyInUse())
            {
                errorMessage = string.Format(LocalizationManager.Instance.LocalizeString("RestApiPropertyMappingDialog_Validation_MappedPropertyTypeValueInUse", true, false, false), MappedPropertyTypeValue.Name);
            }

            SetValidationError("MappedPropertyTypeValue", errorMessage);
        }

        public AvailablePropertyTypeValueViewModel MappedPropertyTypeValue
        {
            get { return _mappedPropertyTypeValue; }
            // On a change, siblings revalidate before this mapping does. Both steps matter because
            // the duplicate rule involves two mappings.
            set
            {
                if (_mappedPropertyTypeValue != value)
                {
                    var oldValue = _mappedPropertyTypeValue;
                    _mappedPropertyTypeValue = value;
                    if (!_initializingPropertyTypeValues)
                    {
                        ValidateSiblingPropertyValueMappings();
                    }

                    Validate();
                    FirePropertyChanged("MappedPropertyTypeValue");
                }
            }
        }

        /// <summary>
        /// No selection and the placeholder never clash. The comparison is by reference among the
        /// direct parent's value mappings.
        /// </summary>
        private bool IsMappedPropertyTypeValueAlreadyInUse()
        {
            if (MappedPropertyTypeValue == null || MappedPropertyTypeValue.IsEmptyValue)
            {
                return false;
            }

            // Uses the direct ParentViewModel, while sibling revalidation searches upward with
            // GetThisOrParentViewModelOfType; with no property mapping parent, the result is
            // false.
            var parentArtifactMapping = ParentViewModel as RestApiArtifactPropertyMappingViewModel;
            if (parentArtifactMapping == null)
            {
                return false;
            }

            if (parentArtifactMapping.PropertyValueMappings.Any(pm => pm != this && pm.MappedPropertyTypeValue == MappedPropertyTypeValue))
            {
                return true;
            }

            return false;
        }

        private void ValidateSiblingPropertyValueMappings()
        {
            var ownerPropertyMapping = GetThisOrParentViewModelOfType<RestApiArtifactPropertyMappingViewModel>();
            if (ownerPropertyMapping != null)
            {
                foreach (var pvm in ownerPropertyMapping.PropertyValueMappings)
                {
                    if (pvm != this)
                    {
                        pvm.Validate();
                    }
                }
            }
        }

        /// <summary>
        /// Reloads only when a property mapping with a target and a dialog are found above. The
        /// candidates are the target's PropertyTypeValues copied in order, without filtering. The
        /// flag is cleared in finally even if the reload throws.
        /// </summary>
        public void InitAvailablePropertyTypeValues()
        {
            var propertyMapping = GetThisOrParentViewModelOfType<RestApiArtifactPropertyMappingViewModel>();
            var mappingDialog = GetThisOrParentViewModelOfType<RestApiPropertyMappingDialogModel>();

            if (propertyMapping == null || mappingDialog == null || propertyMapping.MappedPropertyType == null)
            {
                return;
            }

            try
            {
                _initializingPropertyTypeValues = true;

                var prevMappedPropertyTypeValue = MappedPropertyTypeValue;
                // The previous value is captured before Clear so it can be looked for afterwards.
                _availablePropertyTypeValues.Clear();

                foreach(var tp in propertyMapping.MappedPropertyType.PropertyTypeValues)
                {
                    _availablePropertyTypeValues.Add(tp);
                }

                AvailablePropertyTypeValueViewModel selectedPropertyTypeValue = null;
                if (prevMappedPropertyTypeValue != null)
                {
                    if (_availablePropertyTypeValues.Contains(prevMappedPropertyTypeValue))
                    {
                        selectedPropertyTypeValue = prevMappedPropertyTypeValue;
                    }
                    else
                    {
                        // When the same instance is gone, it falls back to the first entry with
                        // equal empty flag and Name. For example, a previous "High" matches a new
                        // "High" value.
                        selectedPropertyTypeValue = _availablePropertyTypeValues.FirstOrDefault(
                            p => p.IsEmptyValue == prevMappedPropertyTypeValue.IsEmptyValue
                            && p.Name == prevMappedPropertyTypeValue.Name);
                    }
                }

                // The placeholder label distinguishes "not selected" from an empty target value
                // list. A previous placeholder is never found here, because a fresh one is
                // inserted only after the search.
                var nvp = BuildEmptyPropertyTypeValue(
                    _availablePropertyTypeValues.Any() ? "RestApiPropertyMappingDialog_ComboItem_NotSelected" : "RestApiPropertyMappingDialog_ComboItem_NoValidPropertyType");

                _availablePropertyTypeValues.Insert(0, nvp);

                if (selectedPropertyTypeValue == null)
                {
                    selectedPropertyTypeValue = nvp;
                }
                MappedPropertyTypeValue = selectedPropertyTypeValue;
            }
            finally
            {
                _initializingPropertyTypeValues = false;
            }

            // Runs even when the selection was unchanged and the setter did nothing.
            Validate();
        }

        private AvailablePropertyTypeValueViewModel BuildEmptyPropertyTypeValue(string localizationKey)
        {
            var apt = new AvailablePropertyTypeValueViewModel();
            apt.InitNew(null);
            apt.Name = "<EMPTY>";
            apt.LocalizationKey = localizationKey;
            apt.IsEmptyValue = true;

            return apt;
        }

        public ObservableCollection<AvailablePropertyTypeValueViewModel> AvailablePropertyTypeValues
        {
            get { return _availablePropertyTypeValues; }
        }

        /// <summary>
        /// Base validity only. It skips the override, so reading it does not propagate validation
        /// to the dialog.
        /// </summary>
        public bool SelfAndChildrenAreValid { get { return base.IsValid; } }

        /// <summary>
        /// Each read outside a reload calls PropagateDialogValidation before returning the base
        /// result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!_initializingPropertyTypeValues)
                {
                    PropagateDialogValidation();
                }
                return base.IsValid;
            }
        }
    }
}
