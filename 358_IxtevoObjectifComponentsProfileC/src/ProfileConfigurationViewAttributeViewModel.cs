/*
 * Holds one attribute Guid for a parent view model and moves it to and from a
 * ProfileConfigurationViewAttributeViewData. Loading goes through the AttributeUuid setter, so
 * validation and notification behave as for a user edit. ProfileConfigurationComponentViewModel in
 * this document creates these through CreateItemInProfileViewAttributes. The only observed entity
 * reported is this object's own EntityId.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    [ViewModel(typeof(ProfileConfigurationViewAttributeViewData))]
    public class ProfileConfigurationViewAttributeViewModel: ValidatingViewModel {
        private Guid _attributeUuid;
        
        //Property for state contained in class ProfileConfigurationViewAttributeViewData, AttributeUuid.
        public Guid AttributeUuid {
            get {
                return _attributeUuid;
            }
            set {
                // Skips Validate and the notification when the Guid is unchanged. For example,
                // copying in the same AttributeUuid twice fires only once.
                if ((_attributeUuid != value)) {
                    Guid oldValue = _attributeUuid;
                    _attributeUuid = value;
                    this.Validate();
                    this.FirePropertyChanged("AttributeUuid");
                }
            }
        }

        //Execute low level validation
        protected override void Validate() {
            this.ValidateAttributeUuid();
        }

        private void ValidateAttributeUuid() {
            string error = null;
            // Error is always null here, so no error is ever recorded for AttributeUuid.
            this.SetValidationError("AttributeUuid", error);
        }
        
        //Copy view model data from view data
        protected override void CopyFromViewData(ViewData viewData) {
            // A view data of the wrong type throws at this cast, before AttributeUuid is touched.
            ProfileConfigurationViewAttributeViewData data = ((ProfileConfigurationViewAttributeViewData)(viewData));
            this.AttributeUuid = data.AttributeUuid;
        }
        
        //Copy view data from view model
        protected override void CopyToViewData(ViewData viewData) {
            ((ProfileConfigurationViewAttributeViewData)(viewData)).AttributeUuid = this.AttributeUuid;

        }

        //Gets entity ids for entities observed in the viewmodel
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Yields nothing when EntityId is null.
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
    }
}
