/*
 * Presents a checkable list of profile view models together with a tri-state "all checked" flag,
 * and keeps the two in sync in both directions. Profiles arrive from the dialog's view data in
 * CopyFromViewData, which then subscribes to each profile's PropertyChanged. A change of
 * IsSelected recomputes the tri-state value, while setting AllElementsAreChecked pushes true or
 * false to every profile. The profiles live in one private collection. It is exposed read-only as
 * AssignableProfileView, is the single list inside SubElements, and is reported among the dialog's
 * children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(AssignableProfilesDialogData))]
	public class AssignableProfilesDialogModel : ViewModel
	{
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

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

		public ObservableCompositeList SubElements { get; private set; }

		private readonly ViewModelCollection<AssignableProfileViewModel> _assignableProfileView = new ViewModelCollection<AssignableProfileViewModel>();

	    /// <summary>Initializes new instance of the model.</summary>
	    public AssignableProfilesDialogModel()
		{
			// The read-only wrapper reflects later additions to and removals from the private
			// collection, so it is created once here.
			AssignableProfileView = new ReadOnlyObservableCollection<AssignableProfileViewModel>(_assignableProfileView);
			InitSubElements();
		}

		private void InitSubElements()
		{
			var subElements = new ObservableCompositeList();
			subElements.AddList(_assignableProfileView);
			SubElements = subElements;
		}

		/// <summary>Gets or sets the selected <see cref="ViewModel"/></summary>
		public IEnumerable<ViewModel> SelectedElements
		{
			get { return AssignableProfileView.Where(cur => cur.IsSelected); }
			set
			{
				// All current selections are cleared before the new set is applied, so only the
				// given elements stay selected. Value must not be null, since foreach over null
				// throws.
				foreach (var asp in AssignableProfileView.Where(cur => cur.IsSelected)) { asp.IsSelected = false; }

				foreach (var selectedViewModel in value) { selectedViewModel.IsSelected = true; }

				FirePropertyChanged("SelectedElements");
			}
		}

		private bool? _allElementsAreChecked = false;

		public bool? AllElementsAreChecked
		{
			get { return _allElementsAreChecked; }
			set
			{
				// A null (indeterminate) request becomes the opposite of the current definite
				// state: true turns into false and false into true, so a three-state check box
				// cycles between checked and unchecked. True or false pass through unchanged and
				// are then applied to every profile.
				if (value != _allElementsAreChecked)
				{
					if (value == null && _allElementsAreChecked == true)
					{
						value = false;
					}
					else if (value == null)
					{
						if (_allElementsAreChecked == false) value = true;
					}

					_allElementsAreChecked = value;

					// Each profile's IsSelected is set; for subscribed profiles every such change
					// also runs User_PropertyChanged, which ends at the same value once all are
					// set.
					ToggleAllElements(_allElementsAreChecked);

					FirePropertyChanged("AllElementsAreChecked");
				}
			}
		}

		private void ToggleAllElements(bool? selected)
		{
			// Null leaves every profile as it is; the setter above never passes null after its
			// mapping.
			if (!selected.HasValue) return;
			var check = selected.Value;
			foreach (var elementView in AssignableProfileView)
			{
				elementView.IsSelected = check;
			}
		}

		public ReadOnlyObservableCollection<AssignableProfileViewModel> AssignableProfileView { get; private set; }
		public AssignableProfileViewModel CreateItemInAssignableProfileView(bool localInitialization)
		{
			AssignableProfileViewModel assignableProfileViewModel;
			if (localInitialization)
			{
				assignableProfileViewModel = new AssignableProfileViewModel();
				// Local creation passes the dialog's own EntityId and the dialog itself to
				// InitNew; otherwise the view model service creates the profile.
				assignableProfileViewModel.InitNew(EntityId, this);
			}
			else
			{
				assignableProfileViewModel = ViewModelService.InitViewModel<AssignableProfileViewModel>(this);
			}
			_assignableProfileView.Add(this, assignableProfileViewModel);
			return assignableProfileViewModel;
		}

		public void RemoveItemFromAssignableProfileView(AssignableProfileViewModel item)
		{
			_assignableProfileView.Remove(item);
		}
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_assignableProfileView.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "AssignableProfileView":
					_assignableProfileView.Add((AssignableProfileViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, whichever property it came through, gets this dialog as its parent.
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			AssignableProfilesDialogData source = (AssignableProfilesDialogData)viewData;

			// Subscribing happens after the collection is filled, so the handler reaches every
			// profile taken from the view data.
			_assignableProfileView.CopyFromViewDataCollection(this, source.AssignableProfileView);
			AttachToAssignableProfiles();

		}
		private void AttachToAssignableProfiles()
		{
			foreach (var assignableProfile in AssignableProfileView)
			{
				assignableProfile.PropertyChanged += User_PropertyChanged;
			}
		}

		void User_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				// Example: with three profiles of which two are selected, neither check holds, so
				// the flag becomes null. An empty list counts as all checked, because All is true
				// for no items.
				bool allChecked = AssignableProfileView.All(cur => cur.IsSelected);
				bool noneChecked = AssignableProfileView.All(cur => !cur.IsSelected);

				// The field is written directly so that the setter's toggling of every profile is
				// not triggered.
				if (allChecked) _allElementsAreChecked = true;
				else if (noneChecked) _allElementsAreChecked = false;
				else _allElementsAreChecked = null;

				FirePropertyChanged("AllElementsAreChecked");
			}
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// Changes no state; it only raises a change for SelectionIsValid so anything bound to it
		/// reads it again.
		/// </summary>
		public void ForceValidityCheck()
		{
			FirePropertyChanged("SelectionIsValid");
		}
	}
}
