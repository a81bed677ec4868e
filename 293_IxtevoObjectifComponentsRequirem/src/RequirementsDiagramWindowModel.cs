/*
 * Holds the editable state of a requirements diagram window: scalar header values such as name,
 * stereotype, context and revision time, plus nine child collections of nodes, links, regions and
 * extra elements that the diagram surface draws. Data comes in through CopyFromViewData, which
 * sets the scalars through their setters, refills each collection from the matching view-data
 * collection and then hooks selection changes of requirement nodes and some links. CopyToViewData
 * writes values and collections back into the same view-data type. The constructor wraps each
 * private collection in a read-only view, registers those views as diagram elements and observes
 * them, so items added through the CreateItemIn methods or AddChild appear on the diagram.
 * Selection drives SelectedElementsDetails, which resolves a single selected requirement node to
 * its dialog model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Handlers;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using ViewData = Ixtevo.RiaFramework.RiaViewData.ViewData;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
/// <summary>
/// Diagram view model bound to RequirementsDiagramWindowData through the ViewModel attribute. It
/// plugs an orthogonal routing strategy and two requirement-specific interaction handlers into the
/// DiagramViewModel base, and it owns every child element collection of the diagram.
/// </summary>
[ViewModel(typeof(RequirementsDiagramWindowData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic, SupportedExtendedViewModelCommandKind.Dynamic, SupportedExtendedViewModelCommandKind.Extended, SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.All)]
public class RequirementsDiagramWindowModel : DiagramViewModel
{
	/// <summary>
	/// Private, writable backing store for derived links. Outside code reads it through
	/// RequirementDerivedLinks and changes it only through the CreateItemIn/RemoveItemFrom pair or
	/// AddChild; the other backing collections below work the same way.
	/// </summary>
	private readonly ViewModelCollection<RequirementDerivedLinkViewModel> _requirementDerivedLinks = new ViewModelCollection<RequirementDerivedLinkViewModel>();

	private readonly ViewModelCollection<RequirementNodeViewModel> _requirementNodes = new ViewModelCollection<RequirementNodeViewModel>();

	/// <summary>
	/// One routing instance per diagram, created with the object and returned unchanged by
	/// RoutingStrategy, so all edges of this diagram share it.
	/// </summary>
	private readonly IRoutingStrategy _routingStrategy = new OrthogonalRoutingStrategy();

	private readonly ViewModelCollection<RequirementRefinesLinkViewModel> _requirementRefinesLinks = new ViewModelCollection<RequirementRefinesLinkViewModel>();

	private readonly ViewModelCollection<RequirementContainsLinkViewModel> _requirementContainsLinks = new ViewModelCollection<RequirementContainsLinkViewModel>();

	/// <summary>
	/// Typed as plain ViewModel, so this collection and _additionalNodes accept any kind of child;
	/// AddChild adds to them without a cast.
	/// </summary>
	private readonly ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();

	private readonly ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();

	private readonly ViewModelCollection<RequirementDependsLinkViewModel> _requirementDependsLinks = new ViewModelCollection<RequirementDependsLinkViewModel>();

	private readonly ViewModelCollection<RequirementsDiagramRegionViewModel> _requirementsDiagramRegions = new ViewModelCollection<RequirementsDiagramRegionViewModel>();

	private readonly ViewModelCollection<RequirementDiagramNodeViewModel> _childRequirementDiagramNodes = new ViewModelCollection<RequirementDiagramNodeViewModel>();

	/// <summary>
	/// Created and bound to this diagram in the constructor and exposed through
	/// ResizeMoveNodeUpdateHandler; _requirementsDiagramDragDropInsertHandler is set up the same
	/// way for DragDropInsertHandler.
	/// </summary>
	private RequirementsDiagramResizeMoveNodeUpdateHandler _requirementsDiagramResizeMoveNodeUpdateHandler;

	private RequirementsDiagramDragDropInsertHandler _requirementsDiagramDragDropInsertHandler;

	private string _name;

	private string _stereoTypeName;

	private EntityId _stereoTypeId;

	private string _diagramDescription;

	private DateTime _revisionDateTime;

	private string _diagramContextName;

	private EntityId _diagramContextId;

	private double _diagramContextLabelPosition;

	/// <summary>
	/// Local-time copy of _revisionDateTime, recomputed only inside the RevisionDateTime setter
	/// when that value changes; until then it stays at default(DateTime).
	/// </summary>
	private DateTime _localRevisionDateTime;

	private string _stereoTypeHierarchy;

	public ReadOnlyObservableCollection<RequirementDerivedLinkViewModel> RequirementDerivedLinks { get; private set; }

	/// <summary>
	/// Creates a derived link and appends it to the diagram. With localInitialization true the link
	/// is built here, and InitNew gets this diagram's EntityId and the diagram as parent; with
	/// false, ViewModelService builds it instead. Either way the item lands in the observed backing
	/// collection, and because its read-only wrapper is registered in base.Elements, it shows up on
	/// the diagram. The other CreateItemIn methods follow this same pattern for their own
	/// collections.
	/// </summary>
	public RequirementDerivedLinkViewModel CreateItemInRequirementDerivedLinks(bool localInitialization)
	{
		RequirementDerivedLinkViewModel requirementDerivedLinkViewModel;
		if (localInitialization)
		{
			requirementDerivedLinkViewModel = new RequirementDerivedLinkViewModel();
			requirementDerivedLinkViewModel.InitNew(base.EntityId, this);
		}
		else
		{
			requirementDerivedLinkViewModel = ViewModelService.InitViewModel<RequirementDerivedLinkViewModel>(this);
		}
		_requirementDerivedLinks.Add(this, requirementDerivedLinkViewModel);
		return requirementDerivedLinkViewModel;
	}

	/// <summary>
	/// Removing from the backing collection also drops the item from RequirementDerivedLinks and
	/// from the diagram elements built on that wrapper.
	/// </summary>
	public void RemoveItemFromRequirementDerivedLinks(RequirementDerivedLinkViewModel item)
	{
		_requirementDerivedLinks.Remove(item);
	}

	public ReadOnlyObservableCollection<RequirementNodeViewModel> RequirementNodes { get; private set; }

	public RequirementNodeViewModel CreateItemInRequirementNodes(bool localInitialization)
	{
		RequirementNodeViewModel requirementNodeViewModel;
		if (localInitialization)
		{
			requirementNodeViewModel = new RequirementNodeViewModel();
			requirementNodeViewModel.InitNew(base.EntityId, this);
		}
		else
		{
			requirementNodeViewModel = ViewModelService.InitViewModel<RequirementNodeViewModel>(this);
		}
		_requirementNodes.Add(this, requirementNodeViewModel);
		return requirementNodeViewModel;
	}

	public void RemoveItemFromRequirementNodes(RequirementNodeViewModel item)
	{
		_requirementNodes.Remove(item);
	}

	/// <summary>
	/// Combines the View and Edit flags, so command extensions of either kind are offered for this
	/// window.
	/// </summary>
	public override CommandExtensionKind ValidCommandExtensionKinds => CommandExtensionKind.View | CommandExtensionKind.Edit;

	/// <summary>
	/// Order matters here: the read-only wrappers must exist before InitializeDiagramElements,
	/// which registers those wrappers with base.Elements; creating them later would register null
	/// lists. Both handlers receive this diagram through Init before anything can use them, and
	/// ObserveChildren runs last, once per backing collection.
	/// </summary>
	public RequirementsDiagramWindowModel()
	{
		RequirementDerivedLinks = new ReadOnlyObservableCollection<RequirementDerivedLinkViewModel>(_requirementDerivedLinks);
		RequirementNodes = new ReadOnlyObservableCollection<RequirementNodeViewModel>(_requirementNodes);
		RequirementRefinesLinks = new ReadOnlyObservableCollection<RequirementRefinesLinkViewModel>(_requirementRefinesLinks);
		RequirementContainsLinks = new ReadOnlyObservableCollection<RequirementContainsLinkViewModel>(_requirementContainsLinks);
		RequirementDependsLinks = new ReadOnlyObservableCollection<RequirementDependsLinkViewModel>(_requirementDependsLinks);
		RequirementsDiagramRegions = new ReadOnlyObservableCollection<RequirementsDiagramRegionViewModel>(_requirementsDiagramRegions);
		ChildRequirementDiagramNodes = new ReadOnlyObservableCollection<RequirementDiagramNodeViewModel>(_childRequirementDiagramNodes);
		AdditionalEdges = new ReadOnlyObservableCollection<ViewModel>(_additionalEdges);
		AdditionalNodes = new ReadOnlyObservableCollection<ViewModel>(_additionalNodes);
		_requirementsDiagramResizeMoveNodeUpdateHandler = new RequirementsDiagramResizeMoveNodeUpdateHandler();
		_requirementsDiagramResizeMoveNodeUpdateHandler.Init(this);
		_requirementsDiagramDragDropInsertHandler = new RequirementsDiagramDragDropInsertHandler();
		_requirementsDiagramDragDropInsertHandler.Init(this);
		InitializeDiagramElements();
		ObserveChildren(_requirementDerivedLinks);
		ObserveChildren(_requirementNodes);
		ObserveChildren(_requirementRefinesLinks);
		ObserveChildren(_requirementContainsLinks);
		ObserveChildren(_requirementDependsLinks);
		ObserveChildren(_requirementsDiagramRegions);
		ObserveChildren(_childRequirementDiagramNodes);
		ObserveChildren(_additionalEdges);
		ObserveChildren(_additionalNodes);
	}

	/// <summary>
	/// Runs every per-property validator; each one passes a null message to SetValidationError for
	/// its own property name. The setters call this after storing a new value, so a single change
	/// revalidates every property, not only the one that changed.
	/// </summary>
	protected override void Validate()
	{
		ValidateRequirementDerivedLinks();
		ValidateRequirementNodes();
		ValidateName();
		ValidateRequirementRefinesLinks();
		ValidateRequirementContainsLinks();
		ValidateStereoTypeName();
		ValidateStereoTypeId();
		ValidateAdditionalEdges();
		ValidateAdditionalNodes();
		ValidateDiagramDescription();
		ValidateRequirementDependsLinks();
		ValidateRevisionDateTime();
		ValidateRequirementsDiagramRegions();
		ValidateDiagramContextName();
		ValidateDiagramContextId();
		ValidateDiagramContextLabelPosition();
		ValidateChildRequirementDiagramNodes();
		ValidateStereoTypeHierarchy();
	}

	/// <summary>
	/// Starts from the base list and appends children in a fixed order: derived links, requirement
	/// nodes, refines, contains and depends links, regions, child diagram nodes, then additional
	/// edges and nodes. For example, a diagram with two requirement nodes and one contains link
	/// yields the base children followed by those three, with the nodes first.
	/// </summary>
	protected override List<ViewModel> GetChildren()
	{
		List<ViewModel> list = base.GetChildren();
		list.AddRange(_requirementDerivedLinks.Cast<ViewModel>());
		list.AddRange(_requirementNodes.Cast<ViewModel>());
		list.AddRange(_requirementRefinesLinks.Cast<ViewModel>());
		list.AddRange(_requirementContainsLinks.Cast<ViewModel>());
		list.AddRange(_requirementDependsLinks.Cast<ViewModel>());
		list.AddRange(_requirementsDiagramRegions.Cast<ViewModel>());
		list.AddRange(_childRequirementDiagramNodes.Cast<ViewModel>());
		list.AddRange(_additionalEdges.Cast<ViewModel>());
		list.AddRange(_additionalNodes.Cast<ViewModel>());
		return list;
	}

	/// <summary>
	/// Routes a child to a collection by matching the exact property name string. The cast throws
	/// InvalidCastException if the child does not fit that collection's type, and any unmatched
	/// name goes to the base class. SetParentViewModel runs on every path, including the base one,
	/// so the child always points back to this diagram.
	/// </summary>
	protected override void AddChild(ViewModel childViewModel, string propertyName)
	{
		if (propertyName == "RequirementDerivedLinks")
		{
			_requirementDerivedLinks.Add((RequirementDerivedLinkViewModel)childViewModel);
		}
		else if (propertyName == "RequirementNodes")
		{
			_requirementNodes.Add((RequirementNodeViewModel)childViewModel);
		}
		else if (propertyName == "RequirementRefinesLinks")
		{
			_requirementRefinesLinks.Add((RequirementRefinesLinkViewModel)childViewModel);
		}
		else if (propertyName == "RequirementContainsLinks")
		{
			_requirementContainsLinks.Add((RequirementContainsLinkViewModel)childViewModel);
		}
		else if (propertyName == "RequirementDependsLinks")
		{
			_requirementDependsLinks.Add((RequirementDependsLinkViewModel)childViewModel);
		}
		else if (propertyName == "RequirementsDiagramRegions")
		{
			_requirementsDiagramRegions.Add((RequirementsDiagramRegionViewModel)childViewModel);
		}
		else if (propertyName == "ChildRequirementDiagramNodes")
		{
			_childRequirementDiagramNodes.Add((RequirementDiagramNodeViewModel)childViewModel);
		}
		else if (propertyName == "AdditionalEdges")
		{
			_additionalEdges.Add(childViewModel);
		}
		else if (propertyName == "AdditionalNodes")
		{
			_additionalNodes.Add(childViewModel);
		}
		else
		{
			base.AddChild(childViewModel, propertyName);
		}
		childViewModel.SetParentViewModel(this);
	}

	/// <summary>
	/// The double cast throws if viewData is not a RequirementsDiagramWindowData. Scalars are
	/// assigned through their public setters, so each one that changes runs Validate and raises its
	/// own change event. The nine collections are refilled afterwards, and SetElementsVisibility is
	/// called only once all of them are filled.
	/// </summary>
	protected override void CopyFromViewData(ViewData viewData)
	{
		RequirementsDiagramWindowData requirementsDiagramWindowData = (RequirementsDiagramWindowData)(object)viewData;
		Name = requirementsDiagramWindowData.Name;
		StereoTypeName = requirementsDiagramWindowData.StereoTypeName;
		StereoTypeId = requirementsDiagramWindowData.StereoTypeId;
		DiagramDescription = requirementsDiagramWindowData.DiagramDescription;
		DiagramContextName = requirementsDiagramWindowData.DiagramContextName;
		DiagramContextId = requirementsDiagramWindowData.DiagramContextId;
		DiagramContextLabelPosition = requirementsDiagramWindowData.DiagramContextLabelPosition;
		StereoTypeHierarchy = requirementsDiagramWindowData.StereoTypeHierarchy;
		RevisionDateTime = requirementsDiagramWindowData.RevisionDateTime;
		_requirementDerivedLinks.CopyFromViewDataCollection(this, requirementsDiagramWindowData.RequirementDerivedLinks);
		_requirementNodes.CopyFromViewDataCollection(this, requirementsDiagramWindowData.RequirementNodes);
		_requirementRefinesLinks.CopyFromViewDataCollection(this, requirementsDiagramWindowData.RequirementRefinesLinks);
		_requirementContainsLinks.CopyFromViewDataCollection(this, requirementsDiagramWindowData.RequirementContainsLinks);
		_requirementDependsLinks.CopyFromViewDataCollection(this, requirementsDiagramWindowData.RequirementDependsLinks);
		_requirementsDiagramRegions.CopyFromViewDataCollection(this, requirementsDiagramWindowData.RequirementsDiagramRegions);
		_childRequirementDiagramNodes.CopyFromViewDataCollection(this, requirementsDiagramWindowData.ChildRequirementDiagramNodes);
		_additionalEdges.CopyFromViewDataCollection(this, requirementsDiagramWindowData.AdditionalEdges);
		_additionalNodes.CopyFromViewDataCollection(this, requirementsDiagramWindowData.AdditionalNodes);
		SetElementsVisibility();
		// Unsubscribing before subscribing keeps exactly one handler per node when
		// CopyFromViewData runs again on the same instances; without the -= every reload would add
		// another call to OnNodePropertyChanged.
		foreach (RequirementNodeViewModel requirementNode in _requirementNodes)
		{
			requirementNode.PropertyChanged -= OnNodePropertyChanged;
			requirementNode.PropertyChanged += OnNodePropertyChanged;
		}
		// Only contains, derived and refines links get this hook; depends links, regions, child
		// diagram nodes and additional elements are not subscribed here.
		foreach (ViewModel link in _requirementContainsLinks.Cast<ViewModel>().Concat(_requirementDerivedLinks).Concat(_requirementRefinesLinks))
		{
			link.PropertyChanged -= OnNodePropertyChanged;
			link.PropertyChanged += OnNodePropertyChanged;
		}
	}

	private void OnNodePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "IsSelected")
		{
			// Only an element's selection flag affects SelectedElementsDetails. Raising the change
			// here makes bindings query it again, and no other property of an element does that.
			FirePropertyChanged("SelectedElementsDetails");
		}
	}

	/// <summary>
	/// Writes the header values and seven element collections into the view data;
	/// GetViewDataCollection rebuilds each collection from the current children at the time of the
	/// call.
	/// </summary>
	protected override void CopyToViewData(ViewData viewData)
	{
		RequirementsDiagramWindowData requirementsDiagramWindowData = (RequirementsDiagramWindowData)(object)viewData;
		requirementsDiagramWindowData.Name = Name;
		requirementsDiagramWindowData.StereoTypeId = StereoTypeId;
		requirementsDiagramWindowData.DiagramDescription = DiagramDescription;
		requirementsDiagramWindowData.DiagramContextName = DiagramContextName;
		requirementsDiagramWindowData.DiagramContextId = DiagramContextId;
		requirementsDiagramWindowData.DiagramContextLabelPosition = DiagramContextLabelPosition;
		requirementsDiagramWindowData.RequirementDerivedLinks = _requirementDerivedLinks.GetViewDataCollection<RequirementDerivedLinkViewData>();
		requirementsDiagramWindowData.RequirementNodes = _requirementNodes.GetViewDataCollection<RequirementNodeViewData>();
		requirementsDiagramWindowData.RequirementRefinesLinks = _requirementRefinesLinks.GetViewDataCollection<RequirementRefinesLinkViewData>();
		requirementsDiagramWindowData.RequirementContainsLinks = _requirementContainsLinks.GetViewDataCollection<RequirementContainsLinkViewData>();
		requirementsDiagramWindowData.RequirementDependsLinks = _requirementDependsLinks.GetViewDataCollection<RequirementDependsLinkViewData>();
		requirementsDiagramWindowData.RequirementsDiagramRegions = _requirementsDiagramRegions.GetViewDataCollection<RequirementsDiagramRegionViewData>();
		requirementsDiagramWindowData.ChildRequirementDiagramNodes = _childRequirementDiagramNodes.GetViewDataCollection<RequirementDiagramNodeViewData>();
	}

	/// <summary>
	/// Lazy iterator: it yields the diagram's own id, then the stereotype id, then the context id,
	/// skipping any that are null. It therefore produces zero to three ids, and it reads them when
	/// the sequence is enumerated rather than when the method is called.
	/// </summary>
	protected override IEnumerable<EntityId> GetObservedEntityIds()
	{
		if (base.EntityId != null)
		{
			yield return base.EntityId;
		}
		if (StereoTypeId != null)
		{
			yield return StereoTypeId;
		}
		if (DiagramContextId != null)
		{
			yield return DiagramContextId;
		}
	}

	public override IRoutingStrategy RoutingStrategy => _routingStrategy;

	/// <summary>
	/// The setter ignores an assignment equal to the current string, since == compares ordinally. A
	/// real change stores the value, runs the full Validate and then raises Name.
	/// DiagramDescription, DiagramContextName, DiagramContextLabelPosition and StereoTypeHierarchy
	/// follow the same steps.
	/// </summary>
	public string Name
	{
		get
		{
			return _name;
		}
		set
		{
			if (_name != value)
			{
				_ = _name;
				_name = value;
				Validate();
				FirePropertyChanged("Name");
			}
		}
	}

	private void ValidateName()
	{
		string text = null;
		SetValidationError("Name", text);
	}

	public ReadOnlyObservableCollection<RequirementRefinesLinkViewModel> RequirementRefinesLinks { get; private set; }

	public RequirementRefinesLinkViewModel CreateItemInRequirementRefinesLinks(bool localInitialization)
	{
		RequirementRefinesLinkViewModel requirementRefinesLinkViewModel;
		if (localInitialization)
		{
			requirementRefinesLinkViewModel = new RequirementRefinesLinkViewModel();
			requirementRefinesLinkViewModel.InitNew(base.EntityId, this);
		}
		else
		{
			requirementRefinesLinkViewModel = ViewModelService.InitViewModel<RequirementRefinesLinkViewModel>(this);
		}
		_requirementRefinesLinks.Add(this, requirementRefinesLinkViewModel);
		return requirementRefinesLinkViewModel;
	}

	public void RemoveItemFromRequirementRefinesLinks(RequirementRefinesLinkViewModel item)
	{
		_requirementRefinesLinks.Remove(item);
	}

	public ReadOnlyObservableCollection<RequirementContainsLinkViewModel> RequirementContainsLinks { get; private set; }

	public RequirementContainsLinkViewModel CreateItemInRequirementContainsLinks(bool localInitialization)
	{
		RequirementContainsLinkViewModel requirementContainsLinkViewModel;
		if (localInitialization)
		{
			requirementContainsLinkViewModel = new RequirementContainsLinkViewModel();
			requirementContainsLinkViewModel.InitNew(base.EntityId, this);
		}
		else
		{
			requirementContainsLinkViewModel = ViewModelService.InitViewModel<RequirementContainsLinkViewModel>(this);
		}
		_requirementContainsLinks.Add(this, requirementContainsLinkViewModel);
		return requirementContainsLinkViewModel;
	}

	public void RemoveItemFromRequirementContainsLinks(RequirementContainsLinkViewModel item)
	{
		_requirementContainsLinks.Remove(item);
	}

	/// <summary>
	/// Builds a new list on every read, in this order: selected requirement nodes, additional
	/// nodes, then contains, derived and refines links. OfType drops any selected additional node
	/// that is not a ValidatingViewModel. Depends links, regions and child diagram nodes never
	/// appear in it.
	/// </summary>
	private IEnumerable<ValidatingViewModel> SelectedElements
	{
		get
		{
			List<ValidatingViewModel> list = new List<ValidatingViewModel>();
			list.AddRange((from e in RequirementNodes
				where e.IsSelected
				select e).OfType<ValidatingViewModel>());
			list.AddRange((from e in AdditionalNodes
				where e.IsSelected
				select e).OfType<ValidatingViewModel>());
			list.AddRange((from e in RequirementContainsLinks
				where e.IsSelected
				select e).OfType<ValidatingViewModel>());
			list.AddRange((from e in RequirementDerivedLinks
				where e.IsSelected
				select e).OfType<ValidatingViewModel>());
			list.AddRange((from e in RequirementRefinesLinks
				where e.IsSelected
				select e).OfType<ValidatingViewModel>());
			return list;
		}
	}

	/// <summary>
	/// Returns a dialog model only when at most one element is selected and that element is a
	/// requirement node; ViewModelService.QueryViewModel then looks up a RequirementDialogModel by
	/// the node's SemanticElementId. For example, two selected elements give null, and a single
	/// selected refines link also gives null because the loop finds no node. No selection gives
	/// null as well. SelectedElements is rebuilt twice per read, once for the count and once for
	/// the loop.
	/// </summary>
	public ValidatingViewModel SelectedElementsDetails
	{
		get
		{
			RequirementDialogModel requirementDialogModel = null;
			if (SelectedElements.Count() > 1)
			{
				return null;
			}
			foreach (ValidatingViewModel selectedElement in SelectedElements)
			{
				RequirementNodeViewModel requirementNodeViewModel = selectedElement as RequirementNodeViewModel;
				if (requirementNodeViewModel != null)
				{
					requirementDialogModel = ViewModelService.QueryViewModel<RequirementDialogModel>(requirementNodeViewModel.SemanticElementId);
					break;
				}
			}
			return requirementDialogModel;
		}
	}

	/// <summary>
	/// The setter is protected, so outside code sees this as read-only. Unlike the other scalar
	/// setters, it raises the change event without running Validate.
	/// </summary>
	public string StereoTypeName
	{
		get
		{
			return _stereoTypeName;
		}
		protected set
		{
			if (_stereoTypeName != value)
			{
				_stereoTypeName = value;
				FirePropertyChanged("StereoTypeName");
			}
		}
	}

	/// <summary>
	/// Stores the value and runs Validate on every assignment, even an equal one, but raises
	/// StereoTypeId only when the id really changes. Going from null to an id raises it; replacing
	/// an id with one that EqualsIgnoreVersion treats as equal, meaning the same entity in another
	/// version, stores the new value without raising the event. DiagramContextId uses the same
	/// rule.
	/// </summary>
	public EntityId StereoTypeId
	{
		get
		{
			return _stereoTypeId;
		}
		set
		{
			EntityId stereoTypeId = _stereoTypeId;
			_stereoTypeId = value;
			Validate();
			if ((stereoTypeId == null && _stereoTypeId != null) || (stereoTypeId != null && !stereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
			{
				FirePropertyChanged("StereoTypeId");
			}
		}
	}

	private void ValidateStereoTypeName()
	{
		string text = null;
		SetValidationError("StereoTypeName", text);
	}

	private void ValidateStereoTypeId()
	{
		string text = null;
		SetValidationError("StereoTypeId", text);
	}

	/// <summary>
	/// Adds each read-only wrapper itself, not a snapshot, to base.Elements, so later changes in
	/// the backing collections reach the diagram's element list. It must run after the constructor
	/// has created the wrappers.
	/// </summary>
	private void InitializeDiagramElements()
	{
		base.Elements.AddList(RequirementDerivedLinks);
		base.Elements.AddList(RequirementNodes);
		base.Elements.AddList(RequirementRefinesLinks);
		base.Elements.AddList(RequirementContainsLinks);
		base.Elements.AddList(RequirementDependsLinks);
		base.Elements.AddList(RequirementsDiagramRegions);
		base.Elements.AddList(ChildRequirementDiagramNodes);
		base.Elements.AddList(AdditionalEdges);
		base.Elements.AddList(AdditionalNodes);
	}

	public ReadOnlyObservableCollection<ViewModel> AdditionalEdges { get; private set; }

	public ReadOnlyObservableCollection<ViewModel> AdditionalNodes { get; private set; }

	public override string DiagramDescription
	{
		get
		{
			return _diagramDescription;
		}
		set
		{
			if (_diagramDescription != value)
			{
				_ = _diagramDescription;
				_diagramDescription = value;
				Validate();
				FirePropertyChanged("DiagramDescription");
			}
		}
	}

	private void ValidateDiagramDescription()
	{
		string text = null;
		SetValidationError("DiagramDescription", text);
	}

	public ReadOnlyObservableCollection<RequirementDependsLinkViewModel> RequirementDependsLinks { get; private set; }

	public RequirementDependsLinkViewModel CreateItemInRequirementDependsLinks(bool localInitialization)
	{
		RequirementDependsLinkViewModel requirementDependsLinkViewModel;
		if (localInitialization)
		{
			requirementDependsLinkViewModel = new RequirementDependsLinkViewModel();
			requirementDependsLinkViewModel.InitNew(base.EntityId, this);
		}
		else
		{
			requirementDependsLinkViewModel = ViewModelService.InitViewModel<RequirementDependsLinkViewModel>(this);
		}
		_requirementDependsLinks.Add(this, requirementDependsLinkViewModel);
		return requirementDependsLinkViewModel;
	}

	public void RemoveItemFromRequirementDependsLinks(RequirementDependsLinkViewModel item)
	{
		_requirementDependsLinks.Remove(item);
	}

	/// <summary>
	/// On a change, the value is treated as UTC and converted into the local zone for
	/// _localRevisionDateTime before validation and the change event. TimeZoneInfo.ConvertTime
	/// throws ArgumentException when the value's Kind is Local, because the source zone given is
	/// UTC.
	/// </summary>
	public DateTime RevisionDateTime
	{
		get
		{
			return _revisionDateTime;
		}
		set
		{
			if (_revisionDateTime != value)
			{
				_ = _revisionDateTime;
				_revisionDateTime = value;
				_localRevisionDateTime = TimeZoneInfo.ConvertTime(RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local);
				Validate();
				FirePropertyChanged("RevisionDateTime");
			}
		}
	}

	private void ValidateRevisionDateTime()
	{
		string text = null;
		SetValidationError("RevisionDateTime", text);
	}

	/// <summary>
	/// As with every validator in this class, it always reports a null message for its own property
	/// name.
	/// </summary>
	private void ValidateRequirementDerivedLinks()
	{
		string text = null;
		SetValidationError("RequirementDerivedLinks", text);
	}

	private void ValidateRequirementNodes()
	{
		string text = null;
		SetValidationError("RequirementNodes", text);
	}

	private void ValidateRequirementRefinesLinks()
	{
		string text = null;
		SetValidationError("RequirementRefinesLinks", text);
	}

	private void ValidateRequirementContainsLinks()
	{
		string text = null;
		SetValidationError("RequirementContainsLinks", text);
	}

	private void ValidateRequirementDependsLinks()
	{
		string text = null;
		SetValidationError("RequirementDependsLinks", text);
	}

	private void ValidateAdditionalEdges()
	{
		string text = null;
		SetValidationError("AdditionalEdges", text);
	}

	private void ValidateAdditionalNodes()
	{
		string text = null;
		SetValidationError("AdditionalNodes", text);
	}

	public ReadOnlyObservableCollection<RequirementsDiagramRegionViewModel> RequirementsDiagramRegions { get; private set; }

	public RequirementsDiagramRegionViewModel CreateItemInRequirementsDiagramRegions(bool localInitialization)
	{
		RequirementsDiagramRegionViewModel requirementsDiagramRegionViewModel;
		if (localInitialization)
		{
			requirementsDiagramRegionViewModel = new RequirementsDiagramRegionViewModel();
			requirementsDiagramRegionViewModel.InitNew(base.EntityId, this);
		}
		else
		{
			requirementsDiagramRegionViewModel = ViewModelService.InitViewModel<RequirementsDiagramRegionViewModel>(this);
		}
		_requirementsDiagramRegions.Add(this, requirementsDiagramRegionViewModel);
		return requirementsDiagramRegionViewModel;
	}

	public void RemoveItemFromRequirementsDiagramRegions(RequirementsDiagramRegionViewModel item)
	{
		_requirementsDiagramRegions.Remove(item);
	}

	private void ValidateRequirementsDiagramRegions()
	{
		string text = null;
		SetValidationError("RequirementsDiagramRegions", text);
	}

	public override IDiagramResizeMoveNodeUpdateHandler ResizeMoveNodeUpdateHandler => _requirementsDiagramResizeMoveNodeUpdateHandler;

	public override IDiagramDragDropInsertHandler DragDropInsertHandler => _requirementsDiagramDragDropInsertHandler;

	/// <summary>
	/// Returns SemanticElementOwnerId only for requirement nodes. Any other graph node gives null
	/// because the type test fails, and so does a null argument.
	/// </summary>
	internal EntityId GetRequirementsDiagramNodeSemanticElementOwnerId(GraphNodeViewModel nodeViewModel)
	{
		EntityId result = null;
		if (nodeViewModel is RequirementNodeViewModel)
		{
			result = ((RequirementNodeViewModel)(object)nodeViewModel).SemanticElementOwnerId;
		}
		return result;
	}

	public string DiagramContextName
	{
		get
		{
			return _diagramContextName;
		}
		set
		{
			if (_diagramContextName != value)
			{
				_ = _diagramContextName;
				_diagramContextName = value;
				Validate();
				FirePropertyChanged("DiagramContextName");
			}
		}
	}

	public EntityId DiagramContextId
	{
		get
		{
			return _diagramContextId;
		}
		set
		{
			EntityId diagramContextId = _diagramContextId;
			_diagramContextId = value;
			Validate();
			if ((diagramContextId == null && _diagramContextId != null) || (diagramContextId != null && !diagramContextId.EqualsIgnoreVersion(_diagramContextId)))
			{
				FirePropertyChanged("DiagramContextId");
			}
		}
	}

	private void ValidateDiagramContextName()
	{
		string text = null;
		SetValidationError("DiagramContextName", text);
	}

	private void ValidateDiagramContextId()
	{
		string text = null;
		SetValidationError("DiagramContextId", text);
	}

	/// <summary>
	/// Values are compared with != on double, so assigning NaN over NaN still counts as a change:
	/// it revalidates and raises the event each time.
	/// </summary>
	public double DiagramContextLabelPosition
	{
		get
		{
			return _diagramContextLabelPosition;
		}
		set
		{
			if (_diagramContextLabelPosition != value)
			{
				_ = _diagramContextLabelPosition;
				_diagramContextLabelPosition = value;
				Validate();
				FirePropertyChanged("DiagramContextLabelPosition");
			}
		}
	}

	private void ValidateDiagramContextLabelPosition()
	{
		string text = null;
		SetValidationError("DiagramContextLabelPosition", text);
	}

	public ReadOnlyObservableCollection<RequirementDiagramNodeViewModel> ChildRequirementDiagramNodes { get; private set; }

	/// <summary>
	/// Follows the same pattern as the other CreateItemIn methods. These children are
	/// RequirementDiagramNodeViewModel, a type separate from the RequirementNodeViewModel items in
	/// RequirementNodes, so they are neither listed by SelectedElements nor hooked for selection
	/// changes.
	/// </summary>
	public RequirementDiagramNodeViewModel CreateItemInChildRequirementDiagramNodes(bool localInitialization)
	{
		RequirementDiagramNodeViewModel requirementDiagramNodeViewModel;
		if (localInitialization)
		{
			requirementDiagramNodeViewModel = new RequirementDiagramNodeViewModel();
			requirementDiagramNodeViewModel.InitNew(base.EntityId, this);
		}
		else
		{
			requirementDiagramNodeViewModel = ViewModelService.InitViewModel<RequirementDiagramNodeViewModel>(this);
		}
		_childRequirementDiagramNodes.Add(this, requirementDiagramNodeViewModel);
		return requirementDiagramNodeViewModel;
	}

	public void RemoveItemFromChildRequirementDiagramNodes(RequirementDiagramNodeViewModel item)
	{
		_childRequirementDiagramNodes.Remove(item);
	}

	private void ValidateChildRequirementDiagramNodes()
	{
		string text = null;
		SetValidationError("ChildRequirementDiagramNodes", text);
	}

	public DateTime LocalRevisionDateTime => _localRevisionDateTime;

	/// <summary>
	/// Plain Name for a normal window. For a revision view it appends the local revision time in
	/// parentheses, formatted with the culture LocalizationService reports, so "Spec" becomes "Spec
	/// (" plus that time plus ")". A null Name in a revision view still yields the time in
	/// parentheses, because string concatenation treats null as empty.
	/// </summary>
	public string AlternativePaneContentName
	{
		get
		{
			if (!base.IsRevisionViewModel)
			{
				return Name;
			}
			return Name + " (" + LocalRevisionDateTime.ToString(LocalizationService.GetCurrentCulture()) + ")";
		}
	}

	public string StereoTypeHierarchy
	{
		get
		{
			return _stereoTypeHierarchy;
		}
		set
		{
			if (_stereoTypeHierarchy != value)
			{
				_ = _stereoTypeHierarchy;
				_stereoTypeHierarchy = value;
				Validate();
				FirePropertyChanged("StereoTypeHierarchy");
			}
		}
	}

	private void ValidateStereoTypeHierarchy()
	{
		string text = null;
		SetValidationError("StereoTypeHierarchy", text);
	}
}
