/*
 * Backs a dialog in which several elements are picked from a tree whose top level lists root
 * activities first and packages after them. Filters are kept in three lists. Valid types and valid
 * stereotypes decide whether a selected element is acceptable. Visible types, together with the
 * valid ones, decide which tree items SubElementsFilterPredicate lets through. Accepted stereotype
 * hierarchies are kept for the IBrowserWithStereoTypeValidation extension methods, which
 * SelectionIsValid also consults. CopyFromViewData reloads the children and then resets every
 * filter and the selection, so filters have to be registered after the view data has been applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
    {
    [ViewModel(typeof(SelectElementsAndActivitiesDialogData))]
    public class SelectElementsAndActivitiesDialogModel : ViewModel, IBrowserWithStereoTypeValidation
        {
        private readonly ViewModelCollection<CoreActivityViewModel> _rootActivities = new ViewModelCollection<CoreActivityViewModel>();
        private string _dialogCaption;
        private string _invalidSelectionErrorMessage;

        private ObservableCompositeList _subElements;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        /// <summary>
        /// Exact runtime types treated as valid. Duplicates may be added, which does no harm
        /// because only Contains is used.
        /// </summary>
        private readonly List<Type> _validViewModelTypes = new List<Type>();
        /// <summary>
        /// Stereotype names, each matched against any single segment of an element's '|'-separated
        /// hierarchy.
        /// </summary>
        private readonly List<string> _validStereotypes = new List<string>();
        /// <summary>
        /// Extra types shown in the tree when the visibility filter is on, in addition to the valid
        /// types.
        /// </summary>
        private readonly List<Type> _visibleViewModelTypes = new List<Type>();
        private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();

        private EntityId _preloadedEntityId;
        /// <summary>
        /// Exposed as a live list through GetAcceptedStereoTypeHierarchies.
        /// </summary>
        private List<string> _acceptedStereoTypeHierarchies = new List<string>();

        /// <summary>
        /// Public, so callers can also switch the type check on or off directly, without going
        /// through the Add methods.
        /// </summary>
        public bool CheckForValidViewModelType { get; set; }

        public void ForceValidityCheck()
            {
            FirePropertyChanged("SelectionIsValid");
            }

        public bool SelectionIsValid
            {
            get
                {
                // An empty selection is never valid.
                if (SelectedElements == null || !SelectedElements.Any())
                    {
                    return false;
                    }

                foreach (ViewModel viewModel in SelectedElements)
                    {
                    // Every selected element must pass both the type check, when it is on, and the
                    // stereotype-hierarchy check of the extension method.
                    if (CheckForValidViewModelType && !IsValidViewModel(viewModel))
                        {
                        return false;
                        }

                    if (!this.HasViewModelValidStereoTypeHierarchy(viewModel))
                        {
                        return false;
                        }
                    }
                return true;
                }
            }

        public string InvalidSelectionErrorMessage
            {
            get
                {
                // A message set by the caller takes precedence. A null or empty one falls back to
                // the localized text.
                if(!String.IsNullOrEmpty(_invalidSelectionErrorMessage))
                    {
                    return _invalidSelectionErrorMessage;
                    }
                string errorMessage = LocalizationService.Localize("SelectElementsDialogModel_InvalidSelection");
                // A localized result beginning with "@" is replaced by fixed English text.
                if (errorMessage.StartsWith("@"))
                    {
                    errorMessage = "Please select valid elements";
                    }

                return errorMessage;
                }

            set { _invalidSelectionErrorMessage = value; }
            }

        public bool IsVisibleViewModelFilterEnabled { get; set; }

        public ReadOnlyObservableCollection<CoreActivityViewModel> RootActivities { get; private set; }

        public IEnumerable<ViewModel> SelectedElements
            {
            // Returns whatever GetSelectedChildren(true) yields, so the result reflects the flags
            // at the time of the call.
            get { return GetSelectedChildren(true); }
            set
                {
                // Clears all existing selection flags before marking the new elements. The value
                // must not be null, because it is enumerated.
                foreach (ViewModel viewModel in GetSelectedChildren(true))
                    {
                    viewModel.IsSelected = false;
                    }

                foreach (ViewModel viewModel in value)
                    {
                    viewModel.IsSelected = true;
                    }


                FirePropertyChanged("SelectedElements");
                FirePropertyChanged("SelectionIsValid");
                }
            }

        public ObservableCompositeList SubElements { get { return _subElements; } }
        public Predicate<object> SubElementsFilterPredicate
            {
            // Returns a new delegate on each read, bound to IsSubElementVisible.
            get { return IsSubElementVisible; }
            }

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

        public SelectElementsAndActivitiesDialogModel()
            {
            RootActivities = new ReadOnlyObservableCollection<CoreActivityViewModel>(_rootActivities);
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
            // The read-only wrappers are assigned above because InitSubElements adds them to the
            // composite list.
            InitSubElements();
            }

        /// <summary>
        /// Routes children by property name. A RootActivities child that is not a
        /// CoreActivityViewModel fails the cast, and every child ends with this model as its
        /// parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
            {
            if (propertyName == nameof(RootActivities))
                {
                _rootActivities.Add((CoreActivityViewModel)childViewModel);
                }
            else if (propertyName == nameof(Packages))
                {
                _packages.Add(childViewModel);
                }
            else
                {
                base.AddChild(childViewModel, propertyName);
                }

            childViewModel.SetParentViewModel(this);
            }

        public void AddValidViewModelType(Type viewModelType)
            {
            if (viewModelType == null)
                {
                // Null is ignored and leaves the type check off.
                return;
                }

            CheckForValidViewModelType = true;
            _validViewModelTypes.Add(viewModelType);
            }

        public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
            {
            if (viewModelTypeFullName == null)
                {
                return;
                }

            // Searches the factory's known types for the full name. An unknown name is ignored and
            // does not enable the check.
            var viewModelType =
                ViewModelFactory.GetKnownViewModelTypes()
                    .FirstOrDefault(
                        t => t.FullName == viewModelTypeFullName);

            if (viewModelType != null)
                {
                CheckForValidViewModelType = true;
                _validViewModelTypes.Add(viewModelType);
                }
            }

        public void AddValidStereotype(string stereotype)
            {
            // Null or empty names are ignored, and a repeated name is stored only once.
            if (string.IsNullOrEmpty(stereotype))
            {
                return;
            }

            // A stereotype only matters in IsValidViewModel, so registering one switches the type
            // check on.
            CheckForValidViewModelType = true;
            if (!_validStereotypes.Contains(stereotype))
                {
                _validStereotypes.Add(stereotype);
                }
            }

        public void AddVisibleViewModelType(Type viewModelType)
            {
            if (viewModelType == null)
                {
                return;
                }

            // Turning the filter on means only registered visible or valid types show up from then
            // on.
            IsVisibleViewModelFilterEnabled = true;
            _visibleViewModelTypes.Add(viewModelType);
            }

        public void AddVisibleViewModelTypeFullName(string viewModelTypeFullName)
            {
            if (viewModelTypeFullName == null)
                {
                return;
                }

            Type viewModelType;
            // Names the factory cannot resolve are ignored and leave the visibility filter
            // unchanged.
            if (!ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out viewModelType))
                {
                return;
                }

            IsVisibleViewModelFilterEnabled = true;
            _visibleViewModelTypes.Add(viewModelType);
            }

        protected override void CopyFromViewData(ViewData viewData)
            {
            SelectElementsAndActivitiesDialogData data = (SelectElementsAndActivitiesDialogData)viewData;

            PreloadedEntityId = data.PreloadedEntityId;

            _rootActivities.CopyFromViewDataCollection<CoreActivityViewData>(this, data.RootActivities);
            _packages.CopyFromViewDataCollection(this, data.Packages);

            // All filters are reset after each load. A caller has to register types, stereotypes
            // and hierarchies again afterwards.
            IsVisibleViewModelFilterEnabled = false;

            CheckForValidViewModelType = false;
            _validViewModelTypes.Clear();
            _validStereotypes.Clear();
            _visibleViewModelTypes.Clear();

            ClearAcceptedStereoTypeHierarchies();
            // An empty list clears the selection and raises SelectionIsValid, which is now false.
            SelectedElements = new List<ViewModel>();
            }

        public CoreActivityViewModel CreateItemInRootActivities(bool localInitialization)
            {
            CoreActivityViewModel intitializedModel;

            // Local initialization builds the activity under this model's EntityId. Otherwise
            // ViewModelService creates it with this model as context.
            if (localInitialization)
                {
                intitializedModel = new CoreActivityViewModel();
                intitializedModel.InitNew(EntityId, this);
                }
            else
                {
                intitializedModel = ViewModelService.InitViewModel<CoreActivityViewModel>(this);
                }

            _rootActivities.Add(this, intitializedModel);
            return intitializedModel;
            }

        protected override List<ViewModel> GetChildren()
            {
            // Base children come first, followed by root activities and then packages.
            List<ViewModel> list = base.GetChildren();
            list.AddRange(_rootActivities.Cast<ViewModel>());
            list.AddRange(_packages.Cast<ViewModel>());
            return list;
            }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
            {
            // Yields this model's own id and the preloaded id, skipping whichever is null.
            if (EntityId != null)
                {
                yield return EntityId;
                }
            if (PreloadedEntityId != null)
                {
                yield return PreloadedEntityId;
                }
            }

        private void InitSubElements()
            {
            var subElements = new ObservableCompositeList();
            subElements.AddList(RootActivities);
            _subElements = subElements;
            // Activities are added before packages, so they come first in the combined list.
            _subElements.AddList(Packages);
            }

        private bool IsSubElementVisible(object obj)
            {
            // With the filter off, every item is shown, including null.
            if (!IsVisibleViewModelFilterEnabled)
                {
                return true;
                }

            if (obj == null)
                {
                return false;
                }

            // Only exact runtime types match. A valid type is also always visible, so selectable
            // items are never hidden by the filter.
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

        public bool IsValidViewModel(ViewModel viewModel)
            {
            // With the check off, every element, even null, counts as valid.
            if (!CheckForValidViewModelType)
                {
                return true;
                }

            if (viewModel == null)
                {
                return false;
                }

            // An exact type match wins before any stereotype is looked at.
            if (_validViewModelTypes.Contains(viewModel.GetType()))
                {
                return true;
                }

            PropertyInfo stereoTypeHierarchyProperty = viewModel.GetType().GetProperty("StereoTypeHierarchy");
            if (stereoTypeHierarchyProperty != null)
                {
                string stereoTypeHierarchy = stereoTypeHierarchyProperty.GetValue(viewModel, null) as string;
                if (!string.IsNullOrEmpty(stereoTypeHierarchy))
                    {
                    // Any single segment may match. With valid stereotype "Base", the hierarchy
                    // "Base|Process" passes, and so does "Other|Base|X".
                    if (stereoTypeHierarchy.Split('|').Any(curSType => _validStereotypes.Contains(curSType)))
                        {
                        return true;
                        }
                    }
                }
                
            return false;
            }

        public void RemoveItemFromRootActivities(CoreActivityViewModel item)
            {
            _rootActivities.Remove(item);
            }

        public bool ValidateSelection()
            {
            // Applies only the type and stereotype check, not the accepted-hierarchy check. An
            // empty selection gives true here, while SelectionIsValid gives false.
            return !CheckForValidViewModelType || SelectedElements.All(IsValidViewModel);
            }

        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

        public EntityId PreloadedEntityId
            {
            get { return _preloadedEntityId; }

            internal set
                {
                EntityId oldEntityId = _preloadedEntityId;
                _preloadedEntityId = value;
                // Notifies when an id first appears or when it differs from the old one ignoring
                // version. Same-entity version changes are stored silently.
                if ((oldEntityId == null && _preloadedEntityId != null)
                    || (oldEntityId != null && !oldEntityId.EqualsIgnoreVersion(_preloadedEntityId)))
                    {
                    FirePropertyChanged("PreloadedEntityId");
                    }
                }
            }

        public ViewModel DisplayedChildViewModel { get; set; }

        public void ClearAcceptedStereoTypeHierarchies()
            {
            _acceptedStereoTypeHierarchies.Clear();
            }

        public void AddAcceptedStereoTypeHierarchy(string stereoTypeHierarchy)
            {
            // Null or empty entries are ignored, and a repeated entry is stored only once.
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
                {
                return;
                }

            if(!_acceptedStereoTypeHierarchies.Contains(stereoTypeHierarchy))
                {
                _acceptedStereoTypeHierarchies.Add(stereoTypeHierarchy);
                }
            }

        public bool IsStereoTypeHierarchyAccepted(string stereoTypeHierarchyToCheck)
            {
            // Delegates to the IsValidStereoTypeHierarchy extension method, which works against
            // this browser's accepted hierarchies.
            return this.IsValidStereoTypeHierarchy(stereoTypeHierarchyToCheck);
            }

        public IList<string> GetAcceptedStereoTypeHierarchies()
            {
            // Returns the backing list itself rather than a copy, so changes made by the caller
            // affect later checks.
            return _acceptedStereoTypeHierarchies;
            }
        }
    }
