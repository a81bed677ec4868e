using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Handlers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// The data type named here is the same one CopyFromViewData and CopyToViewData cast their
    /// ViewData argument to. Passing a ViewData of another type makes those casts throw
    /// InvalidCastException before any field is touched.
    /// </summary>
    [ViewModelAttribute(typeof(BlockDiagramWindowData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class BlockDiagramWindowModel : DiagramViewModel
    {
        /// <summary>
        /// The two flags are combined with bitwise OR, so the returned value reports AddToScope and
        /// RemoveFromScope together and no other kind; adding a kind means OR-ing another member in
        /// here.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.AddToScope | CommandExtensionKind.RemoveFromScope; }
        }

        /// <summary>
        /// Most scalar backing fields are written only by their property setters, so validation and
        /// change notification run on every write. _localRevisionDateTime is the exception: it is
        /// derived inside RevisionDateTime's setter and has no setter of its own.
        /// </summary>
        private string _name;
        private string _stereoTypeName;
        /// <summary>
        /// Compared with EqualsIgnoreVersion in the StereoTypeId setter rather than with ==, so its
        /// change event depends on that comparison and not on reference identity.
        /// </summary>
        private EntityId _stereoTypeId;
        private readonly ViewModelCollection<BlockNodeViewModel> _blockNodes = new ViewModelCollection<BlockNodeViewModel>();
        /// <summary>
        /// Created once per instance; every read of RoutingStrategy returns this same object, so
        /// routing state kept inside it, if any, is shared across reads for the lifetime of the
        /// diagram model.
        /// </summary>
        private readonly IRoutingStrategy _routingStrategy = new OrthogonalRoutingStrategy();
        /// <summary>
        /// Both handler fields are assigned in the constructor, where each receives this instance
        /// through Init. They are then handed out unchanged by ResizeMoveNodeUpdateHandler and
        /// DragDropInsertHandler.
        /// </summary>
        private BlockDiagramResizeMoveNodeUpdateHandler _blockDiagramResizeMoveNodeUpdateHandler;
        private BlockDiagramDragDropInsertHandler _blockDiagramDragDropInsertHandler;
        private readonly ViewModelCollection<BlockAggregationLinkViewModel> _blockAggregationLinks = new ViewModelCollection<BlockAggregationLinkViewModel>();
        private readonly ViewModelCollection<BlockInterfaceNodeViewModel> _blockInterfaceNodes = new ViewModelCollection<BlockInterfaceNodeViewModel>();
        private readonly ViewModelCollection<StandardPortRealizesLinkViewModel> _standardPortRealizesLinks = new ViewModelCollection<StandardPortRealizesLinkViewModel>();
        private readonly ViewModelCollection<StandardPortUsesLinkViewModel> _standardPortUsesLinks = new ViewModelCollection<StandardPortUsesLinkViewModel>();
        private readonly ViewModelCollection<UnitNodeViewModel> _unitNodes = new ViewModelCollection<UnitNodeViewModel>();
        private readonly ViewModelCollection<QuantityKindNodeViewModel> _quantityKindNodes = new ViewModelCollection<QuantityKindNodeViewModel>();
        private readonly ViewModelCollection<BlockValueTypeNodeViewModel> _valueTypeNodes = new ViewModelCollection<BlockValueTypeNodeViewModel>();
        private readonly ViewModelCollection<FlowSpecificationNodeViewModel> _flowSpecificationNodes = new ViewModelCollection<FlowSpecificationNodeViewModel>();
        private readonly ViewModelCollection<GeneralisationRelationshipLinkViewModel> _generalisationRelationshipLinks = new ViewModelCollection<GeneralisationRelationshipLinkViewModel>();
        private readonly ViewModelCollection<SignalNodeViewModel> _signalNodes = new ViewModelCollection<SignalNodeViewModel>();
        /// <summary>
        /// The two "additional" collections are typed as plain ViewModel, so they accept children
        /// of any concrete view-model type. AddChild stores them without a cast, and
        /// CopyFromViewData fills them using the base ViewData type.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();
        private ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<BlockAssociationLinkViewModel> _blockAssociationLinks = new ViewModelCollection<BlockAssociationLinkViewModel>();
        private string _diagramDescription;
        private readonly ViewModelCollection<ItemFlowLinkViewModel> _itemFlowRelationshipLinks = new ViewModelCollection<ItemFlowLinkViewModel>();
        private readonly ViewModelCollection<BlockDiagramRegionViewModel> _blockDiagramRegions = new ViewModelCollection<BlockDiagramRegionViewModel>();
        /// <summary>
        /// Holds the revision time as assigned; the setter treats it as UTC when deriving
        /// _localRevisionDateTime.
        /// </summary>
        private DateTime _revisionDateTime;
        private string _packageName;
        private EntityId _packageId;
        private string _diagramContextName;
        private EntityId _diagramContextId;
        /// <summary>
        /// A double compared with != in its setter, so exact equality decides whether Validate and
        /// the change event run.
        /// </summary>
        private double _diagramContextLabelPosition;
        private readonly ViewModelCollection<RequirementBlockDiagramNodeViewModel> _childReqBlockDiagramNodes = new ViewModelCollection<RequirementBlockDiagramNodeViewModel>();
        private readonly ViewModelCollection<RequirementInternalBlockDiagramNodeViewModel> _childReqInternalBlockDiagramNodes = new ViewModelCollection<RequirementInternalBlockDiagramNodeViewModel>();
        /// <summary>
        /// Stays at default(DateTime) until RevisionDateTime is first set to a value different from
        /// its current one.
        /// </summary>
        private DateTime _localRevisionDateTime;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// The steps here must keep their order. Read-only wrappers come first, then the handlers,
        /// then Elements registration that reads the wrappers, then child observation.
        /// </summary>
        public BlockDiagramWindowModel()
        {
            // Each wrapper is a live view over its private collection, so later Add/Remove calls
            // on the field show through the public property. The wrappers must exist before
            // InitializeDiagramElements, which passes these properties to Elements.AddList; built
            // after that call, it would receive null.
            BlockNodes = new ReadOnlyObservableCollection<BlockNodeViewModel>(_blockNodes);
            BlockAggregationLinks = new ReadOnlyObservableCollection<BlockAggregationLinkViewModel>(_blockAggregationLinks);
            BlockInterfaceNodes = new ReadOnlyObservableCollection<BlockInterfaceNodeViewModel>(_blockInterfaceNodes);
            StandardPortRealizesLinks = new ReadOnlyObservableCollection<StandardPortRealizesLinkViewModel>(_standardPortRealizesLinks);
            StandardPortUsesLinks = new ReadOnlyObservableCollection<StandardPortUsesLinkViewModel>(_standardPortUsesLinks);
            UnitNodes = new ReadOnlyObservableCollection<UnitNodeViewModel>(_unitNodes);
            QuantityKindNodes = new ReadOnlyObservableCollection<QuantityKindNodeViewModel>(_quantityKindNodes);
            ValueTypeNodes = new ReadOnlyObservableCollection<BlockValueTypeNodeViewModel>(_valueTypeNodes);
            FlowSpecificationNodes = new ReadOnlyObservableCollection<FlowSpecificationNodeViewModel>(_flowSpecificationNodes);
            SignalNodes = new ReadOnlyObservableCollection<SignalNodeViewModel>(_signalNodes);
            GeneralisationRelationshipLinks = new ReadOnlyObservableCollection<GeneralisationRelationshipLinkViewModel>(_generalisationRelationshipLinks);
            BlockAssociationLinks = new ReadOnlyObservableCollection<BlockAssociationLinkViewModel>(_blockAssociationLinks);
            ItemFlowRelationshipLinks = new ReadOnlyObservableCollection<ItemFlowLinkViewModel>(_itemFlowRelationshipLinks);
            BlockDiagramRegions = new ReadOnlyObservableCollection<BlockDiagramRegionViewModel>(_blockDiagramRegions);
            ChildReqBlockDiagramNodes = new ReadOnlyObservableCollection<RequirementBlockDiagramNodeViewModel>(_childReqBlockDiagramNodes);
            ChildReqInternalBlockDiagramNodes = new ReadOnlyObservableCollection<RequirementInternalBlockDiagramNodeViewModel>(_childReqInternalBlockDiagramNodes);
            AdditionalNodes = new ReadOnlyObservableCollection<ViewModel>(_additionalNodes);
            AdditionalEdges = new ReadOnlyObservableCollection<ViewModel>(_additionalEdges);

            // The resize/move handler is given this model before any elements are registered, so
            // its Init sees empty collections.
            _blockDiagramResizeMoveNodeUpdateHandler = new BlockDiagramResizeMoveNodeUpdateHandler();
            _blockDiagramResizeMoveNodeUpdateHandler.Init(this);

            // Same pattern for the drag-drop insert handler; its instance is what
            // DragDropInsertHandler returns.
            _blockDiagramDragDropInsertHandler = new BlockDiagramDragDropInsertHandler();
            _blockDiagramDragDropInsertHandler.Init(this);

            // Runs after every wrapper property is assigned, since it reads all eighteen of them.
            InitializeDiagramElements();

            // Each private collection is passed to ObserveChildren with its element type. A new
            // collection must be added here and also in the wrapper list,
            // InitializeDiagramElements, GetChildren, AddChild, the copy methods and Validate, or
            // it is silently left out of that step.
            ObserveChildren<BlockNodeViewModel>(_blockNodes);
            ObserveChildren<BlockAggregationLinkViewModel>(_blockAggregationLinks);
            ObserveChildren<BlockInterfaceNodeViewModel>(_blockInterfaceNodes);
            ObserveChildren<StandardPortRealizesLinkViewModel>(_standardPortRealizesLinks);
            ObserveChildren<StandardPortUsesLinkViewModel>(_standardPortUsesLinks);
            ObserveChildren<UnitNodeViewModel>(_unitNodes);
            ObserveChildren<QuantityKindNodeViewModel>(_quantityKindNodes);
            ObserveChildren<BlockValueTypeNodeViewModel>(_valueTypeNodes);
            ObserveChildren<FlowSpecificationNodeViewModel>(_flowSpecificationNodes);
            ObserveChildren<SignalNodeViewModel>(_signalNodes);
            ObserveChildren<GeneralisationRelationshipLinkViewModel>(_generalisationRelationshipLinks);
            ObserveChildren<BlockAssociationLinkViewModel>(_blockAssociationLinks);
            ObserveChildren<ItemFlowLinkViewModel>(_itemFlowRelationshipLinks);
            ObserveChildren<BlockDiagramRegionViewModel>(_blockDiagramRegions);
            ObserveChildren<RequirementBlockDiagramNodeViewModel>(_childReqBlockDiagramNodes);
            ObserveChildren<RequirementInternalBlockDiagramNodeViewModel>(_childReqInternalBlockDiagramNodes);
            ObserveChildren<ViewModel>(_additionalNodes);
            ObserveChildren<ViewModel>(_additionalEdges);
        }

        /// <summary>
        /// Name follows the common setter pattern used by most scalar properties in this class:
        /// compare, store, validate, then notify.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // String != compares values ordinally, so assigning an equal string skips Validate
                // and the event. A change from null to "" still counts as a change.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validate runs before FirePropertyChanged, so a listener reacting to "Name"
                    // already sees validation state set for the new value.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// The setter is protected, so only this class or a subclass can assign it; here
        /// CopyFromViewData is the only writer. Unlike the other string setters, it raises its
        /// event without calling Validate.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            protected set
            {

                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// The setter stores the value and calls Validate on every assignment, even an identical
        /// one. Only the change event is conditional.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // && binds tighter than ||. The event fires when the id goes from null to
                // non-null, or when the old id is non-null and EqualsIgnoreVersion with the new
                // one returns false. Example: null to null raises nothing, and two ids that
                // EqualsIgnoreVersion reports equal replace the stored value without any event.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                    FirePropertyChanged("StereoTypeId");
            }
        }

        /// <summary>
        /// Assigned once in the constructor to the wrapper over _blockNodes; the private setter
        /// keeps callers from swapping the view.
        /// </summary>
        public ReadOnlyObservableCollection<BlockNodeViewModel> BlockNodes { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public BlockNodeViewModel CreateItemInBlockNodes(bool localInitialization)
        {
            // Two creation paths share the result. With localInitialization true, the node is
            // constructed here and InitNew receives this diagram's EntityId and this model.
            // Otherwise ViewModelService.InitViewModel builds it with this model, 0 and null as
            // arguments. Either way it is appended and returned.
            BlockNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new BlockNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<BlockNodeViewModel>(this, 0, null);
            }
            // The two-argument Add passes this model as owner. AddChild instead uses the
            // one-argument Add and then calls SetParentViewModel itself.
            _blockNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromBlockNodes(BlockNodeViewModel item)
        {
            // Only takes the node out of the private collection, which updates the BlockNodes
            // view; nothing else in this class is told.
            _blockNodes.Remove(item);
        }

        /// <summary>
        /// Calls every Validate* method in the class in a fixed order. It is invoked from ten
        /// scalar setters (all but StereoTypeName), so a CopyFromViewData that changes every scalar
        /// runs up to ten full passes. StereoTypeId, PackageId and DiagramContextId validate even
        /// when their value is unchanged.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateBlockNodes();
            ValidateBlockAggregationLinks();
            ValidateBlockInterfaceNodes();
            ValidateStandardPortRealizesLinks();
            ValidateStandardPortUsesLinks();
            ValidateUnitNodes();
            ValidateQuantityKindNodes();
            ValidateValueTypeNodes();
            ValidateFlowSpecificationNodes();
            ValidateSignalNodes();
            ValidateGeneralisationRelationshipLinks();
            ValidateAdditionalEdges();
            ValidateAdditionalNodes();
            ValidateDiagramDescription();
            ValidateBlockAssociationLinks();
            ValidateRevisionDateTime();
            ValidateItemFlowRelationshipLinks();
            ValidateBlockDiagramRegions();
            ValidatePackageName();
            ValidatePackageId();
            ValidateDiagramContextName();
            ValidateDiagramContextId();
            ValidateDiagramContextLabelPosition();
            ValidateChildReqBlockDiagramNodes();
            ValidateChildReqInternalBlockDiagramNodes();
            ValidateStereoTypeHierarchy();

        }
        private void ValidateName()
        {
            // result is never reassigned, so SetValidationError receives null under the key
            // "Name". The same shape repeats in each Validate* method below.
            string result = null;

            SetValidationError("Name", result);
        }

        private void ValidateStereoTypeName()
        {
            // Keyed by the property name string; a rule added here would run on each of the
            // validating setters, not only when StereoTypeName changes.
            string result = null;

            SetValidationError("StereoTypeName", result);
        }

        private void ValidateStereoTypeId()
        {
            // Runs on every StereoTypeId assignment because that setter validates before its
            // equality check.
            string result = null;

            SetValidationError("StereoTypeId", result);
        }

        /// <summary>
        /// Starts from the base class's child list and appends the eighteen collections in a fixed
        /// order matching InitializeDiagramElements. A collection left out here is not reported as
        /// a child.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // The base list comes first, so children the base class owns precede every collection
            // of this class in the result.
            List<ViewModel> childList = base.GetChildren();
            childList.AddRange(_blockNodes);
            childList.AddRange(_blockAggregationLinks);
            childList.AddRange(_blockInterfaceNodes);
            childList.AddRange(_standardPortRealizesLinks);
            childList.AddRange(_standardPortUsesLinks);
            childList.AddRange(_unitNodes);
            childList.AddRange(_quantityKindNodes);
            childList.AddRange(_valueTypeNodes);
            childList.AddRange(_flowSpecificationNodes);
            childList.AddRange(_signalNodes);
            childList.AddRange(_generalisationRelationshipLinks);
            childList.AddRange(_blockAssociationLinks);
            childList.AddRange(_itemFlowRelationshipLinks);
            childList.AddRange(_blockDiagramRegions);
            childList.AddRange(_childReqBlockDiagramNodes);
            childList.AddRange(_childReqInternalBlockDiagramNodes);
            childList.AddRange(_additionalNodes);
            childList.AddRange(_additionalEdges);
            return childList;
        }

        #region ViewDataCopying

        /// <summary>
        /// Routes a child to a collection by the property name string. Each name must equal the
        /// matching public property name exactly, since == on strings is case-sensitive and
        /// ordinal.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {

            // The casts in these branches throw InvalidCastException when the child's type does
            // not match the collection named by propertyName.
            if (propertyName == "BlockNodes")
            {
                _blockNodes.Add((BlockNodeViewModel)childViewModel);
            }
            else if (propertyName == "BlockAggregationLinks")
            {
                _blockAggregationLinks.Add((BlockAggregationLinkViewModel)childViewModel);
            }
            else if (propertyName == "BlockInterfaceNodes")
            {
                _blockInterfaceNodes.Add((BlockInterfaceNodeViewModel)childViewModel);
            }
            else if (propertyName == "StandardPortRealizesLinks")
            {
                _standardPortRealizesLinks.Add((StandardPortRealizesLinkViewModel)childViewModel);
            }
            else if (propertyName == "StandardPortUsesLinks")
            {
                _standardPortUsesLinks.Add((StandardPortUsesLinkViewModel)childViewModel);
            }
            else if (propertyName == "UnitNodes")
            {
                _unitNodes.Add((UnitNodeViewModel)childViewModel);
            }
            else if (propertyName == "QuantityKindNodes")
            {
                _quantityKindNodes.Add((QuantityKindNodeViewModel)childViewModel);
            }
            else if (propertyName == "ValueTypeNodes")
            {
                _valueTypeNodes.Add((BlockValueTypeNodeViewModel)childViewModel);
            }
            else if (propertyName == "FlowSpecificationNodes")
            {
                _flowSpecificationNodes.Add((FlowSpecificationNodeViewModel)childViewModel);
            }
            else if (propertyName == "SignalNodes")
            {
                _signalNodes.Add((SignalNodeViewModel)childViewModel);
            }
            else if (propertyName == "GeneralisationRelationshipLinks")
            {
                _generalisationRelationshipLinks.Add((GeneralisationRelationshipLinkViewModel)childViewModel);
            }
            else if (propertyName == "BlockAssociationLinks")
            {
                _blockAssociationLinks.Add((BlockAssociationLinkViewModel)childViewModel);
            }
            else if (propertyName == "ItemFlowRelationshipLinks")
            {
                _itemFlowRelationshipLinks.Add((ItemFlowLinkViewModel)childViewModel);
            }
            else if (propertyName == "BlockDiagramRegions")
            {
                _blockDiagramRegions.Add((BlockDiagramRegionViewModel)childViewModel);
            }
            else if (propertyName == "ChildReqBlockDiagramNodes")
            {
                _childReqBlockDiagramNodes.Add((RequirementBlockDiagramNodeViewModel)childViewModel);
            }
            else if (propertyName == "ChildReqInternalBlockDiagramNodes")
            {
                _childReqInternalBlockDiagramNodes.Add((RequirementInternalBlockDiagramNodeViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalNodes")
            {
                // No cast is needed here because both additional collections hold plain ViewModel.
                _additionalNodes.Add(childViewModel);
            }
            else if (propertyName == "AdditionalEdges")
            {
                _additionalEdges.Add(childViewModel);
            }
            else
            {
                // Names matching no collection of this class go to the base class unchanged.
                base.AddChild(childViewModel, propertyName);
            }

            // Reached after every branch, including the base call, so every added child has this
            // model set as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast fixes the expected data type; see the attribute on the class.
            BlockDiagramWindowData windowData = (BlockDiagramWindowData)viewData;

            // Scalars are assigned through their setters, not the fields, so each one validates
            // and raises its event as it arrives. Example: a load that changes Name and
            // PackageName runs Validate twice for those two alone.
            Name = windowData.Name;
            // The protected StereoTypeName setter is reachable here because this is a member of
            // the same class.
            StereoTypeName = windowData.StereoTypeName;
            // Runs Validate even when the incoming id equals the current one, because this setter
            // does not compare before validating.
            StereoTypeId = windowData.StereoTypeId;
            DiagramDescription = windowData.DiagramDescription;
            PackageName = windowData.PackageName;
            PackageId = windowData.PackageId;
            DiagramContextName = windowData.DiagramContextName;
            DiagramContextId = windowData.DiagramContextId;
            // A NaN here is treated as a change on every load, because NaN != NaN is true in C#.
            DiagramContextLabelPosition = windowData.DiagramContextLabelPosition;
            StereoTypeHierarchy = windowData.StereoTypeHierarchy;
            // Also refreshes LocalRevisionDateTime through the setter. A DateTime of Kind Local in
            // the data makes TimeZoneInfo.ConvertTime throw ArgumentException here, because the
            // source zone given is UTC.
            RevisionDateTime = windowData.RevisionDateTime;
            // Collections are copied only after all scalars. Each call receives this model and the
            // data's matching collection, typed by its ViewData subclass.
            _blockNodes.CopyFromViewDataCollection<BlockNodeViewData>(this, windowData.BlockNodes);
            _blockAggregationLinks.CopyFromViewDataCollection<BlockAggregationLinkViewData>(this, windowData.BlockAggregationLinks);
            _blockInterfaceNodes.CopyFromViewDataCollection<BlockInterfaceNodeViewData>(this, windowData.BlockInterfaceNodes);
            _standardPortRealizesLinks.CopyFromViewDataCollection<StandardPortRealizesLinkViewData>(this, windowData.StandardPortRealizesLinks);
            _standardPortUsesLinks.CopyFromViewDataCollection<StandardPortUsesLinkViewData>(this, windowData.StandardPortUsesLinks);
            _unitNodes.CopyFromViewDataCollection<UnitNodeViewData>(this, windowData.UnitNodes);
            _quantityKindNodes.CopyFromViewDataCollection<QuantityKindNodeViewData>(this, windowData.QuantityKindNodes);
            _valueTypeNodes.CopyFromViewDataCollection<BlockValueTypeNodeViewData>(this, windowData.ValueTypeNodes);
            _flowSpecificationNodes.CopyFromViewDataCollection<FlowSpecificationNodeViewData>(this, windowData.FlowSpecificationNodes);
            _signalNodes.CopyFromViewDataCollection<SignalNodeViewData>(this, windowData.SignalNodes);
            _generalisationRelationshipLinks.CopyFromViewDataCollection<GeneralisationRelationshipLinkViewData>(this, windowData.GeneralisationRelationshipLinks);
            _blockAssociationLinks.CopyFromViewDataCollection<BlockAssociationLinkViewData>(this, windowData.BlockAssociationLinks);
            _itemFlowRelationshipLinks.CopyFromViewDataCollection<ItemFlowLinkViewData>(this, windowData.ItemFlowRelationshipLinks);
            _blockDiagramRegions.CopyFromViewDataCollection<BlockDiagramRegionViewData>(this, windowData.BlockDiagramRegions);
            _childReqBlockDiagramNodes.CopyFromViewDataCollection<RequirementBlockDiagramNodeViewData>(this, windowData.ChildReqBlockDiagramNodes);
            _childReqInternalBlockDiagramNodes.CopyFromViewDataCollection<RequirementInternalBlockDiagramNodeViewData>(this, windowData.ChildReqInternalBlockDiagramNodes);
            // The additional collections use the base ViewData type, matching their plain
            // ViewModel element type.
            _additionalNodes.CopyFromViewDataCollection<ViewData>(this, windowData.AdditionalNodes);
            _additionalEdges.CopyFromViewDataCollection<ViewData>(this, windowData.AdditionalEdges);
            // Runs last so it sees every collection already filled from the data.
            SetElementsVisibility();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Same cast as in CopyFromViewData; a mismatched ViewData throws before anything is
            // written.
            BlockDiagramWindowData windowData = (BlockDiagramWindowData)viewData;
            // The set written back is narrower than the set read in. StereoTypeName,
            // StereoTypeHierarchy, RevisionDateTime, AdditionalNodes and AdditionalEdges are read
            // by CopyFromViewData but not assigned here.
            windowData.Name = Name;
            windowData.StereoTypeId = StereoTypeId;
            windowData.DiagramDescription = DiagramDescription;
            windowData.PackageName = PackageName;
            windowData.PackageId = PackageId;
            windowData.DiagramContextName = DiagramContextName;
            windowData.DiagramContextId = DiagramContextId;
            windowData.DiagramContextLabelPosition = DiagramContextLabelPosition;
            // Each assignment replaces the data's collection with one produced from the current
            // view models, typed by the matching ViewData subclass.
            windowData.BlockNodes = _blockNodes.GetViewDataCollection<BlockNodeViewData>();
            windowData.BlockAggregationLinks = _blockAggregationLinks.GetViewDataCollection<BlockAggregationLinkViewData>();
            windowData.BlockInterfaceNodes = _blockInterfaceNodes.GetViewDataCollection<BlockInterfaceNodeViewData>();
            windowData.StandardPortRealizesLinks = _standardPortRealizesLinks.GetViewDataCollection<StandardPortRealizesLinkViewData>();
            windowData.StandardPortUsesLinks = _standardPortUsesLinks.GetViewDataCollection<StandardPortUsesLinkViewData>();
            windowData.UnitNodes = _unitNodes.GetViewDataCollection<UnitNodeViewData>();
            windowData.QuantityKindNodes = _quantityKindNodes.GetViewDataCollection<QuantityKindNodeViewData>();
            windowData.ValueTypeNodes = _valueTypeNodes.GetViewDataCollection<BlockValueTypeNodeViewData>();
            windowData.FlowSpecificationNodes = _flowSpecificationNodes.GetViewDataCollection<FlowSpecificationNodeViewData>();
            windowData.SignalNodes = _signalNodes.GetViewDataCollection<SignalNodeViewData>();
            windowData.GeneralisationRelationshipLinks = _generalisationRelationshipLinks.GetViewDataCollection<GeneralisationRelationshipLinkViewData>();
            windowData.BlockAssociationLinks = _blockAssociationLinks.GetViewDataCollection<BlockAssociationLinkViewData>();
            windowData.ItemFlowRelationshipLinks = _itemFlowRelationshipLinks.GetViewDataCollection<ItemFlowLinkViewData>();
            windowData.BlockDiagramRegions = _blockDiagramRegions.GetViewDataCollection<BlockDiagramRegionViewData>();
            windowData.ChildReqBlockDiagramNodes = _childReqBlockDiagramNodes.GetViewDataCollection<RequirementBlockDiagramNodeViewData>();
            windowData.ChildReqInternalBlockDiagramNodes = _childReqInternalBlockDiagramNodes.GetViewDataCollection<RequirementInternalBlockDiagramNodeViewData>();
        }

        /// <summary>
        /// An iterator, so nothing runs until the result is enumerated, and the ids reflect the
        /// properties at that moment. It yields up to four ids in a fixed order: the diagram's own,
        /// stereotype, package and diagram context. Nulls are skipped, so a new diagram with only
        /// EntityId set yields one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (PackageId != null)
            {
                yield return PackageId;
            }

            if (DiagramContextId != null)
            {
                yield return DiagramContextId;
            }
        }
        #endregion //ViewDataCopying

        /// <summary>
        /// Registers the read-only views, not the private fields, in the same order as GetChildren.
        /// This runs only from the constructor, once the wrappers exist.
        /// </summary>
        private void InitializeDiagramElements()
        {
            Elements.AddList(BlockNodes);
            Elements.AddList(BlockAggregationLinks);
            Elements.AddList(BlockInterfaceNodes);
            Elements.AddList(StandardPortRealizesLinks);
            Elements.AddList(StandardPortUsesLinks);
            Elements.AddList(UnitNodes);
            Elements.AddList(QuantityKindNodes);
            Elements.AddList(ValueTypeNodes);
            Elements.AddList(FlowSpecificationNodes);
            Elements.AddList(SignalNodes);
            Elements.AddList(GeneralisationRelationshipLinks);
            Elements.AddList(BlockAssociationLinks);
            Elements.AddList(ItemFlowRelationshipLinks);
            Elements.AddList(BlockDiagramRegions);
            Elements.AddList(ChildReqBlockDiagramNodes);
            Elements.AddList(ChildReqInternalBlockDiagramNodes);
            Elements.AddList(AdditionalNodes);
            Elements.AddList(AdditionalEdges);
        }

        /// <summary>
        /// Always returns the orthogonal strategy created with the field, never null.
        /// </summary>
        public override IRoutingStrategy RoutingStrategy
        {
            get { return _routingStrategy; }
        }

        /// <summary>
        /// Set once in the constructor; it mirrors _blockAggregationLinks.
        /// </summary>
        public ReadOnlyObservableCollection<BlockAggregationLinkViewModel> BlockAggregationLinks { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public BlockAggregationLinkViewModel CreateItemInBlockAggregationLinks(bool localInitialization)
        {
            // Same two-path creation as for block nodes: local construction plus InitNew with this
            // diagram's EntityId, or ViewModelService.InitViewModel(this, 0, null).
            BlockAggregationLinkViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new BlockAggregationLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<BlockAggregationLinkViewModel>(this, 0, null);
            }
            _blockAggregationLinks.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromBlockAggregationLinks(BlockAggregationLinkViewModel item)
        {
            // Removes from the private collection only; the public view updates because it wraps
            // that collection.
            _blockAggregationLinks.Remove(item);
        }

        public ReadOnlyObservableCollection<BlockInterfaceNodeViewModel> BlockInterfaceNodes { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public BlockInterfaceNodeViewModel CreateItemInBlockInterfaceNodes(bool localInitialization)
        {
            // Interface nodes follow the same creation pattern; the new node is appended at the
            // end of BlockInterfaceNodes.
            BlockInterfaceNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new BlockInterfaceNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<BlockInterfaceNodeViewModel>(this, 0, null);
            }
            _blockInterfaceNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromBlockInterfaceNodes(BlockInterfaceNodeViewModel item)
        {
            _blockInterfaceNodes.Remove(item);
        }

        public ReadOnlyObservableCollection<StandardPortRealizesLinkViewModel> StandardPortRealizesLinks { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public StandardPortRealizesLinkViewModel CreateItemInStandardPortRealizesLinks(bool localInitialization)
        {
            // Realizes links are created the same way; their removal method appears further down
            // beside the uses-link one.
            StandardPortRealizesLinkViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new StandardPortRealizesLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<StandardPortRealizesLinkViewModel>(this, 0, null);
            }
            _standardPortRealizesLinks.Add(this, viewModel);
            return viewModel;
        }

        public ReadOnlyObservableCollection<StandardPortUsesLinkViewModel> StandardPortUsesLinks { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public StandardPortUsesLinkViewModel CreateItemInStandardPortUsesLinks(bool localInitialization)
        {
            // Uses links mirror the realizes-link creation; each kind of standard-port link lives
            // in its own collection.
            StandardPortUsesLinkViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new StandardPortUsesLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<StandardPortUsesLinkViewModel>(this, 0, null);
            }
            _standardPortUsesLinks.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromStandardPortRealizesLinks(StandardPortRealizesLinkViewModel item)
        {
            // Only detaches the link from its collection; this class does not clear its parent
            // reference.
            _standardPortRealizesLinks.Remove(item);
        }

        public void RemoveItemFromStandardPortUsesLinks(StandardPortUsesLinkViewModel item)
        {
            _standardPortUsesLinks.Remove(item);
        }


        public ReadOnlyObservableCollection<UnitNodeViewModel> UnitNodes { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public UnitNodeViewModel CreateItemInUnitNodes(bool localInitialization)
        {
            // Unit nodes are created and appended the same way as the other node kinds.
            UnitNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new UnitNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<UnitNodeViewModel>(this, 0, null);
            }
            _unitNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromUnitNodes(UnitNodeViewModel item)
        {
            _unitNodes.Remove(item);
        }

        public ReadOnlyObservableCollection<QuantityKindNodeViewModel> QuantityKindNodes { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public QuantityKindNodeViewModel CreateItemInQuantityKindNodes(bool localInitialization)
        {
            // Quantity-kind nodes follow the same two-path creation.
            QuantityKindNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new QuantityKindNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<QuantityKindNodeViewModel>(this, 0, null);
            }
            _quantityKindNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromQuantityKindNodes(QuantityKindNodeViewModel item)
        {
            _quantityKindNodes.Remove(item);
        }

        public ReadOnlyObservableCollection<BlockValueTypeNodeViewModel> ValueTypeNodes { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public BlockValueTypeNodeViewModel CreateItemInValueTypeNodes(bool localInitialization)
        {
            // The collection is named ValueTypeNodes, but it holds BlockValueTypeNodeViewModel;
            // AddChild and the copy methods use the same ValueTypeNodes key.
            BlockValueTypeNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new BlockValueTypeNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<BlockValueTypeNodeViewModel>(this, 0, null);
            }
            _valueTypeNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromValueTypeNodes(BlockValueTypeNodeViewModel item)
        {
            _valueTypeNodes.Remove(item);
        }

        public ReadOnlyObservableCollection<FlowSpecificationNodeViewModel> FlowSpecificationNodes { get; private set; }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public FlowSpecificationNodeViewModel CreateItemInFlowSpecificationNodes(bool localInitialization)
        {
            // Flow-specification nodes follow the same creation pattern and are owned by this
            // diagram's EntityId when created locally.
            FlowSpecificationNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new FlowSpecificationNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<FlowSpecificationNodeViewModel>(this, 0, null);
            }
            _flowSpecificationNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromFlowSpecificationNodes(FlowSpecificationNodeViewModel item)
        {
            _flowSpecificationNodes.Remove(item);
        }

        /// <summary>
        /// Declared before SignalNodes, but GetChildren, Elements registration and ObserveChildren
        /// all list signals first.
        /// </summary>
        public ReadOnlyObservableCollection<GeneralisationRelationshipLinkViewModel> GeneralisationRelationshipLinks { get; private set; }

        public ReadOnlyObservableCollection<SignalNodeViewModel> SignalNodes { get; private set; }


        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public GeneralisationRelationshipLinkViewModel CreateItemInGeneralisationRelationshipLinks(bool localInitialization)
        {
            // Generalisation links are created like every other child kind: locally through
            // InitNew, or through ViewModelService.
            GeneralisationRelationshipLinkViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new GeneralisationRelationshipLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<GeneralisationRelationshipLinkViewModel>(this, 0, null);
            }
            _generalisationRelationshipLinks.Add(this, viewModel);
            return viewModel;
        }

        /// <param name="localInitialization">If true, skip further initialization</param>
        /// <returns>The created view model</returns>
        public SignalNodeViewModel CreateItemInSignalNodes(bool localInitialization)
        {
            // Signal nodes: same creation paths; the result is appended to _signalNodes and is
            // visible at once through SignalNodes.
            SignalNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new SignalNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<SignalNodeViewModel>(this, 0, null);
            }
            _signalNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromSignalNodes(SignalNodeViewModel item)
        {
            _signalNodes.Remove(item);
        }

        public void RemoveItemFromGeneralisationRelationshipLinks(GeneralisationRelationshipLinkViewModel item)
        {
            // Only detaches the link from its collection; callers holding the instance still keep
            // it alive.
            _generalisationRelationshipLinks.Remove(item);
        }

        /// <summary>
        /// No CreateItemIn or RemoveItemFrom methods exist for the two additional collections, so
        /// after construction only AddChild and CopyFromViewData add to them.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalEdges { get; private set; }

        public ReadOnlyObservableCollection<ViewModel> AdditionalNodes { get; private set; }


        /// <summary>
        /// Overrides the base description with the same compare, store, validate and notify pattern
        /// used for Name.
        /// </summary>
        public override string DiagramDescription
        {
            get { return _diagramDescription; }
            set
            {
                if (_diagramDescription != value)
                {
                    string oldValue = _diagramDescription;
                    _diagramDescription = value;
                    Validate();
                    FirePropertyChanged("DiagramDescription");
                }

            }
        }

        /// <summary>
        /// Runs on every validation pass, not only when DiagramDescription changes, because
        /// Validate calls all checks together.
        /// </summary>
        private void ValidateDiagramDescription()
        {
            string result = null;

            SetValidationError("DiagramDescription", result);
        }

        public ReadOnlyObservableCollection<BlockAssociationLinkViewModel> BlockAssociationLinks { get; private set; }

        /// <summary>
        /// Association links: same two-path creation as the other child kinds, appended to
        /// _blockAssociationLinks.
        /// </summary>
        public BlockAssociationLinkViewModel CreateItemInBlockAssociationLinks(bool localInitialization)
        {
            BlockAssociationLinkViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new BlockAssociationLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<BlockAssociationLinkViewModel>(this, 0, null);
            }
            _blockAssociationLinks.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromBlockAssociationLinks(BlockAssociationLinkViewModel item)
        {
            _blockAssociationLinks.Remove(item);
        }

        /// <summary>
        /// Also keeps LocalRevisionDateTime in step. The local copy is recomputed only inside this
        /// setter's changed branch.
        /// </summary>
        public DateTime RevisionDateTime
        {
            get { return _revisionDateTime; }
            set
            {
                // DateTime != compares ticks only, not Kind, so the same instant given with a
                // different Kind counts as unchanged and skips the conversion.
                if (_revisionDateTime != value)
                {
                    DateTime oldValue = _revisionDateTime;
                    _revisionDateTime = value;
                    // The stored value is taken as UTC and converted to the machine's local zone.
                    // Example: 12:00 given here becomes 14:00 in a zone at UTC+2. A value of Kind
                    // Local makes ConvertTime throw ArgumentException, after _revisionDateTime has
                    // already been assigned.
                    _localRevisionDateTime = TimeZoneInfo.ConvertTime(RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local);
                    Validate();
                    FirePropertyChanged("RevisionDateTime");
                }

            }
        }

        /// <summary>
        /// Validation key for the revision time, run on every Validate pass like the rest.
        /// </summary>
        private void ValidateRevisionDateTime()
        {
            string result = null;

            SetValidationError("RevisionDateTime", result);
        }
        /// <summary>
        /// Collection validators run on each scalar change too, because Validate always calls all
        /// of them.
        /// </summary>
        private void ValidateBlockNodes()
        {
            string result = null;

            SetValidationError("BlockNodes", result);
        }

        private void ValidateBlockAggregationLinks()
        {
            string result = null;

            SetValidationError("BlockAggregationLinks", result);
        }

        private void ValidateBlockInterfaceNodes()
        {
            string result = null;

            SetValidationError("BlockInterfaceNodes", result);
        }

        /// <summary>
        /// Keyed under the realizes-link property name, like each collection validator.
        /// </summary>
        private void ValidateStandardPortRealizesLinks()
        {
            string result = null;

            SetValidationError("StandardPortRealizesLinks", result);
        }

        private void ValidateStandardPortUsesLinks()
        {
            string result = null;

            SetValidationError("StandardPortUsesLinks", result);
        }

        private void ValidateUnitNodes()
        {
            string result = null;

            SetValidationError("UnitNodes", result);
        }

        private void ValidateQuantityKindNodes()
        {
            string result = null;

            SetValidationError("QuantityKindNodes", result);
        }

        private void ValidateValueTypeNodes()
        {
            string result = null;

            SetValidationError("ValueTypeNodes", result);
        }

        private void ValidateFlowSpecificationNodes()
        {
            string result = null;

            SetValidationError("FlowSpecificationNodes", result);
        }

        private void ValidateSignalNodes()
        {
            string result = null;

            SetValidationError("SignalNodes", result);
        }

        private void ValidateGeneralisationRelationshipLinks()
        {
            string result = null;

            SetValidationError("GeneralisationRelationshipLinks", result);
        }

        private void ValidateBlockAssociationLinks()
        {
            string result = null;

            SetValidationError("BlockAssociationLinks", result);
        }

        /// <summary>
        /// The additional-edges and additional-nodes validators are keyed by the public property
        /// names of the two ViewModel collections.
        /// </summary>
        private void ValidateAdditionalEdges()
        {
            string result = null;

            SetValidationError("AdditionalEdges", result);
        }

        private void ValidateAdditionalNodes()
        {
            string result = null;

            SetValidationError("AdditionalNodes", result);
        }


        /// <summary>
        /// Gets the collection of ItemFlowRelationshipLinks.
        /// </summary>
        public ReadOnlyObservableCollection<ItemFlowLinkViewModel> ItemFlowRelationshipLinks { get; private set; }

        /// <summary>
        /// Item-flow links are stored as ItemFlowLinkViewModel under the ItemFlowRelationshipLinks
        /// name; that name is also the AddChild key.
        /// </summary>
        public ItemFlowLinkViewModel CreateItemInItemFlowRelationshipLinks(bool localInitialization)
        {
            ItemFlowLinkViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new ItemFlowLinkViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ItemFlowLinkViewModel>(this, 0, null);
            }
            _itemFlowRelationshipLinks.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromItemFlowRelationshipLinks(ItemFlowLinkViewModel item)
        {
            _itemFlowRelationshipLinks.Remove(item);
        }

        /// <summary>
        /// Validation key for item-flow links, matching the public property name.
        /// </summary>
        private void ValidateItemFlowRelationshipLinks()
        {
            string result = null;

            SetValidationError("ItemFlowRelationshipLinks", result);
        }

        /// <summary>
        /// Gets the collection of BlockDiagramRegions.
        /// </summary>
        public ReadOnlyObservableCollection<BlockDiagramRegionViewModel> BlockDiagramRegions { get; private set; }

        /// <summary>
        /// Create a new instance of the class BlockDiagramRegionViewModel. 
        /// </summary>
        /// <returns>The new created block diagram region view model instance.</returns>
        public BlockDiagramRegionViewModel CreateItemInBlockDiagramRegions(bool localInitialization)
        {
            // The outcome depends on localInitialization: true constructs and InitNew-initialises
            // the region here; false delegates to ViewModelService.InitViewModel.
            BlockDiagramRegionViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new BlockDiagramRegionViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<BlockDiagramRegionViewModel>(this, 0, null);
            }
            _blockDiagramRegions.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromBlockDiagramRegions(BlockDiagramRegionViewModel item)
        {
            // Removes the region view model from its collection only.
            _blockDiagramRegions.Remove(item);
        }

        private void ValidateBlockDiagramRegions()
        {
            string result = null;

            SetValidationError("BlockDiagramRegions", result);
        }

        /// <summary>
        /// Package name: same change-guarded setter as Name.
        /// </summary>
        public string PackageName
        {
            get { return _packageName; }
            set
            {
                if (_packageName != value)
                {
                    string oldValue = _packageName;
                    _packageName = value;
                    Validate();
                    FirePropertyChanged("PackageName");
                }

            }
        }

        /// <summary>
        /// Same always-store, always-validate, conditional-notify logic as StereoTypeId, applied to
        /// the package id.
        /// </summary>
        public EntityId PackageId
        {
            get { return _packageId; }
            set
            {
                EntityId oldValue = _packageId;
                _packageId = value;
                Validate();
                // Fires on null to non-null, or on an old id that EqualsIgnoreVersion reports
                // different from the new one; null to null stays silent.
                if (oldValue == null && _packageId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_packageId))
                    FirePropertyChanged("PackageId");
            }
        }

        private void ValidatePackageName()
        {
            string result = null;

            SetValidationError("PackageName", result);
        }

        private void ValidatePackageId()
        {
            string result = null;

            SetValidationError("PackageId", result);
        }

        /// <summary>
        /// Returns the handler built and initialised in the constructor; it is never null after
        /// construction.
        /// </summary>
        public override IDiagramResizeMoveNodeUpdateHandler ResizeMoveNodeUpdateHandler
        {
            get { return _blockDiagramResizeMoveNodeUpdateHandler; }
        }
        /// <summary>
        /// Same for drag-drop insertion: the instance created in the constructor with Init(this).
        /// </summary>
        public override IDiagramDragDropInsertHandler DragDropInsertHandler
        {
            get { return _blockDiagramDragDropInsertHandler; }
        }

        /// <summary>
        /// Reads SemanticElementOwnerId from seven node types by testing each in turn. Any other
        /// node, such as a requirement node or region, and a null argument both return null, since
        /// "is" is false for null.
        /// </summary>
        internal EntityId GetBlockDiagramNodeSemanticElementOwnerId(GraphNodeViewModel nodeViewModel)
        {
            EntityId semanticElementOwnerId = null;

            // Each branch tests and then casts; the first matching type decides the result.
            if (nodeViewModel is BlockNodeViewModel)
            {
                semanticElementOwnerId = ((BlockNodeViewModel)nodeViewModel).SemanticElementOwnerId;
            }
            else if (nodeViewModel is BlockInterfaceNodeViewModel)
            {
                semanticElementOwnerId = ((BlockInterfaceNodeViewModel)nodeViewModel).SemanticElementOwnerId;
            }
            else if (nodeViewModel is UnitNodeViewModel)
            {
                semanticElementOwnerId = ((UnitNodeViewModel)nodeViewModel).SemanticElementOwnerId;
            }
            else if (nodeViewModel is QuantityKindNodeViewModel)
            {
                semanticElementOwnerId = ((QuantityKindNodeViewModel)nodeViewModel).SemanticElementOwnerId;
            }
            else if (nodeViewModel is BlockValueTypeNodeViewModel)
            {
                semanticElementOwnerId = ((BlockValueTypeNodeViewModel)nodeViewModel).SemanticElementOwnerId;
            }
            else if (nodeViewModel is FlowSpecificationNodeViewModel)
            {
                semanticElementOwnerId = ((FlowSpecificationNodeViewModel)nodeViewModel).SemanticElementOwnerId;
            }
            else if (nodeViewModel is SignalNodeViewModel)
            {
                semanticElementOwnerId = ((SignalNodeViewModel)nodeViewModel).SemanticElementOwnerId;
            }

            return semanticElementOwnerId;
        }

        /// <summary>
        /// Context name: same change-guarded setter as Name.
        /// </summary>
        public string DiagramContextName
        {
            get { return _diagramContextName; }
            set
            {
                if (_diagramContextName != value)
                {
                    string oldValue = _diagramContextName;
                    _diagramContextName = value;
                    Validate();
                    FirePropertyChanged("DiagramContextName");
                }

            }
        }

        /// <summary>
        /// Context id setter: stores and validates on every assignment; only the event depends on
        /// the EqualsIgnoreVersion comparison below.
        /// </summary>
        public EntityId DiagramContextId
        {
            get { return _diagramContextId; }
            set
            {
                EntityId oldValue = _diagramContextId;
                _diagramContextId = value;
                Validate();
                // Same rule as for StereoTypeId: null to non-null notifies; ids that
                // EqualsIgnoreVersion treats as equal replace the value silently.
                if (oldValue == null && _diagramContextId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramContextId))
                    FirePropertyChanged("DiagramContextId");
            }
        }

        private void ValidateDiagramContextName()
        {
            string result = null;

            SetValidationError("DiagramContextName", result);
        }

        private void ValidateDiagramContextId()
        {
            string result = null;

            SetValidationError("DiagramContextId", result);
        }

        /// <summary>
        /// Label position: a double setter guarded by !=.
        /// </summary>
        public double DiagramContextLabelPosition
        {
            get { return _diagramContextLabelPosition; }
            set
            {
                // Exact comparison: 0.5 to 0.5 skips Validate and the event. NaN always passes
                // this check, because NaN != NaN is true.
                if (_diagramContextLabelPosition != value)
                {
                    double oldValue = _diagramContextLabelPosition;
                    _diagramContextLabelPosition = value;
                    Validate();
                    FirePropertyChanged("DiagramContextLabelPosition");
                }

            }
        }

        private void ValidateDiagramContextLabelPosition()
        {
            string result = null;

            SetValidationError("DiagramContextLabelPosition", result);
        }

        /// <summary>
        /// Gets the collection of ChildReqBlockDiagramNodes.
        /// </summary>
        public ReadOnlyObservableCollection<RequirementBlockDiagramNodeViewModel> ChildReqBlockDiagramNodes { get; private set; }

        /// <summary>
        /// Create a new instance of the class RequirementBlockDiagramNodeViewModel. 
        /// </summary>
        /// <returns>The new created requirement block diagram node view model instance.</returns>
        public RequirementBlockDiagramNodeViewModel CreateItemInChildReqBlockDiagramNodes(bool localInitialization)
        {
            // Requirement block-diagram nodes: local creation via InitNew with this diagram's
            // EntityId, or ViewModelService.InitViewModel(this, 0, null).
            RequirementBlockDiagramNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new RequirementBlockDiagramNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RequirementBlockDiagramNodeViewModel>(this, 0, null);
            }
            _childReqBlockDiagramNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromChildReqBlockDiagramNodes(RequirementBlockDiagramNodeViewModel item)
        {
            // Only detaches the node from its collection.
            _childReqBlockDiagramNodes.Remove(item);
        }

        /// <summary>
        /// Gets the collection of ChildReqInternalBlockDiagramNodes.
        /// </summary>
        public ReadOnlyObservableCollection<RequirementInternalBlockDiagramNodeViewModel> ChildReqInternalBlockDiagramNodes { get; private set; }

        /// <summary>
        /// Create a new instance of the class RequirementInternalBlockDiagramNodeViewModel. 
        /// </summary>
        /// <returns>The new created requirement internal block diagram node view model instance.</returns>
        public RequirementInternalBlockDiagramNodeViewModel CreateItemInChildReqInternalBlockDiagramNodes(bool localInitialization)
        {
            // Same two-path creation for requirement internal block-diagram nodes.
            RequirementInternalBlockDiagramNodeViewModel viewModel;
            if (localInitialization == true)
            {
                viewModel = new RequirementInternalBlockDiagramNodeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<RequirementInternalBlockDiagramNodeViewModel>(this, 0, null);
            }
            _childReqInternalBlockDiagramNodes.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromChildReqInternalBlockDiagramNodes(RequirementInternalBlockDiagramNodeViewModel item)
        {
            // Only detaches the node from its collection.
            _childReqInternalBlockDiagramNodes.Remove(item);
        }

        /// <summary>
        /// Requirement-node validators are keyed by their collection property names like the
        /// others.
        /// </summary>
        private void ValidateChildReqBlockDiagramNodes()
        {
            string result = null;

            SetValidationError("ChildReqBlockDiagramNodes", result);
        }

        private void ValidateChildReqInternalBlockDiagramNodes()
        {
            string result = null;

            SetValidationError("ChildReqInternalBlockDiagramNodes", result);
        }

        /// <summary>
        /// Read-only and derived: it changes only through RevisionDateTime's setter and raises no
        /// event of its own.
        /// </summary>
        public DateTime LocalRevisionDateTime
        {
            get { return _localRevisionDateTime; }
        }

        /// <summary>
        /// A display name that differs only for revision view models.
        /// </summary>
        public string AlternativePaneContentName
        {
            get
            {
                // Outside a revision view the plain Name is returned, including null when Name is
                // unset.
                if (IsRevisionViewModel == false)
                {
                    return Name;
                }

                // Appends the local revision time formatted with the current culture in
                // parentheses. Example: Name "Context" gives "Context (" plus that timestamp plus
                // ")". With a null Name, concatenation treats null as empty, so the result starts
                // with " (".
                return Name + " (" + LocalRevisionDateTime.ToString(LocalizationService.GetCurrentCulture()) + ")";
            }
        }

        /// <summary>
        /// StereoTypeHierarchy follows the compare, store, validate, notify pattern. It is read in
        /// by CopyFromViewData but not written back by CopyToViewData.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }

            }
        }

        /// <summary>
        /// Last of the validators called by Validate; same null result under its property key.
        /// </summary>
        private void ValidateStereoTypeHierarchy()
        {
            string result = null;

            SetValidationError("StereoTypeHierarchy", result);
        }
    }
}
