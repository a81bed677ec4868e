/*
 * Holds the name of one state entry in a count-elements configuration and copies it between view
 * data and view model. Setting Name to a different value re-runs Validate, which passes a null
 * message for Name, and then raises the change notification. CopyFromViewData goes through that
 * setter, and CopyToViewData writes the value back. GetObservedEntityIds yields the model's own
 * entity id only when one is set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(CountElementsConfigurationStateViewData))]
    public class CountElementsConfigurationStateViewModel : ValidatingViewModel
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                // An equal string is ignored, so loading the same name again causes no validation
                // or notification.
                if (_name != value)
                {
                    DeepDebugNotifyPropertyChanging(_name);
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public CountElementsConfigurationStateViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateName();
        }

        private void ValidateName()
        {
            string nameValidationMessage = null;
            SetValidationError("Name", nameValidationMessage);
            
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var propertyConfigurationViewData = (CountElementsConfigurationStateViewData)viewData;
            Name = propertyConfigurationViewData.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var stereoTypeConfigurationViewData = (CountElementsConfigurationStateViewData)viewData;
            stereoTypeConfigurationViewData.Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
