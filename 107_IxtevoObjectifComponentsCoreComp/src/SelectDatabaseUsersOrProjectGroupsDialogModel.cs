/*
 * Backs a dialog listing project groups and database users, each with a selection flag, and keeps
 * a tri-state AllElementsAreChecked in step with those flags. CopyFromViewData fills both child
 * collections from SelectDatabaseUsersOrProjectGroupsDialogData and then subscribes to each item's
 * PropertyChanged. An IsSelected change on an item recomputes the tri-state value, and setting the
 * tri-state value pushes a selection onto every item. Both collections are exposed read-only and
 * merged into SubElements. Only the database users are written back in CopyToViewData, and
 * RemoveAlreadySelectedEntries drops entries whose ids appear in the given lists.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    // Generated view model class for SelectDatabaseUsersOrProjectGroupsDialogData.
    [ViewModel(typeof(SelectDatabaseUsersOrProjectGroupsDialogData))]
    public class SelectDatabaseUsersOrProjectGroupsDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Read-only wrapper over _projectGroups, created in the constructor; it reflects later
        /// changes to the backing collection but cannot be modified through it.
        /// </summary>
        public ReadOnlyObservableCollection<SelectProjectGroupViewModel> ProjectGroups { get; private set; }

        public ReadOnlyObservableCollection<SelectDatabaseUserViewModel> DatabaseUsers { get; private set; }

        /// <summary>
        /// Backing collections held by this view model; adds and removes go through these, not
        /// through the read-only wrappers.
        /// </summary>
        readonly ViewModelCollection<SelectProjectGroupViewModel> _projectGroups = new ViewModelCollection<SelectProjectGroupViewModel>();
        readonly ViewModelCollection<SelectDatabaseUserViewModel> _databaseUsers = new ViewModelCollection<SelectDatabaseUserViewModel>();

        #region CreateItem methods
        public SelectDatabaseUserViewModel CreateItemInDatabaseUsers(bool localInitialization)
        {
            SelectDatabaseUserViewModel viewModel;
            // With local initialization the item is created directly and given this dialog's
            // EntityId and this as parent; otherwise ViewModelService builds it.
            if (localInitialization)
            {
                viewModel = new SelectDatabaseUserViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<SelectDatabaseUserViewModel>(this);
            }

            // Either way the item is added with this dialog as owner. The handler that keeps
            // AllElementsAreChecked in step is attached only in CopyFromViewData, so this method
            // does not subscribe the new item.
            _databaseUsers.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromDatabaseUsers(SelectDatabaseUserViewModel item)
        {
            _databaseUsers.Remove(item);
        }
        #endregion

        public SelectDatabaseUsersOrProjectGroupsDialogModel()
        {
            ProjectGroups = new ReadOnlyObservableCollection<SelectProjectGroupViewModel>(_projectGroups);
            DatabaseUsers = new ReadOnlyObservableCollection<SelectDatabaseUserViewModel>(_databaseUsers);
            // SubElements combines the same backing collections the wrappers expose, project
            // groups first; ObserveChildren receives only the project groups collection.
            InitSubElements();
            ObserveChildren(_projectGroups);
        }

        protected override void Validate()
        {
            ValidateProjectGroups();
            ValidateDatabaseUsers();
            ValidateAllElementsAreChecked();
            ValidateSubElementsSortCriteria();
        }

        private void ValidateProjectGroups()
        {
            string result = null;
            SetValidationError(nameof(ProjectGroups), result);
        }

        private void ValidateDatabaseUsers()
        {
            string result = null;
            SetValidationError(nameof(DatabaseUsers), result);
        }

        /// <summary>
        /// Project groups follow whatever the base class supplies, and database users come last.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_projectGroups.Cast<ViewModel>());
            result.AddRange(_databaseUsers.Cast<ViewModel>());
            return result;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routing is by the exact property name string, and any other name falls to the base
            // class. In every branch the child then gets this dialog as its parent.
            if (propertyName == "ProjectGroups")
            {
                _projectGroups.Add((SelectProjectGroupViewModel)childViewModel);
            }
            else if (propertyName == "DatabaseUsers")
            {
                _databaseUsers.Add((SelectDatabaseUserViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            var specifiedViewData = (SelectDatabaseUsersOrProjectGroupsDialogData)viewData;
            _projectGroups.CopyFromViewDataCollection(this, specifiedViewData.ProjectGroups);
            _databaseUsers.CopyFromViewDataCollection(this, specifiedViewData.DatabaseUsers);
            // Subscribes after both collections are refilled, so the handler covers the items just
            // loaded.
            AttachViewModelPropertyChanged();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var specifiedViewData = (SelectDatabaseUsersOrProjectGroupsDialogData)viewData;
            // This method assigns only DatabaseUsers on the view data, not ProjectGroups.
            specifiedViewData.DatabaseUsers = _databaseUsers.GetViewDataCollection<SelectDatabaseUserViewData>();
        }


        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        #region Custom Logic

        #region Properties

        #region AllElementsAreChecked
        /// <summary>
        /// Tri-state selection: true when every item is selected, false when none is, and null for
        /// a mix. It starts as false.
        /// </summary>
        bool? _allElementsAreChecked = false;
        public bool? AllElementsAreChecked
        {
            get
            {
                return _allElementsAreChecked;
            }
            set
            {
                if (value != _allElementsAreChecked)
                {
                    // A null request flips the current state, so true becomes false and false
                    // becomes true. A null request while already null never reaches this line, so
                    // the value passed to ToggleAllElements is never null. Example: current false,
                    // binding sends null, the stored value becomes true and every item is
                    // selected.
                    if (value == null && _allElementsAreChecked == true) value = false;
                    else if (value == null) { if (_allElementsAreChecked == false) value = true; }

                    _allElementsAreChecked = value;
                    ToggleAllElements(_allElementsAreChecked);

                    FirePropertyChanged("AllElementsAreChecked");
                }
            }
        }

        private void ToggleAllElements(bool? selected)
        {
            if (selected == null)
            {
                return;
            }

            var isSelected = selected.Value;

            foreach (var item in _projectGroups)
            {
                item.IsSelected = isSelected;
            }

            foreach (var item in _databaseUsers)
            {
                item.IsSelected = isSelected;
            }
        }


        #endregion

        #region SubElements
        private ObservableCompositeList _subElements;

        private void AttachViewModelPropertyChanged()
        {
            foreach (var item in _projectGroups)
            {
                item.PropertyChanged += ViewModel_PropertyChanged;
            }
            foreach (var item in _databaseUsers)
            {
                item.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected")
            {
                // All is true on an empty collection, so with no items both flags hold and the
                // state becomes true. Example: two users selected and one group unselected make
                // both flags false, which gives null.
                var allChecked = _databaseUsers.All(dbu => dbu.IsSelected) && _projectGroups.All(pg => pg.IsSelected);
                var allUnchecked = _databaseUsers.All(cur => !cur.IsSelected) && _projectGroups.All(pg => !pg.IsSelected);
                // The field is written directly instead of through the setter, so the recomputed
                // state is not pushed back onto the items. The notification fires even when the
                // value is unchanged.
                if (allChecked)
                    _allElementsAreChecked = true;
                else if (allUnchecked)
                    _allElementsAreChecked = false;
                else
                    _allElementsAreChecked = null;

                FirePropertyChanged("AllElementsAreChecked");
            }
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(_projectGroups);
            _subElements.AddList(_databaseUsers);
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Starts as Unknown. Its setter only notifies and does not run Validate, though Validate
        /// includes it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria == value)
                    return;
                _subElementsSortCriteria = value;

                FirePropertyChanged(nameof(SubElementsSortCriteria));
            }
        }
        #endregion



        #endregion

        private void ValidateAllElementsAreChecked()
        {
            string result = null;
            SetValidationError(nameof(AllElementsAreChecked), result);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string result = null;
            SetValidationError(nameof(SubElementsSortCriteria), result);
        }

        #region Methods

        public void RemoveAlreadySelectedEntries(List<string> dbUserEntityIds, List<string> projectGroupEntityIds)
        {
            // Iterates a snapshot so entries can be removed from the live collection inside the
            // loop. Ids match by exact string comparison, and an entry whose EntityId is null
            // throws on the Id access.
            foreach (var entry in _databaseUsers.ToList())
            {
                if (dbUserEntityIds.Contains(entry.EntityId.Id))
                    _databaseUsers.Remove(entry);
            }
            foreach (var entry in _projectGroups.ToList())
            {
                if (projectGroupEntityIds.Contains(entry.EntityId.Id))
                    _projectGroups.Remove(entry);
            }
        }

        #endregion
        #endregion
    }
}
