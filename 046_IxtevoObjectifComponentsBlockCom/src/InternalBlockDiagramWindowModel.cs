/*
 * Presents an internal block diagram as a view model that mirrors one
 * InternalBlockDiagramWindowData record. It keeps fifteen typed child collections, each exposed
 * through a read-only observable wrapper and registered both as diagram elements and as observed
 * children. CopyFromViewData loads scalar values and every collection from the data object and
 * then refreshes element visibility; CopyToViewData writes a subset back. Children arrive either
 * through the CreateItemIn* factories, which can build a child locally or through
 * ViewModelService, or through AddChild, which routes a child to a collection by property name.
 * Each scalar setter re-runs the full Validate pass before raising its change notification.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// Binds this view model to InternalBlockDiagramWindowData; CopyFromViewData and CopyToViewData
	/// cast their argument to that type, so any other ViewData type raises InvalidCastException
	/// there.
	/// </summary>
	[ViewModel(typeof(InternalBlockDiagramWindowData))]
	[ViewModelCommandSettings(firstExtensionKind: SupportedExtendedViewModelCommandKind.Generic)]
	public class InternalBlockDiagramWindowModel : DiagramViewModel
	{
		String _name;
		String _stereoTypeName;
	    EntityId _stereoTypeId;
		String _diagramDescription;
		/// <summary>
		/// Holds the revision time as given; _localRevisionDateTime is derived from it in the
		/// RevisionDateTime setter and is never assigned anywhere else.
		/// </summary>
		private DateTime _revisionDateTime;
		private DateTime _localRevisionDateTime;
		private string _stereoTypeHierarchy;
		/// <summary>
		/// One routing strategy instance per diagram, created at construction and returned
		/// unchanged by RoutingStrategy.
		/// </summary>
		private IRoutingStrategy _routingStrategy = new OrthogonalRoutingStrategy();

		/// <summary>
		/// Each backing list below is writable only inside this class; outside code sees it through
		/// the matching ReadOnlyObservableCollection property and changes it only via the
		/// CreateItemIn*, RemoveItemFrom* and AddChild members.
		/// </summary>
		private readonly ViewModelCollection<PartNodeViewModel> _partNodes = new ViewModelCollection<PartNodeViewModel>();
		private readonly ViewModelCollection<ConnectorRelationshipLinkViewModel> _connectorRelationshipLinks = new ViewModelCollection<ConnectorRelationshipLinkViewModel>();
		private readonly ViewModelCollection<StandardPortNodeViewModel> _standardPortNodes = new ViewModelCollection<StandardPortNodeViewModel>();
		private readonly ViewModelCollection<FlowPortNodeViewModel> _flowPortNodes = new ViewModelCollection<FlowPortNodeViewModel>();
		private readonly ViewModelCollection<BlockInterfaceNodeViewModel> _blockInterfaceNodes = new ViewModelCollection<BlockInterfaceNodeViewModel>();
		private readonly ViewModelCollection<StandardPortRealizesLinkViewModel> _standardPortRealizesLinks = new ViewModelCollection<StandardPortRealizesLinkViewModel>();
		private readonly ViewModelCollection<StandardPortUsesLinkViewModel> _standardPortUsesLinks = new ViewModelCollection<StandardPortUsesLinkViewModel>();
		private readonly ViewModelCollection<GeneralisationRelationshipLinkViewModel> _generalisationRelationshipLinks = new ViewModelCollection<GeneralisationRelationshipLinkViewModel>();
		/// <summary>
		/// AdditionalEdges and AdditionalNodes hold untyped ViewModel items, so AddChild adds them
		/// without a cast, unlike the typed collections.
		/// </summary>
		private ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();
		private ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();
		private readonly ViewModelCollection<ReferenceNodeViewModel> _referenceNodes = new ViewModelCollection<ReferenceNodeViewModel>();
		private readonly ViewModelCollection<PortNodeViewModel> _portNodes = new ViewModelCollection<PortNodeViewModel>();
		private readonly ViewModelCollection<ItemFlowLinkViewModel> _itemFlowRelationshipLinks = new ViewModelCollection<ItemFlowLinkViewModel>();
		private readonly ViewModelCollection<RequirementBlockDiagramNodeViewModel> _childReqBlockDiagramNodes = new ViewModelCollection<RequirementBlockDiagramNodeViewModel>();
		private readonly ViewModelCollection<RequirementInternalBlockDiagramNodeViewModel> _childReqInternalBlockDiagramNodes = new ViewModelCollection<RequirementInternalBlockDiagramNodeViewModel>();

		/// <summary>
		/// The order here matters: the read-only wrappers must exist before
		/// InitializeDiagramElements, which passes the public properties to Elements.AddList and
		/// would otherwise hand it nulls.
		/// </summary>
		public InternalBlockDiagramWindowModel()
		{
			// ReadOnlyObservableCollection only accepts an ObservableCollection, so each wrapper
			// is a live view over its backing list and forwards that list's change notifications
			// instead of holding a snapshot.
			PartNodes = new ReadOnlyObservableCollection<PartNodeViewModel>(_partNodes);
			ConnectorRelationshipLinks = new ReadOnlyObservableCollection<ConnectorRelationshipLinkViewModel>(_connectorRelationshipLinks);
			StandardPortNodes = new ReadOnlyObservableCollection<StandardPortNodeViewModel>(_standardPortNodes);
			FlowPortNodes = new ReadOnlyObservableCollection<FlowPortNodeViewModel>(_flowPortNodes);
			BlockInterfaceNodes = new ReadOnlyObservableCollection<BlockInterfaceNodeViewModel>(_blockInterfaceNodes);
			StandardPortRealizesLinks = new ReadOnlyObservableCollection<StandardPortRealizesLinkViewModel>(_standardPortRealizesLinks);
			StandardPortUsesLinks = new ReadOnlyObservableCollection<StandardPortUsesLinkViewModel>(_standardPortUsesLinks);
			GeneralisationRelationshipLinks = new ReadOnlyObservableCollection<GeneralisationRelationshipLinkViewModel>(_generalisationRelationshipLinks);
			ReferenceNodes = new ReadOnlyObservableCollection<ReferenceNodeViewModel>(_referenceNodes);
			PortNodes = new ReadOnlyObservableCollection<PortNodeViewModel>(_portNodes);
			ItemFlowRelationshipLinks = new ReadOnlyObservableCollection<ItemFlowLinkViewModel>(_itemFlowRelationshipLinks);
			ChildReqBlockDiagramNodes = new ReadOnlyObservableCollection<RequirementBlockDiagramNodeViewModel>(_childReqBlockDiagramNodes);
			ChildReqInternalBlockDiagramNodes = new ReadOnlyObservableCollection<RequirementInternalBlockDiagramNodeViewModel>(_childReqInternalBlockDiagramNodes);
			AdditionalNodes = new ReadOnlyObservableCollection<ViewModel>(_additionalNodes);
			AdditionalEdges = new ReadOnlyObservableCollection<ViewModel>(_additionalEdges);

			InitializeDiagramElements();

            // Every backing list is registered with ObserveChildren in the same order used by
            // InitializeDiagramElements, GetChildren and AddChild; a new collection has to be
            // added in all four places and in CopyFromViewData.
            ObserveChildren(_partNodes);
			ObserveChildren(_connectorRelationshipLinks);
			ObserveChildren(_standardPortNodes);
			ObserveChildren(_flowPortNodes);
			ObserveChildren(_blockInterfaceNodes);
			ObserveChildren(_standardPortRealizesLinks);
			ObserveChildren(_standardPortUsesLinks);
			ObserveChildren(_generalisationRelationshipLinks);
			ObserveChildren(_referenceNodes);
			ObserveChildren(_portNodes);
			ObserveChildren(_itemFlowRelationshipLinks);
			ObserveChildren(_childReqBlockDiagramNodes);
			ObserveChildren(_childReqInternalBlockDiagramNodes);
            ObserveChildren(_additionalNodes);
            ObserveChildren(_additionalEdges);
		}

		/// <summary>
		/// Combines two flags, so only the Create and Sort command extensions are reported as valid
		/// for this diagram.
		/// </summary>
		public override CommandExtensionKind ValidCommandExtensionKinds { get { return CommandExtensionKind.Create | CommandExtensionKind.Sort; } }

		public String Name
		{
			get
			{
				return this._name;
			}
			set
			{
				// Plain string comparison, so setting the same text twice triggers neither
				// validation nor a notification; a change from null to empty text does count as a
				// change.
				if( this._name != value )
				{
					String oldName = this._name;
					this._name = value;
					// Validate runs before the notification, so listeners reacting to "Name"
					// already see the refreshed validation state for every property.
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		public String StereoTypeName
		{
			get => _stereoTypeName;
			// The setter is protected and does not call Validate, unlike Name; outside this class
			// the value is set only through CopyFromViewData.
			protected set
			{
				if( _stereoTypeName != value )
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}
			// The field is replaced and Validate runs on every assignment, even when the value is
			// unchanged; only the notification is conditional.
			set
			{
				EntityId oldId = this._stereoTypeId;
				this._stereoTypeId = value;
				Validate();
				// Fires when the id goes from null to a value, or when a non-null old id differs
				// from the new one ignoring version. Example: replacing an id with the same id in
				// a newer version stores the new object but raises no event; null to null raises
				// none either.
				if( oldId == null && _stereoTypeId != null || oldId != null && !oldId.EqualsIgnoreVersion(_stereoTypeId) )
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Runs one check per property and collection, and every check records a null error for its
		/// key, so a pass clears any error previously stored under those keys; it is called from
		/// each scalar setter.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidatePartNodes();
			ValidateStandardPortNodes();
			ValidateFlowPortNodes();
			ValidateConnectorRelationshipLinks();
			ValidateBlockInterfaceNodes();
			ValidateStandardPortRealizesLinks();
			ValidateStandardPortUsesLinks();
			ValidateGeneralisationRelationshipLinks();
			ValidateAdditionalEdges();
			ValidateAdditionalNodes();
			ValidateDiagramDescription();
			ValidateReferenceNodes();
			ValidateRevisionDateTime();
			ValidatePortNodes();
			ValidateItemFlowRelationshipLinks();
			ValidateChildReqBlockDiagramNodes();
			ValidateChildReqInternalBlockDiagramNodes();
			ValidateStereoTypeHierarchy();
		}

		void ValidateName()
		{
			String errorMessage = null;
			SetValidationError("Name", errorMessage);
		}

		void ValidateStereoTypeName()
		{
			String errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
		}

		void ValidateStereoTypeId()
		{
			String errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}

		/// <summary>
		/// Scalar properties are assigned first through their setters, so each one that changes
		/// runs Validate and raises its own notification during the load.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (InternalBlockDiagramWindowData)viewData;

			this.Name = data.Name;
			this.StereoTypeName = data.StereoTypeName;
			this.StereoTypeId = data.StereoTypeId;
			this.DiagramDescription = data.DiagramDescription;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			RevisionDateTime = data.RevisionDateTime;

			// Each collection is filled with this model passed as owner, in the same order the
			// collections were registered as diagram elements.
			this._partNodes.CopyFromViewDataCollection(this, data.PartNodes);
			this._connectorRelationshipLinks.CopyFromViewDataCollection(this, data.ConnectorRelationshipLinks);
			this._standardPortNodes.CopyFromViewDataCollection(this, data.StandardPortNodes);
			this._flowPortNodes.CopyFromViewDataCollection(this, data.FlowPortNodes);
			this._blockInterfaceNodes.CopyFromViewDataCollection(this, data.BlockInterfaceNodes);
			this._standardPortRealizesLinks.CopyFromViewDataCollection(this, data.StandardPortRealizesLinks);
			this._standardPortUsesLinks.CopyFromViewDataCollection(this, data.StandardPortUsesLinks);
			this._generalisationRelationshipLinks.CopyFromViewDataCollection(this, data.GeneralisationRelationshipLinks);
			this._referenceNodes.CopyFromViewDataCollection(this, data.ReferenceNodes);
			this._portNodes.CopyFromViewDataCollection(this, data.PortNodes);
			this._itemFlowRelationshipLinks.CopyFromViewDataCollection(this, data.ItemFlowRelationshipLinks);
			this._childReqBlockDiagramNodes.CopyFromViewDataCollection(this, data.ChildReqBlockDiagramNodes);
			this._childReqInternalBlockDiagramNodes.CopyFromViewDataCollection(this, data.ChildReqInternalBlockDiagramNodes);
            this._additionalNodes.CopyFromViewDataCollection(this, data.AdditionalNodes);
            this._additionalEdges.CopyFromViewDataCollection(this, data.AdditionalEdges);

			// Runs last so it sees every collection already filled from the data object.
			SetElementsVisibility();
		}

		/// <summary>
		/// Writes back Name, StereoTypeId, DiagramDescription and thirteen collections;
		/// StereoTypeName, StereoTypeHierarchy, RevisionDateTime, AdditionalNodes and
		/// AdditionalEdges are not written to the data object here.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (InternalBlockDiagramWindowData)viewData;

			data.Name = this.Name;
			data.StereoTypeId = this.StereoTypeId;
			data.DiagramDescription = this.DiagramDescription;

			// Each call builds a fresh view data collection of the given element type from the
			// current child view models and replaces the data object's property.
			data.PartNodes = this._partNodes.GetViewDataCollection<PartNodeViewData>();
			data.ConnectorRelationshipLinks = this._connectorRelationshipLinks.GetViewDataCollection<ConnectorRelationshipLinkViewData>();
			data.StandardPortNodes = this._standardPortNodes.GetViewDataCollection<StandardPortNodeViewData>();
			data.FlowPortNodes = this._flowPortNodes.GetViewDataCollection<FlowPortNodeViewData>();
			data.BlockInterfaceNodes = this._blockInterfaceNodes.GetViewDataCollection<BlockInterfaceNodeViewData>();
			data.StandardPortRealizesLinks = this._standardPortRealizesLinks.GetViewDataCollection<StandardPortRealizesLinkViewData>();
			data.StandardPortUsesLinks = this._standardPortUsesLinks.GetViewDataCollection<StandardPortUsesLinkViewData>();
			data.GeneralisationRelationshipLinks = this._generalisationRelationshipLinks.GetViewDataCollection<GeneralisationRelationshipLinkViewData>();
			data.ReferenceNodes = this._referenceNodes.GetViewDataCollection<ReferenceNodeViewData>();
			data.PortNodes = this._portNodes.GetViewDataCollection<PortNodeViewData>();
			data.ItemFlowRelationshipLinks = this._itemFlowRelationshipLinks.GetViewDataCollection<ItemFlowLinkViewData>();
			data.ChildReqBlockDiagramNodes = this._childReqBlockDiagramNodes.GetViewDataCollection<RequirementBlockDiagramNodeViewData>();
			data.ChildReqInternalBlockDiagramNodes = this._childReqInternalBlockDiagramNodes.GetViewDataCollection<RequirementInternalBlockDiagramNodeViewData>();
		}

		/// <summary>
		/// Yields between zero and two ids, skipping nulls. Example: with EntityId set and
		/// StereoTypeId null the sequence holds only EntityId; with both set it yields EntityId
		/// first, then the stereotype id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
		}

		/// <summary>
		/// Registers each read-only wrapper as a list of diagram elements; because the wrappers are
		/// live views, later additions and removals in the backing lists show up in Elements
		/// without re-registering.
		/// </summary>
		private void InitializeDiagramElements()
		{
			Elements.AddList(PartNodes);
			Elements.AddList(ConnectorRelationshipLinks);
			Elements.AddList(StandardPortNodes);
			Elements.AddList(FlowPortNodes);
			Elements.AddList(BlockInterfaceNodes);
			Elements.AddList(StandardPortRealizesLinks);
			Elements.AddList(StandardPortUsesLinks);
			Elements.AddList(GeneralisationRelationshipLinks);
			Elements.AddList(ReferenceNodes);
			Elements.AddList(PortNodes);
			Elements.AddList(ItemFlowRelationshipLinks);
			Elements.AddList(ChildReqBlockDiagramNodes);
			Elements.AddList(ChildReqInternalBlockDiagramNodes);
			Elements.AddList(AdditionalNodes);
			Elements.AddList(AdditionalEdges);
		}

		public override IRoutingStrategy RoutingStrategy { get { return _routingStrategy; } }

		public ReadOnlyObservableCollection<PartNodeViewModel> PartNodes { get; private set; }

		/// <summary>
		/// With localInitialization true the child is constructed here and initialised with this
		/// diagram's EntityId and this model as parent; otherwise ViewModelService creates and
		/// initialises it for this parent. In both cases the new child is added with this model as
		/// owner and returned.
		/// </summary>
		public PartNodeViewModel CreateItemInPartNodes(bool localInitialization)
		{
			PartNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new PartNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<PartNodeViewModel>(this);
			}
			_partNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		/// <summary>
		/// Removes by reference from the backing list; the wrapper and Elements see the change
		/// through the live collection.
		/// </summary>
		public void RemoveItemFromPartNodes(PartNodeViewModel item)
		{
			_partNodes.Remove(item);
		}

		/// <summary>
		/// Starts from the base class's children and appends each collection in a fixed order, so
		/// base children always come first in the returned list.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_partNodes);
			children.AddRange(_connectorRelationshipLinks);
			children.AddRange(_standardPortNodes);
			children.AddRange(_flowPortNodes);
			children.AddRange(_blockInterfaceNodes);
			children.AddRange(_standardPortRealizesLinks);
			children.AddRange(_standardPortUsesLinks);
			children.AddRange(_generalisationRelationshipLinks);
			children.AddRange(_referenceNodes);
			children.AddRange(_portNodes);
			children.AddRange(_itemFlowRelationshipLinks);
			children.AddRange(_childReqBlockDiagramNodes);
			children.AddRange(_childReqInternalBlockDiagramNodes);
			children.AddRange(_additionalNodes);
			children.AddRange(_additionalEdges);
			return children;
		}

		/// <summary>
		/// Routes a child to a backing list by the name of the public property that exposes it. The
		/// cast for each typed case throws InvalidCastException when the child has another type.
		/// Names not listed fall through to the base class.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			switch (propertyName)
			{
				case "PartNodes":
					_partNodes.Add((PartNodeViewModel)childViewModel);
					break;
				case "ConnectorRelationshipLinks":
					_connectorRelationshipLinks.Add((ConnectorRelationshipLinkViewModel)childViewModel);
					break;
				case "StandardPortNodes":
					_standardPortNodes.Add((StandardPortNodeViewModel)childViewModel);
					break;
				case "FlowPortNodes":
					_flowPortNodes.Add((FlowPortNodeViewModel)childViewModel);
					break;
				case "BlockInterfaceNodes":
					_blockInterfaceNodes.Add((BlockInterfaceNodeViewModel)childViewModel);
					break;
				case "StandardPortRealizesLinks":
					_standardPortRealizesLinks.Add((StandardPortRealizesLinkViewModel)childViewModel);
					break;
				case "StandardPortUsesLinks":
					_standardPortUsesLinks.Add((StandardPortUsesLinkViewModel)childViewModel);
					break;
				case "GeneralisationRelationshipLinks":
					_generalisationRelationshipLinks.Add((GeneralisationRelationshipLinkViewModel)childViewModel);
					break;
				case "ReferenceNodes":
					_referenceNodes.Add((ReferenceNodeViewModel)childViewModel);
					break;
				case "PortNodes":
					_portNodes.Add((PortNodeViewModel)childViewModel);
					break;
				case "ItemFlowRelationshipLinks":
					_itemFlowRelationshipLinks.Add((ItemFlowLinkViewModel)childViewModel);
					break;
				case "ChildReqBlockDiagramNodes":
					_childReqBlockDiagramNodes.Add((RequirementBlockDiagramNodeViewModel)childViewModel);
					break;
				case "ChildReqInternalBlockDiagramNodes":
					_childReqInternalBlockDiagramNodes.Add((RequirementInternalBlockDiagramNodeViewModel)childViewModel);
					break;
				case "AdditionalNodes":
					_additionalNodes.Add(childViewModel);
					break;
				case "AdditionalEdges":
					_additionalEdges.Add(childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Runs after every branch, including the base-class fallback, so the parent link is
			// set wherever the child was stored.
			childViewModel.SetParentViewModel(this);
		}

		public ReadOnlyObservableCollection<StandardPortNodeViewModel> StandardPortNodes { get; private set; }

		/// <summary>
		/// Same pattern as CreateItemInPartNodes: local construction with InitNew or creation
		/// through ViewModelService, then an owned add to the standard port list.
		/// </summary>
		public StandardPortNodeViewModel CreateItemInStandardPortNodes(bool localInitialization)
		{
			StandardPortNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new StandardPortNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<StandardPortNodeViewModel>(this);
			}
			_standardPortNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		public ReadOnlyObservableCollection<FlowPortNodeViewModel> FlowPortNodes { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new child to the flow port list.
		/// </summary>
		public FlowPortNodeViewModel CreateItemInFlowPortNodes(bool localInitialization)
		{
			FlowPortNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new FlowPortNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<FlowPortNodeViewModel>(this);
			}
			_flowPortNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		public ReadOnlyObservableCollection<ConnectorRelationshipLinkViewModel> ConnectorRelationshipLinks { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new link to the connector relationship list.
		/// </summary>
		public ConnectorRelationshipLinkViewModel CreateItemInConnectorRelationshipLinks(bool localInitialization)
		{
			ConnectorRelationshipLinkViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new ConnectorRelationshipLinkViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<ConnectorRelationshipLinkViewModel>(this);
			}
			_connectorRelationshipLinks.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromConnectorRelationshipLinks(ConnectorRelationshipLinkViewModel item)
		{
			_connectorRelationshipLinks.Remove(item);
		}

		public void RemoveItemFromStandardPortNodes(StandardPortNodeViewModel item)
		{
			_standardPortNodes.Remove(item);
		}

		public void RemoveItemFromFlowPortNodes(FlowPortNodeViewModel item)
		{
			_flowPortNodes.Remove(item);
		}

		public ReadOnlyObservableCollection<BlockInterfaceNodeViewModel> BlockInterfaceNodes { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new node to the block interface list.
		/// </summary>
		public BlockInterfaceNodeViewModel CreateItemInBlockInterfaceNodes(bool localInitialization)
		{
			BlockInterfaceNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new BlockInterfaceNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<BlockInterfaceNodeViewModel>(this);
			}
			_blockInterfaceNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromBlockInterfaceNodes(BlockInterfaceNodeViewModel item)
		{
			_blockInterfaceNodes.Remove(item);
		}

		public ReadOnlyObservableCollection<StandardPortRealizesLinkViewModel> StandardPortRealizesLinks { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new link to the list of standard port realizes links.
		/// </summary>
		public StandardPortRealizesLinkViewModel CreateItemInStandardPortRealizesLinks(bool localInitialization)
		{
			StandardPortRealizesLinkViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new StandardPortRealizesLinkViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<StandardPortRealizesLinkViewModel>(this);
			}
			_standardPortRealizesLinks.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromStandardPortRealizesLinks(StandardPortRealizesLinkViewModel item)
		{
			_standardPortRealizesLinks.Remove(item);
		}

		public ReadOnlyObservableCollection<StandardPortUsesLinkViewModel> StandardPortUsesLinks { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new link to the list of standard port uses links.
		/// </summary>
		public StandardPortUsesLinkViewModel CreateItemInStandardPortUsesLinks(bool localInitialization)
		{
			StandardPortUsesLinkViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new StandardPortUsesLinkViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<StandardPortUsesLinkViewModel>(this);
			}
			_standardPortUsesLinks.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromStandardPortUsesLinks(StandardPortUsesLinkViewModel item)
		{
			_standardPortUsesLinks.Remove(item);
		}

		public ReadOnlyObservableCollection<GeneralisationRelationshipLinkViewModel> GeneralisationRelationshipLinks { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new link to the generalisation relationship list.
		/// </summary>
		public GeneralisationRelationshipLinkViewModel CreateItemInGeneralisationRelationshipLinks(bool localInitialization)
		{
			GeneralisationRelationshipLinkViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new GeneralisationRelationshipLinkViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<GeneralisationRelationshipLinkViewModel>(this);
			}
			_generalisationRelationshipLinks.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromGeneralisationRelationshipLinks(GeneralisationRelationshipLinkViewModel item)
		{
			_generalisationRelationshipLinks.Remove(item);
		}

		/// <summary>
		/// The two untyped collections have no CreateItemIn* or RemoveItemFrom* member; they are
		/// filled only through CopyFromViewData or AddChild.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalEdges { get; private set; }

		public ReadOnlyObservableCollection<ViewModel> AdditionalNodes { get; private set; }

		/// <summary>
		/// Overrides the base description; like Name, it validates and notifies only when the text
		/// actually changes.
		/// </summary>
		public override String DiagramDescription
		{
			get
			{
				return this._diagramDescription;
			}
			set
			{
				if( this._diagramDescription != value )
				{
					String oldDiagramDescription = this._diagramDescription;
					this._diagramDescription = value;
					Validate();
					FirePropertyChanged("DiagramDescription");
				}
			}
		}

		private void ValidateDiagramDescription()
		{
			String errorMessage = null;
			SetValidationError("DiagramDescription", errorMessage);
		}

		public ReadOnlyObservableCollection<ReferenceNodeViewModel> ReferenceNodes { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new node to the reference node list.
		/// </summary>
		public ReferenceNodeViewModel CreateItemInReferenceNodes(bool localInitialization)
		{
			ReferenceNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new ReferenceNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<ReferenceNodeViewModel>(this);
			}
			_referenceNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromReferenceNodes(ReferenceNodeViewModel item)
		{
			_referenceNodes.Remove(item);
		}

		/// <summary>
		/// The stored value is treated as a UTC time; the local copy read by LocalRevisionDateTime
		/// is recomputed only when the value changes.
		/// </summary>
		public DateTime RevisionDateTime
		{
			get
			{
				return this._revisionDateTime;
			}
			set
			{
				if( this._revisionDateTime != value )
				{
					DateTime oldRevisionDateTime = this._revisionDateTime;
					this._revisionDateTime = value;
					// TimeZoneInfo.ConvertTime with an explicit UTC source throws
					// ArgumentException for a DateTime whose Kind is Local; values with Kind Utc
					// or Unspecified are converted from UTC to the machine's local zone.
					this._localRevisionDateTime = TimeZoneInfo.ConvertTime(RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local);
					Validate();
					FirePropertyChanged("RevisionDateTime");
				}
			}
		}

		private void ValidateRevisionDateTime()
		{
			String errorMessage = null;
			SetValidationError("RevisionDateTime", errorMessage);
		}

		private void ValidatePartNodes()
		{
			String errorMessage = null;
			SetValidationError("PartNodes", errorMessage);
		}

		private void ValidateStandardPortNodes()
		{
			String errorMessage = null;
			SetValidationError("StandardPortNodes", errorMessage);
		}

		private void ValidateFlowPortNodes()
		{
			String errorMessage = null;
			SetValidationError("FlowPortNodes", errorMessage);
		}

		private void ValidateConnectorRelationshipLinks()
		{
			String errorMessage = null;
			SetValidationError("ConnectorRelationshipLinks", errorMessage);
		}

		private void ValidateBlockInterfaceNodes()
		{
			String errorMessage = null;
			SetValidationError("BlockInterfaceNodes", errorMessage);
		}

		private void ValidateStandardPortRealizesLinks()
		{
			String errorMessage = null;
			SetValidationError("StandardPortRealizesLinks", errorMessage);
		}

		private void ValidateStandardPortUsesLinks()
		{
			String errorMessage = null;
			SetValidationError("StandardPortUsesLinks", errorMessage);
		}

		private void ValidateGeneralisationRelationshipLinks()
		{
			String errorMessage = null;
			SetValidationError("GeneralisationRelationshipLinks", errorMessage);
		}

		private void ValidateReferenceNodes()
		{
			String errorMessage = null;
			SetValidationError("ReferenceNodes", errorMessage);
		}

		private void ValidateAdditionalEdges()
		{
			String errorMessage = null;
			SetValidationError("AdditionalEdges", errorMessage);
		}

		private void ValidateAdditionalNodes()
		{
			String errorMessage = null;
			SetValidationError("AdditionalNodes", errorMessage);
		}

		public ReadOnlyObservableCollection<PortNodeViewModel> PortNodes { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new node to the general port node list, which is kept
		/// apart from the standard and flow port lists.
		/// </summary>
		public PortNodeViewModel CreateItemInPortNodes(bool localInitialization)
		{
			PortNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new PortNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<PortNodeViewModel>(this);
			}
			_portNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromPortNodes(PortNodeViewModel item)
		{
			_portNodes.Remove(item);
		}

		private void ValidatePortNodes()
		{
			String errorMessage = null;
			SetValidationError("PortNodes", errorMessage);
		}

		public ReadOnlyObservableCollection<ItemFlowLinkViewModel> ItemFlowRelationshipLinks { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new link to the item flow list.
		/// </summary>
		public ItemFlowLinkViewModel CreateItemInItemFlowRelationshipLinks(bool localInitialization)
		{
			ItemFlowLinkViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new ItemFlowLinkViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<ItemFlowLinkViewModel>(this);
			}
			_itemFlowRelationshipLinks.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromItemFlowRelationshipLinks(ItemFlowLinkViewModel item)
		{
			_itemFlowRelationshipLinks.Remove(item);
		}

		private void ValidateItemFlowRelationshipLinks()
		{
			String errorMessage = null;
			SetValidationError("ItemFlowRelationshipLinks", errorMessage);
		}

		public ReadOnlyObservableCollection<RequirementBlockDiagramNodeViewModel> ChildReqBlockDiagramNodes { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new node to the list of child requirement block
		/// diagram nodes.
		/// </summary>
		public RequirementBlockDiagramNodeViewModel CreateItemInChildReqBlockDiagramNodes(bool localInitialization)
		{
			RequirementBlockDiagramNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new RequirementBlockDiagramNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<RequirementBlockDiagramNodeViewModel>(this);
			}
			_childReqBlockDiagramNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromChildReqBlockDiagramNodes(RequirementBlockDiagramNodeViewModel item)
		{
			_childReqBlockDiagramNodes.Remove(item);
		}

		public ReadOnlyObservableCollection<RequirementInternalBlockDiagramNodeViewModel> ChildReqInternalBlockDiagramNodes { get; private set; }

		/// <summary>
		/// Same creation pattern, adding the new node to the list of child requirement internal
		/// block diagram nodes.
		/// </summary>
		public RequirementInternalBlockDiagramNodeViewModel CreateItemInChildReqInternalBlockDiagramNodes(bool localInitialization)
		{
			RequirementInternalBlockDiagramNodeViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new RequirementInternalBlockDiagramNodeViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<RequirementInternalBlockDiagramNodeViewModel>(this);
			}
			_childReqInternalBlockDiagramNodes.Add(this, itemViewModel);
			return itemViewModel;
		}

		public void RemoveItemFromChildReqInternalBlockDiagramNodes(RequirementInternalBlockDiagramNodeViewModel item)
		{
			_childReqInternalBlockDiagramNodes.Remove(item);
		}

		private void ValidateChildReqBlockDiagramNodes()
		{
			String errorMessage = null;
			SetValidationError("ChildReqBlockDiagramNodes", errorMessage);
		}

		private void ValidateChildReqInternalBlockDiagramNodes()
		{
			String errorMessage = null;
			SetValidationError("ChildReqInternalBlockDiagramNodes", errorMessage);
		}

		/// <summary>
		/// Read-only; it changes only as a side effect of the RevisionDateTime setter and raises no
		/// change notification of its own.
		/// </summary>
		public DateTime LocalRevisionDateTime
		{
			get { return this._localRevisionDateTime; }
		}

		/// <summary>
		/// For a revision view model the name gets the local revision time appended, formatted with
		/// the current culture from LocalizationService; otherwise it is just Name. Example: Name
		/// "Engine" gives "Engine (" plus the formatted local time plus ")".
		/// </summary>
		public string AlternativePaneContentName
		{
			get
			{
				return this.IsRevisionViewModel
					? Name + " (" + LocalRevisionDateTime.ToString(LocalizationService.GetCurrentCulture()) + ")"
					: Name;
			}
		}

		/// <summary>
		/// Public setter that validates and notifies only when the text changes; CopyFromViewData
		/// sets it from the data object, but CopyToViewData does not write it back.
		/// </summary>
		public string StereoTypeHierarchy
		{
			get => _stereoTypeHierarchy;
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			String errorMessage = null;
			SetValidationError("StereoTypeHierarchy", errorMessage);
		}
	}
}
