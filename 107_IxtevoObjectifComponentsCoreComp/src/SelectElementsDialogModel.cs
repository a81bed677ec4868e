/*
 * Backs a dialog where the user picks several elements from a tree of model packages.
 * CopyFromViewData loads the preloaded entity id and the packages, then clears both type lists,
 * switches both filters off and empties the selection, so types must be registered after each
 * copy. The selection is read from GetSelectedChildren(true). SelectionIsValid needs at least one
 * selected model, and each one must pass IsValidViewModel, which applies an optional list of
 * allowed types and an optional required access kind. A second list of visible types, together
 * with the allowed types, drives SubElementsFilterPredicate while the visibility filter is on.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    [ViewModel(typeof(SelectElementsDialogData))]
    public class SelectElementsDialogModel : ViewModel
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SelectElementsDialogModel()
        {
            // Packages must be assigned before InitSubElements runs, because the composite list is
            // built from it.
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);

            InitSubElements();
        }

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            // The composite list draws on one source, the read-only Packages view, so it follows
            // changes to _packages.
            subElements.AddList(Packages);

            _subElements = subElements;
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Sorting criteria for 
        /// <see cref="SubElements"/>: Elements always at end of list
        /// Possible values <see cref="TreeViewSortCriteria"/>. 
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;

        /// <summary>
        /// Sorting criteria for 
        /// <see cref="SubElements"/>: Elements always at end of list
        /// Possible values <see cref="TreeViewSortCriteria"/>. 
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // A notification is raised only when the criteria actually change.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion Constructors

        #region ViewDataModel overrides

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any view data type other than
            // SelectElementsDialogData.
            var typedViewData = (SelectElementsDialogData)viewData;

            // The setter compares ids while ignoring version, so a newer version of the same
            // entity updates the field without a notification.
            this.PreloadedEntityId = typedViewData.PreloadedEntityId;

            _packages.CopyFromViewDataCollection(this, typedViewData.Packages);

            // Filters and type lists are reset after the packages are copied, so any type
            // registered before a copy is lost. For example, a call to AddValidViewModelType
            // followed by CopyFromViewData leaves CheckForValidViewModelType false and accepts
            // every type.
            this.IsVisibleViewModelFilterEnabled = false;
            this.CheckForValidViewModelType = false;
            _validViewModelTypes.Clear();
            _visibleViewModelTypes.Clear();

            // Here we reset our result list. Otherwise after an unsuccessful selection we
            // would return the previous selection (this case will only be happening when
            // using WPF eclipse with our custom browser); with Sidekick a new browser with 
            // an empty selection list is always opened.
            SelectedElements = new List<ViewModel>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields zero, one or two ids, with the model's own id always first.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }
        }

        #endregion

        #region Selection Validation

        /// <summary>
        /// The result is the same as SelectionIsValid.
        /// </summary>
        public bool ValidateSelection()
        {
            return SelectionIsValid;
        }

        public void ForceValidityCheck()
        {
            // Nothing else in this class raises the SelectionIsValid notification, not even the
            // SelectedElements setter. Bound views learn of a changed validity only through this
            // call.
            FirePropertyChanged("SelectionIsValid");
        }

        public bool SelectionIsValid
        {
            get
            {
                // A null or empty selection is invalid, so SelectionIsValid is true only when
                // something is selected.
                if ((SelectedElements == null) || (!SelectedElements.Any()))
                {
                    return false;
                }

                // All stops at the first invalid model. With two selected models, one of an
                // unregistered type while the type check is on, the result is false.
                return SelectedElements.All(IsValidViewModel);                                    
            }
        }

        public bool IsValidViewModel(ViewModel viewModel)
        {
            // Contains checks exact runtime types, so a subclass of a registered type is rejected
            // unless it is registered itself.
            if (CheckForValidViewModelType && !_validViewModelTypes.Contains(viewModel.GetType()))
            {
                return false;
            }

            // With AccessKind.None access is not checked. Otherwise a model without an EntityId
            // fails, and the checkEqual flag is passed on to HasAccessKind.
            return _requiredAccessKind == AccessKind.None 
                || (viewModel.EntityId != null && viewModel.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual));
        }

        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }

            // The type check turns on as soon as one type is added. The list does not skip
            // duplicates, but Contains gives the same answer either way.
            this.CheckForValidViewModelType = true;
            _validViewModelTypes.Add(viewModelType);
        }

        private readonly List<Type> _validViewModelTypes = new List<Type>();

        /// <summary>
        /// Adds valid views model type using full namespace type name.
        /// </summary>
        public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            // Does a linear search over the factory's known types and takes the first whose
            // FullName matches. An unknown name changes nothing, so the type check is not turned
            // on.
            Type t = ViewModelFactory.GetKnownViewModelTypes()
                .FirstOrDefault(type => type.FullName == viewModelTypeFullName);
            if (t != null)
            {
                this.CheckForValidViewModelType = true;
                _validViewModelTypes.Add(t);
            }               
        }

        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            Type viewModelTypeFromFactory;
            // Unlike the other add methods, this one skips types already in the list. A name the
            // factory cannot resolve leaves both the list and the flag unchanged.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out viewModelTypeFromFactory))
            {
                if (!_validViewModelTypes.Contains(viewModelTypeFromFactory))
                {
                    _validViewModelTypes.Add(viewModelTypeFromFactory);
                }

                this.CheckForValidViewModelType = true;
            }
        }

        public void AddVisibleViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }

            // Adding any visible type turns the filter on, which hides every type not listed here
            // or among the valid types.
            this.IsVisibleViewModelFilterEnabled = true;
            _visibleViewModelTypes.Add(viewModelType);
        }

        private readonly List<Type> _visibleViewModelTypes = new List<Type>();

        /// <summary>
        /// Adds visible views model type using full namespace type name.
        /// </summary>
        public void AddVisibleViewModelTypeFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            // The lookup is the same as for valid types, and an unknown name leaves the filter
            // off.
            Type t = ViewModelFactory.GetKnownViewModelTypes()
                .FirstOrDefault(type => type.FullName == viewModelTypeFullName);
            if (t != null)
            {
                this.IsVisibleViewModelFilterEnabled = true;
                _visibleViewModelTypes.Add(t);

            }
        }

        /// <summary>
        /// Gets a predicate function for filtering sub elements of selected <see cref="SubElements"/>
        /// filtering sub elements is invoked only when <see cref="IsVisibleViewModelFilterEnabled"/> is true.
        /// Only the <see cref="_visibleViewModelTypes"/> and types in the 
        /// <see cref="_validViewModelTypes"/> are shown.
        /// </summary>
        public Predicate<object> SubElementsFilterPredicate
        {
            get { return IsSubElementVisible; }
        }

        public bool IsVisibleViewModelFilterEnabled { get; set; }

        public bool CheckForValidViewModelType { get; set; }

        private bool IsSubElementVisible(object obj)
        {
            // With the filter off the predicate accepts every object, whatever the lists hold.
            if (!this.IsVisibleViewModelFilterEnabled)
            {
                return true;
            }

            // A model passes if its exact type is either visible or valid, so valid types never
            // need to be registered a second time as visible.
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

        public string InvalidSelectionErrorMessage
        {
            get
            {
                // A non-empty custom message always wins. Otherwise the localized text is used,
                // and a result starting with "@" is replaced by the English fallback.
                if (!string.IsNullOrEmpty(_invalidSelectionErrorMessage))
                {
                    return _invalidSelectionErrorMessage;
                }
                else
                {
                    var localizedString = LocalizationService.Localize("SelectElementsDialogModel_InvalidSelection");
                    if (localizedString.StartsWith("@"))
                    {
                        localizedString = "Please select valid elements";
                    }

                    return localizedString;
                }
            }

            set
            {
                // Assigning null or an empty string brings back the localized default.
                _invalidSelectionErrorMessage = value;
            }
        }

        private string _invalidSelectionErrorMessage = null;
        #endregion

        #region Methods

        /// <summary>
        /// Gets or sets the ViewModel currently selected in the custom browsers selection
        /// </summary>
        public IEnumerable<ViewModel> SelectedElements
        {
            get
            {
                // The selection is computed from the tree on every read, so callers always see the
                // current IsSelected state.
                return GetSelectedChildren(true);
            }
            // The current selection is cleared first so that afterwards exactly the given models
            // are selected. A null value throws NullReferenceException in the loop below, after
            // the old selection has already been cleared.
            set
            {
                // Reset selection state of our tree
                foreach (var vm in GetSelectedChildren(true))
                {
                    vm.IsSelected = false;
                }

                // Set selection state on given view model
                foreach (var vm in value)
                {
                    vm.IsSelected = true;
                }

                // Only SelectedElements is announced here. Callers that need an updated validity
                // must call ForceValidityCheck.
                FirePropertyChanged("SelectedElements");
            }
        }

        /// <summary>
        /// Gets all child viewmodels of this viewmodel
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Cast is only a type-level conversion here, since the collection already holds
            // ViewModel items.
            children.AddRange(_packages.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Adds a child viewmodel to this viewmodel
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the key "Packages" is handled here, and every other name goes to the base
            // class. In both cases the child gets this model as its parent afterwards.
            switch (propertyName)
            {
                case "Packages":
                    _packages.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Property Packages: Model Package

        private ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();
        
        /// <summary>
        /// Gets a collection of model packages.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }
        #endregion
        #region Property PreloadedEntityId

        private EntityId _preloadedEntityId;
        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            internal set
            {
                var entityId = _preloadedEntityId;
                _preloadedEntityId = value;

                // The field is always updated, but a notification is raised only when a value
                // replaces null or when the old id differs from the new one, ignoring version.
                // Assigning null over null raises nothing.
                if ((entityId == null && _preloadedEntityId != null) || (entityId != null && !entityId.EqualsIgnoreVersion(_preloadedEntityId)))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }
        #endregion
        #region Property DisplayedChildViewModel
        public ViewModel DisplayedChildViewModel { get; set; }
        #endregion
        #region RequiredAccessKind

        private AccessKind _requiredAccessKind = AccessKind.None;

        public AccessKind RequiredAccessKind
        {
            get { return _requiredAccessKind; }
            set
            {
                // Assigning the current value returns early without notifying.
                if (_requiredAccessKind == value)
                {
                    return;
                }

                _requiredAccessKind = value;

                FirePropertyChanged("RequiredAccessKind");
            }
        }

        private bool _requiredAccessKindCheckEqual;

        public bool RequiredAccessKindCheckEqual
        {
            get { return _requiredAccessKindCheckEqual; }
            set
            {
                if (_requiredAccessKindCheckEqual == value)
                {
                    return;
                }

                _requiredAccessKindCheckEqual = value;

                FirePropertyChanged("RequiredAccessKindCheckEqual");
            }
        }

        /// <summary>
        /// Both properties are set in turn, and each one raises its own notification only if it
        /// changed. When checkEqual is omitted it resets to false.
        /// </summary>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

        #endregion
    }
}
