/*
 * Holds one unique part of a multi-edge diagram element: waypoints, label visibility, position and
 * anchor, a stereotype id, a node id and one child GoalOrRelationshipViewModel, which also serves
 * as SemanticElement. The value setters store, validate and notify only on change. The id setters
 * judge change with EqualsIgnoreVersion. CopyFromViewData and CopyToViewData move these values
 * between the view model and GoalOrUniquePartViewData. GetObservedEntityIds tells the framework
 * which entities to watch.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using LabelAnchorKind = Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind;
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	[ViewModel(typeof (GoalOrUniquePartViewData))]
	public partial class GoalOrUniquePartViewModel
		: MultiEdgeUniquePartViewModel
	{
		/// <summary>
		/// Alias for GoalOrRelationship. The setter casts, so a value of another view model type
		/// throws InvalidCastException, while null passes through and clears the relationship.
		/// </summary>
		public override ViewModel SemanticElement 
		{
		    get
			{
				return GoalOrRelationship;
			}
			set
			{
				GoalOrRelationship = (GoalOrRelationshipViewModel) value;
			}
		}
		
		#region Constructors
		
        public GoalOrUniquePartViewModel()
        {
        }
        
		#endregion
		
		#region Properties
		
		private string _waypointsAsString;
		
		/// <summary>
		/// The setters of WaypointsAsString and of the four label properties below share one
		/// pattern: an equal value is ignored, and a new one is stored, validated and announced.
		/// </summary>
		public override string WaypointsAsString {
			get {
				return _waypointsAsString;
			}
			set {
				if (_waypointsAsString != value)
				{
					var oldValue = _waypointsAsString;
					
					_waypointsAsString = value;
					
					Validate();
					FirePropertyChanged("WaypointsAsString");
					
				}
			}
		}
		
		private bool _isUniqueLabelVisible;
		
		public override bool IsUniqueLabelVisible {
			get {
				return _isUniqueLabelVisible;
			}
			set {
				if (_isUniqueLabelVisible != value)
				{
					var oldValue = _isUniqueLabelVisible;
					
					_isUniqueLabelVisible = value;
					
					Validate();
					FirePropertyChanged("IsUniqueLabelVisible");
					
				}
			}
		}
		
		private double _uniqueLabelX;
		
		/// <summary>
		/// The double comparison means NaN never equals NaN, so each assignment of NaN counts as a
		/// change and notifies again.
		/// </summary>
		public override double UniqueLabelX {
			get {
				return _uniqueLabelX;
			}
			set {
				if (_uniqueLabelX != value)
				{
					var oldValue = _uniqueLabelX;
					
					_uniqueLabelX = value;
					
					Validate();
					FirePropertyChanged("UniqueLabelX");
					
				}
			}
		}
		
		private double _uniqueLabelY;
		
		public override double UniqueLabelY {
			get {
				return _uniqueLabelY;
			}
			set {
				if (_uniqueLabelY != value)
				{
					var oldValue = _uniqueLabelY;
					
					_uniqueLabelY = value;
					
					Validate();
					FirePropertyChanged("UniqueLabelY");
					
				}
			}
		}
		
		private LabelAnchorKind _uniqueLabelAnchor;
		
		public override LabelAnchorKind UniqueLabelAnchor {
			get {
				return _uniqueLabelAnchor;
			}
			set {
				if (_uniqueLabelAnchor != value)
				{
					var oldValue = _uniqueLabelAnchor;
					
					_uniqueLabelAnchor = value;
					
					Validate();
					FirePropertyChanged("UniqueLabelAnchor");
					
				}
			}
		}
		
		private EntityId _stereoTypeId;
		
		/// <summary>
		/// The setter is internal and does not call Validate. The field is always replaced, but the
		/// notification fires only on a change that ignores version. For example, null to an id
		/// notifies, null to null does not, and the same id with another version does not.
		/// </summary>
		public EntityId StereoTypeId {
			get {
				return _stereoTypeId;
			}
			internal set {
				var oldValue = _stereoTypeId;
				
				_stereoTypeId = value;
				
				if ((oldValue == null && _stereoTypeId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		private EntityId _uniqueNodeId;
		
		/// <summary>
		/// Unlike StereoTypeId, this setter always runs Validate, even when the id is unchanged. It
		/// notifies only on a version-insensitive change.
		/// </summary>
		public override EntityId UniqueNodeId {
			get {
				return _uniqueNodeId;
			}
			set {
				var oldValue = _uniqueNodeId;
				
				_uniqueNodeId = value;
				
				Validate();
				if ((oldValue == null && _uniqueNodeId != null) ||
				    (oldValue != null && !oldValue.EqualsIgnoreVersion(_uniqueNodeId)))
				{
					FirePropertyChanged("UniqueNodeId");
				}
			}
		}
		
			
		private GoalOrRelationshipViewModel _goalOrRelationship;
		
		public GoalOrRelationshipViewModel GoalOrRelationship 
		{
			get {
				return _goalOrRelationship;
			}
			// The comparison is by reference. A new non-null relationship is given this as its
			// parent before Validate and the notification run.
			set {
				if (_goalOrRelationship != value)
				{
					var oldValue = _goalOrRelationship;
					
					_goalOrRelationship = value;
					
					if (_goalOrRelationship != null)
					{
						_goalOrRelationship.SetParentViewModel(this);
					}
					
					Validate();
					FirePropertyChanged("GoalOrRelationship");
					
				}
			}
		}
			

		#endregion
		
		#region Validation

		/// <summary>
		/// Runs every property check, including UniqueNodeIntermediaryId from the partial class
		/// file.
		/// </summary>
		protected override void Validate()
		{
			ValidateSemanticElement();
			
			ValidateWaypointsAsString();
			ValidateIsUniqueLabelVisible();
			ValidateUniqueLabelX();
			ValidateUniqueLabelY();
			ValidateUniqueLabelAnchor();
			ValidateStereoTypeId();
			ValidateUniqueNodeId();
			ValidateGoalOrRelationship();
			
			ValidateUniqueNodeIntermediaryId();
		}

		private void ValidateSemanticElement()
		{
			string validationError = null;
			
			SetValidationError("SemanticElement", validationError);
		}

		private void ValidateWaypointsAsString()
		{
			string validationError = null;
			
			SetValidationError("WaypointsAsString", validationError);
		}

		private void ValidateIsUniqueLabelVisible()
		{
			string validationError = null;
			
			SetValidationError("IsUniqueLabelVisible", validationError);
		}

		private void ValidateUniqueLabelX()
		{
			string validationError = null;
			
			SetValidationError("UniqueLabelX", validationError);
		}

		private void ValidateUniqueLabelY()
		{
			string validationError = null;
			
			SetValidationError("UniqueLabelY", validationError);
		}

		private void ValidateUniqueLabelAnchor()
		{
			string validationError = null;
			
			SetValidationError("UniqueLabelAnchor", validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;
			
			SetValidationError("StereoTypeId", validationError);
		}

		private void ValidateUniqueNodeId()
		{
			string validationError = null;
			
			SetValidationError("UniqueNodeId", validationError);
		}
		
		private void ValidateGoalOrRelationship()
		{
			string validationError = null;
			
			SetValidationError("GoalOrRelationship", validationError);
		}		

		#endregion
		
		#region Children handling
		
		/// <summary>
		/// Appends the single relationship child after the base class's children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.Add(_goalOrRelationship);

			return result;
		}
		
		/// <summary>
		/// The relationship field is set directly, so this path runs no Validate and raises no
		/// notification. The parent link is still set for every branch.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "GoalOrRelationship")
			{
				_goalOrRelationship = (GoalOrRelationshipViewModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// Goes through the property setters, so each changed value validates and notifies. The
		/// relationship comes from ViewModelFactory.GetOrCreate with this as owner, and a null in
		/// the data gives a null relationship.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (GoalOrUniquePartViewData) viewData;
			
			WaypointsAsString = data.WaypointsAsString;
			IsUniqueLabelVisible = data.IsUniqueLabelVisible;
			UniqueLabelX = data.UniqueLabelX;
			UniqueLabelY = data.UniqueLabelY;
			UniqueLabelAnchor = data.UniqueLabelAnchor;
			StereoTypeId = data.StereoTypeId;
			UniqueNodeId = data.UniqueNodeId;
			UniqueNodeIntermediaryId = data.UniqueNodeIntermediaryId;
			GoalOrRelationship = data.GoalOrRelationship == null ? null : ViewModelFactory.GetOrCreate<GoalOrRelationshipViewModel>(this, data.GoalOrRelationship);
			
		}

		/// <summary>
		/// The relationship is written back as its own view data, or null when none is set.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (GoalOrUniquePartViewData) viewData;
			
			data.WaypointsAsString = WaypointsAsString;
			data.IsUniqueLabelVisible = IsUniqueLabelVisible;
			data.UniqueLabelX = UniqueLabelX;
			data.UniqueLabelY = UniqueLabelY;
			data.UniqueLabelAnchor = UniqueLabelAnchor;
			data.UniqueNodeId = UniqueNodeId;
			data.GoalOrRelationship = GoalOrRelationship == null ? null : GoalOrRelationship.GetViewData<GoalOrRelationshipViewData>();
			data.UniqueNodeIntermediaryId = UniqueNodeIntermediaryId;
			
		}
		
		#endregion
		
		#region Properties observed
		
		/// <summary>
		/// Yields up to three ids in a fixed order: own, stereotype, then node, skipping any that
		/// are null. With only UniqueNodeId set, exactly one id is yielded.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
			    yield return this.EntityId;
			}
			
			if (StereoTypeId != null)
			{
			    yield return StereoTypeId;
			}
			
			if (UniqueNodeId != null)
			{
			    yield return UniqueNodeId;
			}
		}

		#endregion
	}
}
