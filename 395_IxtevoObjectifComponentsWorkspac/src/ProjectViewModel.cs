/*
 * Holds a project's client-side state in the workspace: scalar project values, settings for the
 * current database user, profiles, state machines and several caches. CopyFromViewData fills all
 * of it from a ProjectViewData and links every child to this view model as parent. The layout
 * methods read and write per-profile layout strings in ProjectSettings. InitProjectSettings has to
 * run before any such write. The command properties collect commands tagged with a workspace menu
 * group, filter them by access rights and hidden functional scopes, and order them by weight.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels {
    /// <summary>
    /// Ties this view model to ProjectViewData; CopyFromViewData casts its input to that type
    /// without a check.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ProjectViewData))]
    public class ProjectViewModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel {
        private CurrentProjectUserViewModel _currentProjectUser;

        private bool _isDeletePending;

        private string _name;

        private ProjectSettingsViewModel _projectSettings;

        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind _projectKind;

        private ProjectSearchViewModel _searchView;

        /// <summary>
        /// Set from view data; every menu command check passes it to HasUserRightsToExecuteCommand
        /// as the administrator flag.
        /// </summary>
        private bool _currentUserIsAdminInContext;

        private string _shortName;

        private string _organizationName;

        private string _organizationShortName;

        private FunctionalScopeCacheViewModel _functionalScopeCache;

        private string _stereoTypeName;

        /// <summary>
        /// Compared with EqualsIgnoreVersion in its setter, and reported by GetObservedEntityIds
        /// alongside the project's own id.
        /// </summary>
        private Ixtevo.RiaFramework.RiaViewData.EntityId _stereoTypeId;

        private System.Nullable<long> _customColor;

        private bool _checkInOfficeDocumentsOnDocumentClose;

        private string _defaultFontName;

        private System.Nullable<double> _defaultFontSize;

        private bool _deleteProtectionDisabled;

        private bool _currentUserIsProjectAdministrator;

        /// <summary>
        /// Returns the settings to persist, but only when this project is the active project of the
        /// workspace menu; otherwise the result is empty. Before returning, it writes the given
        /// layout into the settings and drops entries for profiles that no longer exist. The single
        /// returned element therefore reflects the caller's current layout.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetSettings(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition.IProfile activeProfile, string workspaceLayout) {
            var workspaceMenu = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu;
            // The conditional yields null both for a missing menu and for a menu without an active
            // project. Null never equals this, so both cases return an empty sequence.
            if ((workspaceMenu != null ? Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions.ApplicationDefinitionExtension.ToWorkspaceMenuViewModel(workspaceMenu)?.ActiveProject : null) != this) {
                return System.Linq.Enumerable.Empty<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();
            }

            // Order matters: UpdateLayoutSettings may create ProjectSettings and a profile entry
            // before RemoveInactiveProfileSettings prunes. A freshly added entry therefore
            // survives only if its profile is in Profiles.
            this.UpdateLayoutSettings(activeProfile, workspaceLayout);
            this.RemoveInactiveProfileSettings();
            return new Ixtevo.RiaFramework.RiaViewModel.ViewModel[] { this.ProjectSettings };
        }

        /// <summary>
        /// Returns the layout stored for the given profile. The result is an empty string when the
        /// profile is null, when ProjectSettings is missing or when no entry matches; only the last
        /// two cases are logged.
        /// </summary>
        public string GetLayout(Ixtevo.RiaFramework.RiaViewModel.ViewModel profileViewModel) {
            if (profileViewModel == null) {
                return System.String.Empty;
            }

            if (this.ProjectSettings != null) {
                // EqualsIgnoreVersion lets a stored id match the profile's EntityId even when
                // their versions differ. Entries with no ProfileId never match.
                var settings = System.Linq.Enumerable.FirstOrDefault(this.ProjectSettings.ProfileSettings, (cur) => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(profileViewModel.EntityId));
                if (settings != null) {
                    return settings.Layout;
                }

                Ixtevo.RiaFramework.RiaViewModel.OutputProvider.Instance.LogInfo("Failed to GetLayout from profile. No ProfileSetting found for current profile.");
            } else {
                Ixtevo.RiaFramework.RiaViewModel.OutputProvider.Instance.LogInfo("Failed to GetLayout from profile. ProjectSettings is null.");
            }

            return System.String.Empty;
        }

        /// <summary>
        /// Same lookup as GetLayout, but returns PreviousLayout and logs nothing on a miss.
        /// </summary>
        public string GetPreviousLayout(Ixtevo.RiaFramework.RiaViewModel.ViewModel profileViewModel) {
            if (profileViewModel == null) {
                return System.String.Empty;
            }

            if (this.ProjectSettings != null) {
                var settings = System.Linq.Enumerable.FirstOrDefault(this.ProjectSettings.ProfileSettings, (cur) => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(profileViewModel.EntityId));
                if (settings != null) {
                    return settings.PreviousLayout;
                }
            }

            return System.String.Empty;
        }

        /// <summary>
        /// Takes the framework's current session info; the cast assumes it is an
        /// ObjectifSessionInfo.
        /// </summary>
        public void UpdateLayoutSettings(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition.IProfile activeProfile, string workspaceLayout) {
            this.UpdateLayoutSettings(activeProfile, workspaceLayout, (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)Ixtevo.RiaFramework.RiaViewModel.ViewModelService.SessionInfo);
        }

        /// <summary>
        /// Stores workspaceLayout for the active profile, adding an entry if none matches. With no
        /// active profile, the layout goes to DefaultLayout instead. Only the in-memory settings
        /// change here; saving happens elsewhere, for example in UpdateLastAccessDate.
        /// </summary>
        public void UpdateLayoutSettings(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition.IProfile activeProfile, string workspaceLayout, Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo sessionInfo) {
            // Makes sure ProjectSettings exists and belongs to the session user before it is
            // dereferenced below. sessionInfo must not be null, because InitProjectSettings reads
            // its DatabaseUserEntityId.
            this.InitProjectSettings(sessionInfo);

            if (activeProfile != null) {
                var currentProfileId = (Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.ApplicationDefinitionExtension.ToProfileViewModel(activeProfile)).EntityId;
                // LastProfileId records the profile used last and is set whether or not an entry
                // already exists.
                this.ProjectSettings.LastProfileId = currentProfileId;
                var selectedProfileSettings = System.Linq.Enumerable.FirstOrDefault(this.ProjectSettings.ProfileSettings, (cur) => cur.ProfileId != null && cur.ProfileId.EqualsIgnoreVersion(currentProfileId));
                // A missing entry is created and tagged with the profile id. The next lookup for
                // this profile, here or in GetLayout, then finds it instead of adding a duplicate.
                if (selectedProfileSettings == null) {
                    selectedProfileSettings = this.ProjectSettings.CreateItemInProfileSettings(true);
                    selectedProfileSettings.ProfileId = currentProfileId;
                }

                selectedProfileSettings.Layout = workspaceLayout;
            } else {
                // Without a profile, no profile is recorded as last used and the layout becomes
                // the shared default.
                this.ProjectSettings.LastProfileId = null;
                this.ProjectSettings.DefaultLayout = workspaceLayout;
            }
        }

        /// <summary>
        /// Takes the framework session info, with the same cast as in UpdateLayoutSettings.
        /// </summary>
        public void UpdateLastAccessDate() {
            this.UpdateLastAccessDate((Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)Ixtevo.RiaFramework.RiaViewModel.ViewModelService.SessionInfo);
        }

        /// <summary>
        /// Stamps the settings with the local current time and saves them at once. A null
        /// sessionInfo returns without any change. Settings owned by another user are first
        /// replaced by InitProjectSettings, so the date is always saved on the session user's
        /// settings.
        /// </summary>
        public void UpdateLastAccessDate(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo sessionInfo) {
            if (sessionInfo == null) {
                return;
            }

            this.InitProjectSettings(sessionInfo);
            this.ProjectSettings.LastAccessDate = System.DateTime.Now;

            //Project and Settings are only created at the first change, we apply these changes in a separated query.
            if (this.ProjectSettings.EntityId == null) {
                // A settings object without an EntityId goes through SaveSettingsAndQueryResult;
                // one that already has an id is saved with SaveSettings in a one-element list.
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.SettingService.SaveSettingsAndQueryResult(this, this.ProjectSettings);
            } else {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.SettingService.SaveSettings(this, new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>() { this.ProjectSettings });
            }
        }

        /// <summary>
        /// Replaces ProjectSettings with a new view model for the session's database user when none
        /// exists, or when the owner differs from that user (compared ignoring version). The new
        /// settings are linked to this project's EntityId. A matching existing object is kept as
        /// is. Assigning through the property also sets this view model as its parent.
        /// </summary>
        private void InitProjectSettings(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo sessionInfo) {
            if (this.ProjectSettings == null || !sessionInfo.DatabaseUserEntityId.EqualsIgnoreVersion(this.ProjectSettings.OwnerEntityId)) {
                this.ProjectSettings = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ProjectSettingsViewModel>(this, sessionInfo.DatabaseUserEntityId);
                this.ProjectSettings.ProjectId = this.EntityId;
            }
        }

        /// <summary>
        /// Removes profile entries whose ProfileId is null or matches no profile in Profiles,
        /// compared ignoring version. ToList takes a snapshot first, so removals do not change the
        /// sequence while the Where query is still being enumerated.
        /// </summary>
        public void RemoveInactiveProfileSettings() {
            if (this.ProjectSettings == null) {
                return;
            }

            foreach (var profileSetting in this.ProjectSettings.ProfileSettings.Where((profileSetting) => profileSetting.ProfileId == null || !this.Profiles.Any(((profile) => profile.EntityId.EqualsIgnoreVersion(profileSetting.ProfileId)))).ToList()) {
                this.ProjectSettings.RemoveItemFromProfileSettings(profileSetting);
            }
        }

        /// <summary>
        /// Each Show*Commands property recomputes its group on every read: reflection over the view
        /// model's commands, rights and scope filtering, then sorting by CommandWeight. The group
        /// name must equal WorkspaceMenuCommandAttribute.GroupName exactly.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand> ShowTopicsCommands {
            get {
                return GetShowCommands(this, "TopicsGroup");
            }
        }

        public System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand> ShowBrowserCommands {
            get {
                return GetShowCommands(this, "BrowserGroup");
            }
        }

        public System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand> ShowInfoCommands {
            get {
                return GetShowCommands(this, "InfoGroup");
            }
        }

        public System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand> ShowSettingsCommands {
            get {
                return GetShowCommands(this, "SettingsGroup");
            }
        }

        /// <summary>
        /// First topics command after weight ordering, or null when none passes the filters.
        /// </summary>
        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand TopicsCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowTopicsCommands);
            }
        }

        /// <summary>
        /// Each browser shortcut takes the first command in its group whose Name contains a fixed
        /// fragment. The match is an ordinal, case-sensitive substring test. When several names
        /// contain the fragment, the one with the lowest weight wins.
        /// </summary>
        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand ExplorerCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowBrowserCommands, c => c.Name.Contains("ShowSystem"));
            }
        }

        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand PimCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowBrowserCommands, c => c.Name.Contains("ShowPim"));
            }
        }

        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand PsmCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowBrowserCommands, c => c.Name.Contains("ShowPsm"));
            }
        }

        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand ProductionCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowBrowserCommands, c => c.Name.Contains("ShowProduction"));
            }
        }

        /// <summary>
        /// The info shortcuts apply the same substring rule to the info group.
        /// </summary>
        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand HistoryCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowInfoCommands, c => c.Name.Contains("History"));
            }
        }

        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand GlossaryCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowInfoCommands, c => c.Name.Contains("Glossary"));
            }
        }

        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand GuidelineCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowInfoCommands, c => c.Name.Contains("Guideline"));
            }
        }

        public Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand AssessmentCommand {
            get {
                return System.Linq.Enumerable.FirstOrDefault(this.ShowInfoCommands, c => c.Name.Contains("Assessment"));
            }
        }

        /// <summary>
        /// Builds the visible commands of one menu group from every command the view model exposes.
        /// Commands without a WorkspaceMenuCommandAttribute, or with another GroupName, are
        /// skipped; rights and hidden functional scopes then filter the rest. The dictionary pairs
        /// each surviving command with its attribute so the result can be ordered by CommandWeight.
        /// A null view model yields an empty sequence.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand> GetShowCommands(ProjectViewModel viewModel, string commandGroupName) {
            if (viewModel == null) {
                return System.Linq.Enumerable.Empty<Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand>();
            }

            var resultingCommands = new System.Collections.Generic.Dictionary<Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand, Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.WorkspaceMenuCommandAttribute>();
            foreach (var command in Ixtevo.RiaFramework.RiaViewModel.CommandService.GetViewModelCommands(viewModel)) {
                // The attribute is read from the command object's runtime type with inherit set to
                // false. A command class must therefore declare the attribute itself; an attribute
                // on a base class is not seen.
                var attribute = command.Value.GetType().GetCustomAttributes(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.WorkspaceMenuCommandAttribute), false).FirstOrDefault() as Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes.WorkspaceMenuCommandAttribute;
                if (attribute == null) {
                    continue;
                }

                if (attribute.GroupName != commandGroupName) {
                    continue;
                }

                // Rights are judged against the project's EntityId, whose ElementAccessKind drives
                // the decision, together with the admin-in-context flag.
                if (!HasUserRightsToExecuteCommand(viewModel.EntityId, command.Value, viewModel.CurrentUserIsAdminInContext)) {
                    continue;
                }

                // This uses the command's dictionary key from GetViewModelCommands as its name,
                // while IsShowCommandAvailable tests the command's Name property.
                if (!IsCommandAvailableInFunctionalScopes(command.Key, viewModel.EntityId.StereoTypeId)) {
                    continue;
                }

                resultingCommands.Add(command.Value, attribute);
            }

            // OrderBy is stable. For example, weights 30, 10, 20 come back as 10, 20, 30, and
            // commands with equal weights keep their enumeration order.
            return resultingCommands.OrderBy(i => i.Value.CommandWeight).Select(i => i.Key);
        }

        /// <summary>
        /// Checks a single command without looking it up in a menu group. The command's name is
        /// what gets tested against the hidden functional-scope names.
        /// </summary>
        public bool IsShowCommandAvailable(Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand commandToCheck, string commandGroupName) {
            // Applies the same two filters as GetShowCommands but makes no attribute or group
            // test.
            if (!HasUserRightsToExecuteCommand(this.EntityId, commandToCheck, this.CurrentUserIsAdminInContext)) {
                return false;
            }

            if (!IsCommandAvailableInFunctionalScopes(commandToCheck.Name, this.EntityId.StereoTypeId)) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Decides by the context entity's ElementAccessKind. A null id or AccessKind.None allows
        /// every command. NotDefined allows only an administrative command for an administrator.
        /// Any other kind lets the administrator flag alone decide for administrative commands. For
        /// other commands it compares the required access kind by bitwise AND: a None or NotDefined
        /// requirement passes, otherwise the two kinds must share at least one flag.
        /// </summary>
        private static bool HasUserRightsToExecuteCommand(Ixtevo.RiaFramework.RiaViewData.EntityId commandContextEntityId, Ixtevo.RiaFramework.RiaViewModel.IViewModelCommand commandToCheck, bool isUserAdministrator) {
            if (commandContextEntityId != null) {
                var accessKind = commandContextEntityId.ElementAccessKind;
                switch (accessKind) {
                    case Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.None:
                        break;
                    case Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.NotDefined:
                        // Both parts must hold, so a non-administrative command is refused here
                        // even for an administrator.
                        if (!(commandToCheck.IsAdministrativeCommand && isUserAdministrator)) {
                            return false;
                        }

                        break;
                    default:
                        // Administrative commands skip the required-access test entirely.
                        if (commandToCheck.IsAdministrativeCommand) {
                            return isUserAdministrator;
                        }

                        var requiredAccessKind = Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute.GetRequiredAccessKind(commandToCheck);
                        // When the element's kind and the required kind share no flag, the AND
                        // gives None and the command is refused.
                        if (requiredAccessKind != Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.None && requiredAccessKind != Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.NotDefined && (commandContextEntityId.ElementAccessKind & requiredAccessKind) == Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.None) {
                            return false;
                        }

                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the command names hidden for the given stereotype from the workspace menu's cache.
        /// A command is rejected when its name is in that list, by exact string comparison. The
        /// workspace menu is read without a null check, so it must be set whenever commands are
        /// queried.
        /// </summary>
        private static bool IsCommandAvailableInFunctionalScopes(string commandName, string contextStereoTypeId) {
            var workspaceMenu = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ApplicationService.WorkspaceMenu;
            System.Collections.Generic.IEnumerable<string> hiddenCommandNames = workspaceMenu.GetHiddenFunctionalScopeCommandNamesFromCache(contextStereoTypeId);

            return !hiddenCommandNames.Contains(commandName);
        }

        /// <summary>
        /// Each backing collection is changed only inside this class, through the
        /// CreateItemIn/RemoveItemFrom methods, AddChild or CopyFromViewData. Outside code sees it
        /// only through the read-only wrapper built in the constructor.
        /// </summary>
        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel> _profiles = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel> _availableStateMachines = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<CachedStereoTypeViewModel> _stereoTypeCache = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<CachedStereoTypeViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<CachedExtensionCommandViewModel> _extensionCommandCache = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<CachedExtensionCommandViewModel>();

        private Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _additionalUserDefinedCommandsCache = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();

        private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<CachedAiAssistantCommandViewModel> _configurableAiAssistantCommandCache = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<CachedAiAssistantCommandViewModel>();

        /// <summary>
        /// Each wrapper is built once over its backing collection, so it reflects later additions
        /// and removals. The backing fields must therefore not be replaced after construction.
        /// </summary>
        public ProjectViewModel() {
            this.Profiles = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel>(this._profiles);
            this.AvailableStateMachines = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel>(this._availableStateMachines);
            this.StereoTypeCache = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CachedStereoTypeViewModel>(this._stereoTypeCache);
            this.ExtensionCommandCache = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CachedExtensionCommandViewModel>(this._extensionCommandCache);
            this.ConfigurableAiAssistantCommandCache = new System.Collections.ObjectModel.ReadOnlyObservableCollection<CachedAiAssistantCommandViewModel>(this._configurableAiAssistantCommandCache);
            this.AdditionalUserDefinedCommandsCache = new System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>(this._additionalUserDefinedCommandsCache);
        }

        /// <summary>
        /// A new non-null user gets this view model as parent before the change is reported;
        /// assigning the same instance does nothing.
        /// </summary>
        public CurrentProjectUserViewModel CurrentProjectUser {
            get {
                return this._currentProjectUser;
            }
            set {
                if (this._currentProjectUser != value) {
                    this._currentProjectUser = value;
                    if (this._currentProjectUser != null) {
                        this._currentProjectUser.SetParentViewModel(this);
                    }

                    this.FirePropertyChanged("CurrentProjectUser");
                }
            }
        }

        public bool IsDeletePending {
            get {
                return this._isDeletePending;
            }
            set {
                if (this._isDeletePending != value) {
                    this._isDeletePending = value;
                    this.FirePropertyChanged("IsDeletePending");
                }
            }
        }

        /// <summary>
        /// Same pattern as CurrentProjectUser. InitProjectSettings relies on this setter to parent
        /// replacement settings.
        /// </summary>
        public ProjectSettingsViewModel ProjectSettings {
            get {
                return this._projectSettings;
            }
            set {
                if (this._projectSettings != value) {
                    this._projectSettings = value;
                    if (this._projectSettings != null) {
                        this._projectSettings.SetParentViewModel(this);
                    }

                    this.FirePropertyChanged("ProjectSettings");
                }
            }
        }

        public string Name {
            get {
                return this._name;
            }
            internal set {
                if (this._name != value) {
                    this._name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel> Profiles { get; private set; }

        /// <summary>
        /// With localInitialization true, the profile is created here and InitNew is called with
        /// this project's EntityId and this view model. Otherwise the framework's InitViewModel
        /// creates it. Either way it is added with this as owner, and from then on
        /// RemoveInactiveProfileSettings keeps entries for it.
        /// </summary>
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel CreateItemInProfiles(bool localInitialization) {
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel item;
            if (localInitialization == true) {
                item = new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel();
                item.InitNew(this.EntityId, this);
            } else {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel>(this);
            }

            this._profiles.Add(this, item);
            return item;
        }

        public void RemoveItemFromProfiles(Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel item) {
            this._profiles.Remove(item);
        }

        /// <summary>
        /// Reports the single children and every item of each collection on top of the base
        /// children. Single children are added even when null, so the list can contain null
        /// entries.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren() {
            var children = base.GetChildren();
            children.Add(this._currentProjectUser);
            children.Add(this._projectSettings);
            children.AddRange(this._profiles.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(this._availableStateMachines.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.Add(this._searchView);
            children.AddRange(this._stereoTypeCache.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(this._extensionCommandCache.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.Add(this._functionalScopeCache);
            children.AddRange(this._configurableAiAssistantCommandCache.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            children.AddRange(this._additionalUserDefinedCommandsCache.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child to the field or collection named by propertyName, using the same names
        /// the properties report. Unknown names go to the base class. Unlike the property setters,
        /// these direct assignments report no change. The parent is still set for every child at
        /// the end, including those handled by the base.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName) {
            if (propertyName == "CurrentProjectUser") {
                this._currentProjectUser = (CurrentProjectUserViewModel)childViewModel;
            } else if (propertyName == "ProjectSettings") {
                this._projectSettings = (ProjectSettingsViewModel)childViewModel;
            } else if (propertyName == "Profiles") {
                this._profiles.Add((Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileViewModel)childViewModel);
            } else if (propertyName == "AvailableStateMachines") {
                this._availableStateMachines.Add((Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel)childViewModel);
            } else if (propertyName == "SearchView") {
                this._searchView = (ProjectSearchViewModel)childViewModel;
            } else if (propertyName == "StereoTypeCache") {
                this._stereoTypeCache.Add((CachedStereoTypeViewModel)childViewModel);
            } else if (propertyName == "ExtensionCommandCache") {
                this._extensionCommandCache.Add((CachedExtensionCommandViewModel)childViewModel);
            } else if (propertyName == "FunctionalScopeCache") {
                this._functionalScopeCache = (FunctionalScopeCacheViewModel)childViewModel;
            } else if (propertyName == "ConfigurableAiAssistantCommandCache") {
                this._configurableAiAssistantCommandCache.Add((CachedAiAssistantCommandViewModel)childViewModel);
            } else if (propertyName == "AdditionalUserDefinedCommandsCache") {
                this._additionalUserDefinedCommandsCache.Add(childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies scalar values through their setters, so only changed values are reported. Single
        /// children are reused or created by ViewModelFactory.GetOrCreate, or cleared when the view
        /// data has none. Collections are synchronized with CopyFromViewDataCollection.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData) {
            var projectViewData = (Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ProjectViewData)viewData;
            this.Name = projectViewData.Name;
            this.ProjectKind = projectViewData.ProjectKind;
            this.CurrentUserIsAdminInContext = projectViewData.CurrentUserIsAdminInContext;
            this.ShortName = projectViewData.ShortName;
            this.OrganizationName = projectViewData.OrganizationName;
            this.OrganizationShortName = projectViewData.OrganizationShortName;
            this.StereoTypeName = projectViewData.StereoTypeName;
            this.StereoTypeId = projectViewData.StereoTypeId;
            this.CustomColor = projectViewData.CustomColor;
            this.CheckInOfficeDocumentsOnDocumentClose = projectViewData.CheckInOfficeDocumentsOnDocumentClose;
            this.DefaultFontName = projectViewData.DefaultFontName;
            this.DefaultFontSize = projectViewData.DefaultFontSize;
            this.DeleteProtectionDisabled = projectViewData.DeleteProtectionDisabled;
            this.CurrentUserIsProjectAdministrator = projectViewData.CurrentUserIsProjectAdministrator;
            this.CurrentProjectUser = projectViewData.CurrentProjectUser != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<CurrentProjectUserViewModel>(this, projectViewData.CurrentProjectUser) : null;
            this.ProjectSettings = projectViewData.ProjectSettings != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<ProjectSettingsViewModel>(this, projectViewData.ProjectSettings) : null;
            this._profiles.CopyFromViewDataCollection(this, projectViewData.Profiles);
            this._availableStateMachines.CopyFromViewDataCollection(this, projectViewData.AvailableStateMachines);
            this.SearchView = projectViewData.SearchView != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<ProjectSearchViewModel>(this, projectViewData.SearchView) : null;
            this._stereoTypeCache.CopyFromViewDataCollection(this, projectViewData.StereoTypeCache);
            this._extensionCommandCache.CopyFromViewDataCollection(this, projectViewData.ExtensionCommandCache);
            this.FunctionalScopeCache = projectViewData.FunctionalScopeCache != null ? Ixtevo.RiaFramework.RiaViewModel.ViewModelFactory.GetOrCreate<FunctionalScopeCacheViewModel>(this, projectViewData.FunctionalScopeCache) : null;
            this._configurableAiAssistantCommandCache.CopyFromViewDataCollection(this, projectViewData.ConfigurableAiAssistantCommandCache);
            this._additionalUserDefinedCommandsCache.CopyFromViewDataCollection(this, projectViewData.AdditionalUserDefinedCommandsCache);

            // After the stereotype cache is filled, this collects the super-stereotype ids that
            // have no cached entry of their own. For example, ids A and B with supers X and A give
            // [X]. Those ids are passed to the icon update for the cached hierarchies.
            var ids = this.StereoTypeCache.Select(st => st.EntityId);
            var superIds = this.StereoTypeCache.Select(st => st.SuperStereoTypeId).Distinct().Except(ids).ToList();
            Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers.StereoTypeCacheHelper.UpdateIconInStereoTypeHierarchies(this.StereoTypeCache, superIds);
        }

        /// <summary>
        /// Yields the project's id and its stereotype id, each only when set; both null gives an
        /// empty sequence.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds() {
            if (this.EntityId != null) {
                yield return this.EntityId;
            }

            if (this.StereoTypeId != null) {
                yield return this.StereoTypeId;
            }
        }

        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind ProjectKind {
            get {
                return this._projectKind;
            }
            internal set {
                if (this._projectKind != value) {
                    this._projectKind = value;
                    this.FirePropertyChanged("ProjectKind");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel> AvailableStateMachines { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInProfiles, for state machines.
        /// </summary>
        public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel CreateItemInAvailableStateMachines(bool localInitialization) {
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel item;
            if (localInitialization == true) {
                item = new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel();
                item.InitNew(this.EntityId, this);
            } else {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel>(this);
            }

            this._availableStateMachines.Add(this, item);
            return item;
        }

        public void RemoveItemFromAvailableStateMachines(Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.AvailableStateMachineViewModel item) {
            this._availableStateMachines.Remove(item);
        }

        public ProjectSearchViewModel SearchView {
            get {
                return this._searchView;
            }
            set {
                if (this._searchView != value) {
                    this._searchView = value;
                    if (this._searchView != null) {
                        this._searchView.SetParentViewModel(this);
                    }

                    this.FirePropertyChanged("SearchView");
                }
            }
        }

        /// <summary>
        /// Feeds the isUserAdministrator argument of every menu command rights check in this class.
        /// </summary>
        public bool CurrentUserIsAdminInContext {
            get {
                return this._currentUserIsAdminInContext;
            }
            internal set {
                if (this._currentUserIsAdminInContext != value) {
                    this._currentUserIsAdminInContext = value;
                    this.FirePropertyChanged("CurrentUserIsAdminInContext");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<CachedStereoTypeViewModel> StereoTypeCache { get; private set; }

        /// <summary>
        /// Same creation pattern as CreateItemInProfiles, for cached stereotypes.
        /// </summary>
        public CachedStereoTypeViewModel CreateItemInStereoTypeCache(bool localInitialization) {
            CachedStereoTypeViewModel item;
            if (localInitialization == true) {
                item = new CachedStereoTypeViewModel();
                item.InitNew(this.EntityId, this);
            } else {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<CachedStereoTypeViewModel>(this);
            }

            this._stereoTypeCache.Add(this, item);
            return item;
        }

        public void RemoveItemFromStereoTypeCache(CachedStereoTypeViewModel item) {
            this._stereoTypeCache.Remove(item);
        }

        /// <summary>
        /// Delegates to StereoTypeCacheHelper with this view model, the whole cache and the changed
        /// entry. It is internal, so only code in this assembly triggers it.
        /// </summary>
        internal void RefreshIconInChildHierarchy(CachedStereoTypeViewModel childStereoType) {
            Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers.StereoTypeCacheHelper.RefreshIconInChildHierarchy(this, this.StereoTypeCache, childStereoType);
        }

        /// <summary>
        /// Filled in this class only by AddChild and CopyFromViewData; there is no CreateItemIn
        /// method for it here.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<CachedExtensionCommandViewModel> ExtensionCommandCache { get; private set; }


        /// <summary>
        /// Holds plain ViewModel items of any type, filled through AddChild and CopyFromViewData.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> AdditionalUserDefinedCommandsCache { get; private set; }


        public string ShortName {
            get {
                return this._shortName;
            }
            internal set {
                if (this._shortName != value) {
                    this._shortName = value;
                    this.FirePropertyChanged("ShortName");
                }
            }
        }

        public string OrganizationName {
            get {
                return this._organizationName;
            }
            internal set {
                if (this._organizationName != value) {
                    this._organizationName = value;
                    this.FirePropertyChanged("OrganizationName");
                }
            }
        }

        public string OrganizationShortName {
            get {
                return this._organizationShortName;
            }
            internal set {
                if (this._organizationShortName != value) {
                    this._organizationShortName = value;
                    this.FirePropertyChanged("OrganizationShortName");
                }
            }
        }

        /// <summary>
        /// Same parent-then-report pattern as the other single child properties.
        /// </summary>
        public FunctionalScopeCacheViewModel FunctionalScopeCache {
            get {
                return this._functionalScopeCache;
            }
            set {
                if (this._functionalScopeCache != value) {
                    this._functionalScopeCache = value;
                    if (this._functionalScopeCache != null) {
                        this._functionalScopeCache.SetParentViewModel(this);
                    }

                    this.FirePropertyChanged("FunctionalScopeCache");
                }
            }
        }

        public string StereoTypeName {
            get {
                return this._stereoTypeName;
            }
            internal set {
                if (this._stereoTypeName != value) {
                    this._stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId {
            get {
                return this._stereoTypeId;
            }
            // The new value is always stored, but a change is reported only when the ids differ
            // ignoring version. Null to an id reports; a version-only change is stored silently;
            // an id to null depends on how EqualsIgnoreVersion treats null.
            internal set {
                var oldValue = this._stereoTypeId;
                this._stereoTypeId = value;
                if ((oldValue == null && this._stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))) {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        public System.Nullable<long> CustomColor {
            get {
                return this._customColor;
            }
            internal set {
                // Lifted nullable comparison: two nulls or two equal values are ignored, and null
                // against a value counts as a change.
                var oldValue = this._customColor;
                var newValue = value;
                if (oldValue != newValue) {
                    this._customColor = value;
                    this.FirePropertyChanged("CustomColor");
                }
            }
        }

        /// <summary>
        /// Public route to the internal CustomColor setter, with the same change check, for code
        /// outside this assembly.
        /// </summary>
        public void SetCustomColor(System.Nullable<long> customColor) {
            this.CustomColor = customColor;
        }

        public bool CheckInOfficeDocumentsOnDocumentClose {
            get {
                return this._checkInOfficeDocumentsOnDocumentClose;
            }
            internal set {
                if (this._checkInOfficeDocumentsOnDocumentClose != value) {
                    this._checkInOfficeDocumentsOnDocumentClose = value;
                    this.FirePropertyChanged("CheckInOfficeDocumentsOnDocumentClose");
                }
            }
        }

        public string DefaultFontName {
            get {
                return this._defaultFontName;
            }
            internal set {
                if (this._defaultFontName != value) {
                    this._defaultFontName = value;
                    this.FirePropertyChanged("DefaultFontName");
                }
            }
        }

        public System.Nullable<double> DefaultFontSize {
            get {
                return this._defaultFontSize;
            }
            internal set {
                // Lifted comparison on double?: NaN compares unequal to itself, so assigning NaN
                // again is reported every time.
                var oldValue = this._defaultFontSize;
                var newValue = value;
                if (oldValue != newValue) {
                    this._defaultFontSize = value;
                    this.FirePropertyChanged("DefaultFontSize");
                }
            }
        }

        /// <summary>
        /// Copied from view data; nothing in this class reads it.
        /// </summary>
        public bool DeleteProtectionDisabled {
            get {
                return this._deleteProtectionDisabled;
            }
            internal set {
                if (this._deleteProtectionDisabled != value) {
                    this._deleteProtectionDisabled = value;
                    this.FirePropertyChanged("DeleteProtectionDisabled");
                }
            }
        }

        /// <summary>
        /// Kept apart from CurrentUserIsAdminInContext; only the latter feeds the command rights
        /// check in this class.
        /// </summary>
        public bool CurrentUserIsProjectAdministrator {
            get {
                return this._currentUserIsProjectAdministrator;
            }
            internal set {
                if (this._currentUserIsProjectAdministrator != value) {
                    this._currentUserIsProjectAdministrator = value;
                    this.FirePropertyChanged("CurrentUserIsProjectAdministrator");
                }
            }
        }

        /// <summary>
        /// Filled in this class only by AddChild and CopyFromViewData, and reported by GetChildren
        /// like the other caches.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<CachedAiAssistantCommandViewModel> ConfigurableAiAssistantCommandCache { get; private set; }
    }
}
