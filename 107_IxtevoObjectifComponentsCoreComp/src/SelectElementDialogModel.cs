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
    using System.Reflection;

    /// <summary>
    /// View model for the single-pick dialog. A pick is valid only if it passes every enabled
    /// check: type list, stereotype names, accepted and rejected hierarchies, then required access.
    /// </summary>
    [ViewModel(typeof(SelectElementDialogData))]
    public class SelectElementDialogModel : ViewModel, IBrowserWithSelectionValidation
    {
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public SelectElementDialogModel()
        {
            Packages = new ReadOnlyObservableCollection<ViewModel>(_packages);
            
            // Both type and stereotype checks start off and switch on only once a matching Add
            // method records an entry, so a fresh dialog accepts any element type.
            this.ValidateViewModelType = false;
            this.ValidateStereoTypeName = false;
            InitSubElements();
        }

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();            
            // SubElements wraps the read-only Packages view, so it follows changes to _packages
            // without being rebuilt.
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
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion Constructors
        #region IBrowserWithSelectionValidation members

        /// <summary>
        /// Indicates whether the current selection is valid based on attributes
        /// given by the User of this model
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                // With nothing selected the dialog can never confirm, whatever filters are set.
                if (SelectedElement == null)
                {
                    return false;
                }

                if (this.ValidateViewModelType && !_validViewModelTypes.Contains(SelectedElement.GetType()))
                {
                    return false;
                }

                if (this.ValidateStereoTypeName && !this.ValidStereoTypeNamesContainsViewModelStereoType(SelectedElement))
                {
                    return false;
                }

                // Set by the accepted-hierarchy check and reused by the rejected-hierarchy check,
                // so reflection runs at most once per evaluation.
                var stereotypeHierarchyOfSelectedItem = default(string);
                if (!string.IsNullOrWhiteSpace(this.AcceptedStereotypeHierarchy))
                {
                    // Once an accepted hierarchy is set, an element with no readable
                    // StereoTypeHierarchy string is rejected outright.
                    if (!TryGetStereoTypeHierarchy(SelectedElement, out stereotypeHierarchyOfSelectedItem))
                    {
                        return false;
                    }

                    // An exact match passes this check; the rejected hierarchies and the
                    // required access are still checked below for that element.
                    // Hierarchies are '|'-separated with the most derived name last. With accepted
                    // "Process", "Base|Process" passes, but "Base|SubProcess" fails because the
                    // match needs the leading separator.
                    if (stereotypeHierarchyOfSelectedItem != this.AcceptedStereotypeHierarchy
                        && !stereotypeHierarchyOfSelectedItem.EndsWith("|" + this.AcceptedStereotypeHierarchy))
                    {
                        return false;
                    }
                }

                // This list is never null unless a caller assigns null through
                // NotAcceptedStereotypeHierarchies; this block runs only when the list holds a
                // non-blank entry, and then any element without a readable hierarchy is rejected.
                if (_notAcceptedStereoTypeHierarchies != null && _notAcceptedStereoTypeHierarchies.Any(i => !string.IsNullOrWhiteSpace(i)))
                {
                    if (stereotypeHierarchyOfSelectedItem == null && !TryGetStereoTypeHierarchy(SelectedElement, out stereotypeHierarchyOfSelectedItem))
                    {
                        return false;
                    }

                    // Blank entries are skipped; otherwise "|" plus a blank entry could match too
                    // many hierarchies.
                    foreach (var notAcceptedStereoTypeHierarchy in _notAcceptedStereoTypeHierarchies.Where(i => !string.IsNullOrWhiteSpace(i)))
                    {
                        if (stereotypeHierarchyOfSelectedItem == notAcceptedStereoTypeHierarchy)
                        {
                            return false;
                        }
                        
                        if (stereotypeHierarchyOfSelectedItem.EndsWith("|" + notAcceptedStereoTypeHierarchy))
                        {
                            return false;
                        }
                    }
                }
                
                // AccessKind.None turns the access check off; otherwise the selected element's
                // EntityId must grant the kind, compared for equality when
                // _requiredAccessKindCheckEqual is set.
                return _requiredAccessKind == AccessKind.None 
                    || SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual);
            }
        }

        private bool ValidateStereoTypeName { get; set; }

        /// <summary>
        /// Adds the given stereotypename as valid stereoype name for the view model
        /// that will be selected. Please also consider the functionality of 
        /// <see cref="ValidateStereoTypeName"/> and <see cref="ValidateViewModelType"/>
        /// to understand the correct usage of this api and the effects it has on the
        /// selection validation.
        /// </summary>
        public void AddValidStereoTypeName(string stereoTypeName)
        {
            if (stereoTypeName == null)
            {
                throw new ArgumentNullException("stereoTypeName");
            }
            
            if (!_validStereoTypeNames.Contains(stereoTypeName))
            {
                _validStereoTypeNames.Add(stereoTypeName);
            }

            // Adding a name switches name checking on for good; there is no way to remove names or
            // switch it off again.
            this.ValidateStereoTypeName = true;
        }

        private readonly List<string> _validStereoTypeNames = new List<string>();
        
        /// <summary>
        /// Mit true oder false angeben, ob das Validieren des zu selektierenden ViewModels sich auf
        /// den Typ des ViewModels beziehen soll. Das Validieren des Types kann Standardmäßig nur über
        /// eine Liste von akzeptierten ViewModels erfolgen. Selektiert der Anwender ein ViewModel, dass
        /// nicht in dieser Liste enthalten ist, wird <see cref="SelectionIsValid"/> false zurückgeben. 
        /// Soll dieses Verhalten verändert werden, um z.B. über den gegebenen ViewModel Typen usw. Filtern
        /// zu können muss explizit <see cref="AddValidStereoTypeName"/> und <see cref="ValidateViewModelType"/>
        /// genutzt werden.
        /// </summary>
        private bool ValidateViewModelType { get; set; }

        /// <summary>
        /// Adds the given view model type as valid type for the view model
        /// that will be selected. Please also consider the functionality of 
        /// <see cref="ValidateStereoTypeName"/> and <see cref="ValidateViewModelType"/>
        /// to understand the correct usage of this api and the effects it has on the
        /// selection validation.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }

            Type viewModelTypeFromFactory;
            // The type is added only if the view model factory knows its full name; an unknown
            // type is silently ignored and leaves type checking off.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelType.FullName, out viewModelTypeFromFactory))
            {
                if (!_validViewModelTypes.Contains(viewModelType))
                {
                    _validViewModelTypes.Add(viewModelType);    
                }
                
                this.ValidateViewModelType = true;
            }
        }

        private readonly HashSet<Type> _validViewModelTypes = new HashSet<Type>();

        public void AddValidViewModelTypeByFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            Type viewModelTypeFromFactory;
            // Here the factory's Type is stored rather than one from the caller, so the Contains
            // check in SelectionIsValid compares against the same Type the factory uses.
            if (ViewModelFactory.TryGetViewModelTypeByFullName(viewModelTypeFullName, out viewModelTypeFromFactory))
            {
                if (!_validViewModelTypes.Contains(viewModelTypeFromFactory))
                {
                    _validViewModelTypes.Add(viewModelTypeFromFactory);
                }

                this.ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Raises SelectionIsValid so bindings re-read it after filters change, because the filter
        /// setters do not raise it themselves.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        #endregion IBrowserWithSelectionValidation members
        #region TreeViewDataModel overrides

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (SelectElementDialogData)viewData;
            // Set before the packages are copied, so the observed ids include the preloaded
            // entity.
            this.PreloadedEntityId = typedViewData.PreloadedEntityId;

            _packages.CopyFromViewDataCollection(this, typedViewData.Packages);

            // Anything else, reset to root ViewModel
            SelectedElement = null;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }

            yield break;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Gets the ViewModel currently selected in the custom browsers selection
        /// </summary>
        public ViewModel SelectedElement
        {
            // Uses the first selected node in the whole subtree; any further selected nodes are
            // ignored.
            get { return GetSelectedChildren(true).FirstOrDefault(); }
            set
            {
                // Reset selection state of our tree
                foreach (var vm in GetSelectedChildren(true))
                {
                    vm.IsSelected = false;
                }

                // Set selection state on given view model
                if (value != null)
                {
                    value.IsSelected = true;
                }

                FirePropertyChanged("SelectedElement");
                FirePropertyChanged("SelectionIsValid");
            }
        }
        /// <summary>
        /// Gets all child viewmodels of this viewmodel
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_packages.Cast<ViewModel>());

            return children;
        }
        /// <summary>
        /// Adds a child viewmodel to this viewmodel
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Packages":
                    _packages.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent is set for every kind of child, including ones passed on to the base
            // class.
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
        #region Property IsResetDisabled: Disables the Reset menu functionality.

        private bool _IsResetDisabled;
        /// <summary>
        /// Gets the Objectif IsResetDisabled property.
        /// </summary>
        public bool IsResetDisabled
        {
            get { return _IsResetDisabled; }
            set
            {
                if (_IsResetDisabled != value)
                {
                    _IsResetDisabled = value;
                    FirePropertyChanged("IsResetDisabled");
                }
            }
        }
        #endregion Property IsResetDisabled
        #region Property PreloadedEntityId

        private EntityId _preloadedEntityId;
        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            internal set
            {
                var entityId = _preloadedEntityId;
                _preloadedEntityId = value;

                // A version-only change does not raise a notification. A change from non-null to
                // null does not raise one either: in the second branch EqualsIgnoreVersion gets
                // null.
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
        #region Property AcceptedStereotypeHierarchy

        private string _acceptedStereoTypeHierarchy;
        
        public string AcceptedStereotypeHierarchy
        {
            get
            {
                return _acceptedStereoTypeHierarchy;
            }
            set
            {
                if (_acceptedStereoTypeHierarchy != value)
                {
                    _acceptedStereoTypeHierarchy = value;
                    this.FirePropertyChanged("AcceptedStereotypeHierarchy");
                }
            }
        }


        private IList<string> _notAcceptedStereoTypeHierarchies = new List<string>();

        public IList<string> NotAcceptedStereotypeHierarchies
        {
            get
            {
                return _notAcceptedStereoTypeHierarchies;
            }
            set
            {
                _notAcceptedStereoTypeHierarchies = value;
                this.FirePropertyChanged("NotAcceptedStereotypeHierarchies");
            }
        }
        #endregion

        private bool ValidStereoTypeNamesContainsViewModelStereoType(ViewModel viewModel)
        {
            // The stereotype name comes from the workspace menu cache by the element's
            // StereoTypeId, so the element's EntityId must not be null here.
            string stereoTypeName = ApplicationService.WorkspaceMenu.GetStereotypeNameFromCache(viewModel.EntityId.StereoTypeId);

            return _validStereoTypeNames.Contains(stereoTypeName);
        }

        private bool TryGetStereoTypeHierarchy(ViewModel viewModel, out string stereoTypeHierarchy)
        {
            stereoTypeHierarchy = null;

            if (viewModel == null)
            {
                return false;
            }

            // The lookup is by reflection because not every element view model declares
            // StereoTypeHierarchy; a missing property or a non-string value counts as no
            // hierarchy.
            PropertyInfo stereoTypeHierarchyProperty = viewModel.GetType().GetProperty("StereoTypeHierarchy");

            if (stereoTypeHierarchyProperty == null)
            {
                return false;
            }

            stereoTypeHierarchy = stereoTypeHierarchyProperty.GetValue(viewModel, null) as string;

            if (stereoTypeHierarchy == null)
            {
                return false;
            }

            return true;
        }

        #region RequiredAccessKind

        private AccessKind _requiredAccessKind = AccessKind.None;

        public AccessKind RequiredAccessKind
        {
            get { return _requiredAccessKind; }
            set
            {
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

        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

        #endregion

        public IEnumerable<ViewModel> GetValidSelectedViewModels()
        {
            return Enumerable.Empty<ViewModel>();
        }
    }
}
