/*
 * Holds the single Name entered when creating a variation configuration, and copies it from and
 * back to VariationConfigurationInfoData unchanged. Setting Name to a different string reruns
 * Validate, which covers only Name, and then notifies. Only the view model's own EntityId is
 * observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for creating a variation configuration ("space").
    /// </summary>
    [ViewModel(typeof(VariationConfigurationInfoData))]
    public class VariationConfigurationInfoModel : ValidatingViewModel
    {
        #region Constructor

        public VariationConfigurationInfoModel()
        {
        }

        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateName();
        }
        
        #endregion

        #region ViewData Handling

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Hard cast; goes through the Name setter, so a changed name validates and notifies.
            VariationConfigurationInfoData vvm = (VariationConfigurationInfoData)viewData;            
            Name = vvm.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            VariationConfigurationInfoData vvm = (VariationConfigurationInfoData)viewData;
            vvm.Name = Name;
        }

        /// <summary>
        /// Yields the own id only when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region Ui-Properties

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // Assigning the current value again, including null over null, is a no-op. A
                // change is validated before it is announced.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);

        }

        #endregion Ui-Properties
    }
}
