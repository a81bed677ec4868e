/*
 * Holds the view model for a whole goal diagram: its name and stereotype, plus nine typed child
 * collections of nodes and links. Each collection is a private ViewModelCollection exposed through
 * a read-only wrapper built once in the constructor, so only this class changes the contents while
 * bound views still see every change. CopyFromViewData refreshes the scalar fields and each
 * collection from matching view data. AddChild routes one child into a collection by property name
 * and makes this its parent. GetChildren lists all children, and Elements merges the collections
 * into one composite list for binding.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	[ViewModel(typeof(GoalDiagramSimpleViewData))]
	public class GoalDiagramSimpleViewModel : ViewModel
	{
    	#region Public Properties

    	#region Name

    	private string _name;

    	public string Name
    	{
        	get { return _name; }
        	internal set
        	{
            	// The setter is internal, so only this assembly writes it. The != test is C#
            	// string value equality, so assigning equal text raises no notice.
            	if (_name != value)
            	{
					_name = value;
					
					FirePropertyChanged(nameof(Name));
            	}
        	}
    	}

    	#endregion

    	#region StereoTypeName

    	private string _stereoTypeName;

    	public string StereoTypeName
    	{
        	get { return _stereoTypeName; }
        	internal set
        	{
            	if (_stereoTypeName != value)
            	{
					_stereoTypeName = value;
					
					FirePropertyChanged(nameof(StereoTypeName));
            	}
        	}
    	}

    	#endregion

    	#region StereoTypeId

    	private EntityId _stereoTypeId;

    	public EntityId StereoTypeId
    	{
        	get { return _stereoTypeId; }
        	internal set
        	{
				var oldValue = _stereoTypeId;
            	_stereoTypeId = value;
            	// The value is always stored, even when no notice fires. Null to null is silent,
            	// and a non-null old id notifies only when EqualsIgnoreVersion reports a
            	// difference.
            	if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
            	{
                	FirePropertyChanged(nameof(StereoTypeId));
            	}
        	}
    	}

    	#endregion

    	#region StakeholderCorrelationLinks

    	/// <summary>
    	/// Each child collection must keep the same instance for the object's lifetime. The public
    	/// wrapper made in the constructor holds a reference to this exact list, so replacing it
    	/// would leave bindings on a stale one.
    	/// </summary>
    	private readonly ViewModelCollection<StakeholderCorrelationLinkSimpleViewModel> _stakeholderCorrelationLinks = new ViewModelCollection<StakeholderCorrelationLinkSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<StakeholderCorrelationLinkSimpleViewModel> StakeholderCorrelationLinks { get; private set; }

    	#endregion

    	#region GoalNodes

    	private readonly ViewModelCollection<GoalNodeSimpleViewModel> _goalNodes = new ViewModelCollection<GoalNodeSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<GoalNodeSimpleViewModel> GoalNodes { get; private set; }

    	#endregion

    	#region GoalAndLinks

    	private readonly ViewModelCollection<GoalAndLinkSimpleViewModel> _goalAndLinks = new ViewModelCollection<GoalAndLinkSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<GoalAndLinkSimpleViewModel> GoalAndLinks { get; private set; }

    	#endregion

    	#region GoalOrLinks

    	private readonly ViewModelCollection<GoalOrLinkSimpleViewModel> _goalOrLinks = new ViewModelCollection<GoalOrLinkSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<GoalOrLinkSimpleViewModel> GoalOrLinks { get; private set; }

    	#endregion

    	#region GoalDemandLinks

    	private readonly ViewModelCollection<GoalDemandLinkSimpleViewModel> _goalDemandLinks = new ViewModelCollection<GoalDemandLinkSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<GoalDemandLinkSimpleViewModel> GoalDemandLinks { get; private set; }

    	#endregion

    	#region StakeholderNodes

    	private readonly ViewModelCollection<StakeholderNodeSimpleViewModel> _stakeholderNodes = new ViewModelCollection<StakeholderNodeSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<StakeholderNodeSimpleViewModel> StakeholderNodes { get; private set; }

    	#endregion

    	#region GoalOwnsLinks

    	private readonly ViewModelCollection<GoalOwnsLinkSimpleViewModel> _goalOwnsLinks = new ViewModelCollection<GoalOwnsLinkSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<GoalOwnsLinkSimpleViewModel> GoalOwnsLinks { get; private set; }

    	#endregion

    	#region AdditionalChildren

    	/// <summary>
    	/// The same rule holds here: AdditionalChildren wraps the instance present at construction,
    	/// so the field must not be reassigned.
    	/// </summary>
    	private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
    	
    	public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

    	#endregion
		
		#region GoalConflictLinks

		private readonly ViewModelCollection<GoalConflictLinkSimpleViewModel> _goalConflictLinks = new ViewModelCollection<GoalConflictLinkSimpleViewModel>();
    	
    	public ReadOnlyObservableCollection<GoalConflictLinkSimpleViewModel> GoalConflictLinks { get; private set; }

		#endregion
		
    	#endregion

    	#region ctor

    	public GoalDiagramSimpleViewModel()
    	{
        	// ReadOnlyObservableCollection requires an ObservableCollection, so each
        	// ViewModelCollection is one. The wrapper forwards change events, so bindings follow
        	// adds without being able to call Add themselves.
        	StakeholderCorrelationLinks = new ReadOnlyObservableCollection<StakeholderCorrelationLinkSimpleViewModel>(_stakeholderCorrelationLinks);
        	GoalNodes = new ReadOnlyObservableCollection<GoalNodeSimpleViewModel>(_goalNodes);
        	GoalAndLinks = new ReadOnlyObservableCollection<GoalAndLinkSimpleViewModel>(_goalAndLinks);
        	GoalOrLinks = new ReadOnlyObservableCollection<GoalOrLinkSimpleViewModel>(_goalOrLinks);
        	GoalDemandLinks = new ReadOnlyObservableCollection<GoalDemandLinkSimpleViewModel>(_goalDemandLinks);
        	StakeholderNodes = new ReadOnlyObservableCollection<StakeholderNodeSimpleViewModel>(_stakeholderNodes);
        	GoalOwnsLinks = new ReadOnlyObservableCollection<GoalOwnsLinkSimpleViewModel>(_goalOwnsLinks);
			GoalConflictLinks = new ReadOnlyObservableCollection<GoalConflictLinkSimpleViewModel>(_goalConflictLinks);
        	AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
    	}

    	#endregion
		
		#region Protected Methods

		protected override List<ViewModel> GetChildren()
		{
			// Starts from the base class list, then appends every typed collection in a fixed
			// order. Callers walking children see base children first and additional children
			// last.
			var children = base.GetChildren();
			children.AddRange(_stakeholderCorrelationLinks.Cast<ViewModel>());
			children.AddRange(_goalNodes.Cast<ViewModel>());
			children.AddRange(_goalAndLinks.Cast<ViewModel>());
			children.AddRange(_goalOrLinks.Cast<ViewModel>());
			children.AddRange(_goalDemandLinks.Cast<ViewModel>());
			children.AddRange(_stakeholderNodes.Cast<ViewModel>());
			children.AddRange(_goalOwnsLinks.Cast<ViewModel>());
			children.AddRange(_goalConflictLinks.Cast<ViewModel>());
			children.AddRange(_additionalChildren.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target collection. The cast throws InvalidCastException
			// before anything is added if the child's type does not match that collection. Unknown
			// names fall through to the base class.
			switch (propertyName)
			{
				case nameof(StakeholderCorrelationLinks):
					_stakeholderCorrelationLinks.Add((StakeholderCorrelationLinkSimpleViewModel)childViewModel);
					break;
				case nameof(GoalNodes):
					_goalNodes.Add((GoalNodeSimpleViewModel)childViewModel);
					break;
				case nameof(GoalAndLinks):
					_goalAndLinks.Add((GoalAndLinkSimpleViewModel)childViewModel);
					break;
				case nameof(GoalOrLinks):
					_goalOrLinks.Add((GoalOrLinkSimpleViewModel)childViewModel);
					break;
				case nameof(GoalDemandLinks):
					_goalDemandLinks.Add((GoalDemandLinkSimpleViewModel)childViewModel);
					break;
				case nameof(StakeholderNodes):
					_stakeholderNodes.Add((StakeholderNodeSimpleViewModel)childViewModel);
					break;
				case nameof(GoalOwnsLinks):
					_goalOwnsLinks.Add((GoalOwnsLinkSimpleViewModel)childViewModel);
					break;
				case nameof(GoalConflictLinks):
					_goalConflictLinks.Add((GoalConflictLinkSimpleViewModel)childViewModel);
					break;
				case nameof(AdditionalChildren):
					_additionalChildren.Add(childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Runs after every branch, including the base fallback, so each child added through
			// this method gets this view model as its parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException for any other view data type. Scalar properties are set
			// first, so their notices fire before the collections are refreshed.
			var typedViewData = (GoalDiagramSimpleViewData) viewData;
			
			Name = typedViewData.Name;
			StereoTypeName = typedViewData.StereoTypeName;
			StereoTypeId = typedViewData.StereoTypeId;
			// Each collection is refreshed from the matching view data list with this view model
			// as owner. How items are matched, added or dropped is left to
			// CopyFromViewDataCollection.
			_stakeholderCorrelationLinks.CopyFromViewDataCollection(this, typedViewData.StakeholderCorrelationLinks);
			_goalNodes.CopyFromViewDataCollection(this, typedViewData.GoalNodes);
			_goalAndLinks.CopyFromViewDataCollection(this, typedViewData.GoalAndLinks);
			_goalOrLinks.CopyFromViewDataCollection(this, typedViewData.GoalOrLinks);
			_goalDemandLinks.CopyFromViewDataCollection(this, typedViewData.GoalDemandLinks);
			_stakeholderNodes.CopyFromViewDataCollection(this, typedViewData.StakeholderNodes);
			_goalOwnsLinks.CopyFromViewDataCollection(this, typedViewData.GoalOwnsLinks);
			_goalConflictLinks.CopyFromViewDataCollection(this, typedViewData.GoalConflictLinks);
			_additionalChildren.CopyFromViewDataCollection(this, typedViewData.AdditionalChildren);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Observes only the diagram's own id and its stereotype id, skipping nulls. Child
			// items do not appear in this list.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
		#endregion
		
		public CompositeCollection Elements
    	{
        	get
        	{
            	// Each read builds a new CompositeCollection, so two reads return distinct
            	// objects; cache the result if identity matters. The containers hold the read-only
            	// wrappers, so later changes to the lists still show through.
            	var collection = new CompositeCollection();
            	// Container order sets the merged order: goal nodes first, then correlation,
            	// demand, or, and, owns and conflict links, then stakeholder nodes, with
            	// additional children last. This differs from the order GetChildren uses.
            	var subCollection = new CollectionContainer
            	{
					Collection = GoalNodes
            	};
            	collection.Add(subCollection);
				subCollection = new CollectionContainer
				{
					Collection = StakeholderCorrelationLinks
				};
				collection.Add(subCollection);
            	subCollection = new CollectionContainer
            	{
                	Collection = GoalDemandLinks
            	};
            	collection.Add(subCollection);
            	subCollection = new CollectionContainer
            	{
                	Collection = GoalOrLinks
            	};
            	collection.Add(subCollection);
            	subCollection = new CollectionContainer
            	{
                	Collection = GoalAndLinks
            	};
            	collection.Add(subCollection);
            	subCollection = new CollectionContainer
            	{
					Collection = GoalOwnsLinks
            	};
            	collection.Add(subCollection);
				subCollection = new CollectionContainer
				{
					Collection = GoalConflictLinks
				};
				collection.Add(subCollection);
				subCollection = new CollectionContainer
            	{
					Collection = StakeholderNodes
            	};
            	collection.Add(subCollection);
            	subCollection = new CollectionContainer
            	{
                	Collection = AdditionalChildren
            	};
            	
            	collection.Add(subCollection);
            	// Holds nine containers, one per collection, even when some of them are empty.
            	return collection;
        	}
    	}

	}
}
