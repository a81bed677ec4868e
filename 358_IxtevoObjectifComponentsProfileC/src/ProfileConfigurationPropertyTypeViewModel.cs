/*
 * Holds one EntityId referring to a property type, and moves it to and from a
 * ProfileConfigurationPropertyTypeViewData. Unlike the Guid-based view models in this namespace,
 * the setter always stores and validates. It raises the change notification only when
 * EqualsIgnoreVersion says the id changed. GetObservedEntityIds reports both this object's own id
 * and the referenced property type id, each only when it is non-null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    [ViewModel(typeof(ProfileConfigurationPropertyTypeViewData))]
    public class ProfileConfigurationPropertyTypeViewModel: ValidatingViewModel {
        private EntityId _propertyTypeId;
        
        //Property for state contained in class ProfileConfigurationPropertyTypeViewData, PropertyTypeId.
        public EntityId PropertyTypeId {
            get {
                return _propertyTypeId;
            }
            set {
                //Setting backing field
                EntityId oldValue = _propertyTypeId;
                // The new reference is always stored, even when the notification below is skipped.
                _propertyTypeId = value;

                //Executing validate
                this.Validate();

                //Firing property changed notification
                if ((((oldValue == null) 
                            && (_propertyTypeId != null))
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(_propertyTypeId) == false)))) {
                    // Cases: null to null fires nothing, and null to an id fires. From an id, the
                    // result depends only on oldValue.EqualsIgnoreVersion(new), including when the
                    // new value is null. When that call returns true, the field still holds the
                    // new reference but no listener is told.
                    this.FirePropertyChanged("PropertyTypeId");
                }

            }
        }

        //Execute low level validation
        protected override void Validate() {
            this.ValidatePropertyTypeId();
        }

        private void ValidatePropertyTypeId() {
            string error = null;
            // Error is always null, so no error is recorded for PropertyTypeId.
            this.SetValidationError("PropertyTypeId", error);
        }
        
        //Copy view model data from view data
        protected override void CopyFromViewData(ViewData viewData) {
            ProfileConfigurationPropertyTypeViewData data = ((ProfileConfigurationPropertyTypeViewData)(viewData));
            // Loading goes through the setter, so validation runs even when the id is unchanged.
            this.PropertyTypeId = data.PropertyTypeId;
        }
        
        //Copy view data from view model
        protected override void CopyToViewData(ViewData viewData) {
            ((ProfileConfigurationPropertyTypeViewData)(viewData)).PropertyTypeId = this.PropertyTypeId;

        }

        //Gets entity ids for entities observed in the viewmodel
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Up to two ids are yielded: EntityId first, then PropertyTypeId. Each is skipped when
            // null, so an object with neither set yields nothing.
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.PropertyTypeId != null)) {
                yield return this.PropertyTypeId;
            }
        }
    }
}
