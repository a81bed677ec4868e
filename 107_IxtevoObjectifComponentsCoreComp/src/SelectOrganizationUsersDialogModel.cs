/*
 * Backs a dialog for picking organization users, with an optional all-users entry listed ahead of
 * them. Users come from SelectOrganizationUsersDialogData in CopyFromViewData, and InitDefaultUser
 * adds the all-users entry; SubElements presents the default entries followed by the users. A
 * three-state select-all flag, AllElementsAreChecked, pushes selection down to every entry. A
 * PropertyChanged handler on each entry recomputes that flag from the entries' IsSelected values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SelectOrganizationUsersDialogData))]
	public class SelectOrganizationUsersDialogModel : ViewModel
	{
		public SelectOrganizationUsersDialogModel()
		{
			// SubElements is this composite, built once here over the default entries and then the
			// users.
			Users = new ReadOnlyObservableCollection<SelectOrganizationUserViewModel>(_users);
			InitSubElements();
		}


		private void InitSubElements()
		{
			ObservableCompositeListExt subElements = new ObservableCompositeListExt();
			subElements.AddList(_defaultUserViewModels);
			subElements.AddList(_usersViewModels);
			_subElements = subElements;
		}


		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_users.Cast<ViewModel>());
			result.Add(_allUsers);
			return result;
		}


		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Users")
				_users.Add((SelectOrganizationUserViewModel)childViewModel);
			else if (propertyName == "AllUsers")
				_allUsers = (DefaultAllUserViewModel)childViewModel;
			else
				base.AddChild(childViewModel, propertyName);

			childViewModel.SetParentViewModel(this);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectOrganizationUsersDialogData orgUsersViewData = (SelectOrganizationUsersDialogData)viewData;

			_users.CopyFromViewDataCollection(this, orgUsersViewData.Users);
			// The same Users data fills both _users and _usersViewModels. The second is the list
			// that select-all and SubElements work on, and only its entries get the IsSelected
			// handler here.
			AllUsers = ((orgUsersViewData.AllUsers != null) ? ViewModelFactory.GetOrCreate<DefaultAllUserViewModel>(this, orgUsersViewData.AllUsers) : null);

			_usersViewModels.CopyFromViewDataCollection(this, orgUsersViewData.Users);
			SetIsSelectedNotification(_usersViewModels);
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}


		private ObservableCompositeListExt _subElements;

		private DefaultAllUserViewModel _allUsers;

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

		private readonly ViewModelCollection<ViewModel> _defaultUserViewModels = new ViewModelCollection<ViewModel>();
		private readonly ViewModelCollection<ViewModel> _usersViewModels = new ViewModelCollection<ViewModel>();

		public ReadOnlyObservableCollection<SelectOrganizationUserViewModel> Users { get; private set; }
		private readonly ViewModelCollection<SelectOrganizationUserViewModel> _users = new ViewModelCollection<SelectOrganizationUserViewModel>();

		public DefaultAllUserViewModel AllUsers
		{
			get { return _allUsers; }
			set
			{
				// The parent is set only for a non-null value; the previous entry is simply
				// replaced.
				if (_allUsers != value)
				{
					_allUsers = value;
					if (_allUsers != null)
						_allUsers.SetParentViewModel(this);

					FirePropertyChanged("AllUsers");
				}
			}
		}

		public ObservableCompositeListExt SubElements { get{return _subElements;} }

		public IEnumerable<ViewModel> SelectedElements{get{return GetSelectedChildren(true);}}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria == value)
					return;

				_subElementsSortCriteria = value;
				FirePropertyChanged("SubElementsSortCriteria");
			}
		}


		#region all element selection logic
		private bool? _allElementsAreChecked = false;

		public bool? AllElementsAreChecked
		{
			get { return _allElementsAreChecked; }
			set
			{
				// A three-state check box can send null. Here null flips the current state, so
				// false becomes true and true becomes false, while a null arriving when the state
				// is already null is stopped by the first check. The resolved value is then pushed
				// to every entry.
				if (value == _allElementsAreChecked) 
					return;

				if (value == null && _allElementsAreChecked == true)
					value = false;
				else if (value == null && _allElementsAreChecked == false)
					value = true;

				_allElementsAreChecked = value;
				ToggleAllElements(_allElementsAreChecked);

				FirePropertyChanged("AllElementsAreChecked");
				FirePropertyChanged("HasSelectedElements");
			}
		}

		public bool HasSelectedElements
		{
			get
			{
				// True when some or all entries are selected, false only when none are.
				return _allElementsAreChecked == null || _allElementsAreChecked == true;
			}
		}

		/// <summary>
		/// Recomputes the select-all flag from every entry. Both All checks are true on empty
		/// lists, so with no entries at all the flag becomes true. The field is set directly rather
		/// than through AllElementsAreChecked, so a partial selection does not reach
		/// ToggleAllElements and overwrite the entries' own choices.
		/// </summary>
		private void UserOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if (propertyChangedEventArgs.PropertyName != "IsSelected")
				return;

			bool allSelected = HasAllSelected(_usersViewModels) && HasAllSelected(_defaultUserViewModels);
			bool noneSelected = HasNoneSelected(_usersViewModels) && HasNoneSelected(_defaultUserViewModels);

			if (allSelected)
				_allElementsAreChecked = true;
			else if (noneSelected)
				_allElementsAreChecked = false;
			else
				_allElementsAreChecked = null;

			FirePropertyChanged("AllElementsAreChecked");
			FirePropertyChanged("HasSelectedElements");
		}

		/// <summary>
		/// Null leaves every entry untouched, which keeps a mixed selection.
		/// </summary>
		private void ToggleAllElements(bool? selected)
		{
			if (selected == null)
				return;

			bool selectedBool = (bool) selected;

			foreach (ViewModel userViewModel in _usersViewModels)
				userViewModel.IsSelected = selectedBool;

			foreach (ViewModel defaultUserViewModel in _defaultUserViewModels)
				defaultUserViewModel.IsSelected = selectedBool;
		}

		/// <summary>
		/// Subscribes each entry currently in the collection; entries added later are not
		/// subscribed until this is called again.
		/// </summary>
		private void SetIsSelectedNotification(ViewModelCollection<ViewModel> collection)
		{
			foreach (ViewModel viewModel in collection)
			{
				viewModel.PropertyChanged += UserOnPropertyChanged;
			}
		}

		private bool HasAllSelected(ViewModelCollection<ViewModel> collection)
		{
			return collection.All(cur => (cur.IsSelected));
		}

		private bool HasNoneSelected(ViewModelCollection<ViewModel> collection)
		{
			return collection.All(cur => (!cur.IsSelected));
		}

		#endregion

		/// <summary>
		/// Creates the all-users entry, gives it the DefaultAllUsers hierarchy and a localized
		/// name, and stores it as AllUsers through AddChild. AddChild sets the field directly, so
		/// no AllUsers change is raised. The entry is also added to the default list, so it appears
		/// first in SubElements and takes part in select-all.
		/// </summary>
		public void InitDefaultUser()
		{
			DefaultAllUserViewModel allViewData = ViewModelService.InitViewModel<DefaultAllUserViewModel>(this);
			allViewData.StereoTypeHierarchy = "DefaultAllUsers";
			allViewData.Name = LocalizationService.Localize("ElementAccessRightDialog_AllUsers_Label");
			AddChild(allViewData, "AllUsers");
			_defaultUserViewModels.Add(allViewData);
			SetIsSelectedNotification(_defaultUserViewModels);
		}

	}
}
