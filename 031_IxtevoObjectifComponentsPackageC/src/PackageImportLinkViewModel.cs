/*
 * Holds the state of one package-import edge in a diagram and keeps it in step with a
 * PackageImportLinkViewData. Most setters store the new value, run Validate, and raise
 * PropertyChanged only when the value really changed. EntityId properties treat two ids that
 * differ only by version as equal. CopyFromViewData fills the properties from view data and builds
 * the three child view models through ViewModelFactory, and CopyToViewData writes values back. The
 * children are tied to this edge through SetParentViewModel, listed by GetChildren, and attached
 * by property name in AddChild.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;

/// <summary>
/// The attribute pairs this view model with PackageImportLinkViewData, the type that
/// CopyFromViewData and CopyToViewData cast their argument to.
/// </summary>
[ViewModel(typeof(PackageImportLinkViewData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
public class PackageImportLinkViewModel : GraphEdgeViewModel
{
	private bool _isEdgeLabelVisible;

	private bool _isSourceLabelVisible;

	private bool _isTargetLabelVisible;

	/// <summary>
	/// Waypoints are kept as a single string and compared by value in the setter.
	/// </summary>
	private string _waypointsAsString;

	private double _edgeLabelX;

	private double _edgeLabelY;

	private double _sourceLabelX;

	private double _sourceLabelY;

	private double _targetLabelX;

	private double _targetLabelY;

	private EntityId _sourceNodeId;

	private EntityId _targetNodeId;

	private LabelAnchorKind _sourceLabelAnchor;

	private LabelAnchorKind _targetLabelAnchor;

	private LabelAnchorKind _edgeLabelAnchor;

	private EdgeJoinKind _currentEdgeJoinKind;

	/// <summary>
	/// One of three child view models held by this edge, along with _packageImport and
	/// _linkEdgeLabelView. Each is parented to this edge when assigned and is returned by
	/// GetChildren.
	/// </summary>
	private PackageImportLinkSharedPartViewModel _topmostImportSharedPart;

	/// <summary>
	/// The semantic element of the edge, also exposed through the base SemanticElement property.
	/// </summary>
	private PackageImportLinkSingleSemanticViewModel _packageImport;

	private EntityId _stereoTypeId;

	private EntityId _commonNodeId;

	private string _stereoTypeName;

	private string _sourceNodeIntermediaryId;

	private string _targetNodeIntermediaryId;

	private LinkEdgeLabelViewModel _linkEdgeLabelView;

	/// <summary>
	/// Each simple property follows the same pattern: if the value is unchanged, nothing happens;
	/// otherwise it stores the value, re-runs every validation check, then raises the notification,
	/// so listeners see the updated validation state.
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
				_isTargetLabelVisible = value;
				Validate();
				FirePropertyChanged("IsTargetLabelVisible");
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
				_waypointsAsString = value;
				Validate();
				FirePropertyChanged("WaypointsAsString");
			}
		}
	}

	/// <summary>
	/// Double comparison uses !=, so assigning NaN over NaN still counts as a change and fires the
	/// event, because NaN never equals itself.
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
				_targetLabelY = value;
				Validate();
				FirePropertyChanged("TargetLabelY");
			}
		}
	}

	/// <summary>
	/// The setter always stores the value and validates, even if the value is unchanged. It
	/// notifies only if the id went from null to non-null, or the old id is not EqualsIgnoreVersion
	/// to the new one. For example, replacing an id with the same id at a newer version raises no
	/// event.
	/// </summary>
	public override EntityId SourceNodeId
	{
		get
		{
			return _sourceNodeId;
		}
		set
		{
			// The old value is captured first so it can be compared after the field has already
			// been overwritten.
			EntityId sourceNodeId = _sourceNodeId;
			_sourceNodeId = value;
			Validate();
			if ((sourceNodeId == null && _sourceNodeId != null) || (sourceNodeId != null && !sourceNodeId.EqualsIgnoreVersion(_sourceNodeId)))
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
			EntityId targetNodeId = _targetNodeId;
			_targetNodeId = value;
			Validate();
			if ((targetNodeId == null && _targetNodeId != null) || (targetNodeId != null && !targetNodeId.EqualsIgnoreVersion(_targetNodeId)))
			{
				FirePropertyChanged("TargetNodeId");
			}
		}
	}

	public override LabelAnchorKind SourceLabelAnchor
	{
		get
		{
			return _sourceLabelAnchor;
		}
		set
		{
			if (_sourceLabelAnchor != value)
			{
				_sourceLabelAnchor = value;
				Validate();
				FirePropertyChanged("SourceLabelAnchor");
			}
		}
	}

	public override LabelAnchorKind TargetLabelAnchor
	{
		get
		{
			return _targetLabelAnchor;
		}
		set
		{
			if (_targetLabelAnchor != value)
			{
				_targetLabelAnchor = value;
				Validate();
				FirePropertyChanged("TargetLabelAnchor");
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
				_currentEdgeJoinKind = value;
				Validate();
				FirePropertyChanged("CurrentEdgeJoinKind");
			}
		}
	}

	/// <summary>
	/// The setter parents a non-null part to this edge before validating and notifying, so handlers
	/// that run on the event can already reach the parent. Assigning null skips the parenting but
	/// still notifies.
	/// </summary>
	public PackageImportLinkSharedPartViewModel TopmostImportSharedPart
	{
		get
		{
			return _topmostImportSharedPart;
		}
		set
		{
			if (_topmostImportSharedPart != value)
			{
				_topmostImportSharedPart = value;
				if (_topmostImportSharedPart != null)
				{
					_topmostImportSharedPart.SetParentViewModel(this);
				}
				Validate();
				FirePropertyChanged("TopmostImportSharedPart");
			}
		}
	}

	/// <summary>
	/// Maps the base-class property onto the typed one. Assigning a MultiEdgeSharedPartViewModel of
	/// another subtype throws InvalidCastException, while null passes the cast and clears the part.
	/// </summary>
	public override MultiEdgeSharedPartViewModel TopmostSharedPart
	{
		get
		{
			return TopmostImportSharedPart;
		}
		set
		{
			TopmostImportSharedPart = (PackageImportLinkSharedPartViewModel)value;
		}
	}

	/// <summary>
	/// Same pattern as TopmostImportSharedPart: a non-null value is parented to this edge, then
	/// validation runs and the change is announced.
	/// </summary>
	public PackageImportLinkSingleSemanticViewModel PackageImport
	{
		get
		{
			return _packageImport;
		}
		set
		{
			if (_packageImport != value)
			{
				_packageImport = value;
				if (_packageImport != null)
				{
					_packageImport.SetParentViewModel(this);
				}
				Validate();
				FirePropertyChanged("PackageImport");
			}
		}
	}

	/// <summary>
	/// The internal setter compares ids ignoring version like SourceNodeId, but it does not call
	/// Validate.
	/// </summary>
	public EntityId StereoTypeId
	{
		get
		{
			return _stereoTypeId;
		}
		internal set
		{
			EntityId stereoTypeId = _stereoTypeId;
			_stereoTypeId = value;
			if ((stereoTypeId == null && _stereoTypeId != null) || (stereoTypeId != null && !stereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
			{
				FirePropertyChanged("StereoTypeId");
			}
		}
	}

	public override EntityId CommonNodeId
	{
		get
		{
			return _commonNodeId;
		}
		set
		{
			EntityId commonNodeId = _commonNodeId;
			_commonNodeId = value;
			Validate();
			if ((commonNodeId == null && _commonNodeId != null) || (commonNodeId != null && !commonNodeId.EqualsIgnoreVersion(_commonNodeId)))
			{
				FirePropertyChanged("CommonNodeId");
			}
		}
	}

	/// <summary>
	/// The internal setter raises StereoTypeName only on a real change, using string value
	/// equality, and does not call Validate.
	/// </summary>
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

	/// <summary>
	/// Exposes PackageImport under the base-class name. Setting it with a view model of another
	/// type throws InvalidCastException.
	/// </summary>
	public override ViewModel SemanticElement
	{
		get
		{
			return PackageImport;
		}
		set
		{
			PackageImport = (PackageImportLinkSingleSemanticViewModel)value;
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
				_targetNodeIntermediaryId = value;
				Validate();
				FirePropertyChanged("TargetNodeIntermediaryId");
			}
		}
	}

	/// <summary>
	/// The private setter means this child is assigned only inside this class, through
	/// CopyFromViewData or AddChild.
	/// </summary>
	public LinkEdgeLabelViewModel LinkEdgeLabelView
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
	/// The typed setter raises only TopmostImportSharedPart. This handler re-raises it as
	/// TopmostSharedPart, so bindings to the base-class property also refresh.
	/// </summary>
	public PackageImportLinkViewModel()
	{
		base.PropertyChanged += delegate(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "TopmostImportSharedPart")
			{
				FirePropertyChanged("TopmostSharedPart");
			}
		};
	}

	/// <summary>
	/// Runs all 26 property checks in a fixed order. Each check records its own error slot through
	/// SetValidationError. Because every setter calls this, one change refreshes the error state of
	/// all properties.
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
		ValidateSourceNodeId();
		ValidateTargetNodeId();
		ValidateSourceLabelAnchor();
		ValidateTargetLabelAnchor();
		ValidateEdgeLabelAnchor();
		ValidateCurrentEdgeJoinKind();
		ValidateTopmostImportSharedPart();
		ValidateTopmostSharedPart();
		ValidatePackageImport();
		ValidateStereoTypeId();
		ValidateCommonNodeId();
		ValidateStereoTypeName();
		ValidateSemanticElement();
		ValidateSourceNodeIntermediaryId();
		ValidateTargetNodeIntermediaryId();
		ValidateLinkEdgeLabelView();
	}

	private void ValidateIsEdgeLabelVisible()
	{
		// The error is always null here, so the call clears any error recorded for this property.
		// The other Validate methods below follow the same shape.
		string error = null;
		SetValidationError("IsEdgeLabelVisible", error);
	}

	private void ValidateIsSourceLabelVisible()
	{
		string error = null;
		SetValidationError("IsSourceLabelVisible", error);
	}

	private void ValidateIsTargetLabelVisible()
	{
		string error = null;
		SetValidationError("IsTargetLabelVisible", error);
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

	private void ValidateSourceLabelX()
	{
		string error = null;
		SetValidationError("SourceLabelX", error);
	}

	private void ValidateSourceLabelY()
	{
		string error = null;
		SetValidationError("SourceLabelY", error);
	}

	private void ValidateTargetLabelX()
	{
		string error = null;
		SetValidationError("TargetLabelX", error);
	}

	private void ValidateTargetLabelY()
	{
		string error = null;
		SetValidationError("TargetLabelY", error);
	}

	/// <summary>
	/// The cast throws InvalidCastException if the argument is not a PackageImportLinkViewData.
	/// Each assignment goes through the public setters, so every changed value validates and fires
	/// its own event as it is copied.
	/// </summary>
	protected override void CopyFromViewData(ViewData viewData)
	{
		PackageImportLinkViewData packageImportLinkViewData = (PackageImportLinkViewData)viewData;
		IsEdgeLabelVisible = packageImportLinkViewData.IsEdgeLabelVisible;
		IsSourceLabelVisible = packageImportLinkViewData.IsSourceLabelVisible;
		IsTargetLabelVisible = packageImportLinkViewData.IsTargetLabelVisible;
		WaypointsAsString = packageImportLinkViewData.WaypointsAsString;
		EdgeLabelX = packageImportLinkViewData.EdgeLabelX;
		EdgeLabelY = packageImportLinkViewData.EdgeLabelY;
		SourceLabelX = packageImportLinkViewData.SourceLabelX;
		SourceLabelY = packageImportLinkViewData.SourceLabelY;
		TargetLabelX = packageImportLinkViewData.TargetLabelX;
		TargetLabelY = packageImportLinkViewData.TargetLabelY;
		TargetNodeId = packageImportLinkViewData.TargetNodeId;
		SourceNodeId = packageImportLinkViewData.SourceNodeId;
		CurrentEdgeJoinKind = packageImportLinkViewData.CurrentEdgeJoinKind;
		SourceLabelAnchor = packageImportLinkViewData.SourceLabelAnchor;
		TargetLabelAnchor = packageImportLinkViewData.TargetLabelAnchor;
		EdgeLabelAnchor = packageImportLinkViewData.EdgeLabelAnchor;
		CommonNodeId = packageImportLinkViewData.CommonNodeId;
		StereoTypeId = packageImportLinkViewData.StereoTypeId;
		StereoTypeName = packageImportLinkViewData.StereoTypeName;
		SourceNodeIntermediaryId = packageImportLinkViewData.SourceNodeIntermediaryId;
		TargetNodeIntermediaryId = packageImportLinkViewData.TargetNodeIntermediaryId;
		// A null child in the view data becomes a null child here. Otherwise GetOrCreate is called
		// with this edge as the owner, and the setter then parents the result.
		TopmostImportSharedPart = ((packageImportLinkViewData.TopmostImportSharedPart != null) ? ViewModelFactory.GetOrCreate<PackageImportLinkSharedPartViewModel>(this, packageImportLinkViewData.TopmostImportSharedPart) : null);
		PackageImport = ((packageImportLinkViewData.PackageImport != null) ? ViewModelFactory.GetOrCreate<PackageImportLinkSingleSemanticViewModel>(this, packageImportLinkViewData.PackageImport) : null);
		LinkEdgeLabelView = ((packageImportLinkViewData.LinkEdgeLabelView != null) ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, packageImportLinkViewData.LinkEdgeLabelView) : null);
	}

	/// <summary>
	/// Writes the scalar values and the ids back into the view data. The two child parts are
	/// converted with GetViewData, and a null child is written as null.
	/// </summary>
	protected override void CopyToViewData(ViewData viewData)
	{
		PackageImportLinkViewData packageImportLinkViewData = (PackageImportLinkViewData)viewData;
		packageImportLinkViewData.IsEdgeLabelVisible = IsEdgeLabelVisible;
		packageImportLinkViewData.IsSourceLabelVisible = IsSourceLabelVisible;
		packageImportLinkViewData.IsTargetLabelVisible = IsTargetLabelVisible;
		packageImportLinkViewData.WaypointsAsString = WaypointsAsString;
		packageImportLinkViewData.EdgeLabelX = EdgeLabelX;
		packageImportLinkViewData.EdgeLabelY = EdgeLabelY;
		packageImportLinkViewData.SourceLabelX = SourceLabelX;
		packageImportLinkViewData.SourceLabelY = SourceLabelY;
		packageImportLinkViewData.TargetLabelX = TargetLabelX;
		packageImportLinkViewData.TargetLabelY = TargetLabelY;
		packageImportLinkViewData.TargetNodeId = TargetNodeId;
		packageImportLinkViewData.SourceNodeId = SourceNodeId;
		packageImportLinkViewData.CurrentEdgeJoinKind = CurrentEdgeJoinKind;
		packageImportLinkViewData.SourceLabelAnchor = SourceLabelAnchor;
		packageImportLinkViewData.TargetLabelAnchor = TargetLabelAnchor;
		packageImportLinkViewData.EdgeLabelAnchor = EdgeLabelAnchor;
		packageImportLinkViewData.CommonNodeId = CommonNodeId;
		packageImportLinkViewData.TopmostImportSharedPart = ((TopmostImportSharedPart != null) ? TopmostImportSharedPart.GetViewData<PackageImportLinkSharedPartViewData>() : null);
		packageImportLinkViewData.PackageImport = ((PackageImport != null) ? PackageImport.GetViewData<PackageImportLinkSingleSemanticViewData>() : null);
		packageImportLinkViewData.SourceNodeIntermediaryId = SourceNodeIntermediaryId;
		packageImportLinkViewData.TargetNodeIntermediaryId = TargetNodeIntermediaryId;
	}

	/// <summary>
	/// This is a lazy iterator: nothing runs until the result is enumerated, and the ids are read
	/// at that moment. Null ids are skipped. Duplicates are not removed, so if SourceNodeId and
	/// CommonNodeId hold the same id it is yielded twice.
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
		if (CommonNodeId != null)
		{
			yield return CommonNodeId;
		}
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

	private void ValidateCurrentEdgeJoinKind()
	{
		string error = null;
		SetValidationError("CurrentEdgeJoinKind", error);
	}

	private void ValidateTopmostSharedPart()
	{
		string error = null;
		SetValidationError("TopmostSharedPart", error);
	}

	/// <summary>
	/// Appends the three child fields to the base list without null checks, so the returned list
	/// can contain null entries for children that are not set.
	/// </summary>
	protected override List<ViewModel> GetChildren()
	{
		List<ViewModel> children = base.GetChildren();
		children.Add(_topmostImportSharedPart);
		children.Add(_packageImport);
		children.Add(_linkEdgeLabelView);
		return children;
	}

	/// <summary>
	/// Matches on the property name and writes the backing field directly, bypassing the setters.
	/// As a result, no Validate call or PropertyChanged event happens for these children. Names
	/// that do not match fall through to the base class.
	/// </summary>
	protected override void AddChild(ViewModel childViewModel, string propertyName)
	{
		if (propertyName == "TopmostImportSharedPart")
		{
			_topmostImportSharedPart = (PackageImportLinkSharedPartViewModel)childViewModel;
		}
		else if (propertyName == "PackageImport")
		{
			_packageImport = (PackageImportLinkSingleSemanticViewModel)childViewModel;
		}
		else if (propertyName == "LinkEdgeLabelView")
		{
			_linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
		}
		else
		{
			base.AddChild(childViewModel, propertyName);
		}
		// Every path ends here, including the base-class path, so the child is parented in all
		// cases. A null childViewModel would throw NullReferenceException at this call.
		childViewModel.SetParentViewModel(this);
	}

	private void ValidateSourceLabelAnchor()
	{
		string error = null;
		SetValidationError("SourceLabelAnchor", error);
	}

	private void ValidateTargetLabelAnchor()
	{
		string error = null;
		SetValidationError("TargetLabelAnchor", error);
	}

	private void ValidateEdgeLabelAnchor()
	{
		string error = null;
		SetValidationError("EdgeLabelAnchor", error);
	}

	private void ValidateTopmostImportSharedPart()
	{
		string error = null;
		SetValidationError("TopmostImportSharedPart", error);
	}

	private void ValidatePackageImport()
	{
		string error = null;
		SetValidationError("PackageImport", error);
	}

	private void ValidateStereoTypeId()
	{
		string error = null;
		SetValidationError("StereoTypeId", error);
	}

	private void ValidateCommonNodeId()
	{
		string error = null;
		SetValidationError("CommonNodeId", error);
	}

	private void ValidateStereoTypeName()
	{
		string error = null;
		SetValidationError("StereoTypeName", error);
	}

	private void ValidateSemanticElement()
	{
		string error = null;
		SetValidationError("SemanticElement", error);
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

	private void ValidateLinkEdgeLabelView()
	{
		string error = null;
		SetValidationError("LinkEdgeLabelView", error);
	}
}
