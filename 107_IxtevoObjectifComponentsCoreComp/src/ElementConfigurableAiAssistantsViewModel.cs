/*
 * Holds one configurable AI assistant entry of an element: a name plus the id and name of its
 * context stereo type. Each property setter stores the value, reruns Validate for all three
 * properties and raises a change notification. CopyFromViewData fills the properties from the
 * matching view data through those setters, and CopyToViewData writes them back.
 * GetObservedEntityIds reports the entity ids whose changes this view model follows.
 */
using System.Collections.Generic;
using UiLocalization = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ElementConfigurableAiAssistantsViewData))]
    public class ElementConfigurableAiAssistantsViewModel : ValidatingViewModel
    {
#region References
#endregion

#region Lists
#endregion

        private string _contextElementStereoTypeName;
        private string _name;

        private EntityId _contextElementStereoTypeId;

       
        public string ContextElementStereoTypeName
        {
            get { return _contextElementStereoTypeName; }
            set
            {
                // Ordinal string equality guards the setter, so assigning the same text, or null
                // over null, neither validates nor notifies.
                if (_contextElementStereoTypeName != value)
                {
                    _contextElementStereoTypeName = value;
                    // Validation runs before the notification, so the property's error is already
                    // stored when listeners react to the change.
                    Validate();
                    FirePropertyChanged("ContextElementStereoTypeName");
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        public EntityId ContextElementStereoTypeId
        {
            get { return _contextElementStereoTypeId; }
            set
            {
                // Unlike the string setters, this one always stores the value and validates; only
                // the notification is conditional.
                var oldValue = _contextElementStereoTypeId;
                _contextElementStereoTypeId = value;
                Validate();
                // Ids are compared ignoring version. Replacing an id with one that differs only in
                // version, or null with null, raises no notification, while going from null to
                // non-null does.
                if ((oldValue == null && _contextElementStereoTypeId != null)
                   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementStereoTypeId)))
                {
                    FirePropertyChanged("ContextElementStereoTypeId");
                }
            }
        }

        public ElementConfigurableAiAssistantsViewModel()
        {
        }

        /// <summary>
        /// Each validator passes a null message to SetValidationError, so this pass records no
        /// error for any of the three properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextElementStereoTypeName();
            ValidateName();
            ValidateContextElementStereoTypeId();
        }
        private void ValidateContextElementStereoTypeName()
        {
            string validationError = null;
            SetValidationError("ContextElementStereoTypeName", validationError);
        }
        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }
        private void ValidateContextElementStereoTypeId()
        {
            string validationError = null;
            SetValidationError("ContextElementStereoTypeId", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other ViewData type. Because the values
            // go through the setters, each copied value is validated and, when changed, announced.
            var specificViewData = (ElementConfigurableAiAssistantsViewData)viewData;
            ContextElementStereoTypeName = specificViewData.ContextElementStereoTypeName;
            Name = specificViewData.Name;
            ContextElementStereoTypeId = specificViewData.ContextElementStereoTypeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specificViewData = (ElementConfigurableAiAssistantsViewData)viewData;
            specificViewData.ContextElementStereoTypeName = ContextElementStereoTypeName;
            specificViewData.Name = Name;
            specificViewData.ContextElementStereoTypeId = ContextElementStereoTypeId;
        }

        /// <summary>
        /// Lazy iterator: yields this view model's own EntityId, then the context stereo type id,
        /// skipping whichever is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ContextElementStereoTypeId != null)
            {
                yield return ContextElementStereoTypeId;
            }
        }
    }
}
