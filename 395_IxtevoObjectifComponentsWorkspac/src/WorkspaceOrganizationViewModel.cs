/*
 * Presents one organization to the workspace UI, mirroring a WorkspaceOrganizationViewData. It
 * copies scalar values and child view models in from the view data, and writes back only the parts
 * the workspace may edit. It owns settings, current user, profiles, a stereotype cache and state
 * machines, exposing the collections read-only so items are added or removed through its
 * CreateItemIn and RemoveItemFrom methods. It builds weight-ordered menu command lists per group,
 * leaving out commands hidden for the organization's stereotype. It also keeps per-profile layouts
 * and the last access date in an OrganizationSettingsViewModel owned by the current database user,
 * saving it through SettingService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using WorkspaceServiceScope = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary organization="OBJECTIF">
	/// Represents the organization in the context of the workspace.
	/// In addition to the organization model itself, various properties (e.g. profile), that are necessary to perform workspace-related functionalities, are provided.
	/// </summary>
	[ViewModel(typeof(WorkspaceOrganizationViewData))]
	public class WorkspaceOrganizationViewModel : ValidatingViewModel
	{
        #region fields
        #region fields for auto-generated properties
		/// <summary>
		/// Backing fields for the properties below; the three collections are readonly because the
		/// constructor wraps these exact instances.
		/// </summary>
		private string _name;
        private OrganizationSettingsViewModel _organizationSettings;
        private CurrentUserViewModel _currentUser;
        private bool _isDeletePending;
        private string _hierarchicalOwnerId;
        private readonly ViewModelCollection<ProfileViewModel> _profiles = new ViewModelCollection<ProfileViewModel>();
        private OrganizationKind _organizationKind;
        private bool _currentUserIsAdminInContext;
        private readonly ViewModelCollection<CachedStereoTypeViewModel> _stereoTypeCache = new ViewModelCollection<CachedStereoTypeViewModel>();
        private string _shortName;
        private readonly ViewModelCollection<AvailableStateMachineViewModel> _availableStateMachines = new ViewModelCollection<AvailableStateMachineViewModel>();
        private string _defaultFontName;
        private double? _defaultFontSize;
        private bool _deleteProtectionDisabled;
        #endregion fields for auto-generated properties
        #endregion fields
        #region constructors

        public WorkspaceOrganizationViewModel()
        {
            // The read-only wrappers reflect later changes to the underlying collections, so these
            // wrappers stay valid after CopyFromViewData refills the collections.
            Profiles = new ReadOnlyObservableCollection<ProfileViewModel>(_profiles);
            StereoTypeCache = new ReadOnlyObservableCollection<CachedStereoTypeViewModel>(_stereoTypeCache);
            AvailableStateMachines = new ReadOnlyObservableCollection<AvailableStateMachineViewModel>(_availableStateMachines);
        }

        #endregion constructors
        /// <summary>
        /// Each read re-runs GetShowCommands, so the lists are rebuilt from the current commands
        /// every time and are never cached.
        /// </summary>
        public IEnumerable<IViewModelCommand> ShowTopicsCommands => GetShowCommands(this, "TopicsGroup");
        public IEnumerable<IViewModelCommand> ShowBrowserCommands => GetShowCommands(this, "BrowserGroup");
        public IEnumerable<IViewModelCommand> ShowInfoCommands => GetShowCommands(this, "InfoGroup");
        public IEnumerable<IViewModelCommand> ShowSettingsCommands => GetShowCommands(this, "SettingsGroup");

        /// <summary>
        /// Keeps only commands whose runtime type carries a WorkspaceMenuCommandAttribute with
        /// exactly this group name, and drops commands hidden for the view model's stereotype. The
        /// rest are returned lowest CommandWeight first, e.g. weights 30, 10, 20 come back as 10,
        /// 20, 30. A null view model yields an empty sequence, and the ordering query is deferred
        /// until enumerated.
        /// </summary>
        private static IEnumerable<IViewModelCommand> GetShowCommands(ViewModel viewModel, string commandGroupName)
        {
            if (viewModel == null)
            {
                return Enumerable.Empty<IViewModelCommand>();
            }

            // Keyed by command instance; Dictionary.Add throws if the same instance is offered
            // twice.
            var commandAttributesByViewModelCommand = new Dictionary<IViewModelCommand, WorkspaceMenuCommandAttribute>();

            foreach (var modelCommand in CommandService.GetViewModelCommands(viewModel))
            {
                // The attribute is read with inherit set to false, so one declared only on a base
                // class of the command type is not found and the command is skipped.
                var commandAttribute = modelCommand.Value.GetType().GetCustomAttributes(typeof(WorkspaceMenuCommandAttribute), false).FirstOrDefault() as WorkspaceMenuCommandAttribute;
                if (commandAttribute == null || commandAttribute.GroupName != commandGroupName)
                {
                    continue;
                }

                // The pair's Key is the command name used for the hidden-name lookup, while Value
                // is the command that is returned.
                if (IsCommandAvailableInFunctionalScopes(modelCommand.Key, viewModel.EntityId.StereoTypeId))
                {
                    commandAttributesByViewModelCommand.Add(modelCommand.Value, commandAttribute);
                }
            }

            // order commands by weight and return them
            return from pagesAndAttributes in commandAttributesByViewModelCommand
                   orderby pagesAndAttributes.Value.CommandWeight
                   select pagesAndAttributes.Key;
        }

        /// <summary>
        /// Returns true unless the command's name is in the hidden list for this organization's
        /// stereotype.
        /// </summary>
        public bool IsShowCommandAvailable(IViewModelCommand commandToCheck, string commandGroupName)
        {
            // Commands that not allowed in functional scope.
            if (!IsCommandAvailableInFunctionalScopes(commandToCheck.Name, EntityId.StereoTypeId))
            {
                return false;
            }

            return true;
        }

        /// <summary organization="OBJECTIF">Checks if the command with the given command name is used in the context of the given stereo type.</summary>
        private static bool IsCommandAvailableInFunctionalScopes(string commandName, string contextStereoTypeId)
        {
            // The hidden names are fetched per stereotype id from the workspace menu cache, and a
            // command is available exactly when its name is not in that list.
            return !ApplicationService.WorkspaceMenu.GetHiddenFunctionalScopeCommandNamesFromCache(contextStereoTypeId).Contains(commandName);
        }

        /// <summary>
        /// Topics takes the lowest-weight command of its group; the others take the lowest-weight
        /// command whose name contains the given text (case-sensitive). Each is null when nothing
        /// matches.
        /// </summary>
        public IViewModelCommand TopicsCommand => ShowTopicsCommands.FirstOrDefault();
        public IViewModelCommand ExplorerCommand => ShowBrowserCommands.FirstOrDefault(c => c.Name.Contains("OrganizationBrowser"));
        public IViewModelCommand HistoryCommand => ShowInfoCommands.FirstOrDefault(c => c.Name.Contains("History"));
        public IViewModelCommand GlossaryCommand => ShowInfoCommands.FirstOrDefault(c => c.Name.Contains("Glossary"));
        public IViewModelCommand GuidelineCommand => ShowInfoCommands.FirstOrDefault(c => c.Name.Contains("Guideline"));

        /// <summary organization="OBJECTIF">Name of the organization.</summary>
        public string Name
		{
            get { return _name; }
			set
			{
                // Assigning an equal string does nothing; otherwise validation runs before the
                // change notification, so listeners see updated errors.
                if (_name != value)
                {
					var oldValue = _name;
                    _name = value;
                    Validate();
		            FirePropertyChanged(nameof(Name));
                }
			}
		}

		/// <summary>
		/// Every validating setter calls this, so all fourteen checks run again whenever any one of
		/// those properties changes.
		/// </summary>
		protected override void Validate()
		{
            ValidateName();
            ValidateOrganizationSettings();
            ValidateCurrentUser();
            ValidateIsDeletePending();
            ValidateHierarchicalOwnerId();
            ValidateProfiles();
            ValidateOrganizationKind();
            ValidateCurrentUserIsAdminInContext();
            ValidateStereoTypeCache();
            ValidateShortName();
            ValidateAvailableStateMachines();
            ValidateDefaultFontName();
            ValidateDefaultFontSize();
            ValidateDeleteProtectionDisabled();
		}

		private void ValidateName()
		{
			// Each Validate method below passes a null error for its property.
			const string result = null;

			SetValidationError(nameof(Name), result);
		}

		/// <summary>
		/// Scalars go through their setters first, so each change validates and notifies. Single
		/// children are then reused or created through ViewModelFactory, or set to null when the
		/// view data has none. Collections are synced last, and the icon update runs only once the
		/// stereotype cache is filled. The cast throws if the view data is of another type.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var organizationViewData = (WorkspaceOrganizationViewData)viewData;

			Name = organizationViewData.Name;
			HierarchicalOwnerId = organizationViewData.HierarchicalOwnerId;
            OrganizationKind = organizationViewData.OrganizationKind;
            CurrentUserIsAdminInContext = organizationViewData.CurrentUserIsAdminInContext;
            ShortName = organizationViewData.ShortName;
            DefaultFontName = organizationViewData.DefaultFontName;
            DefaultFontSize = organizationViewData.DefaultFontSize;
            DeleteProtectionDisabled = organizationViewData.DeleteProtectionDisabled;

            OrganizationSettings = organizationViewData.OrganizationSettings != null
                                       ? ViewModelFactory.GetOrCreate<OrganizationSettingsViewModel>(this, organizationViewData.OrganizationSettings)
                                       : null;
            CurrentUser = organizationViewData.CurrentUser != null
                                       ? ViewModelFactory.GetOrCreate<CurrentUserViewModel>(this, organizationViewData.CurrentUser)
                                       : null;

            _profiles.CopyFromViewDataCollection(this, organizationViewData.Profiles);
            _stereoTypeCache.CopyFromViewDataCollection(this, organizationViewData.StereoTypeCache);
            _availableStateMachines.CopyFromViewDataCollection(this, organizationViewData.AvailableStateMachines);

            // Lazy query; it is evaluated inside Except below, over the refreshed cache.
            var newEntityIds = StereoTypeCache.Select(st => st.EntityId);

            // Super stereotype ids that no cached entry has as its own id. E.g. entries A (super
            // X), B (super A) and C (super X) give distinct supers {X, A}; removing {A, B, C}
            // leaves [X].
            var oldSuperStereoTypes = StereoTypeCache.Select(st => st.SuperStereoTypeId).Distinct().Except(newEntityIds).ToList();

            StereoTypeCacheHelper.UpdateIconInStereoTypeHierarchies(StereoTypeCache, oldSuperStereoTypes, null);
        }
        /// <summary>
        /// Only the name, short name, fonts, settings and state machines are written back; every
        /// other field of the view data keeps the value it already held.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var organizationViewData = (WorkspaceOrganizationViewData)viewData;

            organizationViewData.Name = Name;
            organizationViewData.ShortName = ShortName;
            organizationViewData.DefaultFontName = DefaultFontName;
            organizationViewData.DefaultFontSize = DefaultFontSize;
            // A missing settings view model is written as null.
            organizationViewData.OrganizationSettings = OrganizationSettings?.GetViewData<OrganizationSettingsViewData>();

            organizationViewData.AvailableStateMachines = _availableStateMachines.GetViewDataCollection<AvailableStateMachineViewData>();
        }

        /// <summary>
        /// Observes only this organization's own entity, and nothing while EntityId is still null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary organization="OBJECTIF">OrganizationSettings property.</summary>
        public OrganizationSettingsViewModel OrganizationSettings
        {
            get { return _organizationSettings; }
			set
			{
                // Reference comparison, so a different instance with equal content still counts as
                // a change and is re-parented to this organization.
                if (!ReferenceEquals(_organizationSettings, value))
                {
                    _organizationSettings = value;
                    _organizationSettings?.SetParentViewModel(this);
                    Validate();
		            FirePropertyChanged(nameof(OrganizationSettings));
                }
			}
		}

		private void ValidateOrganizationSettings()
		{
			const string result = null;

			SetValidationError(nameof(OrganizationSettings), result);
		}

		/// <summary>
		/// The settings and current user are added whether or not they are set, so those two
		/// entries may be null.
		/// </summary>
		protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

			children.Add(_organizationSettings);
			children.Add(_currentUser);
			children.AddRange(_profiles.Cast<ViewModel>());
			children.AddRange(_stereoTypeCache.Cast<ViewModel>());
			children.AddRange(_availableStateMachines.Cast<ViewModel>());
			return children;
        }

        /// <summary>
        /// Stores the child directly in the field or collection named by the property, bypassing
        /// the setters, so no validation or change notification happens here. Unknown property
        /// names go to the base class, and every child is re-parented afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
			if (propertyName == nameof(OrganizationSettings))
			{
				_organizationSettings = (OrganizationSettingsViewModel)childViewModel;
			}
			else if (propertyName == nameof(CurrentUser))
			{
				_currentUser = (CurrentUserViewModel)childViewModel;
			}
			else if (propertyName == nameof(Profiles))
			{
				_profiles.Add((ProfileViewModel)childViewModel);
			}
			else if (propertyName == nameof(StereoTypeCache))
			{
				_stereoTypeCache.Add((CachedStereoTypeViewModel)childViewModel);
			}
			else if (propertyName == nameof(AvailableStateMachines))
			{
				_availableStateMachines.Add((AvailableStateMachineViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs for every branch, including those handled by the base class.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary organization="OBJECTIF">CurrentUser property.</summary>
		public CurrentUserViewModel CurrentUser
        {
            get { return _currentUser; }
			set
			{
                if (!ReferenceEquals(_currentUser, value))
                {
                    _currentUser = value;
                    _currentUser?.SetParentViewModel(this);
                    Validate();
		            FirePropertyChanged(nameof(CurrentUser));
                }
			}
		}

		private void ValidateCurrentUser()
		{
			const string result = null;

			SetValidationError(nameof(CurrentUser), result);
		}

		// ReSharper disable once UnusedMember.Global - api
		public IEnumerable<ViewModel> GetSettings(IProfile activeProfile, string workspaceLayout)
        {
            // Only the organization the workspace reports as active supplies settings; any other
            // returns an empty sequence.
            if (WorkspaceServiceScope.GetActiveOrganization() != this)
                return Enumerable.Empty<ViewModel>();

            // Layout is stored first, and stale profile entries are pruned after it, so the
            // returned settings hold the current layout without orphaned entries.
            UpdateLayoutSettings(activeProfile, workspaceLayout);
            RemoveInactiveProfileSettings();

            return new[] { OrganizationSettings };
        }

        public void RemoveInactiveProfileSettings()
        {
            if (OrganizationSettings == null) return;
            // ToList takes a snapshot because entries are removed from ProfileSettings inside the
            // loop. An entry goes when its ProfileId is null or matches no profile, ignoring
            // version; e.g. with profiles P1 and P2, entries for P1, P3 and null leave only P1.
            foreach (var profileSetting in OrganizationSettings.ProfileSettings.Where(profileSetting => profileSetting.ProfileId == null || !Profiles.Any(profile => profile.EntityId.EqualsIgnoreVersion(profileSetting.ProfileId))).ToList())
            {
                OrganizationSettings.RemoveItemFromProfileSettings(profileSetting);
            }
        }

        /// <summary organization="OBJECTIF">IsDeletePending property.</summary>
        public bool IsDeletePending
        {
            // Unlike most setters here, this one does not run Validate, and CopyFromViewData never
            // sets it.
            get { return _isDeletePending; }
            set
            {
                if (_isDeletePending != value)
                {
                    _isDeletePending = value;
                    FirePropertyChanged(nameof(IsDeletePending));
                }
            }
        }

        private void ValidateIsDeletePending()
        {
            const string result = null;

            SetValidationError(nameof(IsDeletePending), result);
        }

        /// <summary organization="OBJECTIF">HierarchicalOwnerId property.</summary>
        public string HierarchicalOwnerId
        {
            get { return _hierarchicalOwnerId; }
            set
            {
                if (_hierarchicalOwnerId != value)
                {
					// ReSharper disable once UnusedVariable
					var oldValue = _hierarchicalOwnerId;
                    _hierarchicalOwnerId = value;
                    Validate();
                    FirePropertyChanged(nameof(HierarchicalOwnerId));
                }
            }
        }

        private void ValidateHierarchicalOwnerId()
        {
            const string result = null;

            SetValidationError(nameof(HierarchicalOwnerId), result);
        }

	    /// <summary organization="OBJECTIF">Profiles property.</summary>
	    // ReSharper disable once UnusedMember.Global - api
	    public ReadOnlyObservableCollection<ProfileViewModel> Profiles { get; private set; }

	    /// <summary organization="OBJECTIF">CreateItemInProfiles method.</summary>
	    // ReSharper disable once UnusedMember.Global - api
	    public ProfileViewModel CreateItemInProfiles(bool localInitialization)
	    {
		    // With local initialization the profile is created and initialised in place, with this
		    // organization's id and this view model as parent. Otherwise ViewModelService creates
		    // it. Either way it is added to the profiles and returned.
		    ProfileViewModel result;
		    if (localInitialization)
		    {
			    result = new ProfileViewModel();
			    result.InitNew(EntityId, this);
		    }
            else
            {
                result = ViewModelService.InitViewModel<ProfileViewModel>(this);
            }
		    _profiles.Add(this, result);
		    return result;
	    }

	    /// <summary organization="OBJECTIF">RemoveItemFromProfiles method.</summary>
	    public void RemoveItemFromProfiles(ProfileViewModel item)
	    {
		    _profiles.Remove(item);
	    }

	    public string GetLayout(ViewModel profileViewModel)
	    {
		    // An empty string stands for "no stored layout": no profile, no settings, or no entry
		    // for the profile.
		    if (profileViewModel == null || OrganizationSettings == null)
			    return String.Empty;

		    // Entries match on profile id ignoring version, and the first match wins.
		    var profileSettings = OrganizationSettings.ProfileSettings.FirstOrDefault(cur => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(profileViewModel.EntityId));

		    if (profileSettings == null) return String.Empty;

		    return profileSettings.Layout;
	    }

        // ReSharper disable once UnusedMember.Global - api
        public string GetPreviousLayout(ViewModel profileViewModel)
        {
            // Same lookup as GetLayout, but returns the PreviousLayout stored for the profile.
            if (profileViewModel == null || OrganizationSettings == null)
                return String.Empty;

	        var profileSettings = OrganizationSettings.ProfileSettings.FirstOrDefault(cur => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(profileViewModel.EntityId));

	        if (profileSettings == null) return String.Empty;

	        return profileSettings.PreviousLayout;
        }

	    public void UpdateLayoutSettings(IProfile activeProfile, string workspaceLayout)
	    {
	        // Session info is cast to ObjectifSessionInfo, which throws if the session holds
	        // another type.
	        UpdateLayoutSettings(activeProfile, workspaceLayout, (ObjectifSessionInfo) ViewModelService.SessionInfo);
	    }

        /// <summary organization="OBJECTIF">UpdateLayoutSettings method.</summary>
        public void UpdateLayoutSettings(IProfile activeProfile, string workspaceLayout, ObjectifSessionInfo sessionInfo)
		{
            // Ensures the settings belong to the current database user before anything is written
            // to them.
            InitOrganizationSettings(sessionInfo);

		    // With a profile, the layout is stored in that profile's entry, created when missing,
		    // and the profile becomes LastProfileId. E.g. layout "L" for profile P with no entry
		    // yet adds one entry for P holding "L". Without a profile, LastProfileId is cleared
		    // and "L" becomes the DefaultLayout.
		    if(activeProfile != null)
		    {
		        var currentProfileId = activeProfile.ToProfileViewModel().EntityId;

                OrganizationSettings.LastProfileId = currentProfileId;

				var profileSettings = OrganizationSettings.ProfileSettings.FirstOrDefault(cur => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(currentProfileId));

				if (profileSettings == null)
				{
					profileSettings = OrganizationSettings.CreateItemInProfileSettings(true);
					profileSettings.ProfileId = currentProfileId;
				}
				profileSettings.Layout = workspaceLayout;
		    }
		    else
		    {
		        OrganizationSettings.LastProfileId = null;
		        OrganizationSettings.DefaultLayout = workspaceLayout;
		    }
		}

	    public void UpdateLastAccessDate()
	    {
	        UpdateLastAccessDate((ObjectifSessionInfo) ViewModelService.SessionInfo);
        }

        public void UpdateLastAccessDate(ObjectifSessionInfo sessionInfo)
        {
            // Without session info nothing is updated or saved.
            if(sessionInfo == null)
                return;

            InitOrganizationSettings(sessionInfo);

            // Local time of this machine.
            OrganizationSettings.LastAccessDate = DateTime.Now;

            // Settings without an EntityId have not been saved yet, so they go through
            // SaveSettingsAndQueryResult; existing ones use SaveSettings.
            if (OrganizationSettings.EntityId == null)
                SettingService.SaveSettingsAndQueryResult(this, OrganizationSettings);
            else
                SettingService.SaveSettings(this, new List<ViewModel>{OrganizationSettings});
        }

        private void InitOrganizationSettings(ObjectifSessionInfo sessionInfo)
        {
            // New settings replace the current ones when there are none, or when their owner is
            // not the current database user (ignoring version). The replacement goes through the
            // setter, which re-parents, validates and notifies.
            if (OrganizationSettings == null || !sessionInfo.DatabaseUserEntityId.EqualsIgnoreVersion(OrganizationSettings.OwnerEntityId))
            {
                OrganizationSettings = ViewModelService.InitViewModel<OrganizationSettingsViewModel>(this, sessionInfo.DatabaseUserEntityId);
                // Links the new settings to this organization's entity id.
                OrganizationSettings.OrganizationId = EntityId;
            }
        }

        // ReSharper disable once UnusedMember.Local
		private void ValidateProfiles()
		{
			const string result = null;

			SetValidationError(nameof(Profiles), result);
		}

        /// <summary organization="OBJECTIF">OrganizationKind property.</summary>
        // ReSharper disable once UnusedMember.Global - api
        public OrganizationKind OrganizationKind
        {
            get { return _organizationKind; }
            // Internal setter without validation; from outside the assembly the value is only
            // read.
            internal set
            {
                if (_organizationKind != value)
                {
                    _organizationKind = value;
                    FirePropertyChanged(nameof(OrganizationKind));
                }
            }
        }

        private void ValidateOrganizationKind()
        {
            const string result = null;

            SetValidationError(nameof(OrganizationKind), result);
        }

	    /// <summary organization="OBJECTIF">CurrentUserIsAdminInContext property.</summary>
	    public bool CurrentUserIsAdminInContext
	    {
	        get { return _currentUserIsAdminInContext; }
		    set
		    {
			    if (_currentUserIsAdminInContext != value)
			    {
				    // ReSharper disable once UnusedVariable
				    var oldValue = _currentUserIsAdminInContext;
				    _currentUserIsAdminInContext = value;
				    Validate();
				    FirePropertyChanged(nameof(CurrentUserIsAdminInContext));
			    }
		    }
	    }

		private void ValidateCurrentUserIsAdminInContext()
		{
			const string result = null;

			SetValidationError(nameof(CurrentUserIsAdminInContext), result);
		}

        /// <summary organization="OBJECTIF">StereoTypeCache property.</summary>
        public ReadOnlyObservableCollection<CachedStereoTypeViewModel> StereoTypeCache { get; private set; }

        /// <summary organization="OBJECTIF">CreateItemInStereoTypeCache method.</summary>
        public CachedStereoTypeViewModel CreateItemInStereoTypeCache(bool localInitialization)
		{
			// Same creation scheme as CreateItemInProfiles, adding the result to the stereotype
			// cache.
			CachedStereoTypeViewModel result;
			if(localInitialization)
			{
				result = new CachedStereoTypeViewModel();
				result.InitNew(EntityId, this);
			}
            else
            {
                result = ViewModelService.InitViewModel<CachedStereoTypeViewModel>(this);
            }
			_stereoTypeCache.Add(this, result);
			return result;
		}

		private void ValidateStereoTypeCache()
		{
			const string result = null;

			SetValidationError(nameof(StereoTypeCache), result);
		}

        /// <summary organization="OBJECTIF">RemoveItemFromStereoTypeCache method.</summary>
        public void RemoveItemFromStereoTypeCache(CachedStereoTypeViewModel item)
        {
            _stereoTypeCache.Remove(item);
        }

        #region Icon Refresh (Extension)

        /// <summary organization="OBJECTIF">Refreshes the icon in all child stereotypes of a given stereotype.</summary>
        internal void RefreshIconInChildHierarchy(CachedStereoTypeViewModel childStereoType)
        {
            // Passes this organization and its whole cache to the helper, which looks up the
            // child's descendants within it.
            StereoTypeCacheHelper.RefreshIconInChildHierarchy(this, StereoTypeCache, childStereoType);
        }

	    #endregion

        // ReSharper disable once UnusedMember.Global - api
		/// <summary organization="OBJECTIF">ShortName property.</summary>
		public string ShortName
        {
            get { return _shortName; }
			set
			{
                // Same pattern as Name: no effect on an equal value, otherwise validate, then
                // notify.
                if (_shortName != value)
                {
					var oldValue = _shortName;
                    _shortName = value;
                    Validate();
		            FirePropertyChanged(nameof(ShortName));
                }
			}
		}

		private void ValidateShortName()
		{
			const string result = null;

			SetValidationError(nameof(ShortName), result);
		}

        // ReSharper disable once UnusedMember.Global - api
        /// <summary organization="OBJECTIF">AvailableStateMachines property.</summary>
        public ReadOnlyObservableCollection<AvailableStateMachineViewModel> AvailableStateMachines { get; private set; }

        /// <summary organization="OBJECTIF">CreateItemInAvailableStateMachines method.</summary>
        // ReSharper disable once UnusedMember.Global - api
        public AvailableStateMachineViewModel CreateItemInAvailableStateMachines(bool localInitialization)
		{
			// Same creation scheme as CreateItemInProfiles, adding the result to the available
			// state machines.
			AvailableStateMachineViewModel result;
			if(localInitialization)
			{
				result = new AvailableStateMachineViewModel();
				result.InitNew(EntityId, this);
			}
            else
            {
                result = ViewModelService.InitViewModel<AvailableStateMachineViewModel>(this);
            }
			_availableStateMachines.Add(this, result);
			return result;
		}

        /// <summary organization="OBJECTIF">RemoveItemFromAvailableStateMachines method.</summary>
        // ReSharper disable once UnusedMember.Global - api
        public void RemoveItemFromAvailableStateMachines(AvailableStateMachineViewModel item)
        {
            _availableStateMachines.Remove(item);
        }

        // ReSharper disable once UnusedMember.Local
		private void ValidateAvailableStateMachines()
		{
			const string result = null;

			SetValidationError(nameof(AvailableStateMachines), result);
		}

        public string DefaultFontName
        {
            get { return _defaultFontName; }
            set
            {
                // Written back by CopyToViewData along with the font size.
                if (_defaultFontName != value)
                {
                    // ReSharper disable once UnusedVariable
                    var oldValue = _defaultFontName;
                    _defaultFontName = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultFontName));
                }
            }
        }

        public double? DefaultFontSize
        {
            get { return _defaultFontSize; }
            set
            {
                // Lifted nullable comparison: null equals null, but null and 0 differ, so
                // switching between them validates and notifies.
                if (_defaultFontSize != value)
                {
                    // ReSharper disable once UnusedVariable
                    var oldValue = _defaultFontSize;
                    _defaultFontSize = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultFontSize));
                }
            }
        }

        private void ValidateDefaultFontName()
        {
            const string result = null;

            SetValidationError(nameof(DefaultFontName), result);
        }

        private void ValidateDefaultFontSize()
        {
            const string result = null;

            SetValidationError(nameof(DefaultFontSize), result);
        }

        /// <summary organization="OBJECTIF">DeleteProtectionDisabled property.</summary>
        public bool DeleteProtectionDisabled
        {
            get { return _deleteProtectionDisabled; }
            // Internal setter without validation, filled from the view data and never written back
            // by CopyToViewData.
            internal set
            {
                if (_deleteProtectionDisabled != value)
                {
                    _deleteProtectionDisabled = value;
                    FirePropertyChanged(nameof(DeleteProtectionDisabled));
                }
            }
        }

        private void ValidateDeleteProtectionDisabled()
        {
            const string result = null;

            SetValidationError(nameof(DeleteProtectionDisabled), result);
        }
    }
}
