/*
 * Models a stereotype's state machine as a UUID plus a list of child state view models. The
 * private ViewModelCollection is the writable store: States exposes it read-only, GetChildren
 * appends it to the base children, and AddChild routes children registered under "States" into it.
 * CopyFromViewData refreshes the UUID and then syncs the state list from the view data's States.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    [ViewModel(typeof (ReqIfStereotypeViewStateMachineViewData))]
    public class ReqIfStereotypeViewStateMachineViewModel : ViewModel
    {
        private System.Guid _uuid;

        public System.Guid Uuid
        {
            get { return _uuid; }

            internal set
            {
                if (_uuid != value)
                {
                    _uuid = value;
                    FirePropertyChanged("Uuid");
                }
            }
        }

        public ReadOnlyObservableCollection<ReqIfStereotypeViewStateElementViewModel> States { get; private set; }
        /// <summary>
        /// States wraps this collection, so items added here or removed from it show up through
        /// States for bindings.
        /// </summary>
        private readonly ViewModelCollection<ReqIfStereotypeViewStateElementViewModel> _states = new ViewModelCollection<ReqIfStereotypeViewStateElementViewModel>();

        public ReqIfStereotypeViewStateMachineViewModel()
        {
            States = new ReadOnlyObservableCollection<ReqIfStereotypeViewStateElementViewModel>(_states);
        }

        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Base children come first, followed by the states in collection order.
            children.AddRange(_states.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "States":
                    _states.Add((ReqIfStereotypeViewStateElementViewModel) childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent link is set for every child, whichever branch added it.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (ReqIfStereotypeViewStateMachineViewData) viewData;
            // The UUID is updated before the states are synced, so listeners on Uuid run before
            // the list changes.
            Uuid = vd.Uuid;
            _states.CopyFromViewDataCollection<ReqIfStereotypeViewStateElementViewData>(this, vd.States);
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
