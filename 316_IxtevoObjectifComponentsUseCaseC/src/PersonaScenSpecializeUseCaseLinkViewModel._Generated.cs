/*
 * Holds the editable state of one diagram edge (label visibility, label positions and anchors,
 * waypoints, join kind, and the endpoint and stereotype ids) and keeps it in step with a
 * PersonaScenSpecializeUseCaseLinkViewData. CopyFromViewData pushes each view-data value through
 * the property setters, so every real change re-runs Validate and raises one property-changed
 * notification. CopyToViewData writes most of the values back. Two child view models, the semantic
 * relationship and the edge label, come from ViewModelFactory, get this edge as parent, and are
 * listed by GetChildren. GetObservedEntityIds reports the edge, endpoint and stereotype ids.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using System.Collections.Generic;
using System.Collections;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	// GENERATED source file for <<ViewModel>> PersonaScenSpecializeUseCaseLinkViewModel - don't change this file

	[ViewModel(typeof(PersonaScenSpecializeUseCaseLinkViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class PersonaScenSpecializeUseCaseLinkViewModel : GraphEdgeViewModel
	{
		/// <summary>
		/// Backing fields for the properties below. The two child fields at the end are also
		/// written directly by AddChild, which skips both validation and notification.
		/// </summary>
		private bool _isEdgeLabelVisible;
		private bool _isSourceLabelVisible;
		private bool _isTargetLabelVisible;
		private string _waypointsAsString;
		private double _edgeLabelX;
		private double _edgeLabelY;
		private double _sourceLabelX;
		private double _sourceLabelY;
		private double _targetLabelX;
		private double _targetLabelY;
		private LabelAnchorKind _sourceLabelAnchor;
		private LabelAnchorKind _targetLabelAnchor;
		private LabelAnchorKind _edgeLabelAnchor;
		private EdgeJoinKind _currentEdgeJoinKind;
		private string _stereoTypeName;
		private EntityId _sourceNodeId;
		private EntityId _targetNodeId;
		private EntityId _stereoTypeId;
		private string _sourceNodeIntermediaryId;
		private string _targetNodeIntermediaryId;
		/// <summary>
		/// Child view models. Their setters attach this edge as parent, revalidate and notify,
		/// while AddChild assigns them with no revalidation or notification.
		/// </summary>
		private PersonaScenSpecializeUseCaseLinkSemanticViewModel _personaScenSpecializeUseCaseRshp;
		private LinkEdgeLabelViewModel _linkEdgeLabelView;

		/// <summary>
		/// The semantic element that this link represents
		/// </summary>
		public override ViewModel SemanticElement { get { return PersonaScenSpecializeUseCaseRshp; } set { PersonaScenSpecializeUseCaseRshp = (PersonaScenSpecializeUseCaseLinkSemanticViewModel)value; } }

		
		public PersonaScenSpecializeUseCaseLinkViewModel() : base() { }
		
		
		
		
		
		/// <summary>
		/// Every value setter here uses the same pattern: if the value is equal it does nothing,
		/// otherwise it stores the field, revalidates the whole model and raises exactly one
		/// PropertyChanged with the property's name.
		/// </summary>
		public override bool IsEdgeLabelVisible
		{
			get { return _isEdgeLabelVisible; }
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
			get { return _isSourceLabelVisible; }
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
			get { return _isTargetLabelVisible; }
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
		
		/// <summary>
		/// String != compares contents, so assigning an equal string held in a different instance
		/// raises nothing. Null and the empty string count as different, so switching between them
		/// does notify.
		/// </summary>
		public override string WaypointsAsString
		{
			get { return _waypointsAsString; }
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
		
		/// <summary>
		/// The double comparison uses !=, so assigning NaN over a stored NaN still counts as a
		/// change (NaN != NaN is true) and fires again each time. 0.0 and -0.0 compare equal, so
		/// switching between them is dropped.
		/// </summary>
		public override double EdgeLabelX
		{
			get { return _edgeLabelX; }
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
			get { return _edgeLabelY; }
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
			get { return _sourceLabelX; }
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
			get { return _sourceLabelY; }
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
			get { return _targetLabelX; }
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
			get { return _targetLabelY; }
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
		/// Enum anchors and the join kind follow the same compare, store, revalidate and notify
		/// steps as the numeric fields.
		/// </summary>
		public override LabelAnchorKind SourceLabelAnchor
		{
			get { return _sourceLabelAnchor; }
			set 
			{
				if (_sourceLabelAnchor != value)
				{
					LabelAnchorKind oldValue = _sourceLabelAnchor;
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
				if (_targetLabelAnchor != value)
				{
					LabelAnchorKind oldValue = _targetLabelAnchor;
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
				if (_edgeLabelAnchor != value)
				{
					LabelAnchorKind oldValue = _edgeLabelAnchor;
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
		/// The internal setter only notifies and does not call Validate. The value is filled by
		/// CopyFromViewData, and CopyToViewData does not write it back.
		/// </summary>
		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set 
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		
		/// <summary>
		/// Unlike the value setters, this one always stores and revalidates, then notifies only on
		/// an identity change that ignores version. Null to an id fires, null to null stays silent,
		/// and a new id that differs from the old one only in version is stored without an event.
		/// </summary>
		public override EntityId SourceNodeId
		{
			get { return _sourceNodeId; }
			set 
			{
				EntityId oldValue = _sourceNodeId;
				_sourceNodeId = value;
				Validate();
				if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
				{
					FirePropertyChanged("SourceNodeId");
				}
			}
		}
		
		/// <summary>
		/// Same store-always, notify-on-identity-change rule as SourceNodeId.
		/// </summary>
		public override EntityId TargetNodeId
		{
			get { return _targetNodeId; }
			set 
			{
				EntityId oldValue = _targetNodeId;
				_targetNodeId = value;
				Validate();
				if ((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
				{
					FirePropertyChanged("TargetNodeId");
				}
			}
		}
		
		/// <summary>
		/// The stereotype id uses the same version-insensitive notification rule. Its setter is
		/// public, while StereoTypeName's setter is internal.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set 
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		public override string SourceNodeIntermediaryId
		{
			get { return _sourceNodeIntermediaryId; }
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
			get { return _targetNodeIntermediaryId; }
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
		
		/// <summary>
		/// SemanticElement reads and writes through this property. A value of another ViewModel
		/// type passed to SemanticElement therefore fails its cast before reaching this setter.
		/// </summary>
		public PersonaScenSpecializeUseCaseLinkSemanticViewModel PersonaScenSpecializeUseCaseRshp
		{
			get { return _personaScenSpecializeUseCaseRshp; }
			set 
			{
				if (_personaScenSpecializeUseCaseRshp != value)
				{
					_personaScenSpecializeUseCaseRshp = value;
					if (_personaScenSpecializeUseCaseRshp != null)
					{
						// Only a non-null child can be given this edge as parent. Setting null
						// just clears the field.
						_personaScenSpecializeUseCaseRshp.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("PersonaScenSpecializeUseCaseRshp");
				}
			}
		}
		
		
		/// <summary>
		/// Validates the whole view model
		/// </summary>
		protected override void Validate()
		{
			// Runs every per-property check in a fixed order, whichever property changed. Each
			// check currently records a null error, so every call passes null to
			// SetValidationError for all twenty-three property names.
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
			ValidateStereoTypeName();
			ValidateSourceNodeId();
			ValidateTargetNodeId();
			ValidateStereoTypeId();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidatePersonaScenSpecializeUseCaseRshp();
			ValidateLinkEdgeLabelView();
		}
		
		/// <summary>
		/// All Validate* methods share this shape: the error stays null and is recorded under the
		/// property's name string.
		/// </summary>
		private void ValidateSemanticElement()
		{
			// Currently always valid
			string error = null;
			SetValidationError("SemanticElement", error);
		}
		
		private void ValidateIsEdgeLabelVisible()
		{
			// Currently always valid
			string error = null;
			SetValidationError("IsEdgeLabelVisible", error);
		}
		
		private void ValidateIsSourceLabelVisible()
		{
			// Currently always valid
			string error = null;
			SetValidationError("IsSourceLabelVisible", error);
		}
		
		private void ValidateIsTargetLabelVisible()
		{
			// Currently always valid
			string error = null;
			SetValidationError("IsTargetLabelVisible", error);
		}
		
		private void ValidateWaypointsAsString()
		{
			// Currently always valid
			string error = null;
			SetValidationError("WaypointsAsString", error);
		}
		
		private void ValidateEdgeLabelX()
		{
			// Currently always valid
			string error = null;
			SetValidationError("EdgeLabelX", error);
		}
		
		private void ValidateEdgeLabelY()
		{
			// Currently always valid
			string error = null;
			SetValidationError("EdgeLabelY", error);
		}
		
		private void ValidateSourceLabelX()
		{
			// Currently always valid
			string error = null;
			SetValidationError("SourceLabelX", error);
		}
		
		private void ValidateSourceLabelY()
		{
			// Currently always valid
			string error = null;
			SetValidationError("SourceLabelY", error);
		}
		
		private void ValidateTargetLabelX()
		{
			// Currently always valid
			string error = null;
			SetValidationError("TargetLabelX", error);
		}
		
		private void ValidateTargetLabelY()
		{
			// Currently always valid
			string error = null;
			SetValidationError("TargetLabelY", error);
		}
		
		private void ValidateSourceLabelAnchor()
		{
			// Currently always valid
			string error = null;
			SetValidationError("SourceLabelAnchor", error);
		}
		
		private void ValidateTargetLabelAnchor()
		{
			// Currently always valid
			string error = null;
			SetValidationError("TargetLabelAnchor", error);
		}
		
		private void ValidateEdgeLabelAnchor()
		{
			// Currently always valid
			string error = null;
			SetValidationError("EdgeLabelAnchor", error);
		}
		
		private void ValidateCurrentEdgeJoinKind()
		{
			// Currently always valid
			string error = null;
			SetValidationError("CurrentEdgeJoinKind", error);
		}
		
		private void ValidateStereoTypeName()
		{
			// Currently always valid
			string error = null;
			SetValidationError("StereoTypeName", error);
		}
		
		private void ValidateSourceNodeId()
		{
			// Currently always valid
			string error = null;
			SetValidationError("SourceNodeId", error);
		}
		
		private void ValidateTargetNodeId()
		{
			// Currently always valid
			string error = null;
			SetValidationError("TargetNodeId", error);
		}
		
		private void ValidateStereoTypeId()
		{
			// Currently always valid
			string error = null;
			SetValidationError("StereoTypeId", error);
		}
		
		private void ValidateSourceNodeIntermediaryId()
		{
			// Currently always valid
			string error = null;
			SetValidationError("SourceNodeIntermediaryId", error);
		}
		
		private void ValidateTargetNodeIntermediaryId()
		{
			// Currently always valid
			string error = null;
			SetValidationError("TargetNodeIntermediaryId", error);
		}
		
		private void ValidatePersonaScenSpecializeUseCaseRshp()
		{
			// Currently always valid
			string error = null;
			SetValidationError("PersonaScenSpecializeUseCaseRshp", error);
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields only non-null ids, in the order edge, source node, target node, stereotype.
			// An edge with no ids set yields an empty sequence.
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
		}
		
		protected override List<ViewModel> GetChildren()
		{
			// Adds both children to the base list as stored, so an unset child adds a null entry.
			var list = base.GetChildren();
			list.Add(_personaScenSpecializeUseCaseRshp);
			list.Add(_linkEdgeLabelView);
			return list;
		}
		
		/// <summary>
		/// Restores a child by property name straight into its field, bypassing the property
		/// setter, so neither Validate nor PropertyChanged runs. Unknown names go to the base
		/// class. childViewModel must not be null, because SetParentViewModel is called on it after
		/// every branch.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "PersonaScenSpecializeUseCaseRshp")
			{
				_personaScenSpecializeUseCaseRshp = (PersonaScenSpecializeUseCaseLinkSemanticViewModel)childViewModel;
			}
			else if (propertyName == "LinkEdgeLabelView")
			{
				_linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// Assigns through the setters rather than the fields, so each differing value triggers a
		/// full Validate and a notification. The explicit cast throws InvalidCastException when
		/// viewData is not a PersonaScenSpecializeUseCaseLinkViewData.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (PersonaScenSpecializeUseCaseLinkViewData)viewData;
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
			StereoTypeName = vd.StereoTypeName;
			// An id that differs from the current one only in version is stored here without
			// raising SourceNodeId or TargetNodeId.
			SourceNodeId = vd.SourceNodeId;
			TargetNodeId = vd.TargetNodeId;
			StereoTypeId = vd.StereoTypeId;
			SourceNodeIntermediaryId = vd.SourceNodeIntermediaryId;
			TargetNodeIntermediaryId = vd.TargetNodeIntermediaryId;
			// A null child in the view data clears the property. Otherwise
			// ViewModelFactory.GetOrCreate supplies the view model for that view data, with this
			// edge passed in as the parent argument.
			PersonaScenSpecializeUseCaseRshp = vd.PersonaScenSpecializeUseCaseRshp is null ? null : ViewModelFactory.GetOrCreate<PersonaScenSpecializeUseCaseLinkSemanticViewModel>(this, vd.PersonaScenSpecializeUseCaseRshp);
			LinkEdgeLabelView = vd.LinkEdgeLabelView is null ? null : ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, vd.LinkEdgeLabelView);
		}

		/// <summary>
		/// Writes layout values, ids and the semantic child's view data into vd. StereoTypeName and
		/// LinkEdgeLabelView are not written here.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (PersonaScenSpecializeUseCaseLinkViewData)viewData;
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
			// With no semantic child, the null-conditional leaves the view data's relationship
			// field null.
			vd.PersonaScenSpecializeUseCaseRshp = PersonaScenSpecializeUseCaseRshp?.GetViewData<PersonaScenSpecializeUseCaseLinkSemanticViewData>();
			vd.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
			vd.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
		}
		
		/// <summary>
		/// The setter is private, so from outside this class the label child changes only through
		/// CopyFromViewData or AddChild.
		/// </summary>
		public LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get { return _linkEdgeLabelView; }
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
		
		/// <summary>
		/// Called last from Validate and always records a null error.
		/// </summary>
		private void ValidateLinkEdgeLabelView()
		{
			// Currently always valid
			string error = null;
			SetValidationError("LinkEdgeLabelView", error);
		}
		
	}
	
	
}
