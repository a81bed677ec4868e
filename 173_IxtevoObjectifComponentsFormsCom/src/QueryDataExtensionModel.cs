/*
 * Carries a key, a view data type name and an arbitrary data object as a validating view model.
 * Each setter revalidates and raises a change only when its value changes, and Validate re-runs
 * all three property checks. CopyFromViewData sets the three values through those setters, and
 * CopyToViewData writes them back to the same view data type.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;


namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(QueryDataExtensionData))]
    public class QueryDataExtensionModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing field for Key; the strings compare by value, so an equal new string changes
        /// nothing.
        /// </summary>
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
                if (_viewDataTypeFullName != value)
                {
                    _viewDataTypeFullName = value;
                    Validate();
                    FirePropertyChanged(nameof(ViewDataTypeFullName));
                }
            }
        }
        /// <summary>
        /// Typed as object; any value can be stored.
        /// </summary>
        private object _data;
        /// <summary>
        /// Gets or sets the Data.
        /// </summary>
        public object  Data
        {
            get
            {
                return _data;
            }
            set
            {
                // For object, != compares references, so a different but equal object still counts
                // as a change and triggers Validate and the event.
                if (_data != value)
                {
                    _data = value;
                    Validate();
                    FirePropertyChanged(nameof(Data));
                }
            }
        }
    
        /// <summary>
        /// Base validation is not called; the three checks run in property order, each passing a
        /// null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateKey();
            ValidateViewDataTypeFullName();
            ValidateData();
        }
        private void ValidateKey()
        {
            string validationError = null;
            SetValidationError("Key", validationError);
        }
        private void ValidateViewDataTypeFullName()
        {
            string validationError = null;
            SetValidationError("ViewDataTypeFullName", validationError);
        }
        private void ValidateData()
        {
            string validationError = null;
            SetValidationError("Data", validationError);
        }
    
        /// <summary>
        /// Assigning through the properties means each value that differs triggers its own Validate
        /// and change event, so a full copy can run Validate up to three times.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryDataExtensionData typedViewData = (QueryDataExtensionData)viewData;
            Key = typedViewData.Key;
            ViewDataTypeFullName = typedViewData.ViewDataTypeFullName;
            Data = typedViewData.Data;
        }
        /// <summary>
        /// Writes the three current values straight onto the view data; Data is passed as the same
        /// reference.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            QueryDataExtensionData typedViewData = (QueryDataExtensionData)viewData;
            typedViewData.Key = Key;
            typedViewData.ViewDataTypeFullName = ViewDataTypeFullName;
            typedViewData.Data = Data;
        }
    
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's EntityId when set and nothing else.
            if (EntityId != null) yield return EntityId;
        }
        }
}
