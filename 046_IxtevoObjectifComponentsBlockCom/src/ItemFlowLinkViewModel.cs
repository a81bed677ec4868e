/*
 * Keeps the editable state of one item-flow edge on a diagram in step with an
 * ItemFlowLinkViewData. CopyFromViewData fills the properties through their setters and builds the
 * two child view models through ViewModelFactory, and CopyToViewData writes most of them back.
 * Most setters store the new value, run Validate over every property, then raise
 * FirePropertyChanged, so a bulk copy runs one full validation per changed property. AddChild,
 * GetChildren and the child property setters keep the relationship and label view models parented
 * to this edge. GetObservedEntityIds and GetAllNodes report the entity ids this edge watches and
 * the nodes of its parent diagram.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	 /// ViewModel representing a ItemFlowLink.
	 /// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ItemFlowLinkViewData))]
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings( Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.GenericDynamic | Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic)]
    public class ItemFlowLinkViewModel : Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel
	{
		#region Fields
		/// <summary>
		/// Backing fields for the overridden label, waypoint and join properties; in this class
		/// they are written only through their property setters, which CopyFromViewData also uses.
		/// </summary>
		private bool _isEdgeLabelVisible;
		private bool _isSourceLabelVisible;
		private bool _isTargetLabelVisible;
		private string _waypointsAsString;
		private double _edgeLabelX;
		private double _edgeLabelY;
		private double _sourceLabelX;
		private double _sourceLabelY;
		private double _targetLabelX;
		private double _targetLabelY;
		private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _sourceLabelAnchor;
		private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _targetLabelAnchor;
		private Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _edgeLabelAnchor;
		private Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _currentEdgeJoinKind;
		private string _stereoTypeName;
		/// <summary>
		/// Entity ids whose setters compare old and new with EqualsIgnoreVersion, so a change in
		/// version alone stores the new id without raising a notification.
		/// </summary>
		private Ixtevo.RiaFramework.RiaViewData.EntityId _sourceNodeId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _targetNodeId;
		private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;
		private string _sourceNodeIntermediaryId;
		private string _targetNodeIntermediaryId;
		/// <summary>
		/// Child view models; AddChild assigns these fields directly, bypassing the property
		/// setters, while the setters also make this edge the child's parent.
		/// </summary>
		private Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ItemFlowLinkSemanticViewModel _itemFlowRelationship;
		private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel _linkEdgeLabelView;
		#endregion Fields
        #region Constructors
		 public ItemFlowLinkViewModel()
		{
		}
		#endregion Constructors
        #region Methods
		/// <summary>
		/// Runs every per-property validator in a fixed order. The setters call it after each real
		/// change, so one change revalidates all properties. Each validator gives
		/// SetValidationError a null message under its own property name, so a pass records no
		/// error for any of them.
		/// </summary>
		protected override void Validate()
		{
            ValidateSemanticElement();
            ValidateIsEdgeLabelVisible();
            ValidateIsSourceLabelVisible();
            ValidateIsTargetLabelVisible();
            ValidateWaypointsAsString();
            ValidateEdgeLabelX();
            ValidateEdgeLabelY();
            ValidateSourceLabelX();
            ValidateSourceLabelY();
            ValidateTargetLabelX();
            ValidateTargetLabelY();
            ValidateSourceLabelAnchor();
            ValidateTargetLabelAnchor();
            ValidateEdgeLabelAnchor();
            ValidateCurrentEdgeJoinKind();
            ValidateStereoTypeName();
			ValidateSourceNodeId();
            ValidateTargetNodeId();
	        ValidateStereoTypeId();
			ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
			ValidateItemFlowRelationship();
			ValidateLinkEdgeLabelView();
		}
		/// <summary>
		/// Every validator below follows this pattern; to add a rule for a property, assign a
		/// message to validationError before the SetValidationError call.
		/// </summary>
		private void ValidateSemanticElement()
		{
			string validationError = null;
			
			SetValidationError("SemanticElement",validationError);
		}
		private void ValidateIsEdgeLabelVisible()
		{
			string validationError = null;
			
			SetValidationError("IsEdgeLabelVisible",validationError);
		}
		private void ValidateIsSourceLabelVisible()
		{
			string validationError = null;
			
			SetValidationError("IsSourceLabelVisible",validationError);
		}
		private void ValidateIsTargetLabelVisible()
		{
			string validationError = null;
			
			SetValidationError("IsTargetLabelVisible",validationError);
		}
		private void ValidateWaypointsAsString()
		{
			string validationError = null;
			
			SetValidationError("WaypointsAsString",validationError);
		}
		private void ValidateEdgeLabelX()
		{
			string validationError = null;
			
			SetValidationError("EdgeLabelX",validationError);
		}
		private void ValidateEdgeLabelY()
		{
			string validationError = null;
			
			SetValidationError("EdgeLabelY",validationError);
		}
		private void ValidateSourceLabelX()
		{
			string validationError = null;
			
			SetValidationError("SourceLabelX",validationError);
		}
		private void ValidateSourceLabelY()
		{
			string validationError = null;
			
			SetValidationError("SourceLabelY",validationError);
		}
		private void ValidateTargetLabelX()
		{
			string validationError = null;
			
			SetValidationError("TargetLabelX",validationError);
		}
		private void ValidateTargetLabelY()
		{
			string validationError = null;
			
			SetValidationError("TargetLabelY",validationError);
		}
		private void ValidateSourceLabelAnchor()
		{
			string validationError = null;
			
			SetValidationError("SourceLabelAnchor",validationError);
		}
		private void ValidateTargetLabelAnchor()
		{
			string validationError = null;
			
			SetValidationError("TargetLabelAnchor",validationError);
		}
		private void ValidateEdgeLabelAnchor()
		{
			string validationError = null;
			
			SetValidationError("EdgeLabelAnchor",validationError);
		}
		private void ValidateCurrentEdgeJoinKind()
		{
			string validationError = null;
			
			SetValidationError("CurrentEdgeJoinKind",validationError);
		}
		private void ValidateStereoTypeName()
		{
			string validationError = null;
			
			SetValidationError("StereoTypeName",validationError);
		}
		private void ValidateSourceNodeId()
		{
			string validationError = null;
			
			SetValidationError("SourceNodeId",validationError);
		}
		private void ValidateTargetNodeId()
		{
			string validationError = null;
			
			SetValidationError("TargetNodeId",validationError);
		}
		private void ValidateStereoTypeId()
		{
			string validationError = null;
			
			SetValidationError("StereoTypeId",validationError);
		}
		private void ValidateSourceNodeIntermediaryId()
		{
			string validationError = null;
			
			SetValidationError("SourceNodeIntermediaryId",validationError);
		}
		private void ValidateTargetNodeIntermediaryId()
		{
			string validationError = null;
			
			SetValidationError("TargetNodeIntermediaryId",validationError);
		}
		private void ValidateItemFlowRelationship()
		{
			string validationError = null;
			
			SetValidationError("ItemFlowRelationship",validationError);
		}
		/// <summary>
		/// Starts from the base class's list and appends the relationship and then the label view
		/// model, so both follow the base children in that order.
		/// </summary>
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> viewModels = base.GetChildren();
			viewModels.Add(_itemFlowRelationship);
			viewModels.Add(_linkEdgeLabelView);
			return viewModels;
		}
		/// <summary>
		/// Routes a child created for a named property into the matching field and passes any other
		/// name to the base class. The fields are set directly, so no Validate or change
		/// notification happens on this path.
		/// </summary>
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			if(propertyName == "ItemFlowRelationship") 
			{
				_itemFlowRelationship = (Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ItemFlowLinkSemanticViewModel)childViewModel;
			}
			else if(propertyName == "LinkEdgeLabelView") 
			{
				_linkEdgeLabelView = (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName); 
			}
			// Runs after every branch, including the base fallback, so each child added here
			// reports this edge as its parent.
			childViewModel.SetParentViewModel(this); 
		}
		/// <summary>
		/// Copies each value through its property setter, so every changed value triggers Validate
		/// and a change notification. The cast throws InvalidCastException if viewData is not an
		/// ItemFlowLinkViewData.
		/// </summary>
		protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var itemFlowLinkViewData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ItemFlowLinkViewData)viewData;
			IsEdgeLabelVisible = itemFlowLinkViewData.IsEdgeLabelVisible;
			IsSourceLabelVisible = itemFlowLinkViewData.IsSourceLabelVisible;
			IsTargetLabelVisible = itemFlowLinkViewData.IsTargetLabelVisible;
			WaypointsAsString = itemFlowLinkViewData.WaypointsAsString;
			EdgeLabelX = itemFlowLinkViewData.EdgeLabelX;
			EdgeLabelY = itemFlowLinkViewData.EdgeLabelY;
			SourceLabelX = itemFlowLinkViewData.SourceLabelX;
			SourceLabelY = itemFlowLinkViewData.SourceLabelY;
			TargetLabelX = itemFlowLinkViewData.TargetLabelX;
			TargetLabelY = itemFlowLinkViewData.TargetLabelY;
			SourceLabelAnchor = itemFlowLinkViewData.SourceLabelAnchor;
			TargetLabelAnchor = itemFlowLinkViewData.TargetLabelAnchor;
			EdgeLabelAnchor = itemFlowLinkViewData.EdgeLabelAnchor;
			CurrentEdgeJoinKind = itemFlowLinkViewData.CurrentEdgeJoinKind;
			StereoTypeName = itemFlowLinkViewData.StereoTypeName;
			// Ids pass through setters that notify only when the id differs apart from its
			// version, for example not when only the version of the same node id changes.
			SourceNodeId = itemFlowLinkViewData.SourceNodeId;
			TargetNodeId = itemFlowLinkViewData.TargetNodeId;
			StereoTypeId = itemFlowLinkViewData.StereoTypeId;
			SourceNodeIntermediaryId = itemFlowLinkViewData.SourceNodeIntermediaryId;
			TargetNodeIntermediaryId = itemFlowLinkViewData.TargetNodeIntermediaryId;
			// GetOrCreate receives this edge and the child view data. A null child in the data
			// sets the property to null instead. Assigning through the setter parents a non-null
			// result to this edge.
			ItemFlowRelationship = itemFlowLinkViewData.ItemFlowRelationship != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ItemFlowLinkSemanticViewModel>(this, itemFlowLinkViewData.ItemFlowRelationship) : null;
			LinkEdgeLabelView = itemFlowLinkViewData.LinkEdgeLabelView != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel>(this, itemFlowLinkViewData.LinkEdgeLabelView) : null;
        }
		/// <summary>
		/// Writes state back to the view data. StereoTypeName and LinkEdgeLabelView are read in
		/// CopyFromViewData but not written here, so they flow only from view data into this view
		/// model.
		/// </summary>
		protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
		{
			var itemFlowLinkViewData = (Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ItemFlowLinkViewData)viewData;
			itemFlowLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
			itemFlowLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
			itemFlowLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
			itemFlowLinkViewData.WaypointsAsString = WaypointsAsString;
			itemFlowLinkViewData.EdgeLabelX = EdgeLabelX;
			itemFlowLinkViewData.EdgeLabelY = EdgeLabelY;
			itemFlowLinkViewData.SourceLabelX = SourceLabelX;
			itemFlowLinkViewData.SourceLabelY = SourceLabelY;
			itemFlowLinkViewData.TargetLabelX = TargetLabelX;
			itemFlowLinkViewData.TargetLabelY = TargetLabelY;
			itemFlowLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
			itemFlowLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
			itemFlowLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
			itemFlowLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
			itemFlowLinkViewData.SourceNodeId = SourceNodeId;
			itemFlowLinkViewData.TargetNodeId = TargetNodeId;
			itemFlowLinkViewData.StereoTypeId = StereoTypeId;
			// The relationship is converted with GetViewData for the semantic view data type; a
			// null relationship writes null.
			itemFlowLinkViewData.ItemFlowRelationship = ItemFlowRelationship != null ? ItemFlowRelationship.GetViewData<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.ItemFlowLinkSemanticViewData>() : null;
			itemFlowLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			itemFlowLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
		}
		/// <summary>
		/// Lazily yields, in order, the non-null ids among this edge's own EntityId, the two end
		/// nodes and the stereotype. For example, an edge with its own id and only a target node
		/// set yields two ids: EntityId, then TargetNodeId.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			if(EntityId != null) 
			{
				yield return EntityId;
			}
			if(SourceNodeId != null)
			{
				yield return SourceNodeId;
			}
			if(TargetNodeId != null)
			{
				yield return TargetNodeId;
			}
			if(StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		/// <summary>
		/// Returns the parent diagram's top-level nodes plus the GraphNodeViewModel elements held
		/// directly by each of them; deeper nesting is not reached. A diagram with two nodes, the
		/// first holding three node elements, returns five.
		/// </summary>
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel> GetAllNodes()
		{
			var nodes = ParentDiagram.Nodes.ToList();

			// Loops over a snapshot because the body appends to nodes; enumerating the list being
			// modified would throw InvalidOperationException, and the snapshot also keeps newly
			// added children from being scanned in turn.
			foreach (var diagramNode in nodes.ToList())
			{
				nodes.AddRange(diagramNode.Elements.OfType<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel>().ToList());
			}

			return nodes;
		}
		#endregion Methods
		#region Properties
		/// <summary>
		/// Maps the base semantic-element slot onto ItemFlowRelationship. Setting a view model of
		/// any other type throws InvalidCastException at the cast; null passes through and clears
		/// the relationship.
		/// </summary>
		public override Ixtevo.RiaFramework.RiaViewModel.ViewModel SemanticElement
		{
			get
			{
				return this.ItemFlowRelationship;
			}
			set
			{
				this.ItemFlowRelationship = (Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ItemFlowLinkSemanticViewModel)value;
			}
		}
		/// <summary>
		/// Setters of this form act only on a real change: they store the value, rerun Validate,
		/// then raise the change under the property's name as a string, which must match the
		/// property name exactly.
		/// </summary>
		public override bool IsEdgeLabelVisible
		{
			get
			{
				return _isEdgeLabelVisible;
			}
			set
			{
				if(_isEdgeLabelVisible != value)
				{
					var oldValue = _isEdgeLabelVisible;
					_isEdgeLabelVisible = value;
					Validate();
					FirePropertyChanged("IsEdgeLabelVisible");
				}
			}
		}
		public override bool IsSourceLabelVisible
		{
			get
			{
				return _isSourceLabelVisible;
			}
			set
			{
				if(_isSourceLabelVisible != value)
				{
					var oldValue = _isSourceLabelVisible;
					_isSourceLabelVisible = value;
					Validate();
					FirePropertyChanged("IsSourceLabelVisible");
				}
			}
		}
		public override bool IsTargetLabelVisible
		{
			get
			{
				return _isTargetLabelVisible;
			}
			set
			{
				if(_isTargetLabelVisible != value)
				{
					var oldValue = _isTargetLabelVisible;
					_isTargetLabelVisible = value;
					Validate();
					FirePropertyChanged("IsTargetLabelVisible");
				}
			}
		}
		/// <summary>
		/// String comparison is by value, so an equal string from another instance changes nothing;
		/// null and the empty string count as different values.
		/// </summary>
		public override string WaypointsAsString
		{
			get
			{
				return _waypointsAsString;
			}
			set
			{
				if(_waypointsAsString != value)
				{
					var oldValue = _waypointsAsString;
					_waypointsAsString = value;
					Validate();
					FirePropertyChanged("WaypointsAsString");
				}
			}
		}
		/// <summary>
		/// Doubles are compared with !=, so assigning NaN always counts as a change, since NaN
		/// never equals itself.
		/// </summary>
		public override double EdgeLabelX
		{
			get
			{
				return _edgeLabelX;
			}
			set
			{
				if(_edgeLabelX != value)
				{
					var oldValue = _edgeLabelX;
					_edgeLabelX = value;
					Validate();
					FirePropertyChanged("EdgeLabelX");
				}
			}
		}
		public override double EdgeLabelY
		{
			get
			{
				return _edgeLabelY;
			}
			set
			{
				if(_edgeLabelY != value)
				{
					var oldValue = _edgeLabelY;
					_edgeLabelY = value;
					Validate();
					FirePropertyChanged("EdgeLabelY");
				}
			}
		}
		public override double SourceLabelX
		{
			get
			{
				return _sourceLabelX;
			}
			set
			{
				if(_sourceLabelX != value)
				{
					var oldValue = _sourceLabelX;
					_sourceLabelX = value;
					Validate();
					FirePropertyChanged("SourceLabelX");
				}
			}
		}
		public override double SourceLabelY
		{
			get
			{
				return _sourceLabelY;
			}
			set
			{
				if(_sourceLabelY != value)
				{
					var oldValue = _sourceLabelY;
					_sourceLabelY = value;
					Validate();
					FirePropertyChanged("SourceLabelY");
				}
			}
		}
		public override double TargetLabelX
		{
			get
			{
				return _targetLabelX;
			}
			set
			{
				if(_targetLabelX != value)
				{
					var oldValue = _targetLabelX;
					_targetLabelX = value;
					Validate();
					FirePropertyChanged("TargetLabelX");
				}
			}
		}
		public override double TargetLabelY
		{
			get
			{
				return _targetLabelY;
			}
			set
			{
				if(_targetLabelY != value)
				{
					var oldValue = _targetLabelY;
					_targetLabelY = value;
					Validate();
					FirePropertyChanged("TargetLabelY");
				}
			}
		}
		public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchor
		{
			get
			{
				return _sourceLabelAnchor;
			}
			set
			{
				if(_sourceLabelAnchor != value)
				{
					var oldValue = _sourceLabelAnchor;
					_sourceLabelAnchor = value;
					Validate();
					FirePropertyChanged("SourceLabelAnchor");
				}
			}
		}
		public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind TargetLabelAnchor
		{
			get
			{
				return _targetLabelAnchor;
			}
			set
			{
				if(_targetLabelAnchor != value)
				{
					var oldValue = _targetLabelAnchor;
					_targetLabelAnchor = value;
					Validate();
					FirePropertyChanged("TargetLabelAnchor");
				}
			}
		}
		public override Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind EdgeLabelAnchor
		{
			get
			{
				return _edgeLabelAnchor;
			}
			set
			{
				if(_edgeLabelAnchor != value)
				{
					var oldValue = _edgeLabelAnchor;
					_edgeLabelAnchor = value;
					Validate();
					FirePropertyChanged("EdgeLabelAnchor");
				}
			}
		}
		/// <summary>
		/// The enum comparison is by underlying value, so assigning the same join kind again raises
		/// nothing.
		/// </summary>
		public override Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind
		{
			get
			{
				return _currentEdgeJoinKind;
			}
			set
			{
				if(_currentEdgeJoinKind != value)
				{
					var oldValue = _currentEdgeJoinKind;
					_currentEdgeJoinKind = value;
					Validate();
					FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}
		/// <summary>
		 /// The stereoTypeName of the ItemFlowLink.
	     /// This property is settable only internally.
		 /// </summary>
        public string StereoTypeName 
        {
            get
			{
				return _stereoTypeName;
			}
            // Unlike most setters here this one does not call Validate. Only code in the same
            // assembly can assign it, including CopyFromViewData.
            internal set
			{
				if(_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
        }
		public override Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId
		{
			get
			{
				return _sourceNodeId;
			}
			// The field is always replaced and Validate always runs, but the notification fires
			// only when the id changed apart from its version: null to non-null fires, null to
			// null does not, and a non-null old id fires when EqualsIgnoreVersion with the new
			// value is false.
			set
			{
				var oldValue = _sourceNodeId;
				_sourceNodeId = value;
				Validate();
				if((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
				{
					FirePropertyChanged("SourceNodeId");
				}
			}
		}
		public override Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId
		{
			get
			{
				return _targetNodeId;
			}
			set
			{
				var oldValue = _targetNodeId;
				_targetNodeId = value;
				Validate();
				if((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
				{
					FirePropertyChanged("TargetNodeId");
				}
			}
		}
		/// <summary>
		 /// The stereoTypeId of the ItemFlowLink.
		 /// </summary>
		public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				// Same version-ignoring rule as SourceNodeId, applied to the stereotype id.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		public override string SourceNodeIntermediaryId
		{
			get
			{
				return _sourceNodeIntermediaryId;
			}
			set
			{
				if(_sourceNodeIntermediaryId != value)
				{
					var oldValue = _sourceNodeIntermediaryId;
					_sourceNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged("SourceNodeIntermediaryId");
				}
			}
		}
		public override string TargetNodeIntermediaryId
		{
			get
			{
				return _targetNodeIntermediaryId;
			}
			set
			{
				if(_targetNodeIntermediaryId != value)
				{
					var oldValue = _targetNodeIntermediaryId;
					_targetNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged("TargetNodeIntermediaryId");
				}
			}
		}
		/// <summary>
		/// A change is decided by reference. A new non-null relationship gets this edge as parent
		/// before validation and notification. Assigning null leaves the previously held child
		/// untouched.
		/// </summary>
		public Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ItemFlowLinkSemanticViewModel ItemFlowRelationship
		{
			get
			{
				return _itemFlowRelationship;
			}
			set
			{
				if(_itemFlowRelationship != value)
				{
					_itemFlowRelationship = value;
					if(_itemFlowRelationship != null) 
					{
						_itemFlowRelationship.SetParentViewModel(this); 
					}
					Validate();
					FirePropertyChanged("ItemFlowRelationship");
				}
			}
		}
		public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel LinkEdgeLabelView
        {
            get
            {
                return _linkEdgeLabelView;
            }
            // Private, so within this class only CopyFromViewData assigns it. It parents a new
            // label view the same way ItemFlowRelationship does.
            private set
			{
				if(_linkEdgeLabelView != value)
				{
	                _linkEdgeLabelView = value;
	                if(_linkEdgeLabelView != null) 
	                {
	                     _linkEdgeLabelView.SetParentViewModel(this); 
	                }
	                Validate();
					FirePropertyChanged("LinkEdgeLabelView");
				}
            }
        }
		/// <summary>
		/// Validator for LinkEdgeLabelView; Validate calls it last.
		/// </summary>
		private void ValidateLinkEdgeLabelView()
		{
			string validationError = null;
			
			SetValidationError("LinkEdgeLabelView",validationError);
		}
		#endregion Properties
    }
}
