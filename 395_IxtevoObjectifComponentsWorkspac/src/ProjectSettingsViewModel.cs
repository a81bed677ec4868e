/*
 * Holds a project's workspace settings together with a list of per-profile settings, and moves
 * them to and from a ProjectSettingsViewData. The profile entries live in a private
 * ViewModelCollection that callers see only through a read-only wrapper. They change through
 * CreateItemInProfileSettings, AddChild, RemoveItemFromProfileSettings and the view data copy, and
 * GetChildren reports them as children of this view model. Most setters store the value, run
 * Validate over every property and then notify; the two internal boolean setters only notify.
 * GetObservedEntityIds names this view model's id, the last profile id and the project id for
 * entity-store observation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(ProjectSettingsViewData))]
    public class ProjectSettingsViewModel : ValidatingViewModel
    {
        #region Private instance variables

        private EntityId _lastProfileId;
        private EntityId _projectId;
        private string _defaultLayout;
        private bool _isNavigationPinned;
        private string _defaultPreviousLayout;
        private long _customColor;
        private DateTime? _lastAccessDate;
        private bool _showNavigationBarWhenOpeningProject;
        private bool _dontLoadLayoutSettingsWhenOpeningProject;
        /// <summary>
        /// Backing list for the profile entries; it is readonly, so the wrapper built in the
        /// constructor keeps pointing at this same instance.
        /// </summary>
        private readonly ViewModelCollection<ProfileSettingsViewModel> _profileSettings = new ViewModelCollection<ProfileSettingsViewModel>();

        #endregion

        /// <summary>
        /// Set to false here, whereas ProfileSettingsViewModel sets it to true; the base class
        /// decides what the flag changes.
        /// </summary>
        protected override bool DisableFirePropertyChanged => false;

        #region Constructors

        public ProjectSettingsViewModel()
        {
            // The wrapper shows every addition and removal made to _profileSettings but gives
            // callers no way to change the list; it is assigned only here because its setter is
            // private.
            ProfileSettings = new ReadOnlyObservableCollection<ProfileSettingsViewModel>(_profileSettings);
            // Registers the backing list with the base class once, at construction, before any
            // entry exists.
            ObserveChildren(_profileSettings);
        }

        #endregion

        #region Public properties

        public string DefaultLayout
        {
            get { return _defaultLayout; }
            set
            {
                if (_defaultLayout != value)
                {
                    var oldValue = _defaultLayout;
                    _defaultLayout = value;
                    Validate();
                    FirePropertyChanged("DefaultLayout");
                }
            }
        }

        public EntityId LastProfileId
        {
            get { return _lastProfileId; }
            set
            {
                // The id is stored and validated on every assignment, but LastProfileId is
                // announced only when the id changes. A change here means null to non-null, or an
                // old id that EqualsIgnoreVersion reports different from the new one.
                var oldValue = _lastProfileId;
                _lastProfileId = value;
                Validate();
                if ((oldValue == null && _lastProfileId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_lastProfileId)))
                {
                    FirePropertyChanged("LastProfileId");
                }
            }
        }

        public EntityId ProjectId
        {
            get { return _projectId; }
            set
            {
                // Same store, validate, then conditional notify sequence as LastProfileId, applied
                // to the project id.
                var oldValue = _projectId;
                _projectId = value;
                Validate();
                if ((oldValue == null && _projectId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_projectId)))
                {
                    FirePropertyChanged("ProjectId");
                }
            }
        }

        public ReadOnlyObservableCollection<ProfileSettingsViewModel> ProfileSettings { get; private set; }

        #endregion

        #region Item add methods

        /// <summary>
        /// When localInitialization is true, the entry is built here and initialised with this view
        /// model's EntityId and with itself as parent. When it is false, ViewModelService builds
        /// it. Either way the entry is appended with the two-argument Add, which also receives this
        /// view model, and is returned for the caller to fill in.
        /// </summary>
        public ProfileSettingsViewModel CreateItemInProfileSettings(bool localInitialization)
        {
            ProfileSettingsViewModel item;
            if (localInitialization)
            {
                item = new ProfileSettingsViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ProfileSettingsViewModel>(this);
            }
            _profileSettings.Add(this, item);
            return item;
        }

        #endregion

        #region Item remove methods

        public void RemoveItemFromProfileSettings(ProfileSettingsViewModel item)
        {
            // Removes the given entry from the backing list, and the read-only ProfileSettings
            // wrapper shows the removal.
            _profileSettings.Remove(item);
        }

        #endregion

        #region Validate methods

        /// <summary>
        /// Runs all ten property checks in a fixed order, even when a setter changed only one
        /// property; each check passes a null error under its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateDefaultLayout();
            ValidateLastProfileId();
            ValidateProjectId();
            ValidateProfileSettings();
            ValidateIsNavigationPinned();
            ValidateDefaultPreviousLayout();
            ValidateCustomColor();
            ValidateLastAccessDate();
            ValidateShowNavigationBarWhenOpeningProject();
            ValidateDontLoadLayoutSettingsWhenOpeningProject();
        }

        private void ValidateDefaultLayout()
        {
            string validationError = null;
            SetValidationError("DefaultLayout", validationError);
        }

        private void ValidateLastProfileId()
        {
            string validationError = null;
            SetValidationError("LastProfileId", validationError);
        }

        private void ValidateProjectId()
        {
            string validationError = null;
            SetValidationError("ProjectId", validationError);
        }

        #endregion

        #region ViewModel hierarchy

        /// <summary>
        /// Starts from the base class's list and appends the profile entries in collection order,
        /// so base children come first.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_profileSettings);
            return children;
        }

        /// <summary>
        /// Adds a child that arrives under a property name. Entries for ProfileSettings go into the
        /// backing list through the one-argument Add, and any other name is handed to the base
        /// class. A child under ProfileSettings that is not a ProfileSettingsViewModel makes the
        /// cast throw before anything is added. The parent link is set after the add, whatever the
        /// name.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ProfileSettings":
                    _profileSettings.Add((ProfileSettingsViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region ViewData transfer

        /// <summary>
        /// Scalar values are copied first through their setters, each of which validates or
        /// notifies. The profile list is rebuilt last from the view data's ProfileSettings, with
        /// this view model passed in as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ProjectSettingsViewData)viewData;
            LastProfileId = typedViewData.LastProfileId;
            ProjectId = typedViewData.ProjectId;
            DefaultLayout = typedViewData.DefaultLayout;
            IsNavigationPinned = typedViewData.IsNavigationPinned;
            DefaultPreviousLayout = typedViewData.DefaultPreviousLayout;
            CustomColor = typedViewData.CustomColor;
            LastAccessDate = typedViewData.LastAccessDate;
            ShowNavigationBarWhenOpeningProject = typedViewData.ShowNavigationBarWhenOpeningProject;
            DontLoadLayoutSettingsWhenOpeningProject = typedViewData.DontLoadLayoutSettingsWhenOpeningProject;

            _profileSettings.CopyFromViewDataCollection(this, typedViewData.ProfileSettings);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ProjectSettingsViewData)viewData;
            typedViewData.IsNavigationPinned = IsNavigationPinned;
            // The collection converts its current entries into ProfileSettingsViewData items, so
            // the view data receives view data objects rather than the view models themselves.
            typedViewData.ProfileSettings = _profileSettings.GetViewDataCollection<ProfileSettingsViewData>();
            typedViewData.ProjectId = ProjectId;
            typedViewData.LastProfileId = LastProfileId;
            typedViewData.DefaultLayout = DefaultLayout;
            typedViewData.DefaultPreviousLayout = DefaultPreviousLayout;
            typedViewData.CustomColor = CustomColor;
            typedViewData.LastAccessDate = LastAccessDate;
            typedViewData.ShowNavigationBarWhenOpeningProject = ShowNavigationBarWhenOpeningProject;
            typedViewData.DontLoadLayoutSettingsWhenOpeningProject = DontLoadLayoutSettingsWhenOpeningProject;
        }

        #endregion

        #region Entity store observation

        /// <summary>
        /// Lazy iterator yielding up to three ids, in the order own id, last profile id, project
        /// id, and skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (LastProfileId != null)
            {
                yield return LastProfileId;
            }

            if (ProjectId != null)
            {
                yield return ProjectId;
            }
        }

        #endregion        

        private void ValidateProfileSettings()
        {
            string validationError = null;
            SetValidationError("ProfileSettings", validationError);
        }

        public bool IsNavigationPinned
        {
            get { return _isNavigationPinned; }
            set
            {
                if (_isNavigationPinned != value)
                {
                    var oldValue = _isNavigationPinned;
                    _isNavigationPinned = value;
                    Validate();
                    FirePropertyChanged("IsNavigationPinned");
                }
            }
        }

        private void ValidateIsNavigationPinned()
        {
            string validationError = null;
            SetValidationError("IsNavigationPinned", validationError);
        }

        public string DefaultPreviousLayout
        {
            get { return _defaultPreviousLayout; }
            set
            {
                if (_defaultPreviousLayout != value)
                {
                    var oldValue = _defaultPreviousLayout;
                    _defaultPreviousLayout = value;
                    Validate();
                    FirePropertyChanged("DefaultPreviousLayout");
                }
            }
        }

        private void ValidateDefaultPreviousLayout()
        {
            string validationError = null;
            SetValidationError("DefaultPreviousLayout", validationError);
        }

        public long CustomColor
        {
            get { return _customColor; }
            set
            {
                if (_customColor != value)
                {
                    var oldValue = _customColor;
                    _customColor = value;
                    Validate();
                    FirePropertyChanged("CustomColor");
                }
            }
        }

        private void ValidateCustomColor()
        {
            string validationError = null;
            SetValidationError("CustomColor", validationError);
        }

        /// <summary>
        /// Nullable comparison: null to a date counts as a change, and null to null does not.
        /// </summary>
        public DateTime? LastAccessDate
        {
            get { return _lastAccessDate; }
            set
            {
                if (_lastAccessDate != value)
                {
                    var oldValue = _lastAccessDate;
                    _lastAccessDate = value;
                    Validate();
                    FirePropertyChanged("LastAccessDate");
                }
            }
        }

        private void ValidateLastAccessDate()
        {
            string validationError = null;
            SetValidationError("LastAccessDate", validationError);
        }

        public bool ShowNavigationBarWhenOpeningProject
        {
            get { return _showNavigationBarWhenOpeningProject; }
            // Settable only within this assembly; unlike the setters above, it stores the value
            // and notifies without running Validate.
            internal set
            {
                if (_showNavigationBarWhenOpeningProject != value)
                {
                    _showNavigationBarWhenOpeningProject = value;
                    FirePropertyChanged("ShowNavigationBarWhenOpeningProject");
                }
            }
        }        

        private void ValidateShowNavigationBarWhenOpeningProject()
        {
            string validationError = null;
            SetValidationError("ShowNavigationBarWhenOpeningProject", validationError);
        }

        private void ValidateDontLoadLayoutSettingsWhenOpeningProject()
        {
            string validationError = null;
            SetValidationError("DontLoadLayoutSettingsWhenOpeningProject", validationError);
        }

        public bool DontLoadLayoutSettingsWhenOpeningProject
        {
            get { return _dontLoadLayoutSettingsWhenOpeningProject; }
            // Follows the same internal, notify-only pattern as
            // ShowNavigationBarWhenOpeningProject: an unchanged value is ignored, and a new one is
            // stored and announced without validation.
            internal set
            {
                if (_dontLoadLayoutSettingsWhenOpeningProject != value)
                {
                    _dontLoadLayoutSettingsWhenOpeningProject = value;
                    FirePropertyChanged("DontLoadLayoutSettingsWhenOpeningProject");
                }
            }
        }
    }
}
