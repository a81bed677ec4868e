/*
 * Backs a selection dialog over a list of SelectProjectUserViewModel children. CopyFromViewData
 * loads the children from the view data, resets all filters and the selection, and subscribes to
 * each child's PropertyChanged. A handler keeps the tri-state AllElementsAreChecked in line with
 * the children's IsSelected values, and setting AllElementsAreChecked pushes a selection back to
 * every child. The AddValid methods switch on the type and stereotype rules that IsValidViewModel,
 * ValidateSelection and SelectionIsValid apply to SelectedElements, while the AddVisible methods
 * switch on the type filter behind SubElementsFilterPredicate. CopyFromViewData clears those lists
 * and flags, so they have to be added after the data is loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectProjectUsersDialogData))]
    public class SelectProjectUsersDialogModel : ViewModel
    {
        /// <summary>
        /// Mutable store for the children; outside code sees it only through the read-only
        /// ProjectUsers wrapper, and entries arrive through AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SelectProjectUserViewModel> _projectUsers = new ViewModelCollection<SelectProjectUserViewModel>();

        /// <summary>
        /// Exact runtime types whose instances count as valid; duplicates can be added and do not
        /// affect the Contains checks.
        /// </summary>
        private readonly List<Type> _validViewModelTypes = new List<Type>();

        /// <summary>
        /// Stereotype names matched against single segments of a model's pipe-separated
        /// StereoTypeHierarchy; AddValidStereotype keeps this list free of duplicates.
        /// </summary>
        private readonly List<String> _validStereotypes = new List<string>();

        /// <summary>
        /// Extra types the visibility filter shows in addition to the valid types.
        /// </summary>
        private readonly List<Type> _visibleViewModelTypes = new List<Type>();

        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        private ObservableCompositeList _subElements;

        /// <summary>
        /// Only stored and announced here; no sorting happens in this class.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria == value)
                {
                    return;
                }

                _subElementsSortCriteria = value;
                FirePropertyChanged();
            }
        }

        public ObservableCompositeList SubElements => _subElements;

        void InitSubElements()
        {
            var list = new ObservableCompositeList();
            list.AddList(this.ProjectUsers);
            _subElements = list;
        }

        /// <summary>
        /// True when every child is selected, false when none is, null for a mix; starts false and
        /// is recomputed on the first IsSelected change of a subscribed child.
        /// </summary>
        private Boolean? _allElementsAreChecked = false;

        public SelectProjectUsersDialogModel()
        {
            // The wrapper must exist before InitSubElements runs, because that method adds
            // ProjectUsers to the composite list; the other order would add a null list.
            this.ProjectUsers = new ReadOnlyObservableCollection<SelectProjectUserViewModel>(this._projectUsers);
            InitSubElements();
        }

        /// <summary>
        /// Appends the project users to the base class's children so callers of GetChildren see
        /// them too.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> list = base.GetChildren();
            list.AddRange(_projectUsers.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// Children under the name ProjectUsers go into _projectUsers and must be
        /// SelectProjectUserViewModel or the cast throws; other names go to the base class.
        /// SetParentViewModel runs after either branch, so every child added here gets this model
        /// as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                case "ProjectUsers":
                    this._projectUsers.Add((SelectProjectUserViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectProjectUsersDialogData)viewData;

            // Children are loaded first so that the selection reset and the event subscriptions
            // below act on the new list.
            this._projectUsers.CopyFromViewDataCollection(this, data.ProjectUsers);

            // Switches off both filters and empties the type and stereotype lists, so anything
            // added before this call is lost.
            IsVisibleViewModelFilterEnabled = false;
            this.CheckForValidViewModelType = false;
            this._validViewModelTypes.Clear();
            this._validStereotypes.Clear();
            this._visibleViewModelTypes.Clear();
            // Assigning an empty list deselects every currently selected child and selects
            // nothing, which also raises SelectedElements and SelectionIsValid.
            this.SelectedElements = new List<ViewModel>();
            foreach (SelectProjectUserViewModel projectUserViewModel in ProjectUsers)
            {
                // Subscribes each loaded child so that its IsSelected changes recompute
                // AllElementsAreChecked.
                projectUserViewModel.PropertyChanged += ProjectUserOnPropertyChanged;
            }
        }

        private void ProjectUserOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName != "IsSelected")
            {
                return;
            }

            // For an empty list both checks are true and the first branch wins, giving true.
            // Example: three users with two selected makes both checks false, so the value becomes
            // null.
            var allSelected = ProjectUsers.All(cur => cur.IsSelected);
            var noneSelected = ProjectUsers.All(cur => !cur.IsSelected);

            if (allSelected)
            {
                _allElementsAreChecked = true;
            }
            else if (noneSelected)
            {
                _allElementsAreChecked = false;
            }
            else
            {
                _allElementsAreChecked = null;
            }

            // The field is written directly rather than through the AllElementsAreChecked setter,
            // so no ToggleAllElements call starts from here; listeners learn of the change from
            // these two notifications.
            FirePropertyChanged("AllElementsAreChecked");
            FirePropertyChanged("SelectionIsValid");
        }

        /// <summary>
        /// Only the dialog's own id, when set; the children's ids are not included.
        /// </summary>
        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// Unlike SelectionIsValid, this ignores AcceptedStereotypeHierarchy and returns true for
        /// an empty selection, since All over no elements is true.
        /// </summary>
        public Boolean ValidateSelection()
        {
            return !CheckForValidViewModelType || SelectedElements.All(IsValidViewModel);
        }

        /// <summary>
        /// A null type is ignored and leaves the check switched off; any non-null type turns
        /// CheckForValidViewModelType on.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                return;
            }

            CheckForValidViewModelType = true;
            _validViewModelTypes.Add(viewModelType);
        }

        public void AddValidViewModelTypeFullName(String viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                return;
            }

            // Looks the type up by full name among the factory's known view model types; a name
            // with no match changes nothing, not even the check flag.
            var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
            if (type != null)
            {
                CheckForValidViewModelType = true;
                _validViewModelTypes.Add(type);
            }
        }

        public void AddValidStereotype(String stereotype)
        {
            if (string.IsNullOrEmpty(stereotype))
            {
                return;
            }

            // The flag is set before the duplicate test, so re-adding a known stereotype still
            // switches the check on while the list stays unique.
            CheckForValidViewModelType = true;
            if (_validStereotypes.Contains(stereotype))
            {
                return;
            }

            _validStereotypes.Add(stereotype);
        }

        public void AddVisibleViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                return;
            }

            // Same pattern as AddValidViewModelType, but for the visibility filter.
            IsVisibleViewModelFilterEnabled = true;
            _visibleViewModelTypes.Add(viewModelType);
        }

        public void AddVisibleViewModelTypeFullName(String viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                return;
            }

            // A name with no known type leaves the filter state as it was.
            var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
            if (type != null)
            {
                IsVisibleViewModelFilterEnabled = true;
                _visibleViewModelTypes.Add(type);
            }
        }

        /// <summary>
        /// With the filter off everything is shown. With it on, a node is shown only when its exact
        /// runtime type is in the visible or the valid list; subclasses do not match, and
        /// stereotypes are not considered here.
        /// </summary>
        private Boolean IsSubElementVisible(Object obj)
        {
            if (!IsVisibleViewModelFilterEnabled)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            if (_visibleViewModelTypes.Contains(obj.GetType()))
            {
                return true;
            }
            if (_validViewModelTypes.Contains(obj.GetType()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each read creates a new delegate over IsSubElementVisible.
        /// </summary>
        public Predicate<Object> SubElementsFilterPredicate => IsSubElementVisible;

        /// <summary>
        /// Switched on by the AddValid methods and off by CopyFromViewData; while false, every
        /// model counts as valid.
        /// </summary>
        public Boolean CheckForValidViewModelType { get; set; }

        /// <summary>
        /// Call when changing the valid view model types to ensure that the tree can update the valid
        /// status of the nodes.
        /// </summary>
        public void ForceValidityCheck()
        {
            // SelectionIsValid is computed on each read, so a notification is all a refresh needs.
            FirePropertyChanged("SelectionIsValid");
        }

        public IEnumerable<ViewModel> SelectedElements
        {
            get
            {
                // Computed on each access from the children, so it reflects their current
                // IsSelected values rather than a stored list.
                return GetSelectedChildren(true);
            }
            set
            {
                // Clears the current selection before applying the new one, so the result is
                // exactly the given models; a null value throws when the second loop enumerates
                // it.
                foreach (ViewModel child in GetSelectedChildren(true))
                {
                    child.IsSelected = false;
                }
                foreach (ViewModel viewModel in value)
                {
                    viewModel.IsSelected = true;
                }
                FirePropertyChanged();
                FirePropertyChanged("SelectionIsValid");
            }
        }

        public Boolean SelectionIsValid
        {
            get
            {
                // Every selected element is checked, and the first invalid one makes the whole
                // selection invalid.
                foreach (ViewModel viewModel in this.SelectedElements)
                {
                    // The type and stereotype rule is checked first, then the optional hierarchy
                    // rule, for each selected element.
                    if (CheckForValidViewModelType && !IsValidViewModel(viewModel))
                    {
                        return false;
                    }
                    // With AcceptedStereotypeHierarchy set, the model's StereoTypeHierarchy, read
                    // by reflection, must equal it or end with a pipe followed by it. Example:
                    // accepted B passes B and A|B but fails A|B|C and AB; a model without the
                    // property, or whose value is null or not a string, fails.
                    if (!String.IsNullOrWhiteSpace(this.AcceptedStereotypeHierarchy))
                    {
                        PropertyInfo stereotypeHierarchy = viewModel.GetType().GetProperty("StereoTypeHierarchy");
                        if (stereotypeHierarchy == null)
                        {
                            return false;
                        }
                        String hierarchyList = stereotypeHierarchy.GetValue(viewModel, null) as String;
                        if (hierarchyList == null)
                        {
                            return false;
                        }

                        if (hierarchyList == this.AcceptedStereotypeHierarchy)
                        {
                            continue;
                        }

                        if (!hierarchyList.EndsWith("|" + this.AcceptedStereotypeHierarchy))
                        {
                            return false;
                        }
                    }
                }

                // Reached only when no element failed; an empty selection still returns false
                // here.
                return this.SelectedElements.Any();
            }
        }

        /// <summary>
        /// Checks in order: with the flag off everything passes, null fails, an exact type match
        /// passes, and otherwise some pipe-separated segment of StereoTypeHierarchy must be a valid
        /// stereotype. Example: hierarchy A|B with valid stereotype B passes; a model without the
        /// property simply fails.
        /// </summary>
        public Boolean IsValidViewModel(ViewModel viewModel)
        {
            if (!CheckForValidViewModelType)
            {
                return true;
            }
            if (viewModel == null)
            {
                return false;
            }
            if (_validViewModelTypes.Contains(viewModel.GetType()))
            {
                return true;
            }
            PropertyInfo stereotypeHierarchy = viewModel.GetType().GetProperty("StereoTypeHierarchy");
            if (stereotypeHierarchy != null)
            {
                var hierarchyList = stereotypeHierarchy.GetValue(viewModel, null) as String;
                if (!string.IsNullOrEmpty(hierarchyList)
                    && hierarchyList.Split('|').Any(curSType => _validStereotypes.Contains(curSType)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Switched on by the AddVisible methods and off by CopyFromViewData.
        /// </summary>
        public Boolean IsVisibleViewModelFilterEnabled { get; set; }

        /// <summary>
        /// Pipe-separated stereotype path that SelectionIsValid requires as a suffix; null or
        /// whitespace disables that rule.
        /// </summary>
        public String AcceptedStereotypeHierarchy
        {
            get => _acceptedStereoTypeHierarchy;
            set
            {
                if (_acceptedStereoTypeHierarchy == value)
                {
                    return;
                }

                _acceptedStereoTypeHierarchy = value;
                FirePropertyChanged();
            }
        }

        public String InvalidSelectionErrorMessage
        {
            get
            {
                // A non-empty custom message wins; otherwise the localized text is used, and a
                // localized result starting with @ is replaced by a fixed English message.
                if (!String.IsNullOrEmpty(_invalidSelectionErrorMessage))
                {
                    return _invalidSelectionErrorMessage;
                }
                // Fallback:
                String localizedInvalidSelectionMessage = LocalizationService.Localize("SelectElementsDialogModel_InvalidSelection");
                if (localizedInvalidSelectionMessage.StartsWith("@"))
                {
                    return "Please select valid elements";
                }
                return localizedInvalidSelectionMessage;
            }
            // Setting null or empty brings back the localized fallback.
            set => _invalidSelectionErrorMessage = value;
        }


        private String _invalidSelectionErrorMessage;
        private String _acceptedStereoTypeHierarchy;

        public ViewModel DisplayedChildViewModel { get; set; }

        public ReadOnlyObservableCollection<SelectProjectUserViewModel> ProjectUsers { get; private set; }

        public Boolean? AllElementsAreChecked
        {

            get => _allElementsAreChecked;
            set
            {
                // An unchanged value returns at once, so no children are touched.
                if (value == _allElementsAreChecked)
                {
                    return;
                }

                // A null request is turned into a concrete value: from true it becomes false.
                // After the guard, any other null request comes from false and becomes true, so a
                // three-state checkbox moves to select all or none instead of staying mixed.
                if (!value.HasValue && _allElementsAreChecked == true)
                {
                    // All elements selected, user unchecks selection -> select nothing
                    value = false;
                }
                else if (!value.HasValue)
                {
                    value = _allElementsAreChecked == null ? null : _allElementsAreChecked == false ? true : null;
                }

                _allElementsAreChecked = value;
                // Any PropertyChanged for IsSelected raised by a child subscribed in
                // CopyFromViewData runs ProjectUserOnPropertyChanged, which recomputes the field
                // from the children.
                ToggleAllElements(_allElementsAreChecked);
                this.FirePropertyChanged();
            }
        }

        private void ToggleAllElements(Boolean? selected)
        {
            // A null (mixed) state leaves every child as it is; true or false is applied to every
            // project user.
            if (selected == null)
            {
                return;
            }
            var selectedOrDeselected = selected.Value;

            foreach (var projectUser in this.ProjectUsers)
            {
                projectUser.IsSelected = selectedOrDeselected;
            }
        }
    }
}
