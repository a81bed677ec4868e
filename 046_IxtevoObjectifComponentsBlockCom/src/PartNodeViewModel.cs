/*
 * Represents a part node in a diagram. It carries position, size, stacking, expansion and
 * compartment data, one PartNodePartViewModel for the part it shows, and three child collections
 * of standard, flow and generic port part nodes. CopyFromViewData pulls all of this from a
 * PartNodeViewData, creating or reusing the part model through ViewModelFactory, then applies
 * default sizes; CopyToViewData writes it back, including the part's and ports' view data. Every
 * property setter compares, stores, runs Validate, then raises a notification. The port
 * collections are exposed read-only, added to Elements at construction, and grown through the
 * CreateItemIn methods or AddChild.
 */
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;                                                                                            
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(PartNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class PartNodeViewModel : GraphNodeViewModel
    {
        /// <summary>
        /// Order matters: the read-only wrappers must exist before InitializeNodeElements hands
        /// them to Elements. SetDefaultSize also runs here, so a fresh node gets width 200 and
        /// height 300, and a collapsed height of 45 unless the base class already set a positive
        /// one.
        /// </summary>
        public PartNodeViewModel()
        {
            StandardPortPartNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<StandardPortPartNodeViewModel>(_standardPortPartNodes);
            FlowPortPartNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<FlowPortPartNodeViewModel>(_flowPortPartNodes);
            PortPartNodes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PortPartNodeViewModel>(_portPartNodes);
            SetDefaultSize();
            InitializeNodeElements();
            ObserveChildren(_standardPortPartNodes);
            ObserveChildren(_flowPortPartNodes);
            ObserveChildren(_portPartNodes);
        }

        /// <summary>
        /// Resolves to the EntityId of the shown part, or null while no part is attached.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get
            {
                if (_part == null)
                {
                    return null;
                }
                return _part.EntityId;
            }
        }
        
        private long _zIndex;

        public override long ZIndex
        {
            get
            {
                return _zIndex;
            }

            set
            {
                // Same order as every setter in this class: a changed value triggers Validate
                // before listeners are notified.
                if (_zIndex != value)
                {
                    long oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged(nameof(ZIndex));
                }
            }
        }

        private bool _isExpanded;

        public override bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                if (_isExpanded != value)
                {
                    bool oldValue = _isExpanded;
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        private string _relativeCompartmentHeightsAsString;

        public override string RelativeCompartmentHeightsAsString
        {
            get
            {
                return _relativeCompartmentHeightsAsString;
            }

            set
            {
                // Plain string equality, so swapping in an equal string with different identity
                // raises nothing.
                if (_relativeCompartmentHeightsAsString != value)
                {
                    string oldValue = _relativeCompartmentHeightsAsString;
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(RelativeCompartmentHeightsAsString));
                }
            }
        }

        private double _width;

        public override double Width
        {
            get
            {
                return _width;
            }

            set
            {
                // With doubles, assigning NaN always counts as a change because NaN != NaN is
                // true, so it validates and notifies every time.
                if (_width != value)
                {
                    double oldValue = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
        }

        private double _x;

        public override double X
        {
            get
            {
                return _x;
            }

            set
            {
                if (_x != value)
                {
                    double oldValue = _x;
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        private double _y;

        public override double Y
        {
            get
            {
                return _y;
            }

            set
            {
                if (_y != value)
                {
                    double oldValue = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged(nameof(Y));
                }
            }
        }

        private double _height;

        public override double Height
        {
            get
            {
                return _height;
            }

            set
            {
                if (_height != value)
                {
                    double oldValue = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged(nameof(Height));
                }
            }
        }

        private string _intermediaryId;

        public override string IntermediaryId
        {
            get
            {
                return _intermediaryId;
            }

            set
            {
                if (_intermediaryId != value)
                {
                    string oldValue = _intermediaryId;
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(IntermediaryId));
                }
            }
        }

        private PartNodePartViewModel _part;

        public PartNodePartViewModel Part
        {
            get
            {
                return _part;
            }

            // Only a non-null new part is given this node as parent; the reference comparison
            // means assigning the same instance again does nothing.
            set
            {
                if (_part != value)
                {
                    PartNodePartViewModel oldValue = _part;
                    _part = value;
                    
                    if (_part != null)
                    {
                        _part.SetParentViewModel(this);
                    }
                    
                    Validate();
                    FirePropertyChanged(nameof(Part));
                }
            }
        }

        /// <summary>
        /// Accepts every diagram and entity type: neither argument is read and the result is always
        /// true.
        /// </summary>
        public static bool CanBeAddedToDiagram(InternalBlockDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }

        /// <summary>
        /// Checks each scalar property, the part, then each port collection, every check passing a
        /// null message for its name; the Width and Height setters in SetDefaultSize each run this
        /// too.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateIsExpanded();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateIntermediaryId();
            ValidatePart();
            
            ValidateStandardPortPartNodes();
            ValidateFlowPortPartNodes();
            ValidatePortPartNodes();
        }

        private void ValidateZIndex()
        {
            string errorMessage = null;
            SetValidationError(nameof(ZIndex), errorMessage);
        }

        private void ValidateIsExpanded()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsExpanded), errorMessage);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string errorMessage = null;
            SetValidationError(nameof(RelativeCompartmentHeightsAsString), errorMessage);
        }

        private void ValidateWidth()
        {
            string errorMessage = null;
            SetValidationError(nameof(Width), errorMessage);
        }

        private void ValidateX()
        {
            string errorMessage = null;
            SetValidationError(nameof(X), errorMessage);
        }

        private void ValidateY()
        {
            string errorMessage = null;
            SetValidationError(nameof(Y), errorMessage);
        }

        private void ValidateHeight()
        {
            string errorMessage = null;
            SetValidationError(nameof(Height), errorMessage);
        }

        private void ValidateIntermediaryId()
        {
            string errorMessage = null;
            SetValidationError(nameof(IntermediaryId), errorMessage);
        }

        private void ValidatePart()
        {
            string errorMessage = null;
            SetValidationError(nameof(Part), errorMessage);
        }

        /// <summary>
        /// Builds base children, then the part, then standard, flow and generic port nodes in that
        /// order. The part is added unchecked, so with no part the list holds a null entry ahead of
        /// the ports.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_part);
            children.AddRange(from item in _standardPortPartNodes select item);
            children.AddRange(from item in _flowPortPartNodes select item);
            children.AddRange(from item in _portPartNodes select item);
            return children;
        }

        /// <summary>
        /// This assigns _part directly rather than through Part, so this path raises no Part
        /// notification and runs no Validate; the parent link is still set below for every branch,
        /// and a child of the wrong type throws InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Part))
            {
                _part = (PartNodePartViewModel)childViewModel;
            }
            else if (propertyName == nameof(StandardPortPartNodes))
            {
                _standardPortPartNodes.Add((StandardPortPartNodeViewModel)childViewModel);
            }
            else if (propertyName == nameof(FlowPortPartNodes))
            {
                _flowPortPartNodes.Add((FlowPortPartNodeViewModel)childViewModel);
            }
            else if (propertyName == nameof(PortPartNodes))
            {
                _portPartNodes.Add((PortPartNodeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each setter here may fire its own notification and run Validate as it is reached;
        /// CollapsedHeight is not read from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PartNodeViewData dataViewData = (PartNodeViewData)viewData;
            ZIndex = dataViewData.ZIndex;
            IsExpanded = dataViewData.IsExpanded;
            RelativeCompartmentHeightsAsString = dataViewData.RelativeCompartmentHeightsAsString;
            Width = dataViewData.Width;
            X = dataViewData.X;
            Y = dataViewData.Y;
            Height = dataViewData.Height;
            IntermediaryId = dataViewData.IntermediaryId;
            // GetOrCreate is asked only when the view data carries a part, and its result goes
            // through the Part setter, so the part gets this node as parent and Part is notified
            // if the instance changed.
            Part = dataViewData.Part != null ? ViewModelFactory.GetOrCreate<PartNodePartViewModel>(this, dataViewData.Part) : null; 
            _standardPortPartNodes.CopyFromViewDataCollection(this, dataViewData.StandardPortPartNodes);
            _flowPortPartNodes.CopyFromViewDataCollection(this, dataViewData.FlowPortPartNodes);
            _portPartNodes.CopyFromViewDataCollection(this, dataViewData.PortPartNodes);
            
            // Defaults are applied after copying, so positive stored sizes win; view data with
            // Width 0 and Height 120, for example, ends at width 200, height 120.
            SetDefaultSize();
        }
        
        /// <summary>
        /// Only values at or below zero, negatives included, are replaced; positive values stay,
        /// and so does NaN, because NaN &lt;= 0 is false.
        /// </summary>
        private void SetDefaultSize()
        {
            if (CollapsedHeight <= 0)
            {
                CollapsedHeight = 45;
            }
            
            if (Width <= 0)
            {
                Width = 200;
            }
            
            if (Height <= 0)
            {
                Height = 300;
            }
        }

        /// <summary>
        /// Unlike CopyFromViewData, this also writes the part and each port collection back as view
        /// data; a null part becomes a null Part entry.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PartNodeViewData dataViewData = (PartNodeViewData)viewData;

            dataViewData.ZIndex = ZIndex;
            dataViewData.IsExpanded = IsExpanded;
            dataViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            dataViewData.Width = Width;
            dataViewData.X = X;
            dataViewData.Y = Y;
            dataViewData.Height = Height;
            dataViewData.Part = Part != null ? Part.GetViewData<PartNodePartViewData>() : null;
            dataViewData.StandardPortPartNodes = _standardPortPartNodes.GetViewDataCollection<StandardPortPartNodeViewData>();
            dataViewData.FlowPortPartNodes = _flowPortPartNodes.GetViewDataCollection<FlowPortPartNodeViewData>();
            dataViewData.PortPartNodes = _portPartNodes.GetViewDataCollection<PortPartNodeViewData>();
            dataViewData.IntermediaryId = IntermediaryId;
        }

        /// <summary>
        /// Watches only this node's own EntityId; the part model yields its own ids in its
        /// GetObservedEntityIds.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        
        /// <summary>
        /// Elements receives the same read-only collection instances that the port properties
        /// return, so port changes made through the private collections appear there too.
        /// </summary>
        private void InitializeNodeElements()
        {
            Elements.AddList(StandardPortPartNodes);
            Elements.AddList(FlowPortPartNodes);
            Elements.AddList(PortPartNodes);
        }

        private readonly ViewModelCollection<StandardPortPartNodeViewModel> _standardPortPartNodes = new ViewModelCollection<StandardPortPartNodeViewModel>();

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<StandardPortPartNodeViewModel> StandardPortPartNodes
        { get; private set; }

        /// <summary>
        /// With localInitialization the model is built here and initialised with this node's
        /// EntityId and this node as owner; otherwise ViewModelService creates it. In both cases it
        /// is added with this node as owner and returned to the caller.
        /// </summary>
        public StandardPortPartNodeViewModel CreateItemInStandardPortPartNodes(bool localInitialization)
        {
            StandardPortPartNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new StandardPortPartNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<StandardPortPartNodeViewModel>(this, 0);
            }
            _standardPortPartNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromStandardPortPartNodes(StandardPortPartNodeViewModel item)
        {
            // Removing from the private collection is reflected by the read-only
            // StandardPortPartNodes and, through it, by Elements.
            _standardPortPartNodes.Remove(item);
        }

        private readonly ViewModelCollection<FlowPortPartNodeViewModel> _flowPortPartNodes = new ViewModelCollection<FlowPortPartNodeViewModel>();

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<FlowPortPartNodeViewModel> FlowPortPartNodes
        { get; private set; }

        /// <summary>
        /// Follows the same two creation paths as CreateItemInStandardPortPartNodes, for flow port
        /// part nodes.
        /// </summary>
        public FlowPortPartNodeViewModel CreateItemInFlowPortPartNodes(bool localInitialization)
        {
            FlowPortPartNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new FlowPortPartNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<FlowPortPartNodeViewModel>(this, 0);
            }
            _flowPortPartNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromFlowPortPartNodes(FlowPortPartNodeViewModel item)
        {
            _flowPortPartNodes.Remove(item);
        }

        /// <summary>
        /// Collection checks, like property checks, pass a null message under the collection's
        /// property name.
        /// </summary>
        private void ValidateStandardPortPartNodes()
        {
            string errorMessage = null;
            SetValidationError(nameof(StandardPortPartNodes), errorMessage);
        }

        private void ValidateFlowPortPartNodes()
        {
            string errorMessage = null;
            SetValidationError(nameof(FlowPortPartNodes), errorMessage);
        }
        
        private readonly ViewModelCollection<PortPartNodeViewModel> _portPartNodes = new ViewModelCollection<PortPartNodeViewModel>();

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<PortPartNodeViewModel> PortPartNodes
        { get; private set; }

        /// <summary>
        /// Follows the same two creation paths as the other CreateItemIn methods, for generic port
        /// part nodes.
        /// </summary>
        public PortPartNodeViewModel CreateItemInPortPartNodes(bool localInitialization)
        {
            PortPartNodeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new PortPartNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<PortPartNodeViewModel>(this, 0);
            }
            _portPartNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromPortPartNodes(PortPartNodeViewModel item)
        {
            // The removal is reflected through PortPartNodes and Elements, as for the other port
            // collections.
            _portPartNodes.Remove(item);
        }

        private void ValidatePortPartNodes()
        {
            string errorMessage = null;
            SetValidationError(nameof(PortPartNodes), errorMessage);
        }
    }
}
