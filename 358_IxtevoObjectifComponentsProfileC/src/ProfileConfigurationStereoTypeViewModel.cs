/*
 * Holds one EntityId referring to a stereotype, and moves it to and from a
 * ProfileConfigurationStereoTypeViewData. Unlike the Guid-based view models here, the StereoTypeId
 * setter always assigns and validates. It fires a change notification only when
 * EqualsIgnoreVersion reports a change. This object reports its own EntityId and the stereotype id
 * as observed entities, skipping whichever is null.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    [ViewModel(typeof(ProfileConfigurationStereoTypeViewData))]
    public class ProfileConfigurationStereoTypeViewModel: ValidatingViewModel {
        private EntityId _stereoTypeId;
        
        //Property for state contained in class ProfileConfigurationStereoTypeViewData, StereoTypeId.
        public EntityId StereoTypeId {
            get {
                return _stereoTypeId;
            }
            set {
                //Setting backing field
                EntityId oldValue = _stereoTypeId;
                // Stored unconditionally, before the comparison, so the field can change without a
                // notification.
                _stereoTypeId = value;

                //Executing validate
                this.Validate();

                //Firing property changed notification
                if ((((oldValue == null) 
                            && (_stereoTypeId != null))
                            || ((oldValue != null) 
                            && (oldValue.EqualsIgnoreVersion(_stereoTypeId) == false)))) {
                    // Null to null is silent, and null to an id fires. From an id, only
                    // oldValue.EqualsIgnoreVersion(new) decides, including when the new value is
                    // null. A true result leaves listeners showing the old value even though the
                    // field has changed.
                    this.FirePropertyChanged("StereoTypeId");
                }

            }
        }

        //Execute low level validation
        protected override void Validate() {
            this.ValidateStereoTypeId();
        }

        private void ValidateStereoTypeId() {
            string error = null;
            // Error stays null, so no error is ever recorded for StereoTypeId.
            this.SetValidationError("StereoTypeId", error);
        }
        
        //Copy view model data from view data
        protected override void CopyFromViewData(ViewData viewData) {
            ProfileConfigurationStereoTypeViewData data = ((ProfileConfigurationStereoTypeViewData)(viewData));
            // Loading uses the setter, so Validate runs on every copy, not only on changes.
            this.StereoTypeId = data.StereoTypeId;
        }
        
        //Copy view data from view model
        protected override void CopyToViewData(ViewData viewData) {
            ((ProfileConfigurationStereoTypeViewData)(viewData)).StereoTypeId = this.StereoTypeId;

        }

        //Gets entity ids for entities observed in the viewmodel
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Order is EntityId, then StereoTypeId. Each is yielded only when it is non-null, so
            // the sequence holds zero, one or two ids.
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
            if ((this.StereoTypeId != null)) {
                yield return this.StereoTypeId;
            }
        }
    }
}
