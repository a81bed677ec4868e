/*
 * Describes one selectable property type by name, PropertyTypeType and a list of enum values, used
 * as an item in a property-type selection list. Each setter ignores an unchanged value; otherwise
 * it stores the value, re-runs Validate and raises that property's change notification. Validate
 * passes null messages for Name, Type and EnumPropertyValues in that order. CopyFromViewData loads
 * all three through the setters, and CopyToViewData writes back Name and Type.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectPropertyTypeViewData))]
    public class SelectPropertyTypeViewModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    DeepDebugNotifyPropertyChanging(_name);
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        private PropertyTypeType _type;
        public PropertyTypeType Type
        {
            get => _type;
            set
            {
                if (_type != value)
                {
                    DeepDebugNotifyPropertyChanging(_type);
                    _type = value;
                    Validate();
                    FirePropertyChanged("Type");
                }
            }
        }
        private List<string> _enumPropertyValues;
        public List<string> EnumPropertyValues
        {
            get => _enumPropertyValues;
            set
            {
                // The list is compared by reference. A new list with equal items still revalidates
                // and notifies, while changing items inside the current list raises nothing.
                if (_enumPropertyValues != value)
                {
                    DeepDebugNotifyPropertyChanging(_enumPropertyValues);
                    _enumPropertyValues = value;
                    Validate();
                    FirePropertyChanged("EnumPropertyValues");
                }
            }
        }

        public SelectPropertyTypeViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateType();
            ValidateEnumPropertyValues();
        }

        private void ValidateName()
        {
            string nameValidationMessage = null;
            SetValidationError("Name", nameValidationMessage);
            
        }

        private void ValidateType()
        {
            string typeValidationMessage = null;
            SetValidationError("Type", typeValidationMessage);
            
        }

        private void ValidateEnumPropertyValues()
        {
            string enumPropertyValuesValidationMessage = null;
            SetValidationError("EnumPropertyValues", enumPropertyValuesValidationMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var selectPropertyTypeViewData = (SelectPropertyTypeViewData)viewData;
            // Name, Type and EnumPropertyValues are set in this order. Each changed value runs the
            // full Validate, so a fresh load can validate up to three times.
            Name = selectPropertyTypeViewData.Name;
            Type = selectPropertyTypeViewData.Type;
            EnumPropertyValues = selectPropertyTypeViewData.EnumPropertyValues;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var selectPropertyTypeViewData = (SelectPropertyTypeViewData)viewData;
            selectPropertyTypeViewData.Name = Name;
            selectPropertyTypeViewData.Type = Type;
        }

        /// <summary>
        /// Yields the model's own EntityId only when it is set, otherwise nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
