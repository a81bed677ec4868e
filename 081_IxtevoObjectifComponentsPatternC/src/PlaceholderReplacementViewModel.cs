/*
 * Wraps a single replacement text for a placeholder, copying Value to and from
 * PlaceholderReplacementViewData and observing only its own entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PlaceholderReplacementViewData))]
    public class PlaceholderReplacementViewModel : ValidatingViewModel
    {
        private string _value;

        public PlaceholderReplacementViewModel()
        {
        }

        public string Value
        {
            get { return _value; }
            set
            {
                // Validation and notification run only when the text actually changes; null and an
                // empty string count as different.
                if (_value != value)
                {
                    _value = value;
                    Validate();
                    FirePropertyChanged("Value");
                }
            }
        }

        protected override void Validate()
        {
            ValidateValue();
        }

        private void ValidateValue()
        {
            // The only check, which passes a null message for Value.
            SetValidationError("Value", null);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var replacementViewData = (PlaceholderReplacementViewData) viewData;
            Value = replacementViewData.Value;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var replacementViewData = (PlaceholderReplacementViewData) viewData;
            replacementViewData.Value = Value;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing until the entity id is set, so a new, unsaved instance observes no
            // entities.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
