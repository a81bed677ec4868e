/*
 * One organization node in the project selection tree. It shows a name and stereotype details and
 * holds two child lists, nested organizations and projects, so organizations can nest to any
 * depth. Both lists are private collections exposed through read-only wrappers and merged in
 * SubElements for display. CopyFromViewData fills the display fields and then both child
 * collections from SelectProjectsOrganizationViewData. GetChildren and AddChild expose and accept
 * the same two lists, with AddChild choosing between them by property name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(SelectProjectsOrganizationViewData))]
	public class SelectProjectsOrganizationViewModel : ViewModel
	{
		private ObservableCompositeList _subElements;
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.PositionAndStereotype;
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if (_subElementsSortCriteria != value)
				{
					// The setter only stores and announces the value; sorting is not done in this
					// class.
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			// The order of the AddList calls sets the order in the combined list, so child
			// organizations come before child projects.
			_subElements.AddList(ChildOrganizations);
			_subElements.AddList(ChildProjects);
		}
		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}
		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}
		private string _stereoTypeName;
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
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The id is always stored, but the notification fires only on a change from null
				// to an id, or to an entity that differs when versions are ignored. A new version
				// of the same stereotype updates the field without notifying.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		private readonly ViewModelCollection<SelectProjectsProjectViewModel> _childProjects = new ViewModelCollection<SelectProjectsProjectViewModel>();
		private readonly ViewModelCollection<SelectProjectsOrganizationViewModel> _childOrganizations = new ViewModelCollection<SelectProjectsOrganizationViewModel>();
		public ReadOnlyObservableCollection<SelectProjectsOrganizationViewModel> ChildOrganizations { get; private set; }
		public ReadOnlyObservableCollection<SelectProjectsProjectViewModel> ChildProjects { get; private set; }
		
		public SelectProjectsOrganizationViewModel()
		{
			ChildOrganizations = new ReadOnlyObservableCollection<SelectProjectsOrganizationViewModel>(_childOrganizations);
			ChildProjects = new ReadOnlyObservableCollection<SelectProjectsProjectViewModel>(_childProjects);
			
			// This runs only after both wrappers exist, because InitSubElements passes them to the
			// composite list and would pass null before that.
			InitSubElements();
		}
		
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// Children come back in this order: the base children, then organizations, then
			// projects.
			children.AddRange(_childOrganizations.Cast<ViewModel>());
			children.AddRange(_childProjects.Cast<ViewModel>());
			return children;
		}
		
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target list, and the cast throws if the child's type
			// does not match that list. Unknown names go to the base class. The parent is set in
			// every branch.
			if (propertyName == "ChildOrganizations")
			{
				_childOrganizations.Add((SelectProjectsOrganizationViewModel)childViewModel);
			}
			else if (propertyName == "ChildProjects")
			{
				_childProjects.Add((SelectProjectsProjectViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectProjectsOrganizationViewData selectProjectsOrganizationViewData = (SelectProjectsOrganizationViewData)viewData;
			Name = selectProjectsOrganizationViewData.Name;
			StereoTypeName = selectProjectsOrganizationViewData.StereoTypeName;
			StereoTypeId = selectProjectsOrganizationViewData.StereoTypeId;
			StereoTypeHierarchy = selectProjectsOrganizationViewData.StereoTypeHierarchy;
			// The child collections are copied after this node's own display values, organizations
			// before projects.
			_childOrganizations.CopyFromViewDataCollection(this, selectProjectsOrganizationViewData.ChildOrganizations);
			_childProjects.CopyFromViewDataCollection(this, selectProjectsOrganizationViewData.ChildProjects);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			// Yields up to two ids, the node's own and its stereotype's, skipping nulls.
			if (StereoTypeId != null) yield return StereoTypeId;
		}
	}
}
