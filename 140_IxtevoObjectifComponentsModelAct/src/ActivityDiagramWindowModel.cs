/*
 * Presents an activity diagram window as a view model that mirrors ActivityDiagramWindowData: a
 * set of scalar diagram properties plus thirteen typed child collections of nodes, links, regions,
 * nested diagram nodes and untyped extra nodes and edges. The constructor wraps each private
 * collection in a read-only view, registers those views with the base diagram's Elements and
 * observes them. Data comes in through CopyFromViewData, which assigns properties through their
 * setters and fills every collection. CopyToViewData writes back a subset, and AddChild routes
 * incoming children by property name. Most setters call Validate, which resets the validation
 * error of every property, and the viewport methods derive an origin from the smallest node and
 * region coordinates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	/// <summary>
	/// A graphical Activity Diagram
	/// </summary>
	[ViewModel(typeof(ActivityDiagramWindowData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class ActivityDiagramWindowModel : DiagramViewModel
	{
		/// <summary>
		/// Builds the read-only views, registers them as diagram elements and then starts observing
		/// the backing collections, so the instance is usable before any view data is copied in.
		/// </summary>
		public ActivityDiagramWindowModel() 
		{
			// The wrappers must exist before InitializeDiagramElements runs, because that method
			// registers the public read-only properties; if it ran first, it would pass null lists
			// to Elements.
			ActivityActionNodes = new ReadOnlyObservableCollection<ActivityActionNodeViewModel>(_activityActionNodes);
			ActivityRegions = new ReadOnlyObservableCollection<ActivityRegionViewModel>(_activityRegions);
			ActivityObjectNodes = new ReadOnlyObservableCollection<ActivityObjectNodeViewModel>(_activityObjectNodes);
			ActivityForkJoinNodes = new ReadOnlyObservableCollection<ActivityForkJoinNodeViewModel>(_activityForkJoinNodes);
			ActivityDecisionNodes = new ReadOnlyObservableCollection<ActivityDecisionNodeViewModel>(_activityDecisionNodes);
			ActivityInitialNodes = new ReadOnlyObservableCollection<ActivityInitialNodeViewModel>(_activityInitialNodes);
			ActivityFinalNodes = new ReadOnlyObservableCollection<ActivityFinalNodeViewModel>(_activityFinalNodes);
			ActivityFlowFinalNodes = new ReadOnlyObservableCollection<ActivityFlowFinalNodeViewModel>(_activityFlowFinalNodes);
			ActivityControlLinks = new ReadOnlyObservableCollection<ActivityControlLinkViewModel>(_activityControlLinks);
			ActivityObjectLinks = new ReadOnlyObservableCollection<ActivityObjectLinkViewModel>(_activityObjectLinks);
			ChildActivityDiagramNodes = new ReadOnlyObservableCollection<ActivityDiagramNodeViewModel>(_childActivityDiagramNodes);
			AdditionalNodes = new ReadOnlyObservableCollection<ViewModel>(_additionalNodes);
			AdditionalEdges = new ReadOnlyObservableCollection<ViewModel>(_additionalEdges);
			// Elements receives the read-only views rather than the private collections, so
			// callers that go through Elements cannot add or remove items directly.
			InitializeDiagramElements();
			// Each backing collection is observed individually, including the untyped additional
			// nodes and edges, so items added later through AddChild or the CreateItemIn methods
			// are covered as well.
			ObserveChildren(_activityActionNodes);
			ObserveChildren(_activityRegions);
			ObserveChildren(_activityObjectNodes);
			ObserveChildren(_activityForkJoinNodes);
			ObserveChildren(_activityDecisionNodes);
			ObserveChildren(_activityInitialNodes);
			ObserveChildren(_activityFinalNodes);
			ObserveChildren(_activityFlowFinalNodes);
			ObserveChildren(_activityControlLinks);
			ObserveChildren(_activityObjectLinks);
			ObserveChildren(_childActivityDiagramNodes);
			ObserveChildren(_additionalNodes);
			ObserveChildren(_additionalEdges);
		}

		/// <summary>
		/// A bitwise flag combination: commands are offered in both the navigation tree menu and
		/// the diagram menu, and no other extension kind is enabled.
		/// </summary>
		public override CommandExtensionKind ValidCommandExtensionKinds
		{
			get
			{
				return CommandExtensionKind.NavigationTreeMenu | CommandExtensionKind.DiagramMenu;
			}
		}

		#region Attributes

		private string _name;
		private string _diagramDescription;

		/// <summary>
		/// Backing field for the refined element id; its setter compares ids ignoring version
		/// rather than by reference.
		/// </summary>
		private EntityId _refinedModelActivityElementId;
		/// <summary>
		/// Stored as received and treated as UTC when _localRevisionDateTime is derived from it.
		/// </summary>
		private DateTime _revisionDateTime;

		/// <summary>
		/// Stereotype's name
		/// </summary>
		private string _stereoTypeName;
		/// <summary>
		/// Entity Id of the stereotype
		/// </summary>
		private EntityId _stereoTypeId;
		/// <summary>
		/// Name of the diagram context
		/// </summary>
		private string _diagramContextName;
		/// <summary>
		/// Id of the diagram context
		/// </summary>
		private EntityId _diagramContextId;
		/// <summary>
		/// Label position of the diagram context
		/// </summary>
		private double _diagramContextLabelPosition;
		/// <summary>
		/// Derived value only, recomputed whenever RevisionDateTime changes; it keeps
		/// default(DateTime) until a revision time is assigned.
		/// </summary>
		private DateTime _localRevisionDateTime;
		private string _stereoTypeHierarchy;
		#endregion

		#region Properties
		/// <summary>
		/// Display name of the diagram, also used as the base of AlternativePaneContentName.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{ 
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					// Validation runs before the change notification, so listeners that react to
					// "Name" already see the refreshed validation state.
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		/// <summary>
		/// Returns the left edge of the viewport: the smallest X among base Nodes and Regions,
		/// minus a 100 unit margin. A minimum of exactly 0 is treated as "no value".
		/// </summary>
		public override double CalculateViewPortX()
		{
			var minimumActivityDiagramNodeXPosition= 0d;
			var minimumActivityDiagramRegionXPosition = 0d;
			var minimumXPosition = 0d;

			// Min would throw on an empty sequence, so each minimum is taken only when its
			// collection has items; otherwise it stays 0.
			if (Nodes.Any())
			{
				minimumActivityDiagramNodeXPosition = Nodes.Min((GraphNodeViewModel activityDiagramNode) => activityDiagramNode.X);
			}
			if (Regions.Any())
			{
				minimumActivityDiagramRegionXPosition = Regions.Min((RegionViewModel activityDiagramRegion) => activityDiagramRegion.X);
			}

			// Trace: node minimum 250 and region minimum 180 are both non-zero, so 180 is taken.
			// With no regions, the region value stays 0 and 250 is taken. A negative minimum such
			// as -20 counts as non-zero.
			if (minimumActivityDiagramNodeXPosition != 0 && minimumActivityDiagramRegionXPosition != 0)
			{
				minimumXPosition = Math.Min(minimumActivityDiagramNodeXPosition, minimumActivityDiagramRegionXPosition);
			}
			else
			{
				// When exactly one minimum is 0, the other one is used even if it is larger. For
				// example, node minimum 0 and region minimum 300 give 300, not 0.
				minimumXPosition = minimumActivityDiagramNodeXPosition != 0 ? minimumActivityDiagramNodeXPosition : minimumActivityDiagramRegionXPosition;
			}
			// If both sources are empty or both minimums are 0, the viewport starts at 0 with no
			// margin. Otherwise the margin is applied, e.g. 180 becomes 80 and -20 becomes -120.
			if (minimumXPosition == 0)
			{
				return minimumXPosition;
			}
			else
			{
				return minimumXPosition - 100;
			}
		}
		
		/// <summary>
		/// Same rule as CalculateViewPortX applied to Y, but with a 50 unit margin instead of 100.
		/// </summary>
		public override double CalculateViewPortY()
		{

			var minimumActivityDiagramNodeYPosition = 0d;
			var minimumActivityDiagramRegionYPosition = 0d;
			var minimumYPosition = 0d;
			if (Nodes.Any())
			{
				minimumActivityDiagramNodeYPosition = Nodes.Min((GraphNodeViewModel activityDiagramNode) => activityDiagramNode.Y);
			}

			if (Regions.Any())
			{
				minimumActivityDiagramRegionYPosition = Regions.Min((RegionViewModel activityDiagramRegion) => activityDiagramRegion.Y);
			}

			// Trace: node minimum 120 and region minimum 90 give 90, and the return value is 40.
			// Node minimum 0 and region minimum 90 also give 90.
			if (minimumActivityDiagramNodeYPosition != 0 && minimumActivityDiagramRegionYPosition != 0)
			{
				minimumYPosition = Math.Min(minimumActivityDiagramNodeYPosition, minimumActivityDiagramRegionYPosition);
			}
			else
			{
				minimumYPosition = minimumActivityDiagramNodeYPosition != 0 ? minimumActivityDiagramNodeYPosition : minimumActivityDiagramRegionYPosition;
			}
			if (minimumYPosition == 0)
			{
				return minimumYPosition;
			}
			else
			{
				// Subtracts a 50 unit margin above the topmost element; 0 is returned unchanged.
				return minimumYPosition - 50;
			}
		}
		#endregion

		#region Collection Properties
		/// <summary>
		/// Public read-only views over the private ViewModelCollection fields below. Changes to the
		/// backing collections show through these views, but callers cannot modify them.
		/// </summary>
		public ReadOnlyObservableCollection<ActivityRegionViewModel> ActivityRegions { get; private set; }
		public ReadOnlyObservableCollection<ActivityActionNodeViewModel> ActivityActionNodes { get; private set; }
		public ReadOnlyObservableCollection<ActivityObjectNodeViewModel> ActivityObjectNodes { get; private set; }
		public ReadOnlyObservableCollection<ActivityForkJoinNodeViewModel> ActivityForkJoinNodes { get; private set; }
		public ReadOnlyObservableCollection<ActivityDecisionNodeViewModel> ActivityDecisionNodes { get; private set; }
		public ReadOnlyObservableCollection<ActivityInitialNodeViewModel> ActivityInitialNodes { get; private set; }
		public ReadOnlyObservableCollection<ActivityFinalNodeViewModel> ActivityFinalNodes { get; private set; }
		public ReadOnlyObservableCollection<ActivityFlowFinalNodeViewModel> ActivityFlowFinalNodes { get; private set; }
		public ReadOnlyObservableCollection<ActivityControlLinkViewModel> ActivityControlLinks { get; private set; }
		public ReadOnlyObservableCollection<ActivityObjectLinkViewModel> ActivityObjectLinks { get; private set; }
		/// <summary>
		/// Backing collections. They are mutated only through CopyFromViewData, AddChild and the
		/// CreateItemIn/RemoveItemFrom methods of this class.
		/// </summary>
		private readonly ViewModelCollection<ActivityRegionViewModel> _activityRegions = new ViewModelCollection<ActivityRegionViewModel>();
		private readonly ViewModelCollection<ActivityActionNodeViewModel> _activityActionNodes = new ViewModelCollection<ActivityActionNodeViewModel>();
		private readonly ViewModelCollection<ActivityObjectNodeViewModel> _activityObjectNodes = new ViewModelCollection<ActivityObjectNodeViewModel>();
		private readonly ViewModelCollection<ActivityForkJoinNodeViewModel> _activityForkJoinNodes = new ViewModelCollection<ActivityForkJoinNodeViewModel>();
		private readonly ViewModelCollection<ActivityDecisionNodeViewModel> _activityDecisionNodes = new ViewModelCollection<ActivityDecisionNodeViewModel>();
		private readonly ViewModelCollection<ActivityInitialNodeViewModel> _activityInitialNodes = new ViewModelCollection<ActivityInitialNodeViewModel>();
		private readonly ViewModelCollection<ActivityFinalNodeViewModel> _activityFinalNodes = new ViewModelCollection<ActivityFinalNodeViewModel>();
		private readonly ViewModelCollection<ActivityFlowFinalNodeViewModel> _activityFlowFinalNodes = new ViewModelCollection<ActivityFlowFinalNodeViewModel>();
		private readonly ViewModelCollection<ActivityControlLinkViewModel> _activityControlLinks = new ViewModelCollection<ActivityControlLinkViewModel>();
		private readonly ViewModelCollection<ActivityObjectLinkViewModel> _activityObjectLinks = new ViewModelCollection<ActivityObjectLinkViewModel>();
		#endregion

		#region DiagramViewModel Overrides

		/// <summary>
		/// Routing strategy used to draw the links.
		/// </summary>
		public override IRoutingStrategy RoutingStrategy 
		{
			// Always returns the same strategy instance, which is created once per diagram when
			// the field is initialized.
			get
			{ return _routingStrategy;
			} 
		}

		/// <summary>
		/// One orthogonal routing strategy per diagram view model; it is never replaced after
		/// construction.
		/// </summary>
		private IRoutingStrategy _routingStrategy = new OrthogonalRoutingStrategy();


		#endregion

		#region RiaViewModel Overrides

		/// <summary>
		/// Applies the properties and child viewmodels from the view data to the viewmodel
		/// </summary>
		/// <param name="viewData">source view data</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// A direct cast, so view data of any other type throws InvalidCastException before
			// anything is copied.
			var concreteViewData = (ActivityDiagramWindowData) viewData;
			// Scalar values are assigned through the property setters, so each one can run
			// Validate and raise its change notification, unlike a direct write to the fields.
			Name = concreteViewData.Name;
			RefinedModelActivityElementId = concreteViewData.RefinedModelActivityElementId;
			DiagramDescription = concreteViewData.DiagramDescription;
			// StereoTypeName and StereoTypeId have non-public setters, but they are still
			// reachable here. Neither of those setters calls Validate.
			StereoTypeName = concreteViewData.StereoTypeName;
			StereoTypeId = concreteViewData.StereoTypeId;
			DiagramContextName = concreteViewData.DiagramContextName;
			DiagramContextId = concreteViewData.DiagramContextId;
			DiagramContextLabelPosition = concreteViewData.DiagramContextLabelPosition;
			StereoTypeHierarchy = concreteViewData.StereoTypeHierarchy;
			// Going through this setter also recomputes LocalRevisionDateTime from the incoming
			// UTC value.
			RevisionDateTime = concreteViewData.RevisionDateTime;
			// Each collection is rebuilt from its view data counterpart, with this diagram passed
			// in as the owner of the resulting child view models.
			_activityActionNodes.CopyFromViewDataCollection(this, concreteViewData.ActivityActionNodes);
			_activityRegions.CopyFromViewDataCollection(this, concreteViewData.ActivityRegions);
			_activityObjectNodes.CopyFromViewDataCollection(this, concreteViewData.ActivityObjectNodes);
			_activityForkJoinNodes.CopyFromViewDataCollection(this, concreteViewData.ActivityForkJoinNodes);
			_activityDecisionNodes.CopyFromViewDataCollection(this, concreteViewData.ActivityDecisionNodes);
			_activityInitialNodes.CopyFromViewDataCollection(this, concreteViewData.ActivityInitialNodes);
			_activityFinalNodes.CopyFromViewDataCollection(this, concreteViewData.ActivityFinalNodes);
			_activityFlowFinalNodes.CopyFromViewDataCollection(this, concreteViewData.ActivityFlowFinalNodes);
			_activityControlLinks.CopyFromViewDataCollection(this, concreteViewData.ActivityControlLinks);
			_activityObjectLinks.CopyFromViewDataCollection(this, concreteViewData.ActivityObjectLinks);
			_childActivityDiagramNodes.CopyFromViewDataCollection(this, concreteViewData.ChildActivityDiagramNodes);
			_additionalNodes.CopyFromViewDataCollection(this, concreteViewData.AdditionalNodes);
			_additionalEdges.CopyFromViewDataCollection(this, concreteViewData.AdditionalEdges);
			// Runs only after every collection, including the additional nodes and edges, has been
			// filled, so it works on the complete element set.
			SetElementsVisibility();
		}

		/// <summary>
		/// Copies the viewmodel to its viewdata. Does not take the associations into account.
		/// </summary>
		/// <param name="viewData">target view data</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			// Same cast rule as CopyFromViewData: any other view data type throws.
			var concreteViewData = (ActivityDiagramWindowData) viewData;
			concreteViewData.Name = Name;
			concreteViewData.RefinedModelActivityElementId = RefinedModelActivityElementId;
			concreteViewData.DiagramDescription = DiagramDescription;
			// Stereotype name, id and hierarchy, and RevisionDateTime, are not written here; they
			// flow only from view data into this view model.
			concreteViewData.DiagramContextName = DiagramContextName;
			concreteViewData.DiagramContextId = DiagramContextId;
			concreteViewData.DiagramContextLabelPosition = DiagramContextLabelPosition;
			// Each collection is converted to typed view data. AdditionalNodes and AdditionalEdges
			// are not written back by this method.
			concreteViewData.ActivityActionNodes = _activityActionNodes.GetViewDataCollection<ActivityActionNodeViewData>();
			concreteViewData.ActivityRegions = _activityRegions.GetViewDataCollection<ActivityRegionViewData>();
			concreteViewData.ActivityObjectNodes = _activityObjectNodes.GetViewDataCollection<ActivityObjectNodeViewData>();
			concreteViewData.ActivityForkJoinNodes = _activityForkJoinNodes.GetViewDataCollection<ActivityForkJoinNodeViewData>();
			concreteViewData.ActivityDecisionNodes = _activityDecisionNodes.GetViewDataCollection<ActivityDecisionNodeViewData>();
			concreteViewData.ActivityInitialNodes = _activityInitialNodes.GetViewDataCollection<ActivityInitialNodeViewData>();
			concreteViewData.ActivityFinalNodes = _activityFinalNodes.GetViewDataCollection<ActivityFinalNodeViewData>();
			concreteViewData.ActivityFlowFinalNodes = _activityFlowFinalNodes.GetViewDataCollection<ActivityFlowFinalNodeViewData>();
			concreteViewData.ActivityControlLinks = _activityControlLinks.GetViewDataCollection<ActivityControlLinkViewData>();
			concreteViewData.ActivityObjectLinks = _activityObjectLinks.GetViewDataCollection<ActivityObjectLinkViewData>();
			concreteViewData.ChildActivityDiagramNodes = _childActivityDiagramNodes.GetViewDataCollection<ActivityDiagramNodeViewData>();
		}

		/// <summary>
		/// Returns all child viewmodels of this viewmodel.
		/// </summary>
		/// <returns>collection of child viewmodels</returns>
		protected override List<ViewModel> GetChildren()
		{
			// Starts from the base class's children and appends every local collection in a fixed
			// order: nodes and regions first, then links, child diagram nodes and the additional
			// nodes and edges.
			var children = base.GetChildren();
				
			children.AddRange(_activityActionNodes.Cast<ViewModel>());
			children.AddRange(_activityRegions.Cast<ViewModel>());
			children.AddRange(_activityObjectNodes.Cast<ViewModel>());
			children.AddRange(_activityForkJoinNodes.Cast<ViewModel>());
			children.AddRange(_activityDecisionNodes.Cast<ViewModel>());
			children.AddRange(_activityInitialNodes.Cast<ViewModel>());
			children.AddRange(_activityFinalNodes.Cast<ViewModel>());
			children.AddRange(_activityFlowFinalNodes.Cast<ViewModel>());
			children.AddRange(_activityControlLinks.Cast<ViewModel>());
			children.AddRange(_activityObjectLinks.Cast<ViewModel>());
			children.AddRange(_childActivityDiagramNodes.Cast<ViewModel>());
			children.AddRange(_additionalNodes.Cast<ViewModel>());
			children.AddRange(_additionalEdges.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Returns the Ids of the viewmodel and all of its referenced view models.
		/// </summary>
		/// <returns>Enumerable of observed Entity Ids</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// A lazy iterator that yields at most four ids: this view model's own id, the refined
			// element, the stereotype and the diagram context. Null ids are skipped rather than
			// yielded.
			if (EntityId != null) 
				yield return EntityId;
			
			if (RefinedModelActivityElementId != null) 
				yield return RefinedModelActivityElementId;
			if (StereoTypeId != null) 
				yield return StereoTypeId;
			if (DiagramContextId != null) 
				yield return DiagramContextId;
		}

		/// <summary>
		/// Adds a viewmodel to a collection
		/// </summary>
		/// <param name="childViewModel">childviewmodel to add</param>
		/// <param name="propertyName">propertyname attribute</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name must match the public collection name exactly. A child whose
			// runtime type does not fit the chosen collection throws InvalidCastException at the
			// cast.
			if (propertyName == "ActivityActionNodes")
			{
				_activityActionNodes.Add((ActivityActionNodeViewModel) childViewModel);
			}
			else if (propertyName == "ActivityRegions")
			{
				_activityRegions.Add((ActivityRegionViewModel) childViewModel);
			}
			else if (propertyName == "ActivityObjectNodes")
			{
				_activityObjectNodes.Add((ActivityObjectNodeViewModel) childViewModel);
			}
			else if (propertyName == "ActivityForkJoinNodes")
			{
				_activityForkJoinNodes.Add((ActivityForkJoinNodeViewModel) childViewModel);
			}
			else if (propertyName == "ActivityDecisionNodes")
			{
				_activityDecisionNodes.Add((ActivityDecisionNodeViewModel) childViewModel);
			}
			else if (propertyName == "ActivityInitialNodes")
			{
				_activityInitialNodes.Add((ActivityInitialNodeViewModel) childViewModel);
			}
			else if (propertyName == "ActivityFinalNodes")
			{
				_activityFinalNodes.Add((ActivityFinalNodeViewModel) childViewModel);
			}
			else if (propertyName == "ActivityFlowFinalNodes")
			{
				_activityFlowFinalNodes.Add((ActivityFlowFinalNodeViewModel) childViewModel);
			}
			else if (propertyName == "ActivityControlLinks")
			{
				_activityControlLinks.Add((ActivityControlLinkViewModel) childViewModel);
			}
			else if (propertyName == "ActivityObjectLinks")
			{
				_activityObjectLinks.Add((ActivityObjectLinkViewModel) childViewModel);
			}
			else if (propertyName == "ChildActivityDiagramNodes")
			{
				_childActivityDiagramNodes.Add((ActivityDiagramNodeViewModel) childViewModel);
			}
			else if (propertyName == "AdditionalNodes")
			{
				// The additional collections accept any ViewModel, so no cast is needed and these
				// two branches cannot throw on type.
				_additionalNodes.Add(childViewModel);
			}
			else if (propertyName == "AdditionalEdges")
			{
				_additionalEdges.Add(childViewModel);
			}
			else
			{
				// Names that do not match any local collection fall through to the base diagram,
				// which can hold its own children.
				base.AddChild(childViewModel, propertyName);
			}
			// The parent is set after the add in every branch, including the base fallback, so
			// each child added this way points back to this diagram.
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region Custom methods ActivityRegions
		/// <summary>
		/// Creates an empty region, adds it to this diagram and returns it. The localInitialization
		/// flag chooses between initializing it here and delegating creation to ViewModelService.
		/// </summary>
		public ActivityRegionViewModel CreateItemInActivityRegions(bool localInitialization)
		{
			ActivityRegionViewModel item;
			// Local path: the new item is initialized with this diagram's EntityId and this
			// instance as its parent.
			if (localInitialization)
			{
				item = new ActivityRegionViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				// Service path: ViewModelService builds and initializes the view model for this
				// owner, and the result is added the same way as a local item.
				item = ViewModelService.InitViewModel<ActivityRegionViewModel>(this);
			}
			
			// Uses the owner-taking Add overload, unlike AddChild, which adds the item and then
			// calls SetParentViewModel separately.
			_activityRegions.Add(this, item);
			
			return item;
		}

		/// <summary>
		/// Only removes the item from the backing collection, and the change shows up in the
		/// read-only view. No parent reset or Validate call happens here.
		/// </summary>
		public void RemoveItemFromActivityRegions(ActivityRegionViewModel item)
		{
			_activityRegions.Remove(item);
		}
		#endregion

		#region Custom methods ActivityActionNodes
		/// <summary>
		/// Same create-and-add pattern as CreateItemInActivityRegions, producing an action node.
		/// </summary>
		public ActivityActionNodeViewModel CreateItemInActivityActionNodes(bool localInitialization)
		{
			ActivityActionNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityActionNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityActionNodeViewModel>(this);
			}
			
			_activityActionNodes.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityActionNodes(ActivityActionNodeViewModel item)
		{
			_activityActionNodes.Remove(item);
		}
		#endregion

		#region Custom methods ActivityObjectNodes
		/// <summary>
		/// Same create-and-add pattern, producing an object node.
		/// </summary>
		public ActivityObjectNodeViewModel CreateItemInActivityObjectNodes(bool localInitialization)
		{
			ActivityObjectNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityObjectNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityObjectNodeViewModel>(this);
			}
			
			_activityObjectNodes.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityObjectNodes(ActivityObjectNodeViewModel item)
		{
			_activityObjectNodes.Remove(item);
		}
		#endregion

		#region Custom methods ActivityForkJoinNodes
		/// <summary>
		/// Same create-and-add pattern, producing a fork/join node.
		/// </summary>
		public ActivityForkJoinNodeViewModel CreateItemInActivityForkJoinNodes(bool localInitialization)
		{
			ActivityForkJoinNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityForkJoinNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityForkJoinNodeViewModel>(this);
			}
			
			_activityForkJoinNodes.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityForkJoinNodes(ActivityForkJoinNodeViewModel item)
		{
			_activityForkJoinNodes.Remove(item);
		}
		#endregion

		#region Custom methods ActivityDecisionNodes
		/// <summary>
		/// Same create-and-add pattern, producing a decision node.
		/// </summary>
		public ActivityDecisionNodeViewModel CreateItemInActivityDecisionNodes(bool localInitialization)
		{
			ActivityDecisionNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityDecisionNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityDecisionNodeViewModel>(this);
			}
			
			_activityDecisionNodes.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityDecisionNodes(ActivityDecisionNodeViewModel item)
		{
			_activityDecisionNodes.Remove(item);
		}
		#endregion

		#region Custom methods ActivityInitialNodes
		/// <summary>
		/// Same create-and-add pattern, producing an initial node.
		/// </summary>
		public ActivityInitialNodeViewModel CreateItemInActivityInitialNodes(bool localInitialization)
		{
			ActivityInitialNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityInitialNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityInitialNodeViewModel>(this);
			}
			
			_activityInitialNodes.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityInitialNodes(ActivityInitialNodeViewModel item)
		{
			_activityInitialNodes.Remove(item);
		}
		#endregion

		#region Custom methods ActivityFinalNodes
		/// <summary>
		/// Same create-and-add pattern, producing a final node.
		/// </summary>
		public ActivityFinalNodeViewModel CreateItemInActivityFinalNodes(bool localInitialization)
		{
			ActivityFinalNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityFinalNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityFinalNodeViewModel>(this);
			}
			
			_activityFinalNodes.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityFinalNodes(ActivityFinalNodeViewModel item)
		{
			_activityFinalNodes.Remove(item);
		}
		#endregion

		#region Custom methods ActivityFlowFinalNodes
		/// <summary>
		/// Same create-and-add pattern, producing a flow final node.
		/// </summary>
		public ActivityFlowFinalNodeViewModel CreateItemInActivityFlowFinalNodes(bool localInitialization)
		{
			ActivityFlowFinalNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityFlowFinalNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityFlowFinalNodeViewModel>(this);
			}
			
			_activityFlowFinalNodes.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityFlowFinalNodes(ActivityFlowFinalNodeViewModel item)
		{
			_activityFlowFinalNodes.Remove(item);
		}
		#endregion

		#region Custom methods ActivityControlLinks
		/// <summary>
		/// Same create-and-add pattern, producing a control link; endpoints are not set here.
		/// </summary>
		public ActivityControlLinkViewModel CreateItemInActivityControlLinks(bool localInitialization)
		{
			ActivityControlLinkViewModel item;
			if (localInitialization)
			{
				item = new ActivityControlLinkViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityControlLinkViewModel>(this);
			}
			
			_activityControlLinks.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityControlLinks(ActivityControlLinkViewModel item)
		{
			_activityControlLinks.Remove(item);
		}
		#endregion

		#region Custom methods ActivityObjectLinks
		/// <summary>
		/// Same create-and-add pattern, producing an object link; endpoints are not set here.
		/// </summary>
		public ActivityObjectLinkViewModel CreateItemInActivityObjectLinks(bool localInitialization)
		{
			ActivityObjectLinkViewModel item;
			if (localInitialization)
			{
				item = new ActivityObjectLinkViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityObjectLinkViewModel>(this);
			}
			
			_activityObjectLinks.Add(this, item);
			
			return item;
		}

		public void RemoveItemFromActivityObjectLinks(ActivityObjectLinkViewModel item)
		{
			_activityObjectLinks.Remove(item);
		}
		#endregion

		/// <summary>
		/// Re-runs every per-property validator at once, so any setter that calls Validate
		/// refreshes the error state of all properties, not just its own.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateActivityRegions();
			ValidateActivityActionNodes();
			ValidateActivityObjectNodes();
			ValidateActivityForkJoinNodes();
			ValidateActivityDecisionNodes();
			ValidateActivityInitialNodes();
			ValidateActivityFinalNodes();
			ValidateActivityFlowFinalNodes();
			ValidateActivityControlLinks();
			ValidateActivityObjectLinks();
			ValidateRefinedModelActivityElementId();
			ValidateDiagramDescription();
			ValidateRevisionDateTime();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateAdditionalEdges();
			ValidateAdditionalNodes();
			ValidateDiagramContextName();
			ValidateDiagramContextId();
			ValidateDiagramContextLabelPosition();
			ValidateChildActivityDiagramNodes();
			ValidateStereoTypeHierarchy();
		}

		/// <summary>
		/// Each ValidateX method sets a null message for its property name, which clears any error
		/// currently recorded under that name.
		/// </summary>
		private void ValidateName()
		{
			String validationMessage = null;
				base.SetValidationError("Name", validationMessage);
		}
		/// <summary>
		/// Registers the read-only views in the same order they were created in the constructor.
		/// Called once from the constructor, after the views exist.
		/// </summary>
		private void InitializeDiagramElements()
		{
			Elements.AddList(ActivityActionNodes);
			Elements.AddList(ActivityRegions);
			Elements.AddList(ActivityObjectNodes);
			Elements.AddList(ActivityForkJoinNodes);
			Elements.AddList(ActivityDecisionNodes);
			Elements.AddList(ActivityInitialNodes);
			Elements.AddList(ActivityFinalNodes);
			Elements.AddList(ActivityFlowFinalNodes);
			Elements.AddList(ActivityControlLinks);
			Elements.AddList(ActivityObjectLinks);
			Elements.AddList(ChildActivityDiagramNodes);
			Elements.AddList(AdditionalNodes);
			Elements.AddList(AdditionalEdges);
		}
		private void ValidateRefinedModelActivityElementId()
		{
			String validationMessage = null;
			base.SetValidationError("RefinedModelActivityElementId", validationMessage);
		}

		/// <summary>
		/// Refined model activity element id. It takes part in GetObservedEntityIds and is copied
		/// both to and from view data.
		/// </summary>
		public EntityId RefinedModelActivityElementId
		{
			get { return _refinedModelActivityElementId; }
			set
			{ 
				// The value is always stored and validated, even when it is equal to the previous
				// one; only the notification is conditional.
				var oldValue = _refinedModelActivityElementId;
				_refinedModelActivityElementId = value; 
				Validate();
				// Fires when the id goes from null to a value, or when the old id differs from the
				// new one ignoring version. For example, a new version of the same entity is
				// stored but raises no event, and null to null raises none.
				if ( (oldValue == null && _refinedModelActivityElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_refinedModelActivityElementId)))
				{
					FirePropertyChanged("RefinedModelActivityElementId");
				}
			}
		}
		/// <summary>
		/// Overrides the base description; the notification fires only when the string actually
		/// changes.
		/// </summary>
		public override string DiagramDescription
		{
			get { return _diagramDescription; }
			set
			{ 
				if (_diagramDescription != value)
				{
					var oldValue = _diagramDescription;
					_diagramDescription = value;
					Validate();
					FirePropertyChanged("DiagramDescription");
				}
			}
		}
		private void ValidateDiagramDescription()
		{
			String validationMessage = null;
			base.SetValidationError("DiagramDescription", validationMessage);
		}

		/// <summary>
		/// Revision timestamp, interpreted as UTC.
		/// </summary>
		public DateTime RevisionDateTime
		{
			get { return _revisionDateTime; }
			set
			{ 
				if (_revisionDateTime != value)
				{
					var oldValue = _revisionDateTime;
					_revisionDateTime = value;
					// TimeZoneInfo.ConvertTime treats the value as UTC and converts it to the
					// machine's local zone. A DateTime whose Kind is Local makes this call throw
					// ArgumentException, because its kind disagrees with the UTC source zone.
					_localRevisionDateTime = TimeZoneInfo.ConvertTime(RevisionDateTime, TimeZoneInfo.Utc, TimeZoneInfo.Local);
					Validate();
					FirePropertyChanged("RevisionDateTime");
				}
			}
		}
		private void ValidateRevisionDateTime()
		{
			String validationMessage = null;
			base.SetValidationError("RevisionDateTime", validationMessage);
		}
		private void ValidateActivityRegions()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityRegions", validationMessage);
		}
		private void ValidateActivityActionNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityActionNodes", validationMessage);
		}
		private void ValidateActivityObjectNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityObjectNodes", validationMessage);
		}
		private void ValidateActivityForkJoinNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityForkJoinNodes", validationMessage);
		}
		private void ValidateActivityDecisionNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityDecisionNodes", validationMessage);
		}
		private void ValidateActivityInitialNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityInitialNodes", validationMessage);
		}
		private void ValidateActivityFinalNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityFinalNodes", validationMessage);
		}
		private void ValidateActivityFlowFinalNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityFlowFinalNodes", validationMessage);
		}
		private void ValidateActivityControlLinks()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityControlLinks", validationMessage);
		}
		private void ValidateActivityObjectLinks()
		{
			String validationMessage = null;
			base.SetValidationError("ActivityObjectLinks", validationMessage);
		}
		/// <summary>
		/// Stereotype name. Callers outside this class hierarchy can only read it; it is set from
		/// view data.
		/// </summary>
		public string StereoTypeName
		{
			get
			{ 
				return _stereoTypeName;
			}
			protected set
			{ 
				// A plain change check with a notification and no Validate call, unlike most
				// setters here.
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{ 
				return _stereoTypeId;
			}
			// Internal setter: only code in the same assembly can change the stereotype id.
			internal set
			{ 
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Same version-insensitive comparison as RefinedModelActivityElementId, but
				// without validation.
				if ( (oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		private void ValidateStereoTypeName()
		{
			String validationMessage = null;
			base.SetValidationError("StereoTypeName", validationMessage);
		}
		private void ValidateStereoTypeId()
		{
			String validationMessage = null;
			base.SetValidationError("StereoTypeId", validationMessage);
		}
		/// <summary>
		/// Untyped collections for extra diagram content. They are filled from view data and by
		/// AddChild, but they have no CreateItemIn method and are not written back in
		/// CopyToViewData.
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalEdges { get; private set; }
		private ViewModelCollection<ViewModel> _additionalEdges = new ViewModelCollection<ViewModel>();
		public ReadOnlyObservableCollection<ViewModel> AdditionalNodes { get; private set; }
		private ViewModelCollection<ViewModel> _additionalNodes = new ViewModelCollection<ViewModel>();
		private void ValidateAdditionalEdges()
		{
			String validationMessage = null;
			base.SetValidationError("AdditionalEdges", validationMessage);
		}
		private void ValidateAdditionalNodes()
		{
			String validationMessage = null;
			base.SetValidationError("AdditionalNodes", validationMessage);
		}
		/// <summary>
		/// Name of the diagram context
		/// </summary>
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
					var oldValue = _diagramContextName;
					_diagramContextName = value;
					Validate();
					FirePropertyChanged("DiagramContextName");
				}
			}
		}

		/// <summary>
		/// Id of the diagram context
		/// </summary>
		public EntityId DiagramContextId
		{
			get
			{ 
				return _diagramContextId;
			}
			// As with the other id setters, the value is stored and validated on every assignment,
			// and the event fires only on a version-insensitive change.
			set
			{ 
				var oldValue = _diagramContextId;
				_diagramContextId = value;
				Validate();
				if ( (oldValue == null && _diagramContextId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_diagramContextId)))
				{
					FirePropertyChanged("DiagramContextId");
				}
			}
		}
		private void ValidateDiagramContextName()
		{
			String validationMessage = null;
			base.SetValidationError("DiagramContextName", validationMessage);
		}
		private void ValidateDiagramContextId()
		{
			String validationMessage = null;
			base.SetValidationError("DiagramContextId", validationMessage);
		}
		/// <summary>
		/// Label position of the diagram context
		/// </summary>
		public double DiagramContextLabelPosition
		{
			get
			{ 
				return _diagramContextLabelPosition;
			}
			set
			{ 
				// Compared with !=, so assigning NaN again still counts as a change and fires the
				// notification each time.
				if (_diagramContextLabelPosition != value)
				{
					var oldValue = _diagramContextLabelPosition;
					_diagramContextLabelPosition = value;
					Validate();
					FirePropertyChanged("DiagramContextLabelPosition");
				}
			}
		}
		private void ValidateDiagramContextLabelPosition()
		{
			String validationMessage = null;
			base.SetValidationError("DiagramContextLabelPosition", validationMessage);
		}
		/// <summary>
		/// Nested activity diagram nodes. They are copied both ways with view data and are
		/// registered as diagram elements like the other nodes.
		/// </summary>
		public ReadOnlyObservableCollection<ActivityDiagramNodeViewModel> ChildActivityDiagramNodes { get; private set; }
		private readonly ViewModelCollection<ActivityDiagramNodeViewModel> _childActivityDiagramNodes = new ViewModelCollection<ActivityDiagramNodeViewModel>();

		/// <summary>
		/// Same create-and-add pattern as the other collections, producing a nested diagram node.
		/// </summary>
		public ActivityDiagramNodeViewModel CreateItemInChildActivityDiagramNodes(bool localInitialization)
		{
			ActivityDiagramNodeViewModel item;
			if (localInitialization)
			{
				item = new ActivityDiagramNodeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ActivityDiagramNodeViewModel>(this);
			}
			
			_childActivityDiagramNodes.Add(this, item);
			
			return item;
		}
		public void RemoveItemFromChildActivityDiagramNodes(ActivityDiagramNodeViewModel item)
		{
			_childActivityDiagramNodes.Remove(item);
		}
		private void ValidateChildActivityDiagramNodes()
		{
			String validationMessage = null;
			base.SetValidationError("ChildActivityDiagramNodes", validationMessage);
		}

		/// <summary>
		/// Read-only; its value changes only as a side effect of setting RevisionDateTime.
		/// </summary>
		public DateTime LocalRevisionDateTime
		{
			get
			{
				return _localRevisionDateTime;
			}
		}

		public string AlternativePaneContentName 
		{
			get
			{
				// Revision view models show the local revision time after the name, formatted with
				// the culture from LocalizationService, as Name + " (" + time + ")". Any other
				// view model shows just Name.
				return IsRevisionViewModel ? Name + " (" + LocalRevisionDateTime.ToString(LocalizationService.GetCurrentCulture()) + ")" : Name;
			}
		}

		/// <summary>
		/// Stereotype hierarchy text, set from view data; CopyToViewData does not write it back.
		/// </summary>
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			set
			{
				// The notification fires only on an actual change, and Validate runs before it as
				// in the other validated setters.
				if (_stereoTypeHierarchy != value)
				{
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		/// <summary>
		/// Last validator in the Validate sequence; like the others, it only clears its own entry.
		/// </summary>
		private void ValidateStereoTypeHierarchy()
		{
			String validationMessage = null;
			base.SetValidationError("StereoTypeHierarchy", validationMessage);
		}
	}
}
