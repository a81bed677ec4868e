using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
[ViewModel(typeof(NeedsLinkViewData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]

	public class NeedsLinkViewModel : GraphEdgeViewModel
	{
		/// <summary>
		/// SemanticElement is the same object as NeedsRship. Setting it casts the value, so a view
		/// model of any other type throws InvalidCastException. Null is accepted and clears the
		/// relationship.
		/// </summary>
		public override ViewModel SemanticElement
		{
			get { return NeedsRship; }
			set { NeedsRship = (NeedsLinkNeedsRshipViewModel)value; }
		}
		public NeedsLinkViewModel()
		{
		}

		private bool _isEdgeLabelVisible;
		/// <summary>
		/// A boolean property indicating whether a text label associated with the edge is visible.
		///
		/// Use this property to show or hide the label based on user interactions or application logic.
		/// Typically bound to a visual toggle or condition in the UI layer.
		/// </summary>
		public override bool IsEdgeLabelVisible
		{
			get
			{
				return _isEdgeLabelVisible;
			}
			set
			{
				// The guard makes re-assigning the current value a no-op, which avoids redundant
				// validation and notification during CopyFromViewData.
				if ( _isEdgeLabelVisible != value )
				{
					_isEdgeLabelVisible = value;
			        Validate();
					base.FirePropertyChanged(nameof(IsEdgeLabelVisible));
				}
			}
		}
		private string _waypointsAsString;
		/// <summary>
		/// 
		///  Promoted from GraphEdgePart
		///  
		/// A comma-separated string of intermediate geometric points (waypoints) defining the path of an edge.
		///
		/// Use this property to query or update the edge's bend points as part of its visual geometry.
		/// Useful for custom rendering, persistence, or serialization of edge routing information.
		/// </summary>
		public override string WaypointsAsString
		{
			get
			{
				return _waypointsAsString;
			}
			set
			{
				if ( _waypointsAsString != value )
				{
					_waypointsAsString = value;
			        Validate();
					base.FirePropertyChanged(nameof(WaypointsAsString));
				}
			}
		}
		private double _edgeLabelX;
		/// <summary>
		/// 
		///  Promoted from GraphEdgePart
		///  
		/// The X-coordinate of the edge label's position.
		///
		/// Use this property to position the edge label horizontally within the diagram.
		/// </summary>
		public override double EdgeLabelX
		{
			get
			{
				return _edgeLabelX;
			}
			set
			{
				// Exact double comparison: any difference, however small, counts as a change and
				// triggers validation and notification.
				if ( _edgeLabelX != value )
				{
					_edgeLabelX = value;
			        Validate();
					base.FirePropertyChanged(nameof(EdgeLabelX));
				}
			}
		}
		private double _edgeLabelY;
		/// <summary>
		/// 
		///  Promoted from GraphEdgePart
		///  
		/// The Y-coordinate of the edge label's position.
		///
		/// Use this property to position the edge label vertically within the diagram.
		/// </summary>
		public override double EdgeLabelY
		{
			get
			{
				return _edgeLabelY;
			}
			set
			{
				if ( _edgeLabelY != value )
				{
					_edgeLabelY = value;
			        Validate();
					base.FirePropertyChanged(nameof(EdgeLabelY));
				}
			}
		}
		private LabelAnchorKind _edgeLabelAnchor;
		/// <summary>
		/// 
		///  Promoted from GraphEdgePart
		///  
		/// The anchor point of the edge label relative to its position.
		///
		/// Use this property to define how the label should be aligned relative to its X and Y coordinates.
		/// </summary>
		public override LabelAnchorKind EdgeLabelAnchor
		{
			get
			{
				return _edgeLabelAnchor;
			}
			set
			{
				if ( _edgeLabelAnchor != value )
				{
					_edgeLabelAnchor = value;
			        Validate();
					base.FirePropertyChanged(nameof(EdgeLabelAnchor));
				}
			}
		}
		private string _stereoTypeName;
		/// <summary>
		/// The name attribute of the referenced Stereotype.
		 /// 
		 /// Stereotype links indicate special handling that should be applied to the source element. This special 
		 /// handling is marked by an assigned stereotype.
		 /// 
		 /// If the stereotype relationship is absent, this attribute's value is null.
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			// Only code in this assembly can set the name. Unlike the other setters it does not
			// call Validate before notifying.
			internal set
			{
				if ( _stereoTypeName != value )
				{
					_stereoTypeName = value;
					base.FirePropertyChanged(nameof(StereoTypeName));				}
			}
		}
		public override EntityId SourceNodeId
		{
			get
			{
				return _sourceNodeId;
			}
			set
			{
				// Same pattern as the other id setters: store, validate, then notify only on a
				// version-insensitive change.
				var oldValue = _sourceNodeId;
				_sourceNodeId = value;
		        Validate();
				// The new id is stored and validated on every assignment. The change event fires
				// only when the id differs ignoring version, so a version-only update is kept
				// silently and bindings are not refreshed.
				if ( ( oldValue == null && _sourceNodeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId) ) )
				{
					base.FirePropertyChanged(nameof(SourceNodeId));				}
			}
		}
		private EntityId _sourceNodeId;
		/// <summary>
		///       Stereotype Id 
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
		        Validate();
				if ( ( oldValue == null && _stereoTypeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId) ) )
				{
					base.FirePropertyChanged(nameof(StereoTypeId));				}
			}
		}
		private EntityId _stereoTypeId;
		private NeedsLinkNeedsRshipViewModel _needsRship;
		/// <summary>
		/// 
		/// The association from a NeedsLink (edge) to a NeedsLinkNeedsRship (many association)
		/// </summary>
		public NeedsLinkNeedsRshipViewModel NeedsRship
		{
			get
			{
				return _needsRship;
			}
			set
			{
				// Reference comparison: assigning an equal but distinct instance still replaces
				// the child, re-parents it and notifies.
				if ( !ReferenceEquals(_needsRship, value) )
				{
					_needsRship = value;
					// Only a non-null child is re-parented. Clearing the child leaves the old
					// instance's parent pointer untouched.
					if ( _needsRship != null  ) 
					{
						_needsRship.SetParentViewModel(this);
							}
					Validate();
					base.FirePropertyChanged(nameof(NeedsRship));				}
			}
		}
		/// <summary>
		/// Every property setter calls this, so one property change re-runs all fourteen checks.
		/// Each check currently passes a null message, which clears any error recorded for that
		/// property.
		/// </summary>
		protected override void Validate()
		{
			ValidateSemanticElement();
			ValidateIsEdgeLabelVisible();
			ValidateWaypointsAsString();
			ValidateEdgeLabelX();
			ValidateEdgeLabelY();
			ValidateEdgeLabelAnchor();
			ValidateStereoTypeName();
			ValidateSourceNodeId();
			ValidateStereoTypeId();
			ValidateNeedsRship();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidateTargetNodeId();
			ValidateLinkEdgeLabelView();
		}
		private void ValidateSemanticElement()
		{
			string message = null;
			base.SetValidationError(nameof(SemanticElement), message);
		}
		private void ValidateIsEdgeLabelVisible()
		{
			string message = null;
			base.SetValidationError(nameof(IsEdgeLabelVisible), message);
		}
		private void ValidateWaypointsAsString()
		{
			string message = null;
			base.SetValidationError(nameof(WaypointsAsString), message);
		}
		private void ValidateEdgeLabelX()
		{
			string message = null;
			base.SetValidationError(nameof(EdgeLabelX), message);
		}
		private void ValidateEdgeLabelY()
		{
			string message = null;
			base.SetValidationError(nameof(EdgeLabelY), message);
		}
		private void ValidateEdgeLabelAnchor()
		{
			string message = null;
			base.SetValidationError(nameof(EdgeLabelAnchor), message);
		}
		private void ValidateStereoTypeName()
		{
			string message = null;
			base.SetValidationError(nameof(StereoTypeName), message);
		}
		private void ValidateTargetNodeId()
		{
			string message = null;
			base.SetValidationError(nameof(TargetNodeId), message);
		}
		private void ValidateStereoTypeId()
		{
			string message = null;
			base.SetValidationError(nameof(StereoTypeId), message);
		}
		private void ValidateNeedsRship()
		{
			string message = null;
			base.SetValidationError(nameof(NeedsRship), message);
		}
		/// <summary>
		/// Both child fields are appended as they are, so the list holds a null entry when either
		/// child is unset.
		/// </summary>
		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_needsRship);
			children.Add(_linkEdgeLabelView);
			return children;
		}
		/// <summary>
		/// The children are restored by assigning the backing fields directly, bypassing the
		/// setters. That means no Validate call and no change notification here. Every child,
		/// including those handled by the base class, gets this view model as parent afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case nameof(NeedsRship):
					_needsRship = (NeedsLinkNeedsRshipViewModel)childViewModel;
					break;
				case nameof(LinkEdgeLabelView):
					_linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
		/// <summary>
		/// Scalar and id values are applied before the child view models. Each assignment goes
		/// through its setter, so Validate and change events run once per changed value. The
		/// children are fetched or created through the factory with this edge as owner, and a null
		/// child in the view data clears the matching property.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var source =  (NeedsLinkViewData)viewData;
			this.IsEdgeLabelVisible = source.IsEdgeLabelVisible;
			this.WaypointsAsString = source.WaypointsAsString;
			this.EdgeLabelX = source.EdgeLabelX;
			this.EdgeLabelY = source.EdgeLabelY;
			this.EdgeLabelAnchor = source.EdgeLabelAnchor;
			this.StereoTypeName = source.StereoTypeName;
			this.SourceNodeId = source.SourceNodeId;
			this.StereoTypeId = source.StereoTypeId;
			this.SourceNodeIntermediaryId = source.SourceNodeIntermediaryId;
			this.TargetNodeIntermediaryId = source.TargetNodeIntermediaryId;
			this.TargetNodeId = source.TargetNodeId;
			// GetOrCreate may return an existing view model for the same data. The reference check
			// in the setter then skips re-parenting and notification.
			this.NeedsRship = source.NeedsRship != null ? ViewModelFactory.GetOrCreate<NeedsLinkNeedsRshipViewModel>(this, source.NeedsRship) : null;
			this.LinkEdgeLabelView = source.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, source.LinkEdgeLabelView) : null;
		}
		/// <summary>
		/// The stored fields are written back from the current property values. The relationship is
		/// converted back through its own GetViewData, and null stays null.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var target = (NeedsLinkViewData)viewData;
			target.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
			target.WaypointsAsString = this.WaypointsAsString;
			target.EdgeLabelX = this.EdgeLabelX;
			target.EdgeLabelY = this.EdgeLabelY;
			target.EdgeLabelAnchor = this.EdgeLabelAnchor;
			target.SourceNodeId = this.SourceNodeId;
			target.StereoTypeId = this.StereoTypeId;
			target.TargetNodeId = this.TargetNodeId;
			target.NeedsRship = this.NeedsRship != null ? this.NeedsRship.GetViewData<NeedsLinkNeedsRshipViewData>() : null;
			target.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
			target.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
		}
		/// <summary>
		/// Ids are yielded lazily in a fixed order: own id, source, stereotype, target. Nulls are
		/// skipped and duplicates are not filtered, so the same id may appear twice when a source
		/// and a target coincide.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ( EntityId != null )
			{
				yield return EntityId;
			}
			if ( SourceNodeId != null )
			{
				yield return SourceNodeId;
			}
			if ( StereoTypeId != null )
			{
				yield return StereoTypeId;
			}
			if ( TargetNodeId != null )
			{
				yield return TargetNodeId;
			}
		}
		private string _sourceNodeIntermediaryId;
		/// <summary>
		/// 
		///  Promoted from GraphEdgePart
		///  
		/// The identifier of the intermediary node where the edge's source connection is routed.
		///
		/// Use this property to determine or update which intermediary node is used at the source end of the edge.
		/// Useful for maintaining edge connectivity when passing through proxy or routing nodes.
		/// </summary>
		public override string SourceNodeIntermediaryId
		{
			get
			{
				return _sourceNodeIntermediaryId;
			}
			set
			{
				if ( _sourceNodeIntermediaryId != value )
				{
					_sourceNodeIntermediaryId = value;
			        Validate();
					base.FirePropertyChanged(nameof(SourceNodeIntermediaryId));
				}
			}
		}
		private string _targetNodeIntermediaryId;
		/// <summary>
		/// 
		///  Promoted from GraphEdgePart
		///  
		/// The identifier of the intermediary node where the edge's target connection is routed.
		///
		/// Use this property similarly to the source intermediary, but for the target end of the edge.
		/// </summary>
		public override string TargetNodeIntermediaryId
		{
			get
			{
				return _targetNodeIntermediaryId;
			}
			set
			{
				if ( _targetNodeIntermediaryId != value )
				{
					_targetNodeIntermediaryId = value;
			        Validate();
					base.FirePropertyChanged(nameof(TargetNodeIntermediaryId));
				}
			}
		}
		private void ValidateSourceNodeIntermediaryId()
		{
			string message = null;
			base.SetValidationError(nameof(SourceNodeIntermediaryId), message);
		}
		private void ValidateTargetNodeIntermediaryId()
		{
			string message = null;
			base.SetValidationError(nameof(TargetNodeIntermediaryId), message);
		}
		private void ValidateSourceNodeId()
		{
			string message = null;
			base.SetValidationError(nameof(SourceNodeId), message);
		}
		public override EntityId TargetNodeId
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
				// A move from null to an id notifies. A change between ids notifies only when
				// EqualsIgnoreVersion reports a difference.
				if ( ( oldValue == null && _targetNodeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId) ) )
				{
					base.FirePropertyChanged(nameof(TargetNodeId));				}
			}
		}
		private EntityId _targetNodeId;
		private LinkEdgeLabelViewModel _linkEdgeLabelView;
		/// <summary>
		///  Promoted from GraphEdgePart
		///  
		/// The label view associated with this edge.
		/// </summary>
		public LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get
			{
				return _linkEdgeLabelView;
			}
			// Private: the label view is assigned only while copying from view data.
			private set
			{
				if ( !ReferenceEquals(_linkEdgeLabelView, value) )
				{
					_linkEdgeLabelView = value;
					if ( _linkEdgeLabelView != null  ) 
					{
						_linkEdgeLabelView.SetParentViewModel(this);
							}
					Validate();
					base.FirePropertyChanged(nameof(LinkEdgeLabelView));				}
			}
		}
		private void ValidateLinkEdgeLabelView()
		{
			string message = null;
			base.SetValidationError(nameof(LinkEdgeLabelView), message);
		}
	}
}
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
/// <summary>
/// View model for the relationship between a context and an actor. It mirrors
/// ContextActorRelationshipViewData and validates every property after each change.
/// </summary>
[ViewModel(typeof(ContextActorRelationshipViewData))]
	public class ContextActorRelationshipViewModel : ValidatingViewModel
	{
		public ContextActorRelationshipViewModel()
		{
		}
		private string _name;
		/// <summary>
		/// The name attribute of the relationship.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if ( _name != value )
				{
					_name = value;
			        Validate();
					base.FirePropertyChanged(nameof(Name));
				}
			}
		}
		private string _stereoTypeName;
		/// <summary>
		/// The name attribute of the referenced Stereotype.
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			// Settable only within this assembly, and it notifies without re-running validation.
			internal set
			{
				if ( _stereoTypeName != value )
				{
					_stereoTypeName = value;
					base.FirePropertyChanged(nameof(StereoTypeName));				}
			}
		}
		public EntityId ActorId
		{
			get
			{
				return _actorId;
			}
			set
			{
				var oldValue = _actorId;
				_actorId = value;
		        Validate();
				// Assigning the same actor with a newer version updates the field without raising
				// ActorId.
				if ( ( oldValue == null && _actorId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_actorId) ) )
				{
					base.FirePropertyChanged(nameof(ActorId));				}
			}
		}
		private EntityId _actorId;
		/// <summary>
		///       Stereotype Id 
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
		        Validate();
				if ( ( oldValue == null && _stereoTypeId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId) ) )
				{
					base.FirePropertyChanged(nameof(StereoTypeId));				}
			}
		}
		private EntityId _stereoTypeId;
		public EntityId ServerElementId
		{
			get
			{
				return _serverElementId;
			}
			set
			{
				var oldValue = _serverElementId;
				_serverElementId = value;
		        Validate();
				if ( ( oldValue == null && _serverElementId != null ) || ( oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId) ) )
				{
					base.FirePropertyChanged(nameof(ServerElementId));				}
			}
		}
		private EntityId _serverElementId;
		/// <summary>
		/// Runs after every property change. All checks currently clear their errors, so the view
		/// model always reports itself as valid.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateActorId();
			ValidateStereoTypeId();
			ValidateServerElementId();
			ValidateIsQueryOnly();
			ValidateCaption();
		}
		private void ValidateName()
		{
			string message = null;
			base.SetValidationError(nameof(Name), message);
		}
		private void ValidateStereoTypeName()
		{
			string message = null;
			base.SetValidationError(nameof(StereoTypeName), message);
		}
		private void ValidateActorId()
		{
			string message = null;
			base.SetValidationError(nameof(ActorId), message);
		}
		private void ValidateStereoTypeId()
		{
			string message = null;
			base.SetValidationError(nameof(StereoTypeId), message);
		}
		private void ValidateServerElementId()
		{
			string message = null;
			base.SetValidationError(nameof(ServerElementId), message);
		}
		/// <summary>
		/// Values go through the public setters, so unchanged strings and flags raise no events,
		/// while each id assignment still triggers a validation pass.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var source =  (ContextActorRelationshipViewData)viewData;
			this.Name = source.Name;
			this.StereoTypeName = source.StereoTypeName;
			this.ActorId = source.ActorId;
			this.StereoTypeId = source.StereoTypeId;
			this.ServerElementId = source.ServerElementId;
			this.IsQueryOnly = source.IsQueryOnly;
			this.Caption = source.Caption;
		}
		/// <summary>
		/// Mirrors CopyFromViewData for the stored fields.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var target = (ContextActorRelationshipViewData)viewData;
			target.Name = this.Name;
			target.ActorId = this.ActorId;
			target.StereoTypeId = this.StereoTypeId;
			target.ServerElementId = this.ServerElementId;
			target.Caption = this.Caption;
			target.IsQueryOnly = this.IsQueryOnly;
		}
		/// <summary>
		/// Yields the non-null ids of this relationship, its actor, stereotype and server element,
		/// in that order. Repeated ids are yielded again.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ( EntityId != null )
			{
				yield return EntityId;
			}
			if ( ActorId != null )
			{
				yield return ActorId;
			}
			if ( StereoTypeId != null )
			{
				yield return StereoTypeId;
			}
			if ( ServerElementId != null )
			{
				yield return ServerElementId;
			}
		}
		private bool _isQueryOnly;
		/// <summary>
		/// Is set true if the service can be executed interactively without notifying other users.
		/// </summary>
		public bool IsQueryOnly
		{
			get
			{
				return _isQueryOnly;
			}
			set
			{
				if ( _isQueryOnly != value )
				{
					_isQueryOnly = value;
			        Validate();
					base.FirePropertyChanged(nameof(IsQueryOnly));
				}
			}
		}
		private void ValidateIsQueryOnly()
		{
			string message = null;
			base.SetValidationError(nameof(IsQueryOnly), message);
		}
		private string _caption;
		/// <summary>
		/// The caption of the requirement (Title).
		/// </summary>
		public string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				if ( _caption != value )
				{
					_caption = value;
			        Validate();
					base.FirePropertyChanged(nameof(Caption));
				}
			}
		}
		private void ValidateCaption()
		{
			string message = null;
			base.SetValidationError(nameof(Caption), message);
		}
	}
}
