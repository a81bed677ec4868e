/*
 * Maps one artefact property value to a spreadsheet value. It flags the mapping as unmapped when
 * the parent requires value mapping and the property value is blank.
 * ArtefactPropertyToExcelColumnViewModel counts that flag, so every run of Validate tells the
 * parent to recompute its aggregate state. ValidateMapping lets the parent trigger this check
 * after loading.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(PropertyValueToExcelValueMappingViewData))]
    public class PropertyValueToExcelValueMappingViewModel
        : ValidatingViewModel
    {
        #region Member Fields

        private string _propertyValue;
        private string _excelValue;
        /// <summary>
        /// Changed only by ValidatePropertyValue or the public setter; the setter itself does not
        /// validate.
        /// </summary>
        private bool _isPropertyValueNotMapped;
        #endregion // Member Fields

        #region PropertyValue Property

        public string PropertyValue
        {
            get
            {
                return _propertyValue;
            }
            set
            {
                // Changing either PropertyValue or ExcelValue reruns the full Validate, so the
                // parent is notified on either change.
                if (_propertyValue != value)
                {
                    string previousValue = _propertyValue;
                    _propertyValue = value;
                    Validate();
                    FirePropertyChanged(nameof(PropertyValue));
                }
            }
        }

        #endregion // PropertyValue Property

        #region ExcelValue Property

        public string ExcelValue
        {
            get
            {
                return _excelValue;
            }
            set
            {
                if (_excelValue != value)
                {
                    string previousValue = _excelValue;
                    _excelValue = value;
                    Validate();
                    FirePropertyChanged(nameof(ExcelValue));
                }
            }
        }

        #endregion // ExcelValue Property

        #region Constructor

        public PropertyValueToExcelValueMappingViewModel()
        {
        }
        #endregion // Constructor

        #region Validation

        protected override void Validate()
        {
            ValidatePropertyValue();
            ValidateExcelValue();
            ValidateIsPropertyValueNotMapped();
        }

        /// <summary>
        /// An error arises only when four things hold: a parent of the expected type exists, its
        /// ArtefactPropertyName is not "Artefact_Uninitialized", its ValidateValueMapping is true,
        /// and the value is null, empty or whitespace. For example, "  " with validation enabled
        /// gives the message and sets the flag, while the same value with ValidateValueMapping
        /// false clears it.
        /// </summary>
        private void ValidatePropertyValue()
        {
            string message = null;
            ArtefactPropertyToExcelColumnViewModel parent = ParentViewModel as ArtefactPropertyToExcelColumnViewModel;
            if (parent != null && parent.ArtefactPropertyName != "Artefact_Uninitialized"
                && parent.ValidateValueMapping && string.IsNullOrWhiteSpace(_propertyValue))
            {
                message = "<PropertyValue> must not be null.";
            }

            // The flag must be updated before the parent is notified, because the parent's recount
            // reads it.
            IsPropertyValueNotMapped = message != null;
            // Notifies on every run, even when the flag is unchanged; with no parent, nothing is
            // sent.
            parent?.NotifyConfigurationChanged();
            SetValidationError("PropertyValue", message);
        }

        private void ValidateExcelValue()
        {
            string message = null;

            SetValidationError("ExcelValue", message);
        }
        #endregion // Validation

        #region Copying to/from ViewData

        protected override void CopyFromViewData(ViewData viewData)
        {
            PropertyValueToExcelValueMappingViewData typedViewData = (PropertyValueToExcelValueMappingViewData)viewData;
            this.PropertyValue = typedViewData.PropertyValue;
            this.ExcelValue = typedViewData.ExcelValue;
            // default view model code
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PropertyValueToExcelValueMappingViewData typedViewData = (PropertyValueToExcelValueMappingViewData)viewData;
            typedViewData.PropertyValue = this.PropertyValue;
            typedViewData.ExcelValue = this.ExcelValue;

            // default view model code
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        #endregion // Copying to/from ViewData

        /// <summary>
        /// Public entry point to the protected Validate, which the parent calls while loading.
        /// </summary>
        public void ValidateMapping()
        {
            this.Validate();
        }

        #region IsPropertyValueNotMapped Property

        public bool IsPropertyValueNotMapped
        {
            get
            {
                return _isPropertyValueNotMapped;
            }
            set
            {
                if (_isPropertyValueNotMapped == value)
                {
                    return;
                }
                _isPropertyValueNotMapped = value;
                FirePropertyChanged(nameof(IsPropertyValueNotMapped));
            }
        }

        #endregion // IsPropertyValueNotMapped Property

        #region Validation

        private void ValidateIsPropertyValueNotMapped()
        {
            string message = null;

            SetValidationError("IsPropertyValueNotMapped", message);
        }

        #endregion // Validation

        /// <summary>
        /// Runs PropagateDialogValidation on each read before returning the base result.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                PropagateDialogValidation();

                return base.IsValid;
            }
        }

        /// <summary>
        /// Combines the base result, read without PropagateDialogValidation, with the unmapped
        /// flag.
        /// </summary>
        public bool SelfAndChildrenAreValid => base.IsValid && !IsPropertyValueNotMapped;
    }
}
