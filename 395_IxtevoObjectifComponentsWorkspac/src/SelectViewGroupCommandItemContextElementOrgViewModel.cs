using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>
	/// Represents an organization element in the context element tree for view group selection.
	/// This element can have child organizations and projects.
	/// </summary>
	[ViewModel(typeof(SelectViewGroupCommandItemContextElementOrgViewData))]
	public class SelectViewGroupCommandItemContextElementOrgViewModel : ValidatingViewModel
	{
        private bool _isExpanded;
        /// <summary>
        /// Gets or sets whether the organization element is expanded in the tree.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        private string _name;
		/// <summary>
		/// OrganizationKind is one of the fields the server receives back, together with Name,
		/// ShortName and Projects.
		/// </summary>
		private OrganizationKind _organizationKind;
		private string _shortName;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;

		/// <summary>
		/// Child organizations use this same type, so the tree can nest to any depth.
		/// </summary>
		private readonly ViewModelCollection<SelectViewGroupCommandItemContextElementOrgViewModel> _childOrganizations = new ViewModelCollection<SelectViewGroupCommandItemContextElementOrgViewModel>();
		private readonly ViewModelCollection<SelectViewGroupCommandItemContextElementProjectViewModel> _projects = new ViewModelCollection<SelectViewGroupCommandItemContextElementProjectViewModel>();

		/// <summary>
		/// Gets or sets the name of the organization element.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Validate runs before the change notification so that bindings see the updated
				// errors when they react to the new name.
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Gets or sets the kind of organization.
		/// </summary>
		public OrganizationKind OrganizationKind
		{
			get
			{
				return _organizationKind;
			}
			set
			{
				if (_organizationKind != value)
				{
					var oldValue = _organizationKind;
					_organizationKind = value;
					Validate();
					FirePropertyChanged("OrganizationKind");
				}
			}
		}

		/// <summary>
		/// Gets or sets the short name of the organization element.
		/// </summary>
		public string ShortName
		{
			get
			{
				return _shortName;
			}
			set
			{
				if (_shortName != value)
				{
					var oldValue = _shortName;
					_shortName = value;
					Validate();
					FirePropertyChanged("ShortName");
				}
			}
		}

		/// <summary>
		/// Gets the stereotype name of the organization element.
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
		/// Gets the stereotype id of the organization element.
		/// </summary>
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The field is always overwritten, even when no event fires, so a newer version of
				// the same id is stored silently.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// Ids are compared ignoring version, so a version-only change raises no
				// notification; a change from a value to null also notifies, because
				// EqualsIgnoreVersion then returns false.
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Gets or sets the stereotype hierarchy of the organization element.
		/// </summary>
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
					var oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		/// <summary>
		/// Gets the child organization elements contained in this organization element.
		/// </summary>
		public ReadOnlyObservableCollection<SelectViewGroupCommandItemContextElementOrgViewModel> ChildOrganizations { get; private set; }
		/// <summary>
		/// Gets the project elements contained in this organization element.
		/// </summary>
		public ReadOnlyObservableCollection<SelectViewGroupCommandItemContextElementProjectViewModel> Projects { get; private set; }

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectViewGroupCommandItemContextElementOrgViewModel"/> class.
		/// </summary>
		public SelectViewGroupCommandItemContextElementOrgViewModel()
		{
			// The read-only wrappers are built once over the private collections; callers see
			// every later change but cannot modify the lists.
			ChildOrganizations = new ReadOnlyObservableCollection<SelectViewGroupCommandItemContextElementOrgViewModel>(_childOrganizations);
			Projects = new ReadOnlyObservableCollection<SelectViewGroupCommandItemContextElementProjectViewModel>(_projects);
			Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
			// Projects and packages are observed here; child organizations are not passed to
			// ObserveChildren.
			ObserveChildren(_projects);
			ObserveChildren(_packages);
		}

		/// <summary>
		/// Creates a new SelectViewGroupCommandItemContextElementProjectViewModel instance and adds it to the Projects collection.
		/// </summary>
		/// <param name="localInitialization">True to perform local initialization, false to use ViewModelService initialization.</param>
		/// <returns>The newly created and initialized SelectViewGroupCommandItemContextElementProjectViewModel.</returns>
		public SelectViewGroupCommandItemContextElementProjectViewModel CreateItemInProjects(bool localInitialization)
		{
			SelectViewGroupCommandItemContextElementProjectViewModel itemViewModel;
			// Local initialization builds the project on the client with this organization's
			// EntityId. Otherwise the ViewModelService creates it with index 0 and no conversation
			// data.
			if (localInitialization)
			{
				itemViewModel = new SelectViewGroupCommandItemContextElementProjectViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<SelectViewGroupCommandItemContextElementProjectViewModel>(this, 0, null);
			}
			// The project is added to Projects whichever way it was created; SubElements sees it
			// because it wraps the same read-only collection.
			_projects.Add(this, itemViewModel);
			return itemViewModel;
		}

		/// <summary>
		/// Removes an item from the Projects collection.
		/// </summary>
		/// <param name="item">The SelectViewGroupCommandItemContextElementProjectViewModel to remove.</param>
		public void RemoveItemFromProjects(SelectViewGroupCommandItemContextElementProjectViewModel item)
		{
			// Removing an item that is not in Projects is passed straight to the collection;
			// nothing is checked here.
			_projects.Remove(item);
		}
		#endregion

		#region validation

		/// <summary>
		/// Validates the view model.
		/// </summary>
		protected override void Validate()
		{
			// Each validator currently clears its own error; a new property needs a matching
			// validator here so its entry is reset on every pass.
			ValidateName();
			ValidateOrganizationKind();
			ValidateShortName();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidateChildOrganizations();
			ValidateProjects();
			ValidatePackages();
			ValidateIsExpanded();
			ValidateSubElementsSortCriteria();
			// end of validation
		}
		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		private void ValidateOrganizationKind()
		{
			string error = null;
			SetValidationError("OrganizationKind", error);
		}

		private void ValidateShortName()
		{
			string error = null;
			SetValidationError("ShortName", error);
		}

		private void ValidateStereoTypeName()
		{
			string error = null;
			SetValidationError("StereoTypeName", error);
		}

		private void ValidateStereoTypeId()
		{
			string error = null;
			SetValidationError("StereoTypeId", error);
		}

		private void ValidateStereoTypeHierarchy()
		{
			string error = null;
			SetValidationError("StereoTypeHierarchy", error);
		}

		private void ValidateChildOrganizations()
		{
			string error = null;
			SetValidationError("ChildOrganizations", error);
		}

		private void ValidateProjects()
		{
			string error = null;
			SetValidationError("Projects", error);
		}

		protected override List<ViewModel> GetChildren()
		{
			// Collect all children ViewModels
			List<ViewModel> children = base.GetChildren();
			// The base children come first, followed by child organizations, projects and
			// packages.
			children.AddRange(from ViewModel vm in _childOrganizations select vm);
			children.AddRange(from ViewModel vm in _projects select vm);
			children.AddRange(from ViewModel vm in _packages select vm);
			return children;
		}


		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Add child to the correct collection based on its property name
			if (propertyName == nameof(ChildOrganizations))
				_childOrganizations.Add((SelectViewGroupCommandItemContextElementOrgViewModel)childViewModel);
			else if (propertyName == nameof(Projects))
				_projects.Add((SelectViewGroupCommandItemContextElementProjectViewModel)childViewModel);
			else if (propertyName == nameof(Packages))
				_packages.Add(childViewModel);
			else
				base.AddChild(childViewModel, propertyName);

			// Set parent view model
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region implementation of ViewModel

		/// <summary>
		/// Copies data from viewData to this instance (from the server).
		/// </summary>
		/// <param name="viewData">The view data.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var vd = (SelectViewGroupCommandItemContextElementOrgViewData)viewData;
			Name = vd.Name;
			OrganizationKind = vd.OrganizationKind;
			ShortName = vd.ShortName;
			StereoTypeName = vd.StereoTypeName;
			StereoTypeId = vd.StereoTypeId;
			StereoTypeHierarchy = vd.StereoTypeHierarchy;
			// The collections are synced after the scalar fields, and the composite list is
			// rebuilt afterwards over their final contents.
			_childOrganizations.CopyFromViewDataCollection(this, vd.ChildOrganizations);
			_projects.CopyFromViewDataCollection(this, vd.Projects);
			_packages.CopyFromViewDataCollection(this, vd.Packages);
			// The composite list is rebuilt on every load; SubElements raises no change event, so
			// a view bound to the old instance keeps it.
			InitSubElements();
		}
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			// Child organizations come first in the composite, then projects, then packages.
			_subElements.AddList(ChildOrganizations);
			_subElements.AddList(Projects);
			_subElements.AddList(Packages);
		}

		private ObservableCompositeList _subElements;
		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged(nameof(SubElementsSortCriteria));
				}
			}
		}
		/// <summary>
		/// Copies data from this instance to viewData (to the server).
		/// </summary>
		/// <param name="viewData">The view data.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var vd = (SelectViewGroupCommandItemContextElementOrgViewData)viewData;
			vd.Name = Name;
			vd.OrganizationKind = OrganizationKind;
			vd.ShortName = ShortName;
			// Projects are written back, but child organizations and packages are not.
			vd.Projects = _projects.GetViewDataCollection<SelectViewGroupCommandItemContextElementProjectViewData>();
		}

		/// <summary>
		/// Determines the set of EntityIds that need to be observed for changes.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The node's own entity and its stereotype are both observed, so a change to either
			// one triggers a refresh.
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
		/// Packages are held as plain ViewModel because the view data decides which concrete type
		/// each package uses.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
		public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

		private void ValidatePackages()
		{
			string error = null;
			SetValidationError("Packages", error);
		}

		private void ValidateIsExpanded()
		{
			var error = default(string);
			SetValidationError(nameof(IsExpanded), error);
		}

		private void ValidateSubElementsSortCriteria()
		{
			var error = default(string);
			SetValidationError(nameof(SubElementsSortCriteria), error);
		}
		#endregion

	}
}
