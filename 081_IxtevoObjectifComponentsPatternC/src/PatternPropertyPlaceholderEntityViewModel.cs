/*
 * Holds an identifier string and a list of property names for one entity, and copies both to and
 * from its view data. Setters skip equal values; otherwise they validate, which only clears stored
 * errors, and then notify.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternPropertyPlaceholderEntityViewData))]
    public class PatternPropertyPlaceholderEntityViewModel : ValidatingViewModel
    {
        private string _uniqueIdentifier;

        public string UniqueIdentifier
        {
            get => _uniqueIdentifier;
            set
            {
                // Strings compare by value, so reassigning the same identifier text is ignored.
                if (_uniqueIdentifier == value)
                    return;
                _uniqueIdentifier = value;

                Validate();
                FirePropertyChanged("UniqueIdentifier");
            }
        }

        private List<string> _properties;

        public List<string> Properties
        {
            get => _properties;
            set
            {
                // This compares list references, so adding or removing names in the current list
                // raises no notification and no validation; only assigning a different list does.
                if (_properties == value)
                    return;
                _properties = value;

                Validate();
                FirePropertyChanged("Properties");
            }
        }

        public PatternPropertyPlaceholderEntityViewModel()
        {
        }

        /// <summary>
        /// Both checks pass null, which clears any error stored under these property names.
        /// </summary>
        protected override void Validate()
        {
            ValidateUniqueIdentifier();
            ValidateProperties();
        }

        private void ValidateUniqueIdentifier()
        {
            string newValidationError = null;

            SetValidationError("UniqueIdentifier", newValidationError);
        }
        private void ValidateProperties()
        {
            string newValidationError = null;

            SetValidationError("Properties", newValidationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PatternPropertyPlaceholderEntityViewData patternPropertyPlaceholderEntityViewData = (PatternPropertyPlaceholderEntityViewData)viewData;

            UniqueIdentifier = patternPropertyPlaceholderEntityViewData.UniqueIdentifier;
            // The same List instance is kept, not copied, so model and view data share it and
            // in-place edits show up in both.
            Properties = patternPropertyPlaceholderEntityViewData.Properties;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PatternPropertyPlaceholderEntityViewData patternPropertyPlaceholderEntityViewData = (PatternPropertyPlaceholderEntityViewData)viewData;

            patternPropertyPlaceholderEntityViewData.UniqueIdentifier = UniqueIdentifier;
            patternPropertyPlaceholderEntityViewData.Properties = Properties;
        }

        /// <summary>
        /// Returns an empty sequence until EntityId is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

    }
}
