/*
 * Drives a dialog for choosing dashboard charts or KPIs from projects. CopyFromViewData copies the
 * describing values through their setters and gets or creates the single
 * SelectElementOrActivityFromProjectsOrgViewModel child through ViewModelFactory. It then clears
 * the current selection and the type filters and rebuilds SubElements around that child. Callers
 * fill the filter lists with the Add methods, which also switch on the matching Check flags, and
 * fill DashBoardItems through SetDashBoardItems. ValidateSelection looks only at the separate
 * public SelectedDashBoardItems list, and CopyToViewData sends back ShortName, Name, StereoTypeId
 * and the child's view data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Collections.ObjectModel;
using System.IO.Packaging;
using System.Windows.Documents;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData))]
    public class SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel : ValidatingViewModel
    {
        private string _shortName;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private EntityId _preloadedEntityId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Both flags are switched on by the Add methods below and reset to false by
        /// CopyFromViewData.
        /// </summary>
        public bool CheckForValidViewModelType { get; set; }
        public bool CheckForValidEntityType { get; set; }

        public string ShortName
        {
            get { return _shortName; }
            set
            {
                if (_shortName == value)
                {
                    return;
                }
                _shortName = value;
                Validate();
                FirePropertyChanged("ShortName");
            }
        }

        /// <summary>
        /// True when SelectedDashBoardItems holds at least one item; DashBoardItems and
        /// SelectedElements are not consulted.
        /// </summary>
        public bool ValidateSelection()
        {
            return SelectedDashBoardItems.Count() > 0;
        }

        private string _invalidSelectionErrorMessage;
        public string InvalidSelectionErrorMessage
        {
            get
            {
                // A non-empty message set through the setter wins over the localized text; setting
                // null or "" brings the lookup back. The setter raises no notification.
                if (!string.IsNullOrEmpty(_invalidSelectionErrorMessage))
                {
                    return _invalidSelectionErrorMessage;
                }

                var message = LocalizationService.Localize("SelectDashBoardChartsOrKPIsDialog_InvalidSelection");
                // A localized result starting with "@" is replaced by a fixed English fallback.
                if (message.StartsWith("@"))
                {
                    message = "Please select valid elements";
                }

                return message;
            }

            set
            {
                _invalidSelectionErrorMessage = value;
            }
        }


        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                {
                    return;
                }
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            }
        }


        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter with no Validate call, unlike the other setters.
            internal set
            {
                if (_stereoTypeName == value)
                {
                    return;
                }
                _stereoTypeName = value;
                FirePropertyChanged("StereoTypeName");
            }
        }


        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                // Validate always runs; the notification fires only when the id changes ignoring
                // version, so null to null or the same entity with a new version stays silent.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && (oldValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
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
                Validate();
                // Same rule as StereoTypeId: stored and validated on every assignment, notified
                // only on a real change.
                if ((oldValue == null && _preloadedEntityId != null) || (oldValue != null && (oldValue.EqualsIgnoreVersion(_preloadedEntityId) == false)))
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
                if (_stereoTypeHierarchy == value)
                {
                    return;
                }
                _stereoTypeHierarchy = value;
                Validate();
                FirePropertyChanged("StereoTypeHierarchy");
            }
        }


        /// <summary>
        /// Called by the ShortName, Name, StereoTypeId, PreloadedEntityId, StereoTypeHierarchy and
        /// child setters, so each such change reruns all fourteen validators, each passing a null
        /// error for its property.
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
            ValidateDisplayedChildViewModel();
            ValidateSelectedElements();
            ValidateCheckForValidViewModelType();
            ValidateCheckForValidEntityType();
            ValidateInvalidSelectionErrorMessage();
            ValidateDashBoardItems();
            ValidateNotificationSettingsDialog();
        }


        private void ValidateShortName()
        {
            string shortNameVar = null;

            SetValidationError("ShortName", shortNameVar);
        }

        private void ValidateName()
        {
            string nameVar = null;

            SetValidationError("Name", nameVar);
        }

        private void ValidateStereoTypeName()
        {
            string stereoTypeNameVar = null;

            SetValidationError("StereoTypeName", stereoTypeNameVar);
        }

        private void ValidateStereoTypeId()
        {
            string stereoTypeIdVar = null;

            SetValidationError("StereoTypeId", stereoTypeIdVar);
        }

        private void ValidatePreloadedEntityId()
        {
            string preloadedEntityIdVar = null;

            SetValidationError("PreloadedEntityId", preloadedEntityIdVar);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string stereoTypeHierarchyVar = null;

            SetValidationError("StereoTypeHierarchy", stereoTypeHierarchyVar);
        }


        protected override void CopyFromViewData(ViewData viewData)
        {
            var ViewDataToCopyFrom = (SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData)viewData;
            ShortName = ViewDataToCopyFrom.ShortName;
            Name = ViewDataToCopyFrom.Name;
            StereoTypeName = ViewDataToCopyFrom.StereoTypeName;
            StereoTypeId = ViewDataToCopyFrom.StereoTypeId;
            PreloadedEntityId = ViewDataToCopyFrom.PreloadedEntityId;
            StereoTypeHierarchy = ViewDataToCopyFrom.StereoTypeHierarchy;
            // Reuses or creates the child with this model as parent, or sets null when the view
            // data has none; the setter then sets this model as the child's parent, validates and
            // notifies.
            SelectElementOrActivityFromProjectsOrgView = ViewDataToCopyFrom.SelectElementOrActivityFromProjectsOrgView != null ? ViewModelFactory.GetOrCreate<SelectElementOrActivityFromProjectsOrgViewModel>(this, ViewDataToCopyFrom.SelectElementOrActivityFromProjectsOrgView) : null;
            // Assigning an empty list first clears IsSelected on every child currently returned as
            // selected, leaving nothing selected.
            SelectedElements = new List<ViewModel>();
            CheckForValidViewModelType = false;
            CheckForValidEntityType = false;
            // The type filters are emptied and their flags reset, so Add calls made before a copy
            // are lost and must be repeated afterwards.
            _validViewModelTypes.Clear();
            _validEntityTypeFullNames.Clear();
            // Runs last so SubElements wraps the child just assigned above.
            InitSubElements();
        }


        /// <summary>
        /// Writes only ShortName, Name, StereoTypeId and the child's view data, or null for it when
        /// there is no child.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataToCopyTo = (SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogData)viewData;
            viewDataToCopyTo.ShortName = ShortName;
            viewDataToCopyTo.Name = Name;
            viewDataToCopyTo.StereoTypeId = StereoTypeId;
            viewDataToCopyTo.SelectElementOrActivityFromProjectsOrgView = SelectElementOrActivityFromProjectsOrgView != null ? SelectElementOrActivityFromProjectsOrgView.GetViewData<SelectElementOrActivityFromProjectsOrgViewData>() : null;
        }


        /// <summary>
        /// Yields up to three ids in order: the model's own, the stereotype and the preloaded
        /// entity, skipping nulls.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (PreloadedEntityId != null)
            {
                yield return PreloadedEntityId;
            }
        }

        /// <summary>
        /// Filter lists filled by the Add methods and cleared, but not replaced, by
        /// CopyFromViewData; readonly keeps the same instances for the model's lifetime.
        /// </summary>
        private readonly List<Type> _validViewModelTypes = new List<Type>();
        private readonly List<string> _validEntityTypeFullNames = new List<string>();

        public List<SelectedDashBoardItemViewModel> DashBoardItemsFilter = new List<SelectedDashBoardItemViewModel>();

        private SelectElementOrActivityFromProjectsOrgViewModel _selectElementOrActivityFromProjectsOrgView;
        public SelectElementOrActivityFromProjectsOrgViewModel SelectElementOrActivityFromProjectsOrgView
        {
            get
            {
                return _selectElementOrActivityFromProjectsOrgView;
            }

            set
            {
                // Reference comparison; on a new non-null child this model is set as its parent
                // before validation and the notification.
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
            string selectElementOrActivityFromProjectsOrgViewVar = null;

            SetValidationError("SelectElementOrActivityFromProjectsOrgView", selectElementOrActivityFromProjectsOrgViewVar);
        }

        /// <summary>
        /// Plain auto-property with no notification or validation logic of its own.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }

        /// <summary>
        /// Changes no state; it raises a change notification for "SelectionIsValid" so bindings on
        /// that name re-read their value.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Builds a fresh composite list holding one inner list with the current child. SubElements
        /// stays null until the first CopyFromViewData, and a null child ends up as a single null
        /// entry. Replacing the list raises no notification.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();

            var addedList = new List<SelectElementOrActivityFromProjectsOrgViewModel>();
            addedList.Add(SelectElementOrActivityFromProjectsOrgView);

            _subElements.AddList(addedList);
        }

        public IEnumerable<ViewModel> SelectedElements
        {
            get
            {
                // Delegates to GetSelectedChildren(true) from the base class on each read.
                return GetSelectedChildren(true);
            }
            set
            {
                // Clears the old selection before marking the new one, so setting {B, C} while {A,
                // B} is selected ends with exactly B and C selected. A null value throws when the
                // second loop starts, after the old selection is cleared.
                foreach (var model in GetSelectedChildren(true))
                {
                    model.IsSelected = false;
                }
                foreach (var model in value)
                {
                    model.IsSelected = true;
                }
                FirePropertyChanged("SelectedElements");
            }
        }
      
        /// <summary>
        /// Backing store for DashBoardItems; the read-only wrapper created in the constructor shows
        /// every change made by SetDashBoardItems and ClearDashBoardItems.
        /// </summary>
        private readonly ViewModelCollection<SelectedDashBoardItemViewModel> _dashBoardItems = new ViewModelCollection<SelectedDashBoardItemViewModel>();
        public ReadOnlyObservableCollection<SelectedDashBoardItemViewModel> DashBoardItems { get; private set; }
        /// <summary>
        /// No method in this class adds to it, so it holds only what callers put there.
        /// </summary>
        public List<SelectedDashBoardItemViewModel> SelectedDashBoardItems = new List<SelectedDashBoardItemViewModel>();

        public SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel()
        {
            DashBoardItems = new ReadOnlyObservableCollection<SelectedDashBoardItemViewModel>(_dashBoardItems);
        }

        public void AddValidViewModelType(Type viewModelType)
        {
            // Null throws; duplicates are accepted and the flag turns on with the first valid
            // type.
            if (viewModelType == null)
            {
                throw new ArgumentNullException("viewModelType");
            }

            CheckForValidViewModelType = true;
            _validViewModelTypes.Add(viewModelType);
        }

        public void AddValidViewModelTypeFullName(string viewModelTypeFullName)
        {
            if (viewModelTypeFullName == null)
            {
                throw new ArgumentNullException("viewModelTypeFullName");
            }

            // Looks the name up among the factory's known view model types by exact FullName; an
            // unknown name is ignored and leaves the flag unchanged, so a misspelt name adds
            // nothing.
            var type = ViewModelFactory.GetKnownViewModelTypes().FirstOrDefault(t => t.FullName == viewModelTypeFullName);

            if (type != null)
            {
                CheckForValidViewModelType = true;
                _validViewModelTypes.Add(type);
            }
        }

        public void AddValidEntityTypeFullName(string entityTypeFullName)
        {
            if (entityTypeFullName == null)
            {
                throw new ArgumentNullException("entityTypeFullName");
            }

            // Stores the name as given without checking that such a type exists.
            CheckForValidEntityType = true;
            _validEntityTypeFullNames.Add(entityTypeFullName);
        }

        public void SetDashBoardItems(List<SelectedDashBoardItemViewModel> items)
        {
            // Replaces the whole content while keeping the given order; a null list throws at the
            // foreach after the old items are already cleared.
            _dashBoardItems.Clear();
            foreach (SelectedDashBoardItemViewModel item in items)
            {
                _dashBoardItems.Add(item);
            }
        }

        public void ClearDashBoardItems()
        {
            _dashBoardItems.Clear();
        }


        /// <summary>
        /// Not included in GetChildren, AddChild or either copy method.
        /// </summary>
        public NotificationSettingsDialogModel NotificationSettingsDialog { get; set; }
        

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Adds the child even when it is null.
            children.Add(_selectElementOrActivityFromProjectsOrgView);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Assigns the field directly, bypassing the setter, so no validation or notification
            // fires; other property names go to the base class.
            if (propertyName == "SelectElementOrActivityFromProjectsOrgView") { _selectElementOrActivityFromProjectsOrgView = (SelectElementOrActivityFromProjectsOrgViewModel)childViewModel; }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Every added child, whichever branch took it, gets this model as parent.
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// This validator and those below follow the same pattern as the ones above, passing a null
        /// error for their property.
        /// </summary>
        private void ValidateDisplayedChildViewModel()
        {
            string displayedChildViewModelVar = null;

            SetValidationError("DisplayedChildViewModel", displayedChildViewModelVar);
        }

        private void ValidateSelectedElements()
        {
            string selectedElementsVar = null;

            SetValidationError("SelectedElements", selectedElementsVar);
        }

        private void ValidateCheckForValidViewModelType()
        {
            string checkForValidViewModelTypeVar = null;

            SetValidationError("CheckForValidViewModelType", checkForValidViewModelTypeVar);
        }

        private void ValidateCheckForValidEntityType()
        {
            string checkForValidEntityTypeVar = null;

            SetValidationError("CheckForValidEntityType", checkForValidEntityTypeVar);
        }

        private void ValidateInvalidSelectionErrorMessage()
        {
            string invalidSelectionErrorMessageVar = null;

            SetValidationError("InvalidSelectionErrorMessage", invalidSelectionErrorMessageVar);
        }


        private void ValidateDashBoardItems()
        {
            string dashBoardItemsVar = null;

            SetValidationError("DashBoardItems", dashBoardItemsVar);
        }


        private void ValidateNotificationSettingsDialog()
        {
            string notificationSettingsDialogVar = null;

            SetValidationError("NotificationSettingsDialog", notificationSettingsDialogVar);
        }

    }
}
