/*
 * Mirrors ElementLinkViewData as an editable view model that holds a Name and a context entity id.
 * CopyFromViewData loads both, but CopyToViewData writes back only Name, so ContextEntityId flows
 * in one direction. Each setter runs Validate before raising its change event, and the own and
 * context ids are reported as the entities to observe.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary />
    [ViewModel(typeof(ElementLinkViewData))]
    public class ElementLinkViewModel : ValidatingViewModel
    {
        /// <gen-text-info>
        /// The Name attribute of the element link.
        /// </gen-text-info>
        public string Name
        {
            get => _name;
            set
            {
                // Strings compare by value, so assigning equal text skips both validation and
                // notification.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    // Validation runs before the event, so listeners reading errors see the state
                    // for the new name.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _name;

        /// <summary />
        public ElementLinkViewModel()
        {
        }
        
        protected override void Validate()
        {
            ValidateName();
            ValidateContextEntityId();
        }

        private void ValidateName()
        {
            // The error stays null, so this call only clears any message stored under Name.
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ElementLinkViewData)viewData;
            Name = data.Name;            
            ContextEntityId = data.ContextEntityId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ElementLinkViewData)viewData;
            data.Name = Name;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id, then the context id, skipping nulls; the sequence is empty when
            // both are null.
            if (EntityId != null)
                yield return EntityId;
            if (ContextEntityId != null)
                yield return ContextEntityId;
        }

        /// <summary />
        public EntityId ContextEntityId
        {
            get => _contextEntityId;
            set
            {
                // There is no equality guard here: every assignment stores the value and
                // validates, and only the event below is conditional.
                var oldValue = _contextEntityId;
                _contextEntityId = value;
                Validate();
                // Fires when a null id becomes non-null, or when a non-null old id is not
                // EqualsIgnoreVersion to the new one; null to null stays silent.
                if ((oldValue == null && _contextEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextEntityId)))
                {
                    FirePropertyChanged(nameof(ContextEntityId));
                }
            }
        }

        private EntityId _contextEntityId;

        private void ValidateContextEntityId()
        {
            string validationError = null;
            SetValidationError("ContextEntityId", validationError);
        }

    }
}
