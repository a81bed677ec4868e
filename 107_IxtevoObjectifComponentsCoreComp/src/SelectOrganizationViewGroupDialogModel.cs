using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for the <see cref="SelectOrganizationViewGroupDialogData"/>.
    /// </summary>
    [ViewModel(typeof(SelectOrganizationViewGroupDialogData))]
    public class SelectOrganizationViewGroupDialogModel : ViewModel
    {
        /// <summary>
        /// Stores the id of the element to preselect.
        /// </summary>
        private EntityId _preloadedEntityId;
        /// <summary>
        /// Gets the id of the element to preselect.
        /// </summary>
        /// <value>
        /// The id of the element to preselect.
        /// </value>
        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            internal set
            {
                // Keeps the old id so the change test below can compare it against the new one
                // after the field is already overwritten.
                EntityId oldData = _preloadedEntityId;
                _preloadedEntityId = value;
                // Raises the change only when the id really changed: null to non-null, or a
                // different entity ignoring version. Setting null over a non-null id also fires,
                // since EqualsIgnoreVersion then gets null; a version-only change stays silent.
                if ((oldData == null && _preloadedEntityId != null) ||
                    (oldData != null && !oldData.EqualsIgnoreVersion(_preloadedEntityId)))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }

        /// <summary>
        /// Stores the sub elements.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        /// Stores the criteria to sort sub elements.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        /// <summary>
        /// Holds valid view model types.
        /// </summary>
        /// <remarks>
        /// If empty or null all view model types are valid.
        /// </remarks>
        private HashSet<Type> _validViewModelTypes = new HashSet<Type>();
        /// <summary>
        /// Stores the value of <see cref="IsResetDisabled"/>.
        /// </summary>
        private bool _IsResetDisabled;
        /// <summary>
        /// Holds the <see cref="AccessKind"/> required for any selected item.
        /// </summary>
        /// <remarks>
        /// Defaults to <see cref="AccessKind.Read"/>, while all other values are currently cumulative e.g. <see cref="AccessKind.Delete"/> includes <see cref="AccessKind.Change"/>, <see cref="AccessKind.Change"/> includes <see cref="AccessKind.Read"/> etc.
        /// </remarks>
        private AccessKind _requiredAccessKind = AccessKind.Read;
        /// <summary>
        /// Stores the value of <see cref="RequiredAccessKindCheckEqual"/>.
        /// </summary>
        private bool _requiredAccessKindCheckEqual;
        /// <summary>
        /// Holds the accepted stereo type hierarchies.
        /// </summary>
        private IList<string> _acceptedStereoTypeHierarchies = new List<string>();
        /// <summary>
        /// Stores the value of <see cref="OrganizationElement"/>.
        /// </summary>
        private SelectViewGroupDialogOrganizationRootViewModel _organizationElement;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectOrganizationViewGroupDialogModel"/> class.
        /// </summary>
        public SelectOrganizationViewGroupDialogModel()
        {
        }

        /// <summary>
        /// Gets the child view models.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            // The organization root is added on top of the base children even when it is null, so
            // callers walking this list must tolerate a null entry.
            List<ViewModel> children = base.GetChildren();
            children.Add(_organizationElement);
            return children;
        }

        /// <summary>
        /// Adds a child view model for the given property.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "OrganizationElement":
                    // Assigns the field directly rather than through OrganizationElement, so no
                    // property change is raised while the framework rebuilds children; the parent
                    // link is set right after the switch instead.
                    _organizationElement = (SelectViewGroupDialogOrganizationRootViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every child, including those passed to the base, so each child added here
            // ends up pointing at this dialog as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the model relevant parts of the <paramref name="viewData" /> into <c>this</c>.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectOrganizationViewGroupDialogData selectOrganizationViewGroupDialogData = (SelectOrganizationViewGroupDialogData)viewData;
            // Set before the organization element so the preselected id is already in place when
            // the child tree is created.
            PreloadedEntityId = selectOrganizationViewGroupDialogData.PreloadedEntityId;
            // GetOrCreate reuses an existing view model for the same data where one exists; null
            // data leaves the root empty instead of creating a model.
            OrganizationElement = selectOrganizationViewGroupDialogData.OrganizationElement != null ? ViewModelFactory.GetOrCreate<SelectViewGroupDialogOrganizationRootViewModel>(this, selectOrganizationViewGroupDialogData.OrganizationElement) : null;
            // Must follow the OrganizationElement assignment, because InitSubElements captures the
            // root as it is at this moment; setting the root later would leave SubElements stale.
            InitSubElements();
        }

        /// <summary>
        /// Returns the observed entity ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the dialog's own id and the preselected id so both are observed; either one
            // is skipped while null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }
        }

        /// <summary>
        /// Gets the sub elements for the <see cref="SelectOrganizationViewGroupDialog"/> view, necessary because they are bound to <see cref="ObservableCompositeList"/>.
        /// </summary>
        /// <value>
        /// The sub elements.
        /// </value>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }


        /// <summary>
        /// Gets or sets the criteria to sort sub elements.
        /// </summary>
        /// <value>
        /// The criteria to sort sub elements.
        /// </value>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // Skips equal values so bindings see no change notification when nothing changed.
                if (_subElementsSortCriteria == value)
                    return;
                _subElementsSortCriteria = value;
                FirePropertyChanged("SubElementsSortCriteria");
            }
        }

        /// <summary>
        ///  Inits the SubElements, see <see cref="SubElements"/>.
        /// </summary>
        private void InitSubElements()
        {
            // Wraps the single root in a list because ObservableCompositeList takes lists; a null
            // root becomes a one-item list holding null.
            var element = new List<SelectViewGroupDialogOrganizationRootViewModel> { OrganizationElement };
            ObservableCompositeList organizationElements = new ObservableCompositeList();

            organizationElements.AddList(element);

            // A new list replaces the field without raising a change for SubElements, so bindings
            // only see it if they read it after this call.
            _subElements = organizationElements;
        }

        /// <summary>
        /// Gets or sets the selected element.
        /// </summary>
        /// <remarks>
        /// <c>null</c> if nothing is selected.
        /// </remarks>
        /// <value>
        /// The selected element, <c>null</c> if nothing is selected.
        /// </value>
        public ViewModel SelectedElement
        {
            get
            {
                // With several selected children only the first one counts as the selection; null
                // when none is selected.
                return GetSelectedChildren(true).FirstOrDefault();
            }
            set
            {
                // Clears every current selection first so at most the new value stays selected
                // after the setter.
                foreach (ViewModel viewModel in GetSelectedChildren(true))
                {
                    viewModel.IsSelected = false;
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }

                // because the above loop will not update the SelectedElement
                // property if 'value' is already 'null'.
                FirePropertyChanged("SelectedElement");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the "Reset" ("No Selection") option is available.
        /// </summary>
        public bool IsResetDisabled
        {
            get { return _IsResetDisabled; }
            set
            {
                if (_IsResetDisabled == value)
                    return;
                _IsResetDisabled = value;
                FirePropertyChanged("IsResetDisabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the type of the selected element is validated.
        /// </summary>
        private bool ValidateViewModelType { get; set; }

        /// <summary>
        /// Adds a valid view model type, see also <see cref="AddValidViewModelTypeByFullName"/>.
        /// </summary>
        /// <remarks>
        /// All <see cref="ViewModel"/> types are valid if not at least one valid <see cref="ViewModel"/> type is added.
        /// </remarks>
        /// <param name="viewModelType">The view model type.</param>
        /// <exception cref="ArgumentNullException">viewModelType</exception>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }
            Type resolvedType;
            // Types the factory cannot resolve by full name are ignored silently, and validation
            // stays off if nothing valid was added.
            if (!ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out resolvedType)) { return; }
            // Stores the given type, not resolvedType, so validation compares against the exact
            // runtime type passed in.
            if (!_validViewModelTypes.Contains(viewModelType))
            {
                _validViewModelTypes.Add(viewModelType);
            }
            // Once any type is accepted, only the listed types pass, as exact matches; subclasses
            // of a listed type do not.
            ValidateViewModelType = true;
        }

        /// <summary>
        /// Adds a valid view model type by its full name, see also <see cref="AddValidViewModelType"/>.
        /// </summary>
        /// <remarks>
        /// All <see cref="ViewModel"/> types are valid if not at least one valid <see cref="ViewModel"/> type is added.
        /// </remarks>
        /// <param name="viewModelTypeFullName">The full name of the view model type.</param>
        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }
            Type resolvedType;
            // Unknown names are ignored without error; validation is only switched on once a name
            // resolves.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out resolvedType))
            {
                if (!_validViewModelTypes.Contains(resolvedType))
                {
                    _validViewModelTypes.Add(resolvedType);
                }
                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current selection is valid, currently only if the selected element is of a valid type provided by <see cref="AddValidViewModelType"/>, has an accepted stereo type hierarchy and the required access kind is granted.
        /// </summary>
        /// <returns>The selection is valid.</returns>
        public bool SelectionIsValid
        {
            get
            {
                if (SelectedElement != null)
                {
                    // Compares the exact runtime type, so a subclass of an accepted type fails the
                    // check.
                    if (ValidateViewModelType && !_validViewModelTypes.Contains(SelectedElement.GetType()))
                    {
                        return false;
                    }
                    if (!ValidateAcceptedStereoTypeHierarchy(SelectedElement))
                    {
                        return false;
                    }
                    // Read is taken as always granted and skips the check; any other kind is
                    // checked on the entity, as an exact match when RequiredAccessKindCheckEqual
                    // is set, otherwise as at least that kind.
                    if (_requiredAccessKind != AccessKind.Read && !SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual))
                    {
                        return false;
                    }
                    return true;
                }
                // No selection is never valid, whatever the filters allow.
                return false;
            }
        }

        /// <summary>
        /// Forces a new check of <see cref="SelectionIsValid"/>.
        /// </summary>
        public void ForceValidityCheck()
        {
            // SelectionIsValid is computed and raises no change of its own when the selection or
            // filters change, so callers must fire it here.
            FirePropertyChanged("SelectionIsValid");
        }

        /// <summary>
        /// Gets or sets a value indicating the required access kind for things to be selected and the "Select" button to be enabled.
        /// </summary>
        /// <value>
        /// The required access kind.
        /// </value>
        /// <remarks>
        /// Defaults to <see cref="AccessKind.Read"/>, while all other values are currently cumulative e.g. <see cref="AccessKind.Delete"/> includes <see cref="AccessKind.Change"/>, <see cref="AccessKind.Change"/> includes <see cref="AccessKind.Read"/> etc.
        /// </remarks>
        public AccessKind RequiredAccessKind
        {
            get { return _requiredAccessKind; }
            set
            {
                if (_requiredAccessKind == value)
                    return;
                _requiredAccessKind = value;
                FirePropertyChanged("RequiredAccessKind");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the required access kind should be checked with equal or greater-equal.
        /// </summary>
        /// <value>
        /// <c>true</c> to check equal; otherwise, <c>false</c> to check greater-equal.
        /// </value>
        public bool RequiredAccessKindCheckEqual
        {
            get { return _requiredAccessKindCheckEqual; }
            set
            {
                if (_requiredAccessKindCheckEqual == value)
                    return;
                _requiredAccessKindCheckEqual = value;
                FirePropertyChanged("RequiredAccessKindCheckEqual");
            }
        }

        /// <summary>
        /// Sets the required access kind.
        /// </summary>
        /// <param name="requiredAccessKind">The required access kind.</param>
        /// <param name="checkEqual">If set to <c>true</c> [check equal].</param>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            // Both setters raise their own change notification but do not fire SelectionIsValid;
            // call ForceValidityCheck to refresh the button.
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

        /// <summary>
        /// Gets the organization element.
        /// </summary>
        /// <value>
        /// The organization element.
        /// </value>
        public SelectViewGroupDialogOrganizationRootViewModel OrganizationElement
        {
            get { return _organizationElement; }
            private set
            {
                // Compares by reference, so assigning an equal but different instance still
                // replaces the child and re-parents it.
                if (ReferenceEquals(_organizationElement, value))
                    return;
                _organizationElement = value;
                if (_organizationElement != null)
                    _organizationElement.SetParentViewModel(this);
                FirePropertyChanged("OrganizationElement");
            }
        }

        /// <summary>
        /// Adds an accepted stereo type hierarchy which the selected view model need to match with one of in order for the selection to be valid.
        /// </summary>
        /// <param name="stereoTypeHierarchy">The stereo type hierarchy.</param>
        /// <exception cref="System.ArgumentNullException">stereoTypeHierarchy</exception>
        public void AddAcceptedStereoTypeHierarchy(string stereoTypeHierarchy)
        {
            // Empty and whitespace-only entries are rejected as well as null, although the
            // exception says null.
            if (string.IsNullOrWhiteSpace(stereoTypeHierarchy))
            {
                throw new ArgumentNullException("stereoTypeHierarchy");
            }

            // Duplicates are ignored, so the list keeps each hierarchy once and the match loop
            // does no repeated work.
            if (_acceptedStereoTypeHierarchies.Contains(stereoTypeHierarchy))
            {
                return;
            }
            _acceptedStereoTypeHierarchies.Add(stereoTypeHierarchy);
        }

        /// <summary>
        /// Adds accepted stereo type hierarchies which the selected view model need to match one of in order for the selection to be valid.
        /// </summary>
        /// <param name="acceptedStereoTypeHierarchies">The accepted stereo type hierarchies.</param>
        /// <exception cref="System.ArgumentNullException">acceptedStereoTypeHierarchies</exception>
        public void AddAcceptedStereoTypeHierarchies(IList<string> acceptedStereoTypeHierarchies)
        {
            if (acceptedStereoTypeHierarchies == null)
            {
                throw new ArgumentNullException("acceptedStereoTypeHierarchies");
            }
            // Each entry goes through the single-item check, so one blank entry throws after the
            // earlier ones have already been added.
            foreach (string stereoTypeHierarchy in acceptedStereoTypeHierarchies)
            {
                AddAcceptedStereoTypeHierarchy(stereoTypeHierarchy);
            }
        }

        /// <summary>
        /// Validates if the selected element has a supported stereo type hierarchy.
        /// </summary>
        /// <remarks>
        /// If no values are provided for validation, always returns <c>true</c>.
        /// </remarks>
        /// <param name="selectedElement">The selected element.</param>
        /// <returns>
        /// Returns <c>true</c> if no values are provided for validation or it has a supported stereo type hierarchy; otherwise, returns <c>false</c>.
        /// </returns>
        private bool ValidateAcceptedStereoTypeHierarchy(ViewModel selectedElement)
        {
            // An empty list means no hierarchy filter: every selection passes this check.
            if (_acceptedStereoTypeHierarchies == null || _acceptedStereoTypeHierarchies.Count == 0)
            {
                return true;
            }
            string stereoTypeHierarchy;
            // Once a filter exists, elements without a readable StereoTypeHierarchy string always
            // fail.
            if (!TryGetStereoTypeHierarchy(selectedElement, out stereoTypeHierarchy))
            {
                return false;
            }

            foreach (string validValueMatch in _acceptedStereoTypeHierarchies)
            {
                // Exact match, or a match on the tail after a '|' separator. For example, with
                // "Base|Group" selected, "Group" and "Base|Group" are accepted, but "roup" is not,
                // since it must start right after a '|'.
                if (stereoTypeHierarchy == validValueMatch)
                {
                    return true;
                }
                if (stereoTypeHierarchy.EndsWith("|" + validValueMatch))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Tries to get the stereo type hierarchy of the view model.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        /// <param name="stereoTypeHierarchy">The stereo type hierarchy.</param>
        /// <returns>Returns <c>true</c> if successful, otherwise returns <c>false</c>.</returns>
        private bool TryGetStereoTypeHierarchy(ViewModel viewModel, out string stereoTypeHierarchy)
        {
            stereoTypeHierarchy = null;
            if (viewModel == null)
            {
                return false;
            }
            // Looked up by reflection on the runtime type, so any view model with a public
            // StereoTypeHierarchy property takes part without sharing a base type.
            PropertyInfo stereoTypeHierarchyPropertyInfo = viewModel.GetType().GetProperty("StereoTypeHierarchy");
            if (stereoTypeHierarchyPropertyInfo == null)
            {
                return false;
            }
            // A non-string value or a null value counts as not found, so the caller treats the
            // element as invalid.
            stereoTypeHierarchy = stereoTypeHierarchyPropertyInfo.GetValue(viewModel, null) as string;
            if (stereoTypeHierarchy == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the custom title of the dialog.
        /// </summary>
        private string _customTitle;

        /// <summary>
        /// Gets or sets the custom title for the dialog.
        /// </summary>
        /// <value>
        /// The custom title.
        /// </value>
        public string CustomTitle
        {
            get { return _customTitle; }
            set
            {
                if (_customTitle == value)
                    return;
                _customTitle = value;
                FirePropertyChanged("CustomTitle");
                // HasCustomTitle is derived from this field, so it has to be announced together
                // with it.
                FirePropertyChanged("HasCustomTitle");
            }
        }

        /// <summary>
        /// Gets a value indicating whether a custom title is set.
        /// </summary>
        /// <value>
        ///   <c>true</c> if a custom title is set; otherwise, <c>false</c>.
        /// </value>
        public bool HasCustomTitle
        {
            // An empty title counts as no custom title, the same as null.
            get { return !string.IsNullOrEmpty(_customTitle); }
        }
    }
}
