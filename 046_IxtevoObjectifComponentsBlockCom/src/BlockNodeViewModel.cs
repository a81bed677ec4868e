/*
 * Moves a block node between its stored BlockNodeViewData and a live view model and keeps it
 * consistent while edited. The constructor wraps the four child collections, applies a default
 * size, registers the collections as node elements and observes them. Geometry and state
 * properties use the same guarded setter as the compartments: a real change reruns Validate over
 * every property in both parts of the class, then raises PropertyChanged. CopyFromViewData pulls
 * all values and children in through those setters. CopyToViewData writes them back and recomputes
 * the compartment height string from the live compartments. AddChild and GetChildren let the
 * framework edit and walk the child tree by property name.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// A graphical ViewModel node element for a Block (or any sub-type) of an Objectif diagram.<br/>
    /// Semantic element: The Block-element<br/>
    /// Semantic element owner: The Package-element<br/>
    /// Owner of: -<br/>
    /// Nested in: -<br/>
    /// </summary>
    [ViewModel(typeof (BlockNodeViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Dynamic |
        SupportedExtendedViewModelCommandKind.Generic
    )]
    public partial class BlockNodeViewModel : GraphNodeViewModel
    {
        /// <summary>
        /// Order matters: the wrappers must exist before InitializeNodeElements hands them to
        /// Elements. On a fresh node SetDefaultSize sets Width 200, Height 300 and CollapsedHeight
        /// 45. Width and Height go through their setters, so Validate already runs during
        /// construction.
        /// </summary>
        public BlockNodeViewModel()
        {
            StandardPortNodes = new ReadOnlyObservableCollection<StandardPortNodeViewModel>(_standardPortNodes);
            FlowPortNodes = new ReadOnlyObservableCollection<FlowPortNodeViewModel>(_flowPortNodes);
            GeneralisationSetNodes = new ReadOnlyObservableCollection<GeneralisationSetNodeViewModel>(_generalisationSetNodes);
            PortNodes = new ReadOnlyObservableCollection<PortNodeViewModel>(_portNodes);
            SetDefaultSize();
            InitializeNodeElements();
            ObserveChildren(_standardPortNodes);
            ObserveChildren(_flowPortNodes);
            ObserveChildren(_generalisationSetNodes);
            ObserveChildren(_portNodes);
        }

        #region Properties, Fields & HandleProperties

        /// <summary>
        /// The Z index (specifies the stacking order of shapes that overlap) of the BlockNode.
        /// </summary>
        private long _zIndex;

        /// <summary>
        /// Assigning the current value neither validates nor notifies. Validate runs before
        /// FirePropertyChanged, so a listener reacting to the change sees the updated validation
        /// state. X, Y, Width, Height, IsExpanded, IntermediaryId and
        /// RelativeCompartmentHeightsAsString follow the same pattern.
        /// </summary>
        public override long ZIndex
        {
            get { return _zIndex; }
            set
            {
                if (_zIndex != value)
                {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }


        /// <summary>
        /// Null until a Block is attached; afterwards the Block's EntityId, which differs from this
        /// node's own EntityId.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get
            {
                if (_block == null)
                {
                    return null;
                }

                return _block.EntityId;
            }
        }

        /// <summary>
        /// Null without a Block; otherwise the Block's OwnerEntityId.
        /// </summary>
        public EntityId SemanticElementOwnerId
        {
            get
            {
                if (_block == null)
                {
                    return null;
                }

                return _block.OwnerEntityId;
            }
        }


        private string _relativeCompartmentHeightsAsString;

        /// <summary>
        /// Holds whatever was last assigned and is not recomputed when compartment heights change.
        /// CopyToViewData copies this value out first, then replaces it in the outgoing data with a
        /// string built from the current heights if all nine compartments exist.
        /// </summary>
        public override string RelativeCompartmentHeightsAsString
        {
            get { return _relativeCompartmentHeightsAsString; }
            set
            {
                if (_relativeCompartmentHeightsAsString != value)
                {
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
        }

        private double _width;

        /// <summary>
        /// Compared with !=, so assigning the same double is ignored, while NaN never equals itself
        /// and counts as a change on every assignment. A width of zero or less becomes 200 whenever
        /// SetDefaultSize runs.
        /// </summary>
        public override double Width
        {
            get { return _width; }
            set
            {
                if (_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged("Width");
                }
            }
        }

        private double _x;

        public override double X
        {
            get { return _x; }
            set
            {
                if (_x != value)
                {
                    _x = value;
                    Validate();
                    FirePropertyChanged("X");
                }
            }
        }

        private double _y;

        public override double Y
        {
            get { return _y; }
            set
            {
                if (_y != value)
                {
                    _y = value;
                    Validate();
                    FirePropertyChanged("Y");
                }
            }
        }

        private double _height;

        /// <summary>
        /// A height of zero or less becomes 300 whenever SetDefaultSize runs.
        /// </summary>
        public override double Height
        {
            get { return _height; }
            set
            {
                if (_height != value)
                {
                    _height = value;
                    Validate();
                    FirePropertyChanged("Height");
                }
            }
        }

        private bool _isExpanded;

        public override bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        private string _intermediaryId;

        public override string IntermediaryId
        {
            get { return _intermediaryId; }
            set
            {
                if (_intermediaryId != value)
                {
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        #endregion

        #region Validation of properties

        /// <summary>
        /// Runs all 23 validators: those in this part and those in the other part for Block, the
        /// four collections, NumberOfVisibleCompartments and the nine compartments. Every guarded
        /// setter calls it, so one property change re-evaluates all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateIsExpanded();
            ValidateIntermediaryId();
            ValidateBlock();
            ValidateStandardPortNodes();
            ValidateFlowPortNodes();
            ValidateGeneralisationSetNodes();
            ValidatePortNodes();
            ValidateNumberOfVisibleCompartments();
            ValidateBlockAggregationCompartment();
            ValidateReferencePropertyCompartment();
            ValidateStandardPortCompartment();
            ValidateValuePropertyCompartment();
            ValidateFlowPortCompartment();
            ValidateCustomElementCompartment();
            ValidateFlowPropertyCompartment();
            ValidatePortCompartment();
            ValidateBlockOperationCompartment();
        }

        /// <summary>
        /// Passes a null message for the ZIndex key; each validator below does the same for its own
        /// key.
        /// </summary>
        private void ValidateZIndex()
        {
            string validationError = null;
            SetValidationError("ZIndex", validationError);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string validationError = null;
            SetValidationError("RelativeCompartmentHeightsAsString", validationError);
        }

        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError("Width", validationError);
        }

        private void ValidateX()
        {
            string validationError = null;
            SetValidationError("X", validationError);
        }

        private void ValidateY()
        {
            string validationError = null;
            SetValidationError("Y", validationError);
        }

        private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError("Height", validationError);
        }

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);
        }

        private void ValidateIntermediaryId()
        {
            string validationError = null;
            SetValidationError("IntermediaryId", validationError);
        }

        private void ValidateBlock()
        {
            string validationError = null;
            SetValidationError("Block", validationError);
        }

        #endregion

        #region ViewModel structure

        /// <summary>
        /// Appends to the base children the Block, every member of the four collections, then the
        /// nine compartments in field order. Single children are added even while their field is
        /// null, so the list can contain null entries.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var returnValue = base.GetChildren();
            returnValue.Add(_block);
            returnValue.AddRange(_standardPortNodes);
            returnValue.AddRange(_flowPortNodes);
            returnValue.AddRange(_generalisationSetNodes);
            returnValue.AddRange(_portNodes);
            returnValue.Add(_blockAggregationCompartment);
            returnValue.Add(_referencePropertyCompartment);
            returnValue.Add(_standardPortCompartment);
            returnValue.Add(_valuePropertyCompartment);
            returnValue.Add(_flowPortCompartment);
            returnValue.Add(_customElementCompartment);
            returnValue.Add(_flowPropertyCompartment);
            returnValue.Add(_portCompartment);
            returnValue.Add(_blockOperationCompartment);
            return returnValue;
        }

        /// <summary>
        /// This method modifies the structure of the ViewModel-tree by adding the provided ViewModel as a child. <br />
        /// </summary>
        /// <param name="childViewModel">The child to add.</param>
        /// <param name="propertyName">Name of the property of this whose value should be set to(or added to).</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Matches propertyName against exact property names and writes the field or collection
            // directly, not through the setters, so neither Validate nor PropertyChanged runs
            // here. A child whose type does not fit its name throws InvalidCastException at the
            // cast. Unmatched names go to the base class. Every branch, the base one included,
            // ends by parenting the child to this node.
            if (propertyName == "Block")
            {
                _block = (BlockNodeBlockViewModel) childViewModel;
            }
            else if (propertyName == "StandardPortNodes")
            {
                _standardPortNodes.Add((StandardPortNodeViewModel) childViewModel);
            }
            else if (propertyName == "FlowPortNodes")
            {
                _flowPortNodes.Add((FlowPortNodeViewModel) childViewModel);
            }
            else if (propertyName == "GeneralisationSetNodes")
            {
                _generalisationSetNodes.Add((GeneralisationSetNodeViewModel) childViewModel);
            }
            else if (propertyName == "PortNodes")
            {
                _portNodes.Add((PortNodeViewModel) childViewModel);
            }
            else if (propertyName == "BlockAggregationCompartment")
            {
                _blockAggregationCompartment = (BlockNodeBlockAggregationCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "ReferencePropertyCompartment")
            {
                _referencePropertyCompartment = (BlockNodeReferencePropertyCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "StandardPortCompartment")
            {
                _standardPortCompartment = (BlockNodeStandardPortCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "ValuePropertyCompartment")
            {
                _valuePropertyCompartment = (BlockNodeValuePropertyCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "FlowPortCompartment")
            {
                _flowPortCompartment = (BlockNodeFlowPortCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "CustomElementCompartment")
            {
                _customElementCompartment = (BlockNodeCustomElementCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "FlowPropertyCompartment")
            {
                _flowPropertyCompartment = (BlockNodeFlowPropertyCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "PortCompartment")
            {
                _portCompartment = (BlockNodePortCompartmentViewModel) childViewModel;
            }
            else if (propertyName == "BlockOperationCompartment")
            {
                _blockOperationCompartment = (BlockNodeBlockOperationCompartmentViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region ViewModel-ViewData copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Any view data other than BlockNodeViewData throws at this cast.
            BlockNodeViewData data = (BlockNodeViewData) viewData;
            // Values are copied through the guarded setters, so each one that changes validates
            // and notifies. Scalars come first, then NumberOfVisibleCompartments, the Block, the
            // four collections and the nine compartments.
            ZIndex = data.ZIndex;
            RelativeCompartmentHeightsAsString = data.RelativeCompartmentHeightsAsString;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            Height = data.Height;
            IsExpanded = data.IsExpanded;
            IntermediaryId = data.IntermediaryId;
            NumberOfVisibleCompartments = data.NumberOfVisibleCompartments;
            // ViewModelFactory.GetOrCreate supplies the child for this node from the data. A null
            // entry in the data clears the property, and the compartment lines below work the same
            // way.
            Block = data.Block != null ? ViewModelFactory.GetOrCreate<BlockNodeBlockViewModel>(this, data.Block) : null;
            _standardPortNodes.CopyFromViewDataCollection<StandardPortNodeViewData>(this, data.StandardPortNodes);
            _flowPortNodes.CopyFromViewDataCollection<FlowPortNodeViewData>(this, data.FlowPortNodes);
            _generalisationSetNodes.CopyFromViewDataCollection<GeneralisationSetNodeViewData>(this, data.GeneralisationSetNodes);
            _portNodes.CopyFromViewDataCollection<PortNodeViewData>(this, data.PortNodes);
            BlockAggregationCompartment = data.BlockAggregationCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeBlockAggregationCompartmentViewModel>(this, data.BlockAggregationCompartment) : null;
            ReferencePropertyCompartment = data.ReferencePropertyCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeReferencePropertyCompartmentViewModel>(this, data.ReferencePropertyCompartment) : null;
            StandardPortCompartment = data.StandardPortCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeStandardPortCompartmentViewModel>(this, data.StandardPortCompartment) : null;
            ValuePropertyCompartment = data.ValuePropertyCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeValuePropertyCompartmentViewModel>(this, data.ValuePropertyCompartment) : null;
            FlowPortCompartment = data.FlowPortCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeFlowPortCompartmentViewModel>(this, data.FlowPortCompartment) : null;
            CustomElementCompartment = data.CustomElementCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeCustomElementCompartmentViewModel>(this, data.CustomElementCompartment) : null;
            FlowPropertyCompartment = data.FlowPropertyCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeFlowPropertyCompartmentViewModel>(this, data.FlowPropertyCompartment) : null;
            PortCompartment = data.PortCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodePortCompartmentViewModel>(this, data.PortCompartment) : null;
            BlockOperationCompartment = data.BlockOperationCompartment != null ? ViewModelFactory.GetOrCreate<BlockNodeBlockOperationCompartmentViewModel>(this, data.BlockOperationCompartment) : null;

            // Runs after copying, so a width, height or collapsed height of zero or less in the
            // data gets its default. For example, data with Width 0 and Height 120 ends with Width
            // 200 and Height 120.
            SetDefaultSize();
            // Raised unconditionally and after the compartments are in place. The setter raised it
            // only on a change, and before any compartment was assigned.
            FirePropertyChanged("NumberOfVisibleCompartments");
        }

        private void SetDefaultSize()
        {
            // Each dimension is checked separately, and only values of zero or less are replaced,
            // so a sized node keeps its size.
            if (this.CollapsedHeight <= 0)
            {
                this.CollapsedHeight = 45;
            }

            if (this.Width <= 0)
            {
                Width = 200;
            }

            if (this.Height <= 0)
            {
                Height = 300;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Mirrors CopyFromViewData and also requires a BlockNodeViewData. Each single child
            // supplies its own view data through GetViewData, each collection through
            // GetViewDataCollection, and a null child yields null in the data.
            BlockNodeViewData data = (BlockNodeViewData) viewData;
            // NumberOfVisibleCompartments is written back here, matching CopyFromViewData.
            data.ZIndex = ZIndex;
            data.NumberOfVisibleCompartments = NumberOfVisibleCompartments;
            data.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.Height = Height;
            data.IsExpanded = IsExpanded;
            data.Block = Block != null ? Block.GetViewData<BlockNodeBlockViewData>() : null;
            data.StandardPortNodes = _standardPortNodes.GetViewDataCollection<StandardPortNodeViewData>();
            data.FlowPortNodes = _flowPortNodes.GetViewDataCollection<FlowPortNodeViewData>();
            data.GeneralisationSetNodes = _generalisationSetNodes.GetViewDataCollection<GeneralisationSetNodeViewData>();
            data.PortNodes = _portNodes.GetViewDataCollection<PortNodeViewData>();
            data.BlockAggregationCompartment = BlockAggregationCompartment != null ? BlockAggregationCompartment.GetViewData<BlockNodeBlockAggregationCompartmentViewData>() : null;
            data.ReferencePropertyCompartment = ReferencePropertyCompartment != null ? ReferencePropertyCompartment.GetViewData<BlockNodeReferencePropertyCompartmentViewData>() : null;
            data.StandardPortCompartment = StandardPortCompartment != null ? StandardPortCompartment.GetViewData<BlockNodeStandardPortCompartmentViewData>() : null;
            data.ValuePropertyCompartment = ValuePropertyCompartment != null ? ValuePropertyCompartment.GetViewData<BlockNodeValuePropertyCompartmentViewData>() : null;
            data.FlowPortCompartment = FlowPortCompartment != null ? FlowPortCompartment.GetViewData<BlockNodeFlowPortCompartmentViewData>() : null;
            data.CustomElementCompartment = CustomElementCompartment != null ? CustomElementCompartment.GetViewData<BlockNodeCustomElementCompartmentViewData>() : null;
            data.FlowPropertyCompartment = FlowPropertyCompartment != null ? FlowPropertyCompartment.GetViewData<BlockNodeFlowPropertyCompartmentViewData>() : null;
            data.PortCompartment = PortCompartment != null ? PortCompartment.GetViewData<BlockNodePortCompartmentViewData>() : null;
            data.BlockOperationCompartment = BlockOperationCompartment != null ? BlockOperationCompartment.GetViewData<BlockNodeBlockOperationCompartmentViewData>() : null;
            data.IntermediaryId = IntermediaryId;

            // Runs last because it overwrites the RelativeCompartmentHeightsAsString copied above;
            // if a compartment is missing, the copied value stays.
            SetRelativeCompartmentHeightsAsString(data);
        }

        private void SetRelativeCompartmentHeightsAsString(BlockNodeViewData blockNodeViewData)
        {
            // Joins the nine compartment heights in GetCompartmentsOrderedByPosition order with
            // single spaces, using invariant culture so the decimal separator is a dot regardless
            // of the current culture. For heights 40, 0, 25.5, 60, 0, 30, 30, 20 and 15 the result
            // is "40 0 25.5 60 0 30 30 20 15". If any compartment is null nothing is written, so
            // no string with shifted positions is produced.
            var compartments = GetCompartmentsOrderedByPosition();
            if (compartments == null || compartments.Any(c => c == null))
            {
                return;
            }

            blockNodeViewData.RelativeCompartmentHeightsAsString = string.Join(" ", compartments.Select(c => c.Height.ToString(CultureInfo.InvariantCulture)));
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only the node's own EntityId, or nothing while it is null; the Block's id is
            // yielded by GetDevianceCommandContextEntityIds instead. EntityId is read when the
            // sequence is enumerated.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion

    }
}
