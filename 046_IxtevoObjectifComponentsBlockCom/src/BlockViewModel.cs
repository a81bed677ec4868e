/*
 * Presents a block as a view model: its name and stereotype data, plus typed child collections
 * such as ports, properties, parts, operations and internal block diagrams. CopyFromViewData fills
 * the scalar properties and refreshes each collection from BlockViewData. AddChild routes single
 * children into the right collection by property name and makes this block their parent. Each
 * collection is private and mutable but exposed read-only, and SubElements joins those read-only
 * views into one composite list. GetChildren reports the same children plus the current element
 * state view, and GetObservedEntityIds yields the block and stereotype ids.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockViewData)),ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class BlockViewModel : ViewModel
    {
        /// <summary>
        /// Each mutable collection is private and exposed through a read-only wrapper built in the
        /// constructor. Outside code can observe the contents, but in this class only AddChild and
        /// CopyFromViewData change them.
        /// </summary>
        private readonly ViewModelCollection<StandardPortViewModel> _standardPorts = new ViewModelCollection<StandardPortViewModel>();
        private readonly ViewModelCollection<InternalBlockDiagramViewModel> _internalBlockDiagrams = new ViewModelCollection<InternalBlockDiagramViewModel>();
        private readonly ViewModelCollection<FlowPortViewModel> _flowPorts = new ViewModelCollection<FlowPortViewModel>();
        private readonly ViewModelCollection<ValuePropertyViewModel> _valueProperties = new ViewModelCollection<ValuePropertyViewModel>();
        private readonly ViewModelCollection<BlockAggregationViewModel> _parts = new ViewModelCollection<BlockAggregationViewModel>();
        private readonly ViewModelCollection<GeneralisationSetViewModel> _generalisationSets = new ViewModelCollection<GeneralisationSetViewModel>();
        private readonly ViewModelCollection<FlowPropertyViewModel> _flowProperties = new ViewModelCollection<FlowPropertyViewModel>();
        private readonly ViewModelCollection<ReferencePropertyViewModel> _referenceProperties = new ViewModelCollection<ReferencePropertyViewModel>();
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        /// <summary>
        /// Combined view over the wrapper collections, built once by InitSubElements.
        /// </summary>
        private ObservableCompositeList _subElements;
        private bool _isExpanded;
        private readonly ViewModelCollection<PortViewModel> _ports = new ViewModelCollection<PortViewModel>();
        private string _stereoTypeHierarchy;
        private readonly ViewModelCollection<BlockOperationViewModel> _blockOperations = new ViewModelCollection<BlockOperationViewModel>();
        private readonly ViewModelCollection<CustomElementViewModel> _customElements = new ViewModelCollection<CustomElementViewModel>();
        private CurrentElementStateViewModel _currentElementStateView;
        /// <summary>
        /// Holds children of any ViewModel type, which AddChild adds without a cast.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        public BlockViewModel()
        {
            StandardPorts = new ReadOnlyObservableCollection<StandardPortViewModel>(_standardPorts);
            InternalBlockDiagrams = new ReadOnlyObservableCollection<InternalBlockDiagramViewModel>(_internalBlockDiagrams);
            FlowPorts = new ReadOnlyObservableCollection<FlowPortViewModel>(_flowPorts);
            ValueProperties = new ReadOnlyObservableCollection<ValuePropertyViewModel>(_valueProperties);
            Parts = new ReadOnlyObservableCollection<BlockAggregationViewModel>(_parts);
            GeneralisationSets = new ReadOnlyObservableCollection<GeneralisationSetViewModel>(_generalisationSets);
            FlowProperties = new ReadOnlyObservableCollection<FlowPropertyViewModel>(_flowProperties);
            ReferenceProperties = new ReadOnlyObservableCollection<ReferencePropertyViewModel>(_referenceProperties);
            Ports = new ReadOnlyObservableCollection<PortViewModel>(_ports);
            BlockOperations = new ReadOnlyObservableCollection<BlockOperationViewModel>(_blockOperations);
            CustomElements = new ReadOnlyObservableCollection<CustomElementViewModel>(_customElements);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);

            // Must come after the wrapper assignments above, because InitSubElements passes the
            // wrapper properties to AddList and they would otherwise still be null.
            InitSubElements();
        }

        /// <summary>
        /// The lists are added in a fixed order that sets their order in SubElements: internal
        /// block diagrams first, then standard ports and the rest, ending with additional children.
        /// The current element state view is not part of this composite. The wrappers reflect later
        /// changes to the private collections, so the composite is built only once.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(InternalBlockDiagrams);
            subElements.AddList(StandardPorts);
            subElements.AddList(FlowPorts);
            subElements.AddList(ValueProperties);
            subElements.AddList(Parts);
            subElements.AddList(GeneralisationSets);
            subElements.AddList(FlowProperties);
            subElements.AddList(ReferenceProperties);
            subElements.AddList(Ports);
            subElements.AddList(BlockOperations);
            subElements.AddList(CustomElements);
            subElements.AddList(AdditionalChildren);
            _subElements = subElements;
        }

        public ObservableCompositeList SubElements {get{return _subElements;}}

        /// <summary>
        /// Name, StereoTypeName and StereoTypeHierarchy notify only when the new string differs by
        /// value. Their setters are internal, and in this class they are set from CopyFromViewData.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// The field is always overwritten, but PropertyChanged fires only when the id appears to
        /// change: from null to a value, or from a value to one that is not EqualsIgnoreVersion to
        /// it. For example, replacing an id with the same id at a newer version stores the new
        /// version without notifying, and null to null raises nothing.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                var previousValue = _stereoTypeId;
                _stereoTypeId = value;
                if (previousValue == null && _stereoTypeId != null || previousValue != null && !previousValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Publicly settable and not filled by CopyFromViewData, so its value is held only by this
        /// view model.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        public ReadOnlyObservableCollection<StandardPortViewModel> StandardPorts { get; private set; }

        public ReadOnlyObservableCollection<InternalBlockDiagramViewModel> InternalBlockDiagrams { get; private set; }

        /// <summary>
        /// The order here differs from SubElements: standard ports come before internal block
        /// diagrams, and the single current element state view sits between reference properties
        /// and ports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_standardPorts.Cast<ViewModel>());
            children.AddRange(_internalBlockDiagrams.Cast<ViewModel>());
            children.AddRange(_flowPorts.Cast<ViewModel>());
            children.AddRange(_valueProperties.Cast<ViewModel>());
            children.AddRange(_parts.Cast<ViewModel>());
            children.AddRange(_generalisationSets.Cast<ViewModel>());
            children.AddRange(_flowProperties.Cast<ViewModel>());
            children.AddRange(_referenceProperties.Cast<ViewModel>());
            children.Add(_currentElementStateView);
            children.AddRange(_ports.Cast<ViewModel>());
            children.AddRange(_blockOperations.Cast<ViewModel>());
            children.AddRange(_customElements.Cast<ViewModel>());
            children.AddRange(_additionalChildren.Cast<ViewModel>());
            
            return children;
        }

        /// <summary>
        /// Dispatches a child by the name of the property it belongs to and casts it to that
        /// collection's element type. A child of the wrong type throws InvalidCastException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(StandardPorts):
                    _standardPorts.Add((StandardPortViewModel)childViewModel);
                    break;
                case nameof(InternalBlockDiagrams):
                    _internalBlockDiagrams.Add((InternalBlockDiagramViewModel)childViewModel);
                    break;
                case nameof(FlowPorts):
                    _flowPorts.Add((FlowPortViewModel)childViewModel);
                    break;
                case nameof(ValueProperties):
                    _valueProperties.Add((ValuePropertyViewModel)childViewModel);
                    break;
                case nameof(Parts):
                    _parts.Add((BlockAggregationViewModel)childViewModel);
                    break;
                case nameof(GeneralisationSets):
                    _generalisationSets.Add((GeneralisationSetViewModel)childViewModel);
                    break;
                case nameof(FlowProperties):
                    _flowProperties.Add((FlowPropertyViewModel)childViewModel);
                    break;
                case nameof(ReferenceProperties):
                    _referenceProperties.Add((ReferencePropertyViewModel)childViewModel);
                    break;
                // Assigned to the field directly, which bypasses the property setter and its
                // PropertyChanged.
                case nameof(CurrentElementStateView):
                    _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
                    break;
                case nameof(Ports):
                    _ports.Add((PortViewModel)childViewModel);
                    break;
                case nameof(BlockOperations):
                    _blockOperations.Add((BlockOperationViewModel)childViewModel);
                    break;
                case nameof(CustomElements):
                    _customElements.Add((CustomElementViewModel)childViewModel);
                    break;
                case nameof(AdditionalChildren):
                    _additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every child gets this block as its parent, including one passed on to the base
            // class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar values go through their setters, so only changed values notify. Each collection
        /// is then refreshed from the matching view-data list through CopyFromViewDataCollection,
        /// with this block as owner. The state view is obtained through
        /// ViewModelFactory.GetOrCreate, or cleared when the data holds none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (BlockViewData)viewData;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            _standardPorts.CopyFromViewDataCollection(this, data.StandardPorts);
            _internalBlockDiagrams.CopyFromViewDataCollection(this, data.InternalBlockDiagrams);
            _flowPorts.CopyFromViewDataCollection(this, data.FlowPorts);
            _valueProperties.CopyFromViewDataCollection(this, data.ValueProperties);
            _parts.CopyFromViewDataCollection(this, data.Parts);
            _generalisationSets.CopyFromViewDataCollection(this, data.GeneralisationSets);
            _flowProperties.CopyFromViewDataCollection(this, data.FlowProperties);
            _referenceProperties.CopyFromViewDataCollection(this, data.ReferenceProperties);
            CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
            _ports.CopyFromViewDataCollection(this, data.Ports);
            _blockOperations.CopyFromViewDataCollection(this, data.BlockOperations);
            _customElements.CopyFromViewDataCollection(this, data.CustomElements);
            _additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
        }

        /// <summary>
        /// Yields zero, one or two ids: the block's own id and its stereotype's id, skipping either
        /// one when it is null. This way both the block entity and its stereotype entity are
        /// observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }

        public ReadOnlyObservableCollection<FlowPortViewModel> FlowPorts { get; private set; }

        public ReadOnlyObservableCollection<ValuePropertyViewModel> ValueProperties { get; private set; }

        public ReadOnlyObservableCollection<BlockAggregationViewModel> Parts { get; private set; }

        public ReadOnlyObservableCollection<GeneralisationSetViewModel> GeneralisationSets { get; private set; }

        public ReadOnlyObservableCollection<FlowPropertyViewModel> FlowProperties { get; private set; }

        public ReadOnlyObservableCollection<ReferencePropertyViewModel> ReferenceProperties { get; private set; }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// The private setter is used by CopyFromViewData. It sets the parent link on a new
        /// non-null value and raises PropertyChanged, while AddChild writes the field without doing
        /// either.
        /// </summary>
        public CurrentElementStateViewModel CurrentElementStateView
        {
            get
            {
                return _currentElementStateView;
            }
            private set
            {
                if(_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if(_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(CurrentElementStateView));
                }
            }
        }

        /// <summary>
        /// Kept separate from StandardPorts and FlowPorts, with its own slot in SubElements and in
        /// GetChildren.
        /// </summary>
        public ReadOnlyObservableCollection<PortViewModel> Ports { get; private set; }

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        public ReadOnlyObservableCollection<BlockOperationViewModel> BlockOperations { get; private set; }

        public ReadOnlyObservableCollection<CustomElementViewModel> CustomElements { get; private set; }
    }
}
