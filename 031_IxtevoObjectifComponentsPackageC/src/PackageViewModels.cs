/*
 * View models for a package diagram: one for a link edge between two nodes, and one for a package
 * node. Each is bound by its ViewModel attribute to a view data type. CopyFromViewData pulls
 * values in through the public setters, so every value that actually changes raises its own
 * property-changed event, and CopyToViewData writes a subset of those values back. Most setters
 * call Validate, which re-runs every per-property check; each check passes a null message.
 * GetObservedEntityIds yields the entity ids whose changes the view model follows.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Binds this edge view model to PackageContainmentLinkViewData. CopyFromViewData and
	/// CopyToViewData cast their argument to that type, so any other view data type throws
	/// InvalidCastException.
	/// </summary>
	[ViewModelAttribute(typeof(PackageContainmentLinkViewData))]
	[ViewModelCommandSettingsAttribute((SupportedExtendedViewModelCommandKind)12)]
	public class PackageContainmentLinkViewModel : GraphEdgeViewModel
	{
		/// <summary>
		/// Backing fields for label visibility, label positions and anchors, waypoints and join
		/// kind. Each is written only by its own setter, so every write goes through that setter's
		/// change check.
		/// </summary>
		private Boolean _isEdgeLabelVisible;
		private Boolean _isSourceLabelVisible;
		private Boolean _isTargetLabelVisible;
		private String _waypointsAsString;
		private Double _edgeLabelX;
		private Double _edgeLabelY;
		private Double _sourceLabelX;
		private Double _sourceLabelY;
		private Double _targetLabelX;
		private Double _targetLabelY;
		private LabelAnchorKind _sourceLabelAnchor;
		private LabelAnchorKind _targetLabelAnchor;
		private LabelAnchorKind _edgeLabelAnchor;
		private EdgeJoinKind _currentEdgeJoinKind;
		/// <summary>
		/// Entity ids are compared with EqualsIgnoreVersion in their setters, not with ==.
		/// </summary>
		private EntityId _stereoTypeId;
		private EntityId _targetNodeId;
		private EntityId _sourceNodeId;
		private String _stereoTypeName;
		/// <summary>
		/// Intermediary ids are plain strings compared by content in their setters.
		/// </summary>
		private string _sourceNodeIntermediaryId;
		private string _targetNodeIntermediaryId;
		/// <summary>
		/// Child label view model, also returned by GetChildren. It is written by the private
		/// setter or directly by AddChild.
		/// </summary>
		private LinkEdgeLabelViewModel _linkEdgeLabelView;

		/// <summary>
		/// Fields keep their defaults (false, 0, null, the enum's zero value) until
		/// CopyFromViewData fills them.
		/// </summary>
		public PackageContainmentLinkViewModel() {
		}

		public override EntityId TargetNodeId
		{
			get { return _targetNodeId; }
			set
			{
				// The new id is stored before the comparison, so an id that differs only in
				// version is kept without raising an event. An event is raised when null becomes
				// non-null, or when a non-null old id is not EqualsIgnoreVersion the new one. Null
				// to null raises nothing.
				EntityId oldValue = _targetNodeId;
				_targetNodeId = value;
				// Validate runs on every assignment here, even when no event follows, unlike the
				// value-type setters that return early.
				Validate();
				if (((oldValue == null) && (_targetNodeId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
				{
					FirePropertyChanged("TargetNodeId");
				}
			}
		}

		public override EntityId SourceNodeId
		{
			get { return _sourceNodeId; }
			set
			{
				// Same store-then-compare rules as TargetNodeId.
				EntityId oldValue = _sourceNodeId;
				_sourceNodeId = value;
				Validate();
				if (((oldValue == null) && (_sourceNodeId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
				{
					FirePropertyChanged("SourceNodeId");
				}
			}
		}

		public override Boolean IsEdgeLabelVisible
		{
			get { return _isEdgeLabelVisible; }
			set
			{
				// The getter is compared with the incoming value, so assigning the same value
				// again skips validation and notification. A repeated CopyFromViewData with
				// identical data therefore stays quiet.
				if (IsEdgeLabelVisible != value)
				{
					_isEdgeLabelVisible = value;
					Validate();
					FirePropertyChanged("IsEdgeLabelVisible");
				}
			}
		}

		public override Boolean IsSourceLabelVisible
		{
			get { return _isSourceLabelVisible; }
			set
			{
				if (IsSourceLabelVisible != value)
				{
					_isSourceLabelVisible = value;
					Validate();
					FirePropertyChanged("IsSourceLabelVisible");
				}
			}
		}

		public override Boolean IsTargetLabelVisible
		{
			get { return _isTargetLabelVisible; }
			set
			{
				if (IsTargetLabelVisible != value)
				{
					_isTargetLabelVisible = value;
					Validate();
					FirePropertyChanged("IsTargetLabelVisible");
				}
			}
		}

		public override String WaypointsAsString
		{
			get { return _waypointsAsString; }
			set
			{
				// String != compares content, so an equal string from new view data raises no
				// event.
				if (WaypointsAsString != value)
				{
					_waypointsAsString = value;
					Validate();
					FirePropertyChanged("WaypointsAsString");
				}
			}
		}

		public override Double EdgeLabelX
		{
			get { return _edgeLabelX; }
			set
			{
				// Double comparison treats NaN as unequal to itself. Assigning NaN when the value
				// is already NaN still validates and fires EdgeLabelX each time. The other
				// coordinate setters behave the same way.
				if (EdgeLabelX != value)
				{
					_edgeLabelX = value;
					Validate();
					FirePropertyChanged("EdgeLabelX");
				}
			}
		}

		public override Double EdgeLabelY
		{
			get { return _edgeLabelY; }
			set
			{
				if (EdgeLabelY != value)
				{
					_edgeLabelY = value;
					Validate();
					FirePropertyChanged("EdgeLabelY");
				}
			}
		}

		public override Double SourceLabelX
		{
			get { return _sourceLabelX; }
			set
			{
				if (SourceLabelX != value)
				{
					_sourceLabelX = value;
					Validate();
					FirePropertyChanged("SourceLabelX");
				}
			}
		}

		public override Double SourceLabelY
		{
			get { return _sourceLabelY; }
			set
			{
				if (SourceLabelY != value)
				{
					_sourceLabelY = value;
					Validate();
					FirePropertyChanged("SourceLabelY");
				}
			}
		}

		public override Double TargetLabelX
		{
			get { return _targetLabelX; }
			set
			{
				if (TargetLabelX != value)
				{
					_targetLabelX = value;
					Validate();
					FirePropertyChanged("TargetLabelX");
				}
			}
		}

		public override Double TargetLabelY
		{
			get { return _targetLabelY; }
			set
			{
				if (TargetLabelY != value)
				{
					_targetLabelY = value;
					Validate();
					FirePropertyChanged("TargetLabelY");
				}
			}
		}

		public override LabelAnchorKind SourceLabelAnchor
		{
			get { return _sourceLabelAnchor; }
			set
			{
				// Enum values compare by underlying value. The same early-return rule applies to
				// all three anchor setters and to CurrentEdgeJoinKind.
				if (SourceLabelAnchor != value)
				{
					_sourceLabelAnchor = value;
					Validate();
					FirePropertyChanged("SourceLabelAnchor");
				}
			}
		}

		public override LabelAnchorKind TargetLabelAnchor
		{
			get { return _targetLabelAnchor; }
			set
			{
				if (TargetLabelAnchor != value)
				{
					_targetLabelAnchor = value;
					Validate();
					FirePropertyChanged("TargetLabelAnchor");
				}
			}
		}

		public override LabelAnchorKind EdgeLabelAnchor
		{
			get { return _edgeLabelAnchor; }
			set
			{
				if (EdgeLabelAnchor != value)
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
			set
			{
				if (CurrentEdgeJoinKind != value)
				{
					_currentEdgeJoinKind = value;
					Validate();
					FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			// This setter is internal and does not call Validate, unlike TargetNodeId and
			// SourceNodeId. It still uses the EqualsIgnoreVersion notification rule.
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (((oldValue == null) && (_stereoTypeId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Called from most setters, so one property change refreshes the validation state of every
		/// property listed here, in this fixed order. Because each check passes a null message,
		/// each call records no error for any of these properties.
		/// </summary>
		protected override void Validate()
		{
			ValidateTargetNodeId();
			ValidateSourceNodeId();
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
			ValidateStereoTypeName();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidateLinkEdgeLabelView();
		}

		private void ValidateTargetNodeId()
		{
			// errorMessage is never assigned, so SetValidationError receives null for
			// TargetNodeId. The other Validate methods below have the same shape for their own
			// property names.
			String errorMessage = null;

			SetValidationError("TargetNodeId", errorMessage);
		}

		private void ValidateSourceNodeId()
		{
			String errorMessage = null;

			SetValidationError("SourceNodeId", errorMessage);
		}

		private void ValidateIsEdgeLabelVisible()
		{
			String errorMessage = null;

			SetValidationError("IsEdgeLabelVisible", errorMessage);
		}

		private void ValidateIsSourceLabelVisible()
		{
			String errorMessage = null;

			SetValidationError("IsSourceLabelVisible", errorMessage);
		}

		private void ValidateIsTargetLabelVisible()
		{
			String errorMessage = null;

			SetValidationError("IsTargetLabelVisible", errorMessage);
		}

		private void ValidateWaypointsAsString()
		{
			String errorMessage = null;

			SetValidationError("WaypointsAsString", errorMessage);
		}

		private void ValidateEdgeLabelX()
		{
			String errorMessage = null;

			SetValidationError("EdgeLabelX", errorMessage);
		}

		private void ValidateEdgeLabelY()
		{
			String errorMessage = null;

			SetValidationError("EdgeLabelY", errorMessage);
		}

		private void ValidateSourceLabelX()
		{
			String errorMessage = null;

			SetValidationError("SourceLabelX", errorMessage);
		}

		private void ValidateSourceLabelY()
		{
			String errorMessage = null;

			SetValidationError("SourceLabelY", errorMessage);
		}

		private void ValidateTargetLabelX()
		{
			String errorMessage = null;

			SetValidationError("TargetLabelX", errorMessage);
		}

		private void ValidateTargetLabelY()
		{
			String errorMessage = null;

			SetValidationError("TargetLabelY", errorMessage);
		}

		private void ValidateSourceLabelAnchor()
		{
			String errorMessage = null;

			SetValidationError("SourceLabelAnchor", errorMessage);
		}

		private void ValidateTargetLabelAnchor()
		{
			String errorMessage = null;

			SetValidationError("TargetLabelAnchor", errorMessage);
		}

		private void ValidateEdgeLabelAnchor()
		{
			String errorMessage = null;

			SetValidationError("EdgeLabelAnchor", errorMessage);
		}

		private void ValidateCurrentEdgeJoinKind()
		{
			String errorMessage = null;

			SetValidationError("CurrentEdgeJoinKind", errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			String errorMessage = null;

			SetValidationError("StereoTypeId", errorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The direct cast throws on view data of another type.
			PackageContainmentLinkViewData packageContainmentLinkViewData = (PackageContainmentLinkViewData)viewData;

			// Assignment order is visibility, waypoints, coordinates, join kind, anchors, endpoint
			// ids, stereotype, intermediary ids, then the label child. Each line goes through a
			// setter, so listeners see one event per changed value in this order, and Validate can
			// run many times in one copy.
			IsEdgeLabelVisible = packageContainmentLinkViewData.IsEdgeLabelVisible;
			IsSourceLabelVisible = packageContainmentLinkViewData.IsSourceLabelVisible;
			IsTargetLabelVisible = packageContainmentLinkViewData.IsTargetLabelVisible;
			WaypointsAsString = packageContainmentLinkViewData.WaypointsAsString;
			EdgeLabelX = packageContainmentLinkViewData.EdgeLabelX;
			EdgeLabelY = packageContainmentLinkViewData.EdgeLabelY;
			SourceLabelX = packageContainmentLinkViewData.SourceLabelX;
			SourceLabelY = packageContainmentLinkViewData.SourceLabelY;
			TargetLabelX = packageContainmentLinkViewData.TargetLabelX;
			TargetLabelY = packageContainmentLinkViewData.TargetLabelY;
			CurrentEdgeJoinKind = packageContainmentLinkViewData.CurrentEdgeJoinKind;
			SourceLabelAnchor = packageContainmentLinkViewData.SourceLabelAnchor;
			TargetLabelAnchor = packageContainmentLinkViewData.TargetLabelAnchor;
			EdgeLabelAnchor = packageContainmentLinkViewData.EdgeLabelAnchor;
			TargetNodeId = packageContainmentLinkViewData.TargetNodeId;
			SourceNodeId = packageContainmentLinkViewData.SourceNodeId;
			// StereoTypeId and StereoTypeName are reachable here because their internal setters
			// are visible inside this assembly.
			StereoTypeId = packageContainmentLinkViewData.StereoTypeId;
			StereoTypeName = packageContainmentLinkViewData.StereoTypeName;
			SourceNodeIntermediaryId = packageContainmentLinkViewData.SourceNodeIntermediaryId;
			TargetNodeIntermediaryId = packageContainmentLinkViewData.TargetNodeIntermediaryId;
			// A null label in the view data clears the child. Otherwise GetOrCreate supplies a
			// view model owned by this one. The private setter then re-parents it and fires only
			// if the reference differs from the current child.
			LinkEdgeLabelView = packageContainmentLinkViewData.LinkEdgeLabelView == null ? null : ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, packageContainmentLinkViewData.LinkEdgeLabelView);
		}

		/// <summary>
		/// Writes back from the current property values: visibility flags, waypoints, coordinates,
		/// join kind, anchors, endpoint ids and intermediary ids.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			PackageContainmentLinkViewData packageContainmentLinkViewData = (PackageContainmentLinkViewData)viewData;

			packageContainmentLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
			packageContainmentLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
			packageContainmentLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
			packageContainmentLinkViewData.WaypointsAsString = WaypointsAsString;
			packageContainmentLinkViewData.EdgeLabelX = EdgeLabelX;
			packageContainmentLinkViewData.EdgeLabelY = EdgeLabelY;
			packageContainmentLinkViewData.SourceLabelX = SourceLabelX;
			packageContainmentLinkViewData.SourceLabelY = SourceLabelY;
			packageContainmentLinkViewData.TargetLabelX = TargetLabelX;
			packageContainmentLinkViewData.TargetLabelY = TargetLabelY;
			packageContainmentLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
			packageContainmentLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
			packageContainmentLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
			packageContainmentLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
			packageContainmentLinkViewData.TargetNodeId = TargetNodeId;
			packageContainmentLinkViewData.SourceNodeId = SourceNodeId;
			packageContainmentLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			packageContainmentLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
		}

		/// <summary>
		/// Lazy iterator, so values are read when the caller enumerates, not when the method is
		/// called. It yields the link's own id, then the stereotype, target and source ids,
		/// skipping any that are null. For example, a link without a stereotype yields three ids. A
		/// link whose source and target are the same id yields that id twice.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}

			if (TargetNodeId != null)
			{
				yield return TargetNodeId;
			}

			if (SourceNodeId != null)
			{
				yield return SourceNodeId;
			}
		}

		private void ValidateParentDiagramViewDataType()
		{
			String errorMessage = null;

			SetValidationError("ParentDiagramViewDataType", errorMessage);
		}

		/// <summary>
		/// The internal setter does not call Validate. It notifies only when the string content
		/// changes.
		/// </summary>
		public String StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (StereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			String errorMessage = null;

			SetValidationError("StereoTypeName", errorMessage);
		}

		public override string SourceNodeIntermediaryId
		{
			get { return _sourceNodeIntermediaryId; }
			set
			{
				// The comparison is by string content. On a change, the setter validates and then
				// raises the event, like the label setters.
				if (SourceNodeIntermediaryId != value)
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
			set
			{
				if (TargetNodeIntermediaryId != value)
				{
					_targetNodeIntermediaryId = value;
					Validate();
					FirePropertyChanged("TargetNodeIntermediaryId");
				}
			}
		}

		private void ValidateSourceNodeIntermediaryId()
		{
			String errorMessage = null;

			SetValidationError("SourceNodeIntermediaryId", errorMessage);
		}

		private void ValidateTargetNodeIntermediaryId()
		{
			String errorMessage = null;

			SetValidationError("TargetNodeIntermediaryId", errorMessage);
		}

		public LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get { return _linkEdgeLabelView; }
			// Private, so CopyFromViewData is the only path through this setter. AddChild writes
			// the field without it.
			private set
			{
				if (_linkEdgeLabelView != value)
				{
					_linkEdgeLabelView = value;
					if (_linkEdgeLabelView != null)
					{
						// The parent is attached before Validate and the event, so listeners
						// reacting to LinkEdgeLabelView already see the child parented. Assigning
						// null leaves the previous child's parent link as it was.
						_linkEdgeLabelView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("LinkEdgeLabelView");
				}
			}
		}

		private void ValidateLinkEdgeLabelView()
		{
			String errorMessage = null;
			SetValidationError("LinkEdgeLabelView", errorMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Extends the base child list with the label view model, so callers walking children
			// reach it.
			List<ViewModel> result = base.GetChildren();

			result.Add(_linkEdgeLabelView);

			return result;
		}

        protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			// For "LinkEdgeLabelView" the field is written directly, bypassing the setter, so no
			// Validate call and no property-changed event occur. Any other property name is
			// delegated to the base class.
			if (propertyName == "LinkEdgeLabelView")
			{
				_linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Runs for both branches, so every child passed in, whether kept here or in the base
			// class, gets this view model as its parent.
			childViewModel.SetParentViewModel(this);
		}
	}

	/// <summary>
	/// Binds the package node view model to PackageNodePackageDiagramViewData. Its copy methods
	/// cast to that type.
	/// </summary>
	[ViewModelAttribute(typeof(PackageNodePackageDiagramViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
    public class PackageNodePackageDiagramViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Backing fields for the node's name and stereotype. Each field is written only through
		/// its property setter.
		/// </summary>
		private String _name;
		private String _stereoTypeName;
		private EntityId _stereoTypeId;
		private String _stereoTypeHierarchy;

		public PackageNodePackageDiagramViewModel() {
		}

		public String Name
		{
			get { return _name; }
			set
			{
				// String comparison by content. On a change, the setter validates all four
				// properties and raises Name.
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

        /// <summary>
        /// Runs all four per-property checks, each of which passes a null message for its property.
        /// </summary>
        protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
		}

		private void ValidateName()
		{
			String errorMessage = null;

			SetValidationError("Name", errorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws if the view data is of another type.
			PackageNodePackageDiagramViewData packageNodePackageDiagramViewData = (PackageNodePackageDiagramViewData)viewData;

			// Every assignment goes through a setter. StereoTypeName uses its internal setter
			// without validation, and the other three validate on change.
			Name = packageNodePackageDiagramViewData.Name;
			StereoTypeName = packageNodePackageDiagramViewData.StereoTypeName;
			StereoTypeId = packageNodePackageDiagramViewData.StereoTypeId;
			StereoTypeHierarchy = packageNodePackageDiagramViewData.StereoTypeHierarchy;
		}

        protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back only Name and StereoTypeId. StereoTypeName and StereoTypeHierarchy are
			// read in CopyFromViewData but are not written here.
			PackageNodePackageDiagramViewData packageNodePackageDiagramViewData = (PackageNodePackageDiagramViewData)viewData;

			packageNodePackageDiagramViewData.Name = Name;
			packageNodePackageDiagramViewData.StereoTypeId = StereoTypeId;
		}

        /// <summary>
        /// Lazy iterator yielding the node's own id and then its stereotype id, skipping either
        /// when null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

        /// <summary>
        /// The internal setter notifies on a content change and does not call Validate.
        /// </summary>
        public String StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (StereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			// Public here, unlike the link's internal StereoTypeId setter. The value is stored
			// before the EqualsIgnoreVersion check, so a version-only change is kept without an
			// event. Validate runs on every assignment.
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if (((oldValue == null) && (_stereoTypeId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public String StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				// Same early-return rule as Name: validate and notify only when the string content
				// differs.
				if (StereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			String errorMessage = null;

			SetValidationError("StereoTypeName", errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			String errorMessage = null;

			SetValidationError("StereoTypeId", errorMessage);
		}

		private void ValidateStereoTypeHierarchy()
		{
			String errorMessage = null;

			SetValidationError("StereoTypeHierarchy", errorMessage);
		}
	}
}
