/*
 * Holds the editable state of one association link drawn on a class diagram. That state covers
 * label visibility, label positions and anchors, waypoints, the join kind, the ids of the two end
 * nodes and of a stereotype, and child view models for the association and its three labels.
 * CopyFromViewData fills the properties from a ClassDiagramClassAssociationLinkViewData through
 * their setters, and CopyToViewData writes them back into one. Most setters store the value, run
 * Validate over every property and then raise a change event named after the property. Each label
 * anchor is reachable under two property names that share one field, and the child view models are
 * attached through their setters or through AddChild and listed by GetChildren.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// The view data type named here is the same type that CopyFromViewData and CopyToViewData cast
	/// their argument to, so the two must stay in step.
	/// </summary>
	[ViewModelAttribute(typeof(ClassDiagramClassAssociationLinkViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
	public class ClassDiagramClassAssociationLinkViewModel : GraphEdgeViewModel
	{
		private bool _isEdgeLabelVisible;

		private bool _isSourceLabelVisible;

		private bool _isTargetLabelVisible;

		/// <summary>
		/// Waypoints are kept as one string; the setter compares with string equality, so assigning
		/// an equal but separate string instance raises no event.
		/// </summary>
		private String _waypointsAsString;

		private double _edgeLabelX;

		private double _edgeLabelY;

		private double _sourceLabelX;

		private double _sourceLabelY;

		private double _targetLabelX;

		private double _targetLabelY;

		/// <summary>
		/// Shared by SourceLabelAnchor and SourceLabelAnchorAsString. A write through either
		/// changes what both return, but the change event carries only the name of the property
		/// that was written.
		/// </summary>
		private LabelAnchorKind _sourceLabelAnchorAsString;

		/// <summary>
		/// Shared by TargetLabelAnchor and TargetLabelAnchorAsString, with the same single-name
		/// event rule.
		/// </summary>
		private LabelAnchorKind _targetLabelAnchorAsString;

		/// <summary>
		/// Shared by EdgeLabelAnchor and EdgeLabelAnchorAsString, with the same single-name event
		/// rule.
		/// </summary>
		private LabelAnchorKind _edgeLabelAnchorAsString;

		/// <summary>
		/// The end node ids are compared in their setters with EqualsIgnoreVersion, so a change of
		/// version alone is stored without an event.
		/// </summary>
		private EntityId _sourceNodeId;

		private EntityId _targetNodeId;

		private EntityId _stereoTypeId;

		private EdgeJoinKind _currentEdgeJoinKind;

		/// <summary>
		/// Semantic child, returned by SemanticElement and listed by GetChildren; its setter makes
		/// this object its parent.
		/// </summary>
		private ClassAssociationLinkSingleSemanticViewModel _association;

		private String _stereoTypeName;

		private string _sourceNodeIntermediaryId;

		private string _targetNodeIntermediaryId;

		/// <summary>
		/// Label child view models. CopyFromViewData sets them through private setters, while
		/// AddChild writes these fields directly.
		/// </summary>
		private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel _linkTargetLabelView;

		private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel _linkSourceLabelView;

		private Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel _linkEdgeLabelView;

		public ClassDiagramClassAssociationLinkViewModel()
			: base()
		{
		}

		/// <summary>
		/// Pattern for the plain setters in this class: an equal value is ignored. Otherwise the
		/// field is stored, Validate runs over every property, and only then is the change event
		/// raised, so handlers already see the refreshed validation state.
		/// </summary>
		public override bool IsEdgeLabelVisible
		{
			get
			{
				return _isEdgeLabelVisible;
			}
			set
			{
				if (_isEdgeLabelVisible != value)
				{
					bool oldValue = _isEdgeLabelVisible;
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
				if (_isSourceLabelVisible != value)
				{
					bool oldValue = _isSourceLabelVisible;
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
				if (_isTargetLabelVisible != value)
				{
					bool oldValue = _isTargetLabelVisible;
					_isTargetLabelVisible = value;
					Validate();
					FirePropertyChanged("IsTargetLabelVisible");
				}
			}
		}

		public override String WaypointsAsString
		{
			get
			{
				return _waypointsAsString;
			}
			set
			{
				if (_waypointsAsString != value)
				{
					String oldValue = _waypointsAsString;
					_waypointsAsString = value;
					Validate();
					FirePropertyChanged("WaypointsAsString");
				}
			}
		}

		/// <summary>
		/// Doubles are compared with !=, and NaN never equals NaN. Assigning NaN over NaN therefore
		/// counts as a change and runs Validate and the event every time.
		/// </summary>
		public override double EdgeLabelX
		{
			get
			{
				return _edgeLabelX;
			}
			set
			{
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

		public override double SourceLabelX
		{
			get
			{
				return _sourceLabelX;
			}
			set
			{
				if (_sourceLabelX != value)
				{
					double oldValue = _sourceLabelX;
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
				if (_sourceLabelY != value)
				{
					double oldValue = _sourceLabelY;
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
				if (_targetLabelX != value)
				{
					double oldValue = _targetLabelX;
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
				if (_targetLabelY != value)
				{
					double oldValue = _targetLabelY;
					_targetLabelY = value;
					Validate();
					FirePropertyChanged("TargetLabelY");
				}
			}
		}

		/// <summary>
		/// Reads and writes the same field as SourceLabelAnchorAsString. Setting it raises only
		/// "SourceLabelAnchor", even though SourceLabelAnchorAsString now returns the new value
		/// too.
		/// </summary>
		public override LabelAnchorKind SourceLabelAnchor
		{
			get
			{
				return _sourceLabelAnchorAsString;
			}
			set
			{
				if (_sourceLabelAnchorAsString != value)
				{
					LabelAnchorKind oldValue = _sourceLabelAnchorAsString;
					_sourceLabelAnchorAsString = value;
					Validate();
					FirePropertyChanged("SourceLabelAnchor");
				}
			}
		}

		/// <summary>
		/// Shares its field with TargetLabelAnchorAsString and raises only its own name.
		/// </summary>
		public override LabelAnchorKind TargetLabelAnchor
		{
			get
			{
				return _targetLabelAnchorAsString;
			}
			set
			{
				if (_targetLabelAnchorAsString != value)
				{
					LabelAnchorKind oldValue = _targetLabelAnchorAsString;
					_targetLabelAnchorAsString = value;
					Validate();
					FirePropertyChanged("TargetLabelAnchor");
				}
			}
		}

		/// <summary>
		/// Shares its field with EdgeLabelAnchorAsString and raises only its own name.
		/// </summary>
		public override LabelAnchorKind EdgeLabelAnchor
		{
			get
			{
				return _edgeLabelAnchorAsString;
			}
			set
			{
				if (_edgeLabelAnchorAsString != value)
				{
					LabelAnchorKind oldValue = _edgeLabelAnchorAsString;
					_edgeLabelAnchorAsString = value;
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
					EdgeJoinKind oldValue = _currentEdgeJoinKind;
					_currentEdgeJoinKind = value;
					Validate();
					FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}

		/// <summary>
		/// Unlike the plain setters, this one always stores the value and runs Validate, even for
		/// an equal id, and raises the event only on a change of identity. A null old id fires when
		/// the new one is non-null; a non-null old id fires when EqualsIgnoreVersion with the new
		/// one is false. Null to null fires nothing. Example: the same entity with its version
		/// moved from 3 to 4 is stored silently.
		/// </summary>
		public override EntityId SourceNodeId
		{
			get
			{
				return _sourceNodeId;
			}
			set
			{
				EntityId oldValue = _sourceNodeId;
				_sourceNodeId = value;
				Validate();
				if ((null == oldValue && null != _sourceNodeId) || (null != oldValue && false == oldValue.EqualsIgnoreVersion(_sourceNodeId)))
				{
					FirePropertyChanged("SourceNodeId");
				}
			}
		}

		/// <summary>
		/// Same store, validate and notify rule as SourceNodeId, applied to the target end.
		/// </summary>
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
				if ((null == oldValue && null != _targetNodeId) || (null != oldValue && false == oldValue.EqualsIgnoreVersion(_targetNodeId)))
				{
					FirePropertyChanged("TargetNodeId");
				}
			}
		}

		/// <summary>
		/// Internal setter. It skips Validate and raises its event only when the same version-blind
		/// comparison used for the node ids finds a different entity.
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((null == oldValue && null != _stereoTypeId) || (null != oldValue && false == oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Runs every per-property check in a fixed order, and each check here passes a null error
		/// under its property name to SetValidationError. Because most setters call this method,
		/// one assignment re-checks all properties, and CopyFromViewData triggers it once for each
		/// value that differs.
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
			ValidateSourceNodeId();
			ValidateTargetNodeId();
			ValidateStereoTypeId();
			ValidateSourceLabelAnchorAsString();
			ValidateTargetLabelAnchorAsString();
			ValidateEdgeLabelAnchorAsString();
			ValidateAssociation();
			ValidateStereoTypeName();
			ValidateSemanticElement();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidateLinkTargetLabelView();
			ValidateLinkSourceLabelView();
			ValidateLinkEdgeLabelView();
		}

		/// <summary>
		/// Each Validate method below has the same shape: a null error reported to
		/// SetValidationError, keyed by the property name written as a string literal.
		/// </summary>
		private void ValidateIsEdgeLabelVisible()
		{
			String validationError = null;
			SetValidationError("IsEdgeLabelVisible", validationError);
		}

		private void ValidateIsSourceLabelVisible()
		{
			String validationError = null;
			SetValidationError("IsSourceLabelVisible", validationError);
		}

		private void ValidateIsTargetLabelVisible()
		{
			String validationError = null;
			SetValidationError("IsTargetLabelVisible", validationError);
		}

		private void ValidateWaypointsAsString()
		{
			String validationError = null;
			SetValidationError("WaypointsAsString", validationError);
		}

		private void ValidateEdgeLabelX()
		{
			String validationError = null;
			SetValidationError("EdgeLabelX", validationError);
		}

		private void ValidateEdgeLabelY()
		{
			String validationError = null;
			SetValidationError("EdgeLabelY", validationError);
		}

		private void ValidateSourceLabelX()
		{
			String validationError = null;
			SetValidationError("SourceLabelX", validationError);
		}

		private void ValidateSourceLabelY()
		{
			String validationError = null;
			SetValidationError("SourceLabelY", validationError);
		}

		private void ValidateTargetLabelX()
		{
			String validationError = null;
			SetValidationError("TargetLabelX", validationError);
		}

		private void ValidateTargetLabelY()
		{
			String validationError = null;
			SetValidationError("TargetLabelY", validationError);
		}

		/// <summary>
		/// These keys use the AsString property names, and the anchor checks further down report
		/// the same fields under the names without that suffix.
		/// </summary>
		private void ValidateSourceLabelAnchorAsString()
		{
			String validationError = null;
			SetValidationError("SourceLabelAnchorAsString", validationError);
		}

		private void ValidateTargetLabelAnchorAsString()
		{
			String validationError = null;
			SetValidationError("TargetLabelAnchorAsString", validationError);
		}

		private void ValidateEdgeLabelAnchorAsString()
		{
			String validationError = null;
			SetValidationError("EdgeLabelAnchorAsString", validationError);
		}

		private void ValidateSourceNodeId()
		{
			String validationError = null;
			SetValidationError("SourceNodeId", validationError);
		}

		private void ValidateTargetNodeId()
		{
			String validationError = null;
			SetValidationError("TargetNodeId", validationError);
		}

		private void ValidateStereoTypeId()
		{
			String validationError = null;
			SetValidationError("StereoTypeId", validationError);
		}

		/// <summary>
		/// The cast comes first, so any other ViewData type throws InvalidCastException before a
		/// value changes. Values go through the public setters, so each value that differs triggers
		/// Validate and its change event in the order written here.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassDiagramClassAssociationLinkViewData classDiagramClassAssociationLinkViewData = (ClassDiagramClassAssociationLinkViewData)viewData;
			IsEdgeLabelVisible = classDiagramClassAssociationLinkViewData.IsEdgeLabelVisible;
			IsSourceLabelVisible = classDiagramClassAssociationLinkViewData.IsSourceLabelVisible;
			IsTargetLabelVisible = classDiagramClassAssociationLinkViewData.IsTargetLabelVisible;
			WaypointsAsString = classDiagramClassAssociationLinkViewData.WaypointsAsString;
			EdgeLabelX = (double)classDiagramClassAssociationLinkViewData.EdgeLabelX;
			EdgeLabelY = (double)classDiagramClassAssociationLinkViewData.EdgeLabelY;
			SourceLabelX = (double)classDiagramClassAssociationLinkViewData.SourceLabelX;
			SourceLabelY = (double)classDiagramClassAssociationLinkViewData.SourceLabelY;
			TargetLabelX = (double)classDiagramClassAssociationLinkViewData.TargetLabelX;
			TargetLabelY = (double)classDiagramClassAssociationLinkViewData.TargetLabelY;
			// The anchors are set through the AsString properties, so their change events carry
			// the AsString names rather than SourceLabelAnchor and its siblings.
			SourceLabelAnchorAsString = classDiagramClassAssociationLinkViewData.SourceLabelAnchorAsString;
			TargetLabelAnchorAsString = classDiagramClassAssociationLinkViewData.TargetLabelAnchorAsString;
			EdgeLabelAnchorAsString = classDiagramClassAssociationLinkViewData.EdgeLabelAnchorAsString;
			// These setters store the id and run Validate even when it is unchanged, and raise an
			// event only when EqualsIgnoreVersion reports a different entity.
			SourceNodeId = classDiagramClassAssociationLinkViewData.SourceNodeId;
			TargetNodeId = classDiagramClassAssociationLinkViewData.TargetNodeId;
			CurrentEdgeJoinKind = classDiagramClassAssociationLinkViewData.CurrentEdgeJoinKind;
			// The stereotype id and name use internal setters that do not run Validate.
			StereoTypeId = classDiagramClassAssociationLinkViewData.StereoTypeId;
			StereoTypeName = classDiagramClassAssociationLinkViewData.StereoTypeName;
			SourceNodeIntermediaryId = classDiagramClassAssociationLinkViewData.SourceNodeIntermediaryId;
			TargetNodeIntermediaryId = classDiagramClassAssociationLinkViewData.TargetNodeIntermediaryId;
			// Each child view model comes from ViewModelFactory.GetOrCreate with this object as
			// its first argument, or is set to null when the view data holds none. The setters
			// then make this object the child's parent.
			Association = null != classDiagramClassAssociationLinkViewData.Association ? ViewModelFactory.GetOrCreate<ClassAssociationLinkSingleSemanticViewModel>(this, classDiagramClassAssociationLinkViewData.Association) : null;
			LinkTargetLabelView = null != classDiagramClassAssociationLinkViewData.LinkTargetLabelView ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel>(this, classDiagramClassAssociationLinkViewData.LinkTargetLabelView) : null;
			LinkSourceLabelView = null != classDiagramClassAssociationLinkViewData.LinkSourceLabelView ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel>(this, classDiagramClassAssociationLinkViewData.LinkSourceLabelView) : null;
			LinkEdgeLabelView = null != classDiagramClassAssociationLinkViewData.LinkEdgeLabelView ? ViewModelFactory.GetOrCreate<Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel>(this, classDiagramClassAssociationLinkViewData.LinkEdgeLabelView) : null;
		}

		/// <summary>
		/// Casts the target the same way as CopyFromViewData, then writes the layout values,
		/// anchors, node ids, join kind, association and intermediary ids back into it.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ClassDiagramClassAssociationLinkViewData classDiagramClassAssociationLinkViewData = (ClassDiagramClassAssociationLinkViewData)viewData;
			classDiagramClassAssociationLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
			classDiagramClassAssociationLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
			classDiagramClassAssociationLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
			classDiagramClassAssociationLinkViewData.WaypointsAsString = this.WaypointsAsString;
			classDiagramClassAssociationLinkViewData.EdgeLabelX = EdgeLabelX;
			classDiagramClassAssociationLinkViewData.EdgeLabelY = EdgeLabelY;
			classDiagramClassAssociationLinkViewData.SourceLabelX = SourceLabelX;
			classDiagramClassAssociationLinkViewData.SourceLabelY = SourceLabelY;
			classDiagramClassAssociationLinkViewData.TargetLabelX = TargetLabelX;
			classDiagramClassAssociationLinkViewData.TargetLabelY = TargetLabelY;
			classDiagramClassAssociationLinkViewData.SourceLabelAnchorAsString = SourceLabelAnchorAsString;
			classDiagramClassAssociationLinkViewData.TargetLabelAnchorAsString = TargetLabelAnchorAsString;
			classDiagramClassAssociationLinkViewData.EdgeLabelAnchorAsString = EdgeLabelAnchorAsString;
			classDiagramClassAssociationLinkViewData.SourceNodeId = SourceNodeId;
			classDiagramClassAssociationLinkViewData.TargetNodeId = TargetNodeId;
			classDiagramClassAssociationLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
			// The association is turned back into its own view data through GetViewData, and a
			// null association writes null.
			classDiagramClassAssociationLinkViewData.Association = null != Association ? Association.GetViewData<ClassAssociationLinkSingleSemanticViewData>() : null;
			classDiagramClassAssociationLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			classDiagramClassAssociationLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
		}

		/// <summary>
		/// Iterator: ids are produced lazily, in the order entity, source, target, stereotype, with
		/// null ones skipped. Duplicates are kept, so a link whose source and target are the same
		/// node yields that id twice, giving at most four entries.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (SourceNodeId != null)
			{
				yield return SourceNodeId;
			}
			if (TargetNodeId != null)
			{
				yield return TargetNodeId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
			yield break;
		}

		private void ValidateParentDiagramViewDataType()
		{
			String validationError = null;
			SetValidationError("ParentDiagramViewDataType", validationError);
		}

		/// <summary>
		/// Second name for the source label anchor, and the one CopyFromViewData and CopyToViewData
		/// use. It shares its field with SourceLabelAnchor and raises only
		/// "SourceLabelAnchorAsString".
		/// </summary>
		public LabelAnchorKind SourceLabelAnchorAsString
		{
			get
			{
				return _sourceLabelAnchorAsString;
			}
			set
			{
				if (_sourceLabelAnchorAsString != value)
				{
					LabelAnchorKind oldValue = _sourceLabelAnchorAsString;
					_sourceLabelAnchorAsString = value;
					Validate();
					FirePropertyChanged("SourceLabelAnchorAsString");
				}
			}
		}

		/// <summary>
		/// Second name for the target label anchor; it shares its field with TargetLabelAnchor.
		/// </summary>
		public LabelAnchorKind TargetLabelAnchorAsString
		{
			get
			{
				return _targetLabelAnchorAsString;
			}
			set
			{
				if (_targetLabelAnchorAsString != value)
				{
					LabelAnchorKind oldValue = _targetLabelAnchorAsString;
					_targetLabelAnchorAsString = value;
					Validate();
					FirePropertyChanged("TargetLabelAnchorAsString");
				}
			}
		}

		/// <summary>
		/// Second name for the edge label anchor; it shares its field with EdgeLabelAnchor.
		/// </summary>
		public LabelAnchorKind EdgeLabelAnchorAsString
		{
			get
			{
				return _edgeLabelAnchorAsString;
			}
			set
			{
				if (_edgeLabelAnchorAsString != value)
				{
					LabelAnchorKind oldValue = _edgeLabelAnchorAsString;
					_edgeLabelAnchorAsString = value;
					Validate();
					FirePropertyChanged("EdgeLabelAnchorAsString");
				}
			}
		}

		private void ValidateSourceLabelAnchor()
		{
			String validationError = null;
			SetValidationError("SourceLabelAnchor", validationError);
		}

		private void ValidateTargetLabelAnchor()
		{
			String validationError = null;
			SetValidationError("TargetLabelAnchor", validationError);
		}

		private void ValidateEdgeLabelAnchor()
		{
			String validationError = null;
			SetValidationError("EdgeLabelAnchor", validationError);
		}

		private void ValidateCurrentEdgeJoinKind()
		{
			String validationError = null;
			SetValidationError("CurrentEdgeJoinKind", validationError);
		}

		private void ValidateTopmostSharedPart()
		{
			String validationError = null;
			SetValidationError("TopmostSharedPart", validationError);
		}

		/// <summary>
		/// When the new child compares unequal with !=, it is stored and, if non-null, made a child
		/// of this object before Validate and the event. Assigning null stores null and still
		/// raises the event.
		/// </summary>
		public ClassAssociationLinkSingleSemanticViewModel Association
		{
			get
			{
				return _association;
			}
			set
			{
				if (_association != value)
				{
					_association = value;
					if (null != _association)
					{
						_association.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Association");
				}
			}
		}

		private void ValidateAssociation()
		{
			String validationError = null;
			SetValidationError("Association", validationError);
		}

		/// <summary>
		/// Starts from the base list and appends the association and then the target, source and
		/// edge label views. Each field is appended as it stands, so a child that was never set
		/// appears as a null entry.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_association);
			children.Add(_linkTargetLabelView);
			children.Add(_linkSourceLabelView);
			children.Add(_linkEdgeLabelView);
			return children;
		}

		/// <summary>
		/// Routes a child to its field by property name and writes the field directly, so the
		/// setter's Validate call and change event do not happen here. Names not listed go to the
		/// base class. Every branch then sets this object as the child's parent; a null child
		/// throws at that last call, and a child of the wrong type throws at its cast.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Association")
			{
				_association = (ClassAssociationLinkSingleSemanticViewModel)childViewModel;
			}
			else if (propertyName == "LinkTargetLabelView")
			{
				_linkTargetLabelView = (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel)childViewModel;
			}
			else if (propertyName == "LinkSourceLabelView")
			{
				_linkSourceLabelView = (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel)childViewModel;
			}
			else if (propertyName == "LinkEdgeLabelView")
			{
				_linkEdgeLabelView = (Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Internal setter that raises "StereoTypeName" on a change and does not run Validate.
		/// </summary>
		public String StereoTypeName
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

		private void ValidateStereoTypeName()
		{
			String validationError = null;
			SetValidationError("StereoTypeName", validationError);
		}

		/// <summary>
		/// Alias of Association. Reading returns it, and writing casts to
		/// ClassAssociationLinkSingleSemanticViewModel, so another view model type throws
		/// InvalidCastException, while null passes the cast and clears the association.
		/// </summary>
		public override ViewModel SemanticElement
		{
			get
			{
				return this.Association;
			}
			set
			{
				this.Association = (ClassAssociationLinkSingleSemanticViewModel)value;
			}
		}

		private void ValidateSemanticElement()
		{
			String validationError = null;
			SetValidationError("SemanticElement", validationError);
		}

		/// <summary>
		/// Compared with string equality and set through the plain pattern, with Validate running
		/// before the event.
		/// </summary>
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

		private void ValidateSourceNodeIntermediaryId()
		{
			String validationError = null;
			SetValidationError("SourceNodeIntermediaryId", validationError);
		}

		private void ValidateTargetNodeIntermediaryId()
		{
			String validationError = null;
			SetValidationError("TargetNodeIntermediaryId", validationError);
		}

		/// <summary>
		/// The private setter is reached only from inside this class, here through
		/// CopyFromViewData. On a change it makes this object the parent of a non-null view before
		/// Validate and the event.
		/// </summary>
		public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel LinkTargetLabelView
		{
			get
			{
				return _linkTargetLabelView;
			}
			private set
			{
				if (_linkTargetLabelView != value)
				{
					_linkTargetLabelView = value;
					if (null != _linkTargetLabelView)
					{
						_linkTargetLabelView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("LinkTargetLabelView");
				}
			}
		}

		/// <summary>
		/// Same private-setter pattern as LinkTargetLabelView, for the source label.
		/// </summary>
		public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel LinkSourceLabelView
		{
			get
			{
				return _linkSourceLabelView;
			}
			private set
			{
				if (_linkSourceLabelView != value)
				{
					_linkSourceLabelView = value;
					if (null != _linkSourceLabelView)
					{
						_linkSourceLabelView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("LinkSourceLabelView");
				}
			}
		}

		/// <summary>
		/// Same private-setter pattern as LinkTargetLabelView, for the edge label.
		/// </summary>
		public Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get
			{
				return _linkEdgeLabelView;
			}
			private set
			{
				if (_linkEdgeLabelView != value)
				{
					_linkEdgeLabelView = value;
					if (null != _linkEdgeLabelView)
					{
						_linkEdgeLabelView.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("LinkEdgeLabelView");
				}
			}
		}

		private void ValidateLinkTargetLabelView()
		{
			String validationError = null;
			SetValidationError("LinkTargetLabelView", validationError);
		}

		private void ValidateLinkSourceLabelView()
		{
			String validationError = null;
			SetValidationError("LinkSourceLabelView", validationError);
		}

		private void ValidateLinkEdgeLabelView()
		{
			String validationError = null;
			SetValidationError("LinkEdgeLabelView", validationError);
		}
	}
}
