/*
 * Holds the child structure of a block's diagram node: the semantic Block view model, nine single
 * compartment view models, and four collections of port and generalisation-set child nodes. Each
 * single child is assigned through a guarded setter. The setter makes this node the child's
 * parent, reruns Validate across all properties and then raises PropertyChanged. Each collection
 * is a private ViewModelCollection shown to callers through a read-only wrapper; the CreateItemIn
 * methods fill it and the RemoveItemFrom methods shrink it. GetCompartmentsOrderedByPosition fixes
 * the compartment order that the height string written in the other part of the class depends on.
 * The TmpNode methods build a Block for a node created from a dialog and mirror the dialog's name
 * and stereotype into it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    public partial class BlockNodeViewModel : GraphNodeViewModel
    {
        #region Properties, Fields & HandleProperties

        /// <summary>
        /// The semantic element presented by this node.
        /// </summary>
        private BlockNodeBlockViewModel _block;

        /// <summary>
        /// Assigning a different instance first makes this node its parent, then validates and
        /// notifies, so listeners already see a parented Block. Assigning the same instance does
        /// nothing. Assigning null skips the parent call but still validates and notifies.
        /// SemanticElementId and SemanticElementOwnerId read through the backing field and return
        /// null while it is null.
        /// </summary>
        public BlockNodeBlockViewModel Block
        {
            get { return _block; }
            set
            {
                if (_block != value)
                {
                    _block = value;
                    if (_block != null)
                    {
                        _block.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("Block");
                }
            }
        }

        #endregion


        #region Create and delete non-mandatory, unordered child nodes in ViewModelCollections

        /// <summary>
        /// Field initialisers run before the constructor body, so this collection exists when the
        /// constructor wraps it. ReadOnlyObservableCollection only accepts an ObservableCollection,
        /// so ViewModelCollection is one, and adds and removes here show through the public
        /// property at once.
        /// </summary>
        private readonly ViewModelCollection<StandardPortNodeViewModel> _standardPortNodes = new ViewModelCollection<StandardPortNodeViewModel>();

        /// <summary>
        /// Null until the constructor assigns the wrapper; InitializeNodeElements reads this
        /// property, so it has to run after that assignment.
        /// </summary>
        public ReadOnlyObservableCollection<StandardPortNodeViewModel> StandardPortNodes { get; private set; }

        /// <summary>
        /// Creates and adds a new item to the StandardPortNodes collection.
        /// </summary>
        /// <param name="localInitialization">If true, the InitNew() method of the item is also invoked.</param>
        /// <returns>The created item.</returns>
        public StandardPortNodeViewModel CreateItemInStandardPortNodes(bool localInitialization)
        {
            StandardPortNodeViewModel item;
            // With local initialization the item is constructed here and given this node's
            // EntityId and this node through InitNew. Otherwise ViewModelService.InitViewModel
            // builds it from this node and 0. Either way it is then stored through the
            // two-argument Add, whereas AddChild uses the one-argument Add.
            if (localInitialization)
            {
                item = new StandardPortNodeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<StandardPortNodeViewModel>(this, 0);
            }

            _standardPortNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Registers the four public read-only wrappers, not the private collections, with
        /// Elements, so Elements holds live views of each collection. Called from the constructor
        /// only after the wrappers are assigned, since before that each property is null.
        /// </summary>
        private void InitializeNodeElements()
        {
            Elements.AddList(StandardPortNodes);
            Elements.AddList(FlowPortNodes);
            Elements.AddList(GeneralisationSetNodes);
            Elements.AddList(PortNodes);
        }

        /// <summary>
        /// Removes the specified item from StandardPortNodes collection
        /// </summary>
        /// <param name="item">The item that should be removed.</param>
        public void RemoveItemFromStandardPortNodes(StandardPortNodeViewModel item)
        {
            // Removal has to go through the private collection because the public wrapper rejects
            // changes.
            this._standardPortNodes.Remove(item);
        }

        private readonly ViewModelCollection<FlowPortNodeViewModel> _flowPortNodes = new ViewModelCollection<FlowPortNodeViewModel>();

        public ReadOnlyObservableCollection<FlowPortNodeViewModel> FlowPortNodes { get; private set; }

        /// <summary>
        /// Creates and adds a new item to the FlowPortNodes collection.
        /// </summary>
        /// <param name="localInitialization">If true, the InitNew() method of the item is also invoked.</param>
        /// <returns>The created item.</returns>
        public FlowPortNodeViewModel CreateItemInFlowPortNodes(bool localInitialization)
        {
            FlowPortNodeViewModel item;
            // Same two creation paths as the standard port nodes: local construction with InitNew,
            // or ViewModelService.InitViewModel with this node and 0.
            if (localInitialization)
            {
                item = new FlowPortNodeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<FlowPortNodeViewModel>(this, 0);
            }

            _flowPortNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the specified item from FlowPortNodes collection
        /// </summary>
        /// <param name="item">The item that should be removed.</param>
        public void RemoveItemFromFlowPortNodes(FlowPortNodeViewModel item)
        {
            this._flowPortNodes.Remove(item);
        }

        /// <summary>
        /// Neither the diagram model nor the entity type id is read, so the answer is true for
        /// every input, null included.
        /// </summary>
        public static bool CanBeAddedToDiagram(BlockDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }

        /// <summary>
        /// Backing store for GeneralisationSetNodes, wrapped read-only in the constructor.
        /// </summary>
        private readonly ViewModelCollection<GeneralisationSetNodeViewModel> _generalisationSetNodes = new ViewModelCollection<GeneralisationSetNodeViewModel>();

        public ReadOnlyObservableCollection<GeneralisationSetNodeViewModel> GeneralisationSetNodes { get; private set; }

        /// <summary>
        /// Creates and adds a new item to the GeneralisationSetNodes collection.
        /// </summary>
        /// <param name="localInitialization">If true, the InitNew() method of the item is also invoked.</param>
        /// <returns>The created item.</returns>
        public GeneralisationSetNodeViewModel CreateItemInGeneralisationSetNodes(bool localInitialization)
        {
            GeneralisationSetNodeViewModel item;
            // Local initialization builds the item here and passes this node's EntityId and this
            // node to InitNew; otherwise ViewModelService.InitViewModel creates it.
            if (localInitialization)
            {
                item = new GeneralisationSetNodeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<GeneralisationSetNodeViewModel>(this, 0);
            }

            _generalisationSetNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the specified item from GeneralisationSetNodes collection
        /// </summary>
        /// <param name="item">The item that should be removed.</param>
        public void RemoveItemFromGeneralisationSetNodes(GeneralisationSetNodeViewModel item)
        {
            this._generalisationSetNodes.Remove(item);
        }

        /// <summary>
        /// Runs on every Validate pass and hands SetValidationError a null message for the
        /// StandardPortNodes key; the other collection and compartment validators in this part do
        /// the same for their own keys.
        /// </summary>
        private void ValidateStandardPortNodes()
        {
            string validationError = null;
            SetValidationError("StandardPortNodes", validationError);
        }

        private void ValidateFlowPortNodes()
        {
            string validationError = null;
            SetValidationError("FlowPortNodes", validationError);
        }

        private void ValidateGeneralisationSetNodes()
        {
            string validationError = null;
            SetValidationError("GeneralisationSetNodes", validationError);
        }

        /// <summary>
        /// Unlike GetObservedEntityIds, which yields the node's own EntityId, this yields the
        /// Block's EntityId as the single context id. Block is read when the sequence is
        /// enumerated, not when the method is called.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when no Block is attached.
            if (Block != null)
                yield return Block.EntityId;
        }

        #endregion

        #region Create and delete non-mandatory, unordered child nodes in ViewModelCollections

        /// <summary>
        /// Backing store for PortNodes; like the other three collections it is wrapped read-only,
        /// registered with Elements and observed in the constructor.
        /// </summary>
        private readonly ViewModelCollection<PortNodeViewModel> _portNodes = new ViewModelCollection<PortNodeViewModel>();

        public ReadOnlyObservableCollection<PortNodeViewModel> PortNodes { get; private set; }

        /// <summary>
        /// Creates and adds a new item to the PortNodes collection.
        /// </summary>
        /// <param name="localInitialization">If true, the InitNew() method of the item is also invoked.</param>
        /// <returns>The created item.</returns>
        public PortNodeViewModel CreateItemInPortNodes(bool localInitialization)
        {
            PortNodeViewModel item;
            // Same creation paths as the other collections; the item ends up in PortNodes in both
            // branches.
            if (localInitialization)
            {
                item = new PortNodeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<PortNodeViewModel>(this, 0);
            }

            _portNodes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the specified item from PortNodes collection
        /// </summary>
        /// <param name="item">The item that should be removed.</param>
        public void RemoveItemFromPortNodes(PortNodeViewModel item)
        {
            this._portNodes.Remove(item);
        }

        #endregion
        
        #region Validation of properties
        
        /// <summary>
        /// Null message for the PortNodes key on every Validate pass.
        /// </summary>
        private void ValidatePortNodes()
        {
            string validationError = null;
            SetValidationError("PortNodes", validationError);
        }
        #region Compartment Validations        

        /// <summary>
        /// The number of visible compartments
        /// </summary>
        private long _numberOfVisibleCompartments;

        /// <summary>
        /// Stored as given and not derived from the compartments. CopyFromViewData assigns it
        /// before any compartment and raises its change notification again after all of them.
        /// </summary>
        public long NumberOfVisibleCompartments
        {
            get { return _numberOfVisibleCompartments; }
            set
            {
                if (_numberOfVisibleCompartments != value)
                {
                    _numberOfVisibleCompartments = value;
                    Validate();
                    FirePropertyChanged("NumberOfVisibleCompartments");
                }
            }
        }

        /// <summary>
        /// Nodes Block Aggregation Compartment
        /// </summary>
        private BlockNodeBlockAggregationCompartmentViewModel _blockAggregationCompartment;

        /// <summary>
        /// Fourth in GetCompartmentsOrderedByPosition. Its setter parents, validates and notifies
        /// exactly like the Block setter.
        /// </summary>
        public BlockNodeBlockAggregationCompartmentViewModel BlockAggregationCompartment
        {
            get { return _blockAggregationCompartment; }
            set
            {
                if (_blockAggregationCompartment != value)
                {
                    _blockAggregationCompartment = value;
                    if (_blockAggregationCompartment != null)
                    {
                        _blockAggregationCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("BlockAggregationCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Reference Property Compartment
        /// </summary>
        private BlockNodeReferencePropertyCompartmentViewModel _referencePropertyCompartment;

        /// <summary>
        /// Fifth in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodeReferencePropertyCompartmentViewModel ReferencePropertyCompartment
        {
            get { return _referencePropertyCompartment; }
            set
            {
                if (_referencePropertyCompartment != value)
                {
                    _referencePropertyCompartment = value;
                    if (_referencePropertyCompartment != null)
                    {
                        _referencePropertyCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ReferencePropertyCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Standard Port Compartment
        /// </summary>
        private BlockNodeStandardPortCompartmentViewModel _standardPortCompartment;

        /// <summary>
        /// Seventh in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodeStandardPortCompartmentViewModel StandardPortCompartment
        {
            get { return _standardPortCompartment; }
            set
            {
                if (_standardPortCompartment != value)
                {
                    _standardPortCompartment = value;
                    if (_standardPortCompartment != null)
                    {
                        _standardPortCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("StandardPortCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Value Property Compartment
        /// </summary>
        private BlockNodeValuePropertyCompartmentViewModel _valuePropertyCompartment;

        /// <summary>
        /// Last, ninth, in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodeValuePropertyCompartmentViewModel ValuePropertyCompartment
        {
            get { return _valuePropertyCompartment; }
            set
            {
                if (_valuePropertyCompartment != value)
                {
                    _valuePropertyCompartment = value;
                    if (_valuePropertyCompartment != null)
                    {
                        _valuePropertyCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("ValuePropertyCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Flow Port Compartment
        /// </summary>
        private BlockNodeFlowPortCompartmentViewModel _flowPortCompartment;

        /// <summary>
        /// Eighth in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodeFlowPortCompartmentViewModel FlowPortCompartment
        {
            get { return _flowPortCompartment; }
            set
            {
                if (_flowPortCompartment != value)
                {
                    _flowPortCompartment = value;
                    if (_flowPortCompartment != null)
                    {
                        _flowPortCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("FlowPortCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Custom Element Compartment
        /// </summary>
        private BlockNodeCustomElementCompartmentViewModel _customElementCompartment;

        /// <summary>
        /// Second in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodeCustomElementCompartmentViewModel CustomElementCompartment
        {
            get { return _customElementCompartment; }
            set
            {
                if (_customElementCompartment != value)
                {
                    _customElementCompartment = value;
                    if (_customElementCompartment != null)
                    {
                        _customElementCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("CustomElementCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Flow Property Compartment
        /// </summary>
        private BlockNodeFlowPropertyCompartmentViewModel _flowPropertyCompartment;

        /// <summary>
        /// Third in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodeFlowPropertyCompartmentViewModel FlowPropertyCompartment
        {
            get { return _flowPropertyCompartment; }
            set
            {
                if (_flowPropertyCompartment != value)
                {
                    _flowPropertyCompartment = value;
                    if (_flowPropertyCompartment != null)
                    {
                        _flowPropertyCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("FlowPropertyCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Port Compartment
        /// </summary>
        private BlockNodePortCompartmentViewModel _portCompartment;

        /// <summary>
        /// Sixth in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodePortCompartmentViewModel PortCompartment
        {
            get { return _portCompartment; }
            set
            {
                if (_portCompartment != value)
                {
                    _portCompartment = value;
                    if (_portCompartment != null)
                    {
                        _portCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("PortCompartment");
                }
            }
        }

        /// <summary>
        /// Nodes Block Operation Compartment
        /// </summary>
        private BlockNodeBlockOperationCompartmentViewModel _blockOperationCompartment;

        /// <summary>
        /// First in GetCompartmentsOrderedByPosition; same guarded setter.
        /// </summary>
        public BlockNodeBlockOperationCompartmentViewModel BlockOperationCompartment
        {
            get { return _blockOperationCompartment; }
            set
            {
                if (_blockOperationCompartment != value)
                {
                    _blockOperationCompartment = value;
                    if (_blockOperationCompartment != null)
                    {
                        _blockOperationCompartment.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("BlockOperationCompartment");
                }
            }
        }

        /// <summary>
        /// Each compartment validator below, like this one, passes a null message for its own
        /// property key.
        /// </summary>
        private void ValidateNumberOfVisibleCompartments()
        {
            string validationError = null;
            SetValidationError("NumberOfVisibleCompartments", validationError);
        }

        private void ValidateBlockAggregationCompartment()
        {
            string validationError = null;
            SetValidationError("BlockAggregationCompartment", validationError);
        }

        private void ValidateReferencePropertyCompartment()
        {
            string validationError = null;
            SetValidationError("ReferencePropertyCompartment", validationError);
        }

        private void ValidateStandardPortCompartment()
        {
            string validationError = null;
            SetValidationError("StandardPortCompartment", validationError);
        }

        private void ValidateValuePropertyCompartment()
        {
            string validationError = null;
            SetValidationError("ValuePropertyCompartment", validationError);
        }

        private void ValidateFlowPortCompartment()
        {
            string validationError = null;
            SetValidationError("FlowPortCompartment", validationError);
        }

        private void ValidateCustomElementCompartment()
        {
            string validationError = null;
            SetValidationError("CustomElementCompartment", validationError);
        }

        private void ValidateFlowPropertyCompartment()
        {
            string validationError = null;
            SetValidationError("FlowPropertyCompartment", validationError);
        }

        private void ValidatePortCompartment()
        {
            string validationError = null;
            SetValidationError("PortCompartment", validationError);
        }

        private void ValidateBlockOperationCompartment()
        {
            string validationError = null;
            SetValidationError("BlockOperationCompartment", validationError);
        }

        #endregion

        /// <summary>
        /// Builds a new list on each call with the nine compartments in a fixed order, which
        /// differs from the field order and from GetChildren. A null compartment stays in place as
        /// a null entry, so the list always has nine items. SetRelativeCompartmentHeightsAsString
        /// writes heights in exactly this order, so reordering it changes which compartment each
        /// number in the saved string belongs to.
        /// </summary>
        public override System.Collections.Generic.List<ICompartmentViewModel> GetCompartmentsOrderedByPosition()
        {
            return new System.Collections.Generic.List<ICompartmentViewModel>
            { 
                BlockOperationCompartment,
                CustomElementCompartment,
                FlowPropertyCompartment,
                BlockAggregationCompartment,
                ReferencePropertyCompartment,
                PortCompartment,
                StandardPortCompartment,
                FlowPortCompartment,
                ValuePropertyCompartment
            };
        }

        #endregion

        #region TmpNode

        /// <summary>
        /// Creates the Block through the setter, so it is already parented and validated before
        /// InitNew gives it the owner id and this node. The dialog handlers are attached only
        /// afterwards because they write into Block.
        /// </summary>
        public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, BlockNodeDialogModel dialogModel)
        {
            Block = new BlockNodeBlockViewModel();
            Block.InitNew(semanticElementOwnerId, this);
            AttachTmpNodeToPropertyChanged(dialogModel);
        }

        /// <summary>
        /// A Name change on the dialog's semantic element is copied to Block.Name, and a
        /// StereoTypeId change on its Element is copied to Block.StereoTypeId; other property names
        /// are ignored. Block is read when an event fires, so it must be non-null by then. Each
        /// call adds another pair of handlers, so calling it twice applies each change twice.
        /// </summary>
        public void AttachTmpNodeToPropertyChanged(BlockNodeDialogModel dialogModel)
        {
            dialogModel.SemanticElement.PropertyChanged += new PropertyChangedEventHandler((sender, e) =>
            {
                // The new value is read from the dialog at event time, not from the event
                // arguments.
                if (e.PropertyName == "Name")
                {
                    Block.Name = dialogModel.SemanticElement.Name;
                }
            });

            dialogModel.SemanticElement.Element.PropertyChanged += new PropertyChangedEventHandler((sender, e) =>
            {
                if (e.PropertyName == "StereoTypeId")
                {
                    Block.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            });
        }

        #endregion
    }
}
