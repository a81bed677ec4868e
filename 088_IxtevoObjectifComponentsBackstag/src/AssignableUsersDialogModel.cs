/*
 * Holds a dialog's list of assignable user view models and keeps a tri-state "all checked" flag in
 * step with each user's IsSelected value. CopyFromViewData fills the backing collection from the
 * dialog data and then subscribes to each user's PropertyChanged. From then on, the handler
 * recomputes the flag from the users, while setting AllElementsAreChecked pushes true or false
 * down to every user. AssignableUsers and SubElements both present the same backing collection.
 * Validity counts only selected users, and CopyToViewData writes back only the user list.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	using BackstageViewDatas;

	using CoreComponent.CoreViewServices;
	using CoreComponent.CoreViewServices.Enumerations;

	using RiaFramework.RiaAccessScopes;
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewData.RiaConversation;
	using RiaFramework.RiaViewModel;


	[ViewModel(typeof(AssignableUsersDialogData))]
	public class AssignableUsersDialogModel
		: ValidatingViewModel
	{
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

		public ObservableCompositeList SubElements { get; private set; }

		/// <summary>
		/// Wraps the backing collection in a composite list whose only member is that collection;
		/// the constructor calls this after the field initializer has already created
		/// _assignableUsers.
		/// </summary>
		private void InitSubElements()
		{
			ObservableCompositeList tempCompositeList = new ObservableCompositeList();
			tempCompositeList.AddList(_assignableUsers);
			SubElements = tempCompositeList;
		}

		/// <summary>
		/// The getter returns a lazy filter, so enumerating it later reflects the selection at that
		/// moment, not at the time the property was read.
		/// </summary>
		public IEnumerable<ViewModel> SelectedElements
		{
			get { return AssignableUsers.Where(cur => cur.IsSelected); }
			set
			{
				// Clears the current selection first so that exactly the given set ends up
				// selected; for example, with users A and B selected and value {C}, only C remains
				// selected.
				foreach (AssignableUserViewModel user in AssignableUsers.Where(cur => cur.IsSelected))
				{
					user.IsSelected = false;
				}

				// Items in value are marked selected even when they are not part of
				// AssignableUsers.
				foreach (ViewModel element in value)
				{
					element.IsSelected = true;
				}

				FirePropertyChanged(nameof(SelectedElements));
			}
		}

		public bool? AllElementsAreChecked
		{
			get { return _allElementsAreChecked; }
			set
			{
				// Assigning the current state again is ignored, so it does not re-toggle every
				// user.
				if (_allElementsAreChecked != value)
				{
					// A null arriving while the state is true becomes false, so ToggleAllElements
					// clears every user instead of returning early.
					if (!value.HasValue && _allElementsAreChecked == true)
					{
						value = false;
					}
					else if (!value.HasValue && !_allElementsAreChecked == false)
					{
						value = true;
					}

					_allElementsAreChecked = value;

					// A value that is still null here changes only the flag; ToggleAllElements
					// then returns without touching any user.
					ToggleAllElements(_allElementsAreChecked);

					FirePropertyChanged(nameof(AllElementsAreChecked));
				}
			}
		}

		/// <summary>
		/// Writes the same IsSelected value to every user; null leaves them all unchanged.
		/// </summary>
		private void ToggleAllElements(bool? selected)
		{
			if (!selected.HasValue)
			{
				return;
			}

			bool check = selected.Value;
			foreach (AssignableUserViewModel user in AssignableUsers)
			{
				user.IsSelected = check;
			}
		}

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
		/// <summary>
		/// Single backing store for the users; AssignableUsers and SubElements are both built over
		/// this instance, so it is readonly and never replaced.
		/// </summary>
		private readonly ViewModelCollection<AssignableUserViewModel> _assignableUsers = [];
		/// <summary>
		/// Tri-state value: true when every user is selected, false when none is, null when the
		/// selection is mixed, as computed in User_PropertyChanged.
		/// </summary>
		private bool? _allElementsAreChecked = false;

		/// <summary>
		/// The wrapper and the composite list both use the _assignableUsers instance that the field
		/// initializer has already created, and ObserveChildren is given the same instance.
		/// </summary>
		public AssignableUsersDialogModel()
		{
			AssignableUsers = new ReadOnlyObservableCollection<AssignableUserViewModel>(_assignableUsers);
			InitSubElements();
			ObserveChildren(_assignableUsers);
		}

		public ReadOnlyObservableCollection<AssignableUserViewModel> AssignableUsers { get; private set; }

		/// <summary>
		/// Base children come first, then every user in collection order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> retval = base.GetChildren();

			retval.AddRange(_assignableUsers.Cast<ViewModel>());

			return retval;
		}

		/// <summary>
		/// A child whose property name is the literal "AssignableUsers" goes into the backing
		/// collection; any other name is passed to the base class. The parent link is set in both
		/// cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if ("AssignableUsers" == propertyName)
			{
				_assignableUsers.Add((AssignableUserViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Fills the backing collection from the dialog data, then subscribes to the users it now
		/// holds; only users present at this point get the handler.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AssignableUsersDialogData dialogData = (AssignableUsersDialogData)viewData;
			_assignableUsers.CopyFromViewDataCollection<AssignableUserViewData>(this, dialogData.AssignableUsers);

			AttachToUsers();
		}

		private void AttachToUsers()
		{
			foreach (AssignableUserViewModel user in AssignableUsers)
			{
				user.PropertyChanged += User_PropertyChanged;
			}
		}

		/// <summary>
		/// Recomputes the flag from all users on each IsSelected change. The field is set directly
		/// rather than through AllElementsAreChecked, so no toggle runs and a mixed selection is
		/// kept. Example: four users with one selected gives null; an empty list makes both All
		/// checks true, so the result is true.
		/// </summary>
		private void User_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if ("IsSelected" == e.PropertyName)
			{
				bool allUsersSelected = AssignableUsers.All(cur => cur.IsSelected);
				bool allUsersNotSelected = AssignableUsers.All(cur => !cur.IsSelected);
				if (allUsersSelected)
				{
					_allElementsAreChecked = true;
				}
				else if (allUsersNotSelected)
				{
					_allElementsAreChecked = false;
				}
				else
				{
					_allElementsAreChecked = null;
				}

				FirePropertyChanged(nameof(AllElementsAreChecked));
			}
		}

		/// <summary>
		/// Yields the dialog's own EntityId, or nothing when it is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// With localInitialization the user is built here and initialised with this dialog's
		/// EntityId and itself as parent; otherwise ViewModelService builds it. Either way it joins
		/// the backing collection, so it appears in AssignableUsers and SubElements.
		/// </summary>
		public AssignableUserViewModel CreateItemInAssignableUsers(bool localInitialization)
		{
			AssignableUserViewModel result;
			if (localInitialization)
			{
				result = new AssignableUserViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<AssignableUserViewModel>(this);
			}

			_assignableUsers.Add(this, result);

			return result;
		}

		public void RemoveItemFromAssignableUsers(AssignableUserViewModel item)
		{
			_assignableUsers.Remove(item);
		}

		/// <summary>
		/// Every validator called here passes a null error, so none of these properties gets an
		/// error from this class.
		/// </summary>
		protected override void Validate()
		{
			ValidateAssignableUsers();
			ValidateAllElementsAreChecked();
			ValidateSelectedElements();
			ValidateSubElementsSortCriteria();
			ValidateSubElements();
		}

		private void ValidateAssignableUsers()
		{
			string validationError = null;
			SetValidationError("AssignableUsers", validationError);
		}

		private void ValidateAllElementsAreChecked()
		{
			string validationError = null;
			SetValidationError("AllElementsAreChecked", validationError);
		}

		private void ValidateSelectedElements()
		{
			string validationError = null;
			SetValidationError("SelectedElements", validationError);
		}

		/// <summary>
		/// Only the users are written back; the sort criteria and the flag stay in the view model.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			AssignableUsersDialogData dialogData = (AssignableUsersDialogData)viewData;
			dialogData.AssignableUsers = _assignableUsers.GetViewDataCollection<AssignableUserViewData>();
		}

		/// <summary>
		/// Returns false when base validity fails. Otherwise only selected users are checked, so an
		/// unselected user whose availability exceeds its limit does not make the dialog invalid;
		/// with no user selected, the result is true.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				if (base.IsValid == false)
				{
					return false;
				}

				return _assignableUsers.Where(user => user.IsSelected).All(user => user.SelfAndChildrenAreValid);
			}
		}

		public override bool IsValid
		{
			get
			{
				PropagateDialogValidation();
				return base.IsValid;
			}
		}

		/// <summary>
		/// Raises a notification named SelectionIsValid without changing any state, so bound
		/// listeners re-read it.
		/// </summary>
		public void ForceValidityCheck()
		{
			FirePropertyChanged("SelectionIsValid");
		}

		private void ValidateSubElementsSortCriteria()
		{
			string validationError = null;
			SetValidationError("SubElementsSortCriteria", validationError);
		}

		private void ValidateSubElements()
		{
			string validationError = null;
			SetValidationError("SubElements", validationError);
		}
	}
}
