/*
 * Backs a dialog for picking project groups, project users and two fixed entries, the all-users
 * entry and the logged-in-user entry, and tracks whether none, some or all of them are selected.
 * View data fills the group and user lists, and InitDefaultUser and InitLoggedInUser add the fixed
 * entries. SubElements joins the fixed entries, groups and users into one list for display. Every
 * IsSelected change on a hooked entry updates the shared tri-state _allElementsAreChecked, from
 * which HasSelectedElements and IsValid derive. Setting that tri-state pushes one selection value
 * to every entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectProjectGroupOrUsersDialogData))]
    public class SelectProjectGroupOrUsersDialogModel : ViewModel
    {
        /// <summary>
        /// Composite over the three ViewModel-typed lists below. It is built once in the
        /// constructor and never replaced.
        /// </summary>
        private ObservableCompositeListExt _subElements;

        private readonly ViewModelCollection<SelectProjectGroupViewModel> _projectGroups = new ();
        private readonly ViewModelCollection<SelectProjectUserViewModel> _projectUsers = new ();
        /// <summary>
        /// Holds the all-users and logged-in-user entries. It is the first list in SubElements and
        /// counts toward the tri-state.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _defaultUserViewModels = new ();
        /// <summary>
        /// Second copies of the group and user lists, typed as ViewModel so they can join
        /// SubElements and be scanned for IsSelected.
        /// </summary>
        private readonly ViewModelCollection<ViewModel> _projectGroupsViewModels = new ();
        private readonly ViewModelCollection<ViewModel> _projectUsersViewModels = new ();
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;


        private bool hasSelectedElements;
        private bool isUpdating;
        /// <summary>
        /// Tri-state value: true when every entry is selected, false when none is, and null when
        /// the selection is mixed. It starts false, so HasSelectedElements starts false.
        /// </summary>
        private bool? _allElementsAreChecked = false;
        private DefaultAllUserViewModel _allUsers;
        private LoggedInUserViewModel _loggedInUser;

        public ReadOnlyObservableCollection<SelectProjectGroupViewModel> ProjectGroups { get; private set; }
        public ReadOnlyObservableCollection<SelectProjectUserViewModel> ProjectUsers { get; private set; }

        public SelectProjectGroupOrUsersDialogModel()
        {
            // Builds read-only wrappers over the private typed lists so callers can observe them
            // but not change them.
            this.ProjectGroups = new (this._projectGroups);
            this.ProjectUsers = new ReadOnlyObservableCollection<SelectProjectUserViewModel>(this._projectUsers);
            this.InitSubElements();
        }

        /// <summary>
        /// The order of the AddList calls sets the order in SubElements: fixed entries first, then
        /// groups, then users.
        /// </summary>
        private void InitSubElements()
        {
            var composite = new ObservableCompositeListExt();
            composite.AddList(_defaultUserViewModels);
            composite.AddList(this._projectGroupsViewModels);
            composite.AddList(this._projectUsersViewModels);
            this._subElements = composite;
        }

        public ViewModelCollection<ViewModel> DefaultUserViewModels => _defaultUserViewModels;


        /// <summary>
        /// Appends the groups, then the users, then both fixed entries after the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(this._projectGroups.Cast<ViewModel>());
            children.AddRange(this._projectUsers.Cast<ViewModel>());
            children.Add(this._allUsers);
            children.Add(this._loggedInUser);
            return children;
        }

        /// <summary>
        /// Routes a child into the matching field by property name. AllUsers and LoggedInUser are
        /// assigned to their fields directly, bypassing their setters, so no PropertyChanged is
        /// raised for them. Every branch, including the base one, ends by making this dialog the
        /// child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(this.ProjectGroups):
                    this._projectGroups.Add((SelectProjectGroupViewModel)childViewModel);
                    break;
                case nameof(this.ProjectUsers):
                    this._projectUsers.Add((SelectProjectUserViewModel)childViewModel);
                    break;
                case nameof(this.AllUsers):
                    this._allUsers = (DefaultAllUserViewModel)childViewModel;
                    break;
                case nameof(this.LoggedInUser):
                    this._loggedInUser = (LoggedInUserViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Fills the typed group and user lists, then resolves the two fixed entries through
        /// ViewModelFactory.GetOrCreate, or sets them to null when the data lacks them. After that
        /// it fills the ViewModel-typed lists from the same data and hooks their IsSelected
        /// changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var selectProjectGroupOrUsersDialogData = (SelectProjectGroupOrUsersDialogData)viewData;
            this._projectGroups.CopyFromViewDataCollection(this, selectProjectGroupOrUsersDialogData.ProjectGroups);
            this._projectUsers.CopyFromViewDataCollection(this, selectProjectGroupOrUsersDialogData.ProjectUsers);
            this.AllUsers = selectProjectGroupOrUsersDialogData.AllUsers != null
                ? ViewModelFactory.GetOrCreate<DefaultAllUserViewModel>(this, selectProjectGroupOrUsersDialogData.AllUsers)
                : null;
            this.LoggedInUser = selectProjectGroupOrUsersDialogData.LoggedInUser != null
                ? ViewModelFactory.GetOrCreate<LoggedInUserViewModel>(this, selectProjectGroupOrUsersDialogData.LoggedInUser)
                : null;

            this._projectGroupsViewModels.CopyFromViewDataCollection(this, selectProjectGroupOrUsersDialogData.ProjectGroups);
            // Hooking must come after the copy, because only the items present at this moment are
            // subscribed.
            this.SetIsSelectedNotification(this._projectGroupsViewModels);
            this._projectUsersViewModels.CopyFromViewDataCollection(this, selectProjectGroupOrUsersDialogData.ProjectUsers);
            this.SetIsSelectedNotification(this._projectUsersViewModels);

        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }

        public ObservableCompositeListExt SubElements
        {
            get => this._subElements;
        }

        /// <summary>
        /// The equality guard keeps an unchanged criterion from raising PropertyChanged.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        { 
            get => this._subElementsSortCriteria; 
            set
            {
                if (this._subElementsSortCriteria == value)
                {
                    return;
                }
                this._subElementsSortCriteria = value; 
                this.FirePropertyChanged(nameof(this.SubElementsSortCriteria));
            }
        }

        /// <summary>
        /// Lets a caller accept an empty selection: when this is true, IsValid is true whatever the
        /// tri-state is.
        /// </summary>
        public bool CheckForNoneSelectedDisabled { get; set; }

        public bool IsValid
        {
            get
            {
                if (CheckForNoneSelectedDisabled)
                {
                    return true;
                }
                return HasSelectedElements;
            }
        }

        /// <summary>
        /// True when the tri-state is true or null, meaning at least one entry is selected. It is
        /// false only when none is selected.
        /// </summary>
        public bool HasSelectedElements
        {
            get
            {
                return !(this._allElementsAreChecked == false);
            }
        }

        /// <summary>
        /// Delegates to the base GetSelectedChildren with recursive set to true.
        /// </summary>
        public IEnumerable<ViewModel> SelectedElements
        {
            get
            {
                return this.GetSelectedChildren(recursive: true);
            }
        }

        /// <summary>
        /// A differing non-null value also gets this dialog as its parent. A null value is stored
        /// without touching the old entry.
        /// </summary>
        public DefaultAllUserViewModel AllUsers 
        { 
            get => this._allUsers;
            set
            {
                if (this._allUsers != value)
                {
                    this._allUsers = value;
                    if (this._allUsers != null)
                    {
                        this._allUsers.SetParentViewModel(this);
                    }

                    this.FirePropertyChanged(nameof(this.AllUsers));
                }
            }
        }

        /// <summary>
        /// Creates the all-users entry with a fixed hierarchy string and a localized label, and
        /// registers it as the AllUsers child. It then appends the entry to the fixed list and
        /// hooks its IsSelected changes.
        /// </summary>
        public void InitDefaultUser()
        {
            var viewModel = this.InitViewModel<DefaultAllUserViewModel>();
            viewModel.StereoTypeHierarchy = "DefaultAllUsers";
            viewModel.Name = LocalizationService.Localize(StringLocMessage.ElementAccessRightDialogAllUsersLabel);
            this.AddChild(viewModel, nameof(this.AllUsers));
            this._defaultUserViewModels.Add(viewModel);
            this.SetIsSelectedNotification(this._defaultUserViewModels);
        }

        /// <summary>
        /// Works like InitDefaultUser, for the logged-in user. IsSelected is set last, after the
        /// hook, so the tri-state is recomputed to include this entry's starting selection.
        /// </summary>
        public void InitLoggedInUser(bool isSelected)
        {
            var viewModel = this.InitViewModel<LoggedInUserViewModel>();
            viewModel.StereoTypeHierarchy = "DefaultAllUsers";
            viewModel.Name = LocalizationService.Localize(StringLocMessage.SelectProjectGroupOrUsersDialogLoggedInUser);
            this.AddChild(viewModel, nameof(this.LoggedInUser));
            this._defaultUserViewModels.Add(viewModel);
            this.SetIsSelectedNotification(this._defaultUserViewModels);
            viewModel.IsSelected = isSelected;
        }

        

        /// <summary>
        /// Recomputes the tri-state from all three ViewModel-typed lists after any hooked
        /// IsSelected change. An empty list counts as both all-selected and none-selected, and
        /// all-selected is tested first, so with every list empty the state becomes true. Example:
        /// two groups, one of them selected, nothing else present: allChecked is false and
        /// allUnchecked is false, so the state is null and HasSelectedElements is true.
        /// </summary>
        private void ProjectUserOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName != nameof(ViewModel.IsSelected))
            {
                return;
            }

            var allChecked = this.HasAllSelected(this._projectGroupsViewModels) && this.HasAllSelected(this._projectUsersViewModels) && this.HasAllSelected(this._defaultUserViewModels);
            var allUnchecked = this.HasNoneSelected(this._projectGroupsViewModels) && this.HasNoneSelected(this._projectUsersViewModels) && this.HasNoneSelected(this._defaultUserViewModels);
            if (allChecked)
            {
                this._allElementsAreChecked = true;
            }
            else if (allUnchecked)
            {
                this._allElementsAreChecked = false;
            }
            else
            {
                this._allElementsAreChecked = null;
            }
            // Raises all three derived properties, because each one reads the same field.
            this.FirePropertyChanged(nameof(this.AllElementsAreChecked));
            this.FirePropertyChanged(nameof(this.HasSelectedElements));
            this.FirePropertyChanged(nameof(this.IsValid));

        }

        public bool? AllElementsAreChecked
        {
            get => this._allElementsAreChecked;
            // Only a differing value has any effect. Requesting null while the state is true turns
            // the request into false, so a checked three-state box clears everything on its next
            // click. A non-null value is then pushed to every entry.
            set
            {
                if (value != this._allElementsAreChecked)
                {
                    if (value == null && this._allElementsAreChecked == true)
                    {
                        value = false;
                    }
                    else if (value == null && this._allElementsAreChecked == true)
                    {
                        value = true;
                    }

                    this._allElementsAreChecked = value;
                    // Each entry's IsSelected change re-enters ProjectUserOnPropertyChanged, which
                    // rewrites the field. For example, with only two unselected users, setting
                    // true makes the state null after the first user and true after the second.
                    this.ToggleAllElements(this._allElementsAreChecked);
                    this.FirePropertyChanged(nameof(this.AllElementsAreChecked));
                    this.FirePropertyChanged(nameof(this.HasSelectedElements));
                    this.FirePropertyChanged(nameof(this.IsValid));
                }
            }
        }


        /// <summary>
        /// A null value leaves every entry unchanged. Otherwise users, then groups, then the fixed
        /// entries all receive the same value.
        /// </summary>
        private void ToggleAllElements(bool? selected)
        {
            if (selected == null)
            {
                return;
            }

            var toggleboolean = selected.Value;

            foreach (var viewModel in this._projectUsersViewModels)
            {
                viewModel.IsSelected = toggleboolean;
            }

            foreach (var viewModel in this._projectGroupsViewModels)
            {
                viewModel.IsSelected = toggleboolean;
            }

            foreach (var viewModel in this._defaultUserViewModels)
            {
                viewModel.IsSelected = toggleboolean;
            }
        }

        /// <summary>
        /// Hooks only the items present now. Each call adds the handler once more to every item in
        /// the list.
        /// </summary>
        private void SetIsSelectedNotification(ViewModelCollection<ViewModel> collection)
        {
            foreach (var viewModel in collection)
            {
                viewModel.PropertyChanged += this.ProjectUserOnPropertyChanged;
            }
        }
        private bool HasAllSelected(ViewModelCollection<ViewModel> collection)
        {
            return collection.All(cur => cur.IsSelected);
        }

        private bool HasNoneSelected(ViewModelCollection<ViewModel> collection)
        {
            return collection.All(cur => !cur.IsSelected);
        }

        /// <summary>
        /// Works like AllUsers: a differing value is stored, made a child of this dialog when it is
        /// not null, and announced.
        /// </summary>
        public LoggedInUserViewModel LoggedInUser
        {
            get => this._loggedInUser;
            set
            {
                if (this._loggedInUser != value)
                {
                    this._loggedInUser = value;
                    if (this._loggedInUser != null)
                    {
                        this._loggedInUser.SetParentViewModel(this);
                    }

                    this.FirePropertyChanged(nameof(this.LoggedInUser));
                }
            }
        }
    }
}
