/*
 * Holds the editable state of a diagram edge for a class aggregation link: label visibility,
 * positions and anchors, waypoints, join kind, node ids and a set of child view models.
 * CopyFromViewData fills it from a ClassAggregationLinkViewData, turning each non-null child view
 * data into a child view model through ViewModelFactory.GetOrCreate, and CopyToViewData writes
 * values back. Most setters skip equal values, store the new one, rerun Validate and then raise a
 * change notification by property name, while the entity-id setters decide on notifying with
 * EqualsIgnoreVersion. Child view models receive this instance as parent whenever they are
 * assigned through a setter or AddChild. Several base-typed overrides (CommonNodeId,
 * SemanticElement, TopmostSharedPart) are aliases over the class's own fields.
 */
#region Using Directives

using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion Using Directives

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// The attribute names ClassAggregationLinkViewData, the same type that CopyFromViewData and
	/// CopyToViewData cast their argument to, so passing any other view data type there throws
	/// InvalidCastException.
	/// </summary>
	[ViewModel( typeof( ClassAggregationLinkViewData ) )]
	[ViewModelCommandSettingsAttribute( SupportedExtendedViewModelCommandKind.Generic )]
	public class ClassAggregationLinkViewModel : GraphEdgeViewModel
	{
		/// <summary>
		/// Subscribes to this instance's own PropertyChanged so that a change under one name can be
		/// re-announced under another.
		/// </summary>
		public ClassAggregationLinkViewModel()
		{
			PropertyChanged += ( sender, e ) =>
				{
					// TopmostSharedPart reads and writes the TopmostAggrSharedPart field, so
					// listeners bound to the base property name would otherwise miss changes.
					// Example: assigning TopmostSharedPart casts and sets TopmostAggrSharedPart,
					// which fires "TopmostAggrSharedPart", and this handler then fires
					// "TopmostSharedPart".
					if( e.PropertyName == "TopmostAggrSharedPart" )
					{
						FirePropertyChanged( "TopmostSharedPart" );
					}
				};
		}

		#region IsEdgeLabelVisible

		private bool _isEdgeLabelVisible;
		/// <summary>
		/// Assigning the current value does nothing; a real change stores the value, reruns
		/// Validate and only then notifies, so listeners see refreshed validation state.
		/// </summary>
		public override bool IsEdgeLabelVisible
		{
			get
			{
				return _isEdgeLabelVisible;
			}
			set
			{
				if( _isEdgeLabelVisible != value )
				{
					bool oldValue = _isEdgeLabelVisible;
					_isEdgeLabelVisible = value;
					Validate();
					FirePropertyChanged( "IsEdgeLabelVisible" );
				}
			}
		}

		#endregion IsEdgeLabelVisible

		#region IsSourceLabelVisible

		private bool _isSourceLabelVisible;
		public override bool IsSourceLabelVisible
		{
			get
			{
				return _isSourceLabelVisible;
			}
			set
			{
				if( _isSourceLabelVisible != value )
				{
					bool oldValue = _isSourceLabelVisible;
					_isSourceLabelVisible = value;
					Validate();
					FirePropertyChanged( "IsSourceLabelVisible" );
				}
			}
		}

		#endregion IsSourceLabelVisible

		#region IsTargetLabelVisible

		private bool _isTargetLabelVisible;
		public override bool IsTargetLabelVisible
		{
			get
			{
				return _isTargetLabelVisible;
			}
			set
			{
				if( _isTargetLabelVisible != value )
				{
					bool oldValue = _isTargetLabelVisible;
					_isTargetLabelVisible = value;
					Validate();
					FirePropertyChanged( "IsTargetLabelVisible" );
				}
			}
		}

		#endregion IsTargetLabelVisible

		#region WaypointsAsString

		private string _waypointsAsString;
		/// <summary>
		/// String comparison with != is by value in C#, so assigning an equal string held in a
		/// different instance is ignored, while switching between null and an empty string counts
		/// as a change.
		/// </summary>
		public override string WaypointsAsString
		{
			get
			{
				return _waypointsAsString;
			}
			set
			{
				if( _waypointsAsString != value )
				{
					string oldValue = _waypointsAsString;
					_waypointsAsString = value;
					Validate();
					FirePropertyChanged( "WaypointsAsString" );
				}
			}
		}

		#endregion WaypointsAsString

		#region EdgeLabelX

		private double _edgeLabelX;
		/// <summary>
		/// Doubles are compared with !=, so assigning NaN when the field already holds NaN still
		/// counts as a change and notifies again, since NaN never equals itself.
		/// </summary>
		public override double EdgeLabelX
		{
			get
			{
				return _edgeLabelX;
			}
			set
			{
				if( _edgeLabelX != value )
				{
					double oldValue = _edgeLabelX;
					_edgeLabelX = value;
					Validate();
					FirePropertyChanged( "EdgeLabelX" );
				}
			}
		}

		#endregion EdgeLabelX

		#region EdgeLabelY

		private double _edgeLabelY;
		public override double EdgeLabelY
		{
			get
			{
				return _edgeLabelY;
			}
			set
			{
				if( _edgeLabelY != value )
				{
					double oldValue = _edgeLabelY;
					_edgeLabelY = value;
					Validate();
					FirePropertyChanged( "EdgeLabelY" );
				}
			}
		}

		#endregion EdgeLabelY

		#region SourceLabelX

		private double _sourceLabelX;
		public override double SourceLabelX
		{
			get
			{
				return _sourceLabelX;
			}
			set
			{
				if( _sourceLabelX != value )
				{
					double oldValue = _sourceLabelX;
					_sourceLabelX = value;
					Validate();
					FirePropertyChanged( "SourceLabelX" );
				}
			}
		}

		#endregion SourceLabelX

		#region SourceLabelY

		private double _sourceLabelY;
		public override double SourceLabelY
		{
			get
			{
				return _sourceLabelY;
			}
			set
			{
				if( _sourceLabelY != value )
				{
					double oldValue = _sourceLabelY;
					_sourceLabelY = value;
					Validate();
					FirePropertyChanged( "SourceLabelY" );
				}
			}
		}

		#endregion SourceLabelY

		#region TargetLabelX

		private double _targetLabelX;
		public override double TargetLabelX
		{
			get
			{
				return _targetLabelX;
			}
			set
			{
				if( _targetLabelX != value )
				{
					double oldValue = _targetLabelX;
					_targetLabelX = value;
					Validate();
					FirePropertyChanged( "TargetLabelX" );
				}
			}
		}

		#endregion TargetLabelX

		#region TargetLabelY

		private double _targetLabelY;
		public override double TargetLabelY
		{
			get
			{
				return _targetLabelY;
			}
			set
			{
				if( _targetLabelY != value )
				{
					double oldValue = _targetLabelY;
					_targetLabelY = value;
					Validate();
					FirePropertyChanged( "TargetLabelY" );
				}
			}
		}

		#endregion TargetLabelY

		#region SourceLabelAnchor

		private LabelAnchorKind _sourceLabelAnchor;
		/// <summary>
		/// Enum anchors follow the same pattern; comparison is by underlying value.
		/// </summary>
		public override LabelAnchorKind SourceLabelAnchor
		{
			get
			{
				return _sourceLabelAnchor;
			}
			set
			{
				if( _sourceLabelAnchor != value )
				{
					var oldValue = _sourceLabelAnchor;
					_sourceLabelAnchor = value;
					Validate();
					FirePropertyChanged( "SourceLabelAnchor" );
				}
			}
		}

		#endregion SourceLabelAnchor

		#region TargetLabelAnchor

		private LabelAnchorKind _targetLabelAnchor;
		public override LabelAnchorKind TargetLabelAnchor
		{
			get
			{
				return _targetLabelAnchor;
			}
			set
			{
				if( _targetLabelAnchor != value )
				{
					var oldValue = _targetLabelAnchor;
					_targetLabelAnchor = value;
					Validate();
					FirePropertyChanged( "TargetLabelAnchor" );
				}
			}
		}

		#endregion TargetLabelAnchor

		#region EdgeLabelAnchor

		private LabelAnchorKind _edgeLabelAnchor;
		public override LabelAnchorKind EdgeLabelAnchor
		{
			get
			{
				return _edgeLabelAnchor;
			}
			set
			{
				if( _edgeLabelAnchor != value )
				{
					var oldValue = _edgeLabelAnchor;
					_edgeLabelAnchor = value;
					Validate();
					FirePropertyChanged( "EdgeLabelAnchor" );
				}
			}
		}

		#endregion EdgeLabelAnchor

		#region CurrentEdgeJoinKind

		private EdgeJoinKind _currentEdgeJoinKind;
		/// <summary>
		/// The join kind follows the same store, validate, notify order as the other scalar
		/// setters.
		/// </summary>
		public override EdgeJoinKind CurrentEdgeJoinKind
		{
			get
			{
				return _currentEdgeJoinKind;
			}
			set
			{
				if( _currentEdgeJoinKind != value )
				{
					EdgeJoinKind oldValue = _currentEdgeJoinKind;
					_currentEdgeJoinKind = value;
					Validate();
					FirePropertyChanged( "CurrentEdgeJoinKind" );
				}
			}
		}

		#endregion CurrentEdgeJoinKind

		#region StereoTypeId

		private EntityId _stereoTypeId;
		/// <summary>
		/// The internal setter always stores the new id but notifies only when the entity differs,
		/// ignoring version: null to null raises nothing, null to an id raises, and the same entity
		/// with a new version is stored silently. Unlike most setters it does not call Validate.
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if( ( oldValue == null && _stereoTypeId != null ) ||
					( oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
				{
					FirePropertyChanged( "StereoTypeId" );
				}
			}
		}

		#endregion StereoTypeId

		#region Aggregation

		private ClassAggregationLinkSemanticViewModel _aggregation;
		/// <summary>
		/// A new non-null semantic view model gets this instance as parent before Validate and the
		/// notification run; assigning null just clears the field.
		/// </summary>
		public ClassAggregationLinkSemanticViewModel Aggregation
		{
			get
			{
				return _aggregation;
			}
			set
			{
				if( _aggregation != value )
				{
					_aggregation = value;
					if( _aggregation != null )
					{
						_aggregation.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "Aggregation" );
				}
			}
		}

		#endregion Aggregation

		/// <summary>
		/// Reruns every per-property validator in a fixed order, including those for base-declared
		/// properties such as SourceNodeId and SemanticElement. Since most setters call it, one
		/// property change reruns all of them.
		/// </summary>
		protected override void Validate()
		{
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
			ValidateStereoTypeId();
			ValidateAggregation();
			ValidateSourceNodeId();
			ValidateTargetNodeId();
			ValidateStereoTypeName();
			ValidateTopmostAggrSharedPart();
			ValidateCommonClassNodeId();
			ValidateCommonNodeId();
			ValidateSemanticElement();
			ValidateTopmostSharedPart();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidateLinkTargetLabelView();
			ValidateLinkSourceLabelView();
			ValidateLinkEdgeLabelView();
			ValidateTopmostLabelView();
		}

		/// <summary>
		/// Each validator passes null as the error for its property name to SetValidationError; a
		/// rule would set a message in the local before that call.
		/// </summary>
		private void ValidateIsEdgeLabelVisible()
		{
			string validationErrorForIsEdgeLabelVisible = null;
			SetValidationError( "IsEdgeLabelVisible", validationErrorForIsEdgeLabelVisible );
		}

		private void ValidateIsSourceLabelVisible()
		{
			string validationErrorForIsSourceLabelVisible = null;
			SetValidationError( "IsSourceLabelVisible", validationErrorForIsSourceLabelVisible );
		}

		private void ValidateIsTargetLabelVisible()
		{
			string validationErrorForIsTargetLabelVisible = null;
			SetValidationError( "IsTargetLabelVisible", validationErrorForIsTargetLabelVisible );
		}

		private void ValidateWaypointsAsString()
		{
			string validationErrorForWaypointsAsString = null;
			SetValidationError( "WaypointsAsString", validationErrorForWaypointsAsString );
		}

		private void ValidateEdgeLabelX()
		{
			string validationErrorForEdgeLabelX = null;
			SetValidationError( "EdgeLabelX", validationErrorForEdgeLabelX );
		}

		private void ValidateEdgeLabelY()
		{
			string validationErrorForEdgeLabelY = null;
			SetValidationError( "EdgeLabelY", validationErrorForEdgeLabelY );
		}

		private void ValidateSourceLabelX()
		{
			string validationErrorForSourceLabelX = null;
			SetValidationError( "SourceLabelX", validationErrorForSourceLabelX );
		}

		private void ValidateSourceLabelY()
		{
			string validationErrorForSourceLabelY = null;
			SetValidationError( "SourceLabelY", validationErrorForSourceLabelY );
		}

		private void ValidateTargetLabelX()
		{
			string validationErrorForTargetLabelX = null;
			SetValidationError( "TargetLabelX", validationErrorForTargetLabelX );
		}

		private void ValidateTargetLabelY()
		{
			string validationErrorForTargetLabelY = null;
			SetValidationError( "TargetLabelY", validationErrorForTargetLabelY );
		}

		private void ValidateSourceLabelAnchor()
		{
			string validationErrorForSourceLabelAnchor = null;
			SetValidationError( "SourceLabelAnchor", validationErrorForSourceLabelAnchor );
		}

		private void ValidateTargetLabelAnchor()
		{
			string validationErrorForTargetLabelAnchor = null;
			SetValidationError( "TargetLabelAnchor", validationErrorForTargetLabelAnchor );
		}

		private void ValidateEdgeLabelAnchor()
		{
			string validationErrorForEdgeLabelAnchor = null;
			SetValidationError( "EdgeLabelAnchor", validationErrorForEdgeLabelAnchor );
		}

		private void ValidateCurrentEdgeJoinKind()
		{
			string validationErrorForCurrentEdgeJoinKind = null;
			SetValidationError( "CurrentEdgeJoinKind", validationErrorForCurrentEdgeJoinKind );
		}

		private void ValidateStereoTypeId()
		{
			string validationErrorForStereoTypeId = null;
			SetValidationError( "StereoTypeId", validationErrorForStereoTypeId );
		}

		private void ValidateAggregation()
		{
			string validationErrorForAggregation = null;
			SetValidationError( "Aggregation", validationErrorForAggregation );
		}

		/// <summary>
		/// Extends the base list with the six child fields; an unset child adds a null entry, since
		/// List accepts null.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add( _aggregation );
			children.Add( _topmostAggrSharedPart );
			children.Add( _linkTargetLabelView );
			children.Add( _linkSourceLabelView );
			children.Add( _linkEdgeLabelView );
			children.Add( _topmostLabelView );
			return children;
		}

		/// <summary>
		/// Maps a property name straight to its backing field, so unlike the setters no Validate
		/// and no PropertyChanged run here. Unknown names go to the base class. The parent link is
		/// set after the switch for every branch, including the base one; a wrong child type throws
		/// InvalidCastException in the cast.
		/// </summary>
		protected override void AddChild( ViewModel childViewModel, string propertyName )
		{
			switch( propertyName )
			{
			case "Aggregation":
				_aggregation = (ClassAggregationLinkSemanticViewModel) childViewModel;
				break;
			case "TopmostAggrSharedPart":
				_topmostAggrSharedPart = (ClassAggregationSharedPartViewModel) childViewModel;
				break;
			case "LinkTargetLabelView":
				_linkTargetLabelView = (LinkTargetLabelViewModel) childViewModel;
				break;
			case "LinkSourceLabelView":
				_linkSourceLabelView = (LinkSourceLabelViewModel) childViewModel;
				break;
			case "LinkEdgeLabelView":
				_linkEdgeLabelView = (LinkEdgeLabelViewModel) childViewModel;
				break;
			case "TopmostLabelView":
				_topmostLabelView = (ClassAggregationTopMostLabelViewModel) childViewModel;
				break;
			default:
				base.AddChild( childViewModel, propertyName );
				break;
			}

			// Runs for every branch; a null childViewModel throws NullReferenceException here.
			childViewModel.SetParentViewModel( this );
		}

		protected override void CopyFromViewData( ViewData viewData )
		{
			// Throws InvalidCastException if viewData is not ClassAggregationLinkViewData.
			var classAggregationLinkViewData = (ClassAggregationLinkViewData) viewData;
			// Values go through the public setters, so each assignment that changes something
			// validates and notifies; scalar values and ids are copied before the child view
			// models.
			IsEdgeLabelVisible = classAggregationLinkViewData.IsEdgeLabelVisible;
			IsSourceLabelVisible = classAggregationLinkViewData.IsSourceLabelVisible;
			IsTargetLabelVisible = classAggregationLinkViewData.IsTargetLabelVisible;
			WaypointsAsString = classAggregationLinkViewData.WaypointsAsString;
			EdgeLabelX = classAggregationLinkViewData.EdgeLabelX;
			EdgeLabelY = classAggregationLinkViewData.EdgeLabelY;
			SourceLabelX = classAggregationLinkViewData.SourceLabelX;
			SourceLabelY = classAggregationLinkViewData.SourceLabelY;
			SourceNodeId = classAggregationLinkViewData.SourceNodeId;
			TargetNodeId = classAggregationLinkViewData.TargetNodeId;
			TargetLabelX = classAggregationLinkViewData.TargetLabelX;
			TargetLabelY = classAggregationLinkViewData.TargetLabelY;
			SourceLabelAnchor = classAggregationLinkViewData.SourceLabelAnchor;
			TargetLabelAnchor = classAggregationLinkViewData.TargetLabelAnchor;
			EdgeLabelAnchor = classAggregationLinkViewData.EdgeLabelAnchor;
			CurrentEdgeJoinKind = classAggregationLinkViewData.CurrentEdgeJoinKind;
			// StereoTypeId and StereoTypeName use internal setters, which this class can call;
			// neither runs Validate.
			StereoTypeId = classAggregationLinkViewData.StereoTypeId;
			StereoTypeName = classAggregationLinkViewData.StereoTypeName;
			CommonClassNodeId = classAggregationLinkViewData.CommonClassNodeId;
			SourceNodeIntermediaryId = classAggregationLinkViewData.SourceNodeIntermediaryId;
			TargetNodeIntermediaryId = classAggregationLinkViewData.TargetNodeIntermediaryId;
			// A null child view data yields a null child; otherwise GetOrCreate is asked for a
			// view model with this instance as owner, and the setter then sets this instance as
			// its parent.
			Aggregation = ( classAggregationLinkViewData.Aggregation != null )
				? ViewModelFactory.GetOrCreate<ClassAggregationLinkSemanticViewModel>( this, classAggregationLinkViewData.Aggregation )
				: null;
			TopmostAggrSharedPart = ( classAggregationLinkViewData.TopmostAggrSharedPart != null )
				? ViewModelFactory.GetOrCreate<ClassAggregationSharedPartViewModel>( this, classAggregationLinkViewData.TopmostAggrSharedPart )
				: null;
			// The label view properties have private setters, so they are assigned here and
			// through AddChild.
			LinkTargetLabelView = ( classAggregationLinkViewData.LinkTargetLabelView != null )
				? ViewModelFactory.GetOrCreate<LinkTargetLabelViewModel>( this, classAggregationLinkViewData.LinkTargetLabelView )
				: null;
			LinkSourceLabelView = ( classAggregationLinkViewData.LinkSourceLabelView != null )
				? ViewModelFactory.GetOrCreate<LinkSourceLabelViewModel>( this, classAggregationLinkViewData.LinkSourceLabelView )
				: null;
			LinkEdgeLabelView = ( classAggregationLinkViewData.LinkEdgeLabelView != null )
				? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>( this, classAggregationLinkViewData.LinkEdgeLabelView )
				: null;
			TopmostLabelView = ( classAggregationLinkViewData.TopmostLabelView != null )
				? ViewModelFactory.GetOrCreate<ClassAggregationTopMostLabelViewModel>( this, classAggregationLinkViewData.TopmostLabelView )
				: null;
		}

		protected override void CopyToViewData( ViewData viewData )
		{
			// Throws InvalidCastException for any other view data type.
			var classAggregationLinkViewData = (ClassAggregationLinkViewData) viewData;
			// Writes scalar values, node ids and intermediary ids back. Only the Aggregation and
			// TopmostAggrSharedPart children are converted back, each through GetViewData or to
			// null; StereoTypeId, StereoTypeName and the label views are not written by this
			// method.
			classAggregationLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
			classAggregationLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
			classAggregationLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
			classAggregationLinkViewData.WaypointsAsString = WaypointsAsString;
			classAggregationLinkViewData.EdgeLabelX = EdgeLabelX;
			classAggregationLinkViewData.EdgeLabelY = EdgeLabelY;
			classAggregationLinkViewData.SourceLabelX = SourceLabelX;
			classAggregationLinkViewData.SourceLabelY = SourceLabelY;
			classAggregationLinkViewData.SourceNodeId = SourceNodeId;
			classAggregationLinkViewData.TargetNodeId = TargetNodeId;
			classAggregationLinkViewData.TargetLabelX = TargetLabelX;
			classAggregationLinkViewData.TargetLabelY = TargetLabelY;
			classAggregationLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
			classAggregationLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
			classAggregationLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
			classAggregationLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
			classAggregationLinkViewData.CommonClassNodeId = CommonClassNodeId;
			classAggregationLinkViewData.Aggregation = ( Aggregation != null )
				? Aggregation.GetViewData<ClassAggregationLinkSemanticViewData>()
				: null;
			classAggregationLinkViewData.TopmostAggrSharedPart = ( TopmostAggrSharedPart != null )
				? TopmostAggrSharedPart.GetViewData<ClassAggregationSharedPartViewData>()
				: null;
			classAggregationLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			classAggregationLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
		}

		/// <summary>
		/// A lazy iterator: ids are read when the sequence is enumerated, not when the method is
		/// called. It yields each non-null id in the fixed order entity, stereotype, source node,
		/// target node, common class node. Example: with only EntityId and SourceNodeId set it
		/// yields two ids. Duplicates are not filtered, so an edge whose source and target are the
		/// same node yields that id twice.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if( EntityId != null )
			{
				yield return EntityId;
			}
			if( StereoTypeId != null )
			{
				yield return StereoTypeId;
			}
			if( SourceNodeId != null )
			{
				yield return SourceNodeId;
			}
			if( TargetNodeId != null )
			{
				yield return TargetNodeId;
			}
			if( CommonClassNodeId != null )
			{
				yield return CommonClassNodeId;
			}
		}

		#region SourceNodeId

		private EntityId _sourceNodeId;
		/// <summary>
		/// Has no early equality check: it always stores the value and reruns Validate, then
		/// notifies only when the entity changed ignoring version, as StereoTypeId does.
		/// </summary>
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
				if( ( oldValue == null && _sourceNodeId != null ) ||
					( oldValue != null && !oldValue.EqualsIgnoreVersion( _sourceNodeId ) ) )
				{
					FirePropertyChanged( "SourceNodeId" );
				}
			}
		}

		#endregion SourceNodeId

		#region TargetNodeId

		private EntityId _targetNodeId;
		/// <summary>
		/// Same rule as SourceNodeId: always stored and validated, notified only on a
		/// version-independent change.
		/// </summary>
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
				if( ( oldValue == null && _targetNodeId != null ) ||
					( oldValue != null && !oldValue.EqualsIgnoreVersion( _targetNodeId ) ) )
				{
					FirePropertyChanged( "TargetNodeId" );
				}
			}
		}

		#endregion TargetNodeId

		private void ValidateSourceNodeId()
		{
			string validationErrorForSourceNodeId = null;
			SetValidationError( "SourceNodeId", validationErrorForSourceNodeId );
		}

		private void ValidateTargetNodeId()
		{
			string validationErrorForTargetNodeId = null;
			SetValidationError( "TargetNodeId", validationErrorForTargetNodeId );
		}

		private void ValidateParentDiagramViewDataType()
		{
			string validationErrorForParentDiagramViewDataType = null;
			SetValidationError( "ParentDiagramViewDataType", validationErrorForParentDiagramViewDataType );
		}

		#region StereoTypeName

		private string _stereoTypeName;
		/// <summary>
		/// The internal setter notifies on a by-value string change but does not call Validate.
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			internal set
			{
				if( _stereoTypeName != value )
				{
					_stereoTypeName = value;
					FirePropertyChanged( "StereoTypeName" );
				}
			}
		}

		#endregion StereoTypeName

		private void ValidateStereoTypeName()
		{
			string validationErrorForStereoTypeName = null;
			SetValidationError( "StereoTypeName", validationErrorForStereoTypeName );
		}

		#region TopmostAggrSharedPart

		private ClassAggregationSharedPartViewModel _topmostAggrSharedPart;
		/// <summary>
		/// Assigning a non-null shared part sets this instance as its parent; the
		/// "TopmostAggrSharedPart" notification is relayed as "TopmostSharedPart" by the
		/// constructor's handler.
		/// </summary>
		public ClassAggregationSharedPartViewModel TopmostAggrSharedPart
		{
			get
			{
				return _topmostAggrSharedPart;
			}
			set
			{
				if( _topmostAggrSharedPart != value )
				{
					_topmostAggrSharedPart = value;
					if( _topmostAggrSharedPart != null )
					{
						_topmostAggrSharedPart.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "TopmostAggrSharedPart" );
				}
			}
		}

		#endregion TopmostAggrSharedPart

		private void ValidateTopmostAggrSharedPart()
		{
			string validationErrorForTopmostAggrSharedPart = null;
			SetValidationError( "TopmostAggrSharedPart", validationErrorForTopmostAggrSharedPart );
		}

		#region CommonClassNodeId

		private EntityId _commonClassNodeId;
		/// <summary>
		/// Always stores and validates, then notifies only on a version-independent change;
		/// CommonNodeId reads and writes this same field.
		/// </summary>
		public EntityId CommonClassNodeId
		{
			get
			{
				return _commonClassNodeId;
			}
			set
			{
				var oldValue = _commonClassNodeId;
				_commonClassNodeId = value;
				Validate();
				if( ( oldValue == null && _commonClassNodeId != null ) ||
					( oldValue != null && !oldValue.EqualsIgnoreVersion( _commonClassNodeId ) ) )
				{
					FirePropertyChanged( "CommonClassNodeId" );
				}
			}
		}

		#endregion CommonClassNodeId

		private void ValidateCommonClassNodeId()
		{
			string validationErrorForCommonClassNodeId = null;
			SetValidationError( "CommonClassNodeId", validationErrorForCommonClassNodeId );
		}

		/// <summary>
		/// An alias for CommonClassNodeId sharing its field, so setting it raises only the
		/// "CommonClassNodeId" notification.
		/// </summary>
		public override EntityId CommonNodeId
		{
			get
			{
				return CommonClassNodeId;
			}
			set
			{
				CommonClassNodeId = value;
			}
		}

		/// <summary>
		/// An alias for Aggregation; setting a ViewModel of another type throws
		/// InvalidCastException in the cast, while null passes through and clears Aggregation.
		/// </summary>
		public override ViewModel SemanticElement
		{
			get
			{
				return Aggregation;
			}
			set
			{
				Aggregation = (ClassAggregationLinkSemanticViewModel) value;
			}
		}

		/// <summary>
		/// An alias for TopmostAggrSharedPart; a value of another MultiEdgeSharedPartViewModel type
		/// throws InvalidCastException, and null clears the field.
		/// </summary>
		public override MultiEdgeSharedPartViewModel TopmostSharedPart
		{
			get
			{
				return TopmostAggrSharedPart;
			}
			set
			{
				TopmostAggrSharedPart = (ClassAggregationSharedPartViewModel) value;
			}
		}

		private void ValidateSemanticElement()
		{
			string validationErrorForSemanticElement = null;
			SetValidationError( "SemanticElement", validationErrorForSemanticElement );
		}

		private void ValidateTopmostSharedPart()
		{
			string validationErrorForTopmostSharedPart = null;
			SetValidationError( "TopmostSharedPart", validationErrorForTopmostSharedPart );
		}

		private void ValidateCommonNodeId()
		{
			string validationErrorForCommonNodeId = null;
			SetValidationError( "CommonNodeId", validationErrorForCommonNodeId );
		}

		#region SourceNodeIntermediaryId

		private string _sourceNodeIntermediaryId;
		/// <summary>
		/// Intermediary ids are plain strings, compared by value like WaypointsAsString, not with
		/// EqualsIgnoreVersion.
		/// </summary>
		public override string SourceNodeIntermediaryId
		{
			get
			{
				return _sourceNodeIntermediaryId;
			}
			set
			{
				if( _sourceNodeIntermediaryId != value )
				{
					string oldValue = _sourceNodeIntermediaryId;
					_sourceNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged( "SourceNodeIntermediaryId" );
				}
			}
		}

		#endregion SourceNodeIntermediaryId

		#region TargetNodeIntermediaryId

		private string _targetNodeIntermediaryId;
		public override string TargetNodeIntermediaryId
		{
			get
			{
				return _targetNodeIntermediaryId;
			}
			set
			{
				if( _targetNodeIntermediaryId != value )
				{
					string oldValue = _targetNodeIntermediaryId;
					_targetNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged( "TargetNodeIntermediaryId" );
				}
			}
		}

		#endregion TargetNodeIntermediaryId

		private void ValidateSourceNodeIntermediaryId()
		{
			string validationErrorForSourceNodeIntermediaryId = null;
			SetValidationError( "SourceNodeIntermediaryId", validationErrorForSourceNodeIntermediaryId );
		}

		private void ValidateTargetNodeIntermediaryId()
		{
			string validationErrorForTargetNodeIntermediaryId = null;
			SetValidationError( "TargetNodeIntermediaryId", validationErrorForTargetNodeIntermediaryId );
		}

		#region LinkTargetLabelView

		private LinkTargetLabelViewModel _linkTargetLabelView;
		/// <summary>
		/// The private setter links a non-null label view to this instance as parent, then
		/// validates and notifies; the three other label view properties follow the same pattern.
		/// </summary>
		public LinkTargetLabelViewModel LinkTargetLabelView
		{
			get
			{
				return _linkTargetLabelView;
			}
			private set
			{
				if( _linkTargetLabelView != value )
				{
					_linkTargetLabelView = value;
					if( _linkTargetLabelView != null )
					{
						_linkTargetLabelView.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "LinkTargetLabelView" );
				}
			}
		}

		#endregion LinkTargetLabelView

		#region LinkSourceLabelView

		private LinkSourceLabelViewModel _linkSourceLabelView;
		public LinkSourceLabelViewModel LinkSourceLabelView
		{
			get
			{
				return _linkSourceLabelView;
			}
			private set
			{
				if( _linkSourceLabelView != value )
				{
					_linkSourceLabelView = value;
					if( _linkSourceLabelView != null )
					{
						_linkSourceLabelView.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "LinkSourceLabelView" );
				}
			}
		}

		#endregion LinkSourceLabelView

		#region LinkEdgeLabelView

		private LinkEdgeLabelViewModel _linkEdgeLabelView;
		public LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get
			{
				return _linkEdgeLabelView;
			}
			private set
			{
				if( _linkEdgeLabelView != value )
				{
					_linkEdgeLabelView = value;
					if( _linkEdgeLabelView != null )
					{
						_linkEdgeLabelView.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "LinkEdgeLabelView" );
				}
			}
		}

		#endregion LinkEdgeLabelView

		private void ValidateLinkTargetLabelView()
		{
			string validationErrorForLinkTargetLabelView = null;
			SetValidationError( "LinkTargetLabelView", validationErrorForLinkTargetLabelView );
		}

		private void ValidateLinkSourceLabelView()
		{
			string validationErrorForLinkSourceLabelView = null;
			SetValidationError( "LinkSourceLabelView", validationErrorForLinkSourceLabelView );
		}

		private void ValidateLinkEdgeLabelView()
		{
			string validationErrorForLinkEdgeLabelView = null;
			SetValidationError( "LinkEdgeLabelView", validationErrorForLinkEdgeLabelView );
		}

		#region TopmostLabelView

		private ClassAggregationTopMostLabelViewModel _topmostLabelView;
		/// <summary>
		/// Holds the aggregation's topmost label view; like the other label views it is set through
		/// CopyFromViewData or AddChild.
		/// </summary>
		public ClassAggregationTopMostLabelViewModel TopmostLabelView
		{
			get
			{
				return _topmostLabelView;
			}
			private set
			{
				if( _topmostLabelView != value )
				{
					_topmostLabelView = value;
					if( _topmostLabelView != null )
					{
						_topmostLabelView.SetParentViewModel( this );
					}
					Validate();
					FirePropertyChanged( "TopmostLabelView" );
				}
			}
		}

		#endregion TopmostLabelView

		private void ValidateTopmostLabelView()
		{
			string validationErrorForTopmostLabelView = null;
			SetValidationError( "TopmostLabelView", validationErrorForTopmostLabelView );
		}
	}
}
