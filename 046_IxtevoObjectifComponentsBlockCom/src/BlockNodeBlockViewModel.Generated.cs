/*
 * Mirrors a block's view data as a bindable, validating view model. It holds scalar values such as
 * name, encapsulation, stereotype and current state, plus ten child collections of part, port,
 * property, operation, diagram and custom-element view models. CopyFromViewData pulls every value
 * and collection from a BlockNodeBlockViewData through the property setters, so each changed value
 * raises its own notification, while CopyToViewData writes back only IsEncapsulated, Name,
 * StereoTypeId and IsQueryOnly. Each collection lives in a private ViewModelCollection that the
 * constructor wraps read-only and registers with ObserveChildren, and AddChild and GetChildren
 * route children by property name. Public setters rerun the full Validate pass before notifying,
 * and GetObservedEntityIds reports the block, stereotype and current-state ids.
 */
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// The view data type named here must match the casts in CopyFromViewData and CopyToViewData;
    /// handing either method another view data type makes its cast throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(BlockNodeBlockViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    // Generated on request of view - manual modifications will not be updated automatically!
    public class BlockNodeBlockViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Field initializers have already created the ten private collections before this body
        /// runs, so every wrapper gets a non-null source. ReadOnlyObservableCollection only accepts
        /// an ObservableCollection, so it follows later changes to the source and bindings see
        /// items added by CopyFromViewData or AddChild without the public properties being
        /// reassigned.
        /// </summary>
        public BlockNodeBlockViewModel()
        {
            Parts = new ReadOnlyObservableCollection<BlockNodeBlockAggregationViewModel>  (_parts);
            StandardPorts = new ReadOnlyObservableCollection<BlockNodeStandardPortViewModel>  (_standardPorts);
            ValueProperties = new ReadOnlyObservableCollection<BlockNodeValuePropertyViewModel>  (_valueProperties);
            FlowPorts = new ReadOnlyObservableCollection<BlockNodeFlowPortViewModel>  (_flowPorts);
            InternalBlockDiagrams = new ReadOnlyObservableCollection<BlockNodeInternalBlockDiagramViewModel>  (_internalBlockDiagrams);
            FlowProperties = new ReadOnlyObservableCollection<BlockNodeFlowPropertyViewModel>  (_flowProperties);
            ReferenceProperties = new ReadOnlyObservableCollection<BlockNodeReferencePropertyViewModel>  (_referenceProperties);
            Ports = new ReadOnlyObservableCollection<BlockNodePortViewModel>  (_ports);
            BlockOperations = new ReadOnlyObservableCollection<BlockNodeBlockOperationViewModel>  (_blockOperations);
            CustomElements = new ReadOnlyObservableCollection<BlockNodeCustomElementViewModel>  (_customElements);
            // Registration comes after wrapping. A new child collection needs a field, a wrapper
            // and a registration here, plus entries in GetChildren, AddChild, CopyFromViewData and
            // Validate, or it will be skipped by one of those paths.
            ObserveChildren<BlockNodeBlockAggregationViewModel>(_parts);
            ObserveChildren<BlockNodeStandardPortViewModel>(_standardPorts);
            ObserveChildren<BlockNodeValuePropertyViewModel>(_valueProperties);
            ObserveChildren<BlockNodeFlowPortViewModel>(_flowPorts);
            ObserveChildren<BlockNodeInternalBlockDiagramViewModel>(_internalBlockDiagrams);
            ObserveChildren<BlockNodeFlowPropertyViewModel>(_flowProperties);
            ObserveChildren<BlockNodeReferencePropertyViewModel>(_referenceProperties);
            ObserveChildren<BlockNodePortViewModel>(_ports);
            ObserveChildren<BlockNodeBlockOperationViewModel>(_blockOperations);
            ObserveChildren<BlockNodeCustomElementViewModel>(_customElements);
        }

        #region IsEncapsulated
        /// <summary>
        /// Backing field that the setter compares against, so assigning the current value neither
        /// validates nor notifies.
        /// </summary>
        private bool _isEncapsulated;
        public bool IsEncapsulated
        {
            [DebuggerStepThrough]
            get
            {
                return _isEncapsulated;
            }
            set
            {
                // Equal values return early, so reloading unchanged view data raises no event. On
                // a real change Validate runs before the notification, so a handler reading
                // validation errors sees results that already include the new value.
                if (_isEncapsulated != value)
                {
                    var oldValue = _isEncapsulated;
                    _isEncapsulated = value;
                    Validate();
                    FirePropertyChanged(nameof(IsEncapsulated));
                }
            }
        }
        /// <summary>
        /// Always reports a null result for IsEncapsulated; Validate calls it together with every
        /// other validator on each change.
        /// </summary>
        private void ValidateIsEncapsulated()
        {
            string result = null;
            SetValidationError(nameof(IsEncapsulated), result);
        }
        #endregion
        #region Name
        private string _name;
        public string Name
        {
            [DebuggerStepThrough]
            get
            {
                return _name;
            }
            set
            {
                // Strings compare by value, but null and "" count as different, so switching an
                // empty name to null still validates and notifies.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private void ValidateName()
        {
            string result = null;
            SetValidationError(nameof(Name), result);
        }
        #endregion
        #region StereoTypeName
        private string _stereoTypeName;
        public string StereoTypeName
        {
            [DebuggerStepThrough]
            get
            {
                return _stereoTypeName;
            }
            // Internal setter, so outside this assembly the stereotype name is read-only and
            // filled by CopyFromViewData. Unlike the public setters it does not run Validate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        private void ValidateStereoTypeName()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeName), result);
        }
        #endregion
        #region StereoTypeId
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            [DebuggerStepThrough]
            get
            {
                return _stereoTypeId;
            }
            // No early return: the field is overwritten and Validate runs on every assignment,
            // even when the same id is assigned again.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Notifies only when the id goes from null to a value, or when the old id differs
                // from the new one ignoring version. For example, replacing an id with one that
                // differs only in its version stores it silently, with no change event.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        private void ValidateStereoTypeId()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeId), result);
        }
        #endregion
        #region IsQueryOnly
        private bool _isQueryOnly;
        public bool IsQueryOnly
        {
            [DebuggerStepThrough]
            get
            {
                return _isQueryOnly;
            }
            set
            {
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }
        private void ValidateIsQueryOnly()
        {
            string result = null;
            SetValidationError(nameof(IsQueryOnly), result);
        }
        #endregion
        /// <summary>
        /// Runs all twenty property validators in a fixed order. Every validating setter calls
        /// this, so one edit refreshes the errors of every property, not just the edited one.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsEncapsulated();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateParts();
            ValidateStandardPorts();
            ValidateValueProperties();
            ValidateFlowPorts();
            ValidateInternalBlockDiagrams();
            ValidateBlockReferences();
            ValidateFlowProperties();
            ValidateReferenceProperties();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidatePorts();
            ValidateBlockOperations();
            ValidateCustomElements();
            ValidateStereoTypeCustomColor();
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            
            // Direct cast; a view data of any other type throws here before any property changes.
            var vd = (BlockNodeBlockViewData)viewData;
            // Scalars go through their setters, so each changed one validates and notifies on its
            // own. Five of them call Validate, and StereoTypeId does so even when unchanged, so
            // one load can run the full pass up to five times.
            IsEncapsulated = vd.IsEncapsulated;
            Name = vd.Name;
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            IsQueryOnly = vd.IsQueryOnly;
            CurrentStateIcon = vd.CurrentStateIcon;
            CurrentStateName = vd.CurrentStateName;
            CurrentStateId = vd.CurrentStateId;
            StereoTypeCustomColor = vd.StereoTypeCustomColor;
            // Collections are synced after the scalars, each from its matching view data list with
            // this model passed as the owner.
            _parts.CopyFromViewDataCollection(this, vd.Parts);
            _standardPorts.CopyFromViewDataCollection(this, vd.StandardPorts);
            _valueProperties.CopyFromViewDataCollection(this, vd.ValueProperties);
            _flowPorts.CopyFromViewDataCollection(this, vd.FlowPorts);
            _internalBlockDiagrams.CopyFromViewDataCollection(this, vd.InternalBlockDiagrams);
            _flowProperties.CopyFromViewDataCollection(this, vd.FlowProperties);
            _referenceProperties.CopyFromViewDataCollection(this, vd.ReferenceProperties);
            _ports.CopyFromViewDataCollection(this, vd.Ports);
            _blockOperations.CopyFromViewDataCollection(this, vd.BlockOperations);
            _customElements.CopyFromViewDataCollection(this, vd.CustomElements);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            
            // Only these four values return to the view data. Stereotype name, current state,
            // custom color and the child collections are not written here, so edits to them do not
            // reach the view data through this method.
            var vd = (BlockNodeBlockViewData)viewData;
            vd.IsEncapsulated = IsEncapsulated;
            vd.Name = Name;
            vd.StereoTypeId = StereoTypeId;
            vd.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Lazy iterator yielding at most three ids, in the order block, stereotype, current state,
        /// and skipping nulls. A block with no stereotype and no current state yields only its own
        /// id, or nothing when EntityId is also null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (CurrentStateId != null)
                yield return CurrentStateId;
        }
        #region Parts
        
        /// <summary>
        /// Mutable store for the parts; outside code sees it only through the read-only Parts
        /// wrapper.
        /// </summary>
        private readonly ViewModelCollection<BlockNodeBlockAggregationViewModel> _parts = new ViewModelCollection<BlockNodeBlockAggregationViewModel>();
        public ReadOnlyObservableCollection<BlockNodeBlockAggregationViewModel> Parts { [DebuggerStepThrough] get; private set; }
        /// <summary>
        /// Starts from the base list and appends the ten collections in a fixed order: parts,
        /// standard ports, value properties, flow ports, internal block diagrams, flow properties,
        /// reference properties, ports, operations, custom elements.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_parts.Cast<ViewModel>());
            children.AddRange(_standardPorts.Cast<ViewModel>());
            children.AddRange(_valueProperties.Cast<ViewModel>());
            children.AddRange(_flowPorts.Cast<ViewModel>());
            children.AddRange(_internalBlockDiagrams.Cast<ViewModel>());
            children.AddRange(_flowProperties.Cast<ViewModel>());
            children.AddRange(_referenceProperties.Cast<ViewModel>());
            children.AddRange(_ports.Cast<ViewModel>());
            children.AddRange(_blockOperations.Cast<ViewModel>());
            children.AddRange(_customElements.Cast<ViewModel>());
            return children;
        }
        
        /// <summary>
        /// Routes a child to the collection whose property name matches exactly. A matching name
        /// with the wrong child type throws InvalidCastException from the cast, and a name that
        /// matches none falls through to the base implementation.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Parts)) _parts.Add((BlockNodeBlockAggregationViewModel)childViewModel);
            else 
            if (propertyName == nameof(StandardPorts)) _standardPorts.Add((BlockNodeStandardPortViewModel)childViewModel);
            else 
            if (propertyName == nameof(ValueProperties)) _valueProperties.Add((BlockNodeValuePropertyViewModel)childViewModel);
            else 
            if (propertyName == nameof(FlowPorts)) _flowPorts.Add((BlockNodeFlowPortViewModel)childViewModel);
            else 
            if (propertyName == nameof(InternalBlockDiagrams)) _internalBlockDiagrams.Add((BlockNodeInternalBlockDiagramViewModel)childViewModel);
            else 
            if (propertyName == nameof(FlowProperties)) _flowProperties.Add((BlockNodeFlowPropertyViewModel)childViewModel);
            else 
            if (propertyName == nameof(ReferenceProperties)) _referenceProperties.Add((BlockNodeReferencePropertyViewModel)childViewModel);
            else 
            if (propertyName == nameof(Ports)) _ports.Add((BlockNodePortViewModel)childViewModel);
            else 
            if (propertyName == nameof(BlockOperations)) _blockOperations.Add((BlockNodeBlockOperationViewModel)childViewModel);
            else 
            if (propertyName == nameof(CustomElements)) _customElements.Add((BlockNodeCustomElementViewModel)childViewModel);
            else base.AddChild(childViewModel, propertyName);
            // Runs after every branch, including the base fallback, so each added child gets this
            // model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        #endregion
        #region StandardPorts
        
        private readonly ViewModelCollection<BlockNodeStandardPortViewModel> _standardPorts = new ViewModelCollection<BlockNodeStandardPortViewModel>();
        public ReadOnlyObservableCollection<BlockNodeStandardPortViewModel> StandardPorts { [DebuggerStepThrough] get; private set; }
        #endregion
        
        #region ValueProperties
        
        private readonly ViewModelCollection<BlockNodeValuePropertyViewModel> _valueProperties = new ViewModelCollection<BlockNodeValuePropertyViewModel>();
        public ReadOnlyObservableCollection<BlockNodeValuePropertyViewModel> ValueProperties { [DebuggerStepThrough] get; private set; }
        #endregion
        #region FlowPorts
        
        private readonly ViewModelCollection<BlockNodeFlowPortViewModel> _flowPorts = new ViewModelCollection<BlockNodeFlowPortViewModel>();
        public ReadOnlyObservableCollection<BlockNodeFlowPortViewModel> FlowPorts { [DebuggerStepThrough] get; private set; }
        #endregion
        #region InternalBlockDiagrams
        
        private readonly ViewModelCollection<BlockNodeInternalBlockDiagramViewModel> _internalBlockDiagrams = new ViewModelCollection<BlockNodeInternalBlockDiagramViewModel>();
        public ReadOnlyObservableCollection<BlockNodeInternalBlockDiagramViewModel> InternalBlockDiagrams { [DebuggerStepThrough] get; private set; }
        #endregion
        #region BlockReferences
        private ListCollectionView _BlockReferences;
        public ListCollectionView BlockReferences
        {
            [DebuggerStepThrough]
            get
            {
                return _BlockReferences;
            }
            private set
            {
                // Compared by reference, so assigning the same view instance again raises nothing.
                if (!ReferenceEquals(_BlockReferences, value))
                {
                    _BlockReferences = value;
                    FirePropertyChanged("References");
                }
            }
        }
        private void ValidateBlockReferences()
        {
            string result = null;
            SetValidationError(nameof(BlockReferences), result);
        }
        #endregion
        #region FlowProperties
        
        private readonly ViewModelCollection<BlockNodeFlowPropertyViewModel> _flowProperties = new ViewModelCollection<BlockNodeFlowPropertyViewModel>();
        public ReadOnlyObservableCollection<BlockNodeFlowPropertyViewModel> FlowProperties { [DebuggerStepThrough] get; private set; }
        #endregion
        #region ReferenceProperties
        
        private readonly ViewModelCollection<BlockNodeReferencePropertyViewModel> _referenceProperties = new ViewModelCollection<BlockNodeReferencePropertyViewModel>();
        public ReadOnlyObservableCollection<BlockNodeReferencePropertyViewModel> ReferenceProperties { [DebuggerStepThrough] get; private set; }
        #endregion
        #region Parts Validation
        private void ValidateParts()
        {
            string result = null;
            SetValidationError(nameof(Parts), result);
        }
        #endregion
        #region StandardPorts Validation
        private void ValidateStandardPorts()
        {
            string result = null;
            SetValidationError(nameof(StandardPorts), result);
        }
        #endregion
        #region ValueProperties Validation
        private void ValidateValueProperties()
        {
            string result = null;
            SetValidationError(nameof(ValueProperties), result);
        }
        #endregion
        #region FlowPorts Validation
        private void ValidateFlowPorts()
        {
            string result = null;
            SetValidationError(nameof(FlowPorts), result);
        }
        #endregion
        #region InternalBlockDiagrams Validation
        private void ValidateInternalBlockDiagrams()
        {
            string result = null;
            SetValidationError(nameof(InternalBlockDiagrams), result);
        }
        #endregion
        #region FlowProperties Validation
        private void ValidateFlowProperties()
        {
            string result = null;
            SetValidationError(nameof(FlowProperties), result);
        }
        #endregion
        #region ReferenceProperties Validation
        private void ValidateReferenceProperties()
        {
            string result = null;
            SetValidationError(nameof(ReferenceProperties), result);
        }
        #endregion
        #region CurrentStateIcon
        /// <summary>
        /// The setter compares arrays by reference: a new array with identical bytes still
        /// notifies, while changing bytes inside the current array does not.
        /// </summary>
        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon
        {
            [DebuggerStepThrough]
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged(nameof(CurrentStateIcon));
                }
            }
        }
        private void ValidateCurrentStateIcon()
        {
            string result = null;
            SetValidationError(nameof(CurrentStateIcon), result);
        }
        #endregion
        #region CurrentStateName
        private string _currentStateName;
        public string CurrentStateName
        {
            [DebuggerStepThrough]
            get
            {
                return _currentStateName;
            }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged(nameof(CurrentStateName));
                }
            }
        }
        private void ValidateCurrentStateName()
        {
            string result = null;
            SetValidationError(nameof(CurrentStateName), result);
        }
        #endregion
        #region CurrentStateId
        private EntityId _currentStateId;
        public EntityId CurrentStateId
        {
            [DebuggerStepThrough]
            get
            {
                return _currentStateId;
            }
            // Like StereoTypeId, the field is always stored and notification happens only on
            // null-to-value or a version-ignoring difference; this setter does not call Validate.
            internal set
            {
                var oldValue = _currentStateId;
                _currentStateId = value;
                if ((oldValue == null && _currentStateId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
            }
        }
        private void ValidateCurrentStateId()
        {
            string result = null;
            SetValidationError(nameof(CurrentStateId), result);
        }
        #endregion
        #region Ports
        
        private readonly ViewModelCollection<BlockNodePortViewModel> _ports = new ViewModelCollection<BlockNodePortViewModel>();
        public ReadOnlyObservableCollection<BlockNodePortViewModel> Ports { [DebuggerStepThrough] get; private set; }
        #endregion
        #region Ports Validation
        private void ValidatePorts()
        {
            string result = null;
            SetValidationError(nameof(Ports), result);
        }
        #endregion
        #region BlockOperations
        
        private readonly ViewModelCollection<BlockNodeBlockOperationViewModel> _blockOperations = new ViewModelCollection<BlockNodeBlockOperationViewModel>();
        public ReadOnlyObservableCollection<BlockNodeBlockOperationViewModel> BlockOperations { [DebuggerStepThrough] get; private set; }
        #endregion
        #region BlockOperations Validation
        private void ValidateBlockOperations()
        {
            string result = null;
            SetValidationError(nameof(BlockOperations), result);
        }
        #endregion
        #region CustomElements
        
        private readonly ViewModelCollection<BlockNodeCustomElementViewModel> _customElements = new ViewModelCollection<BlockNodeCustomElementViewModel>();
        public ReadOnlyObservableCollection<BlockNodeCustomElementViewModel> CustomElements { [DebuggerStepThrough] get; private set; }
        #endregion
        #region CustomElements Validation
        private void ValidateCustomElements()
        {
            string result = null;
            SetValidationError(nameof(CustomElements), result);
        }
        #endregion
        #region StereoTypeCustomColor
        /// <summary>
        /// Nullable comparison treats null and any value as different, so going from null to 0
        /// validates and notifies.
        /// </summary>
        private long? _stereoTypeCustomColor;
        public long? StereoTypeCustomColor
        {
            [DebuggerStepThrough]
            get
            {
                return _stereoTypeCustomColor;
            }
            set
            {
                if (_stereoTypeCustomColor != value)
                {
                    var oldValue = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                }
            }
        }
        private void ValidateStereoTypeCustomColor()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeCustomColor), result);
        }
        #endregion
    }
}
