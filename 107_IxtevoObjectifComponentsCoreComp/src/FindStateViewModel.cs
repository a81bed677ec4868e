/*
 * Holds a state id, state name and event name mirrored to and from a FindStateViewData. Every
 * setter skips unchanged values, reruns Validate across all three properties and only then raises
 * its change event, so bound views read fresh validation state. CopyFromViewData and
 * CopyToViewData move the fields in the same order. The model observes only its own entity id,
 * when it has one.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(FindStateViewData))]
    public class FindStateViewModel : ValidatingViewModel
    {
        #region Data
        private long _stateId;
		private string _stateName;
		private string _eventName;

        public long StateId
        {
            get { return _stateId; }
            set
            {
                // StateId is a long, so its default of 0 counts as a value: setting 0 on a fresh
                // model raises no event.
                if (_stateId != value)
                {
                    long oldValue = _stateId;
                    _stateId = value;
                    Validate();
                    FirePropertyChanged("StateId");
                }
            }
        }

        public string StateName
        {
            get { return _stateName; }
            set
            {
                if (_stateName != value)
                {
                    string oldValue = _stateName;
                    _stateName = value;
                    Validate();
                    FirePropertyChanged("StateName");
                }
            }
        }

        public string EventName
        {
            get { return _eventName; }
            set
            {
                if (_eventName != value)
                {
                    string oldValue = _eventName;
                    _eventName = value;
                    Validate();
                    FirePropertyChanged("EventName");
                }
            }
        }
        #endregion
        /// <summary>
        /// Validation runs for all three properties after each change, so a rule added for any one
        /// of them is rechecked whenever any field moves.
        /// </summary>
        protected override void Validate()
        {
			ValidateStateId();
			ValidateStateName();
			ValidateEventName();
        }
        private void ValidateStateId()
        {
            string error = null;
            SetValidationError("StateId", error);
        }
        private void ValidateStateName()
        {
            string error = null;
            SetValidationError("StateName", error);
        }
        private void ValidateEventName()
        {
            string error = null;
            SetValidationError("EventName", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            FindStateViewData init = (FindStateViewData)viewData;
            // Assignments go through the setters in the order StateId, StateName, EventName, so
            // Validate runs up to three times, once per changed field.
            StateId = init.StateId;
            StateName = init.StateName;
            EventName = init.EventName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            FindStateViewData init = (FindStateViewData)viewData;
            // Writes the current values straight into the view data, and nothing here triggers
            // validation or events.
            init.StateId = StateId;
            init.StateName = StateName;
            init.EventName = EventName;

        }
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
