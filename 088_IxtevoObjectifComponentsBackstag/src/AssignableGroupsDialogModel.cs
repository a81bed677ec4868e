/*
 * Holds a dialog's list of assignable group view models and keeps a tri-state "all checked" flag
 * in step with each group's IsSelected value. CopyFromViewData fills the backing collection from
 * the dialog data and then subscribes to each group's PropertyChanged. From then on, the handler
 * recomputes the flag from the items, while setting AllElementsAreChecked pushes true or false
 * down to every item. AssignableGroups and SubElements both present the same backing collection,
 * so groups added or removed through it show up in both. CopyToViewData writes only the groups
 * back; the sort criteria and the flag are not part of the round trip.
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


	[ViewModel(typeof(AssignableGroupsDialogData))]
	public class AssignableGroupsDialogModel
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
		/// _assignableGroups.
		/// </summary>
		private void InitSubElements()
		{
			ObservableCompositeList tempCompositeList = new ObservableCompositeList();
			tempCompositeList.AddList(_assignableGroups);
			SubElements = tempCompositeList;
		}

		/// <summary>
		/// The getter returns a lazy filter, so enumerating it later reflects the selection at that
		/// moment, not at the time the property was read.
		/// </summary>
		public IEnumerable<ViewModel> SelectedElements
		{
			get { return AssignableGroups.Where(cur => cur.IsSelected); }
			set
			{
				// Clears the current selection first so that only the given set ends up selected;
				// for example, with A and B selected and value {C}, A and B end unselected and C
				// is selected.
				foreach (AssignableGroupViewModel user in AssignableGroups.Where(cur => cur.IsSelected))
				{
					user.IsSelected = false;
				}

				// Items in value are marked selected even when they are not part of
				// AssignableGroups.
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
				// group.
				if (_allElementsAreChecked != value)
				{
					// A null arriving while the state is true becomes false, so ToggleAllElements
					// clears every group instead of returning early.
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
					// then returns without touching any group.
					ToggleAllElements(_allElementsAreChecked);

					FirePropertyChanged(nameof(AllElementsAreChecked));
				}
			}
		}

		/// <summary>
		/// Writes the same IsSelected value to every group; null leaves them all unchanged.
		/// </summary>
		private void ToggleAllElements(bool? selected)
		{
			if (!selected.HasValue)
			{
				return;
			}

			bool check = selected.Value;
			foreach (AssignableGroupViewModel user in AssignableGroups)
			{
				user.IsSelected = check;
			}
		}

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
		/// <summary>
		/// Single backing store for the groups; AssignableGroups and SubElements are both built
		/// over this instance, so it is readonly and never replaced.
		/// </summary>
		private readonly ViewModelCollection<AssignableGroupViewModel> _assignableGroups = [];
		/// <summary>
		/// Tri-state value: true when every group is selected, false when none is, null when the
		/// selection is mixed, as computed in User_PropertyChanged.
		/// </summary>
		private bool? _allElementsAreChecked = false;

		/// <summary>
		/// The wrapper and the composite list both use the _assignableGroups instance that the
		/// field initializer has already created, and ObserveChildren is given the same instance.
		/// </summary>
		public AssignableGroupsDialogModel()
		{
			AssignableGroups = new ReadOnlyObservableCollection<AssignableGroupViewModel>(_assignableGroups);
			InitSubElements();
			ObserveChildren(_assignableGroups);
		}

		public ReadOnlyObservableCollection<AssignableGroupViewModel> AssignableGroups { get; private set; }

		/// <summary>
		/// Base children come first, then every group in collection order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> retval = base.GetChildren();

			retval.AddRange(_assignableGroups.Cast<ViewModel>());

			return retval;
		}

		/// <summary>
		/// A child whose property name is the literal "AssignableGroups" goes into the backing
		/// collection; any other name is passed to the base class. The parent link is set in both
		/// cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if ("AssignableGroups" == propertyName)
			{
				_assignableGroups.Add((AssignableGroupViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Fills the backing collection from the dialog data, then subscribes to the groups it now
		/// holds; only groups present at this point get the handler.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			AssignableGroupsDialogData dialogData = (AssignableGroupsDialogData)viewData;
			_assignableGroups.CopyFromViewDataCollection<AssignableGroupViewData>(this, dialogData.AssignableGroups);

			AttachToAssignableGroups();
		}

		private void AttachToAssignableGroups()
		{
			foreach (AssignableGroupViewModel assignableGroup in AssignableGroups)
			{
				assignableGroup.PropertyChanged += User_PropertyChanged;
			}
		}

		/// <summary>
		/// Recomputes the flag from all groups on each IsSelected change. The field is set directly
		/// rather than through AllElementsAreChecked, so no toggle runs and a mixed selection is
		/// kept. Example: three groups with two selected gives null; with an empty list both All
		/// checks are true, so the result is true.
		/// </summary>
		private void User_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if ("IsSelected" == e.PropertyName)
			{
				bool allAssignableGroupsSelected = AssignableGroups.All(cur => cur.IsSelected);
				bool allAssignableGroupsNotSelected = AssignableGroups.All(cur => !cur.IsSelected);
				if (allAssignableGroupsSelected)
				{
					_allElementsAreChecked = true;
				}
				else if (allAssignableGroupsNotSelected)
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
		/// Returns false as soon as base validity fails; otherwise every group, selected or not,
		/// must be valid itself.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				if (base.IsValid == false)
				{
					return false;
				}

				return _assignableGroups.All(m => m.SelfAndChildrenAreValid);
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
		/// With localInitialization the group is built here and initialised with this dialog's
		/// EntityId and itself as parent; otherwise ViewModelService builds it. Either way it joins
		/// the backing collection, so it appears in AssignableGroups and SubElements.
		/// </summary>
		public AssignableGroupViewModel CreateItemInAssignableGroups(bool localInitialization)
		{
			AssignableGroupViewModel result;
			if (localInitialization)
			{
				result = new AssignableGroupViewModel();
				result.InitNew(EntityId, this);
			}
			else
			{
				result = ViewModelService.InitViewModel<AssignableGroupViewModel>(this);
			}

			_assignableGroups.Add(this, result);

			return result;
		}

		public void RemoveItemFromAssignableGroups(AssignableGroupViewModel item)
		{
			_assignableGroups.Remove(item);
		}

		/// <summary>
		/// Every validator called here passes a null error, so none of these properties gets an
		/// error from this class.
		/// </summary>
		protected override void Validate()
		{
			ValidateAssignableGroups();
			ValidateAllElementsAreChecked();
			ValidateSelectedElements();
			ValidateSubElementsSortCriteria();
			ValidateSubElements();
		}

		private void ValidateAssignableGroups()
		{
			string validationError = null;
			SetValidationError("AssignableGroups", validationError);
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
		/// Only the groups are written back; the sort criteria and the flag stay in the view model.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			AssignableGroupsDialogData dialogData = (AssignableGroupsDialogData)viewData;
			dialogData.AssignableGroups = _assignableGroups.GetViewDataCollection<AssignableGroupViewData>();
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
