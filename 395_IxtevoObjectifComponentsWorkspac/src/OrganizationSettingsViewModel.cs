/*
 * Holds organization-level workspace settings as a validating view model that mirrors an
 * OrganizationSettingsViewData. CopyFromViewData fills the scalar properties and then the nested
 * profile-settings children, and CopyToViewData writes them all back. Each stored value triggers
 * the whole Validate pass before its change notification, so every per-property validator reruns
 * on each such assignment. Profile settings live in a private ViewModelCollection shown to the
 * outside only through a read-only wrapper, so items enter through CreateItemInProfileSettings or
 * AddChild and leave through RemoveItemFromProfileSettings. GetObservedEntityIds reports the
 * model's own, organization and last-profile ids.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels {
    [ViewModel(typeof(OrganizationSettingsViewData))]
    public class OrganizationSettingsViewModel : ValidatingViewModel {
        #region DefaultLayout

        private string _defaultLayout;
        public string DefaultLayout {
            get => _defaultLayout;
            set {
                // Only a changed value is stored; strings compare by value here, so assigning an
                // equal string skips both validation and the notification.
                if (_defaultLayout != value) {
                    var oldValue = _defaultLayout;
                    _defaultLayout = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultLayout));
                }
            }
        }

        #endregion

        #region OrganizationId

        private EntityId _organizationId;
        public EntityId OrganizationId {
            get => _organizationId;
            // Unlike the string and bool setters, this one stores and validates on every
            // assignment, then notifies only on a real change: null to non-null fires, null to
            // null does not, and two ids that EqualsIgnoreVersion treats as equal do not either.
            set {
                var oldValue = _organizationId;
                _organizationId = value;
                Validate();
                if (oldValue == null && _organizationId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_organizationId)) {
                    FirePropertyChanged(nameof(OrganizationId));
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs all seven per-property validators in a fixed order. Because setters call it,
        /// CopyFromViewData runs it once for each id property and once for each scalar whose value
        /// changed.
        /// </summary>
        protected override void Validate() {
            ValidateDefaultLayout();
            ValidateOrganizationId();
            ValidateLastProfileId();
            ValidateProfileSettings();
            ValidateIsNavigationPinned();
            ValidateDefaultPreviousLayout();
            ValidateLastAccessDate();
        }

        /// <summary>
        /// Like every Validate* method in this class, it always passes a null error for its own
        /// property name.
        /// </summary>
        private void ValidateOrganizationId() {
            string validationError = null;
            SetValidationError(nameof(OrganizationId), validationError);
        }

        /// <summary>
        /// Scalars go through the public setters, so each one validates and raises its own
        /// notification. The profile-settings children are reconciled last, with this model passed
        /// as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var theViewData = (OrganizationSettingsViewData)viewData;

            OrganizationId = theViewData.OrganizationId;
            DefaultLayout = theViewData.DefaultLayout;
            LastProfileId = theViewData.LastProfileId;
            IsNavigationPinned = theViewData.IsNavigationPinned;
            DefaultPreviousLayout = theViewData.DefaultPreviousLayout;
            LastAccessDate = theViewData.LastAccessDate;

            _profileSettings.CopyFromViewDataCollection(this, theViewData.ProfileSettings);
        }

        /// <summary>
        /// Every field, including LastProfileId and DefaultPreviousLayout, is written back to the
        /// view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var theViewData = (OrganizationSettingsViewData)viewData;
            theViewData.IsNavigationPinned = IsNavigationPinned;
            // Replaces the view data's ProfileSettings with a collection built from the current
            // child view models.
            theViewData.ProfileSettings = _profileSettings.GetViewDataCollection<ProfileSettingsViewData>();
            theViewData.OrganizationId = OrganizationId;
            theViewData.DefaultLayout = DefaultLayout;
            theViewData.LastAccessDate = LastAccessDate;
            theViewData.LastProfileId = LastProfileId;
            theViewData.DefaultPreviousLayout = DefaultPreviousLayout;
        }
        /// <summary>
        /// Yields up to three ids in the order own EntityId, OrganizationId, LastProfileId,
        /// skipping any that are null; with no last profile, for example, it yields two.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
            if (OrganizationId != null) {
                yield return OrganizationId;
            }
            if (LastProfileId != null) {
                yield return LastProfileId;
            }
        }

        #region LastProfileId

        private EntityId _lastProfileId;
        public EntityId LastProfileId {
            get => _lastProfileId;
            set {
                var oldValue = _lastProfileId;
                _lastProfileId = value;
                Validate();
                if (oldValue == null && _lastProfileId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_lastProfileId)) {
                    FirePropertyChanged(nameof(LastProfileId));
                }
            }
        }

        #endregion

        /// <summary>
        /// Backing store for ProfileSettings. Being private, it can be changed only from this
        /// class; outside code sees the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<ProfileSettingsViewModel> _profileSettings = new ViewModelCollection<ProfileSettingsViewModel>();

        /// <summary>
        /// The wrapper is created here, so ProfileSettings is never null after construction; the
        /// same collection is then handed to ObserveChildren.
        /// </summary>
        public OrganizationSettingsViewModel() {
            ProfileSettings = new ReadOnlyObservableCollection<ProfileSettingsViewModel>(_profileSettings);
            ObserveChildren(_profileSettings);
        }
                public ReadOnlyObservableCollection<ProfileSettingsViewModel> ProfileSettings { get; private set; }
                /// <summary>
                /// With localInitialization true, the child is built directly and InitNew gets this
                /// model's EntityId and this as parent; with false, ViewModelService initializes
                /// it. In both cases the child is appended through the two-argument Add with this
                /// as owner, and that same instance is returned.
                /// </summary>
                public ProfileSettingsViewModel CreateItemInProfileSettings(bool localInitialization) {
                    ProfileSettingsViewModel childViewModel;
                    if (localInitialization) {
                        childViewModel = new ProfileSettingsViewModel();
                        childViewModel.InitNew(this.EntityId, this);
                    } else {
                        childViewModel = ViewModelService.InitViewModel<ProfileSettingsViewModel>(this);
                    }
                    _profileSettings.Add(this, childViewModel);
                    return childViewModel;
                }
                public void RemoveItemFromProfileSettings(ProfileSettingsViewModel item) {
                    _profileSettings.Remove(item);
                }
        private void ValidateDefaultLayout() {
            string validationError = null;
            SetValidationError(nameof(DefaultLayout), validationError);
        }

        private void ValidateLastProfileId() {
            string validationError = null;
            SetValidationError(nameof(LastProfileId), validationError);
        }
                /// <summary>
                /// Returns the base children followed by every profile-settings view model.
                /// </summary>
                protected override List<ViewModel> GetChildren() {
                    List<ViewModel> children = base.GetChildren();
                    children.AddRange(_profileSettings.Cast<ViewModel>());
                    return children;
                }
                /// <summary>
                /// Routes a child by the property it belongs to: ProfileSettings uses the local
                /// collection's one-argument Add, and any other name falls to the base. In both
                /// branches the child's parent is then set to this, even when the base handled it.
                /// </summary>
                protected override void AddChild(ViewModel childViewModel, string propertyName) {
                    if (propertyName == nameof(ProfileSettings)) {
                        _profileSettings.Add((ProfileSettingsViewModel)childViewModel);
                    } else {
                        base.AddChild(childViewModel, propertyName);
                    }
                    childViewModel.SetParentViewModel(this);
                }
        private void ValidateProfileSettings() {
            string validationError = null;
            SetValidationError(nameof(ProfileSettings), validationError);
        }


        #region IsNavigationPinned

        private bool _isNavigationPinned;
        public bool IsNavigationPinned {
            get => _isNavigationPinned;
            set {
                if (_isNavigationPinned != value) {
                    var oldValue = _isNavigationPinned;
                    _isNavigationPinned = value;
                    Validate();
                    FirePropertyChanged(nameof(IsNavigationPinned));
                }
            }
        }

        #endregion

        private void ValidateIsNavigationPinned() {
            string validationError = null;
            SetValidationError(nameof(IsNavigationPinned), validationError);
        }


        #region DefaultPreviousLayout

        private string _defaultPreviousLayout;
        public string DefaultPreviousLayout {
            get => _defaultPreviousLayout;
            set {
                if (_defaultPreviousLayout != value) {
                    var oldValue = _defaultPreviousLayout;
                    _defaultPreviousLayout = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultPreviousLayout));
                }
            }
        }

        #endregion

        private void ValidateDefaultPreviousLayout() {
            string validationError = null;
            SetValidationError(nameof(DefaultPreviousLayout), validationError);
        }


        #region LastAccessDate

        private DateTime? _lastAccessDate;
        public DateTime? LastAccessDate {
            get => _lastAccessDate;
            set {
                // Equals on the boxed nullable treats two nulls as equal and compares dates by
                // value, so reassigning the same date raises nothing.
                if (!Equals(_lastAccessDate, value)) {
                    var oldValue = _lastAccessDate;
                    _lastAccessDate = value;
                    Validate();
                    FirePropertyChanged(nameof(LastAccessDate));
                }
            }
        }

        #endregion

        private void ValidateLastAccessDate() {
            string validationError = null;
            SetValidationError(nameof(LastAccessDate), validationError);
        }
    }
}
