/*
 * Holds the diagram state for one transition edge: label visibility, position and anchor,
 * waypoints as text, and the join kind. It also keeps the source and target node ids with their
 * intermediary ids, and a TransitionType semantic child that is also exposed as SemanticElement.
 * Most setters act only when the value changes. The node id setters always store and validate but
 * notify only when the id really differs, ignoring version. CopyFromViewData and CopyToViewData
 * map every property to and from the matching view data. GetObservedEntityIds reports the edge
 * together with both endpoint nodes.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ProcessStateMachineTransitionLinkViewData, the type
    /// that the copy methods cast to.
    /// </summary>
    [ViewModelAttribute(typeof(ProcessStateMachineTransitionLinkViewData))]
    public class ProcessStateMachineTransitionLinkViewModel : GraphEdgeViewModel
    {
        /// <summary>
        /// _transitionType is the only child view model. SemanticElement has no field of its own
        /// and reads and writes this one.
        /// </summary>
        private bool _isEdgeLabelVisible;
        private string _waypointsAsString;
        private double _edgeLabelX;
        private double _edgeLabelY;
        private LabelAnchorKind _edgeLabelAnchor;
        private EdgeJoinKind _currentEdgeJoinKind;
        private EntityId _sourceNodeId;
        private EntityId _targetNodeId;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        ProcessStateMachineTransitionLinkSemanticViewModel _transitionType;
    
        public override bool IsEdgeLabelVisible
        {
            get { return _isEdgeLabelVisible; }
            set {
                // Setting the current value again does nothing: no validation and no notification.
                if (_isEdgeLabelVisible != value)
                {
                    _isEdgeLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsEdgeLabelVisible");				
                }
            }
        }
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set {
                // String != compares contents, so assigning an equal string held in a different
                // instance is ignored.
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");				
                }
            }
        }
        public override double EdgeLabelX
        {
            get { return _edgeLabelX; }
            set {
                if (_edgeLabelX != value)
                {
                    _edgeLabelX = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelX");				
                }
            }
        }
        public override double EdgeLabelY
        {
            get { return _edgeLabelY; }
            set {
                if (_edgeLabelY != value)
                {
                    _edgeLabelY = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelY");				
                }
            }
        }
        public override LabelAnchorKind EdgeLabelAnchor
        {
            get { return _edgeLabelAnchor; }
            set {
                if (_edgeLabelAnchor != value)
                {
                    _edgeLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("EdgeLabelAnchor");				
                }
            }
        }
        public override EdgeJoinKind CurrentEdgeJoinKind
        {
            get { return _currentEdgeJoinKind; }
            set {
                if (_currentEdgeJoinKind != value)
                {
                    _currentEdgeJoinKind = value;
                    Validate();
                    FirePropertyChanged("CurrentEdgeJoinKind");				
                }
            }
        }
        /// <summary>
        /// Unlike the other setters, this one always stores the value and runs Validate, even when
        /// nothing changed. A notification is raised when the id goes from null to non-null, or
        /// when a non-null old id differs from the new one ignoring version. For example, replacing
        /// id A at version 1 with A at version 2 stores the new object silently. Setting null over
        /// null also raises nothing.
        /// </summary>
        public override EntityId SourceNodeId
        {
            get { return _sourceNodeId; }
            set {
                EntityId oldValue = _sourceNodeId;
                _sourceNodeId = value;
                Validate();
                if((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                {
                    FirePropertyChanged("SourceNodeId");
                }
            }
        }
        /// <summary>
        /// Follows the same rule as SourceNodeId: the value is always stored and validated, and
        /// notification fires only for null to non-null or for a version-insensitive difference.
        /// </summary>
        public override EntityId TargetNodeId
        {
            get { return _targetNodeId; }
            set {
                EntityId oldValue = _targetNodeId;
                _targetNodeId = value;
                Validate();
                if((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                {
                    FirePropertyChanged("TargetNodeId");
                }
            }
        }
        public override string SourceNodeIntermediaryId
        {
            get { return _sourceNodeIntermediaryId; }
            set {
                if (_sourceNodeIntermediaryId != value)
                {
                    _sourceNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("SourceNodeIntermediaryId");				
                }
            }
        }
        public override string TargetNodeIntermediaryId
        {
            get { return _targetNodeIntermediaryId; }
            set {
                if (_targetNodeIntermediaryId != value)
                {
                    _targetNodeIntermediaryId = value;
                    Validate();
                    FirePropertyChanged("TargetNodeIntermediaryId");				
                }
            }
        }

        /// <summary>
        /// TransitionType and SemanticElement are checked separately although both name the same
        /// child. Each check passes a null error, so none records an error.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsEdgeLabelVisible();
            ValidateWaypointsAsString();
            ValidateEdgeLabelX();
            ValidateEdgeLabelY();
            ValidateEdgeLabelAnchor();
            ValidateCurrentEdgeJoinKind();
            ValidateSourceNodeId();
            ValidateTargetNodeId();
            ValidateSourceNodeIntermediaryId();
            ValidateTargetNodeIntermediaryId();
            ValidateTransitionType();
            ValidateSemanticElement();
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
        private void ValidateCurrentEdgeJoinKind()
        {
            string error = null;
            SetValidationError("CurrentEdgeJoinKind", error);
        }
        private void ValidateSourceNodeId()
        {
            string error = null;
            SetValidationError("SourceNodeId", error);
        }
        private void ValidateTargetNodeId()
        {
            string error = null;
            SetValidationError("TargetNodeId", error);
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

        /// <summary>
        /// TransitionType is appended after the base children. When it is unset, the list gets a
        /// null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.Add(this._transitionType);
            return list;
        }

        /// <summary>
        /// The semantic child is matched under the name "TransitionType", not "SemanticElement",
        /// and assigned without validation or notification. Every child, matched or not, gets this
        /// edge as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "TransitionType")
            {
                _transitionType = (ProcessStateMachineTransitionLinkSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The view data is cast directly, so another ViewData type throws InvalidCastException.
        /// Node ids go through setters that notify only on a version-insensitive change. The
        /// explicit TransitionType notification after the setter fires on every copy, even when
        /// GetOrCreate returns the instance already held and the setter stays silent. When the
        /// setter did change the reference, listeners hear it twice.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProcessStateMachineTransitionLinkViewData processStateMachineTransitionLinkViewData = (ProcessStateMachineTransitionLinkViewData)viewData;
			this.IsEdgeLabelVisible = processStateMachineTransitionLinkViewData.IsEdgeLabelVisible;
			this.WaypointsAsString = processStateMachineTransitionLinkViewData.WaypointsAsString;
			this.EdgeLabelX = processStateMachineTransitionLinkViewData.EdgeLabelX;
			this.EdgeLabelY = processStateMachineTransitionLinkViewData.EdgeLabelY;
			this.EdgeLabelAnchor = processStateMachineTransitionLinkViewData.EdgeLabelAnchor;
			this.CurrentEdgeJoinKind = processStateMachineTransitionLinkViewData.CurrentEdgeJoinKind;
			this.SourceNodeId = processStateMachineTransitionLinkViewData.SourceNodeId;
			this.TargetNodeId = processStateMachineTransitionLinkViewData.TargetNodeId;
			this.SourceNodeIntermediaryId = processStateMachineTransitionLinkViewData.SourceNodeIntermediaryId;
			this.TargetNodeIntermediaryId = processStateMachineTransitionLinkViewData.TargetNodeIntermediaryId;
			this.TransitionType = processStateMachineTransitionLinkViewData.TransitionType != null ? ViewModelFactory.GetOrCreate<ProcessStateMachineTransitionLinkSemanticViewModel>(this, viewData: processStateMachineTransitionLinkViewData.TransitionType) : null;
            FirePropertyChanged("TransitionType");
        }

        /// <summary>
        /// TransitionType is written as its own view data, and an absent child becomes null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProcessStateMachineTransitionLinkViewData processStateMachineTransitionLinkViewData = (ProcessStateMachineTransitionLinkViewData)viewData;
			processStateMachineTransitionLinkViewData.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
			processStateMachineTransitionLinkViewData.WaypointsAsString = this.WaypointsAsString;
			processStateMachineTransitionLinkViewData.EdgeLabelX = this.EdgeLabelX;
			processStateMachineTransitionLinkViewData.EdgeLabelY = this.EdgeLabelY;
			processStateMachineTransitionLinkViewData.EdgeLabelAnchor = this.EdgeLabelAnchor;
			processStateMachineTransitionLinkViewData.CurrentEdgeJoinKind = this.CurrentEdgeJoinKind;
			processStateMachineTransitionLinkViewData.SourceNodeId = this.SourceNodeId;
			processStateMachineTransitionLinkViewData.TargetNodeId = this.TargetNodeId;
			processStateMachineTransitionLinkViewData.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
			processStateMachineTransitionLinkViewData.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
			processStateMachineTransitionLinkViewData.TransitionType = this.TransitionType != null ? this.TransitionType.GetViewData<ProcessStateMachineTransitionLinkSemanticViewData>() : null;
        }


      	/// <summary>
      	/// Ids are yielded in the order edge, source, target, and null ones are skipped. An edge
      	/// with both ends set yields three ids, while one without a target yields two.
      	/// </summary>
      	protected override IEnumerable<EntityId> GetObservedEntityIds()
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
		}

        /// <summary>
        /// Unlike the state node, the edge applies no defaults, so every field starts at its type's
        /// default until view data is copied in.
        /// </summary>
        public ProcessStateMachineTransitionLinkViewModel() : base()
        {
        }

        public ProcessStateMachineTransitionLinkSemanticViewModel TransitionType
        {
            get { return _transitionType; }
            set {
                // Comparison is by reference. A non-null child gets this edge as its parent, while
                // null is stored as is.
                if (!Object.ReferenceEquals(_transitionType, value))
                {
                    _transitionType = value;
                    if(_transitionType != null)
                    {
                        _transitionType.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("TransitionType");				
                }
            }
        }
        private void ValidateTransitionType()
        {
            string error = null;
            SetValidationError("TransitionType", error);
        }

        /// <summary>
        /// SemanticElement forwards to TransitionType, so any change through it notifies as
        /// "TransitionType", never as "SemanticElement". The cast in the setter throws
        /// InvalidCastException for a view model of another type, and null passes through.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return TransitionType; }
            set { TransitionType = (ProcessStateMachineTransitionLinkSemanticViewModel)value; }
        }
        private void ValidateSemanticElement()
        {
            string error = null;
            SetValidationError("SemanticElement", error);
        }

        /// <summary>
        /// This method raises a TransitionType notification without replacing the child, which lets
        /// code in the same assembly signal that the current child changed in place.
        /// </summary>
        internal void TransitionTypeUpdated()
		{
			FirePropertyChanged("TransitionType");
		}
    }
}
