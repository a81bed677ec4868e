/*
 * Mirrors a ChangeProcessStateInfoData as an editable view model holding an event id, an event
 * name and a local version check flag. CopyFromViewData loads the three values through their
 * setters, and CopyToViewData writes them back. Each setter stores the new value, reruns Validate
 * across all three properties and then raises a change notification. GetObservedEntityIds reports
 * the model's own entity and the referenced event, so changes to the event entity can also reach
 * this model.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    [ViewModel(typeof(ChangeProcessStateInfoData))]
    public class ChangeProcessStateInfoModel : ValidatingViewModel
    {
        private EntityId _eventId;
        private string _eventName;
        private bool _localVersionCheck;

        public EntityId EventId
        {
            get
            {
                return this._eventId;
            }

            set
            {
                // Validate runs on every assignment, even an unchanged one. The notification fires
                // only when the id really changes, comparing ids without their version: null to id
                // notifies, null to null does not, and a new version of the same id is stored
                // silently.
                var oldValue = this._eventId;
                this._eventId = value;
                this.Validate();
                if ((oldValue == null && this._eventId != null)
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._eventId)))
                {
                    this.FirePropertyChanged("EventId");
                }
            }
        }

        private void ValidateEventId()
        {
            string error = null;            
            this.SetValidationError("EventId", error);
        }

        protected override void Validate()
        {
            this.ValidateEventId();
            this.ValidateEventName();
            this.ValidateLocalVersionCheck();
        }

        /// <summary>
        /// Goes through the property setters rather than the fields, so loading fires validation
        /// and change notifications just as a user edit would.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ChangeProcessStateInfoData)viewData;
            this.EventId = data.EventId;
            this.EventName = data.EventName;
            this.LocalVersionCheck = data.LocalVersionCheck;
        }

        public string EventName
        {
            get
            {
                return this._eventName;
            }

            set
            {
                if (this._eventName != value)
                {
                    var oldValue = this._eventName;
                    this._eventName = value;
                    this.Validate();
                    this.FirePropertyChanged("EventName");
                }
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ChangeProcessStateInfoData)viewData;
            data.EventId = this.EventId;
            data.EventName = this.EventName;
            data.LocalVersionCheck = this.LocalVersionCheck;
        }

        private void ValidateEventName()
        {
            string error = null;            
            this.SetValidationError("EventName", error);
        }

        /// <summary>
        /// Yields the model's own id first and then the event id, skipping whichever is null, so
        /// the sequence has zero to two entries.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.EventId != null)
            {
                yield return this.EventId;
            }
        }

        public bool LocalVersionCheck
        {
            get
            {
                return this._localVersionCheck;
            }

            set
            {
                if (this._localVersionCheck != value)
                {
                    var oldValue = this._localVersionCheck;
                    this._localVersionCheck = value;
                    this.Validate();
                    this.FirePropertyChanged("LocalVersionCheck");
                }
            }
        }

        private void ValidateLocalVersionCheck()
        {
            string error = null;            
            this.SetValidationError("LocalVersionCheck", error);
        }
    }
}
