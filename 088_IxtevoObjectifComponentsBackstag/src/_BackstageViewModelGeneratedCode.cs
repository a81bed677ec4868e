/*
 * Binds backstage dialogs and user rows to their view data. Each CopyFromViewData casts the
 * incoming ViewData to its concrete type and pushes the fields through property setters, which
 * raise PropertyChanged only when the stored value changes. CopyToViewData writes back the values
 * that are editable. ChooseUserDialogModel owns a collection of AvailableUserViewModel rows,
 * listens to their selection and keeps a tri-state AllElementsAreChecked in step with them.
 * SelectOrganizationDialogModel owns SelectOrganizationViewModel rows, exposed both directly and
 * through a composite list, and every model's GetObservedEntityIds lazily yields its non-null
 * entity ids.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// A display-only projection of a database user: every property setter is internal and the
	/// class defines no CopyToViewData override.
	/// </summary>
	[ViewModel(typeof(DatabaseUserViewData))]
	public class DatabaseUserViewModel : ViewModel
	{
			private string _login;
			private string _fullName;
			private bool _isDisabled;
			private bool _isAdministrator;
	
			public DatabaseUserViewModel()
			{
			}
			
			
			public string Login
			{
				get
				{
					return _login;
				}
				internal set
				{
					// String != compares by value, so assigning an equal string raises no
					// PropertyChanged; the other setters in this file follow the same rule.
					if (_login != value)
					{
						_login = value;
						FirePropertyChanged("Login");
					}
				}
			}
			
			public string FullName
			{
				get
				{
					return _fullName;
				}
				internal set
				{
					if (_fullName != value)
					{
						_fullName = value;
						FirePropertyChanged("FullName");
					}
				}
			}
			
			public bool IsDisabled
			{
				get
				{
					return _isDisabled;
				}
				internal set
				{
					if (_isDisabled != value)
					{
						_isDisabled = value;
						FirePropertyChanged("IsDisabled");
					}
				}
			}
			
			public bool IsAdministrator
			{
				get
				{
					return _isAdministrator;
				}
				internal set
				{
					if (_isAdministrator != value)
					{
						_isAdministrator = value;
						FirePropertyChanged("IsAdministrator");
					}
				}
			}
			protected override void CopyFromViewData(ViewData viewData)
			{
				// A direct cast, so passing any other ViewData type throws InvalidCastException
				// instead of skipping fields.
				DatabaseUserViewData concreteViewData = (DatabaseUserViewData) viewData;
				
				// Each assignment goes through its setter, so a repeated copy fires
				// PropertyChanged only for fields whose values differ from the previous copy.
				Login = concreteViewData.Login;
				FullName = concreteViewData.FullName;
				IsDisabled = concreteViewData.IsDisabled;
				IsAdministrator = concreteViewData.IsAdministrator;
				IsCurrentUser = concreteViewData.IsCurrentUser;
				CanLogin = concreteViewData.CanLogin;
				OrganizationUserPath = concreteViewData.OrganizationUserPath;
				IsNamedUserLicenseAssigned = concreteViewData.IsNamedUserLicenseAssigned;
				EMail = concreteViewData.EMail;
			}
			
			/// <summary>
			/// An iterator, evaluated at enumeration time, so it reflects the current EntityId; a
			/// null EntityId gives an empty sequence.
			/// </summary>
			protected override IEnumerable<EntityId> GetObservedEntityIds()
			{
				if (EntityId != null)
				{
					yield return EntityId;
				}
			}
			private bool _isCurrentUser;
			private string _organizationUserPath;
			private bool _canLogin;
			private bool _isNamedUserLicenseAssigned;
			private string _eMail;
				
				public bool IsCurrentUser
				{
					get
					{
						return _isCurrentUser;
					}
					internal set
					{
						if (_isCurrentUser != value)
						{
							_isCurrentUser = value;
							FirePropertyChanged("IsCurrentUser");
						}
					}
				}
				public bool CanLogin
				{
					get
					{
						return _canLogin;
					}
					internal set
					{
						if (_canLogin != value)
						{
							_canLogin = value;
							FirePropertyChanged("CanLogin");
						}
					}
				}
				public string OrganizationUserPath
				{
					get
					{
						return _organizationUserPath;
					}
					internal set
					{
						if (_organizationUserPath != value)
						{
							_organizationUserPath = value;
							FirePropertyChanged("OrganizationUserPath");
						}
					}
				}
				public bool IsNamedUserLicenseAssigned
				{
					get
					{
						return _isNamedUserLicenseAssigned;
					}
					internal set
					{
						if (_isNamedUserLicenseAssigned != value)
						{
							_isNamedUserLicenseAssigned = value;
							FirePropertyChanged("IsNamedUserLicenseAssigned");
						}
					}
				}
				public string EMail
				{
					get
					{
						return _eMail;
					}
					internal set
					{
						if (_eMail != value)
						{
							_eMail = value;
							FirePropertyChanged("EMail");
						}
					}
				}}
	/// <summary>
	/// A selectable row in the choose-user dialog; IsProjectAdmin and IsVisibleInList are the only
	/// public setters, and all other fields come from view data.
	/// </summary>
	[ViewModel(typeof(AvailableUserViewData))]
	public class AvailableUserViewModel : ValidatingViewModel
	{
			private bool _isProjectAdmin;
	
			public AvailableUserViewModel()
			{
				// Rows start visible, and CopyFromViewData never assigns IsVisibleInList, so a row
				// stays eligible for select-all unless a caller hides it.
				IsVisibleInList = true;
			}
			
			
			public bool IsProjectAdmin
			{
				get
				{
					return _isProjectAdmin;
				}
				set
				{
					if (_isProjectAdmin != value)
					{
						_isProjectAdmin = value;
						// Validate runs before the notification, so validation errors are already
						// set when IsProjectAdmin listeners run.
						Validate();
						FirePropertyChanged("IsProjectAdmin");
					}
				}
			}
			
			/// <summary>
			/// Each step passes a null error for its own property name to SetValidationError.
			/// </summary>
			protected override void Validate()
			{
				ValidateIsProjectAdmin();
				ValidateDatabaseUserLogin();
				ValidateName();
				ValidateDatabaseUserId();
				ValidateParentOrganizationName();
				ValidateParentOrganizationId();
				ValidateIsVisibleInList();
			}
			
			private void ValidateIsProjectAdmin()
			{
				string va = null;
				SetValidationError("IsProjectAdmin", va);
			}
			
			protected override void CopyFromViewData(ViewData viewData)
			{
				AvailableUserViewData concreteViewData = (AvailableUserViewData) viewData;
				
				// IsProjectAdmin is copied first, so the Validate call inside its setter runs
				// while the remaining fields still hold their previous values.
				IsProjectAdmin = concreteViewData.IsProjectAdmin;
				DatabaseUserLogin = concreteViewData.DatabaseUserLogin;
				Name = concreteViewData.Name;
				DatabaseUserId = concreteViewData.DatabaseUserId;
				ParentOrganizationName = concreteViewData.ParentOrganizationName;
				ParentOrganizationId = concreteViewData.ParentOrganizationId;
			}
			
			
			/// <summary>
			/// Only IsProjectAdmin flows back to the view data; the other copied fields have
			/// internal setters and stay display-only here.
			/// </summary>
			protected override void CopyToViewData(ViewData viewData)
			{
				AvailableUserViewData concreteViewData = (AvailableUserViewData) viewData;
				concreteViewData.IsProjectAdmin = this.IsProjectAdmin;
			}
			
			/// <summary>
			/// Yields up to three ids in a fixed order and skips nulls. For example, a row with its
			/// own id and a user id but no parent organization yields two ids.
			/// </summary>
			protected override IEnumerable<EntityId> GetObservedEntityIds()
			{
				if (EntityId != null)
				{
					yield return EntityId;
				}
				if (DatabaseUserId != null)
				{
					yield return DatabaseUserId;
				}
				if (ParentOrganizationId != null)
				{
					yield return ParentOrganizationId;
				}
			}
			private string _databaseUserLogin;
			private string _name;
			private EntityId _databaseUserId;
			private string _parentOrganizationName;
			private EntityId _parentOrganizationId;
			private bool _isVisibleInList;
				
				public string DatabaseUserLogin
				{
					get
					{
						return _databaseUserLogin;
					}
					internal set
					{
						if (_databaseUserLogin != value)
						{
							_databaseUserLogin = value;
							FirePropertyChanged("DatabaseUserLogin");
						}
					}
				}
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
				public EntityId DatabaseUserId
				{
					get
					{
						return _databaseUserId;
					}
					internal set
					{
						// The new value is stored before the comparison, so it is kept even when
						// no event fires. If the previous id is entity X version 1 and the new one
						// is X version 2, EqualsIgnoreVersion is true, no notification is sent,
						// yet the field now holds version 2. Going from null to null also fires
						// nothing.
						EntityId previousValue = _databaseUserId;
						_databaseUserId = value;
						if((previousValue == null && _databaseUserId != null) || (previousValue != null && ! previousValue.EqualsIgnoreVersion(_databaseUserId)))
						{
							FirePropertyChanged("DatabaseUserId");
						}
					}
				}
				private void ValidateDatabaseUserLogin()
				{
					string validationError = null;
					SetValidationError("DatabaseUserLogin", validationError);
				}
				private void ValidateParentOrganizationName()
				{
					string validationError = null;
					SetValidationError("ParentOrganizationName", validationError);
				}
				private void ValidateParentOrganizationId()
				{
					string validationError = null;
					SetValidationError("ParentOrganizationId", validationError);
				}
				private void ValidateName()
				{
					string validationError = null;
					SetValidationError("Name", validationError);
				}
				private void ValidateDatabaseUserId()
				{
					string validationError = null;
					SetValidationError("DatabaseUserId", validationError);
				}
				private void ValidateDatabaseUserFullName()
				{
					string validationError = null;
					SetValidationError("DatabaseUserFullName", validationError);
				}public string ParentOrganizationName
				{
					get
					{
						return _parentOrganizationName;
					}
					internal set
					{
						if (_parentOrganizationName != value)
						{
							_parentOrganizationName = value;
							FirePropertyChanged("ParentOrganizationName");
						}
					}
				}
				public EntityId ParentOrganizationId
				{
					get
					{
						return _parentOrganizationId;
					}
					internal set
					{
						EntityId previousValue = _parentOrganizationId;
						_parentOrganizationId = value;
						if((previousValue == null && _parentOrganizationId != null) || (previousValue != null && ! previousValue.EqualsIgnoreVersion(_parentOrganizationId)))
						{
							FirePropertyChanged("ParentOrganizationId");
						}
					}
				}
				public bool IsVisibleInList
				{
					get
					{
						return _isVisibleInList;
					}
					set
					{
						if (_isVisibleInList != value)
						{
							_isVisibleInList = value;
							FirePropertyChanged("IsVisibleInList");
						}
					}
				}
				private void ValidateIsVisibleInList()
				{
					string validationError = null;
					SetValidationError("IsVisibleInList", validationError);
				}}
	[ViewModel(typeof(ChooseUserDialogData))]
	public class ChooseUserDialogModel : ValidatingViewModel
	{
		public IEnumerable<ViewModel> SelectedElements
		{
			// Lazy LINQ: each enumeration re-filters AvailableUsers, so the result tracks the
			// current IsSelected flags rather than a snapshot.
			get { return AvailableUsers.Where(cur => cur.IsSelected); }
			set
			{
				// Every current selection is cleared first, so the assigned set replaces the old
				// one instead of adding to it. A null value throws in the second loop, but only
				// after the clearing is done.
				foreach (var currentAvailableUsers in AvailableUsers.Where(cur => cur.IsSelected))
				{
					currentAvailableUsers.IsSelected = false;
				}
				foreach (var currentElement in value)
				{
					currentElement.IsSelected = true;
				}
				FirePropertyChanged("SelectedElements");
			}
		}
		
		/// <summary>
		/// Tri-state header value: true when every row is selected, false when none is, and null
		/// for a mix.
		/// </summary>
		private bool? _allElementsAreChecked = false;
		private readonly ViewModelCollection<AvailableUserViewModel> _availableUsers = new ViewModelCollection<AvailableUserViewModel>();
		public ChooseUserDialogModel()
		{
			// A read-only wrapper over the backing list, so callers cannot add or remove rows
			// directly; changes go through CreateItemInAvailableUsers,
			// RemoveItemFromAvailableUsers or AddChild.
			AvailableUsers = new ReadOnlyObservableCollection<AvailableUserViewModel>(_availableUsers);
		}
		
		public bool? AllElementsAreChecked
		{
			get { return _allElementsAreChecked; }
			set
			{
				if (_allElementsAreChecked != value)
				{
					// A null request while the header is currently true becomes false, so a
					// tri-state cycle from checked goes to cleared. A null request while it is
					// false stays null, and ToggleAllElements then does nothing.
					if (! value.HasValue && _allElementsAreChecked.GetValueOrDefault(false))
					{
						value = false;
					}
					else if (! value.HasValue)
					{
						if (! _allElementsAreChecked == false)
						{
							value = true;
						}
					}
					// After toggling, the stored value is recomputed from the rows instead of
					// keeping the requested value. Selecting all with one hidden row among three
					// leaves two rows selected, so the header ends up null.
					ToggleAllElements(value);
					UpdateAllElementsAreChecked();
					FirePropertyChanged("AllElementsAreChecked");
				}
			}
		}
		private void ToggleAllElements(bool? selected)
		{
			if (! selected.HasValue)
			{
				return;
			}
			if (selected.Value)
			{
				// Select-all touches only visible rows, while deselect-all below clears every row,
				// hidden ones included.
				foreach(var cur in AvailableUsers.Where(u => u.IsVisibleInList))
				{
					cur.IsSelected = true;
				}
			}
			else
			{
				foreach(var cur in AvailableUsers)
				{
					cur.IsSelected = false;
				}
			}
		}
		public bool HideIsAdministratorColumn {get; set;}
		public bool HideParentOrganizationNameColumn {get; set;}
		protected override void Validate()
		{
			ValidateAvailableUsers();
			ValidateSelectedElements();
			ValidateAllElementsAreChecked();
			ValidateHideIsAdministratorColumn();
			ValidateHideParentOrganizationNameColumn();
		}
		protected override List<ViewModel> GetChildren()
		{
			// Base children come first and the user rows are appended after them, so enumerating
			// children reaches every row.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_availableUsers.Cast<ViewModel>());
			return children;
		}
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Routes by property name: rows named as AvailableUsers go into the backing list, and
			// anything else is left to the base class.
			if (propertyName == "AvailableUsers")
			{
				_availableUsers.Add((AvailableUserViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent link is set in both branches, so every added child points back to this
			// dialog.
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			ChooseUserDialogData concreteViewData = (ChooseUserDialogData) viewData;
			// The rows are rebuilt from the view data before handlers are attached, so every row
			// present after the copy gets a selection handler.
			_availableUsers.CopyFromViewDataCollection<AvailableUserViewData>(this, concreteViewData.AvailableUsers);
			AttachToAvailableUsers();
		}
		private void AttachToAvailableUsers()
		{
			// Handlers are attached only here, so rows added later through
			// CreateItemInAvailableUsers do not update the header on their own.
			foreach (AvailableUserViewModel currentAvailableUsers in AvailableUsers)
			{
				currentAvailableUsers.PropertyChanged += User_PropertyChanged;
			}
		}
		private void User_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
				// Only IsSelected changes refresh the header; changes to other row properties such
				// as IsProjectAdmin are ignored.
				if (e.PropertyName == "IsSelected")
				{
					UpdateAllElementsAreChecked();
				}
			
		}
		
		private void UpdateAllElementsAreChecked()
		{
			// With no rows, both All checks are true and allChecked wins, so an empty list yields
			// true.
			bool allChecked = AvailableUsers.All(cur => cur.IsSelected);
			bool allUncheked = AvailableUsers.All(cur => ! cur.IsSelected);
			if (allChecked)
			{
				_allElementsAreChecked = true;
			}
			else if (allUncheked)
			{
				_allElementsAreChecked = false;
			}
			else
			{
				_allElementsAreChecked = null;
			} 
			// Writes the field directly, bypassing the setter's toggle logic, and fires the
			// notification even when the value did not change.
			FirePropertyChanged("AllElementsAreChecked");
			
		}
		
		
		protected override void CopyToViewData(ViewData viewData)
		{
			ChooseUserDialogData concreteViewData = (ChooseUserDialogData) viewData;
			// Replaces the view data's collection with one built from the current rows, including
			// their IsProjectAdmin values.
			concreteViewData.AvailableUsers = _availableUsers.GetViewDataCollection<AvailableUserViewData>();
		}
		
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		
		
		public ReadOnlyObservableCollection<AvailableUserViewModel> AvailableUsers { get; private set; }
			
		public AvailableUserViewModel CreateItemInAvailableUsers(bool localInitialization)
		{
			AvailableUserViewModel item;
			// With local initialization the row is created here and initialized with this dialog's
			// EntityId and this as parent; otherwise ViewModelService builds it. Either way it is
			// added with this dialog as owner.
			if (localInitialization)
			{
				item = new AvailableUserViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AvailableUserViewModel>(this);
			}
			_availableUsers.Add(this, item);
			return item;
		}
		public void RemoveItemFromAvailableUsers(AvailableUserViewModel item)
		{
			// Removing from the backing list also removes the row from AvailableUsers, because
			// ReadOnlyObservableCollection wraps that list.
			_availableUsers.Remove(item);
		}
		private void ValidateAvailableUsers()
		{
			string validationError = null;
			SetValidationError("AvailableUsers", validationError);
		}
		private void ValidateSelectedElements()
		{
			string validationError = null;
			SetValidationError("SelectedElements", validationError);
		}
		private void ValidateAllElementsAreChecked()
		{
			string validationError = null;
			SetValidationError("AllElementsAreChecked", validationError);
		}
		private void ValidateHideIsAdministratorColumn()
		{
			string validationError = null;
			SetValidationError("HideIsAdministratorColumn", validationError);
		}
		private void ValidateHideParentOrganizationNameColumn()
		{
			string validationError = null;
			SetValidationError("HideParentOrganizationNameColumn", validationError);
		}
	}
		/// <summary>
		/// A single-selection organization picker whose rows are reachable both as Organizations
		/// and as SubElements.
		/// </summary>
		[ViewModel(typeof(SelectOrganizationDialogData))]
	public class SelectOrganizationDialogModel : ViewModel
	{
		private ObservableCompositeList _subElements;
		private EntityId _selectedOrganizationId;
		public ViewModel SelectedElement
		{
			// Returns the first child GetSelectedChildren(true) reports, or null when it reports
			// none.
			get { return GetSelectedChildren(true).FirstOrDefault(); }
			set
			{
				// Clears every reported selection before selecting the new element, so a null
				// value only clears the selection.
				foreach (ViewModel child in GetSelectedChildren(true))
				{
					child.IsSelected = false;
				}
				if (value !=null)
				{
					value.IsSelected = true;
				}
				FirePropertyChanged("SelectedElement");
			}
		}
		/// <summary>
		/// Sorting starts by name; the setter notifies only on a real change.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		private void InitSubElements()
		{
			// The composite list is built once around the Organizations wrapper, so this must run
			// after Organizations is assigned; otherwise it would be handed null.
			_subElements = new ObservableCompositeList();
			_subElements.AddList(Organizations);
		}
		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}
		/// <summary>
		/// The field initializer runs before the constructor body, so the backing list exists when
		/// the constructor wraps it.
		/// </summary>
		private readonly ViewModelCollection<SelectOrganizationViewModel> _organizations = new ViewModelCollection<SelectOrganizationViewModel>();
		public SelectOrganizationDialogModel()
		{
			Organizations = new ReadOnlyObservableCollection<SelectOrganizationViewModel>(_organizations);
			InitSubElements();
		}
		
		public EntityId SelectedOrganizationId
		{
			get
			{
				return _selectedOrganizationId;
			}
			internal set
			{
				// Same rule as the other EntityId setters: the value is stored first, and
				// notification is skipped when only the version differs.
				EntityId previousValue = _selectedOrganizationId;
				_selectedOrganizationId = value;
				if((previousValue == null && _selectedOrganizationId != null) || (previousValue != null && ! previousValue.EqualsIgnoreVersion(_selectedOrganizationId)))
				{
					FirePropertyChanged("SelectedOrganizationId");
				}
			}
		}
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_organizations.Cast<ViewModel>());
			return children;
		}
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Organizations")
			{
				_organizations.Add((SelectOrganizationViewModel) childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectOrganizationDialogData concreteViewData = (SelectOrganizationDialogData) viewData;
			
			// The selected id is set before the organization rows are copied, so its notification
			// fires while the old rows are still in place.
			SelectedOrganizationId = concreteViewData.SelectedOrganizationId;
			_organizations.CopyFromViewDataCollection<SelectOrganizationViewData>(this, concreteViewData.Organizations);
		}
		
		
		/// <summary>
		/// Yields this dialog's id and then the selected organization id, skipping whichever is
		/// null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (SelectedOrganizationId != null)
			{
				yield return SelectedOrganizationId;
			}
		}
		public ReadOnlyObservableCollection<SelectOrganizationViewModel> Organizations { get; private set; }
			
		/// <summary>
		/// Mirrors CreateItemInAvailableUsers: either local creation with this dialog's EntityId or
		/// service-built, then added with this dialog as owner.
		/// </summary>
		public SelectOrganizationViewModel CreateItemInOrganizations(bool localInitialization)
		{
			SelectOrganizationViewModel item;
			if (localInitialization)
			{
				item = new SelectOrganizationViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<SelectOrganizationViewModel>(this);
			}
			_organizations.Add(this, item);
			return item;
		}
		public void RemoveItemFromOrganizations(SelectOrganizationViewModel item)
		{
			// Removing from the backing list also removes the row from the Organizations wrapper.
			_organizations.Remove(item);
		}
		
		
	}
}
