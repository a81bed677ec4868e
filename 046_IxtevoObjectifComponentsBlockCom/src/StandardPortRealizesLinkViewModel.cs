/*
 * Presents a diagram edge backed by a StandardPortRealizesLinkViewData record. CopyFromViewData
 * pushes the record's values through the property setters, so each assignment reruns Validate and
 * may raise a change notification, and it turns the two nested records into child view models
 * through ViewModelFactory. CopyToViewData writes the values back into a record of the same type.
 * The semantic child and the edge label child are reached through their properties and also
 * through GetChildren and AddChild, which the base view model uses to walk and rebuild the tree.
 * GetObservedEntityIds and GetAllNodes tell the base edge class which entities to watch and which
 * diagram nodes it can connect.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// Edge view model bound to StandardPortRealizesLinkViewData by the attribute; it keeps its own
	/// backing field for each overridden edge property and routes the untyped SemanticElement to
	/// the typed StandardPortRealizesRelationship.
	/// </summary>
	[ViewModel(typeof(BlockViewDatas.StandardPortRealizesLinkViewData))]
  	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class StandardPortRealizesLinkViewModel : GraphEdgeViewModel
	{
		public StandardPortRealizesLinkViewModel()
		{
		}
		private EntityId _sourceNodeId;
		private EntityId _targetNodeId;
		private bool _isEdgeLabelVisible;
		private string _waypointsAsString;
		private double _edgeLabelX;
		private double _edgeLabelY;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _sourceNodeIntermediaryId;
		private string _targetNodeIntermediaryId;
		/// <summary>
		/// Typed semantic child, also exposed as SemanticElement and listed by GetChildren.
		/// </summary>
		private StandardPortRealizesLinkSemanticViewModel _standardPortRealizesRelationship;
		/// <summary>
		/// Label child, assigned through CopyFromViewData via the private setter or directly by
		/// AddChild.
		/// </summary>
		private LinkEdgeLabelViewModel _linkEdgeLabelView;
		public override ViewModel SemanticElement
		{
			get
			{
			    return StandardPortRealizesRelationship;
			}
			set
			{	
			    // The cast throws InvalidCastException for a view model of any other type; null
			    // passes the cast and clears the relationship.
			    StandardPortRealizesRelationship = (StandardPortRealizesLinkSemanticViewModel)value;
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
		        // The new id is stored and validated on every call, even when it matches the old
		        // one; only the notification depends on the comparison. Null to an id fires the
		        // event, null to null does not, and two ids that differ only in version count as
		        // equal, so a version-only change updates the field silently.
		        EntityId oldValue = _sourceNodeId;
		        _sourceNodeId = value;
		        Validate();
		
		        if ((oldValue == null) && (_sourceNodeId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
		        {
		            FirePropertyChanged("SourceNodeId");
		        }
		    }
		}
		
		public override EntityId TargetNodeId
		{
		    get
		    {
		        return _targetNodeId;
		    }
		    set
		    {
		        EntityId oldValue = _targetNodeId;
		        _targetNodeId = value;
		        Validate();
		
		        if ((oldValue == null) && (_targetNodeId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_targetNodeId))
		        {
		            FirePropertyChanged("TargetNodeId");
		        }
		    }
		}
		
		public override bool IsEdgeLabelVisible
		{
		    get
		    {
		        return _isEdgeLabelVisible;
		    }
		    set
		    {
		        // Only a real change validates and notifies, so CopyFromViewData assigning an
		        // unchanged value causes no event.
		        if (_isEdgeLabelVisible != value)
		        {
		            bool oldValue = _isEdgeLabelVisible;
		            _isEdgeLabelVisible = value;
		            Validate();
		
		            FirePropertyChanged("IsEdgeLabelVisible");
		        }
		    }
		}
		
		public override string WaypointsAsString
		{
		    get
		    {
		        return _waypointsAsString;
		    }
		    set
		    {
		        if (_waypointsAsString != value)
		        {
		            string oldValue = _waypointsAsString;
		            _waypointsAsString = value;
		            Validate();
		
		            FirePropertyChanged("WaypointsAsString");
		        }
		    }
		}
		
		public override double EdgeLabelX
		{
		    get
		    {
		        return _edgeLabelX;
		    }
		    set
		    {
		        // Plain != comparison: NaN never equals itself, so assigning NaN again still
		        // validates and notifies.
		        if (_edgeLabelX != value)
		        {
		            double oldValue = _edgeLabelX;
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
		        if (_edgeLabelY != value)
		        {
		            double oldValue = _edgeLabelY;
		            _edgeLabelY = value;
		            Validate();
		
		            FirePropertyChanged("EdgeLabelY");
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
			    // Unlike most setters here this one does not call Validate; being internal, the
			    // name is read-only outside the assembly.
			    if (_stereoTypeName != value)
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
		        return _stereoTypeId;
		    }
		    set
		    {
		        // Same rule as SourceNodeId: stored and validated always, announced only when the
		        // id changes ignoring version.
		        EntityId oldValue = _stereoTypeId;
		        _stereoTypeId = value;
		        Validate();
		
		        if ((oldValue == null) && (_stereoTypeId != null) || (oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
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
		        // String != compares by value, so the same text in a new string instance causes no
		        // validation or event.
		        if (_sourceNodeIntermediaryId != value)
		        {
		            string oldValue = _sourceNodeIntermediaryId;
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
		        if (_targetNodeIntermediaryId != value)
		        {
		            string oldValue = _targetNodeIntermediaryId;
		            _targetNodeIntermediaryId = value;
		            Validate();
		
		            FirePropertyChanged("TargetNodeIntermediaryId");
		        }
		    }
		}
		
		public StandardPortRealizesLinkSemanticViewModel StandardPortRealizesRelationship
		{
		    get
		    {
		        return _standardPortRealizesRelationship;
		    }
		    set
		    {
		        if (_standardPortRealizesRelationship != value)
		        {
		            _standardPortRealizesRelationship = value;
		            // The child learns its parent before Validate and the change event run, so
		            // handlers already see the link; a null child is simply stored.
		            if (_standardPortRealizesRelationship != null)
		            {
		                _standardPortRealizesRelationship.SetParentViewModel(this);
		            }
		
		            Validate();
		
		            FirePropertyChanged("StandardPortRealizesRelationship");
		        }
		    }
		}
		
		/// <summary>
		/// Runs one check per property, thirteen in all, in a fixed order; each passes a null
		/// message under its property name to SetValidationError.
		/// </summary>
		protected override void Validate()
		{
			ValidateSemanticElement();
			ValidateSourceNodeId();
			ValidateTargetNodeId();
			ValidateIsEdgeLabelVisible();
			ValidateWaypointsAsString();
			ValidateEdgeLabelX();
			ValidateEdgeLabelY();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidateStandardPortRealizesRelationship();
			ValidateLinkEdgeLabelView();
		}
			
		private void ValidateSemanticElement()
		{
			string errorMessage = null;
			SetValidationError("SemanticElement", errorMessage);
		}
		
		private void ValidateSourceNodeId()
		{
			string errorMessage = null;
			SetValidationError("SourceNodeId", errorMessage);
		}
		
		private void ValidateTargetNodeId()
		{
			string errorMessage = null;
			SetValidationError("TargetNodeId", errorMessage);
		}
		
		private void ValidateIsEdgeLabelVisible()
		{
			string errorMessage = null;
			SetValidationError("IsEdgeLabelVisible", errorMessage);
		}
		
		private void ValidateWaypointsAsString()
		{
			string errorMessage = null;
			SetValidationError("WaypointsAsString", errorMessage);
		}
		
		private void ValidateEdgeLabelX()
		{
			string errorMessage = null;
			SetValidationError("EdgeLabelX", errorMessage);
		}
		
		private void ValidateEdgeLabelY()
		{
			string errorMessage = null;
			SetValidationError("EdgeLabelY", errorMessage);
		}
	
		private void ValidateStereoTypeName()
		{
			string errorMessage = null;

			SetValidationError("StereoTypeName", errorMessage);
		}
		
		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}
		
		private void ValidateSourceNodeIntermediaryId()
		{
			string errorMessage = null;
			SetValidationError("SourceNodeIntermediaryId", errorMessage);
		}
		
		private void ValidateTargetNodeIntermediaryId()
		{
			string errorMessage = null;

			SetValidationError("TargetNodeIntermediaryId", errorMessage);
		}
		
		private void ValidateStandardPortRealizesRelationship()
		{
			string errorMessage = null;
			SetValidationError("StandardPortRealizesRelationship", errorMessage);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			// Starts from the base list and appends both children; a child that has not been set
			// is added as a null entry.
			List<ViewModel> children = base.GetChildren();
			children.Add(_standardPortRealizesRelationship);
			children.Add(_linkEdgeLabelView);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Writes the backing field directly instead of using the setter, so rebuilding the
			// tree runs no Validate and raises no change event.
			if (propertyName == "StandardPortRealizesRelationship")
			{
				_standardPortRealizesRelationship = (StandardPortRealizesLinkSemanticViewModel)childViewModel;
			}
			else if (propertyName == "LinkEdgeLabelView")
			{
				_linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every branch, including children handed to the base, so childViewModel must
			// not be null.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			BlockViewDatas.StandardPortRealizesLinkViewData standardPortRealizesLinkViewData = (BlockViewDatas.StandardPortRealizesLinkViewData)viewData;
			// Each assignment goes through a setter and may trigger Validate and a change event;
			// the intermediary ids are set before the endpoint ids, and the child view models
			// last.
			IsEdgeLabelVisible = standardPortRealizesLinkViewData.IsEdgeLabelVisible;
			WaypointsAsString = standardPortRealizesLinkViewData.WaypointsAsString;
			EdgeLabelX = standardPortRealizesLinkViewData.EdgeLabelX;
			EdgeLabelY = standardPortRealizesLinkViewData.EdgeLabelY;
			StereoTypeName = standardPortRealizesLinkViewData.StereoTypeName;
			StereoTypeId = standardPortRealizesLinkViewData.StereoTypeId;
			SourceNodeIntermediaryId = standardPortRealizesLinkViewData.SourceNodeIntermediaryId;
			TargetNodeIntermediaryId = standardPortRealizesLinkViewData.TargetNodeIntermediaryId;
			SourceNodeId = standardPortRealizesLinkViewData.SourceNodeId;
			TargetNodeId = standardPortRealizesLinkViewData.TargetNodeId;
			// A null record leaves the property null; otherwise the factory returns an existing or
			// new view model for the record with this edge as owner, and the setter then sets its
			// parent again.
			StandardPortRealizesRelationship = standardPortRealizesLinkViewData.StandardPortRealizesRelationship == null ? null : ViewModelFactory.GetOrCreate<StandardPortRealizesLinkSemanticViewModel>(this,standardPortRealizesLinkViewData.StandardPortRealizesRelationship);
			LinkEdgeLabelView = standardPortRealizesLinkViewData.LinkEdgeLabelView == null ? null : ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, standardPortRealizesLinkViewData.LinkEdgeLabelView);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// The cast requires the concrete record type and throws InvalidCastException for any
			// other ViewData.
			BlockViewDatas.StandardPortRealizesLinkViewData standardPortRealizesLinkViewData = (BlockViewDatas.StandardPortRealizesLinkViewData)viewData;
			standardPortRealizesLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
			standardPortRealizesLinkViewData.WaypointsAsString = WaypointsAsString;
			standardPortRealizesLinkViewData.EdgeLabelX = EdgeLabelX;
			standardPortRealizesLinkViewData.EdgeLabelY = EdgeLabelY;
			standardPortRealizesLinkViewData.StereoTypeId = StereoTypeId;
			standardPortRealizesLinkViewData.SourceNodeId = SourceNodeId;
			standardPortRealizesLinkViewData.TargetNodeId = TargetNodeId;
			// The child produces its own nested record; with no child the record gets null.
			standardPortRealizesLinkViewData.StandardPortRealizesRelationship = StandardPortRealizesRelationship == null ? null : StandardPortRealizesRelationship.GetViewData<BlockViewDatas.StandardPortRealizesLinkSemanticViewData>();
			standardPortRealizesLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			standardPortRealizesLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
		}

		/// <summary>
		/// Returns the diagram's top-level nodes plus their direct GraphNodeViewModel elements, one
		/// level deep. Example: top-level nodes A and B, A containing C, and C containing D, give
		/// A, B, C but not D.
		/// </summary>
		protected override List<GraphNodeViewModel> GetAllNodes()
		{
			List<GraphNodeViewModel> graphNodeElements = ParentDiagram.Nodes.ToList();
			// Looping over a ToList copy lets AddRange grow the list without invalidating the
			// enumerator and keeps the added nested nodes from being expanded again.
			foreach (GraphNodeViewModel graphNodeElement in graphNodeElements.ToList())
    			graphNodeElements.AddRange(graphNodeElement.Elements.OfType<GraphNodeViewModel>().ToList());
    		return graphNodeElements;
		}

		/// <summary>
		/// Lazily yields the edge's own id, then source, target and stereotype ids, skipping each
		/// null; with EntityId and StereoTypeId null and both endpoints set it yields two ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			    yield return EntityId;

            if (SourceNodeId != null)
                yield return SourceNodeId;

            if (TargetNodeId != null)
                yield return TargetNodeId;

            if (StereoTypeId != null)
                yield return StereoTypeId;
		}
		public LinkEdgeLabelViewModel LinkEdgeLabelView
		{
		    get
		    {
		        return _linkEdgeLabelView;
		    }
		    // Private setter, so outside code can read the label but not replace it.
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
			string errorMessage = null;
			SetValidationError("LinkEdgeLabelView", errorMessage);
		}
	}
}
