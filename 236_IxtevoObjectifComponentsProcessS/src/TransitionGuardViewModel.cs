/*
 * View model for a transition guard, exposing only a name that is copied from
 * TransitionGuardViewData. Name can be set only inside this assembly, and its setter raises a
 * change notification only when the value actually changes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(TransitionGuardViewData))]
	public class TransitionGuardViewModel : ViewModel
	{
	    private string _name;

        public string Name
        {
            get { return _name; }
            internal set
            {
				if (_name == value) return;
				_name = value;           
                FirePropertyChanged("Name");
            }
        }
        public TransitionGuardViewModel()
        {   
        }
		
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (TransitionGuardViewData)viewData;
            // The cast throws InvalidCastException for any other view data type, and an unchanged
            // name raises no notification.
            Name = typedViewData.Name;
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
