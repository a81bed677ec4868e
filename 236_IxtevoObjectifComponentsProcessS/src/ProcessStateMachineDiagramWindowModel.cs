/*
 * Builds the state machine diagram window model: it owns one private collection for each kind of
 * diagram element, exposes each through a read-only wrapper and registers those wrappers in the
 * base diagram's Elements. Children reach the collections through the Create methods, through
 * AddChild by property name, or in bulk through CopyFromViewData. CopyToViewData rebuilds the view
 * data lists from the collections. GetChildren and AddChild cover the same seven collections and
 * hand anything else to DiagramViewModel. Connections use an OrthogonalRoutingStrategy created
 * once per instance.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// A state machine.
    /// </summary>
    [ViewModel(typeof(ProcessStateMachineDiagramWindowData))]
    public partial class ProcessStateMachineDiagramWindowModel
        : DiagramViewModel
    {
        #region Member variables
        /// <summary>
        /// One backing collection per element kind. The public properties in the Bindings part only
        /// wrap these, so every change is made to these fields.
        /// </summary>
        private readonly ViewModelCollection<ProcessStateMachineInitialNodeViewModel> _stateMachineInitialNodes = new ViewModelCollection<ProcessStateMachineInitialNodeViewModel>();
        private readonly ViewModelCollection<ProcessStateMachineFinalNodeViewModel> _stateMachineFinalNodes = new ViewModelCollection<ProcessStateMachineFinalNodeViewModel>();
        private readonly ViewModelCollection<ProcessStateMachineStateNodeViewModel> _stateMachineStateNodes = new ViewModelCollection<ProcessStateMachineStateNodeViewModel>();
        private readonly ViewModelCollection<ProcessStateMachineTransitionLinkViewModel> _stateMachineTransitionLinks = new ViewModelCollection<ProcessStateMachineTransitionLinkViewModel>();
        /// <summary>
        /// Created once per diagram instance and handed out unchanged by RoutingStrategy.
        /// </summary>
        private IRoutingStrategy _routingStrategy = new OrthogonalRoutingStrategy();
        /// <summary>
        /// Untyped collections for extra edges and nodes. They accept any ViewModel, so AddChild
        /// adds to them without a cast.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();
        private ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ProcessStateMachineAnyStateNodeViewModel> _processStateMachineAnyStateNodes = new ViewModelCollection<ProcessStateMachineAnyStateNodeViewModel>();
        #endregion
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public ProcessStateMachineDiagramWindowModel()
        {
            // The wrappers must be created before InitializeDiagramElements runs. That method
            // registers the wrapper properties, which would still be null if these assignments
            // came later.
            StateMachineInitialNodes = new ReadOnlyObservableCollection<ProcessStateMachineInitialNodeViewModel>(_stateMachineInitialNodes);
            StateMachineFinalNodes = new ReadOnlyObservableCollection<ProcessStateMachineFinalNodeViewModel>(_stateMachineFinalNodes);
            StateMachineStateNodes = new ReadOnlyObservableCollection<ProcessStateMachineStateNodeViewModel>(_stateMachineStateNodes);
            StateMachineTransitionLinks = new ReadOnlyObservableCollection<ProcessStateMachineTransitionLinkViewModel>(_stateMachineTransitionLinks);
            ProcessStateMachineAnyStateNodes = new ReadOnlyObservableCollection<ProcessStateMachineAnyStateNodeViewModel>(_processStateMachineAnyStateNodes);
            AdditionalNodes = new ReadOnlyObservableCollection<ViewModel>(_additionalNodes);
            AdditionalEdges = new ReadOnlyObservableCollection<ViewModel>(_additionalEdges);
            InitializeDiagramElements();
            // Each backing collection is observed separately, including the two untyped ones, so
            // children added later by any route are covered as well.
            ObserveChildren(_stateMachineInitialNodes);
            ObserveChildren(_stateMachineFinalNodes);
            ObserveChildren(_stateMachineStateNodes);
            ObserveChildren(_stateMachineTransitionLinks);
            ObserveChildren(_processStateMachineAnyStateNodes);
            ObserveChildren(_additionalNodes);
            ObserveChildren(_additionalEdges);
        }
        #endregion
        #region Child view model handling
        /// <summary>
        /// Removes an initial node from this diagram.
        /// </summary>
        public void RemoveItemFromStateMachineInitialNodes(
            ProcessStateMachineInitialNodeViewModel item
        )
        {
            // Removes only from the backing list. The StateMachineInitialNodes wrapper and the
            // diagram elements follow through change notification.
            _stateMachineInitialNodes.Remove(item);
        }


        /// <summary>
        /// Removes a final node from this diagram.
        /// </summary>
        public void RemoveItemFromStateMachineFinalNodes(
            ProcessStateMachineFinalNodeViewModel item
        )
        {
            // Same as the other removals: only the backing list changes, and the wrapper reflects
            // it.
            _stateMachineFinalNodes.Remove(item);
        }


        /// <summary>
        /// Removes a state node from this diagram.
        /// </summary>
        public void RemoveItemFromStateMachineStateNodes(
            ProcessStateMachineStateNodeViewModel item
        )
        {
            // Removes from the state node backing list. StateMachineStateNodes and the diagram
            // elements pick up the change.
            _stateMachineStateNodes.Remove(item);
        }


        /// <summary>
        /// Removes a transition link from this diagram.
        /// </summary>
        public void RemoveItemFromStateMachineTransitionLinks(
            ProcessStateMachineTransitionLinkViewModel item
        )
        {
            // Removes from the link backing list, so the link also disappears from
            // StateMachineTransitionLinks.
            _stateMachineTransitionLinks.Remove(item);
        }

        #endregion

        #region Validation
        /// <summary>
        /// Performs all view model validations.
        /// </summary>
        protected override void Validate()
        {
            // Calls one check per bound property. Each check below passes a null result to
            // SetValidationError under its property's name.
            ValidateName();
            ValidateStateMachineInitialNodes();
            ValidateStateMachineFinalNodes();
            ValidateStateMachineStateNodes();
            ValidateStateMachineTransitionLinks();
            ValidateDiagramDescription();
            ValidateAdditionalEdges();
            ValidateAdditionalNodes();
            ValidateProcessStateMachineAnyStateNodes();
        }

        private void ValidateName()
        {
            // The result stays null. The same holds for every collection and description check
            // that follows.
            string result = null;
            SetValidationError(nameof(Name), result);
        }

        private void ValidateStateMachineInitialNodes()
        {
            string result = null;
            SetValidationError(nameof(StateMachineInitialNodes), result);
        }
        private void ValidateStateMachineFinalNodes()
        {
            string result = null;
            SetValidationError(nameof(StateMachineFinalNodes), result);
        }
        private void ValidateStateMachineStateNodes()
        {
            string result = null;
            SetValidationError(nameof(StateMachineStateNodes), result);
        }
        private void ValidateStateMachineTransitionLinks()
        {
            string result = null;
            SetValidationError(nameof(StateMachineTransitionLinks), result);
        }
        private void ValidateDiagramDescription()
        {
            string result = null;
            SetValidationError(nameof(DiagramDescription), result);
        }
        private void ValidateAdditionalEdges()
        {
            string result = null;
            SetValidationError(nameof(AdditionalEdges), result);
        }
        private void ValidateAdditionalNodes()
        {
            string result = null;
            SetValidationError(nameof(AdditionalNodes), result);
        }
        private void ValidateProcessStateMachineAnyStateNodes()
        {
            string result = null;
            SetValidationError(nameof(ProcessStateMachineAnyStateNodes), result);
        }
        #endregion
        #region Children
        /// <summary>
        /// Returns all children of this view model.
        /// </summary>
        /// <returns>The children.</returns>
        protected override List<ViewModel> GetChildren()
        {
            // The base class's children come first. This class's collections are then appended in
            // a fixed order: initial, final, state, transition, AnyState, additional nodes and
            // additional edges.
            var children = base.GetChildren();

            children.AddRange(_stateMachineInitialNodes.Cast<ViewModel>());

            children.AddRange(_stateMachineFinalNodes.Cast<ViewModel>());

            children.AddRange(_stateMachineStateNodes.Cast<ViewModel>());

            children.AddRange(_stateMachineTransitionLinks.Cast<ViewModel>());

            children.AddRange(_processStateMachineAnyStateNodes.Cast<ViewModel>());

            children.AddRange(_additionalNodes.Cast<ViewModel>());

            children.AddRange(_additionalEdges.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Adds a child view model without creating a command.
        /// </summary>
        /// <param name="childViewModel">The child view model that should be added.</param>
        /// <param name="propertyName">The name of the property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Dispatches on the property name. For example, AddChild(vm, "StateMachineStateNodes")
            // casts vm to ProcessStateMachineStateNodeViewModel and appends it to
            // _stateMachineStateNodes. A child of the wrong type for the name makes the cast throw
            // before anything is added.
            if (propertyName == nameof(StateMachineInitialNodes))
            {
                _stateMachineInitialNodes.Add((ProcessStateMachineInitialNodeViewModel)childViewModel);
            }
            else if (propertyName == nameof(StateMachineFinalNodes))
            {
                _stateMachineFinalNodes.Add((ProcessStateMachineFinalNodeViewModel)childViewModel);
            }
            else if (propertyName == nameof(StateMachineStateNodes))
            {
                _stateMachineStateNodes.Add((ProcessStateMachineStateNodeViewModel)childViewModel);
            }
            else if (propertyName == nameof(StateMachineTransitionLinks))
            {
                _stateMachineTransitionLinks.Add((ProcessStateMachineTransitionLinkViewModel)childViewModel);
            }
            else if (propertyName == nameof(ProcessStateMachineAnyStateNodes))
            {
                _processStateMachineAnyStateNodes.Add((ProcessStateMachineAnyStateNodeViewModel)childViewModel);
            }
            else if (propertyName == nameof(AdditionalNodes))
            {
                _additionalNodes.Add(childViewModel);
            }
            else if (propertyName == nameof(AdditionalEdges))
            {
                _additionalEdges.Add(childViewModel);
            }
            else
            {
                // Names this class does not own are passed to DiagramViewModel.
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after every branch, including the base call, so the child's parent is this
            // diagram whichever list took it.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
        #region CopyFromViewData
        /// <summary>
        /// Copies data from a view data to this view model.
        /// </summary>
        /// <param name="viewData">The view data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type.
            var data = (ProcessStateMachineDiagramWindowData)viewData;
            // The scalars go through their setters, so each one validates and notifies only if its
            // value changed.
            DiagramDescription = data.DiagramDescription;
            Name = data.Name;
            // Each collection is filled from its view data list, with this model passed as the
            // owner.
            _stateMachineInitialNodes.CopyFromViewDataCollection(this, data.StateMachineInitialNodes);
            _stateMachineFinalNodes.CopyFromViewDataCollection(this, data.StateMachineFinalNodes);
            _stateMachineStateNodes.CopyFromViewDataCollection(this, data.StateMachineStateNodes);
            _stateMachineTransitionLinks.CopyFromViewDataCollection(this, data.StateMachineTransitionLinks);
            _processStateMachineAnyStateNodes.CopyFromViewDataCollection(this, data.ProcessStateMachineAnyStateNodes);
            _additionalNodes.CopyFromViewDataCollection(this, data.AdditionalNodes);
            _additionalEdges.CopyFromViewDataCollection(this, data.AdditionalEdges);
            // Runs only after all seven collections are filled, so it operates on the complete set
            // of elements.
            this.SetElementsVisibility();
        }
        #endregion
        #region CopyToViewData
        /// <summary>
        /// Copies data from this view model to a view data.
        /// </summary>
        /// <param name="viewData">The view data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Name and the two extra lists are written back as well, so changes to them in the view
            // model reach the view data from here.
            var data = (ProcessStateMachineDiagramWindowData)viewData;
            data.DiagramDescription = DiagramDescription;
            data.Name = Name;
            // Each view data list is replaced by one produced from the current children. The two
            // untyped lists use the base ViewData type.
            data.StateMachineInitialNodes = _stateMachineInitialNodes.GetViewDataCollection<ProcessStateMachineInitialNodeViewData>();
            data.StateMachineFinalNodes = _stateMachineFinalNodes.GetViewDataCollection<ProcessStateMachineFinalNodeViewData>();
            data.StateMachineStateNodes = _stateMachineStateNodes.GetViewDataCollection<ProcessStateMachineStateNodeViewData>();
            data.StateMachineTransitionLinks = _stateMachineTransitionLinks.GetViewDataCollection<ProcessStateMachineTransitionLinkViewData>();
            data.ProcessStateMachineAnyStateNodes = _processStateMachineAnyStateNodes.GetViewDataCollection<ProcessStateMachineAnyStateNodeViewData>();
            data.AdditionalNodes = _additionalNodes.GetViewDataCollection<ViewData>();
            data.AdditionalEdges = _additionalEdges.GetViewDataCollection<ViewData>();
        }
        #endregion
        #region Observable
        /// <summary>
        /// Gets the ids of observed entities.
        /// </summary>
        /// <returns>The ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the diagram's own id is observed. Child element ids are not yielded here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

        #region DiagramItems
        private void InitializeDiagramElements()
        {
            // Registers the read-only wrappers, not the backing fields, in the base diagram's
            // Elements. Later adds and removes on the backing collections reach Elements through
            // the wrappers' notifications.
            Elements.AddList(StateMachineInitialNodes);
            Elements.AddList(StateMachineFinalNodes);
            Elements.AddList(StateMachineStateNodes);
            Elements.AddList(StateMachineTransitionLinks);
            Elements.AddList(ProcessStateMachineAnyStateNodes);
            Elements.AddList(AdditionalNodes);
            Elements.AddList(AdditionalEdges);
        }

        /// <summary>
        /// Gets the routing strategy of this Diagram.
        /// </summary>
        public override IRoutingStrategy RoutingStrategy
        {
            // Always returns the single orthogonal strategy created with the instance, never null.
            get { return _routingStrategy; }
        }
        #endregion
    }
}
