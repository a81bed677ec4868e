/*
 * Fills a pattern-settings dialog with the recent history of where each pattern element was
 * placed, plus default placement choices. LoadPatternSettings first sets the dialog's
 * extend/create choice from the stored SettingGroup, then walks every pattern element, recursing
 * through nested sub-pattern compositions. For each element it reads RecentlySetting rows through
 * NHibernate criteria for the user scope, falls back to the project or organization scope, and
 * turns them into view data. It then adds or re-times default entries: the execution context's
 * parent, the element's default target, or same-named groups for placeholder elements. The
 * executeAsExtension and executeAsRefinement flags are shared state that every later step reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices
{
    /// <summary>
    /// Each instance is bound to one pattern, one execution context element and one
    /// project-or-organization scope with an optional user; the fields below are fixed at
    /// construction, except the two execution flags.
    /// </summary>
    internal class PatternSettingsLoader
    {
        private const long TimeOffsetOfSettingForHistoryElementMatchingExactlyPatternElementName = 0;
        private const long TimeOffsetOfSettingForHistoryElementMatchingPatternElementName = -1;

        private readonly RiaSession _riaSession;
        private readonly ISession _session;
        private readonly Project _contextProject;
        private readonly Pattern _contextPattern;
        private readonly IElement _contextElement;
        /// <summary>
        /// Either a Project or an Organization, depending on which constructor ran;
        /// GetSettingGroupOwnerPropertyAsString and GetContextViewGroups branch on its runtime
        /// type.
        /// </summary>
        private readonly IElement _contextProjectOrOrganization;
        /// <summary>
        /// May be null; GetRecentHistory then returns no user history, and TryGetPatternSettings
        /// returns false for it.
        /// </summary>
        private readonly IElement _contextProjectOrOrganizationUser;
        /// <summary>
        /// Start from the pattern kind and may be narrowed by UpdatePatternUsageSettings; they
        /// decide which of the extension and refinement histories are loaded and defaulted.
        /// </summary>
        private bool executeAsExtension;
        private bool executeAsRefinement;

        /// <summary>
        /// Project scope: the project user becomes the optional user scope, and only this
        /// constructor sets _contextProject, which the ProjectGroup defaults need.
        /// </summary>
        internal PatternSettingsLoader(RiaSession session, Pattern pattern, IElement patternExecutionContext, Project contextProject, ProjectUser projectUser)
            : this(session, pattern, patternExecutionContext, contextProject, (IElement)projectUser)
        {
            // Runs after the chained private constructor has set the other fields; readonly fields
            // may still be assigned here because this is a constructor.
            _contextProject = contextProject ?? throw new ArgumentNullException(nameof(contextProject));
        }

        /// <summary>
        /// Organization scope: _contextProject stays null, so
        /// InitPlaceholderProjectGroupDefaultSettings returns without adding anything.
        /// </summary>
        internal PatternSettingsLoader(RiaSession session, Pattern pattern, IElement patternExecutionContext, Organization contextOrganization, User contextUser)
            : this(session, pattern, patternExecutionContext, contextOrganization, (IElement)contextUser)
        {
        }

        private PatternSettingsLoader(RiaSession session, Pattern pattern, IElement patternExecutionContext, IElement contextProjectOrOrganization, IElement contextProjectOrOrganizationUser)
        {
            _riaSession = session ?? throw new ArgumentNullException(nameof(session));
            // A RiaSession without an underlying NHibernate session is rejected here, because
            // every query in this class goes through _session.
            _session = _riaSession.GetNHibernateSession() ?? throw new ArgumentException("RiaSession is not connected to NHibernate session.", nameof(session));
            _contextPattern = pattern ?? throw new ArgumentNullException(nameof(pattern));
            _contextElement = patternExecutionContext ?? throw new ArgumentNullException(nameof(patternExecutionContext));
            _contextProjectOrOrganization = contextProjectOrOrganization ?? throw new ArgumentNullException(nameof(contextProjectOrOrganization));
            _contextProjectOrOrganizationUser = contextProjectOrOrganizationUser; // Is optional
            // A Refinement pattern runs only as refinement and an Extension pattern only as
            // extension; any other kind, such as Amendment, starts with both flags true.
            executeAsExtension = _contextPattern.PatternKind != PatternKind.Refinement;
            executeAsRefinement = _contextPattern.PatternKind != PatternKind.Extension;
        }

        /// <summary>
        /// Order matters: UpdatePatternUsageSettings may change the execution flags, and those
        /// flags are then read for every element loaded afterwards.
        /// </summary>
        internal void LoadPatternSettings(PatternSettingDialogData patternSettingDialog)
        {
            UpdatePatternUsageSettings(patternSettingDialog);

            foreach (var patternElement in patternSettingDialog.PatternElements.Items)
            {
                LoadElementHistory(_contextPattern, patternElement);
            }

            // Sub-pattern elements are loaded against each composition's child pattern rather than
            // _contextPattern; see LoadSubPatternHistory.
            foreach (var subPattern in patternSettingDialog.SubPatterns.Items)
            {
                LoadSubPatternHistory(subPattern);
            }
        }

        private void UpdatePatternUsageSettings(PatternSettingDialogData patternSettingDialog)
        {
            // Only when the dialog offers both creating and extending is there a choice to preset;
            // otherwise the dialog flags are left untouched.
            if (!patternSettingDialog.IsCreatePattern || !patternSettingDialog.IsExtendPattern)
            {
                return;
            }

            executeAsExtension = executeAsExtension && patternSettingDialog.IsExtendPattern;
            executeAsRefinement = executeAsRefinement && patternSettingDialog.IsCreatePattern;

            SettingGroup patternSettingGroup;

            var defaultValueForApplyExtensionWhenOptionsAreEnabled = true;
            // User-scope settings are tried first; the project or organization scope is queried
            // only when the user has no SettingGroup for this pattern, or no user is given.
            if (TryGetPatternSettings(_contextProjectOrOrganizationUser, _contextPattern, out patternSettingGroup) ||
                TryGetPatternSettings(_contextProjectOrOrganization, _contextPattern, out patternSettingGroup))
            {
                // Extension or Amendment as the last run kind presets "extend"; any other kind
                // presets "create". With no SettingGroup in either scope the default stays true,
                // so "extend" is preset.
                defaultValueForApplyExtensionWhenOptionsAreEnabled = patternSettingGroup.LastPatternExecutionKind == PatternKind.Extension || patternSettingGroup.LastPatternExecutionKind == PatternKind.Amendment;
            }

            // The two dialog options are always set as opposites of each other.
            patternSettingDialog.ApplyExtendByPattern = defaultValueForApplyExtensionWhenOptionsAreEnabled;
            patternSettingDialog.ApplyCreateFromPattern = !defaultValueForApplyExtensionWhenOptionsAreEnabled;
        }

        /// <summary>
        /// Recurses through nested compositions depth-first, so every element at any depth gets its
        /// history loaded against the pattern that directly contains it.
        /// </summary>
        private void LoadSubPatternHistory(SubPatternCompositionViewData subPatternComposition)
        {
            if (subPatternComposition == null)
            {
                throw new ArgumentNullException(nameof(subPatternComposition));
            }

            // The view data carries only an id, so the composition entity is loaded to reach its
            // ChildPattern.
            var patternComposition = _riaSession.QueryEntity<PatternComposition>(subPatternComposition.EntityId);

            foreach (var patternElement in subPatternComposition.PatternElements.Items)
            {
                LoadElementHistory(patternComposition.ChildPattern, patternElement);
            }

            foreach (var subPattern in subPatternComposition.SubPatterns.Items)
            {
                LoadSubPatternHistory(subPattern);
            }
        }

        /// <summary>
        /// Builds both history lists for one element: the user history first, a scope-wide fallback
        /// for each list left empty, then the default entries appended by the two SetDefault
        /// methods.
        /// </summary>
        private void LoadElementHistory(Pattern pattern, PatternElementViewData patternElementViewData)
        {
            var patternElement = _riaSession.QueryEntity<IElement>(patternElementViewData.EntityId);
            var availableArtifactParents = patternElementViewData.ArtifactAvailableTypes.Items;
            IList<string> availableParentTypes;
            // With no artifact type restrictions in the view data, the allowed parent type names
            // come from the element itself in the current scope; otherwise they are the ParentType
            // of each listed artifact type.
            if (!patternElementViewData.ArtifactAvailableTypes.Items.Any())
            {
                availableParentTypes = patternElement.GetAvailableParentTypesAsList(_contextProjectOrOrganization);
            }
            else
            {
                availableParentTypes = patternElementViewData.ArtifactAvailableTypes.Items.Select(i => i.ParentType).ToList();
            }

            // The user history is passed through the execution flags, so a disabled mode yields
            // its own settings list as whatever GetExtensionSettings or GetRefinementSettings
            // return for false.
            var recentHistory = GetRecentHistory(_contextProjectOrOrganizationUser, pattern, patternElement, patternElementViewData, availableParentTypes, availableArtifactParents);
            var extensionSettings = recentHistory.GetExtensionSettings(executeAsExtension);
            var refinementSettings = recentHistory.GetRefinementSettings(executeAsRefinement);

            // Project/organization wide settings are loaded if user specific settings are empty.
            if ((executeAsExtension && extensionSettings.Count == 0) || (executeAsRefinement && refinementSettings.Count == 0))
            {
                // Only the list that came back empty is replaced; a non-empty user list is kept
                // even when the other list falls back.
                recentHistory = GetRecentHistory(_contextProjectOrOrganization, pattern, patternElement, patternElementViewData, availableParentTypes, availableArtifactParents);

                if (executeAsExtension && extensionSettings.Count == 0)
                {
                    // Rows arrive newest first (GetRecentlySettings orders by SettingTime
                    // descending), so with a user present only the single newest scope-wide entry
                    // is borrowed; with no user the scope history is the only source and up to
                    // five entries are kept.
                    extensionSettings = recentHistory.GetExtensionSettings(true).Take(_contextProjectOrOrganizationUser == null ? 5 : 1).ToList();
                }

                if (executeAsRefinement && refinementSettings.Count == 0)
                {
                    refinementSettings = recentHistory.GetRefinementSettings(true).Take(_contextProjectOrOrganizationUser == null ? 5 : 1).ToList();
                }
            }

            patternElementViewData.ExtensionHistoryEntries = _riaSession.QueryViewDataCollection<PatternRecentHistoryViewData>(extensionSettings);
            patternElementViewData.RefinementHistoryEntries = _riaSession.QueryViewDataCollection<PatternRecentHistoryViewData>(refinementSettings);

            // Runs after both history collections are assigned, because the default methods look
            // up and insert into those collections.
            SetDefaultRefinementRecentSetting(patternElementViewData, patternElement, availableParentTypes, availableArtifactParents);
            SetDefaultExtensionRecentSetting(patternElementViewData, patternElement, availableParentTypes, availableArtifactParents);
        }

        /// <summary>
        /// Returns an empty list for a null scope so that a missing user simply yields no history,
        /// while a null pattern or element is treated as a caller error.
        /// </summary>
        private IList<RecentlySetting> GetRecentHistory(IElement projectOrUser, Pattern pattern, IElement patternElement, PatternElementViewData patternElementViewData, IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            if (projectOrUser == null)
            {
                return new List<RecentlySetting>(0);
            }

            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            if (patternElement == null)
            {
                throw new ArgumentNullException(nameof(patternElement));
            }

            var recentHistory = GetRecentlySettings(_session, patternElement, projectOrUser, pattern);
            // Placeholder elements keep only placeholder settings whose target may hold a
            // placeholder; other elements keep only boundary settings that match the allowed
            // parent types, artifact types and stereotype restriction and whose target may be a
            // parent.
            if (patternElementViewData.IsPlaceholderElement)
            {
                return recentHistory.Where(rs => rs.IsPlaceholderSetting(patternElement) && rs.RecentlySettingElement.HasAccessKindBePlaceholderElement(_riaSession)).ToList();
            }

            return recentHistory
                .Where(rs => rs.IsBoundarySetting(_riaSession, patternElement, availableParentTypes, availableArtifactParents)
                    && rs.DoesBoundarySettingMatchingStereoTypeRestriction(patternElementViewData)
                    && rs.RecentlySettingElement.HasAccessKindToBeParentElement(_riaSession)).ToList();
        }

        /// <summary>
        /// Placeholder elements are handled before the refinement flag is checked, so their
        /// refinement list receives same-named group defaults even when the pattern does not run as
        /// refinement.
        /// </summary>
        private void SetDefaultRefinementRecentSetting(PatternElementViewData patternElementViewData, IElement patternElement, IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            if (patternElementViewData.IsPlaceholderElement)
            {
                InitPlaceholderDefaultSettings(patternElementViewData.RefinementHistoryEntries, patternElement);
                return;
            }

            if (!executeAsRefinement)
            {
                return;
            }

            IElement defaultParent;

            if (InitDefaultParentInRefinementContext(patternElementViewData, patternElement, availableParentTypes, availableArtifactParents, out defaultParent))
            {
                // The context-derived parent is stamped with the current time; if it is already
                // listed, only its time is updated.
                AddDefaultParentToSettings(patternElementViewData, defaultParent, DateTime.UtcNow, true);
            }

            if (!TryGetDefaultTargetElement(patternElementViewData, patternElement, availableParentTypes, availableArtifactParents, out defaultParent))
            {
                return;
            }

            // The default target is stamped one second later than the context parent, so when both
            // are added the target carries the newer time.
            AddDefaultParentToSettings(patternElementViewData, defaultParent, DateTime.UtcNow.AddSeconds(1), true);
        }

        /// <summary>
        /// Starts from the execution context element and, when its type is not an allowed parent
        /// type, replaces it: the scope for ViewGroups, the project for ProjectGroups, otherwise
        /// the context element's owner. The chosen candidate must still pass CanBeParentElement.
        /// </summary>
        private bool InitDefaultParentInRefinementContext(PatternElementViewData patternElementViewData, IElement patternElement, IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents, out IElement defaultParent)
        {
            defaultParent = _contextElement;
            var fullyQualifiedTypeName = defaultParent.GetElementFullTypeName();
            var isIncorrectParentChecking = !IsEntityOfType<ProjectGroup>(patternElementViewData.EntityId) && IsEntityOfType<ViewGroup>(patternElementViewData.EntityId);
            if (!availableParentTypes.Contains(fullyQualifiedTypeName))
            {
                if (patternElement is ViewGroup)
                {
                    defaultParent = _contextProjectOrOrganization;
                }
                else if (patternElement is ProjectGroup)
                {
                    defaultParent = _contextProject;
                }
                else
                {
                    defaultParent = _contextElement.Owner;
                }

                fullyQualifiedTypeName = defaultParent.GetElementFullTypeName();
            }

            return CanBeParentElement(patternElementViewData, patternElement, defaultParent, availableParentTypes, availableArtifactParents);
        }

        /// <summary>
        /// Same shape as the refinement variant, except that it does not check executeAsExtension
        /// itself; InitDefaultParentInExtensionContext makes that check, and the default target is
        /// still added when the mode is off.
        /// </summary>
        private void SetDefaultExtensionRecentSetting(PatternElementViewData patternElementViewData, IElement patternElement, IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            var isProjectGroup = IsEntityOfType<ProjectGroup>(patternElementViewData.EntityId);
            var isViewGroup = !isProjectGroup && IsEntityOfType<ViewGroup>(patternElementViewData.EntityId);

            if (patternElementViewData.IsPlaceholderElement)
            {
                InitPlaceholderDefaultSettings(patternElementViewData.ExtensionHistoryEntries, patternElement);
                return;
            }

            IElement defaultParent;
            if (InitDefaultParentInExtensionContext(patternElementViewData, patternElement, availableParentTypes, availableArtifactParents, out defaultParent))
            {
                AddDefaultParentToSettings(patternElementViewData, defaultParent, DateTime.UtcNow, false);
            }

            if (!TryGetDefaultTargetElement(patternElementViewData, patternElement, availableParentTypes, availableArtifactParents, out defaultParent))
            {
                return;
            }

            AddDefaultParentToSettings(patternElementViewData, defaultParent, DateTime.UtcNow.AddSeconds(1), false);
        }

        /// <summary>
        /// Only ProjectGroup or ViewGroup elements in extension mode take the context element as a
        /// default parent, and only when it is an allowed parent type and has the access kind to be
        /// a parent; unlike the refinement path, no fallback parent is tried.
        /// </summary>
        private bool InitDefaultParentInExtensionContext(PatternElementViewData patternElementViewData, IElement patternElement,
            IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents, out IElement defaultParent)
        {
            defaultParent = _contextElement;
            var fullyQualifiedTypeName = defaultParent.GetElementFullTypeName();
            // Both type checks compare the view data's EntityId type name, not the loaded entity,
            // and a ProjectGroup match is never also counted as a ViewGroup.
            var isProjectGroup = IsEntityOfType<ProjectGroup>(patternElementViewData.EntityId);
            var isViewGroup = !isProjectGroup && IsEntityOfType<ViewGroup>(patternElementViewData.EntityId);

            if (!(executeAsExtension && (isProjectGroup || isViewGroup)))
            {
                return false;
            }

            if (!RecentlySettingParentValidator.CanBeParent(defaultParent, patternElementViewData, availableParentTypes))
            {
                return false;
            }

            if (!defaultParent.HasAccessKindToBeParentElement(_riaSession))
            {
                return false;
            }

            return CanBeParentElement(patternElementViewData, patternElement, defaultParent, availableParentTypes, availableArtifactParents);
        }

        /// <summary>
        /// Looks up the single SettingGroup owned by the given user or scope for this pattern; the
        /// owner column is chosen from the element's runtime type.
        /// </summary>
        private bool TryGetPatternSettings(IElement contextOrUser, Pattern pattern, out SettingGroup settingGroup)
        {
            settingGroup = null;
            if (contextOrUser == null || pattern == null)
            {
                return false;
            }

            var parentPropertyName = GetSettingGroupOwnerPropertyAsString(contextOrUser);
            settingGroup = _session.CreateCriteria<SettingGroup>()
                .Add(Restrictions.Eq(parentPropertyName, contextOrUser))
                .Add(Restrictions.Eq("Element", pattern))
                .UniqueResult<SettingGroup>();

            return settingGroup != null;
        }

        /// <summary>
        /// Loads every RecentlySetting for this element whose SettingGroup belongs to both the
        /// given owner and the given pattern or composition, newest first.
        /// </summary>
        private static IList<RecentlySetting> GetRecentlySettings(ISession session, IElement patternElement
            , IElement parent, IElement patternOrComposition)
        {
            var settingGroupOwnerProperty = GetSettingGroupOwnerPropertyAsString(parent);

#pragma warning disable 612
            var recentHistory = session.CreateCriteria<RecentlySetting>()
                .CreateAlias("SettingGroup", "SettingGroup", JoinType.InnerJoin)
                .Add(Restrictions.Eq("SettingContextElement", patternElement))
                // Not sure why SQL string is replaced, so it throws exception if Restrictions.Eq("SettingGroup" + "." + settingGroupOwnerProperty, parent) is used
                .Add(Restrictions.Eq(string.Format("SettingGroup.{0}", settingGroupOwnerProperty), parent))
                .Add(Restrictions.Eq("SettingGroup.Element", patternOrComposition))
                .AddOrder(Order.Desc("SettingTime"))
                .List<RecentlySetting>();
#pragma warning restore 612

            return recentHistory;
        }

        /// <summary>
        /// Maps the runtime type of a scope or user to the SettingGroup property that references
        /// it; ProjectUser is tested before the others, and any other type throws
        /// NotSupportedException.
        /// </summary>
        private static string GetSettingGroupOwnerPropertyAsString(IElement contextOrUser)
        {
            if (contextOrUser is ProjectUser)
            {
                return "ParentAsProjectUser";
            }
            if (contextOrUser is Project)
            {
                return "ParentAsProject";
            }
            if (contextOrUser is Organization)
            {
                return "ParentAsOrganization";
            }
            if (contextOrUser is User)
            {
                return "ParentAsUser";
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Compares the EntityId's type id string with the CLR full name of the expected type; a
        /// null id counts as no match.
        /// </summary>
        private static bool IsEntityOfType<TExpectedType>(EntityId contextEntityId)
        {
            if (contextEntityId == null)
            {
                return false;
            }

            var entityTypeName = typeof(TExpectedType).FullName;
            return contextEntityId.EntityTypeId == entityTypeName;
        }

        /// <summary>
        /// Placeholder defaults exist only for ProjectGroup and ViewGroup elements; other element
        /// types leave the collection as it is.
        /// </summary>
        private void InitPlaceholderDefaultSettings(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries, IElement patternElement)
        {
            if (patternElement is ProjectGroup)
            {
                InitPlaceholderProjectGroupDefaultSettings(contextHistoryEntries, patternElement);
            }
            else if (patternElement is ViewGroup)
            {
                InitPlaceholderViewGroupDefaultSettings(contextHistoryEntries, patternElement);
            }
        }

        private void InitPlaceholderViewGroupDefaultSettings(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries, IElement patternElement)
        {
            // View groups are collected from the whole project or organization subtree, and those
            // that are themselves pattern elements are removed.
            var contextViewGroups = GetContextViewGroups(patternElement);
            AddOrUpdateDefaultPlaceholderSettings(contextHistoryEntries, patternElement, contextViewGroups);
        }

        private void InitPlaceholderProjectGroupDefaultSettings(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries, IElement patternElement)
        {
            // Project groups are looked up only under a project, so in organization scope no
            // ProjectGroup placeholder defaults are added.
            if (_contextProject == null)
            {
                return;
            }

            var contextProjectGroups = _session.CreateCriteria<ProjectGroup>()
                .Add(Restrictions.Eq("Owner", _contextProject))
                .Add(Restrictions.Eq("Name", patternElement.Name))
                .List<ProjectGroup>();

            AddOrUpdateDefaultPlaceholderSettings(contextHistoryEntries, patternElement, contextProjectGroups);
        }

        /// <summary>
        /// Gives each candidate group a history entry with increasing times, handling the
        /// same-named group last so it receives the largest offset.
        /// </summary>
        private void AddOrUpdateDefaultPlaceholderSettings<TElementEntity>(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries, IElement patternElement, IList<TElementEntity> availableDefaultGroups)
            where TElementEntity : IElement
        {
            // Both group queries already filter by the element's name, so this is normally the
            // first candidate in the list, when there is one.
            var sameNameGroup = availableDefaultGroups.FirstOrDefault(g => g.Name == patternElement.Name);
            var existingSettingById = SafeGetExistingPlaceholderSettingElementIdToSettingViewData(contextHistoryEntries);
            var latestSettingTime = GetPlaceholderDefaultSettingTime(contextHistoryEntries);
            // Shared through ref with AddOrUpddatePlaceholderSettings so that offsets keep
            // increasing across all calls. Example: base time T with groups A, B and same-named S
            // gives A at T, B at T+1s and S at T+2s.
            long timeOffsetInSeconds = 0;

            foreach (var settingEntity in availableDefaultGroups)
            {
                if (sameNameGroup == null || settingEntity.Id != sameNameGroup.Id)
                {
                    AddOrUpddatePlaceholderSettings(contextHistoryEntries, existingSettingById, patternElement, settingEntity
                        , latestSettingTime, ref timeOffsetInSeconds);
                }
            }

            if (sameNameGroup != null)
            {
                AddOrUpddatePlaceholderSettings(contextHistoryEntries, existingSettingById, patternElement, sameNameGroup
                    , latestSettingTime, ref timeOffsetInSeconds);
            }
        }

        private void AddOrUpddatePlaceholderSettings<TElementEntity>(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries
            , IDictionary<string, PatternRecentHistoryViewData> existingSettingById, IElement patternElement, TElementEntity availableDefaultGroup
            , DateTime latestSettingTime, ref long timeOffsetInSeconds)
            where TElementEntity : IElement
        {
            // The post-increment uses the current offset and then advances it for the next group.
            var currentSettingTime = latestSettingTime.AddSeconds(timeOffsetInSeconds++);
            PatternRecentHistoryViewData existingSetting;
            // A group already present in the history only has its time moved; otherwise a new
            // entry is appended.
            if (existingSettingById.TryGetValue(availableDefaultGroup.Id.ToString(), out existingSetting))
            {
                existingSetting.SettingTime = currentSettingTime;
            }
            else
            {
                AddDefaultPlaceholderSettings(contextHistoryEntries, availableDefaultGroup, currentSettingTime);
            }
        }

        /// <summary>
        /// The base time is the newest existing entry, so the defaults start at or above every
        /// loaded history time; an empty collection falls back to the current UTC time.
        /// </summary>
        private DateTime GetPlaceholderDefaultSettingTime(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries)
        {
            if (contextHistoryEntries.Items.Count == 0)
            {
                return DateTime.UtcNow;
            }

            return contextHistoryEntries.Items.OrderByDescending(s => s.SettingTime).First().SettingTime;
        }

        /// <summary>
        /// Keys are element id strings; when two entries share an id the indexer keeps the later
        /// one, so building the map never fails on duplicates.
        /// </summary>
        private IDictionary<string, PatternRecentHistoryViewData> SafeGetExistingPlaceholderSettingElementIdToSettingViewData(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries)
        {
            var placeholderSettingByElementId = new Dictionary<string, PatternRecentHistoryViewData>();
            foreach (var contextHistorySetting in contextHistoryEntries.Items)
            {
                placeholderSettingByElementId[contextHistorySetting.RecentlySettingElementId.Id] = contextHistorySetting;
            }

            return placeholderSettingByElementId;
        }

        private PatternRecentHistoryViewData AddDefaultPlaceholderSettings<TElementEntity>(ViewDataCollection<PatternRecentHistoryViewData> contextHistoryEntries, TElementEntity settingEntity
            , DateTime settingTime)
            where TElementEntity : IElement
        {
            var defaultSetting = InitPatternRecentHistoryViewData(settingEntity, settingTime);
            contextHistoryEntries.Items.Add(defaultSetting);

            return defaultSetting;
        }

        private void AddDefaultParentToSettings(PatternElementViewData patternElementViewData,
            IElement defaultParent,
            DateTime settingTime,
            bool isRefinementSetting)
        {
            // The flag picks which of the element's two history collections is updated.
            var recentHistoryViewData = isRefinementSetting ? patternElementViewData.RefinementHistoryEntries : patternElementViewData.ExtensionHistoryEntries;

            var defaultParentEntityId = _riaSession.GetEntityId(defaultParent);
            // Matching ignores the version part of the id, so an older version of the same parent
            // counts as the same entry.
            var defaultParentEntity = recentHistoryViewData.Items
                .FirstOrDefault(rs => rs.RecentlySettingElementId.EqualsIgnoreVersion(defaultParentEntityId));

            if (defaultParentEntity != null)
            {
                defaultParentEntity.SettingTime = settingTime;
                return;
            }

            var defaultSettings = InitPatternRecentHistoryViewData(defaultParent, settingTime);
            // A new default parent goes to the front of the list; placeholder defaults in
            // AddDefaultPlaceholderSettings are appended instead.
            recentHistoryViewData.Items.Insert(0, defaultSettings);
        }

        /// <summary>
        /// Copies the element's id, name and stereotype into a fresh view data; for a ViewGroup it
        /// also stores the qualified name of its parent view group as the path.
        /// </summary>
        private PatternRecentHistoryViewData InitPatternRecentHistoryViewData(IElement recentSettingElement, DateTime settingTime)
        {
            var recentHistoryViewData = _riaSession.InitViewData<PatternRecentHistoryViewData>();
            recentHistoryViewData.RecentlySettingElementId = _riaSession.GetEntityId(recentSettingElement);
            recentHistoryViewData.RecentlySettingElementName = recentSettingElement.Name;
            recentHistoryViewData.StereoTypeId = _riaSession.GetEntityId(recentSettingElement.StereoType);
            recentHistoryViewData.StereoTypeName = recentSettingElement.StereoType.Name;
            recentHistoryViewData.SettingTime = settingTime;

            var viewGroup = recentSettingElement as ViewGroup;
            if (viewGroup != null)
            {
                recentHistoryViewData.RecentlySettingElementPath = viewGroup.ParentViewGroup.GetQualifiedViewGroupName();
            }

            return recentHistoryViewData;
        }

        private IList<ViewGroup> GetContextViewGroups(IElement patternElement)
        {
            IList<ViewGroup> contextProjectViewGroups = new List<ViewGroup>();
            // Any scope that is neither a Project nor an Organization leaves the list empty.
            switch (_contextProjectOrOrganization)
            {
                case Project contextProject:
                    contextProjectViewGroups = GetViewGroups(contextProject, patternElement);
                    break;
                case Organization contextOrganization:
                    contextProjectViewGroups = GetViewGroups(contextOrganization, patternElement);
                    break;
            }

            return FilterPatternElements(contextProjectViewGroups);
        }

        /// <summary>
        /// The underscore in LIKE matches exactly one character, so the pattern owner + "_%" takes
        /// only elements whose HierarchicalOwnerId is longer than the project's own, that is, those
        /// inside the project.
        /// </summary>
        private IList<ViewGroup> GetViewGroups(Project project, IElement patternElement)
        {
            const string hierarchicalOwnerId = "HierarchicalOwnerId";

            return _session.CreateCriteria<ViewGroup>()
                .Add(Restrictions.Like(hierarchicalOwnerId, project.HierarchicalOwnerId + "_%"))
                .Add(Restrictions.Eq("Name", patternElement.Name))
                .List<ViewGroup>();
        }

        /// <summary>
        /// Finds same-named view groups anywhere under the organization, except those that lie
        /// inside a nested Project or Organization.
        /// </summary>
        private IList<ViewGroup> GetViewGroups(Organization organization, IElement patternElement)
        {
            const string hierarchicalOwnerId = "HierarchicalOwnerId";
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT vg FROM ViewGroup AS vg");
            queryBuilder.AppendLine("WHERE vg." + hierarchicalOwnerId + " LIKE :organizationOwnerPattern");
            queryBuilder.AppendLine(" AND vg.Name = :viewGroupName");
            // The subquery finds Project or Organization elements strictly below this
            // organization; a view group whose HierarchicalOwnerId begins with such an element's
            // id and goes on past it is excluded.
            queryBuilder.AppendLine("AND NOT EXISTS (");
            var indentLevel = 2;
            // This AppendLine overload takes an indent level before the text; it only affects the
            // layout of the query string.
            queryBuilder.AppendLine(indentLevel, "SELECT 1 FROM IElement e");
            queryBuilder.AppendLine(indentLevel, "WHERE e.EntityTypeName IN ('Project', 'Organization')");
            queryBuilder.AppendLine(indentLevel, "AND e." + hierarchicalOwnerId + " LIKE :organizationSubOwnerPattern");
            queryBuilder.AppendLine(indentLevel, "AND vg." + hierarchicalOwnerId + " LIKE e." + hierarchicalOwnerId + " + '%_'");
            queryBuilder.AppendLine(")");

            var query = queryBuilder.ToString();
            // Any exception from building or running the query returns an empty list, so the
            // placeholder step then finds no view groups.
            try
            {
                return _session.CreateQuery(query)
                    .SetString("organizationOwnerPattern", organization.HierarchicalOwnerId + "%")
                    .SetString("viewGroupName", patternElement.Name)
                    .SetString("organizationSubOwnerPattern", organization.HierarchicalOwnerId + "_%")
                    .List<ViewGroup>();
            }
            catch (Exception e)
            {
                return new List<ViewGroup>();
            }
        }

        /// <summary>
        /// Null view data, element or parent yields false instead of an exception; otherwise the
        /// parent must meet the type and stereotype restriction and have the access kind to be a
        /// parent.
        /// </summary>
        private bool CanBeParentElement(PatternElementViewData patternElementView, IElement patternElement, IElement parentElement, IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            if (patternElementView == null)
            {
                return false;
            }

            if (patternElement == null)
            {
                return false;
            }

            if (parentElement == null)
            {
                return false;
            }

            if (!MeetsParentStereoTypeRestriction(patternElementView, patternElement, parentElement, availableParentTypes, availableArtifactParents))
            {
                return false;
            }

            return parentElement.HasAccessKindToBeParentElement(_riaSession);
        }

        /// <summary>
        /// The default target is optional: no id, or an id that loads no entity, returns false with
        /// the out value null; a loaded target still has to pass CanBeParentElement.
        /// </summary>
        private bool TryGetDefaultTargetElement(PatternElementViewData patternElementViewData, IElement patternElement, IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents, out IElement defaultTargetElement)
        {
            defaultTargetElement = null;

            if (patternElementViewData.DefaultTargetEntityId == null)
            {
                return false;
            }

            defaultTargetElement = _riaSession.QueryEntity<IElement>(patternElementViewData.DefaultTargetEntityId);
            if (defaultTargetElement == null)
            {
                return false;
            }

            return CanBeParentElement(patternElementViewData, patternElement, defaultTargetElement, availableParentTypes, availableArtifactParents);
        }

        /// <summary>
        /// Artifact elements are checked against the allowed artifact parent types; all other
        /// elements are checked against the plain parent type names.
        /// </summary>
        private bool MeetsParentStereoTypeRestriction(PatternElementViewData patternElementViewData, IElement patternElement, IElement parentElement, IList<string> availableParentTypes, IList<ArtifactPatternTypeData> availableArtifactParents)
        {
            if (patternElement is Artifact patternArtifact)
            {
                return RecentlySettingParentValidator.CanBeArtifactParent(parentElement, patternArtifact, patternElementViewData, availableArtifactParents);
            }

            return RecentlySettingParentValidator.CanBeParent(parentElement, patternElementViewData, availableParentTypes);
        }

        /// <summary>
        /// Keeps only entities that are not part of a pattern, in their original order.
        /// </summary>
        private IList<TEntityType> FilterPatternElements<TEntityType>(IList<TEntityType> sourceEntities)
            where TEntityType : IElement
        {
            var filteredEntities = new List<TEntityType>();
            foreach (var entity in sourceEntities)
            {
                if (!entity.IsInPattern())
                {
                    filteredEntities.Add(entity);
                }
            }

            return filteredEntities;
        }
    }
}
