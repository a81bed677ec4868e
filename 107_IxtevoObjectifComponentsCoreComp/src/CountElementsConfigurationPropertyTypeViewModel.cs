/*
 * Edits one property-type entry of a count-elements configuration: a name, the list of values that
 * can be chosen, and the subset actually chosen. It also exposes a sorted, comma-joined text of
 * the chosen values for display. CopyFromViewData fills the three properties through their
 * setters, so each assignment that changes a value re-runs Validate and raises change
 * notifications. CopyToViewData writes the same three values back. Validate passes a null message
 * for Name, AvailableValues and SelectedValues in turn. The list properties compare by reference,
 * so changing items inside the same list raises nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(CountElementsConfigurationPropertyTypeViewData))]
    public class CountElementsConfigurationPropertyTypeViewModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                // String != compares values, so assigning an equal name returns early, with no
                // validation and no notification.
                if (_name != value)
                {
                    DeepDebugNotifyPropertyChanging(_name);
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private List<string> _availableValues;
        public List<string> AvailableValues
        {
            get => _availableValues;
            set
            {
                if (_availableValues != value)
                {
                    DeepDebugNotifyPropertyChanging(_availableValues);
                    _availableValues = value;
                    Validate();
                    FirePropertyChanged("AvailableValues");
                }
            }
        }

        public CountElementsConfigurationPropertyTypeViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateAvailableValues();
            ValidateSelectedValues();
        }

        private void ValidateName()
        {
            string nameValidationMessage = null;
            SetValidationError("Name", nameValidationMessage);
            
        }

        private void ValidateValues()
        {
            string valuesValidationMessage = null;
            SetValidationError("Values", valuesValidationMessage);
            
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var propertyConfigurationViewData = (CountElementsConfigurationPropertyTypeViewData)viewData;
            Name = propertyConfigurationViewData.Name;
            AvailableValues = propertyConfigurationViewData.AvailableValues;
            SelectedValues = propertyConfigurationViewData.SelectedValues;
            // The SelectedValues setter raises this notification only when the list reference
            // changes. It is raised again here so the display text refreshes even when the loaded
            // list is the same instance.
            FirePropertyChanged("SelectedPropertyDisplayValues");
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var stereoTypeConfigurationViewData = (CountElementsConfigurationPropertyTypeViewData)viewData;
            stereoTypeConfigurationViewData.Name = Name;
            stereoTypeConfigurationViewData.AvailableValues = AvailableValues;
            stereoTypeConfigurationViewData.SelectedValues = SelectedValues;
        }

        /// <summary>
        /// Yields the model's own EntityId only when it is set, so a model without an entity
        /// observes nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        private List<string> _selectedValues;
        public List<string> SelectedValues
        {
            get => _selectedValues;
            set
            {
                if (_selectedValues != value)
                {
                    DeepDebugNotifyPropertyChanging(_selectedValues);
                    _selectedValues = value;
                    // The display text is derived from _selectedValues, so it is notified as soon
                    // as the field changes, before validation runs.
                    FirePropertyChanged("SelectedPropertyDisplayValues");
                    Validate();
                    FirePropertyChanged("SelectedValues");
                }
            }
        }
        private void ValidateAvailableValues()
        {
            string availableValuesValidationMessage = null;
            SetValidationError("AvailableValues", availableValuesValidationMessage);
        }
        private void ValidateSelectedValues()
        {
            string selectedValuesValidationMessage = null;
            SetValidationError("SelectedValues", selectedValuesValidationMessage);
        }
        /// <summary>
        /// Sorts the chosen values with the default string comparer and joins them with ", ". For
        /// example, {"b","a"} gives "a, b". A null list and an empty list both give an empty
        /// string.
        /// </summary>
        public string SelectedPropertyDisplayValues
        {
            get
            {
                if (_selectedValues is not null)
                    return string.Join(", ", _selectedValues.OrderBy(s => s));
                else
                    return string.Empty;
            }
        }
    }
}
