/*
 * Wraps one error message string as a view model tied to ErrorResultViewData. CopyFromViewData
 * pulls the message in through the ErrorMessage setter, which revalidates and raises a change
 * notification only when the text differs. CopyToViewData writes the message back out. Validation
 * passes a null error for ErrorMessage on every change. The only observed entity is the model's
 * own EntityId, when it is set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ErrorResultViewData))]
    public class ErrorResultViewModel : ValidatingViewModel
    {
        private string _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                // String equality, so assigning the same text again skips both validation and the
                // notification.
                if (_errorMessage == value)
                {
                    return;
                }
                _errorMessage = value;
                Validate();
                FirePropertyChanged("ErrorMessage");
            }
        }


        public ErrorResultViewModel()
        {
        }


        protected override void Validate()
        {
            ValidateErrorMessage();
        }


        private void ValidateErrorMessage()
        {
            string errorMessageVar = null;

            SetValidationError("ErrorMessage", errorMessageVar);
        }


        protected override void
        CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if handed view data of any other type.
            var ViewDataToCopyFrom = (ErrorResultViewData)viewData;
            ErrorMessage = ViewDataToCopyFrom.ErrorMessage;
        }


        protected override void
        CopyToViewData(ViewData viewData)
        {
            var viewDataToCopyTo = (ErrorResultViewData)viewData;
            viewDataToCopyTo.ErrorMessage = ErrorMessage;
        }


        protected override IEnumerable<EntityId>
        GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
