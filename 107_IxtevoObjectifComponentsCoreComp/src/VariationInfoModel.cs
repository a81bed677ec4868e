/*
 * Exposes a variation's name as an editable, validated property that is copied in from and written
 * back to VariationInfoData, observing only the model's own entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(VariationInfoData))]
    public class VariationInfoModel : ValidatingViewModel
    {
        public VariationInfoModel()
        {
        }

        protected override void Validate()
        {
            ValidateName();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            VariationInfoData data = (VariationInfoData)viewData;
            // Copying in uses the public setter, so a changed name is validated and announced just
            // like an edit.
            Name = data.Name;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ((VariationInfoData)viewData).Name = Name;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        string _name;

        public string Name
        {
            get { 
                return _name; 
            }
            set {
                if (_name != value)
                {
                    _name = value;
                    // Validate runs before the notification, so listeners see the refreshed state.
                    // ValidateName passes a null message, so this class applies no rule to the
                    // name, empty or null included.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Validates Name.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }
    }
}
