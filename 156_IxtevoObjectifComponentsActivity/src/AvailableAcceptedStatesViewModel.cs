/*
 * Holds a list of accepted-state view models and a selection over them. The selection lives in
 * each child's IsSelected flag and is exposed through SelectedElements. States is a read-only
 * wrapper over the private collection, which is filled from view data or through AddChild.
 * GetChildren reports the states to the base class, which is what GetSelectedChildren draws on.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(AvailableAcceptedStatesViewData))]
    public class AvailableAcceptedStatesViewModel : ViewModel
    {
        /// <summary>
        /// Shared with the States wrapper, so changes here reach bindings on States.
        /// </summary>
        private readonly ViewModelCollection<AvailableAcceptedStateViewModel> _states = new ViewModelCollection<AvailableAcceptedStateViewModel>();

        public AvailableAcceptedStatesViewModel()
        {
            this.States = new ReadOnlyObservableCollection<AvailableAcceptedStateViewModel>(_states);
        }

        public ReadOnlyObservableCollection<AvailableAcceptedStateViewModel> States { get; }

        public IEnumerable<ViewModel> SelectedElements
        {
            get
            {
                return GetSelectedChildren(true);
            }
            // Clears the flag on every currently selected child, then sets it on each item given.
            // Items need not belong to States. A null value throws in the second loop, after the
            // old selection has already been cleared.
            set
            {
                foreach (var item in GetSelectedChildren(true))
                {
                    item.IsSelected = false;
                }

                foreach (var item in value)
                {
                    item.IsSelected = true;
                }

                // Raised once after both loops, so listeners see only the final selection.
                FirePropertyChanged(nameof(SelectedElements));
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_states.Cast<ViewModel>());
			
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // A child of another type under this name throws InvalidCastException; all other
                // names go to the base class.
                case nameof(States):
                    _states.Add((AvailableAcceptedStateViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent link is set in every branch.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AvailableAcceptedStatesViewData)viewData;
            _states.CopyFromViewDataCollection(this, data.States);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
    }
}
