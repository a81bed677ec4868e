/*
 * Presents one organization node of a selection tree made of projects, child organizations and
 * packages, and moves data between a SelectElementOrActivityFromProjectsOrgViewData and bindable
 * properties. CopyFromViewData pushes incoming values through the property setters, so each
 * changed value raises a change notification and some setters rerun Validate; CopyToViewData
 * writes back only a subset. The three child collections are private ViewModelCollections exposed
 * as read-only wrappers, and SubElements merges them into one list for a tree view. Children
 * arrive through AddChild, keyed by property name, or through CreateItemInProjects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// Maps this view model to its view data type; the same class serves as parent and child, since
	/// ChildOrganizations holds further instances of it.
	/// </summary>
	[ViewModelAttribute(typeof(SelectElementOrActivityFromProjectsOrgViewData))]
	public class SelectElementOrActivityFromProjectsOrgViewModel : ValidatingViewModel
	{

		#region attributes

		private bool _isExpanded;
		private OrganizationKind _organizationKind;
		private string _shortName;
		private string _name;
		private ObservableCompositeList _subElements;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		/// <summary>
		/// Starts at Name, so a fresh node sorts its sub-elements by name until a caller changes
		/// it; the setter notifies but does not validate.
		/// </summary>
		TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

		#endregion attributes

		#region Properties

		#region IsExpanded
		public bool IsExpanded
		{
			get
			{
				return this._isExpanded;
			}
			set
			{
				// Equality guard used by most setters here: assigning the current value raises no
				// PropertyChanged.
				if (_isExpanded != value)
				{
					this._isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}
		#endregion IsExpanded

		#region SubElementsSortCriteria
		/// <summary>
		/// Die Sortierreihenfolge fur Subelemente von SelectElementOrActivityFromProjectsOrgViewModel
		/// </summary>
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
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		#endregion SubElementsSortCriteria

		#region OrganizationKind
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
					_organizationKind = value;
					// Validate reruns every per-property check, not only the OrganizationKind one,
					// before listeners are notified.
					Validate();
					FirePropertyChanged("OrganizationKind");
				}
			}
		}
		#endregion OrganizationKind
		#region ShortName
		/// <summary>
		/// The Short name
		/// </summary>
		public string ShortName
		{
			get
			{
				return _shortName;
			}
			// Internal setter: only code in this assembly, such as CopyFromViewData, assigns it,
			// and no validation runs on change.
			internal set
			{
				if (_shortName != value)
				{
					_shortName = value;
					FirePropertyChanged("ShortName");
				}
			}
		}
		#endregion ShortName

		#region Name
		/// <summary>
		/// Name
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
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		#endregion Name

		/// <summary>
		/// Must run after the Packages, ChildOrganizations and Projects wrappers exist, because it
		/// hands those read-only collections to AddList. The merged order is packages first, then
		/// child organizations, then projects.
		/// </summary>
		private void InitSubElements()
		{
			_subElements = new ObservableCompositeList();
			_subElements.AddList(Packages);
			_subElements.AddList(ChildOrganizations);
			_subElements.AddList(Projects);
		}

		#region SubElements
		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}
		#endregion SubElements

		#region Projects

		/// <summary>
		/// Backing store for Projects; the public wrapper reflects additions and removals made
		/// here, while outside code cannot change it directly.
		/// </summary>
		private readonly ViewModelCollection<SelectElementOrActivityFromProjectsProjectViewModel> _projects = new ViewModelCollection<SelectElementOrActivityFromProjectsProjectViewModel>();
		public ReadOnlyObservableCollection<SelectElementOrActivityFromProjectsProjectViewModel> Projects { get; private set; }

		/// <summary>
		/// Creates a project child and appends it to _projects. With localInitialization true, the
		/// object is built here and InitNew receives this node's EntityId and this node. Otherwise,
		/// ViewModelService.InitViewModel builds it. Either way, the item is returned after it has
		/// been added.
		/// </summary>
		public SelectElementOrActivityFromProjectsProjectViewModel CreateItemInProjects(bool localInitialization)
		{
			SelectElementOrActivityFromProjectsProjectViewModel result;
			if (localInitialization)
			{
				result = new SelectElementOrActivityFromProjectsProjectViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<SelectElementOrActivityFromProjectsProjectViewModel>(this);
			}

			_projects.Add(this, result);
			return result;
		}

		/// <summary>
		/// Removes the item from the backing list, which the read-only Projects wrapper reflects.
		/// </summary>
		public void RemoveItemFromProjects(SelectElementOrActivityFromProjectsProjectViewModel item)
		{
			_projects.Remove(item);
		}

		#endregion Projects

		#region ChildOrganizations

		private readonly ViewModelCollection<SelectElementOrActivityFromProjectsOrgViewModel> _childOrganizations = new ViewModelCollection<SelectElementOrActivityFromProjectsOrgViewModel>();
		public ReadOnlyObservableCollection<SelectElementOrActivityFromProjectsOrgViewModel> ChildOrganizations { get; private set; }


		#endregion ChildOrganizations

		#endregion

		#region Constructor

		/// <summary>
		/// Each read-only wrapper is a live view over its private collection instance, so the
		/// constructor binds them once and InitSubElements then sees these same instances.
		/// </summary>
		public SelectElementOrActivityFromProjectsOrgViewModel()
		{
			this.Projects = new ReadOnlyObservableCollection<SelectElementOrActivityFromProjectsProjectViewModel>(this._projects);

			this.ChildOrganizations = new ReadOnlyObservableCollection<SelectElementOrActivityFromProjectsOrgViewModel>(this._childOrganizations);

			this.Packages = new ReadOnlyObservableCollection<ViewModel>(this._packages);

			InitSubElements();
			ObserveChildren(_projects);
			ObserveChildren(_packages);
		}
		#endregion Constructor

		#region Validation

		/// <summary>
		/// Runs every per-property check in a fixed order; each shown check passes a null message
		/// to SetValidationError for its property name.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateOrganizationKind();
			this.ValidateShortName();
			this.ValidateName();
			this.ValidateProjects();
			this.ValidateChildOrganizations();
			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
			this.ValidateStereoTypeHierarchy();
			this.ValidateIsExpanded();
			this.ValidatePackages();
			this.ValidateSubElementsSortCriteria();
		}
		private void ValidateOrganizationKind()
		{
			string message = null;
			SetValidationError("OrganizationKind", message);
		}

		private void ValidateShortName()
		{
			string message = null;
			SetValidationError("ShortName", message);
		}

		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}

		private void ValidateProjects()
		{
			string message = null;
			SetValidationError("Projects", message);
		}

		private void ValidateChildOrganizations()
		{
			string message = null;
			SetValidationError("ChildOrganizations", message);
		}
		
		
		#endregion

		#region View data bridge

		#region GetChildren()

		/// <summary>
		/// Starts from the base class children and appends projects, then child organizations, then
		/// packages, so callers walking the result see that order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();

			result.AddRange(_projects.Cast<ViewModel>());
			result.AddRange(_childOrganizations.Cast<ViewModel>());
			result.AddRange(_packages.Cast<ViewModel>());

			return result;
		}

		#endregion GetChildren()

		#region AddChild()

		/// <summary>
		/// Routes a child to a collection by the property name it belongs to, and an unknown name
		/// falls through to the base class. The casts throw InvalidCastException if, for example, a
		/// non-project view model arrives under "Projects".
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Projects")
			{
				_projects.Add((SelectElementOrActivityFromProjectsProjectViewModel)childViewModel);
			}
			else if (propertyName == "ChildOrganizations")
			{
				_childOrganizations.Add((SelectElementOrActivityFromProjectsOrgViewModel)childViewModel);
			}
			else if (propertyName == "Packages")
			{
				_packages.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs after every branch, including the base one, so every child passed in gets
			// SetParentViewModel(this) whichever collection took it.
			childViewModel.SetParentViewModel(this);
		}

		#endregion AddChild()

		#region CopyFromViewData()

		/// <summary>
		/// The cast makes any other ViewData subtype throw InvalidCastException. Scalars go through
		/// their properties: OrganizationKind, Name and StereoTypeHierarchy each rerun Validate
		/// when their value changes, so one copy can validate up to three times. The child
		/// collections are then filled from the view data with this node passed as parent.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectElementOrActivityFromProjectsOrgViewData selectElementOrActivityFromProjectsOrgViewData = (SelectElementOrActivityFromProjectsOrgViewData)viewData;

			OrganizationKind = selectElementOrActivityFromProjectsOrgViewData.OrganizationKind;
			ShortName = selectElementOrActivityFromProjectsOrgViewData.ShortName;
			Name = selectElementOrActivityFromProjectsOrgViewData.Name;
			StereoTypeName = selectElementOrActivityFromProjectsOrgViewData.StereoTypeName;
			// The StereoTypeId setter compares while ignoring version, so a new version of the
			// same id is stored without a StereoTypeId notification.
			StereoTypeId = selectElementOrActivityFromProjectsOrgViewData.StereoTypeId;
			StereoTypeHierarchy = selectElementOrActivityFromProjectsOrgViewData.StereoTypeHierarchy;
			_projects.CopyFromViewDataCollection<SelectElementOrActivityFromProjectsProjectViewData>(this, selectElementOrActivityFromProjectsOrgViewData.Projects);
			_childOrganizations.CopyFromViewDataCollection<SelectElementOrActivityFromProjectsOrgViewData>(this, selectElementOrActivityFromProjectsOrgViewData.ChildOrganizations);
			_packages.CopyFromViewDataCollection(this, selectElementOrActivityFromProjectsOrgViewData.Packages);
		}

		#endregion

		#region CopyToViewData()

		/// <summary>
		/// Writes back only OrganizationKind, Name and the project view data; the other properties,
		/// child organizations and packages are not written.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			SelectElementOrActivityFromProjectsOrgViewData selectElementOrActivityFromProjectsOrgViewData = (SelectElementOrActivityFromProjectsOrgViewData)viewData;

			selectElementOrActivityFromProjectsOrgViewData.OrganizationKind = OrganizationKind;
			selectElementOrActivityFromProjectsOrgViewData.Name = Name;
			selectElementOrActivityFromProjectsOrgViewData.Projects = _projects.GetViewDataCollection<SelectElementOrActivityFromProjectsProjectViewData>();
		}

		#endregion

		#region GetObservedEntityIds()

		/// <summary>
		/// Yields this node's EntityId and then its StereoTypeId, skipping whichever is null; with
		/// both null the sequence is empty. As an iterator, it reads the ids when enumerated, not
		/// when called.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
	

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}

		#endregion GetObservedEntityIds()

		#region StereoTypeName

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

		#endregion StereoTypeName

		#region StereoTypeId

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			// Always stores the new value but notifies only when it names another entity. Example:
			// old null, new id A → notification; old A version 1, new A version 2 →
			// EqualsIgnoreVersion is true, value stored, no notification; old null, new null →
			// nothing.
			internal set
			{
				EntityId oldValue = this._stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) ||
					(oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string message = null;
			SetValidationError("StereoTypeName", message);
		}

		private void ValidateStereoTypeId()
		{
			string message = null;
			SetValidationError("StereoTypeId", message);
		}

		#endregion StereoTypeId

		#region StereoTypeHierarchy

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
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string message = null;
			SetValidationError("StereoTypeHierarchy", message);
		}

		#endregion StereoTypeHierarchy

		private void ValidateIsExpanded()
		{
			string message = null;
			SetValidationError("IsExpanded", message);
		}

		#region Packages

		/// <summary>
		/// Typed as plain ViewModel, so AddChild and CopyFromViewDataCollection accept any view
		/// model kind here without a cast or type argument.
		/// </summary>
		private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
		public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

		private void ValidatePackages()
		{
			string message = null;
			SetValidationError("Packages", message);
		}

		#endregion Packages

		private void ValidateSubElementsSortCriteria()
		{
			string message = null;
			SetValidationError("SubElementsSortCriteria", message);
		}

		#endregion View data bridge
	}
}
