/*
 * Backs a dialog in which the user picks elements or activities from projects. One child org view
 * model supplies what can be chosen, and this model tracks which children are selected and whether
 * they pass optional type filters. CopyFromViewData loads names, stereotype data and the child,
 * then clears the selection and every filter and rebuilds SubElements last, so filters must be
 * registered with the Add methods after loading. ValidateSelection checks each selected child with
 * IsValidViewModel, and InvalidSelectionErrorMessage supplies the text to show when that check
 * fails.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(SelectElementsOrActivitiesFromProjectsDialogData))]
    public class SelectElementsOrActivitiesFromProjectsDialogModel : ValidatingViewModel
    {
        #region Field definitions
        private string _shortName;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private EntityId _preloadedEntityId;
        private string _stereoTypeHierarchy;
        private SelectElementOrActivityFromProjectsOrgViewModel _selectElementOrActivityFromProjectsOrgView;
        #endregion
        #region Public Properties
        /// <summary>
        /// Plain auto-property: setting it neither validates nor raises a change notification.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }
        public IEnumerable<ViewModel> SelectedElements
        {
            // Read from the base class's GetSelectedChildren on every access, so it reflects the
            // children's current IsSelected flags rather than a stored list.
            get { return GetSelectedChildren(true); }
            // Replaces the selection in two passes: it first clears every selected child, then
            // marks each child in value. Children not in value end up unselected, and a null value
            // throws in the second foreach after the first pass has already run.
            set
            {
                // set IsSelected property to false for all children that are selected right now
                var selectedChildren = GetSelectedChildren(true);
                foreach (var child in selectedChildren)
                {
                    child.IsSelected = false;
                }

                // set IsSelected property to true for all children that are contained in the new value
                foreach (var child in value)
                {
                    child.IsSelected = true;
                }
                FirePropertyChanged("SelectedElements");
            }
        }
        /// <summary>
        /// Applies whichever filters are switched on, and with both flags false every view model
        /// passes. Type matching is exact on GetType, so a subclass of a registered type fails.
        /// Example: after only AddValidEntityTypeFullName("X"), a model whose EntityId.EntityTypeId
        /// is "X" passes, while one with another type id or a null EntityId fails.
        /// </summary>
        public bool IsValidViewModel(ViewModel viewModel)
        {
            if (CheckForValidViewModelType)
            {
                if (!_validViewModelTypes.Contains(viewModel.GetType()))
                    return false;
            }

            if (CheckForValidEntityType)
            {
                if (viewModel.EntityId == null || !_validEntityTypeFullNames.Contains(viewModel.EntityId.EntityTypeId))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Registering a type also switches the type filter on; duplicate entries are kept but do
        /// not change the result of Contains.
        /// </summary>
        public void AddValidViewModelType(Type viewModelType)
        {
            if (viewModelType == null)
                throw new ArgumentNullException("viewModelType");

            CheckForValidViewModelType = true;
            _validViewModelTypes.Add(viewModelType);
        }
        public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
                throw new ArgumentNullException("viewModelTypeFullName");

            // search view model type by full name
            Type viewModelType = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);
            if(viewModelType != null)
            {
                CheckForValidViewModelType = true;
                _validViewModelTypes.Add(viewModelType);
            }
        }
        public void AddValidEntityTypeFullName(string entityTypeFullName)
        {
            if (entityTypeFullName == null)
                throw new ArgumentNullException("entityTypeFullName");

            // As with the type filter, the first registered name switches entity filtering on.
            CheckForValidEntityType = true;
            _validEntityTypeFullNames.Add(entityTypeFullName);
        }
        /// <summary>
        /// These flags can also be set directly; turning one on while its list is empty makes
        /// IsValidViewModel reject every model for that check.
        /// </summary>
        public bool CheckForValidViewModelType { get; set; }
        public bool CheckForValidEntityType { get; set; }
        /// <summary>
        /// The filter lists grow only through the Add methods and are emptied by CopyFromViewData.
        /// </summary>
        private readonly List<Type> _validViewModelTypes = new List<Type>();
        private readonly List<string> _validEntityTypeFullNames = new List<string>();
        public string ShortName
        {
            get
            {
                return _shortName;
            }
            set
            {
                // String != compares by ordinal value, so assigning equal text skips both
                // validation and notification.
                if (_shortName != value)
                {
                    string oldValue = _shortName;
                    _shortName = value;
                    Validate();
                    FirePropertyChanged("ShortName");
                }
            }
        }
        /// <summary>
        /// Enumerable.All returns true for an empty sequence, so a selection with nothing in it
        /// counts as valid.
        /// </summary>
        public bool ValidateSelection()
        {
            return SelectedElements.All(IsValidViewModel);
        }
        public string InvalidSelectionErrorMessage
        {
            get
            {
                // A non-empty message set explicitly takes priority; otherwise the localized text
                // for the key is used, and a result starting with "@" is replaced by a fixed
                // English message.
                if (!string.IsNullOrEmpty(_invalidSelectionErrorMessage))
                    return _invalidSelectionErrorMessage;

                const string errorMessageKey = "SelectElementsDialogModel_InvalidSelection";
                string errorMessage = LocalizationService.Localize(errorMessageKey);
                if (errorMessage.StartsWith("@"))
                    errorMessage = "Please select valid elements";

                return errorMessage;
            }
            set { _invalidSelectionErrorMessage = value; }
        }
        private string _invalidSelectionErrorMessage;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion

        #region Constructor

        public SelectElementsOrActivitiesFromProjectsDialogModel()
        {}
        #endregion

        #region ValidatingViewModel members

        /// <summary>
        /// Runs every per-property check in turn, so each setter that calls it refreshes the
        /// validation entries of all properties, not only its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateShortName();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidatePreloadedEntityId();
            ValidateStereoTypeHierarchy();
            ValidateSelectElementOrActivityFromProjectsOrgView();
            ValidateSelectedElements();
            ValidateInvalidSelectionErrorMessage();
            ValidateDisplayedChildViewModel();
            ValidateCheckForValidViewModelType();
            ValidateCheckForValidEntityType();
        }


        /// <summary>
        /// Each Validate helper below passes a null result to SetValidationError for its property
        /// name without inspecting the value.
        /// </summary>
        private void ValidateShortName()
        {
            string validationResult = null;
            SetValidationError("ShortName", validationResult);
        }
        private void ValidateName()
        {
            string validationResult = null;
            SetValidationError("Name", validationResult);
        }
        private void ValidateStereoTypeName()
        {
            string validationResult = null;
            SetValidationError("StereoTypeName", validationResult);
        }
        private void ValidateStereoTypeId()
        {
            string validationResult = null;
            SetValidationError("StereoTypeId", validationResult);
        }
        private void ValidatePreloadedEntityId()
        {
            string validationResult = null;
            SetValidationError("PreloadedEntityId", validationResult);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationResult = null;
            SetValidationError("StereoTypeHierarchy", validationResult);
        }

        private void ValidateSelectElementOrActivityFromProjectsOrgView()
        {
            string validationResult = null;
            SetValidationError("SelectElementOrActivityFromProjectsOrgView", validationResult);
        }
        #endregion

        #region ViewModel members
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_selectElementOrActivityFromProjectsOrgView);
            return children;
        }
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The named child is stored directly in the field, bypassing the property setter, so
            // no validation or change notification happens here.
            if (propertyName == "SelectElementOrActivityFromProjectsOrgView")
            {
                _selectElementOrActivityFromProjectsOrgView = (SelectElementOrActivityFromProjectsOrgViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel,propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Only raises a SelectionIsValid notification so bound listeners re-evaluate; no state
        /// changes.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        /// <summary>
        /// Null until CopyFromViewData has run InitSubElements.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Creates a new composite list on each call and adds a one-item list holding the current
        /// org view, which is null if the view data had none.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();

            List<SelectElementOrActivityFromProjectsOrgViewModel> tmp = new List<SelectElementOrActivityFromProjectsOrgViewModel>();
            tmp.Add(SelectElementOrActivityFromProjectsOrgView);
            _subElements.AddList(tmp);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            SelectElementsOrActivitiesFromProjectsDialogData viewDataTyped = (SelectElementsOrActivitiesFromProjectsDialogData) viewData;
            ShortName = viewDataTyped.ShortName;
            Name = viewDataTyped.Name;
            StereoTypeName = viewDataTyped.StereoTypeName;
            StereoTypeId = viewDataTyped.StereoTypeId;
            PreloadedEntityId = viewDataTyped.PreloadedEntityId;
            StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
            // GetOrCreate receives this model as parent; the setter then calls SetParentViewModel
            // and validates only when the reference actually changes.
            SelectElementOrActivityFromProjectsOrgView = viewDataTyped.SelectElementOrActivityFromProjectsOrgView != null ? ViewModelFactory.GetOrCreate<SelectElementOrActivityFromProjectsOrgViewModel>(this, viewDataTyped.SelectElementOrActivityFromProjectsOrgView) : null;

            // Assigning an empty list runs the setter, which deselects every selected child. The
            // filter flags and lists are then reset, which discards any filter registered before
            // loading.
            SelectedElements = new List<ViewModel>();
            CheckForValidViewModelType = false;
            CheckForValidEntityType = false;
            _validViewModelTypes.Clear();
            _validEntityTypeFullNames.Clear();

            // dieser muss am Schluss ganz am Schluss stehen,
            // da wichtige Operation erst wie SelectedChildren, ChildrenGroupsvorhanden sind.
            InitSubElements();

        }

        protected override void CopyToViewData(ViewData viewData)
        {
            SelectElementsOrActivitiesFromProjectsDialogData viewDataTyped = (SelectElementsOrActivitiesFromProjectsDialogData) viewData;
            viewDataTyped.ShortName = ShortName;
            viewDataTyped.Name = Name;
            // Only ShortName, Name and the org view are written; stereotype and preloaded-entity
            // values, the selection and the filters stay out of the view data.
            viewDataTyped.SelectElementOrActivityFromProjectsOrgView = SelectElementOrActivityFromProjectsOrgView != null ? SelectElementOrActivityFromProjectsOrgView.GetViewData<SelectElementOrActivityFromProjectsOrgViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
            // Null ids are skipped, so zero to three ids are yielded.
            if (StereoTypeId != null) yield return StereoTypeId;
            if (PreloadedEntityId != null) yield return PreloadedEntityId;
        }
        #endregion

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setters that never call Validate, unlike the other properties; this one
            // notifies only when the string changes.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Notifies when the id becomes set or refers to a different entity; a change of
                // version alone raises nothing.
                if (oldValue == null && _stereoTypeId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public EntityId PreloadedEntityId
        {
            get { return _preloadedEntityId; }
            set
            {
                EntityId oldValue = _preloadedEntityId;
                _preloadedEntityId = value;
                // Validates on every assignment, even one that leaves the value unchanged, before
                // deciding whether to notify.
                Validate();
                if (oldValue == null && _preloadedEntityId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_preloadedEntityId))
                {
                    FirePropertyChanged("PreloadedEntityId");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        public SelectElementOrActivityFromProjectsOrgViewModel SelectElementOrActivityFromProjectsOrgView
        {
            get { return _selectElementOrActivityFromProjectsOrgView; }
            set
            {
                // Reference comparison: assigning the same instance again does nothing, while a
                // new non-null child gets this model as its parent before validation and
                // notification run.
                if (!ReferenceEquals(_selectElementOrActivityFromProjectsOrgView, value))
                {
                    _selectElementOrActivityFromProjectsOrgView = value;
                    if (_selectElementOrActivityFromProjectsOrgView != null)
                    { _selectElementOrActivityFromProjectsOrgView.SetParentViewModel(this); }
                    Validate();
                    FirePropertyChanged("SelectElementOrActivityFromProjectsOrgView");
                }
            }
        }

        private void ValidateSelectedElements()
        {
            string validationResult = null;
            SetValidationError("SelectedElements", validationResult);
        }

        private void ValidateInvalidSelectionErrorMessage()
        {
            string validationResult = null;
            SetValidationError("InvalidSelectionErrorMessage", validationResult);
        }

        private void ValidateDisplayedChildViewModel()
        {
            string validationResult = null;
            SetValidationError("DisplayedChildViewModel", validationResult);
        }

        private ObservableCompositeList _subElements;

        private void ValidateCheckForValidViewModelType()
        {
            string validationResult = null;
            SetValidationError("CheckForValidViewModelType", validationResult);
        }

        private void ValidateCheckForValidEntityType()
        {
            string validationResult = null;
            SetValidationError("CheckForValidEntityType", validationResult);
        }
    }
}
