#pragma warning disable 108
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
		using System.Collections.Generic;


		/// <summary>
		/// Binds this view model to BlockAssociationLinkViewData, and enables both the Generic and
		/// GenericDynamic command kinds, combined as flags with a bitwise OR.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkViewData))]
	[global::Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettingsAttribute((global::Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.GenericDynamic | global::Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic))]
	public class BlockAssociationLinkViewModel : global::Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel
	{
		/// <summary>
		/// Backing fields for the overridden edge properties. Outside this class they change only
		/// through the setters below, so every change goes through Validate and a change
		/// notification.
		/// </summary>
		private bool _isEdgeLabelVisible;

		private bool _isSourceLabelVisible;

		private bool _isTargetLabelVisible;

		/// <summary>
		/// Waypoints are held as one opaque string. It is compared and copied as is, and never
		/// parsed in this class.
		/// </summary>
		private string _waypointsAsString;

		private double _edgeLabelX;

		private double _edgeLabelY;

		private double _sourceLabelX;

		private double _sourceLabelY;

		private double _targetLabelX;

		private double _targetLabelY;

		private global::Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _sourceLabelAnchor;

		private global::Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _targetLabelAnchor;

		private global::Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind _edgeLabelAnchor;

		private global::Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind _currentEdgeJoinKind;

		private string _stereoTypeName;

		/// <summary>
		/// Entity-id fields use version-insensitive change detection in their setters, unlike the
		/// plain inequality used for the other fields.
		/// </summary>
		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _sourceNodeId;

		private global::Ixtevo.RiaFramework.RiaViewData.EntityId _targetNodeId;

		/// <summary>
		/// Intermediary ids are plain strings. C# string inequality compares by value, so assigning
		/// an equal string held in a different instance changes nothing.
		/// </summary>
		private string _sourceNodeIntermediaryId;

		private string _targetNodeIntermediaryId;

		/// <summary>
		/// Semantic child of the edge. It is set through BlockAssociation, which reparents it, or
		/// directly by AddChild, which skips validation and notification.
		/// </summary>
		private global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAssociationLinkSemanticViewModel _blockAssociation;

		/// <summary>
		/// Label child view models. They have private setters, are filled by CopyFromViewData or
		/// AddChild, and are not written back by CopyToViewData.
		/// </summary>
		private global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel _linkTargetLabelView;

		private global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel _linkSourceLabelView;

		private global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel _linkEdgeLabelView;

		/// <summary>
		/// Maps the base class's generic semantic element onto BlockAssociation. The setter casts,
		/// so a view model of any other type throws InvalidCastException, while null passes through
		/// and clears the association.
		/// </summary>
		public override global::Ixtevo.RiaFramework.RiaViewModel.ViewModel SemanticElement
		{
			get
			{
				return this.BlockAssociation;
			}

			set
			{
				this.BlockAssociation = ((global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAssociationLinkSemanticViewModel)(value));
			}
		}

		public BlockAssociationLinkViewModel()
		{
		}

		public override bool IsEdgeLabelVisible
		{
			get
			{
				return this._isEdgeLabelVisible;
			}

			set
			{
				// This setter pattern is shared by most properties below. Assigning the current
				// value does nothing. On a real change the field is stored first, then Validate
				// refreshes the errors, and only then do listeners hear of the change, so they see
				// up-to-date validation state.
				if ((this._isEdgeLabelVisible != value))
				{
					this._isEdgeLabelVisible = value;
					this.Validate();
					this.FirePropertyChanged("IsEdgeLabelVisible");
				}
			}
		}

		public override bool IsSourceLabelVisible
		{
			get
			{
				return this._isSourceLabelVisible;
			}

			set
			{
				if ((this._isSourceLabelVisible != value))
				{
					this._isSourceLabelVisible = value;
					this.Validate();
					this.FirePropertyChanged("IsSourceLabelVisible");
				}
			}
		}

		public override bool IsTargetLabelVisible
		{
			get
			{
				return this._isTargetLabelVisible;
			}

			set
			{
				if ((this._isTargetLabelVisible != value))
				{
					this._isTargetLabelVisible = value;
					this.Validate();
					this.FirePropertyChanged("IsTargetLabelVisible");
				}
			}
		}

		public override string WaypointsAsString
		{
			get
			{
				return this._waypointsAsString;
			}

			set
			{
				// Because string inequality compares by value, setting the same waypoint text
				// again raises no notification.
				if ((this._waypointsAsString != value))
				{
					this._waypointsAsString = value;
					this.Validate();
					this.FirePropertyChanged("WaypointsAsString");
				}
			}
		}

		public override double EdgeLabelX
		{
			get
			{
				return this._edgeLabelX;
			}

			set
			{
				// Under double comparison NaN never equals NaN. Once the value is NaN, every
				// further assignment of NaN runs Validate and fires the notification again.
				if ((this._edgeLabelX != value))
				{
					this._edgeLabelX = value;
					this.Validate();
					this.FirePropertyChanged("EdgeLabelX");
				}
			}
		}

		public override double EdgeLabelY
		{
			get
			{
				return this._edgeLabelY;
			}

			set
			{
				if ((this._edgeLabelY != value))
				{
					this._edgeLabelY = value;
					this.Validate();
					this.FirePropertyChanged("EdgeLabelY");
				}
			}
		}

		public override double SourceLabelX
		{
			get
			{
				return this._sourceLabelX;
			}

			set
			{
				if ((this._sourceLabelX != value))
				{
					this._sourceLabelX = value;
					this.Validate();
					this.FirePropertyChanged("SourceLabelX");
				}
			}
		}

		public override double SourceLabelY
		{
			get
			{
				return this._sourceLabelY;
			}

			set
			{
				if ((this._sourceLabelY != value))
				{
					this._sourceLabelY = value;
					this.Validate();
					this.FirePropertyChanged("SourceLabelY");
				}
			}
		}

		public override double TargetLabelX
		{
			get
			{
				return this._targetLabelX;
			}

			set
			{
				if ((this._targetLabelX != value))
				{
					this._targetLabelX = value;
					this.Validate();
					this.FirePropertyChanged("TargetLabelX");
				}
			}
		}

		public override double TargetLabelY
		{
			get
			{
				return this._targetLabelY;
			}

			set
			{
				if ((this._targetLabelY != value))
				{
					this._targetLabelY = value;
					this.Validate();
					this.FirePropertyChanged("TargetLabelY");
				}
			}
		}

		public override global::Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind SourceLabelAnchor
		{
			get
			{
				return this._sourceLabelAnchor;
			}

			set
			{
				if ((this._sourceLabelAnchor != value))
				{
					this._sourceLabelAnchor = value;
					this.Validate();
					this.FirePropertyChanged("SourceLabelAnchor");
				}
			}
		}

		public override global::Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind TargetLabelAnchor
		{
			get
			{
				return this._targetLabelAnchor;
			}

			set
			{
				if ((this._targetLabelAnchor != value))
				{
					this._targetLabelAnchor = value;
					this.Validate();
					this.FirePropertyChanged("TargetLabelAnchor");
				}
			}
		}

		public override global::Ixtevo.RiaFramework.RiaDiagramEnums.LabelAnchorKind EdgeLabelAnchor
		{
			get
			{
				return this._edgeLabelAnchor;
			}

			set
			{
				if ((this._edgeLabelAnchor != value))
				{
					this._edgeLabelAnchor = value;
					this.Validate();
					this.FirePropertyChanged("EdgeLabelAnchor");
				}
			}
		}

		public override global::Ixtevo.RiaFramework.RiaDiagramEnums.EdgeJoinKind CurrentEdgeJoinKind
		{
			get
			{
				return this._currentEdgeJoinKind;
			}

			set
			{
				if ((this._currentEdgeJoinKind != value))
				{
					this._currentEdgeJoinKind = value;
					this.Validate();
					this.FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
		}

		/// <summary>
		/// Unlike the other properties, this setter is internal and raises the notification without
		/// calling Validate.
		/// </summary>
		public string StereoTypeName
		{
			get
			{
				return this._stereoTypeName;
			}

			internal set
			{
				if ((this._stereoTypeName != value))
				{
					this._stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public global::Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}

			set
			{
				// The new id is always stored and Validate always runs, but the notification fires
				// only for a real identity change. From null to an id fires. From null to null
				// does not. From one id to the same id with a different version stores the new
				// version silently, because EqualsIgnoreVersion reports them equal.
				var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				this.Validate();
				if (((((oldValue == null)
							&& (this._stereoTypeId != null))
							|| ((oldValue != null)
							&& (oldValue.EqualsIgnoreVersion(this._stereoTypeId) == false)))))
				{
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public override global::Ixtevo.RiaFramework.RiaViewData.EntityId SourceNodeId
		{
			get
			{
				return this._sourceNodeId;
			}

			set
			{
				// Same version-insensitive rule as StereoTypeId. A reload that only bumps the
				// node's version updates the field but raises no SourceNodeId change.
				var oldValue = this._sourceNodeId;
				this._sourceNodeId = value;
				this.Validate();
				if (((((oldValue == null)
							&& (this._sourceNodeId != null))
							|| ((oldValue != null)
							&& (oldValue.EqualsIgnoreVersion(this._sourceNodeId) == false)))))
				{
					this.FirePropertyChanged("SourceNodeId");
				}
			}
		}

		public override global::Ixtevo.RiaFramework.RiaViewData.EntityId TargetNodeId
		{
			get
			{
				return this._targetNodeId;
			}

			set
			{
				// Same version-insensitive change rule for the target end of the edge.
				var oldValue = this._targetNodeId;
				this._targetNodeId = value;
				this.Validate();
				if (((((oldValue == null)
							&& (this._targetNodeId != null))
							|| ((oldValue != null)
							&& (oldValue.EqualsIgnoreVersion(this._targetNodeId) == false)))))
				{
					this.FirePropertyChanged("TargetNodeId");
				}
			}
		}

		public override string SourceNodeIntermediaryId
		{
			get
			{
				return this._sourceNodeIntermediaryId;
			}

			set
			{
				if ((this._sourceNodeIntermediaryId != value))
				{
					this._sourceNodeIntermediaryId = value;
					this.Validate();
					this.FirePropertyChanged("SourceNodeIntermediaryId");
				}
			}
		}

		public override string TargetNodeIntermediaryId
		{
			get
			{
				return this._targetNodeIntermediaryId;
			}

			set
			{
				if ((this._targetNodeIntermediaryId != value))
				{
					this._targetNodeIntermediaryId = value;
					this.Validate();
					this.FirePropertyChanged("TargetNodeIntermediaryId");
				}
			}
		}

		public global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAssociationLinkSemanticViewModel BlockAssociation
		{
			get
			{
				return this._blockAssociation;
			}

			set
			{
				// Only a different association is applied. A non-null value is made a child of
				// this edge before validation and notification. The previous association's parent
				// link is left as it was.
				if ((this._blockAssociation != value))
				{
					this._blockAssociation = value;
					if ((this._blockAssociation != null))
					{
						this._blockAssociation.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("BlockAssociation");
				}
			}
		}

	/// <summary>
	/// Runs every per-property validator in a fixed order. Each setter calls it after storing a
	/// change, so one property change refreshes the recorded error for every property name. A
	/// CopyFromViewData that changes many values therefore runs this many times.
	/// </summary>
	protected override void Validate()
	{
		this.ValidateSemanticElement();
		this.ValidateIsEdgeLabelVisible();
		this.ValidateIsSourceLabelVisible();
		this.ValidateIsTargetLabelVisible();
		this.ValidateWaypointsAsString();
		this.ValidateEdgeLabelX();
		this.ValidateEdgeLabelY();
		this.ValidateSourceLabelX();
		this.ValidateSourceLabelY();
		this.ValidateTargetLabelX();
		this.ValidateTargetLabelY();
		this.ValidateSourceLabelAnchor();
		this.ValidateTargetLabelAnchor();
		this.ValidateEdgeLabelAnchor();
		this.ValidateCurrentEdgeJoinKind();
		this.ValidateStereoTypeName();
		this.ValidateStereoTypeId();
		this.ValidateSourceNodeId();
		this.ValidateTargetNodeId();
		this.ValidateSourceNodeIntermediaryId();
		this.ValidateTargetNodeIntermediaryId();
		this.ValidateBlockAssociation();
		this.ValidateLinkTargetLabelView();
		this.ValidateLinkSourceLabelView();
		this.ValidateLinkEdgeLabelView();
	}

	/// <summary>
	/// Records a null message under the name "SemanticElement". The validators below repeat this
	/// shape, each for its own property name.
	/// </summary>
	private void ValidateSemanticElement()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("SemanticElement", validationMessage);
	}

	/// <summary>
	/// Same shape as ValidateSemanticElement, for label visibility.
	/// </summary>
	private void ValidateIsEdgeLabelVisible()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("IsEdgeLabelVisible", validationMessage);
	}

	private void ValidateIsSourceLabelVisible()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("IsSourceLabelVisible", validationMessage);
	}

	private void ValidateIsTargetLabelVisible()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("IsTargetLabelVisible", validationMessage);
	}

	/// <summary>
	/// The waypoint string gets no format check here.
	/// </summary>
	private void ValidateWaypointsAsString()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("WaypointsAsString", validationMessage);
	}

	private void ValidateEdgeLabelX()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("EdgeLabelX", validationMessage);
	}

	private void ValidateEdgeLabelY()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("EdgeLabelY", validationMessage);
	}

	private void ValidateSourceLabelX()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("SourceLabelX", validationMessage);
	}

	private void ValidateSourceLabelY()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("SourceLabelY", validationMessage);
	}

	private void ValidateTargetLabelX()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("TargetLabelX", validationMessage);
	}

	private void ValidateTargetLabelY()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("TargetLabelY", validationMessage);
	}

	private void ValidateSourceLabelAnchor()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("SourceLabelAnchor", validationMessage);
	}

	private void ValidateTargetLabelAnchor()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("TargetLabelAnchor", validationMessage);
	}

	private void ValidateEdgeLabelAnchor()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("EdgeLabelAnchor", validationMessage);
	}

	private void ValidateCurrentEdgeJoinKind()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("CurrentEdgeJoinKind", validationMessage);
	}

	private void ValidateStereoTypeName()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("StereoTypeName", validationMessage);
	}

	/// <summary>
	/// No check on the id. A null or unknown stereotype id records no error.
	/// </summary>
	private void ValidateStereoTypeId()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("StereoTypeId", validationMessage);
	}

	private void ValidateSourceNodeId()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("SourceNodeId", validationMessage);
	}

	private void ValidateTargetNodeId()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("TargetNodeId", validationMessage);
	}

	private void ValidateSourceNodeIntermediaryId()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("SourceNodeIntermediaryId", validationMessage);
	}

	private void ValidateTargetNodeIntermediaryId()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("TargetNodeIntermediaryId", validationMessage);
	}

	/// <summary>
	/// Null association still records a null message, so a missing semantic child is not flagged
	/// here.
	/// </summary>
	private void ValidateBlockAssociation()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("BlockAssociation", validationMessage);
	}

	/// <summary>
	/// Extends the base child list with the four child fields in a fixed order: association, target
	/// label, source label, edge label. Unset children are added as null entries, so a caller
	/// walking this list must tolerate nulls.
	/// </summary>
	protected override global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
	{
		global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel> retval = default(global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaViewModel.ViewModel>);
		retval = base.GetChildren();
		retval.Add(this._blockAssociation);
		retval.Add(this._linkTargetLabelView);
		retval.Add(this._linkSourceLabelView);
		retval.Add(this._linkEdgeLabelView);
		return retval;
	}

	/// <summary>
	/// Routes a child into its backing field by property name and leaves any unmatched name to the
	/// base class. The fields are written directly, so no Validate or change notification happens
	/// here. A child of the wrong type throws InvalidCastException on the cast.
	/// </summary>
	protected override void AddChild(global::Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
	{
		if ((propertyName == "BlockAssociation"))
		{
			this._blockAssociation = ((global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAssociationLinkSemanticViewModel)(childViewModel));
		}
		else
		{
			if ((propertyName == "LinkTargetLabelView"))
			{
				this._linkTargetLabelView = ((global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel)(childViewModel));
			}
			else
			{
				if ((propertyName == "LinkSourceLabelView"))
				{
					this._linkSourceLabelView = ((global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel)(childViewModel));
				}
				else
				{
					if ((propertyName == "LinkEdgeLabelView"))
					{
						this._linkEdgeLabelView = ((global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel)(childViewModel));
					}
					else
					{
						base.AddChild(childViewModel, propertyName);
					}
				}
			}
		}

		// Runs for every branch, including the base one, so the child is parented to this edge. A
		// null childViewModel throws NullReferenceException at this point.
		childViewModel.SetParentViewModel(this);
	}

	/// <summary>
	/// Applies view data through the setters, so only the values that differ trigger validation and
	/// notifications. The cast requires a BlockAssociationLinkViewData, and any other type throws.
	/// Scalars are copied first, then ids, then child view models.
	/// </summary>
	protected override void CopyFromViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
	{
		global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkViewData viewDataTyped = default(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkViewData);
		viewDataTyped = ((global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkViewData)(viewData));
		this.IsEdgeLabelVisible = viewDataTyped.IsEdgeLabelVisible;
		this.IsSourceLabelVisible = viewDataTyped.IsSourceLabelVisible;
		this.IsTargetLabelVisible = viewDataTyped.IsTargetLabelVisible;
		this.WaypointsAsString = viewDataTyped.WaypointsAsString;
		this.EdgeLabelX = ((double)(viewDataTyped.EdgeLabelX));
		this.EdgeLabelY = ((double)(viewDataTyped.EdgeLabelY));
		this.SourceLabelX = ((double)(viewDataTyped.SourceLabelX));
		this.SourceLabelY = ((double)(viewDataTyped.SourceLabelY));
		this.TargetLabelX = ((double)(viewDataTyped.TargetLabelX));
		this.TargetLabelY = ((double)(viewDataTyped.TargetLabelY));
		this.SourceLabelAnchor = viewDataTyped.SourceLabelAnchor;
		this.TargetLabelAnchor = viewDataTyped.TargetLabelAnchor;
		this.EdgeLabelAnchor = viewDataTyped.EdgeLabelAnchor;
		this.CurrentEdgeJoinKind = viewDataTyped.CurrentEdgeJoinKind;
		this.StereoTypeName = viewDataTyped.StereoTypeName;
		// Id setters fire on identity change only, so reloading the same stereotype with a new
		// version updates the field silently.
		this.StereoTypeId = viewDataTyped.StereoTypeId;
		this.SourceNodeId = viewDataTyped.SourceNodeId;
		this.TargetNodeId = viewDataTyped.TargetNodeId;
		this.SourceNodeIntermediaryId = viewDataTyped.SourceNodeIntermediaryId;
		this.TargetNodeIntermediaryId = viewDataTyped.TargetNodeIntermediaryId;
		// A null child in the view data clears the child. Otherwise ViewModelFactory.GetOrCreate
		// supplies a view model for that child data, with this edge passed in, and the setter then
		// reparents it.
		this.BlockAssociation = ((viewDataTyped.BlockAssociation == null) ? null : global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockAssociationLinkSemanticViewModel>(this, viewDataTyped.BlockAssociation));
		this.LinkTargetLabelView = ((viewDataTyped.LinkTargetLabelView == null) ? null : global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel>(this, viewDataTyped.LinkTargetLabelView));
		this.LinkSourceLabelView = ((viewDataTyped.LinkSourceLabelView == null) ? null : global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel>(this, viewDataTyped.LinkSourceLabelView));
		this.LinkEdgeLabelView = ((viewDataTyped.LinkEdgeLabelView == null) ? null : global::Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel>(this, viewDataTyped.LinkEdgeLabelView));
	}

	/// <summary>
	/// Writes state back into the view data by direct assignment. StereoTypeName and the three
	/// label views are not written. The association is converted to its own view data type through
	/// GetViewData.
	/// </summary>
	protected override void CopyToViewData(global::Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
	{
		global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkViewData viewDataTyped = default(global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkViewData);
		viewDataTyped = ((global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkViewData)(viewData));
		viewDataTyped.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
		viewDataTyped.IsSourceLabelVisible = this.IsSourceLabelVisible;
		viewDataTyped.IsTargetLabelVisible = this.IsTargetLabelVisible;
		viewDataTyped.WaypointsAsString = this.WaypointsAsString;
		viewDataTyped.EdgeLabelX = ((double)(this.EdgeLabelX));
		viewDataTyped.EdgeLabelY = ((double)(this.EdgeLabelY));
		viewDataTyped.SourceLabelX = ((double)(this.SourceLabelX));
		viewDataTyped.SourceLabelY = ((double)(this.SourceLabelY));
		viewDataTyped.TargetLabelX = ((double)(this.TargetLabelX));
		viewDataTyped.TargetLabelY = ((double)(this.TargetLabelY));
		viewDataTyped.SourceLabelAnchor = this.SourceLabelAnchor;
		viewDataTyped.TargetLabelAnchor = this.TargetLabelAnchor;
		viewDataTyped.EdgeLabelAnchor = this.EdgeLabelAnchor;
		viewDataTyped.CurrentEdgeJoinKind = this.CurrentEdgeJoinKind;
		viewDataTyped.StereoTypeId = this.StereoTypeId;
		viewDataTyped.SourceNodeId = this.SourceNodeId;
		viewDataTyped.TargetNodeId = this.TargetNodeId;
		// A null association writes null, so the view data loses its semantic element.
		viewDataTyped.BlockAssociation = ((this.BlockAssociation == null) ? null : this.BlockAssociation.GetViewData<global::Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockAssociationLinkSemanticViewData>());
		viewDataTyped.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
		viewDataTyped.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
	}

	/// <summary>
	/// A lazy iterator, so the ids are read when the result is enumerated, not when the method is
	/// called. Null ids are skipped. For example, with no stereotype and both end nodes set, it
	/// yields three ids: the edge, the source and the target.
	/// </summary>
	protected override global::System.Collections.Generic.IEnumerable<global::Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
	{
		if ((this.EntityId != null))
		{
			yield return this.EntityId;
		}

		if ((this.StereoTypeId != null))
		{
			yield return this.StereoTypeId;
		}

		if ((this.SourceNodeId != null))
		{
			yield return this.SourceNodeId;
		}

		if ((this.TargetNodeId != null))
		{
			yield return this.TargetNodeId;
		}
	}

		/// <summary>
		/// Only this class assigns through the private setter, and only from CopyFromViewData. A
		/// non-null value is parented to this edge, as in BlockAssociation.
		/// </summary>
		public global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkTargetLabelViewModel LinkTargetLabelView
		{
			get
			{
				return this._linkTargetLabelView;
			}

			private set
			{
				if ((this._linkTargetLabelView != value))
				{
					this._linkTargetLabelView = value;
					if ((this._linkTargetLabelView != null))
					{
						this._linkTargetLabelView.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("LinkTargetLabelView");
				}
			}
		}

		public global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkSourceLabelViewModel LinkSourceLabelView
		{
			get
			{
				return this._linkSourceLabelView;
			}

			private set
			{
				if ((this._linkSourceLabelView != value))
				{
					this._linkSourceLabelView = value;
					if ((this._linkSourceLabelView != null))
					{
						this._linkSourceLabelView.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("LinkSourceLabelView");
				}
			}
		}

		public global::Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get
			{
				return this._linkEdgeLabelView;
			}

			private set
			{
				if ((this._linkEdgeLabelView != value))
				{
					this._linkEdgeLabelView = value;
					if ((this._linkEdgeLabelView != null))
					{
						this._linkEdgeLabelView.SetParentViewModel(this);
					}

					this.Validate();
					this.FirePropertyChanged("LinkEdgeLabelView");
				}
			}
		}

	/// <summary>
	/// Same null-message pattern for the three label child view models.
	/// </summary>
	private void ValidateLinkTargetLabelView()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("LinkTargetLabelView", validationMessage);
	}

	private void ValidateLinkSourceLabelView()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("LinkSourceLabelView", validationMessage);
	}

	private void ValidateLinkEdgeLabelView()
	{
		string validationMessage = default(string);
		validationMessage = null;
		this.SetValidationError("LinkEdgeLabelView", validationMessage);
	}
	}
}
#pragma warning restore 108
