/*
 * Validating view model for one element under review. It holds the element's name, stereotype
 * name, stereotype id and identifier. CopyFromViewData fills all four through their setters, so a
 * changed Name or Identifier also runs Validate. CopyToViewData writes back only Name. Validate
 * runs four checks, and each one sets a null error for its property. Besides its own EntityId, the
 * model also observes the stereotype's id when one is set.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A dialogview for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.ElementToReview"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementToReviewViewData))]
    
    public partial class ElementToReviewViewModel : ValidatingViewModel 
    {
        #region Fields

        /// <summary>
        /// Backing fields. StereoTypeName and StereoTypeId can be set only from inside the
        /// assembly.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _identifier;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Get and set the value of the property "Name".
        /// </summary>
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
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _name = value;
                    // Validate runs before the notification, so listeners already see the updated
                    // errors when PropertyChanged arrives.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        
        /// <summary>
        /// Get the value of the property "StereoTypeName".
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    // This setter does not run Validate. StereoTypeName's error changes only when
                    // some other property triggers validation.
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        
        /// <summary>
        /// Get the value of the property "StereoTypeId".
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The new id is stored before the comparison, so the field holds it even when no
                // notification follows.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // A notification is raised when the id goes from null to set. It is also raised
                // when an old id exists and EqualsIgnoreVersion says the new one differs. Changing
                // only the version of the same entity raises nothing, and null to null is silent.
                // Example: old id X at version 1, new id X at version 2, so EqualsIgnoreVersion
                // matches and no event fires.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        
        /// <summary>
        /// Get and set the value of the property "Identifier".
        /// </summary>
        public string Identifier
        {
            get
            {
                return _identifier;
            }
            set
            {
                if (_identifier != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _identifier = value;
                    // Just like Name, a changed Identifier is validated before listeners hear of
                    // it.
                    Validate();
                    FirePropertyChanged(nameof(Identifier));
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of <see cref="ElementToReviewViewModel"/>.
        /// </summary>
        public ElementToReviewViewModel() 
        {
        }

        #region Validation

        protected override void Validate()
        {
            // Checks the properties one at a time in declaration order. Each check replaces that
            // property's error.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIdentifier();
        }


        private void ValidateName()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Always passes null, so no rule is applied to Name here.
            SetValidationError(nameof(Name), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateStereoTypeName()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // The error is always null. StereoTypeName gets no validation rule.
            SetValidationError(nameof(StereoTypeName), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateStereoTypeId()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // The error is always null, whatever StereoTypeId holds.
            SetValidationError(nameof(StereoTypeId), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }
        #endregion Validation

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementToReviewViewData)viewData;
            // Goes through the setters, so each changed value raises its notification. Changes to
            // Name and Identifier also trigger a full Validate.
            Name = castedData.Name;
            StereoTypeName = castedData.StereoTypeName;
            StereoTypeId = castedData.StereoTypeId;
            Identifier = castedData.Identifier;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var castedDialogData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementToReviewViewData)viewData;
            // Writes back only Name. Identifier has a setter too but is not written, and the view
            // data keeps StereoTypeName and StereoTypeId as they were.
            castedDialogData.Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            // When both ids are set, two ids are yielded: this model's own id first, then the
            // stereotype id.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void ValidateIdentifier()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Like the other checks, this always records a null error for Identifier.
            SetValidationError(nameof(Identifier), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }
    }
}
