/*
 * Rewrites the project group references stored in kanban board settings after an import, merge,
 * copy or paste, so that each state group points at project groups in the target model. The two
 * Execute overrides pick kanban boards out of the affected entity ids and hand them, wrapped in a
 * PostImportProjectContextInfo, to UpdateKanbanBoardGroups. That loop uses the abstract members,
 * supplied by subclasses, to read, parse, edit and write back each board's settings. It resolves
 * each reference not yet cached by trying a pattern placeholder, then a newly created group, then
 * an existing group. Resolutions are cached in the shared context info for later boards and state
 * groups of the same run, and a reference that nothing resolves is dropped from its state group.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    /// <summary>
    /// An abstract base clas for peocessing Kanbanboard setting groups during import, merge, copy and paste.
    /// </summary>
    public abstract class KanbanBoardSettingsPostImportServiceBase<TKanbanBoardType, TKanbanBoardStateGroupList, TKanbanBoardStateGroup> : PostImportServiceBase
        where TKanbanBoardType : class, IDomainEntityWrapper
        where TKanbanBoardStateGroupList : class
        where TKanbanBoardStateGroup : class
    {
        #region Private Statics

        /// <summary>
        /// Text form of Guid.Empty. GetImportProjectGroup compares a setting's Ouid against it to
        /// skip the Ouid-to-Ouid lookup when that Ouid is the empty Guid.
        /// </summary>
        private static readonly string EmptyGuid = Guid.Empty.ToString();
        /// <summary>
        /// Full name of the concrete board type. GetKanbanBoards keeps only the entity ids whose
        /// EntityTypeId equals it. As a static of a generic class, each closed generic type has its
        /// own value.
        /// </summary>
        private static readonly string KanbanBoardTypeName = typeof(TKanbanBoardType).FullName;
        /// <summary>
        /// Named after the constructed base type, while the log messages name the concrete subclass
        /// through GetType().
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(KanbanBoardSettingsPostImportServiceBase<TKanbanBoardType, TKanbanBoardStateGroupList, TKanbanBoardStateGroup>));

        #endregion

        /// <summary>
        /// Returns the board's stored settings string. A null, empty or whitespace result makes
        /// UpdateKanbanBoardGroups skip the board and write nothing back.
        /// </summary>
        public abstract string GetSettings(TKanbanBoardType contextKanbanBoard);

        /// <summary>
        /// Parses the settings string. Any exception it throws is swallowed by
        /// UpdateKanbanBoardGroups, which then leaves that board unchanged.
        /// </summary>
        public abstract TKanbanBoardStateGroupList DeserializeSettings(string xmlSettings);

        /// <summary>
        /// Supplies the state groups whose project group lists are rebuilt. Edits reach the stored
        /// settings only if the returned groups are reachable from the list later passed to
        /// SerializeSettings.
        /// </summary>
        public abstract List<TKanbanBoardStateGroup> GetStateGroups(TKanbanBoardStateGroupList groupList);

        /// <summary>
        /// Returns the project group setting ids stored on a state group. Each id is either found
        /// in the cache or parsed into a PostImportProjectGroupSettingInfo.
        /// </summary>
        public abstract List<string> GetProjectGroups(TKanbanBoardStateGroup stateGroup);

        /// <summary>
        /// Receives the rebuilt list, which holds only resolved ids and no duplicates.
        /// </summary>
        public abstract void SetProjectGroups(TKanbanBoardStateGroup stateGroup, List<string> projectGroups);

        /// <summary>
        /// Called once per board after all its state groups are processed, even when no id changed.
        /// </summary>
        public abstract void SerializeSettings(TKanbanBoardType contextKanbanBoard, TKanbanBoardStateGroupList settings);

        #region Overrides of PostImportServiceBase

        public override bool IsNecessaryPostImportServiceForAllImportKinds => true;

        public override bool CanExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // Creation runs for a plain Import, and for a VariantImport only when the variant is
            // not inside a project.
            return importContextBase.Configuration.ImportType switch
            {
                ImportType.Import => true,
                ImportType.VariantImport => !importContextBase.Configuration.IsVariantInProject,
                _ => false
            };
        }

        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // System-level variant merges are excluded before the import type is looked at.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.Systemlevel)
            {
                return false;
            }

            // VariantImport qualifies here only inside a project, the opposite of the creation
            // check, so a VariantImport runs through at most one of the two paths.
            return importContextBase.Configuration.ImportType switch
            {
                ImportType.Merge => true,
                ImportType.Paste => true,
                ImportType.VariantImport => importContextBase.Configuration.IsVariantInProject,
                ImportType.MergeVariant => true,
                ImportType.VariantPaste => true,
                _ => false
            };
        }

        public override void ExecutePostSystemCreationOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Times the run for the finish log entry.
            Stopwatch stopwatch = new();
            stopwatch.Start();
            LogStartInfo();

            // Materialised once because the same list feeds both the board lookup and
            // MapNewGroup's search for created project groups.
            List<EntityId> insertedEntityIds = insertedEntities.ToList();
            List<TKanbanBoardType> kanbanBoards = GetKanbanBoards(session, insertedEntityIds);
            if (kanbanBoards.Count == 0)
            {
                // With no boards among the inserted ids the method ends here and writes no finish
                // log entry.
                return;
            }

            // Single-argument form: every board comes from the inserted entities.
            PostImportProjectContextInfo<TKanbanBoardType> kanbanBoardsContextInfo = new(kanbanBoards);

            UpdateKanbanBoardGroups(session, importContextBase, kanbanBoardsContextInfo, insertedEntityIds);

            stopwatch.Stop();
            LogFinishInfo(stopwatch);
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            Stopwatch stopwatch = new();
            stopwatch.Start();
            LogStartInfo();

            // Stays null for import types not listed below, and the null-conditional check after
            // the switch then skips the update.
            PostImportProjectContextInfo<TKanbanBoardType> kanbanBoardsContextInfo = null;
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Merge:
                case ImportType.Paste:
                case ImportType.VariantImport:
                    kanbanBoardsContextInfo = new(GetKanbanBoards(session, insertedEntities.ToList()));
                    break;
                case ImportType.MergeVariant:
                case ImportType.VariantPaste:
                    // Variant merges and variant pastes also process boards found among the
                    // updated entities, passed as the second argument.
                    kanbanBoardsContextInfo = new(GetKanbanBoards(session, insertedEntities.ToList()), GetKanbanBoards(session, updatedEntities.ToList()));
                    break;
            }

            // True only when a context was built and it holds at least one board. A null anywhere
            // makes the comparison false.
            if (kanbanBoardsContextInfo?.KanbanBoards?.Count > 0)
            {
                // The inserted ids, not the updated ones, are the pool in which MapNewGroup looks
                // for created project groups.
                UpdateKanbanBoardGroups(session, importContextBase, kanbanBoardsContextInfo, insertedEntities.ToList());
            }

            stopwatch.Stop();
            LogFinishInfo(stopwatch);
        }

        #endregion

        #region privates

        private List<TKanbanBoardType> GetKanbanBoards(RiaSession session, IList<EntityId> kanbanBoardEntityIds)
        {
            List<TKanbanBoardType> kanbanBoards = new();

            // Filtering by type name first means only ids of the concrete board type are queried.
            // Ids of other entity kinds in the same list are ignored.
            List<EntityId> kanbanBoardRawIds = kanbanBoardEntityIds.Where(id => id.EntityTypeId == KanbanBoardTypeName).ToList();
            if (kanbanBoardRawIds.Count == 0)
            {
                return kanbanBoards;
            }

            foreach (EntityId kanbanBoardId in kanbanBoardRawIds)
            {
                // Ids whose query returns null are skipped, so the result can be shorter than the
                // filtered id list.
                TKanbanBoardType kanbanBoard = EntityService.QueryEntity<TKanbanBoardType>(session, kanbanBoardId);
                if (kanbanBoard != null)
                {
                    kanbanBoards.Add(kanbanBoard);
                }
            }

            return kanbanBoards;
        }

        /// <summary>
        /// For each board, rebuilds every state group's project group list and then serialises the
        /// whole group list back onto the board. A fresh list is built per state group, and only
        /// successful mappings add to it.
        /// </summary>
        private void UpdateKanbanBoardGroups(RiaSession session, ImportContextBase importContextBase, PostImportProjectContextInfo<TKanbanBoardType> postImportInfo, IList<EntityId> insertedEntities)
        {
            foreach (PostImportKanbanBoardInfo<TKanbanBoardType> kanbanBoardInfo in postImportInfo.KanbanBoards)
            {
                string kanbanBoardGroups = GetSettings(kanbanBoardInfo.ContextBoard);
                // Boards without settings have nothing to remap and are not serialised.
                if (string.IsNullOrWhiteSpace(kanbanBoardGroups))
                {
                    continue;
                }

                TKanbanBoardStateGroupList groupList;
                try
                {
                    groupList = DeserializeSettings(kanbanBoardGroups);
                }
                catch
                {
                    // Settings that fail to parse leave the board untouched: no state group is
                    // changed and nothing is written back.
                    continue;
                }
                List<TKanbanBoardStateGroup> stateGroups = GetStateGroups(groupList);
                foreach (TKanbanBoardStateGroup stateGroup in stateGroups)
                {
                    // Filled only by successful mappings, so ids that resolve to nothing disappear
                    // from the state group when SetProjectGroups applies it.
                    List<string> stateGroupProjectGroups = new();
                    List<string> projectGroups = GetProjectGroups(stateGroup);
                    foreach (string projectGroupId in projectGroups)
                    {
                        // The map lives on the context info and is shared by every board and state
                        // group in this run. A hit reuses the earlier resolution without parsing
                        // or querying again.
                        if (postImportInfo.ProjectGroupSettingMap.TryGetValue(projectGroupId, out string existingProjectGroupId))
                        {
                            UpdateStateGroupProjectGroupSettings(stateGroupProjectGroups, existingProjectGroupId);
                            continue;
                        }

                        PostImportProjectGroupSettingInfo projectGroupSettingInfo = new(projectGroupId);
                        // An id that does not parse into a valid setting info is dropped from the
                        // state group.
                        if (!projectGroupSettingInfo.IsValid)
                        {
                            continue;
                        }

                        // The three strategies run in this order, and the first that succeeds
                        // wins. Each successful strategy records its result in
                        // ProjectGroupSettingMap and appends it to the new list.
                        if (MapWithPatternPlaceholder(importContextBase, kanbanBoardInfo, postImportInfo, projectGroupSettingInfo, stateGroupProjectGroups))
                        {
                            continue;
                        }

                        if (MapNewGroup(session, importContextBase, kanbanBoardInfo, insertedEntities, postImportInfo, projectGroupSettingInfo, stateGroupProjectGroups))
                        {
                            continue;
                        }

                        // If this also fails, the id is never added, so it is removed from the
                        // state group.
                        MapExistingGroup(session, importContextBase, kanbanBoardInfo, postImportInfo, projectGroupSettingInfo, stateGroupProjectGroups);
                    }

                    SetProjectGroups(stateGroup, stateGroupProjectGroups);
                }

                SerializeSettings(kanbanBoardInfo.ContextBoard, groupList);
            }
        }

        #region Mapping kanban board settings group

        /// <summary>
        /// Only new boards in a non-copy Merge or Paste qualify. The reference's Uuid must be a key
        /// of the pattern placeholder map, and its target must be an IElement. The reference is
        /// then redirected to that element's setting key.
        /// </summary>
        private bool MapWithPatternPlaceholder(ImportContextBase importContextBase, PostImportKanbanBoardInfo<TKanbanBoardType> kanbanBoardInfo, PostImportProjectContextInfo<TKanbanBoardType> postImportInfo, PostImportProjectGroupSettingInfo projectGroupSettingInfo, List<string> projectGroupIds)
        {
            if (!kanbanBoardInfo.IsNew)
            {
                return false;
            }

            if (!CanMapWithPatternPlaceholder(importContextBase))
            {
                return false;
            }

            if (!importContextBase.PatternPlaceholderToEntityMap.TryGetValue(projectGroupSettingInfo.Uuid, out PlaceholderTarget placeholderTarget))
            {
                return false;
            }

            if (placeholderTarget.TargetElement is not IElement newProjectGroup)
            {
                return false;
            }

            // The map records the old setting key against the key rebuilt from the placeholder's
            // target element.
            string newProjectGroupSettingId = projectGroupSettingInfo.GetSettingKey(newProjectGroup);
            postImportInfo.ProjectGroupSettingMap.Add(projectGroupSettingInfo.SettingKey, newProjectGroupSettingId);
            UpdateStateGroupProjectGroupSettings(projectGroupIds, newProjectGroupSettingId);

            return true;
        }

        private bool CanMapWithPatternPlaceholder(ImportContextBase importContextBase)
        {
            // Copies never go through placeholders. They reach created groups through
            // CanMapNewGroup instead.
            if (importContextBase.Configuration.IsCopyOperation)
            {
                return false;
            }

            return importContextBase.Configuration.ImportType == ImportType.Merge ||
                importContextBase.Configuration.ImportType == ImportType.Paste;
        }

        /// <summary>
        /// Matches the reference to a project group created by this import whose source XMI Uuid
        /// equals the reference's Uuid. The first such group wins.
        /// </summary>
        private bool MapNewGroup(RiaSession session, ImportContextBase importContextBase, PostImportKanbanBoardInfo<TKanbanBoardType> kanbanBoardInfo, IList<EntityId> insertedEntities, PostImportProjectContextInfo<TKanbanBoardType> postImportInfo, PostImportProjectGroupSettingInfo projectGroupSettingInfo, List<string> projectGroupIds)
        {
            if (!CanMapNewGroup(importContextBase, projectGroupSettingInfo))
            {
                return false;
            }

            // Created groups are queried from the inserted ids only while the context reports them
            // uninitialised, so later references reuse the loaded list.
            if (!postImportInfo.CreatedProjectGroupsInitialized)
            {
                postImportInfo.CreatedProjectGroups = GetEntities<ProjectGroup>(session, insertedEntities);
            }

            foreach (ProjectGroup projectGroup in postImportInfo.CreatedProjectGroups)
            {
                // Created groups with no source entity info cannot be compared and are skipped.
                if (!importContextBase.EntityIdToSourceEntityInfoMapping.TryGetValue(projectGroup.Id.ToString(), out XmiEntityInfo xmiEntityInfo))
                {
                    continue;
                }

                //keep in mind that for pattern project group created through variant import we get new Uuid, and sourceEntityInfo still maps to old one
                if (xmiEntityInfo.XmiUuid != projectGroupSettingInfo.Uuid)
                {
                    continue;
                }

                // The new key is built from the created group, so the state group now points at it
                // instead of the source group.
                string newProjectGroupSettingId = projectGroupSettingInfo.GetSettingKey(projectGroup);
                postImportInfo.ProjectGroupSettingMap.Add(projectGroupSettingInfo.SettingKey, newProjectGroupSettingId);
                UpdateStateGroupProjectGroupSettings(projectGroupIds, newProjectGroupSettingId);

                return true;
            }

            return false;
        }

        private bool CanMapNewGroup(ImportContextBase importContextBase, PostImportProjectGroupSettingInfo projectGroupSettingInfo)
        {
            // Copy operations always try the created groups, whatever the import type.
            if (importContextBase.Configuration.IsCopyOperation)
            {
                return true;
            }

            // Merge and Paste search created groups only for Uuids listed as pattern boundary
            // entities. Import and the variant types always search them, and any other type never
            // does.
            return importContextBase.Configuration.ImportType switch
            {
                ImportType.Merge => importContextBase.PatternBoundaryEntityToOwnerMapping.ContainsKey(projectGroupSettingInfo.Uuid),
                ImportType.Paste => importContextBase.PatternBoundaryEntityToOwnerMapping.ContainsKey(projectGroupSettingInfo.Uuid),
                ImportType.Import => true,
                ImportType.VariantImport => true,
                ImportType.MergeVariant => true,
                ImportType.VariantPaste => true,
                _ => false
            };
        }

        /// <summary>
        /// Resolves the reference against groups already present in the board's project or owning
        /// pattern. The lookup rule depends on the import type.
        /// </summary>
        private bool MapExistingGroup(RiaSession session, ImportContextBase importContextBase, PostImportKanbanBoardInfo<TKanbanBoardType> kanbanBoardInfo, PostImportProjectContextInfo<TKanbanBoardType> postImportInfo, PostImportProjectGroupSettingInfo projectGroupSettingInfo, List<string> projectGroupIds)
        {
            if (!CanMapExistingGroup(importContextBase))
            {
                return false;
            }

            //this is workaround to fix source project project context and pattern context for paste
            if (postImportInfo.ContextProject is null || !kanbanBoardInfo.Instance.HierarchicalOwnerId.StartsWith(postImportInfo.ContextProject.HierarchicalOwnerId))
            {
                // The cached project and pattern are reused while the board's HierarchicalOwnerId
                // starts with the cached project's. Otherwise both are resolved again from the
                // board. For example, a second board under the same project keeps the cache, while
                // a board elsewhere replaces it, and ContextPattern is refreshed only together
                // with the project.
                if (kanbanBoardInfo.Instance.TryGetProject(out Project project))
                {
                    postImportInfo.ContextProject = project;
                }
                else
                {
                    postImportInfo.ContextProject = null;
                }
                postImportInfo.ContextPattern = kanbanBoardInfo.Instance.GetOwningPattern();
            }

            // A board that is not inside a project cannot be matched to an existing group.
            if (postImportInfo.ContextProject is null)
            {
                return false;
            }

            ProjectGroup projectGroup = null;
            // Merge, Paste and VariantImport need an exact Uuid match in the context project.
            // MergeVariant and VariantPaste use looser lookups, and other types leave the group
            // null.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.Merge:
                case ImportType.Paste:
                case ImportType.VariantImport:
                    projectGroup = postImportInfo.ContextProject.ProjectGroups.FirstOrDefault(g => g.Uuid.ToString() == projectGroupSettingInfo.Uuid);
                    break;
                case ImportType.MergeVariant:
                    projectGroup = GetMergeProjectGroup(importContextBase, postImportInfo, projectGroupSettingInfo);
                    break;
                case ImportType.VariantPaste:
                    projectGroup = GetImportProjectGroup(importContextBase, postImportInfo, projectGroupSettingInfo);
                    break;
            }

            if (projectGroup is null)
            {
                return false;
            }

            // The map records the old setting key against the key built from the found group.
            string projectGroupSettingId = projectGroupSettingInfo.GetSettingKey(projectGroup);
            postImportInfo.ProjectGroupSettingMap.Add(projectGroupSettingInfo.SettingKey, projectGroupSettingId);
            UpdateStateGroupProjectGroupSettings(projectGroupIds, projectGroupSettingId);

            return true;
        }

        private ProjectGroup GetMergeProjectGroup(ImportContextBase importContextBase, PostImportProjectContextInfo<TKanbanBoardType> postImportInfo, PostImportProjectGroupSettingInfo projectGroupSettingInfo)
        {
            // Searches the owning pattern first, then the project.
            ProjectGroup projectGroup = null;
            if (postImportInfo.ContextPattern is not null)
            {
                // The Cuid fallback is enabled only when the variant is not inside a project.
                projectGroup = GetMergeProjectGroup(importContextBase, postImportInfo.ContextPattern.ProjectGroups, projectGroupSettingInfo, !importContextBase.Configuration.IsVariantInProject);
                if (projectGroup is not null)
                {
                    return projectGroup;
                }
            }

            if (importContextBase.Configuration.IsVariantInProject)
            {
                // Inside a project variant, only an exact Uuid match in the project counts.
                return postImportInfo.ContextProject.ProjectGroups.FirstOrDefault(g => g.Uuid.ToString() == projectGroupSettingInfo.Uuid);
            }

            // IsVariantInProject is false here, so the Cuid fallback is always enabled for the
            // project groups.
            projectGroup = GetMergeProjectGroup(importContextBase, postImportInfo.ContextProject.ProjectGroups, projectGroupSettingInfo, !importContextBase.Configuration.IsVariantInProject);
            return projectGroup;
        }

        private ProjectGroup GetMergeProjectGroup(ImportContextBase importContextBase, ReadOnlyCollection<ProjectGroup> projectGroups, PostImportProjectGroupSettingInfo projectGroupSettingInfo, bool processCuidMerge)
        {
            // Cross-matches ids: the first group whose Ouid equals the reference's Uuid, or whose
            // Uuid equals the reference's Ouid, is taken. An exact Uuid match is not tried here.
            ProjectGroup projectGroup = projectGroups.FirstOrDefault(g => g.Ouid.ToString() == projectGroupSettingInfo.Uuid || g.Uuid.ToString() == projectGroupSettingInfo.Ouid);
            if (projectGroup is not null)
            {
                return projectGroup;
            }

            //preventing merge of copied entities if pattern/project is not variant
            if (processCuidMerge)
            {
                // A unique Cuid match is used only when the caller allows it.
                projectGroup = MergeWithCuid(projectGroups, projectGroupSettingInfo.Cuid);
            }
            return projectGroup;
        }

        private ProjectGroup GetImportProjectGroup(ImportContextBase importContextBase, PostImportProjectContextInfo<TKanbanBoardType> postImportInfo, PostImportProjectGroupSettingInfo projectGroupSettingInfo)
        {
            //if the kanban board belongs to the pattern
            ProjectGroup projectGroup = null;
            // Pattern groups are searched first when the board belongs to a pattern.
            if (postImportInfo.ContextPattern is not null)
            {
                projectGroup = GetImportProjectGroup(importContextBase, postImportInfo.ContextPattern.ProjectGroups, projectGroupSettingInfo);
                if (projectGroup is not null)
                {
                    return projectGroup;
                }
            }

            if (importContextBase.Configuration.IsVariantInProject)
            {
                // Inside a project variant, only an exact Uuid match in the project counts.
                return postImportInfo.ContextProject.ProjectGroups.FirstOrDefault(g => g.Uuid.ToString() == projectGroupSettingInfo.Uuid);
            }

            projectGroup = GetImportProjectGroup(importContextBase, postImportInfo.ContextProject.ProjectGroups, projectGroupSettingInfo);
            return projectGroup;
        }

        private ProjectGroup GetImportProjectGroup(ImportContextBase importContextBase, ReadOnlyCollection<ProjectGroup> projectGroups, PostImportProjectGroupSettingInfo projectGroupSettingInfo)
        {
            // Within the same context, only an exact Uuid match counts, and none of the fallbacks
            // below runs.
            if (importContextBase.Configuration.IsSameContext)
            {
                return projectGroups.FirstOrDefault(g => g.Uuid.ToString() == projectGroupSettingInfo.Uuid);
            }

            // The first group in list order that meets any of the three id comparisons wins. The
            // comparisons are not ranked against each other.
            ProjectGroup projectGroup = projectGroups.FirstOrDefault(g =>
                    g.Uuid.ToString() == projectGroupSettingInfo.Uuid ||
                    g.Uuid.ToString() == projectGroupSettingInfo.Ouid ||
                    g.Ouid.ToString() == projectGroupSettingInfo.Uuid);
            if (projectGroup is not null)
            {
                return projectGroup;
            }

            // Outside a project variant, a group sharing the reference's Ouid is accepted, unless
            // that Ouid is the empty Guid.
            if (!importContextBase.Configuration.IsVariantInProject && projectGroupSettingInfo.Ouid != EmptyGuid)
            {
                projectGroup = projectGroups.FirstOrDefault(g => g.Ouid.ToString() == projectGroupSettingInfo.Ouid);
            }

            // Unlike the merge lookup, the Cuid fallback here is not gated by the variant flag.
            return projectGroup ?? MergeWithCuid(projectGroups, projectGroupSettingInfo.Cuid);
        }

        private bool CanMapExistingGroup(ImportContextBase importContextBase)
        {
            // VariantImport qualifies only inside a project, matching the merge-path check in
            // CanExecutePostSystemMergeOperation.
            return importContextBase.Configuration.ImportType switch
            {
                ImportType.Merge => true,
                ImportType.Paste => true,
                ImportType.MergeVariant => true,
                ImportType.VariantPaste => true,
                ImportType.VariantImport => importContextBase.Configuration.IsVariantInProject,
                _ => false
            };
        }

        private ProjectGroup MergeWithCuid(IList<ProjectGroup> projectGroupsToMatch, string cuid)
        {
            // A null list or a blank Cuid gives no match.
            if (projectGroupsToMatch == null || string.IsNullOrWhiteSpace(cuid))
            {
                return null;
            }
            List<ProjectGroup> matchedByCuid = projectGroupsToMatch.Where(g => g.Cuid.ToString() == cuid).ToList();
            // Accepts a Cuid match only when it is unique. For example, two groups sharing the
            // Cuid give null rather than an arbitrary pick, and so does no match at all.
            if(matchedByCuid.Count != 1)
            {
                return null;
            }
            return matchedByCuid[0];
        }

        private void UpdateStateGroupProjectGroupSettings(IList<string> stateGroupProjectGroupSettings, string projectGroupSettingToAdd)
        {
            // Keeps the rebuilt list free of duplicates. If two stored ids resolve to the same new
            // key, that key appears once.
            if (stateGroupProjectGroupSettings.Contains(projectGroupSettingToAdd))
            {
                return;
            }
            stateGroupProjectGroupSettings.Add(projectGroupSettingToAdd);
        }
        #endregion

        #region logging

        private void LogStartInfo()
        {
            // GetType() names the concrete subclass rather than this base class.
            _logger.InfoFormat("Executing {0} post import service.", GetType().FullName);
        }

        private void LogFinishInfo(Stopwatch stopwatch)
        {
            // Reports the elapsed time measured by the stopwatch started at the beginning of the
            // Execute method.
            _logger.InfoFormat("Executing {0} post import service... finished ({1} ms).", GetType().FullName, stopwatch.ElapsedMilliseconds);
        }

        #endregion

        #endregion
    }
}
