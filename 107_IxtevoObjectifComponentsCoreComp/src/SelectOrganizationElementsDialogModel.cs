using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary />
    [ViewModel(typeof(SelectOrganizationElementsDialogData))]
    public class SelectOrganizationElementsDialogModel : ViewModel, IBrowserWithStereoTypeValidation
    {
        /// <summary>
        /// Custom message; when null or empty the getter falls back to the localized default text.
        /// </summary>
        private string _invalidSelectionErrorMessage;
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Starts at StereoTypeHierarchyAndName; the setter raises a change only when the value
        /// actually differs.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Stereotype;

        private readonly List<Type> _validViewModelTypes = new List<Type>();
        private readonly List<Type> _visibleViewModelTypes = new List<Type>();
        private readonly List<string> _acceptedStereoTypeHierarchies = new List<string>();
        private readonly List<string> _validStereotypes = new List<string>();

        /// <summary>
        /// Indirectly checks if elements are valid based on validity of ViewModelTypes. 
        /// Depends on CheckForValidViewModelType to be true and SelectedElements to not be invalid.
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                // An empty selection never counts as valid, while ValidateSelection returns true
                // for an empty list when the type check is on.
                if (SelectedElements == null || !SelectedElements.Any())
                {
                    return false;
                }

                foreach (var item in SelectedElements)
                {
                    // The type check runs only when enabled, but the stereotype hierarchy check
                    // below always runs for every selected item.
                    if (CheckForValidViewModelType && !IsValidViewModel(item))
                        return false;

                    if (!this.HasViewModelValidStereoTypeHierarchy(item))
                        return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Adds a view model type to valid view model types and enables view model type check by its full name.
        /// </summary>
        /// <param name="viewModelTypeFullName">Full name of the type.</param>
        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            // Unknown type names are ignored silently: the list stays unchanged and the type check
            // is not switched on.
            if (!ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out var viewModelType))
            {
                return;
            }

            // Duplicates are skipped here, unlike AddValidViewModelType and
            // AddValidViewModelTypeFullName, which add the same type again.
            if (!_validViewModelTypes.Contains(viewModelType))
            {
                _validViewModelTypes.Add(viewModelType);
            }

            CheckForValidViewModelType = true;
        }

        /// <summary>
        ///     Forces a new validity check for SelectedElements
        /// </summary>
        public void ForceValidityCheck()
        {
            // Only raises the notification; SelectionIsValid is computed fresh on each read, so
            // bindings pick up the current result.
            FirePropertyChanged(nameof(SelectionIsValid));
        }

        /// <summary />
        public ReadOnlyObservableCollection<ViewModel> Packages { get; private set; }

        private readonly ViewModelCollection<ViewModel> _packages = new ViewModelCollection<ViewModel>();

        /// <summary>
        ///     View model of an already loaded organization element.
        ///     If the id of the preloaded organization element is set and an item with the corresponding id exists in the tree
        ///     the item gets selected.
        /// </summary>
        public EntityId PreloadedEntityId
        {
            get => _preloadedEntityId;
            internal set
            {
                var oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                // Compares ignoring version, so a reload of the same entity with a newer version
                // raises no notification. Setting the value back to null from non-null does raise
                // one, because EqualsIgnoreVersion is called with null.
                if ((oldValue == null && _preloadedEntityId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId)))
                {
                    FirePropertyChanged(nameof(PreloadedEntityId));
                }
            }
        }

        private EntityId _preloadedEntityId;

        /// <summary />
        public ObservableCompositeList SubElements => _subElements;

        /// <summary />
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get => _subElementsSortCriteria;
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary />
        public SelectOrganizationElementsDialogModel()
        {
            // Packages must exist before InitSubElements, because the composite list wraps this
            // read-only view of _packages.
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);

            InitSubElements();
        }

        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            // SubElements shows the live contents of Packages, so children added later through
            // AddChild appear in the tree without rebuilding it.
            _subElements.AddList(Packages);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Packages are reported as children so that framework traversal over GetChildren
            // reaches the tree items too.
            children.AddRange(_packages);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Packages))
            {
                _packages.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every child gets this model as its parent, including children routed to the base
            // class.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectOrganizationElementsDialogData)viewData;
            PreloadedEntityId = data.PreloadedEntityId;
            // Packages are copied before the selection is reset below, so the reset applies to the
            // freshly loaded tree.
            _packages.CopyFromViewDataCollection(this, data.Packages);
            // Loading data resets all filters and validity rules, so callers must add valid types,
            // stereotypes and hierarchies again after each copy.
            IsVisibleViewModelFilterEnabled = false;
            CheckForValidViewModelType = false;
            _validViewModelTypes.Clear();
            _validStereotypes.Clear();
            _visibleViewModelTypes.Clear();
            ClearAcceptedStereoTypeHierarchies();
            // Assigning an empty list deselects every currently selected child and raises
            // SelectedElements.
            SelectedElements = new List<ViewModel>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (PreloadedEntityId != null)
                yield return PreloadedEntityId;
        }

        // Description from interface
        /// <summary>
        /// <CheckForValidViewModelType> must be set to true and then validates the SelectedElements list to contain only accepted types that have been set
        /// by <see cref="AddValidViewModelType"/>.
        /// If <see cref="CheckForValidViewModelType"/> is false all types will be accepted,
        /// </summary>
        /// <returns>
        /// Returns true iff <see cref="CheckForValidViewModelType"/> is false ,if the list doesn't have any elements or all elements contained are of one of the accepted types;
        /// <br/>
        /// Returns false iff <see cref="CheckForValidViewModelType"/> is true and there is at least one element that is not of an accepted type.
        /// </returns>
        public bool ValidateSelection()
        {
            if (!CheckForValidViewModelType)
            {
                return true;
            }

            // All returns true for an empty selection. A null SelectedElements would throw here,
            // while SelectionIsValid checks for null first.
            return SelectedElements.All(IsValidViewModel);
        }


        /// <summary>
        /// Validates whether a given ViewModel is a valid ViewModel.
        /// Returns true if CheckForValidViewModelType is false.
        /// Otherwise returns false for null, and true if the view model is of an accepted type
        /// or one of the stereotypes in its StereoTypeHierarchy is a valid stereotype.
        /// </summary>
        public bool IsValidViewModel(ViewModel viewModel)
        {
            if (!CheckForValidViewModelType)
            {
                return true;
            }

            if (viewModel == null)
            {
                return false;
            }

            // Only an exact runtime type match counts; subclasses of a registered type fall
            // through to the stereotype check.
            if (_validViewModelTypes.Contains(viewModel.GetType()))
                return true;

            // The property is looked up by name through reflection, so any view model that exposes
            // a string StereoTypeHierarchy takes part. A property that is missing or not a string
            // gives false.
            var stereoTypeHierarchyInfo = viewModel.GetType().GetProperty("StereoTypeHierarchy");
            if (stereoTypeHierarchyInfo != null)
            {
                var viewModelStereoTypeHierarchy = stereoTypeHierarchyInfo.GetValue(viewModel, null) as string;
                // The hierarchy is a '|'-separated list, and one matching segment is enough. For
                // example "A|B|C" is valid if "B" was added through AddValidStereotype.
                if (!string.IsNullOrEmpty(viewModelStereoTypeHierarchy) && viewModelStereoTypeHierarchy.Split('|').Any(curSType => _validStereotypes.Contains(curSType)))
                {
                    return true;
                }
            }

            return false;
        }

        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            CheckForValidViewModelType = true;
            _validViewModelTypes.Add(viewModelType);
        }

        public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            // Unlike AddValidViewModelTypeByFullName, this searches the known types directly and
            // does not skip duplicates. A name that is not found changes nothing.
            var viewModelType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
            if (viewModelType != null)
            {
                CheckForValidViewModelType = true;
                _validViewModelTypes.Add(viewModelType);
            }
        }

        /// <summary>
        /// Enables tree view filtering based on view model type and adds a type to always visible view model types
        /// </summary>
        /// <param name="viewModelType">type to add to list of always visible view model types</param>
        public void AddVisibleViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            // Once any visible type is added, the filter is on, and only visible or valid types
            // are shown.
            IsVisibleViewModelFilterEnabled = true;
            _visibleViewModelTypes.Add(viewModelType);
        }

        /// <summary>
        /// Enables tree view filtering based on view model type and adds a type by its name to always visible view model types
        /// </summary>
        /// <param name="viewModelTypeFullName">full name of type to add to list of always visible view model types</param>
        public void AddVisibleViewModelTypeFullName(string viewModelTypeFullName)
        {
            if(viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            if (!ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out var viewModelType))
            {
                return;
            }

            IsVisibleViewModelFilterEnabled = true;
            _visibleViewModelTypes.Add(viewModelType);
        }

       

        /// <summary>
        /// Gets Action that tells the tree view if an item has to be displayed or not based on the view model type
        /// </summary>
        public Predicate<object> SubElementsFilterPredicate => IsSubElementVisible;

        /// <summary>
        /// Gets or sets whether or not the tree should be filtered by a given list of view model types.
        /// </summary>
        public bool IsVisibleViewModelFilterEnabled { get; set; }

        /// <summary>
        /// Gets or sets whether or not the element type should be validated in SelectionIsValid.
        /// </summary>
        public bool CheckForValidViewModelType { get; set; }

        private bool IsSubElementVisible(object obj)
        {
            // With the filter off, every tree item is shown.
            if (!IsVisibleViewModelFilterEnabled)
            {
                return true;
            }

            // obj must not be null; a null item would throw here.
            if (_visibleViewModelTypes.Contains(obj.GetType()))
            {
                return true;
            }

            // Valid types stay visible even when they were not registered as visible, so
            // selectable items are never hidden by the filter.
            return _validViewModelTypes.Contains(obj.GetType());
        }

        /// <summary>
        /// Gets or sets a message that will be shown if an invalid selection is made in the browser (the selection does not fit to <see cref="AddAcceptedStereoTypeHierarchy"/> or <see cref="AddValidViewModelType"/>).
        /// If a custom message is set this message will be displayed instead of the default one.
        /// </summary>
        public string InvalidSelectionErrorMessage
        {
            get
            {
                if (!string.IsNullOrEmpty(_invalidSelectionErrorMessage))
                {
                    return _invalidSelectionErrorMessage;
                }

                // A localized value starting with "@" is treated as a missing key, and the
                // hard-coded English text is used instead.
                var invalidAccessRightsMessage = LocalizationService.Localize("SelectElementsDialogModel_InvalidSelection");
                if (invalidAccessRightsMessage.StartsWith("@"))
                {
                    invalidAccessRightsMessage = "Please select valid elements";
                }
                return invalidAccessRightsMessage;
            }
            set => _invalidSelectionErrorMessage = value;
        }

        /// <summary />
        public IEnumerable<ViewModel> SelectedElements
        {
            // Reads the current tree selection every time, so the result reflects IsSelected flags
            // set anywhere in the tree.
            get => GetSelectedChildren(true);

            set
            {
                // Clears the old selection first, so the new value replaces it rather than adding
                // to it. A null value throws at the foreach below.
                var selectedChildren = GetSelectedChildren(true);
                foreach (var selectedChild in selectedChildren)
                {
                    selectedChild.IsSelected = false;
                }
                foreach (var selectedChild in value)
                {
                    selectedChild.IsSelected = true;
                }
                FirePropertyChanged(nameof(SelectedElements));
            }
        }

        /// <summary />
        public ViewModel DisplayedChildViewModel { get; set; }

        /// <inheritdoc cref="IBrowserWithStereoTypeValidation.AddValidStereotype"/>
        public void AddValidStereotype(string stereotype)
        {
            // Null or empty stereotypes are ignored and do not enable the type check.
            if (string.IsNullOrEmpty(stereotype))
            {
                return;
            }

            // Adding a stereotype enables type checking, so items whose type is not registered
            // pass only through the stereotype check.
            CheckForValidViewModelType = true;
            if (!_validStereotypes.Contains(stereotype))
            {
                _validStereotypes.Add(stereotype);
            }
        }

        /// <inheritdoc cref="IBrowserWithStereoTypeValidation.ClearAcceptedStereoTypeHierarchies"/>
        public void ClearAcceptedStereoTypeHierarchies()
        {
            _acceptedStereoTypeHierarchies.Clear();
        }

        /// <inheritdoc cref="IBrowserWithStereoTypeValidation.AddAcceptedStereoTypeHierarchy" />
        public void AddAcceptedStereoTypeHierarchy(string stereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return;
            }

            if (!_acceptedStereoTypeHierarchies.Contains(stereoTypeHierarchy))
            {
                _acceptedStereoTypeHierarchies.Add(stereoTypeHierarchy);
            }
        }

        /// <inheritdoc cref="IBrowserWithStereoTypeValidation.IsStereoTypeHierarchyAccepted(string)" />
        public bool IsStereoTypeHierarchyAccepted(string stereoTypeHierarchyToCheck)
        {
            return this.IsValidStereoTypeHierarchy(stereoTypeHierarchyToCheck);
        }

        /// <inheritdoc cref="IBrowserWithStereoTypeValidation.GetAcceptedStereoTypeHierarchies()" />
        public IList<string> GetAcceptedStereoTypeHierarchies()
        {
            // Returns the internal list itself, so a caller that changes it changes the accepted
            // hierarchies.
            return _acceptedStereoTypeHierarchies;
        }
    }
}
