/*
 * Presents the process state of one element: the current state's name and id, the id of an event
 * to raise, and a list of outgoing transitions held as child view models. CopyFromViewData fills
 * all of these, including syncing the transition list. CopyToViewData writes back only
 * RaiseEventId, so the raised event is the only value that travels back. The transitions take part
 * in the child tree through GetChildren and AddChild, and the observed ids cover this element, the
 * event and the current state.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ElementProcessStateViewData))]
    public class ElementProcessStateViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Backing list for OutgoingTransitions. It changes only through
        /// CreateItemInOutgoingTransitions, RemoveItemFromOutgoingTransitions, AddChild and
        /// CopyFromViewData; callers see it only through the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<ProcessTransitionTypeViewModel>
                         _outgoingTransitions = new ViewModelCollection<ProcessTransitionTypeViewModel>();

        private EntityId _raiseEventId;

        private string _currentStateName;
        private EntityId _currentStateId;

        public ElementProcessStateViewModel()
        {
            // The wrapper is built once over the same collection, so every later add or remove on
            // _outgoingTransitions shows through it and raises its collection-changed events.
            this.OutgoingTransitions =
                new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProcessTransitionTypeViewModel>(
                    this._outgoingTransitions);
        }

        public string CurrentStateName
        {
            get
            {
                return this._currentStateName;
            }

            set
            {
                if (this._currentStateName != value)
                {
                    var oldValue = this._currentStateName;
                    this._currentStateName = value;
                    this.Validate();
                    this.FirePropertyChanged("CurrentStateName");
                }
            }
        }


        private void ValidateCurrentStateName()
        {
            string error = null;
            this.SetValidationError("CurrentStateName", error);
        }

        public EntityId RaiseEventId
        {
            get
            {
                return this._raiseEventId;
            }

            set
            {
                // Same rule as the other id setters: always revalidate, but notify only when the
                // id changes ignoring its version, for example null to an id.
                var oldValue = this._raiseEventId;
                this._raiseEventId = value;
                this.Validate();
                if ((oldValue == null && this._raiseEventId != null)
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._raiseEventId)))
                {
                    this.FirePropertyChanged("RaiseEventId");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProcessTransitionTypeViewModel>
               OutgoingTransitions { get; private set; }

        private void ValidateRaiseEventId()
        {
            string error = null;
            this.SetValidationError("RaiseEventId", error);
        }

        /// <summary>
        /// With localInitialization true the item is built here and initialised as new with this
        /// model's EntityId and this as parent. Otherwise the view model service creates it. In
        /// both cases it is added with this model as owner and returned to the caller.
        /// </summary>
        public ProcessTransitionTypeViewModel CreateItemInOutgoingTransitions(bool localInitialization)
        {
            ProcessTransitionTypeViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ProcessTransitionTypeViewModel();
                viewModel.InitNew(this.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProcessTransitionTypeViewModel>(this);
            }
            this._outgoingTransitions.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromOutgoingTransitions(ProcessTransitionTypeViewModel item)
        {
            this._outgoingTransitions.Remove(item);
        }

        public EntityId CurrentStateId
        {
            get
            {
                return this._currentStateId;
            }

            set
            {
                var oldValue = this._currentStateId;
                this._currentStateId = value;
                this.Validate();
                if ((oldValue == null && this._currentStateId != null)
                     || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._currentStateId)))
                {
                    this.FirePropertyChanged("CurrentStateId");
                }
            }
        }

        private void ValidateCurrentStateId()
        {
            string error = null;
            this.SetValidationError("CurrentStateId", error);
        }

        private void ValidateOutgoingTransitions()
        {
            string error = null;
            this.SetValidationError("OutgoingTransitions", error);
        }

        /// <summary>
        /// Runs every per-property check on each change of any property, in this fixed order.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateCurrentStateName();
            this.ValidateRaiseEventId();
            this.ValidateOutgoingTransitions();
            this.ValidateCurrentStateId();
        }

        /// <summary>
        /// Extends the base children with each outgoing transition, so operations that walk the
        /// child tree reach the transitions too.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(this._outgoingTransitions.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// The name must match "OutgoingTransitions" exactly for the child to land in the
        /// transition list; any other name goes to the base class. In both branches the child's
        /// parent is then set to this model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "OutgoingTransitions")
            {
                this._outgoingTransitions.Add((ProcessTransitionTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ElementProcessStateViewData)viewData;
            this.RaiseEventId = data.RaiseEventId;
            this.CurrentStateName = data.CurrentStateName;
            this.CurrentStateId = data.CurrentStateId;
            // Syncs the transition list from the view data's transitions, with this model passed
            // as owner.
            this._outgoingTransitions
                .CopyFromViewDataCollection<ProcessTransitionTypeViewData>(this, data.OutgoingTransitions);
        }

        /// <summary>
        /// Only RaiseEventId is written back; the state name, the state id and the transitions are
        /// not copied into the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ElementProcessStateViewData)viewData;
            data.RaiseEventId = this.RaiseEventId;
        }

        /// <summary>
        /// Yields up to three ids in this order: own, raised event, current state. Null ids are
        /// skipped.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.RaiseEventId != null)
            {
                yield return this.RaiseEventId;
            }

            if (this.CurrentStateId != null)
            {
                yield return this.CurrentStateId;
            }
        }
    }
}
