/*
 * View model for one history entry, holding a single ElementHistoryEntryViewModel child.
 * CopyFromViewData obtains that child through ViewModelFactory.GetOrCreate from the entry's view
 * data, or sets it to null when the view data has none. The child's parent is set both when it is
 * assigned through the property and when it arrives through AddChild.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	[ViewModel(typeof(ProcessStateMachineHistoryEntryData))]
    public class ProcessStateMachineHistoryEntryModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;
        public ProcessStateMachineHistoryEntryModel()
		{
		}

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            private set
            {
                // The early return avoids re-parenting and a redundant notification when the same
                // child is assigned again.
                if (_elementHistoryEntryView == value) return;
                _elementHistoryEntryView = value;
                // A null child is allowed; parenting is then skipped but the notification still
                // fires.
                if (_elementHistoryEntryView != null)
                    _elementHistoryEntryView.SetParentViewModel(this);
                FirePropertyChanged("ElementHistoryEntryView");
            }
        }
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // The field is added even when null, so the returned list can contain a null entry.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // This writes the field directly, bypassing the setter, so no change notification
                // fires; the parent is set below.
                _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
            }
			else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
		
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ProcessStateMachineHistoryEntryData)viewData;
            // Null child view data gives a null child; otherwise the factory gets or creates the
            // model with this entry as owner, and the setter parents it.
            ElementHistoryEntryView = typedViewData.ElementHistoryEntryView == null ? null : ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, typedViewData.ElementHistoryEntryView);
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
