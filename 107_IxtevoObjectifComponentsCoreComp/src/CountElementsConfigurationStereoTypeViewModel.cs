/*
 * Holds the name and a hierarchical flag for one stereotype entry of a count-elements
 * configuration and moves both between view data and view model. Each setter ignores an unchanged
 * value. Otherwise it stores the value, re-runs Validate (null messages for Name, then
 * Hierarchical) and raises that property's change notification. CopyFromViewData assigns Name
 * before Hierarchical through those setters, so loading fresh data can validate twice.
 * CopyToViewData writes both fields back.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(CountElementsConfigurationStereoTypeViewData))]
    public class CountElementsConfigurationStereoTypeViewModel : ValidatingViewModel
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

        public CountElementsConfigurationStereoTypeViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateHierarchical();
        }

        private void ValidateName()
        {
            string nameValidationMessage = null;
            SetValidationError("Name", nameValidationMessage);
            
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var stereoTypConfigurationViewData = (CountElementsConfigurationStereoTypeViewData)viewData;
            Name = stereoTypConfigurationViewData.Name;
            Hierarchical = stereoTypConfigurationViewData.Hierarchical;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var stereoTypeConfigurationViewData = (CountElementsConfigurationStereoTypeViewData)viewData;
            stereoTypeConfigurationViewData.Name = Name;
            stereoTypeConfigurationViewData.Hierarchical = Hierarchical;
        }

        /// <summary>
        /// Observes only the model's own entity, and nothing when EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        private bool _hierarchical;
        public bool Hierarchical
        {
            get => _hierarchical;
            set
            {
                if (_hierarchical != value)
                {
                    // The previous value is passed before the field is overwritten, so the debug
                    // hook sees the old state.
                    DeepDebugNotifyPropertyChanging(_hierarchical);
                    _hierarchical = value;
                    Validate();
                    FirePropertyChanged("Hierarchical");
                }
            }
        }
        private void ValidateHierarchical()
        {
            string hierarchicalValidationMessage = null;
            SetValidationError("Hierarchical", hierarchicalValidationMessage);
            
        }
    }
}
