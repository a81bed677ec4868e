/*
 * Declares the bound scalar properties and the read-only child collections of the state machine
 * diagram window model, together with factory methods that create a node or link and add it to the
 * matching backing collection. Each public collection is a ReadOnlyObservableCollection that wraps
 * a private ViewModelCollection from the other part of the class. Callers can therefore watch a
 * collection but not edit it, while the class changes it through the Create and Remove methods,
 * AddChild and the view data copy. Name and DiagramDescription validate and notify only when their
 * value actually changes.
 */
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    public partial class ProcessStateMachineDiagramWindowModel
    {
        #region Member variables
        /// <summary>
        /// Backing fields for Name and DiagramDescription, written only by their setters in the
        /// shown code.
        /// </summary>
        private string _name;
        private string _diagramDescription;
        #endregion
        #region Bindings
        /// <summary>
        /// Gets or sets the name of this diagram.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // An equal string, including null over null, is ignored: no validation and no
                // notification.
                if (_name != value)
                {
                    _name = value;
                    // Validation runs before the notification, so handlers of PropertyChanged run
                    // after the validation errors are set.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// The initial node of this diagram.
        /// </summary>
        public ReadOnlyObservableCollection<ProcessStateMachineInitialNodeViewModel> StateMachineInitialNodes
        {
            // Assigned once in the constructor to a wrapper around _stateMachineInitialNodes. The
            // private setter keeps outside code from swapping it.
            get;
            private set;
        }
        /// <summary>
        /// Creates a new initial node in this diagram.
        /// </summary>
        public ProcessStateMachineInitialNodeViewModel CreateItemInStateMachineInitialNodes(
            bool localInitialization
        )
        {
            ProcessStateMachineInitialNodeViewModel createdViewModel;
            // With localInitialization the node is built here and given this diagram's EntityId
            // and this model through InitNew. Otherwise ViewModelService.InitViewModel creates it
            // with this model passed as its parent.
            if(localInitialization)
            {
                createdViewModel = new ProcessStateMachineInitialNodeViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<ProcessStateMachineInitialNodeViewModel>(this);
            }
            // Adding to the backing collection makes the new item appear in the
            // StateMachineInitialNodes wrapper and raises its CollectionChanged. The same created
            // instance is returned to the caller.
            _stateMachineInitialNodes.Add(this, createdViewModel);
            return createdViewModel;
        }

        /// <summary>
        /// The end node of this diagram.
        /// </summary>
        public ReadOnlyObservableCollection<ProcessStateMachineFinalNodeViewModel> StateMachineFinalNodes
        {
            get;
            private set;
        }
        /// <summary>
        /// Creates a new end node in this diagram.
        /// </summary>
        public ProcessStateMachineFinalNodeViewModel CreateItemInStateMachineFinalNodes(
            bool localInitialization
        )
        {
            ProcessStateMachineFinalNodeViewModel createdViewModel;
            if(localInitialization)
            {
                createdViewModel = new ProcessStateMachineFinalNodeViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<ProcessStateMachineFinalNodeViewModel>(this);
            }
            // Same create-then-add pattern as initial nodes. The item becomes visible through
            // StateMachineFinalNodes.
            _stateMachineFinalNodes.Add(this, createdViewModel);
            return createdViewModel;
        }

        /// <summary>
        /// The state nodes of the state machine.
        /// </summary>
        public ReadOnlyObservableCollection<ProcessStateMachineStateNodeViewModel> StateMachineStateNodes
        {
            get;
            private set;
        }
        /// <summary>
        /// Creates a new state node in this diagram.
        /// </summary>
        public ProcessStateMachineStateNodeViewModel CreateItemInStateMachineStateNodes(
            bool localInitialization
        )
        {
            ProcessStateMachineStateNodeViewModel createdViewModel;
            if(localInitialization)
            {
                createdViewModel = new ProcessStateMachineStateNodeViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<ProcessStateMachineStateNodeViewModel>(this);
            }
            // Same pattern: the new state node appears in StateMachineStateNodes once it is added
            // here.
            _stateMachineStateNodes.Add(this, createdViewModel);
            return createdViewModel;
        }

        /// <summary>
        /// The transition links of the state machine.
        /// </summary>
        public ReadOnlyObservableCollection<ProcessStateMachineTransitionLinkViewModel> StateMachineTransitionLinks
        {
            get;
            private set;
        }
        /// <summary>
        /// Creates a new transition link in this diagram.
        /// </summary>
        public ProcessStateMachineTransitionLinkViewModel CreateItemInStateMachineTransitionLinks(
            bool localInitialization
        )
        {
            ProcessStateMachineTransitionLinkViewModel createdViewModel;
            if(localInitialization)
            {
                createdViewModel = new ProcessStateMachineTransitionLinkViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<ProcessStateMachineTransitionLinkViewModel>(this);
            }
            // Same pattern: the new link appears in StateMachineTransitionLinks and therefore in
            // the diagram elements registered by the constructor.
            _stateMachineTransitionLinks.Add(this, createdViewModel);
            return createdViewModel;
        }
        /// <summary>
        /// The description of this diagram.
        /// </summary>
        public override string DiagramDescription
        {
            get
            {
                return _diagramDescription;
            }
            set
            {
                // Overrides the base description with the same change check, Validate and notify
                // sequence as Name.
                if (_diagramDescription != value)
                {
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged(nameof(DiagramDescription));
                }
            }
        }

        /// <summary>
        /// Holds children of any ViewModel type. Items arrive through AddChild with the
        /// AdditionalEdges property name or through CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalEdges
        {
            get;
            private set;
        }

        /// <summary>
        /// Like AdditionalEdges, a wrapper over untyped children filled by AddChild and
        /// CopyFromViewData.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalNodes
        {
            get;
            private set;
        }

        /// <summary>
        /// The AnyState nodes of the process state machine.
        /// </summary>
        public ReadOnlyObservableCollection<ProcessStateMachineAnyStateNodeViewModel> ProcessStateMachineAnyStateNodes
        {
            get;
            private set;
        }
        /// <summary>
        /// Creates a new AnyState node in this diagram.
        /// </summary>
        public ProcessStateMachineAnyStateNodeViewModel CreateItemInProcessStateMachineAnyStateNodes(
            bool localInitialization
        )
        {
            ProcessStateMachineAnyStateNodeViewModel createdViewModel;
            if(localInitialization)
            {
                createdViewModel = new ProcessStateMachineAnyStateNodeViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<ProcessStateMachineAnyStateNodeViewModel>(this);
            }
            // Same create-then-add pattern as the other node kinds. Its removal counterpart is
            // RemoveItemFromProcessStateMachineAnyStateNodes below.
            _processStateMachineAnyStateNodes.Add(this, createdViewModel);
            return createdViewModel;
        }

        #endregion

        #region Child view model handling
        /// <summary>
        /// Removes an AnyState node from this diagram.
        /// </summary>
        public void RemoveItemFromProcessStateMachineAnyStateNodes(
            ProcessStateMachineAnyStateNodeViewModel item
        )
        {
            // Removal from the backing list is reflected in ProcessStateMachineAnyStateNodes and
            // so in the diagram elements.
            _processStateMachineAnyStateNodes.Remove(item);
        }
        #endregion
    }
}
