/*
 * Holds one view Guid for a parent view model and moves it to and from a
 * ProfileConfigurationViewTypeViewData. CopyFromViewData writes through the ViewUuid setter, so a
 * loaded value is validated and announced like an edit. ProfileConfigurationComponentViewModel
 * creates these through CreateItemInProfileViewTypes. Only this object's own EntityId is reported
 * for observation.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    [ViewModel(typeof(ProfileConfigurationViewTypeViewData))]
    public class ProfileConfigurationViewTypeViewModel: ValidatingViewModel {
        private Guid _viewUuid;
        
        //Property for state contained in class ProfileConfigurationViewTypeViewData, ViewUuid.
        public Guid ViewUuid {
            get {
                return _viewUuid;
            }
            set {
                // Validation and notification happen only on a real change. Setting the same Guid
                // is a no-op.
                if ((_viewUuid != value)) {
                    Guid oldValue = _viewUuid;
                    _viewUuid = value;
                    this.Validate();
                    this.FirePropertyChanged("ViewUuid");
                }
            }
        }

        //Execute low level validation
        protected override void Validate() {
            this.ValidateViewUuid();
        }

        private void ValidateViewUuid() {
            string error = null;
            // With error always null, this records no error for ViewUuid.
            this.SetValidationError("ViewUuid", error);
        }
        
        //Copy view model data from view data
        protected override void CopyFromViewData(ViewData viewData) {
            // The cast throws InvalidCastException for any other view data type.
            ProfileConfigurationViewTypeViewData data = ((ProfileConfigurationViewTypeViewData)(viewData));
            this.ViewUuid = data.ViewUuid;
        }
        
        //Copy view data from view model
        protected override void CopyToViewData(ViewData viewData) {
            ((ProfileConfigurationViewTypeViewData)(viewData)).ViewUuid = this.ViewUuid;

        }

        //Gets entity ids for entities observed in the viewmodel
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // An empty sequence results when EntityId is null.
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
    }
}
