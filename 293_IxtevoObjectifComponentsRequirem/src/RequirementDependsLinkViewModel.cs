/*
 * View model for a dependency link drawn as a diagram edge between two nodes. It holds the route
 * (waypoints, join kind), label position, anchor and visibility, the stereotype, both endpoint ids
 * and two child view models: the semantic relationship and the edge label. CopyFromViewData loads
 * scalars through the setters and then obtains children from ViewModelFactory, while
 * CopyToViewData writes the editable values back. Setters store the value, run Validate over every
 * property and then notify, and the child setters also make this object the child's parent;
 * GetChildren and AddChild expose and attach the same two children.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    using System.Collections.Generic;
    using System.Collections;
    using System.Windows;
    using System.Runtime.CompilerServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

    
    /// <summary>
    /// Ties the model to RequirementDependsLinkViewData, the type both copy methods cast to, and
    /// declares the Generic and GenericDynamic command kinds combined as flags.
    /// </summary>
    [ViewModel(typeof(RequirementDependsLinkViewData))]
	 [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | 
      									SupportedExtendedViewModelCommandKind.GenericDynamic
      				     )]
    public class RequirementDependsLinkViewModel : Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel
    {
		
		/// <summary>
		/// Backing fields; the two child fields at the end are also written directly by AddChild,
		/// which bypasses the setters.
		/// </summary>
		private bool _isEdgeLabelVisible;
		private string _waypointsAsString;
		private double _edgeLabelX;
		private double _edgeLabelY;
		private LabelAnchorKind _edgeLabelAnchor;
		private EdgeJoinKind _currentEdgeJoinKind;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private EntityId _targetNodeId;
		private EntityId _sourceNodeId;
		private string _sourceNodeIntermediaryId;
		private string _targetNodeIntermediaryId;
		private RequirementDependsLinkSemanticViewModel _dependsReqRship;
		private LinkEdgeLabelViewModel _linkEdgeLabelView;

    
        /// <summary>
        /// Exposes the semantic relationship under the base edge property; assigning a value of any
        /// other view model type throws InvalidCastException.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return DependsReqRship; }
            set { DependsReqRship = (RequirementDependsLinkSemanticViewModel)value; }
        }
		public override bool IsEdgeLabelVisible 
		{
			get 
			{
				return _isEdgeLabelVisible;
			}
			set 
			{
				// Setting the same value again neither validates nor notifies; Validate runs
				// before the notification so validation state is already refreshed when listeners
				// hear of the change.
				if (_isEdgeLabelVisible != value)
				{
					var oldValue = _isEdgeLabelVisible;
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
					var oldValue = _waypointsAsString;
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
				// Doubles compare with !=, so assigning NaN over NaN still counts as a change and
				// validates and notifies each time.
				if (_edgeLabelX != value)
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
				if (_edgeLabelY != value)
				{
					var oldValue = _edgeLabelY;
					_edgeLabelY = value;
					Validate();
					FirePropertyChanged("EdgeLabelY");
				}
			}
		}
		public override LabelAnchorKind EdgeLabelAnchor 
		{
			get 
			{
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
		public override EdgeJoinKind CurrentEdgeJoinKind 
		{
			get 
			{
				return _currentEdgeJoinKind;
			}
			set 
			{
				if (_currentEdgeJoinKind != value)
				{
					var oldValue = _currentEdgeJoinKind;
					_currentEdgeJoinKind = value;
					Validate();
					FirePropertyChanged("CurrentEdgeJoinKind");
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
				// Unlike the string and value setters there is no equality guard, so Validate runs
				// on every assignment, even of an equal id.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// Notification follows only a move from null to an id or a change that
				// EqualsIgnoreVersion does not ignore; a version-only change is stored silently.
				if((oldValue == null && _stereoTypeId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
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
				// Same pattern as StereoTypeId: the endpoint id is always stored and validated,
				// and notified only on a change beyond its version.
				var oldValue = _targetNodeId;
				_targetNodeId = value;
				Validate();
				if((oldValue == null && _targetNodeId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
				{
					FirePropertyChanged("TargetNodeId");
				}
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
				var oldValue = _sourceNodeId;
				_sourceNodeId = value;
				Validate();
				if((oldValue == null && _sourceNodeId != null) 
				   || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
				{
					FirePropertyChanged("SourceNodeId");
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
				if (_sourceNodeIntermediaryId != value)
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
				if (_targetNodeIntermediaryId != value)
				{
					var oldValue = _targetNodeIntermediaryId;
					_targetNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged("TargetNodeIntermediaryId");
				}
			}
		}
		public RequirementDependsLinkSemanticViewModel DependsReqRship 
		{
    		get
    		{
				return _dependsReqRship;
			}
			set
			{
				// When a new child is assigned it is linked back to this edge through
				// SetParentViewModel before validation and notification; assigning null skips the
				// parent link.
				if (_dependsReqRship != value)
				{
					_dependsReqRship = value;
					if (_dependsReqRship != null)
					{
					    _dependsReqRship.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DependsReqRship");
				}
			}
		} 
		public LinkEdgeLabelViewModel LinkEdgeLabelView 
		{
    		get
    		{
				return _linkEdgeLabelView;
			}
			// Private, so only CopyFromViewData replaces the edge label child through this setter.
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
	
    
        // Validation
        protected override void Validate()
        {
            // Runs every per-property check in turn; each one passes a null error to
            // SetValidationError, so a full pass clears any error recorded for these property
            // names.
            ValidateSemanticElement();
            ValidateIsEdgeLabelVisible();
            ValidateWaypointsAsString();
            ValidateEdgeLabelX();
            ValidateEdgeLabelY();
            ValidateEdgeLabelAnchor();
            ValidateCurrentEdgeJoinKind();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateTargetNodeId();
            ValidateSourceNodeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateDependsReqRship();
            ValidateLinkEdgeLabelView();
        }

        /// <summary>
        /// Each Validate helper below follows the same pattern: a null error for one property name.
        /// </summary>
        private void ValidateSemanticElement()
        {
			string validationError = null;
            SetValidationError("SemanticElement", validationError);
        } 
        private void ValidateIsEdgeLabelVisible()
        {
			string validationError = null;
            SetValidationError("IsEdgeLabelVisible", validationError);
        } 
        private void ValidateWaypointsAsString()
        {
			string validationError = null;
            SetValidationError("WaypointsAsString", validationError);
        } 
        private void ValidateEdgeLabelX()
        {
			string validationError = null;
            SetValidationError("EdgeLabelX", validationError);
        } 
        private void ValidateEdgeLabelY()
        {
			string validationError = null;
            SetValidationError("EdgeLabelY", validationError);
        } 
        private void ValidateEdgeLabelAnchor()
        {
			string validationError = null;
            SetValidationError("EdgeLabelAnchor", validationError);
        } 
        private void ValidateCurrentEdgeJoinKind()
        {
			string validationError = null;
            SetValidationError("CurrentEdgeJoinKind", validationError);
        } 
        private void ValidateStereoTypeName()
        {
			string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        } 
        private void ValidateStereoTypeId()
        {
			string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        } 
        private void ValidateTargetNodeId()
        {
			string validationError = null;
            SetValidationError("TargetNodeId", validationError);
        } 
        private void ValidateSourceNodeId()
        {
			string validationError = null;
            SetValidationError("SourceNodeId", validationError);
        } 
        private void ValidateSourceNodeIntermediaryId()
        {
			string validationError = null;
            SetValidationError("SourceNodeIntermediaryId", validationError);
        } 
        private void ValidateTargetNodeIntermediaryId()
        {
			string validationError = null;
            SetValidationError("TargetNodeIntermediaryId", validationError);
        } 
        private void ValidateDependsReqRship()
        {
			string validationError = null;
            SetValidationError("DependsReqRship", validationError);
        } 
        private void ValidateLinkEdgeLabelView()
        {
			string validationError = null;
            SetValidationError("LinkEdgeLabelView", validationError);
        } 
		protected override List<ViewModel> GetChildren()
        {
            // Starts from the base class's children and appends the semantic relationship and the
            // edge label.
            List<ViewModel> children = base.GetChildren();
            
            children.Add(_dependsReqRship);
            children.Add(_linkEdgeLabelView);
			return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
        	// The matched child is written straight into its field, so no Validate and no
        	// notification happen here, unlike assignment through the property.
        	if (propertyName == "DependsReqRship")
        	{
				_dependsReqRship = (RequirementDependsLinkSemanticViewModel)childViewModel;
        	}
        	else
        	if (propertyName == "LinkEdgeLabelView")
        	{
				_linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
        	}
        	else
            {
                base.AddChild(childViewModel, propertyName);
            }
            
            // Runs for every branch, including children handled by the base class, so each
            // attached child ends up with this edge as parent.
            childViewModel.SetParentViewModel(this);
		}

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (RequirementDependsLinkViewData)viewData;
            
            // Scalar properties are copied first, each through its setter, so every changed value
            // validates and notifies.
            IsEdgeLabelVisible = data.IsEdgeLabelVisible;
            WaypointsAsString = data.WaypointsAsString;
            EdgeLabelX = data.EdgeLabelX;
            EdgeLabelY = data.EdgeLabelY;
            EdgeLabelAnchor = data.EdgeLabelAnchor;
            CurrentEdgeJoinKind = data.CurrentEdgeJoinKind;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            SourceNodeIntermediaryId = data.SourceNodeIntermediaryId;
            TargetNodeIntermediaryId = data.TargetNodeIntermediaryId;
            TargetNodeId = data.TargetNodeId;
            SourceNodeId = data.SourceNodeId;

			// A null semantic view data clears the child; otherwise ViewModelFactory returns the
			// child view model for that data with this edge as parent, and the setter links and
			// notifies only if the instance differs.
			DependsReqRship = data.DependsReqRship != null ? ViewModelFactory.GetOrCreate<RequirementDependsLinkSemanticViewModel>(this, data.DependsReqRship) : null;

			LinkEdgeLabelView = data.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, data.LinkEdgeLabelView) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // StereoTypeName and LinkEdgeLabelView are not written back, so they flow only from
            // view data into this model.
            var data = (RequirementDependsLinkViewData)viewData;
            
            data.IsEdgeLabelVisible = IsEdgeLabelVisible;
            data.WaypointsAsString = WaypointsAsString;
            data.EdgeLabelX = EdgeLabelX;
            data.EdgeLabelY = EdgeLabelY;
            data.EdgeLabelAnchor = EdgeLabelAnchor;
            data.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
            data.StereoTypeId = StereoTypeId;
            data.TargetNodeId = TargetNodeId;
            data.SourceNodeId = SourceNodeId;

            // The child's own view data is produced through GetViewData, so its state is copied
            // along with the edge.
            data.DependsReqRship = DependsReqRship != null ? DependsReqRship.GetViewData<RequirementDependsLinkSemanticViewData>() : null;

            data.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
            data.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
        }
        
		protected override IEnumerable<EntityId> GetObservedEntityIds()
	    {
	        // Yields lazily the model's own id, then the stereotype, target node and source node
	        // ids, skipping any that are null.
	        if (EntityId != null)
	        {
	            yield return EntityId;
	        }
            var id0 = StereoTypeId;
            if (id0 != null)
            {
	            yield return id0;
            }
            var id1 = TargetNodeId;
            if (id1 != null)
            {
	            yield return id1;
            }
            var id2 = SourceNodeId;
            if (id2 != null)
            {
	            yield return id2;
            }
	    }
    }
}
