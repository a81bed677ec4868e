/*
 * Diagram edge view model for a represents link between two nodes: CopyFromViewData loads layout,
 * endpoints, stereotype and two child view models from a RepresentsLinkViewData, and
 * CopyToViewData writes back layout, endpoints and the relationship's view data. Each setter that
 * changes a value stores it, reruns Validate over every property and then raises PropertyChanged.
 * The relationship and edge label children get this link as parent whether they arrive through
 * their setters or through AddChild, and GetChildren reports both. SemanticElement is another name
 * for RepresentsRship.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(RepresentsLinkViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class RepresentsLinkViewModel : GraphEdgeViewModel
	{
		public RepresentsLinkViewModel()
		{
		}
		
		private bool _isEdgeLabelVisible;
		public override bool IsEdgeLabelVisible
		{
			get { 
				return _isEdgeLabelVisible;
			}
			set 
			{
				if (_isEdgeLabelVisible != value)
				{
					var oldValue = _isEdgeLabelVisible;
					_isEdgeLabelVisible = value;
					Validate();
					FirePropertyChanged("IsEdgeLabelVisible");
				}
			}
		}
		
		private string _waypointsAsString;
		public override string WaypointsAsString
		{
			get { 
				return _waypointsAsString;
			}
			set 
			{
				if (_waypointsAsString != value)
				{
					var oldValue = _waypointsAsString;
					_waypointsAsString = value;
					Validate();
					FirePropertyChanged("WaypointsAsString");
				}
			}
		}
		
		private double _edgeLabelX;
		public override double EdgeLabelX
		{
			get { 
				return _edgeLabelX;
			}
			set 
			{
				if (_edgeLabelX != value)
				{
					var oldValue = _edgeLabelX;
					_edgeLabelX = value;
					Validate();
					FirePropertyChanged("EdgeLabelX");
				}
			}
		}
		
		private double _edgeLabelY;
		public override double EdgeLabelY
		{
			get { 
				return _edgeLabelY;
			}
			set 
			{
				if (_edgeLabelY != value)
				{
					var oldValue = _edgeLabelY;
					_edgeLabelY = value;
					Validate();
					FirePropertyChanged("EdgeLabelY");
				}
			}
		}
		
		private LabelAnchorKind _edgeLabelAnchor;
		public override LabelAnchorKind EdgeLabelAnchor
		{
			get { 
				return _edgeLabelAnchor;
			}
			set 
			{
				if (_edgeLabelAnchor != value)
				{
					var oldValue = _edgeLabelAnchor;
					_edgeLabelAnchor = value;
					Validate();
					FirePropertyChanged("EdgeLabelAnchor");
				}
			}
		}
		
		private EntityId _targetNodeId;
		public override EntityId TargetNodeId
		{
			get { 
				return _targetNodeId;
			}
			set 
			{
				// The field and validation are always updated; PropertyChanged fires only when the
				// node identity changes ignoring version, so assigning a newer version of the same
				// node is silent.
				var oldValue = _targetNodeId;
				_targetNodeId = value;
				Validate();
				if (oldValue == null && _targetNodeId != null || 
					oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))
				{
					FirePropertyChanged("TargetNodeId");
				}
			}
		}
		
		private EntityId _sourceNodeId;
		public override EntityId SourceNodeId
		{
			get { 
				return _sourceNodeId;
			}
			set 
			{
				// Same rule as TargetNodeId: always stored and revalidated, notified only on a
				// change of entity.
				var oldValue = _sourceNodeId;
				_sourceNodeId = value;
				Validate();
				if (oldValue == null && _sourceNodeId != null || 
					oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
				{
					FirePropertyChanged("SourceNodeId");
				}
			}
		}

		/// <summary>
		/// Runs every property check after any single change; each check builds no error, so each
		/// property is passed null through SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateIsEdgeLabelVisible();
			
			ValidateWaypointsAsString();
			
			ValidateEdgeLabelX();
			
			ValidateEdgeLabelY();
			
			ValidateEdgeLabelAnchor();
			
			ValidateTargetNodeId();
			
			ValidateSourceNodeId();
			
			ValidateStereoTypeName();
			
			ValidateStereoTypeId();
			
			ValidateSemanticElement();
			
			ValidateRepresentsRship();
			
			ValidateSourceNodeIntermediaryId();
			
			ValidateTargetNodeIntermediaryId();
			
			ValidateLinkEdgeLabelView();
		}
		
		private void ValidateIsEdgeLabelVisible()
		{
			string error = null;
			
			SetValidationError("IsEdgeLabelVisible", error);
		}
		
		private void ValidateWaypointsAsString()
		{
			string error = null;
			
			SetValidationError("WaypointsAsString", error);
		}
		
		private void ValidateEdgeLabelX()
		{
			string error = null;
			
			SetValidationError("EdgeLabelX", error);
		}
		
		private void ValidateEdgeLabelY()
		{
			string error = null;
			
			SetValidationError("EdgeLabelY", error);
		}
		
		private void ValidateEdgeLabelAnchor()
		{
			string error = null;
			
			SetValidationError("EdgeLabelAnchor", error);
		}
		
		private void ValidateTargetNodeId()
		{
			string error = null;
			
			SetValidationError("TargetNodeId", error);
		}
		
		private void ValidateSourceNodeId()
		{
			string error = null;
			
			SetValidationError("SourceNodeId", error);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			
			// Every assignment here goes through a setter, so loading revalidates and raises one
			// PropertyChanged per value that differs from the current one.
			RepresentsLinkViewData representsLink = (RepresentsLinkViewData) viewData;
			
			IsEdgeLabelVisible = representsLink.IsEdgeLabelVisible;
			
			WaypointsAsString = representsLink.WaypointsAsString;
			
			EdgeLabelX = representsLink.EdgeLabelX;
			
			EdgeLabelY = representsLink.EdgeLabelY;
			
			EdgeLabelAnchor = representsLink.EdgeLabelAnchor;
			
			TargetNodeId = representsLink.TargetNodeId;
			
			SourceNodeId = representsLink.SourceNodeId;
			
			// StereoTypeName has an internal setter and is taken only from view data;
			// CopyToViewData does not return it.
			StereoTypeName = representsLink.StereoTypeName;
			
			StereoTypeId = representsLink.StereoTypeId;
			
			SourceNodeIntermediaryId = representsLink.SourceNodeIntermediaryId;
			
			TargetNodeIntermediaryId = representsLink.TargetNodeIntermediaryId;
			
			// Child view data become view models through ViewModelFactory.GetOrCreate with this
			// link as owner; a missing child in the view data sets the property to null rather
			// than keeping the old child.
			RepresentsRship = representsLink.RepresentsRship != null ? ViewModelFactory.GetOrCreate<RepresentsLinkRepresentsRshipViewModel>(this, representsLink.RepresentsRship) : null;
			LinkEdgeLabelView = representsLink.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, representsLink.LinkEdgeLabelView) : null;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back layout, endpoints, stereotype id and intermediary ids. The relationship
			// child is turned back into view data through GetViewData, or null when unset; the
			// edge label view and stereotype name are not written.
			RepresentsLinkViewData representsLink = (RepresentsLinkViewData) viewData;
			
			representsLink.IsEdgeLabelVisible = IsEdgeLabelVisible;
			
			representsLink.WaypointsAsString = WaypointsAsString;
			
			representsLink.EdgeLabelX = EdgeLabelX;
			
			representsLink.EdgeLabelY = EdgeLabelY;
			
			representsLink.EdgeLabelAnchor = EdgeLabelAnchor;
			
			representsLink.TargetNodeId = TargetNodeId;
			
			representsLink.SourceNodeId = SourceNodeId;
			
			representsLink.StereoTypeId = StereoTypeId;
			
			representsLink.RepresentsRship = RepresentsRship != null ? RepresentsRship.GetViewData<RepresentsLinkRepresentsRshipViewData>() : null;
			
			representsLink.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			
			representsLink.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Observes the link itself, the target node, the source node and the stereotype, in
			// that order, skipping any id that is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (TargetNodeId != null)
			{
				yield return TargetNodeId;
			}
			if (SourceNodeId != null)
			{
				yield return SourceNodeId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		
		private string _stereoTypeName;
		public string StereoTypeName
		{
			get { 
				return _stereoTypeName;
			}
			internal set 
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { 
				return _stereoTypeId;
			}
			set 
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// Same identity-based notification as the endpoint ids: a newer version of the
				// same stereotype updates the field without an event.
				if (oldValue == null && _stereoTypeId != null || 
					oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			
			SetValidationError("StereoTypeName", error);
		}
		
		private void ValidateStereoTypeId()
		{
			string error = null;
			
			SetValidationError("StereoTypeId", error);
		}

		/// <summary>
		/// Aliases RepresentsRship: the getter returns it and the setter casts, so a view model of
		/// any other type throws InvalidCastException, while null clears the relationship.
		/// </summary>
		public override ViewModel SemanticElement
		{
			get
			{
				return RepresentsRship;
			}
			set
			{
				RepresentsRship = (RepresentsLinkRepresentsRshipViewModel) value;
			}
		}
		
		private RepresentsLinkRepresentsRshipViewModel _representsRship;
		public RepresentsLinkRepresentsRshipViewModel RepresentsRship
		{
			get { 
				return _representsRship;
			}
			set 
			{
				// A new non-null relationship is first given this link as parent, then the link
				// revalidates and notifies; setting null skips the parenting step.
				if (_representsRship != value)
				{
					_representsRship = value;
					if (_representsRship != null)
					{
						_representsRship.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("RepresentsRship");
				}
			}
		}

		private void ValidateSemanticElement()
		{
			string error = null;
			
			SetValidationError("SemanticElement", error);
		}
		
		private void ValidateRepresentsRship()
		{
			string error = null;
			
			SetValidationError("RepresentsRship", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Adds both child fields to the base list so callers of GetChildren reach the
			// relationship and the edge label as well as the base children.
			List<ViewModel> children = base.GetChildren();
			children.Add(_representsRship);
			children.Add(_linkEdgeLabelView);
			return children;
		}

		/// <summary>
		/// Attaches a child by property name: the two known names write the backing field directly,
		/// so no Validate or PropertyChanged happens, and any other name goes to the base class.
		/// Every child, including those handled by the base, is then parented to this link.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "RepresentsRship")
			{
				_representsRship = (RepresentsLinkRepresentsRshipViewModel) childViewModel;
			}
			else if (propertyName == "LinkEdgeLabelView")
			{
				_linkEdgeLabelView = (LinkEdgeLabelViewModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
		
		private string _sourceNodeIntermediaryId;
		public override string SourceNodeIntermediaryId
		{
			get { 
				return _sourceNodeIntermediaryId;
			}
			set 
			{
				if (_sourceNodeIntermediaryId != value)
				{
					var oldValue = _sourceNodeIntermediaryId;
					_sourceNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged("SourceNodeIntermediaryId");
				}
			}
		}
		
		private string _targetNodeIntermediaryId;
		public override string TargetNodeIntermediaryId
		{
			get { 
				return _targetNodeIntermediaryId;
			}
			set 
			{
				if (_targetNodeIntermediaryId != value)
				{
					var oldValue = _targetNodeIntermediaryId;
					_targetNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged("TargetNodeIntermediaryId");
				}
			}
		}

		private void ValidateSourceNodeIntermediaryId()
		{
			string error = null;
			
			SetValidationError("SourceNodeIntermediaryId", error);
		}
		
		private void ValidateTargetNodeIntermediaryId()
		{
			string error = null;
			
			SetValidationError("TargetNodeIntermediaryId", error);
		}
		
		private LinkEdgeLabelViewModel _linkEdgeLabelView;
		public LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get { 
				return _linkEdgeLabelView;
			}
			// Private setter: the edge label view is set only from view data in CopyFromViewData,
			// and it is never copied back.
			private set 
			{
				if (_linkEdgeLabelView != value)
				{
					_linkEdgeLabelView = value;
					if (_linkEdgeLabelView != null)
					{
						_linkEdgeLabelView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("LinkEdgeLabelView");
				}
			}
		}

		private void ValidateLinkEdgeLabelView()
		{
			string error = null;
			
			SetValidationError("LinkEdgeLabelView", error);
		}
	}
}
