/*
 * Holds one key/value pair of strings that is copied to and from ProductUserPropertyInfoData. Both
 * setters ignore unchanged values; otherwise they validate and then raise a change event. Only the
 * own EntityId is observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary />
    [ViewModel(typeof(ProductUserPropertyInfoData))]
    public class ProductUserPropertyInfoModel : ValidatingViewModel
    {
        /// <summary />
        public string Key
        {
            get => _key;
            set
            {                
                // Equal strings return early, so reloading the same data raises no event.
                if (_key != value)
                {
                    var oldValue = _key;
                    _key = value;
                    // Validate runs before the event, so listeners reading errors see the state
                    // for the new key.
                    Validate();
                    FirePropertyChanged(nameof(Key));
                }
            }
        }

        private string _key;

        /// <summary />
        public string Value
        {
            get => _value;
            set
            {                
                if (_value != value)
                {
                    var oldValue = _value;
                    _value = value;
                    Validate();
                    FirePropertyChanged(nameof(Value));
                }
            }
        }

        private string _value;

        /// <summary />
        public ProductUserPropertyInfoModel()
        {
        }
        
        protected override void Validate()
        {
            ValidateKey();
            ValidateValue();
        }

        private void ValidateKey()
        {
            // The error is always null, so validation only clears any earlier error recorded for
            // Key; ValidateValue below works the same way.
            string validationError = null;
            SetValidationError("Key", validationError);
        }

        private void ValidateValue()
        {
            string validationError = null;
            SetValidationError("Value", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ProductUserPropertyInfoData)viewData;            
            // Key is assigned first, and each assignment can validate and notify on its own, so up
            // to two change events fire per copy.
            Key = data.Key;            
            Value = data.Value;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ProductUserPropertyInfoData)viewData;
            data.Key = Key;
            data.Value = Value;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when EntityId is null.
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
