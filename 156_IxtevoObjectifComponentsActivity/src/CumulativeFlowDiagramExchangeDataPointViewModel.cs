/*
 * Represents one data point of a cumulative flow diagram exchange: a nullable date and a string of
 * state names with workload. Both values are copied to and from the paired view data. Every
 * effective change runs Validate and then raises a change notification. The parent exchange model
 * creates and holds these points as children.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(CumulativeFlowDiagramExchangeDataPointViewData))]
    public class CumulativeFlowDiagramExchangeDataPointViewModel : ValidatingViewModel
    {

        protected override void Validate()
        {
            ValidateDate();
            ValidateStateNamesWithWorkload();
        }

        /// <summary>
        /// Passes a null error for Date, so the date carries no error message of its own.
        /// </summary>
        private void ValidateDate()
        {
            string validationError = null;
            SetValidationError(nameof(Date), validationError);
        }

        private void ValidateStateNamesWithWorkload()
        {
            string validationError = null;
            SetValidationError(nameof(StateNamesWithWorkload), validationError);
        }


        #region ViewData handling

        /// <summary>
        /// Assigning through the setters means a load that changes either value runs validation and
        /// raises its change event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (CumulativeFlowDiagramExchangeDataPointViewData) viewData;
            Date = localViewData.Date;
            StateNamesWithWorkload = localViewData.StateNamesWithWorkload;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (CumulativeFlowDiagramExchangeDataPointViewData) viewData;
            localViewData.Date = this.Date;
            localViewData.StateNamesWithWorkload = this.StateNamesWithWorkload;
        }

        #endregion

        /// <summary>
        /// Yields only the model's own EntityId, when set; a data point observes no other entity.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

        }

        #region Date

        private DateTime? _date;
        public DateTime? Date
        {
            get { return _date; }
            set
            {
                // Lifted comparison on DateTime?: null to null counts as unchanged. Null to a
                // date, or one date to another, counts as a change.
                if(_date != value)
                {
                    var oldValue = _date;
                    _date = value;

                    Validate();
                    FirePropertyChanged(nameof(Date));
                }
            }
        }


        #endregion Date

        #region StateNamesWithWorkload

        private string _stateNamesWithWorkload;
        public string StateNamesWithWorkload
        {
            get { return _stateNamesWithWorkload; }
            set
            {
                // Strings compare by content here, so assigning an equal but separate string
                // instance does not trigger validation or an event.
                if(_stateNamesWithWorkload != value)
                {
                    var oldValue = _stateNamesWithWorkload;
                    _stateNamesWithWorkload = value;

                    Validate();
                    FirePropertyChanged(nameof(StateNamesWithWorkload));
                }
            }
        }


        #endregion StateNamesWithWorkload
    }
}
