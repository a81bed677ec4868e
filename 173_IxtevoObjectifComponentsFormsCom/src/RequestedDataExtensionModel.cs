/*
 * Carries a view data type name and a key as a validating view model. Each setter revalidates and
 * raises a change only when its string value differs. Validate re-runs both checks, and the two
 * copy methods move the pair between this model and RequestedDataExtensionData.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(RequestedDataExtensionData))]
    public class RequestedDataExtensionModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing field; a value equal to the current one leaves it untouched and raises nothing.
        /// </summary>
        private string _viewDataTypeFullName;
        /// <summary>
        /// Gets or sets the ViewDataTypeFullName.
        /// </summary>
        public string  ViewDataTypeFullName
        {
            get
            {
                return _viewDataTypeFullName;
            }
            set
            {
                // String != compares contents, so setting "A" when the field already holds "A"
                // skips Validate and the event.
                if (_viewDataTypeFullName != value)
                {
                    _viewDataTypeFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(ViewDataTypeFullName));
                }
            }
        }
        private string _key;
        /// <summary>
        /// Gets or sets the Key.
        /// </summary>
        public string  Key
        {
            get
            {
                return _key;
            }
            set
            {
                if (_key != value)
                {
                    _key = value;
                    Validate();
                    FirePropertyChanged(nameof(Key));
                }
            }
        }
    
        /// <summary>
        /// Base validation is not called; both checks pass a null error for their property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateViewDataTypeFullName();
            ValidateKey();
        }
        private void ValidateViewDataTypeFullName()
        {
            string validationError = null;
            SetValidationError("ViewDataTypeFullName", validationError);
        }
        private void ValidateKey()
        {
            string validationError = null;
            SetValidationError("Key", validationError);
        }
    
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for another view data type.
            RequestedDataExtensionData typedViewData = (RequestedDataExtensionData)viewData;
            // Going through the setters means each changed value runs Validate and raises its
            // event, so a copy where both differ validates twice.
            ViewDataTypeFullName = typedViewData.ViewDataTypeFullName;
            Key = typedViewData.Key;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            // Both values are written back as they currently stand, including null.
            RequestedDataExtensionData typedViewData = (RequestedDataExtensionData)viewData;
            typedViewData.ViewDataTypeFullName = ViewDataTypeFullName;
            typedViewData.Key = Key;
        }
    
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's EntityId when set and nothing else.
            if (EntityId != null) yield return EntityId;
        }
        }
}
