/*
 * Holds the state of a diagram edge as a view model: label visibility, positions and anchors,
 * waypoints, join kind, the ids of its end nodes and two child view models. CopyFromViewData fills
 * the properties from a GoalAndLinkViewData through their setters, so each changed value runs
 * Validate and raises PropertyChanged, and CopyToViewData writes them back. The base-class members
 * SemanticElement, TopmostSharedPart and CommonNodeId forward to GoalAndRelationship,
 * TopmostGoalAndSharedPart and CommonGoalNodeId, which share the same backing fields. GetChildren
 * and AddChild expose and take in the two children, and GetObservedEntityIds lists the entity ids
 * the view model watches.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// View model fpr GoalAndLink
	/// </summary>
	[ViewModel(typeof(GoalAndLinkViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class GoalAndLinkViewModel : GraphEdgeViewModel
	{
		/// <inheritdoc />
		public override ViewModel SemanticElement
		{
			// Reads and writes the same field as GoalAndRelationship. The setter's explicit cast
			// throws InvalidCastException for a non-null view model of another type, while null
			// passes through and clears the child.
			get { return GoalAndRelationship;}
			set { GoalAndRelationship = (GoalAndRelationshipViewModel)value;}
		}

		/// <summary>
		/// constructor
		/// </summary>
		public GoalAndLinkViewModel()
		{
			// The handler is attached to this instance's own event. Every change of
			// TopmostGoalAndSharedPart, including those made by CopyFromViewData, is therefore
			// followed by a second notification under the base-class name, and setting
			// TopmostSharedPart raises both names.
			PropertyChanged+= (sender, e) =>
			{
				if (e.PropertyName == nameof(TopmostGoalAndSharedPart))
				{
					// TopmostSharedPart is the new external interface for
					// common part for goal and collaboration
					FirePropertyChanged(nameof(TopmostSharedPart));
				}
			};
		}

		#region Properties

        private bool _isEdgeLabelVisible;
        /// <summary>
        /// Gets or sets the IsEdgeLabelVisible property.
        /// </summary>
		public override bool IsEdgeLabelVisible
		{
			get { return _isEdgeLabelVisible; }
			set 
			{
				// Only a real change goes on. Assigning the current value returns without
				// validating or notifying, so repeated assignments from CopyFromViewData stay
				// silent.
				if (_isEdgeLabelVisible != value)
				{
					var oldValue = _isEdgeLabelVisible;
					_isEdgeLabelVisible = value;
					// Validate re-checks every property, not just this one. It runs after the
					// field is updated and before the notification, so the validation state it
					// sets is already in place when listeners react.
					Validate(); 
					FirePropertyChanged("IsEdgeLabelVisible"); 
				} 
			}
		}

        private bool _isSourceLabelVisible;
        /// <summary>
        /// Gets or sets the IsSourceLabelVisible property.
        /// </summary>
		public override bool IsSourceLabelVisible
		{
			get { return _isSourceLabelVisible; }
			set 
			{
				if (_isSourceLabelVisible != value)
				{
					var oldValue = _isSourceLabelVisible;
					_isSourceLabelVisible = value;
					Validate(); 
					FirePropertyChanged("IsSourceLabelVisible"); 
				} 
			}
		}

        private bool _isTargetLabelVisible;
        /// <summary>
        /// Gets or sets the IsTargetLabelVisible property.
        /// </summary>
		public override bool IsTargetLabelVisible
		{
			get { return _isTargetLabelVisible; }
			set 
			{
				if (_isTargetLabelVisible != value)
				{
					var oldValue = _isTargetLabelVisible;
					_isTargetLabelVisible = value;
					Validate(); 
					FirePropertyChanged("IsTargetLabelVisible"); 
				} 
			}
		}

        /// <summary>
        /// Holds the waypoints as one string, copied unchanged to and from the view data; no
        /// parsing happens in this class.
        /// </summary>
        private string _waypointsAsString;
        /// <summary>
        /// Gets or sets the WaypointsAsString property.
        /// </summary>
		public override string WaypointsAsString
		{
			get { return _waypointsAsString; }
			set 
			{
				// Strings compare by value with !=, so an equal but distinct string instance does
				// not notify. Null and the empty string count as different, so switching between
				// them does notify.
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
        /// <summary>
        /// Gets or sets the EdgeLabelX property.
        /// </summary>
		public override double EdgeLabelX
		{
			get { return _edgeLabelX; }
			set 
			{
				// For doubles, != is true whenever either side is NaN, so assigning NaN notifies
				// every time even if the field already holds NaN. 0.0 and -0.0 compare equal, so
				// switching between them stays silent.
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
        /// <summary>
        /// Gets or sets the EdgeLabelY property.
        /// </summary>
		public override double EdgeLabelY
		{
			get { return _edgeLabelY; }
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

        private double _sourceLabelX;
        /// <summary>
        /// Gets or sets the SourceLabelX property.
        /// </summary>
		public override double SourceLabelX
		{
			get { return _sourceLabelX; }
			set 
			{
				if (_sourceLabelX != value)
				{
					var oldValue = _sourceLabelX;
					_sourceLabelX = value;
					Validate(); 
					FirePropertyChanged("SourceLabelX"); 
				} 
			}
		}

        private double _sourceLabelY;
        /// <summary>
        /// Gets or sets the SourceLabelY property.
        /// </summary>
		public override double SourceLabelY
		{
			get { return _sourceLabelY; }
			set 
			{
				if (_sourceLabelY != value)
				{
					var oldValue = _sourceLabelY;
					_sourceLabelY = value;
					Validate(); 
					FirePropertyChanged("SourceLabelY"); 
				} 
			}
		}

        private double _targetLabelX;
        /// <summary>
        /// Gets or sets the TargetLabelX property.
        /// </summary>
		public override double TargetLabelX
		{
			get { return _targetLabelX; }
			set 
			{
				if (_targetLabelX != value)
				{
					var oldValue = _targetLabelX;
					_targetLabelX = value;
					Validate(); 
					FirePropertyChanged("TargetLabelX"); 
				} 
			}
		}

        private double _targetLabelY;
        /// <summary>
        /// Gets or sets the TargetLabelY property.
        /// </summary>
		public override double TargetLabelY
		{
			get { return _targetLabelY; }
			set 
			{
				if (_targetLabelY != value)
				{
					var oldValue = _targetLabelY;
					_targetLabelY = value;
					Validate(); 
					FirePropertyChanged("TargetLabelY"); 
				} 
			}
		}

        private LabelAnchorKind _sourceLabelAnchor;
        /// <summary>
        /// Gets or sets the SourceLabelAnchor property.
        /// </summary>
		public override LabelAnchorKind SourceLabelAnchor
		{
			get { return _sourceLabelAnchor; }
			set 
			{
				// Enum values compare by their underlying number, and no range check is made. Any
				// integer cast to LabelAnchorKind is stored and announced.
				if (_sourceLabelAnchor != value)
				{
					var oldValue = _sourceLabelAnchor;
					_sourceLabelAnchor = value;
					Validate(); 
					FirePropertyChanged("SourceLabelAnchor"); 
				} 
			}
		}

        private LabelAnchorKind _targetLabelAnchor;
        /// <summary>
        /// Gets or sets the TargetLabelAnchor property.
        /// </summary>
		public override LabelAnchorKind TargetLabelAnchor
		{
			get { return _targetLabelAnchor; }
			set 
			{
				if (_targetLabelAnchor != value)
				{
					var oldValue = _targetLabelAnchor;
					_targetLabelAnchor = value;
					Validate(); 
					FirePropertyChanged("TargetLabelAnchor"); 
				} 
			}
		}

        private LabelAnchorKind _edgeLabelAnchor;
        /// <summary>
        /// Gets or sets the EdgeLabelAnchor property.
        /// </summary>
		public override LabelAnchorKind EdgeLabelAnchor
		{
			get { return _edgeLabelAnchor; }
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

        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Gets or sets the CurrentEdgeJoinKind property.
        /// </summary>
		public override EdgeJoinKind CurrentEdgeJoinKind
		{
			get { return _currentEdgeJoinKind; }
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

        private EntityId _sourceNodeId;
        /// <summary>
        /// Gets or sets the SourceNodeId property.
        /// </summary>
		public override EntityId SourceNodeId
		{
			get { return _sourceNodeId; }
			set 
			{
				// Unlike the value-typed setters, the id setters always store and validate. They
				// decide only whether to notify, and they use EqualsIgnoreVersion rather than !=
				// for that.
				var oldValue = _sourceNodeId;
				_sourceNodeId = value;
				Validate();
				// Notifies when the id goes from null to non-null, or when a non-null old id is
				// not EqualsIgnoreVersion to the new one. Example: null to X fires; X to a copy
				// that EqualsIgnoreVersion accepts stores the copy but fires nothing; null to null
				// fires nothing.
				if ((oldValue == null && _sourceNodeId != null)
				||  (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId))
				)
				{
					FirePropertyChanged("SourceNodeId");
				}
			}
		}

        private EntityId _targetNodeId;
        /// <summary>
        /// Gets or sets the TargetNodeId property.
        /// </summary>
		public override EntityId TargetNodeId
		{
			get { return _targetNodeId; }
			set 
			{
				var oldValue = _targetNodeId;
				_targetNodeId = value;
				// Same rule as SourceNodeId. The new id is kept even when no event fires, so
				// GetObservedEntityIds and CopyToViewData see it at once.
				Validate();
				if ((oldValue == null && _targetNodeId != null)
				||  (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId))
				)
				{
					FirePropertyChanged("TargetNodeId");
				}
			}
		}

        private string _sourceNodeIntermediaryId;
        /// <summary>
        /// Gets or sets the SourceNodeIntermediaryId property.
        /// </summary>
		public override string SourceNodeIntermediaryId
		{
			get { return _sourceNodeIntermediaryId; }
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
        /// <summary>
        /// Gets or sets the TargetNodeIntermediaryId property.
        /// </summary>
		public override string TargetNodeIntermediaryId
		{
			get { return _targetNodeIntermediaryId; }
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

        /// <summary>
        /// First owned child. It is listed in GetChildren and can be set through this property,
        /// SemanticElement, AddChild or CopyFromViewData.
        /// </summary>
        private GoalAndRelationshipViewModel _goalAndRelationship;
        /// <summary>
        /// Gets or sets the GoalAndRelationship property.
        /// </summary>
		public GoalAndRelationshipViewModel GoalAndRelationship
		{
			get { return _goalAndRelationship; }
			set 
			{
				// Passing the instance already held returns without re-parenting, validating or
				// notifying.
				if (_goalAndRelationship != value)
				{
					_goalAndRelationship = value;
					if (_goalAndRelationship != null)
					{
						// Attaches the incoming child to this view model. A null value skips this
						// and simply clears the child before validating and notifying.
						_goalAndRelationship.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("GoalAndRelationship");
				}
			}
		}

        private string _stereoTypeName;
        /// <summary>
        /// Gets or sets the StereoTypeName property.
        /// </summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			// The setter is internal and, unlike the others, calls no Validate. The value is read
			// in CopyFromViewData but not written back by CopyToViewData, so it travels only from
			// view data to view model.
			internal set 
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName"); 
				} 
			}
		}

		/// <inheritdoc />
		public override MultiEdgeSharedPartViewModel TopmostSharedPart
		{
			// Shares the TopmostGoalAndSharedPart field. The explicit cast throws
			// InvalidCastException for a non-null shared part of another type.
			get { return TopmostGoalAndSharedPart; }
			set { TopmostGoalAndSharedPart = (GoalAndSharedPartViewModel)value; }
		}

        private EntityId _stereoTypeId;
        /// <summary>
        /// Gets or sets the StereoTypeId property.
        /// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set 
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				// Follows the same null and EqualsIgnoreVersion rule as the node ids, and the
				// stored id is among those GetObservedEntityIds yields.
				if ((oldValue == null && _stereoTypeId != null)
				||  (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				)
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <inheritdoc />
		public override EntityId CommonNodeId
		{
			// Forwards to CommonGoalNodeId, so a change made through this property is announced
			// under the name CommonGoalNodeId, not CommonNodeId.
			get { return CommonGoalNodeId; }
			set { CommonGoalNodeId = value; }
		}

        private EntityId _commonGoalNodeId;
        /// <summary>
        /// Gets or sets the CommonGoalNodeId property.
        /// </summary>
		public EntityId CommonGoalNodeId
		{
			get { return _commonGoalNodeId; }
			set 
			{
				var oldValue = _commonGoalNodeId;
				_commonGoalNodeId = value;
				Validate();
				// Same notification rule as the other EntityId setters; the id is stored and
				// validated even when no event fires.
				if ((oldValue == null && _commonGoalNodeId != null)
				||  (oldValue != null && !oldValue.EqualsIgnoreVersion(_commonGoalNodeId))
				)
				{
					FirePropertyChanged("CommonGoalNodeId");
				}
			}
		}

        private string _commonNodeIntermediaryId;
        /// <summary>
        /// Gets or sets the CommonNodeIntermediaryId property.
        /// </summary>
		public override string CommonNodeIntermediaryId
		{
			get { return _commonNodeIntermediaryId; }
			set 
			{
				if (_commonNodeIntermediaryId != value)
				{
					var oldValue = _commonNodeIntermediaryId;
					_commonNodeIntermediaryId = value;
					Validate(); 
					FirePropertyChanged("CommonNodeIntermediaryId"); 
				} 
			}
		}

        /// <summary>
        /// Second owned child, also reached through TopmostSharedPart; GetChildren lists it after
        /// GoalAndRelationship.
        /// </summary>
        private GoalAndSharedPartViewModel _topmostGoalAndSharedPart;
        /// <summary>
        /// Gets or sets the TopmostGoalAndSharedPart property.
        /// </summary>
		public GoalAndSharedPartViewModel TopmostGoalAndSharedPart
		{
			get { return _topmostGoalAndSharedPart; }
			set 
			{
				if (_topmostGoalAndSharedPart != value)
				{
					_topmostGoalAndSharedPart = value;
					if (_topmostGoalAndSharedPart != null)
					{
						_topmostGoalAndSharedPart.SetParentViewModel(this);
					}
					Validate();
					// This notification also reaches the constructor's handler, which announces
					// the change again as TopmostSharedPart.
					FirePropertyChanged("TopmostGoalAndSharedPart");
				}
			}
		}
#endregion // Properties

#region Validation

		/// <inheritdoc/>
		protected override void Validate()
		{
			// Every setter except StereoTypeName calls this, so one change re-runs all property
			// validators in this fixed order. Each validator passes a null error for its property
			// name, so no rule on the values is enforced yet. A rule added to one of these methods
			// is checked after any property changes.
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
			ValidateSourceNodeId();
			ValidateTargetNodeId();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidateGoalAndRelationship();
			ValidateTopmostSharedPart();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateTopmostGoalAndSharedPart();
			ValidateCommonGoalNodeId();
			ValidateCommonNodeId();
			ValidateCommonNodeIntermediaryId();
		}

		/// <summary>
		/// The validators for SemanticElement, TopmostSharedPart and CommonNodeId report under
		/// those base-class names, although the values live in the typed properties they forward
		/// to.
		/// </summary>
		private void ValidateSemanticElement()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("SemanticElement", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateIsEdgeLabelVisible()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("IsEdgeLabelVisible", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateIsSourceLabelVisible()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("IsSourceLabelVisible", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateIsTargetLabelVisible()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("IsTargetLabelVisible", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateWaypointsAsString()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("WaypointsAsString", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateEdgeLabelX()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("EdgeLabelX", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateEdgeLabelY()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("EdgeLabelY", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateSourceLabelX()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("SourceLabelX", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateSourceLabelY()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("SourceLabelY", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTargetLabelX()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TargetLabelX", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTargetLabelY()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TargetLabelY", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateSourceLabelAnchor()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("SourceLabelAnchor", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTargetLabelAnchor()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TargetLabelAnchor", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateEdgeLabelAnchor()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("EdgeLabelAnchor", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateCurrentEdgeJoinKind()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("CurrentEdgeJoinKind", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateSourceNodeId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("SourceNodeId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTargetNodeId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TargetNodeId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateSourceNodeIntermediaryId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("SourceNodeIntermediaryId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTargetNodeIntermediaryId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TargetNodeIntermediaryId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateGoalAndRelationship()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("GoalAndRelationship", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTopmostSharedPart()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TopmostSharedPart", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateStereoTypeName()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("StereoTypeName", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateStereoTypeId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("StereoTypeId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateTopmostGoalAndSharedPart()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("TopmostGoalAndSharedPart", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateCommonGoalNodeId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("CommonGoalNodeId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateCommonNodeId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("CommonNodeId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
		private void ValidateCommonNodeIntermediaryId()
		{
			// ReSharper disable  RedundantAssignment 
			string validationError = null; 
			SetValidationError("CommonNodeIntermediaryId", validationError);
			// ReSharper restore RedundantAssignment
 		}
 
#endregion // Validation

#region Model tree management

		/// <inheritdoc />
		protected override List<ViewModel> GetChildren()
		{
			// Starts from the base list and appends both child fields as they are, so a missing
			// child appears as a null entry. The relationship always comes before the shared part.
			var children = base.GetChildren();

			children.Add(_goalAndRelationship);
			children.Add(_topmostGoalAndSharedPart);
			
			return children;
		}

		/// <inheritdoc />
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routes by property-name string, so these names must match exactly; any other name
			// goes to the base class. The fields are written directly, so unlike the setters no
			// Validate or PropertyChanged runs.
			if (propertyName == "GoalAndRelationship")
				_goalAndRelationship = (GoalAndRelationshipViewModel)childViewModel;
			
			else if (propertyName == "TopmostGoalAndSharedPart")
				_topmostGoalAndSharedPart = (GoalAndSharedPartViewModel)childViewModel;
			
			else
				base.AddChild(childViewModel, propertyName);

			// Runs for every child, whichever branch stored it, so childViewModel must not be null
			// or this call throws NullReferenceException.
			childViewModel.SetParentViewModel(this);
		}

#endregion

#region Copy from / to view data

		/// <inheritdoc />
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for view data of any other type. Every
			// assignment goes through a setter, so each changed property validates and notifies
			// one by one while this method runs.
			var vd = (GoalAndLinkViewData) viewData;

			IsEdgeLabelVisible = vd.IsEdgeLabelVisible;	
			IsSourceLabelVisible = vd.IsSourceLabelVisible;	
			IsTargetLabelVisible = vd.IsTargetLabelVisible;	
			WaypointsAsString = vd.WaypointsAsString;	
			EdgeLabelX = vd.EdgeLabelX;	
			EdgeLabelY = vd.EdgeLabelY;	
			SourceLabelX = vd.SourceLabelX;	
			SourceLabelY = vd.SourceLabelY;	
			TargetLabelX = vd.TargetLabelX;	
			TargetLabelY = vd.TargetLabelY;	
			SourceLabelAnchor = vd.SourceLabelAnchor;	
			TargetLabelAnchor = vd.TargetLabelAnchor;	
			EdgeLabelAnchor = vd.EdgeLabelAnchor;	
			CurrentEdgeJoinKind = vd.CurrentEdgeJoinKind;	
			// Intermediary ids are copied before the node ids and the children last. Listeners to
			// the node id events therefore already see the new intermediary ids.
			SourceNodeIntermediaryId = vd.SourceNodeIntermediaryId;	
			TargetNodeIntermediaryId = vd.TargetNodeIntermediaryId;	
			SourceNodeId = vd.SourceNodeId;	
			TargetNodeId = vd.TargetNodeId;	
			StereoTypeName = vd.StereoTypeName;	
			StereoTypeId = vd.StereoTypeId;	
			CommonGoalNodeId = vd.CommonGoalNodeId;	
			CommonNodeIntermediaryId = vd.CommonNodeIntermediaryId;	
			// A null child in the view data clears the property. Otherwise
			// ViewModelFactory.GetOrCreate receives this view model and the child view data, and
			// the setter then parents the result.
			GoalAndRelationship = vd.GoalAndRelationship == null ? null : ViewModelFactory.GetOrCreate<GoalAndRelationshipViewModel>(this, vd.GoalAndRelationship);
			TopmostGoalAndSharedPart = vd.TopmostGoalAndSharedPart == null ? null : ViewModelFactory.GetOrCreate<GoalAndSharedPartViewModel>(this, vd.TopmostGoalAndSharedPart);
		}

		/// <inheritdoc />
		protected override void CopyToViewData(ViewData viewData)
		{
			// Same cast as in CopyFromViewData. Values go straight from the properties into the
			// view data, with no events raised.
			var vd = (GoalAndLinkViewData) viewData;

			vd.IsEdgeLabelVisible = IsEdgeLabelVisible;
			vd.IsSourceLabelVisible = IsSourceLabelVisible;
			vd.IsTargetLabelVisible = IsTargetLabelVisible;
			vd.WaypointsAsString = WaypointsAsString;
			vd.EdgeLabelX = EdgeLabelX;
			vd.EdgeLabelY = EdgeLabelY;
			vd.SourceLabelX = SourceLabelX;
			vd.SourceLabelY = SourceLabelY;
			vd.TargetLabelX = TargetLabelX;
			vd.TargetLabelY = TargetLabelY;
			vd.SourceLabelAnchor = SourceLabelAnchor;
			vd.TargetLabelAnchor = TargetLabelAnchor;
			vd.EdgeLabelAnchor = EdgeLabelAnchor;
			vd.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
			vd.SourceNodeId = SourceNodeId;
			vd.TargetNodeId = TargetNodeId;
			vd.StereoTypeId = StereoTypeId;
			vd.CommonGoalNodeId = CommonGoalNodeId;
			// Each child is turned back into view data with GetViewData of its own view data type,
			// and an absent child becomes null in the view data.
			vd.GoalAndRelationship = GoalAndRelationship == null ? null : GoalAndRelationship.GetViewData<GoalAndRelationshipViewData>();
			vd.TopmostGoalAndSharedPart = TopmostGoalAndSharedPart == null ? null : TopmostGoalAndSharedPart.GetViewData<GoalAndSharedPartViewData>();
			vd.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			vd.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
			vd.CommonNodeIntermediaryId = CommonNodeIntermediaryId;
		}

		/// <inheritdoc />
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// This is an iterator, so nothing runs until enumeration, and each id is read at that
			// moment rather than when the method is called. Null ids are skipped and duplicates
			// are not removed, so a link whose source and target are the same id yields it twice.
			if (EntityId != null)
			{
				yield return EntityId; // observed entity is always the entity of the view model itself
			}
			if (SourceNodeId != null)
			{
				yield return SourceNodeId;
			}
			if (TargetNodeId != null)
			{
				yield return TargetNodeId;
			}
			// The stereotype and common node ids are watched too. The string intermediary ids and
			// the children's own ids are not listed here.
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			if (CommonGoalNodeId != null)
			{
				yield return CommonGoalNodeId;
			}
		}

#endregion 
	}
}
