/*
 * Exposes one long workload figure from an AccumulatedPlannedWorkloadViewData to bindings.
 * CopyFromViewData reads the figure through the setter, which raises a change event only when the
 * number differs, and the model observes its own entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(AccumulatedPlannedWorkloadViewData))]
    public class AccumulatedPlannedWorkloadViewModel : ViewModel
    {
        #region Data	
        private long _accumulatedPlannedWorkload;
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // cast viewData to the type of ViewData in the attribute.
            AccumulatedPlannedWorkloadViewData init = (AccumulatedPlannedWorkloadViewData)viewData;
            AccumulatedPlannedWorkload = init.AccumulatedPlannedWorkload;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public long AccumulatedPlannedWorkload
        {
            get { return _accumulatedPlannedWorkload; }
            // The setter is internal, so outside the assembly the value is read-only. Assigning
            // the same value, for example 40 over 40, raises no event.
            internal set { if (_accumulatedPlannedWorkload != value) { _accumulatedPlannedWorkload = value; FirePropertyChanged("AccumulatedPlannedWorkload"); } }
        }
    }
}
