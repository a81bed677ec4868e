/*
 * Holds one named static property of a stereotype, with its value kept as a string. How
 * ValueAsString is validated depends on Name: "IdentifierPattern" must be a valid explicit
 * identifier pattern, "IdentitySeed" a non-negative int and "IdentityIncrement" an int of at least
 * 1. Changing Name also calls ExtendStaticPropertyCollection on a parent
 * StereoTypeDetailViewModel. IsValid calls PropagateDialogValidation before returning the base
 * result, and BaseIsValid gives the base result without that call.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    #region Using

    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation;


    #endregion Using

    [ViewModel(typeof(StereoTypeStaticPropertyViewData))]
    public class StereoTypeStaticPropertyViewModel : ValidatingViewModel
    {
        #region Fields

        private string _valueAsString;
        private string _name;

        #endregion Fields

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="StereoTypeStaticPropertyViewModel" /> class.
        /// </summary>
        public StereoTypeStaticPropertyViewModel()
            : base()
        {

        }
        #endregion Construction and Destruction

        /// <summary>
        /// Property ValueAsString (string) of StereoTypeStaticPropertyViewModel.
        /// </summary>
        /// <value>The ValueAsString.</value>
        public string ValueAsString
        {
            get
            {
                return _valueAsString;
            }

            set
            {
                if (_valueAsString != value)
                {
                    string oldValue = _valueAsString;
                    _valueAsString = value;
                    Validate();
                    FirePropertyChanged("ValueAsString");
                }
            }
        }

        /// <summary>
        /// Property Name (string) of StereoTypeStaticPropertyViewModel.
        /// </summary>
        /// <value>The Name.</value>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Runs on every real name change when the parent is a
                    // StereoTypeDetailViewModel, and it runs before this instance revalidates.
                    if (ParentViewModel is StereoTypeDetailViewModel) ((ParentViewModel as StereoTypeDetailViewModel) ).ExtendStaticPropertyCollection();
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The value rules read _name, so changing Name rechecks ValueAsString as well; the final
        /// state after CopyFromViewData reflects both the loaded name and the loaded value.
        /// </summary>
        protected override void Validate()
        {
            ValidateValueAsString();
            ValidateName();
        }

        #region Internal Validation

        private void ValidateValueAsString()
        {

            string validationError = null;

            int parsedValue;

            // The names are compared case-sensitively; for any other name the value gets no check
            // and the error is null.
            if (_name == "IdentifierPattern")
            {
                if(string.IsNullOrEmpty(_valueAsString))
                {
                    validationError = LocalizationService.Localize("StaticPropertyValidation_ValueIsEmpty");
                }
                else
                {
                    string explicitValidity;
                    // The second check runs only if the first passes, and the out string of
                    // whichever check fails is localized as the message.
                    if (!IdentifierValidation.IsIdentifierPatternValid(_valueAsString, out explicitValidity))
                    {
                        validationError = LocalizationService.Localize(explicitValidity);
                    }
                    else if(!IdentifierValidation.IsExplicitIdentifierPattern(_valueAsString, out explicitValidity))
                    {
                        validationError = LocalizationService.Localize(explicitValidity);
                    }
                }
            }
            else if (_name == "IdentitySeed")
            {
                if (string.IsNullOrEmpty(_valueAsString))
                {
                    validationError = LocalizationService.Localize("StaticPropertyValidation_ValueIsEmpty");
                }
                else if (!int.TryParse(_valueAsString, out parsedValue) || parsedValue < 0)
                {
                    validationError = LocalizationService.Localize("IdentifierValidationGeneration_ValueIsNoValidNumber");
                }
            }
            else if (_name == "IdentityIncrement")
            {
                if (string.IsNullOrEmpty(_valueAsString))
                {
                    validationError = LocalizationService.Localize("StaticPropertyValidation_ValueIsEmpty");
                }
                else if (!int.TryParse(_valueAsString, out parsedValue) || parsedValue < 1)
                {
                    validationError = LocalizationService.Localize("IdentifierValidationGeneration_ValueIsNoValidNumber");
                }
            }

            // The result is stored under "ValueAsString", and null is passed when no rule failed.
            SetValidationError("ValueAsString", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }
        #endregion


        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (StereoTypeStaticPropertyViewData)viewData;
            Name = localViewData.Name;
            ValueAsString = localViewData.ValueAsString;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (StereoTypeStaticPropertyViewData)viewData;
            localViewData.Name = Name;
            localViewData.ValueAsString = ValueAsString;
        }

        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion


        public override bool IsValid
        {
            // Each read of IsValid calls PropagateDialogValidation first, so the check has a side
            // effect every time it runs.
            get
            {
                PropagateDialogValidation();
                
                return base.IsValid;
            }
        }

        public bool BaseIsValid
        {
            // Gives the base validity without calling PropagateDialogValidation.
            get
            {
                return base.IsValid;
            }
        }
    }
}
