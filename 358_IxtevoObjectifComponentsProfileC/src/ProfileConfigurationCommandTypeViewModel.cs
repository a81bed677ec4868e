/*
 * Holds one command Guid for a parent view model and moves it to and from a
 * ProfileConfigurationCommandTypeViewData. CopyFromViewData assigns through the CommandUuid
 * setter, so loading runs validation and raises the change notification just as an edit from the
 * view does. The ProfileConfigurationComponentViewModel in this document creates these objects
 * through CreateItemInProfileCommandTypes and keeps them in its ProfileCommandTypes collection.
 * The only entity id it reports for observation is its own EntityId.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels {
    [ViewModel(typeof(ProfileConfigurationCommandTypeViewData))]
    public class ProfileConfigurationCommandTypeViewModel: ValidatingViewModel {
        private Guid _commandUuid;
        
        //Property for state contained in class ProfileConfigurationCommandTypeViewData, CommandUuid.
        public Guid CommandUuid {
            get {
                return _commandUuid;
            }
            set {
                // Validation and the notification run only when the new Guid differs. Assigning
                // the value the field already holds, such as Guid.Empty to a fresh instance, does
                // nothing.
                if ((_commandUuid != value)) {
                    Guid oldValue = _commandUuid;
                    _commandUuid = value;
                    this.Validate();
                    this.FirePropertyChanged("CommandUuid");
                }
            }
        }

        //Execute low level validation
        protected override void Validate() {
            this.ValidateCommandUuid();
        }

        private void ValidateCommandUuid() {
            string error = null;
            // Because error is always null here, each call records no error for CommandUuid.
            this.SetValidationError("CommandUuid", error);
        }
        
        //Copy view model data from view data
        protected override void CopyFromViewData(ViewData viewData) {
            // A view data of another type makes this cast throw InvalidCastException before any
            // field changes.
            ProfileConfigurationCommandTypeViewData data = ((ProfileConfigurationCommandTypeViewData)(viewData));
            this.CommandUuid = data.CommandUuid;
        }
        
        //Copy view data from view model
        protected override void CopyToViewData(ViewData viewData) {
            ((ProfileConfigurationCommandTypeViewData)(viewData)).CommandUuid = this.CommandUuid;

        }

        //Gets entity ids for entities observed in the viewmodel
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // When EntityId is null the sequence is empty.
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
    }
}
