/*
 * Backs a dialog for picking one node from an organization tree, with optional rules that decide
 * which picks are valid. The tree root is a single org view model bound from the dialog data.
 * InitSubElements wraps it into the SubElements composite list, which stays null until
 * CopyFromViewData has run; that method then clears the selection. SelectedElement reads and sets
 * the IsSelected flags of the tree's selected children. SelectionIsValid combines an optional view
 * model type filter, optional accepted stereotype hierarchies and an optional required access
 * kind. Callers set these filters and then call ForceValidityCheck to re-raise the validity
 * notice.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;

    [ViewModel(typeof(SelectElementOrActivityFromProjectsDialogData))]
    public class SelectElementOrActivityFromProjectsDialogModel : ValidatingViewModel
    {
        #region Fields

        private EntityId _preloadedEntityId;
        /// <summary>
        /// Null until InitSubElements runs from CopyFromViewData, and replaced by a new list on
        /// each copy.
        /// </summary>
        private ObservableCompositeList _subElements;

        #endregion Fields

        #region Properties

        public EntityId PreloadedEntityId
        {
            get
            {
                return _preloadedEntityId;
            }
            set
            {
                EntityId oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                Validate();
                // Validate runs on every assignment. The notice fires on null to a value, or when
                // the old id is not EqualsIgnoreVersion to the new one, so a change in version
                // alone stays silent.
                if (oldValue == null && _preloadedEntityId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// SelectionIsValid is computed on each read, and its inputs (the type set, the accepted
        /// hierarchies and the access kind) raise no notice for it. Callers call this after
        /// changing them so that bindings read it again.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged(nameof(SelectionIsValid));
        }
        #endregion Methods

        /// <summary>
        /// Gets the <see cref="ViewModel"/> of the first selected child existing in the tree
        /// Setting this property is equivalent as setting IsSelected for a matching node
        /// </summary>
        public ViewModel SelectedElement
        {
            get
            {
                // Returns the first selected node, or null when nothing is selected.
                // SelectionIsValid reads this getter several times in one evaluation, and each
                // read queries the tree again.
                return (GetSelectedChildren(true)).FirstOrDefault();
            }

            set
            {
                // First clears each node that GetSelectedChildren returns; a null value then
                // simply leaves the selection empty.
                foreach (ViewModel item in (GetSelectedChildren(true)))
                {
                    item.IsSelected = false;
                }
                if (value != null)
                {
                    value.IsSelected = true;
                }
                // Both notices fire even when the value did not change. Validity is raised again
                // because it depends on the selection.
                FirePropertyChanged(nameof(SelectedElement));
                FirePropertyChanged(nameof(SelectionIsValid));
            }
        }

        /// <summary>
        /// if set to true; the SelectionIsValid property also checks the type of the selected element
        /// this property is set to true as soon as a valid type has been supplied
        /// </summary>
        private bool ValidateViewModelType
        {
            // False from the constructor until one of the two add methods accepts a type. Nothing
            // in this class sets it back to false afterwards.
            get;
            set;
        }

        /// <summary>
        /// indicates whether the complete selection is valid.
        /// Can be used for example to enable/disable an OK button
        /// </summary>
        public bool SelectionIsValid
        {
            get
            {
                if (this.SelectedElement != null)
                {
                    // The filter compares exact runtime types, so a subclass of an accepted view
                    // model type does not pass.
                    if (ValidateViewModelType && !_validViewModelTypes.Contains(this.SelectedElement.GetType()))
                    {
                        return false;
                    }

                    bool validStereotype = false;

                    if (AcceptedStereotypeHierarchies != null && AcceptedStereotypeHierarchies.Count > 0)
                    {
                        // The property is found by name through reflection on the selected node's
                        // runtime type, so any node class with a public StereoTypeHierarchy
                        // property takes part; nameof only supplies the string.
                        PropertyInfo storP = this.SelectedElement.GetType().GetProperty(nameof(StereoTypeHierarchy));
                        if (storP == null)
                        {
                            // selected element doesn't have a "StereoTypeHierarchy" property => is not a valid selection in this case
                            return false;
                        }

                        // A value that is not a string becomes null through the as cast and is
                        // rejected like a missing hierarchy.
                        string sth = storP.GetValue(this.SelectedElement, null) as string;

                        if (sth == null)
                        {
                            return false;
                        }

                        foreach (string item in AcceptedStereotypeHierarchies)
                        {
                            // A hierarchy matches when it equals an accepted entry or ends with a
                            // pipe followed by that entry. For example, an accepted entry Task
                            // matches Task and Project|Task, but not Project|SubTask or Task|Note.
                            if (sth == item || sth.EndsWith($"|{item}"))
                            {
                                validStereotype = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // if no stereotype hierarchies given, any stereotype is accepted
                        validStereotype = true;
                    }

                    if (!validStereotype)
                    {
                        return false;
                    }

                    // With AccessKind.None no access check is made. Otherwise the selected node's
                    // EntityId must pass HasAccessKind, called with the check-equal flag.
                    return _requiredAccessKind == AccessKind.None || this.SelectedElement.EntityId.HasAccessKind(_requiredAccessKind, _requiredAccessKindCheckEqual);
                }

                // Without a selection the result is always false.
                return false;
            }
        }

        /// <summary>
        /// indicates whether IsValidViewModel checks the type of the view model
        /// </summary>
        public bool CheckForValidViewModelType { get; set; }

        /// <summary>
        /// Checks for the type
        /// </summary>
        public bool IsValidViewModel(ViewModel viewModel)
        {
            // Unlike SelectionIsValid, this check is switched by the public
            // CheckForValidViewModelType flag. The add methods also turn that flag on, but callers
            // can turn it off separately.
            if (!CheckForValidViewModelType)
            {
                return true;
            }

            return _validViewModelTypes.Contains(viewModel.GetType());
        }

        /// <summary>
        /// Adds the viewModelType to the valid viewmodel which are checked for in IsValideViewModel
        /// after the dialog is shown and the selection has been changed, the validity will be rechecked
        /// note: the hierarchy itself is not pruned
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
            {
                throw new ArgumentNullException(nameof(viewModelType));
            }

            // Turns on both type flags, so both IsValidViewModel and SelectionIsValid start
            // filtering by the set. Adding a type that is already present leaves the set
            // unchanged.
            CheckForValidViewModelType = true;
            if (!_validViewModelTypes.Contains(viewModelType))
            {
                _validViewModelTypes.Add(viewModelType);
            }
            ValidateViewModelType = true;
        }

        public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException(nameof(viewModelTypeFullName));
            }

            // The name is matched by exact full name against the factory's known view model types.
            // When nothing matches, the call does nothing and leaves both flags as they were,
            // whereas the Type overload turns them on for any non-null type.
            Type type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
            if (type != null)
            {
                CheckForValidViewModelType = true;
                if (!_validViewModelTypes.Contains(type))
                {
                    _validViewModelTypes.Add(type);
                }
                ValidateViewModelType = true;
            }
        }

        /// <summary>
        /// Criteria used to sort the tree.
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

        /// <summary>
        /// Init the sub element composite list
        ///
        /// This list contains the organization view model of the dialog
        /// </summary>
        private void InitSubElements()
        {
            // Each call replaces any earlier composite list with a fresh one. It holds one inner
            // list containing just the current org view model, which is null when the data had no
            // org view.
            _subElements = new ObservableCompositeList();

            List<SelectElementOrActivityFromProjectsOrgViewModel> subs = new List<SelectElementOrActivityFromProjectsOrgViewModel>();
            subs.Add(SelectElementOrActivityFromProjectsOrgView);
            _subElements.AddList(subs);
        }

        /// <summary>
        /// Composite list of view model to display in the dialog
        ///
        /// The list only contains the organization view model
        /// If you want to add more in the future => modify the InitSubElements method
        /// </summary>
        public ObservableCompositeList SubElements
        {
            // Null until InitSubElements has run. Replacing the list raises no change notice for
            // SubElements.
            get { return _subElements; }
        }
        //--> [ModelProperties]
        private string _shortName;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;
        private SelectElementOrActivityFromProjectsOrgViewModel _selectElementOrActivityFromProjectsOrgView;
        /// <summary>
        /// The set of exact view model types that both type checks accept; only the two add methods
        /// fill it.
        /// </summary>
        private HashSet<Type> _validViewModelTypes = new HashSet<Type>();
        private IList<string> _acceptedStereoTypeHierarchies;
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private AccessKind _requiredAccessKind = AccessKind.None;
        private bool _requiredAccessKindCheckEqual;
        private bool _IsResetDisabled;
        private string _dialogTitleLocalizationKey;

        //------------------------------------------------------------------------

        public SelectElementOrActivityFromProjectsDialogModel()
            : base()
        {
            // Type filtering in SelectionIsValid stays off until a type is added.
            ValidateViewModelType = false;
        }

        /// <summary>
        /// Runs all seventeen per-property checks on each call. The setters of PreloadedEntityId,
        /// StereoTypeHierarchy and the org view call this, while the internal setters of the name
        /// and stereotype fields do not.
        /// </summary>
        protected override void Validate()
        {
            ValidatePreloadedEntityId();
            ValidateSelectedElement();
            ValidateValidateViewModelType();
            ValidateSubElementsSortCriteria();
            ValidateDisplayedChildViewModel();
            ValidateShortName();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateSelectElementOrActivityFromProjectsOrgView();
            ValidateCheckForValidViewModelType();
            ValidateAcceptedStereotypeHierarchies();
            ValidateRequiredAccessKind();
            ValidateRequiredAccessKindCheckEqual();
            ValidateIsResetDisabled();
            ValidateDialogTitleLocalizationKey();
        }

        private void ValidatePreloadedEntityId()
        {
            string validationError = null;
            SetValidationError("PreloadedEntityId", validationError);
        }

        /// <summary>
        /// Adds the org view as the only child beyond those from the base class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            //------ Property: SelectElementOrActivityFromProjectsOrgView - ViewModel                                
            children.Add(_selectElementOrActivityFromProjectsOrgView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the org view property is handled here. The field is set directly rather than
            // through the setter, so neither Validate nor the notice runs. The parent link is set
            // below for both branches.
            if (propertyName == "SelectElementOrActivityFromProjectsOrgView")
            {
                _selectElementOrActivityFromProjectsOrgView = (SelectElementOrActivityFromProjectsOrgViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Plain auto-property with no change notice; apart from its validation entry, nothing in
        /// this class uses it.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }

        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectElementOrActivityFromProjectsDialogData data = (SelectElementOrActivityFromProjectsDialogData)viewData;

            PreloadedEntityId = data.PreloadedEntityId;

            //--->
            ShortName = data.ShortName;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // The org view model is taken from the factory for the nested data, or set to null
            // when the data has none. Assigning it through the setter links its parent and runs
            // Validate.
            SelectElementOrActivityFromProjectsOrgView = data.SelectElementOrActivityFromProjectsOrgView != null ? ViewModelFactory.GetOrCreate<SelectElementOrActivityFromProjectsOrgViewModel>(this, data.SelectElementOrActivityFromProjectsOrgView) : null;
            //<---

            InitSubElements();
            // This runs after InitSubElements, which uses the org view assigned just above.
            // Clearing the selection deselects every selected node and raises both SelectedElement
            // and SelectionIsValid.
            SelectedElement = null;
        }

        /// <summary>
        /// Only the org view is written back, as its own view data, or null when there is none.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            SelectElementOrActivityFromProjectsDialogData data = (SelectElementOrActivityFromProjectsDialogData)viewData;

            //--->
            data.SelectElementOrActivityFromProjectsOrgView = SelectElementOrActivityFromProjectsOrgView != null ? SelectElementOrActivityFromProjectsOrgView.GetViewData<SelectElementOrActivityFromProjectsOrgViewData>() : null;
            //<---
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id, the preloaded id and the stereotype id in that order, skipping
            // any that are null, so between zero and three ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private void ValidateSelectedElement()
        {
            string validationError = null;
            SetValidationError("SelectedElement", validationError);
        }

        private void ValidateValidateViewModelType()
        {
            string validationError = null;
            SetValidationError("ValidateViewModelType", validationError);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError("SubElementsSortCriteria", validationError);
        }

        private void ValidateDisplayedChildViewModel()
        {
            string validationError = null;
            SetValidationError("DisplayedChildViewModel", validationError);
        }

        public string ShortName
        {
            get { return _shortName; }
            internal set
            {
                // The internal setters of ShortName, Name and StereoTypeName only compare and
                // notify; unlike the public setters they do not run Validate.
                if (_shortName != value)
                {
                    _shortName = value;
                    FirePropertyChanged("ShortName");
                }
            }
        }
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        private void ValidateShortName()
        {
            string validationError = null;
            SetValidationError("ShortName", validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError("StereoTypeName", validationError);
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Uses the same version-ignoring change test as PreloadedEntityId, but does not
                // run Validate.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                // Compared by string content; Validate runs before the notice, so errors are
                // current when listeners react.
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError("StereoTypeHierarchy", validationError);
        }

        /// <summary>
        /// Container of the organization view model
        /// This is a subset of the complete tree structure of the current session
        ///
        /// Use the InitSubElements method to change the composite list of viewmodel to display in the dialog
        /// </summary>
        public SelectElementOrActivityFromProjectsOrgViewModel SelectElementOrActivityFromProjectsOrgView
        {
            get { return _selectElementOrActivityFromProjectsOrgView; }
            set
            {
                // The comparison is by reference. The parent link is set only for a non-null new
                // view. SubElements is not rebuilt here, so it keeps showing the earlier org view
                // until InitSubElements runs again.
                if (_selectElementOrActivityFromProjectsOrgView != value)
                {
                    _selectElementOrActivityFromProjectsOrgView = value;
                    if (_selectElementOrActivityFromProjectsOrgView != null)
                    {
                        _selectElementOrActivityFromProjectsOrgView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SelectElementOrActivityFromProjectsOrgView");
                }
            }
        }
        private void ValidateSelectElementOrActivityFromProjectsOrgView()
        {
            string validationError = null;
            SetValidationError("SelectElementOrActivityFromProjectsOrgView", validationError);
        }

        private void ValidateCheckForValidViewModelType()
        {
            string validationError = null;
            SetValidationError("CheckForValidViewModelType", validationError);
        }

        public IList<string> AcceptedStereotypeHierarchies
        {
            get { return _acceptedStereoTypeHierarchies; }
            set
            {
                // There is no equality test, so every assignment notifies. The list is held by
                // reference, so a caller who later edits it changes the accepted set without any
                // notice.
                _acceptedStereoTypeHierarchies = value;
                FirePropertyChanged("AcceptedStereotypeHierarchies");
            }
        }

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
        /// Sets both values through their setters, each of which notifies only if its value
        /// changed. checkEqual defaults to false, so a call with one argument also resets that
        /// flag.
        /// </summary>
        public void SetRequiredAccessKind(AccessKind requiredAccessKind, bool checkEqual = false)
        {
            RequiredAccessKind = requiredAccessKind;
            RequiredAccessKindCheckEqual = checkEqual;
        }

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

        private void ValidateRequiredAccessKind()
        {
            string validationError = null;
            SetValidationError("RequiredAccessKind", validationError);
        }

        private void ValidateRequiredAccessKindCheckEqual()
        {
            string validationError = null;
            SetValidationError("RequiredAccessKindCheckEqual", validationError);
        }

        private void ValidateIsResetDisabled()
        {
            string validationError = null;
            SetValidationError("IsResetDisabled", validationError);
        }

        private void ValidateAcceptedStereotypeHierarchies()
        {
            string validationError = null;
            SetValidationError("AcceptedStereotypeHierarchies", validationError);
        }

        public string DialogTitleLocalizationKey
        {
            get { return _dialogTitleLocalizationKey; }
            set
            {
                if (_dialogTitleLocalizationKey == value)
                {
                    return;
                }
                // The localized title depends on the key, so both notices fire together.
                _dialogTitleLocalizationKey = value;
                FirePropertyChanged(nameof(DialogTitleLocalizationKey));
                FirePropertyChanged(nameof(LocalizedDialogTitle));
            }
        }

        public string LocalizedDialogTitle
        {
            get
            {
                // A null, empty or whitespace key gives a null title and no lookup is made.
                if (!string.IsNullOrWhiteSpace(DialogTitleLocalizationKey))
                {
                    // The title is looked up again on each read rather than stored.
                    return LocalizationManager.Instance.LocalizeString(DialogTitleLocalizationKey, true, false, false);
                }
                return null;
            }
        }

        private void ValidateDialogTitleLocalizationKey()
        {
            string validationError = null;
            SetValidationError(nameof(DialogTitleLocalizationKey), validationError);
        }
        //<-- [ModelProperties]
    }
}
