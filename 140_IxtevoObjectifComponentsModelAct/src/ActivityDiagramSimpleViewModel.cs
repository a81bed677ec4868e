/*
 * Mirrors an activity diagram's view data into a view model that holds a name, a stereotype name
 * and id, and ten child collections of node, link and extra view models. Each child collection is
 * a private ViewModelCollection exposed through a read-only wrapper built once in the constructor,
 * so the public views follow later changes. CopyFromViewData fills the scalars and all collections
 * from the view data, and AddChild routes a single child by property name. GetChildren and
 * Elements both union the collections, in different orders: the first for traversal, the second
 * for binding.
 */
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	[ViewModel(typeof(ActivityDiagramSimpleViewData))]
	public class ActivityDiagramSimpleViewModel : ViewModel
	{
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				// Strings are compared by value, so only real text changes notify.
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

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

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The value is always stored. The notification fires when the id goes from null to
				// non-null, or when EqualsIgnoreVersion says the old and new ids differ; null to
				// null raises nothing.
				EntityId stereoTypeId = _stereoTypeId;
				_stereoTypeId = value;
				if ((stereoTypeId == null && _stereoTypeId != null) || (stereoTypeId != null && !stereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Each public collection is a read-only view over the matching private field, so only this
		/// class changes its contents, through AddChild or CopyFromViewData.
		/// </summary>
		public ReadOnlyObservableCollection<ActivityActionNodeSimpleViewModel> ActivityActionNodes
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ActivityForkJoinNodeSimpleViewModel> ActivityForkJoinNodes
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ActivityDecisionNodeSimpleViewModel> ActivityDecisionNodes
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ActivityFinalNodeSimpleViewModel> ActivityFinalNodes
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ActivityFlowFinalNodeSimpleViewModel> ActivityFlowFinalNodes
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ActivityObjectNodeSimpleViewModel> ActivityObjectNodes
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ActivityControlLinkSimpleViewModel> ActivityControlLinks
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ActivityObjectLinkSimpleViewModel> ActivityObjectLinks
		{
			get;
			private set;
		}

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren
		{
			get;
			private set;
		}

		/// <summary>
		/// Field initializers run before the constructor body, so every collection exists when the
		/// wrappers are built, including _activityInitialNodes declared further down.
		/// </summary>
		private readonly ViewModelCollection<ActivityActionNodeSimpleViewModel> _activityActionNodes = new ViewModelCollection<ActivityActionNodeSimpleViewModel>();

		private readonly ViewModelCollection<ActivityForkJoinNodeSimpleViewModel> _activityForkJoinNodes = new ViewModelCollection<ActivityForkJoinNodeSimpleViewModel>();

		private readonly ViewModelCollection<ActivityDecisionNodeSimpleViewModel> _activityDecisionNodes = new ViewModelCollection<ActivityDecisionNodeSimpleViewModel>();

		private readonly ViewModelCollection<ActivityFinalNodeSimpleViewModel> _activityFinalNodes = new ViewModelCollection<ActivityFinalNodeSimpleViewModel>();

		private readonly ViewModelCollection<ActivityFlowFinalNodeSimpleViewModel> _activityFlowFinalNodes = new ViewModelCollection<ActivityFlowFinalNodeSimpleViewModel>();

		private readonly ViewModelCollection<ActivityObjectNodeSimpleViewModel> _activityObjectNodes = new ViewModelCollection<ActivityObjectNodeSimpleViewModel>();

		private readonly ViewModelCollection<ActivityControlLinkSimpleViewModel> _activityControlLinks = new ViewModelCollection<ActivityControlLinkSimpleViewModel>();

		private readonly ViewModelCollection<ActivityObjectLinkSimpleViewModel> _activityObjectLinks = new ViewModelCollection<ActivityObjectLinkSimpleViewModel>();

		/// <summary>
		/// Accepts children of any ViewModel type, unlike the typed collections above.
		/// </summary>
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

		private string _name;

		private string _stereoTypeName;

		private EntityId _stereoTypeId;

		private readonly ViewModelCollection<ActivityInitialNodeSimpleViewModel> _activityInitialNodes = new ViewModelCollection<ActivityInitialNodeSimpleViewModel>();

		public ActivityDiagramSimpleViewModel()
		{
			// The cast through object compiles whatever the static types are. At run time it
			// succeeds only because a ViewModelCollection is an ObservableCollection, and the
			// wrapper then reflects each later add or remove on the underlying collection.
			ActivityActionNodes = new ReadOnlyObservableCollection<ActivityActionNodeSimpleViewModel>((ObservableCollection<ActivityActionNodeSimpleViewModel>)(object)_activityActionNodes);
			ActivityForkJoinNodes = new ReadOnlyObservableCollection<ActivityForkJoinNodeSimpleViewModel>((ObservableCollection<ActivityForkJoinNodeSimpleViewModel>)(object)_activityForkJoinNodes);
			ActivityDecisionNodes = new ReadOnlyObservableCollection<ActivityDecisionNodeSimpleViewModel>((ObservableCollection<ActivityDecisionNodeSimpleViewModel>)(object)_activityDecisionNodes);
			ActivityFinalNodes = new ReadOnlyObservableCollection<ActivityFinalNodeSimpleViewModel>((ObservableCollection<ActivityFinalNodeSimpleViewModel>)(object)_activityFinalNodes);
			ActivityFlowFinalNodes = new ReadOnlyObservableCollection<ActivityFlowFinalNodeSimpleViewModel>((ObservableCollection<ActivityFlowFinalNodeSimpleViewModel>)(object)_activityFlowFinalNodes);
			ActivityObjectNodes = new ReadOnlyObservableCollection<ActivityObjectNodeSimpleViewModel>((ObservableCollection<ActivityObjectNodeSimpleViewModel>)(object)_activityObjectNodes);
			ActivityControlLinks = new ReadOnlyObservableCollection<ActivityControlLinkSimpleViewModel>((ObservableCollection<ActivityControlLinkSimpleViewModel>)(object)_activityControlLinks);
			ActivityObjectLinks = new ReadOnlyObservableCollection<ActivityObjectLinkSimpleViewModel>((ObservableCollection<ActivityObjectLinkSimpleViewModel>)(object)_activityObjectLinks);
			ActivityInitialNodes = new ReadOnlyObservableCollection<ActivityInitialNodeSimpleViewModel>((ObservableCollection<ActivityInitialNodeSimpleViewModel>)(object)_activityInitialNodes);
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>((ObservableCollection<ViewModel>)(object)_additionalChildren);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Starts from the base class's children and appends every collection in a fixed order:
			// action, fork/join, decision, final, flow-final and object nodes, then control links,
			// object links, initial nodes and additional children.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_activityActionNodes.Cast<ViewModel>());
			children.AddRange(_activityForkJoinNodes.Cast<ViewModel>());
			children.AddRange(_activityDecisionNodes.Cast<ViewModel>());
			children.AddRange(_activityFinalNodes.Cast<ViewModel>());
			children.AddRange(_activityFlowFinalNodes.Cast<ViewModel>());
			children.AddRange(_activityObjectNodes.Cast<ViewModel>());
			children.AddRange(_activityControlLinks.Cast<ViewModel>());
			children.AddRange(_activityObjectLinks.Cast<ViewModel>());
			children.AddRange(_activityInitialNodes.Cast<ViewModel>());
			children.AddRange(_additionalChildren.Cast<ViewModel>());

			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target collection, and the cast throws
			// InvalidCastException if the child's type does not match that collection. For
			// example, an object-node view model passed with "ActivityActionNodes" fails here.
			if (propertyName == "ActivityActionNodes")
			{
				_activityActionNodes.Add((ActivityActionNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityForkJoinNodes")
			{
				_activityForkJoinNodes.Add((ActivityForkJoinNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityDecisionNodes")
			{
				_activityDecisionNodes.Add((ActivityDecisionNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityFinalNodes")
			{
				_activityFinalNodes.Add((ActivityFinalNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityFlowFinalNodes")
			{
				_activityFlowFinalNodes.Add((ActivityFlowFinalNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityObjectNodes")
			{
				_activityObjectNodes.Add((ActivityObjectNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityControlLinks")
			{
				_activityControlLinks.Add((ActivityControlLinkSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityObjectLinks")
			{
				_activityObjectLinks.Add((ActivityObjectLinkSimpleViewModel)childViewModel);
			}
			else if (propertyName == "ActivityInitialNodes")
			{
				_activityInitialNodes.Add((ActivityInitialNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "AdditionalChildren")
			{
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				// Names not matched above fall through to the base class's own handling.
				base.AddChild(childViewModel, propertyName);
			}

			// Runs after every branch, the base one included, so every added child points back to
			// this diagram as its parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException if handed view data of another type. The scalar
			// properties are set first, so their change notifications fire before the child
			// collections are rebuilt.
			ActivityDiagramSimpleViewData activityDiagramSimpleViewData = (ActivityDiagramSimpleViewData)viewData;
			Name = activityDiagramSimpleViewData.Name;
			StereoTypeName = activityDiagramSimpleViewData.StereoTypeName;
			StereoTypeId = activityDiagramSimpleViewData.StereoTypeId;
			// Each collection is filled from its list in the view data, with this diagram passed
			// as the parent of the child view models.
			_activityActionNodes.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityActionNodes);
			_activityForkJoinNodes.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityForkJoinNodes);
			_activityDecisionNodes.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityDecisionNodes);
			_activityFinalNodes.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityFinalNodes);
			_activityFlowFinalNodes.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityFlowFinalNodes);
			_activityObjectNodes.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityObjectNodes);
			_activityControlLinks.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityControlLinks);
			_activityObjectLinks.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityObjectLinks);
			_activityInitialNodes.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.ActivityInitialNodes);
			_additionalChildren.CopyFromViewDataCollection(this, activityDiagramSimpleViewData.AdditionalChildren);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields zero, one or two ids, skipping nulls. Values are read lazily when the
			// sequence is enumerated.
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
		/// Union of all the collections that are representing the children of the ActivityDiagram.
		/// </summary>
		public CompositeCollection Elements {
			// Each read builds a new CompositeCollection whose containers wrap the live read-only
			// collections, so items added later still show up through it. The order is object
			// nodes, action, decision, fork/join, final, flow-final and initial nodes, then object
			// links, control links and additional children. That order sets the sequence in which
			// a binding receives the items.
			get {
				var comp = new CompositeCollection();

				var ObjectNodes = new CollectionContainer();
				ObjectNodes.Collection = ActivityObjectNodes;
				comp.Add(ObjectNodes);

				var ActionNodes = new CollectionContainer();
				ActionNodes.Collection = ActivityActionNodes;
				comp.Add(ActionNodes);


				var DecisionNodes = new CollectionContainer();
				DecisionNodes.Collection = ActivityDecisionNodes;
				comp.Add(DecisionNodes);

				var ForkJoinNodes = new CollectionContainer();
				ForkJoinNodes.Collection = ActivityForkJoinNodes;
				comp.Add(ForkJoinNodes);

				var FinalNodes = new CollectionContainer();
				FinalNodes.Collection = ActivityFinalNodes;
				comp.Add(FinalNodes);

				var FlowFinalNodes = new CollectionContainer();
				FlowFinalNodes.Collection = ActivityFlowFinalNodes;
				comp.Add(FlowFinalNodes);

				var InitialNodes = new CollectionContainer();
				InitialNodes.Collection = ActivityInitialNodes;
				comp.Add(InitialNodes);

				var ObjectLinks = new CollectionContainer();
				ObjectLinks.Collection = ActivityObjectLinks;
				comp.Add(ObjectLinks);

				var ControlLinks = new CollectionContainer();
				ControlLinks.Collection = ActivityControlLinks;
				comp.Add(ControlLinks);

				
				// Additional children come last, after all typed nodes and links.
				var additionalChildren = new CollectionContainer();
				additionalChildren.Collection = AdditionalChildren;
				comp.Add(additionalChildren);

				return comp;
			}
		}

		/// <summary>
		/// Set in the constructor like the other wrappers, over _activityInitialNodes.
		/// </summary>
		public ReadOnlyObservableCollection<ActivityInitialNodeSimpleViewModel> ActivityInitialNodes
		{
			get;
			private set;
		}
	}
}
