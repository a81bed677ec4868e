/*
 * Works out how rows in requirement backlog and scheduling tree grids relate to the selected row,
 * and answers lookups across the enclosing grid. UpdateBacklogRowsSelection and
 * UpdateActivityRowsSelection read the selected row's relationship id lists once, by reflection,
 * into a dictionary keyed by relation name. They then find which lists hold each row's instance
 * id, turn those keys into a RelatedSelectionKind and relation keys on the row, and flag each
 * package or activity that holds any matched row. GetNotValidTargetBacklogIds compares a source
 * row's variation assets with each target backlog's configuration.
 * UpdateNotValidVariationConfiguration reads those ids back from the selected rows by property
 * name and sets each target backlog's flag. The remaining extension methods find the enclosing
 * grid with GetTreeGridViewModel and search its children, comparing entity ids without regard to
 * version.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public static class RequirementBacklogsSelectionHelper
    {
        /// <summary>
        /// Each Key names an entry in the dependency dictionary, and the matching Property names
        /// the selected row's property that GetDependecies reads by reflection. Two keys also
        /// decide the selection kind: ScheduledInRequirementKey gives Scheduling and
        /// ReferenceOrOriginalKey gives Reference. GetRelationKeys leaves both out of the relation
        /// keys.
        /// </summary>
        private const string ScheduledInRequirementKey = "ScheduledInRequirement";
        private const string ScheduledInRequirementProperty = "ScheduledInRequirementInstanceIds";

        private const string ContainsSelectedRequirementKey = "ContainsSelectedRequirement";
        private const string ContainsSelectedRequirementProperty = "ContainsSelectedRequirementInstanceIds";

        private const string IsContainedInSelectedRequirementKey = "IsContainedInSelectedRequirement";
        private const string IsContainedInSelectedRequirementProperty = "IsContainedInSelectedRequirementInstanceIds";

        private const string DerivesFromSelectedRequirementKey = "DerivesFromSelectedRequirement";
        private const string DerivesFromSelectedRequirementProperty = "DerivesFromSelectedRequirementInstanceIds";

        private const string IsBaseFromSelectedRequirementKey = "IsBaseFromSelectedRequirement";
        private const string IsBaseFromSelectedRequirementProperty = "IsBaseFromSelectedRequirementInstanceIds";

        private const string DependsOnSelectedRequirementKey = "DependsOnSelectedRequirement";
        private const string DependsOnSelectedRequirementProperty = "DependsOnSelectedRequirementInstanceIds";

        private const string IsDependentFromSelectedRequirementKey = "IsDependentFromSelectedRequirement";
        private const string IsDependentFromSelectedRequirementProperty = "IsDependentFromSelectedRequirementInstanceIds";

        private const string IsBaseFromSelectedUseCaseKey = "IsBaseFromSelectedUseCase";
        private const string IsBaseFromSelectedUseCaseProperty = "IsBaseFromSelectedUseCaseInstanceIds";

        private const string DerivesFromSelectedUseCaseKey = "DerivesFromSelectedUseCase";
        private const string DerivesFromSelectedUseCaseProperty = "DerivesFromSelectedUseCaseInstanceIds";

        private const string ReferenceOrOriginalKey = "ReferenceOrOriginal";
        private const string ReferenceOrOriginalProperty = "ReferenceOrOriginalInstanceIds";

        /// <summary>
        /// Initializes the backlogs tree rows selection based on the dependencies which exists in the active grid tree view model
        /// </summary>
        /// <param name="backlogGrids"></param>
        /// <param name="gridEntityId"></param>
        /// <param name="activeGridViewModel"></param>
        public static void UpdateBacklogRowsSelection(
            IList<RequirementsBacklogPackageViewModel> backlogGrids,
            EntityId gridEntityId,
            ViewModel activeGridViewModel)
        {
            // Built once from the selected row and shared by every grid, so the reflection lookups
            // are not repeated for each package.
            IDictionary<string, IList<long>> dependencies = GetDependecies(activeGridViewModel);

            foreach (RequirementsBacklogPackageViewModel backlogGrid in backlogGrids)
            {
                UpdateBacklogRowsSelection(backlogGrid, gridEntityId, activeGridViewModel, dependencies);
            }
        }

        public static void UpdateNotValidVariationConfiguration(
            IList<RequirementsBacklogPackageViewModel> backlogGrids,
            RequirementsBacklogPackageViewModel activeBacklogModel,
            IList<ViewModel> selectedViewModels)
        {
            // With no active backlog package, the flags stay as they are.
            if (activeBacklogModel == null)
            {
                return;
            }

            // When a target backlog is active, every target backlog's invalid flag is cleared.
            // Flags are computed only when the selection sits in the source backlog.
            if (activeBacklogModel == null ||
                !activeBacklogModel.IsSourceBacklog)
            {
                IList<RequirementsBacklogPackageViewModel> targetBacklogs = backlogGrids.Where(bg => !bg.IsSourceBacklog).ToList();
                
                foreach (RequirementsBacklogPackageViewModel requirementsBacklogPackageViewModel in targetBacklogs)
                {
                    requirementsBacklogPackageViewModel.HasNotValidConfiguration = false;
                }
                
                return;
            }

            // Gathers the ids that each selected requirement or requirement reference row exposes
            // through its NotValidTargetBacklogIds property. Distinct merges overlaps, so rows
            // flagging {5, 7} and {7} give {5, 7}.
            List<long> notValidTargetBacklogIds = selectedViewModels
                .Where(vm => vm is RequirementsBacklogRequirementViewModel || vm is RequirementsBacklogRequirementReferenceViewModel)
                .ToList()
                .SelectMany(vm => AddRelationshipInstanceIds(vm, "NotValidTargetBacklogIds"))
                .Distinct()
                .ToList();

            // Every target backlog is set to true or false here, so a flag left over from an
            // earlier selection is overwritten.
            foreach (RequirementsBacklogPackageViewModel requirementsBacklogPackageViewModel in backlogGrids.Where(bg => !bg.IsSourceBacklog))
            {
                requirementsBacklogPackageViewModel.HasNotValidConfiguration =
                    notValidTargetBacklogIds.Contains(
                        requirementsBacklogPackageViewModel.InstanceId);
            }
        }

        /// <summary>
        /// Gets the variation asset ids of a requirement, requirement reference, use case or use case reference view model.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <returns></returns>
        private static IList<EntityId> GetViewModelVariationAssets(ViewModel contextViewModel)
        {
            // Any other row type yields an empty list, which GetNotValidTargetBacklogIds treats as
            // having nothing to check.
            if (contextViewModel is RequirementsBacklogRequirementViewModel)
            {
                return (contextViewModel as RequirementsBacklogRequirementViewModel).VariationAssetIds;
            }

            if (contextViewModel is RequirementsBacklogRequirementReferenceViewModel)
            {
                return (contextViewModel as RequirementsBacklogRequirementReferenceViewModel).VariationAssetIds;
            }

            if (contextViewModel is RequirementsBacklogUseCaseViewModel)
            {
                return (contextViewModel as RequirementsBacklogUseCaseViewModel).VariationAssetIds;
            }

            if (contextViewModel is RequirementsBacklogUseCaseReferenceViewModel)
            {
                return (contextViewModel as RequirementsBacklogUseCaseReferenceViewModel).VariationAssetIds;
            }

            return new List<EntityId>();
        }

        /// <summary>
        /// Sets the related-selection state on every requirement, requirement reference, use case
        /// and use case reference row of one package, using the dependency dictionary computed from
        /// the selected row.
        /// </summary>
        private static void UpdateBacklogRowsSelection(
            RequirementsBacklogPackageViewModel backlogGrid,
            EntityId gridEntityId,
            ViewModel activeGridViewModel,
            IDictionary<string, IList<long>> dependencies)
        {
            // ORed over all four row collections, so one matched row anywhere marks the package as
            // holding a related item.
            bool containsRelatedItem = false;

            // update requirements
            foreach (RequirementsBacklogRequirementViewModel requirement in backlogGrid.Requirements)
            {
                // At most two keys come back, because GetMatchingDependencies applies Take(2).
                IList<string> keys = GetMatchingDependencies(dependencies, requirement);
                requirement.RelatedSelectionKind = GetActiveSelectionKind(keys);
                containsRelatedItem = containsRelatedItem || keys.Any();

                // The relation keys are null unless the kind is Relationship, so Scheduling,
                // Reference and Default rows get no relation list.
                requirement.UpdateRelatedDependencies(GetRelationKeys(requirement.RelatedSelectionKind, keys));
            }

            // update requirement references
            foreach (RequirementsBacklogRequirementReferenceViewModel reference in backlogGrid.RequirementReferences)
            {
                IList<string> keys = GetMatchingDependencies(dependencies, reference);
                reference.RelatedSelectionKind = GetActiveSelectionKind(keys);
                containsRelatedItem = containsRelatedItem || keys.Any();

                reference.UpdateRelatedDependencies(GetRelationKeys(reference.RelatedSelectionKind, keys));
            }

            // update use cases
            foreach (RequirementsBacklogUseCaseViewModel usecase in backlogGrid.UseCases)
            {
                IList<string> keys = GetMatchingDependencies(dependencies, usecase);
                usecase.RelatedSelectionKind = GetActiveSelectionKind(keys);
                containsRelatedItem = containsRelatedItem || keys.Any();

                usecase.UpdateRelatedDependencies(GetRelationKeys(usecase.RelatedSelectionKind, keys));
            }

            // update use case references
            foreach (RequirementsBacklogUseCaseReferenceViewModel reference in backlogGrid.UseCaseReferences)
            {
                IList<string> keys = GetMatchingDependencies(dependencies, reference);
                reference.RelatedSelectionKind = GetActiveSelectionKind(keys);
                containsRelatedItem = containsRelatedItem || keys.Any();

                reference.UpdateRelatedDependencies(GetRelationKeys(reference.RelatedSelectionKind, keys));
            }

            // Written every time, so a package with no matched row is reset to false.
            backlogGrid.ContainsRelatedItem = containsRelatedItem;
        }

        /// <summary>
        /// Initializes the scheduling tree rows selection based on the dependencies which exists in the active grid tree view model
        /// </summary>
        /// <param name="activityGrids"></param>
        /// <param name="gridEntityId"></param>
        /// <param name="activeGridViewModel"></param>
        public static void UpdateActivityRowsSelection(
            IList<RequirementsSchedulingActivityViewModel> activityGrids, 
            EntityId gridEntityId, 
            ViewModel activeGridViewModel)
        {
            // An empty dictionary comes back when no row is selected, and every activity row then
            // falls back to Default.
            IDictionary<string, IList<long>> dependencies = GetDependecies(activeGridViewModel);

            foreach (RequirementsSchedulingActivityViewModel activityGrid in activityGrids)
            {
                UpdateActivityRowsSelection(activityGrid, gridEntityId, activeGridViewModel, dependencies);
            }
        }

        /// <summary>
        /// Same matching as for backlog packages, but an activity holds only realize-relationship
        /// rows.
        /// </summary>
        private static void UpdateActivityRowsSelection(
            RequirementsSchedulingActivityViewModel activityGrid,
            EntityId gridEntityId,
            ViewModel activeGridViewModel,
            IDictionary<string, IList<long>> dependencies)
        {
            bool containsRelatedItem = false;

            // update requirements
            foreach (RequirementsSchedulingActivityRealizeReqRshipViewModel activityRealizeReqRshipViewModel in activityGrid.ActivityRealizeReqRships)
            {
                IList<string> keys = GetMatchingDependencies(dependencies, activityRealizeReqRshipViewModel);
                activityRealizeReqRshipViewModel.RelatedSelectionKind = GetActiveSelectionKind(keys);
                containsRelatedItem = containsRelatedItem || keys.Any();

                activityRealizeReqRshipViewModel.UpdateRelatedDependencies(GetRelationKeys(activityRealizeReqRshipViewModel.RelatedSelectionKind, keys));
            }

            activityGrid.ContainsRelatedItem = containsRelatedItem;
        }

        /// <summary>
        /// Maps each relation key to the selected row's list of related instance ids. A null row
        /// gives an empty dictionary, so no row matches.
        /// </summary>
        private static IDictionary<string, IList<long>> GetDependecies(ViewModel activeRowViewModel)
        {
            IDictionary<string, IList<long>> dependencies = new Dictionary<string, IList<long>>();

            // there are no dependencies to check against
            if (activeRowViewModel == null)
            {
                return dependencies;
            }

            // A value can be null when the row type lacks that property. GetMatchingDependencies
            // skips null values.
            dependencies.Add(ScheduledInRequirementKey, AddRelationshipInstanceIds(activeRowViewModel, ScheduledInRequirementProperty));
            dependencies.Add(ContainsSelectedRequirementKey, AddRelationshipInstanceIds(activeRowViewModel, ContainsSelectedRequirementProperty));
            dependencies.Add(IsContainedInSelectedRequirementKey, AddRelationshipInstanceIds(activeRowViewModel, IsContainedInSelectedRequirementProperty));
            dependencies.Add(DerivesFromSelectedRequirementKey, AddRelationshipInstanceIds(activeRowViewModel, DerivesFromSelectedRequirementProperty));
            dependencies.Add(IsBaseFromSelectedRequirementKey, AddRelationshipInstanceIds(activeRowViewModel, IsBaseFromSelectedRequirementProperty));
            dependencies.Add(DependsOnSelectedRequirementKey, AddRelationshipInstanceIds(activeRowViewModel, DependsOnSelectedRequirementProperty));
            dependencies.Add(IsDependentFromSelectedRequirementKey, AddRelationshipInstanceIds(activeRowViewModel, IsDependentFromSelectedRequirementProperty));
            dependencies.Add(IsBaseFromSelectedUseCaseKey, AddRelationshipInstanceIds(activeRowViewModel, IsBaseFromSelectedUseCaseProperty));
            dependencies.Add(DerivesFromSelectedUseCaseKey, AddRelationshipInstanceIds(activeRowViewModel, DerivesFromSelectedUseCaseProperty));
            dependencies.Add(ReferenceOrOriginalKey, AddRelationshipInstanceIds(activeRowViewModel, ReferenceOrOriginalProperty));

            return dependencies;
        }

        /// <summary>
        /// Looks up a property by name on the row's runtime type and returns its value as
        /// List&lt;long&gt;. The result is null when the property is absent or its value is not a
        /// List&lt;long&gt;. The method only reads; it adds nothing.
        /// </summary>
        private static List<long> AddRelationshipInstanceIds(ViewModel rowViewModel, string key)
        {
            System.Reflection.PropertyInfo pinfo = rowViewModel.GetType().GetProperty(key);
            if (pinfo != null)
            {
                return pinfo.GetValue(rowViewModel, null) as List<long>;
            }

            return null;
        }

        private static IList<string> GetMatchingDependencies(IDictionary<string, IList<long>> dependencies, ViewModel rowViewModel)
        {
            // Takes the keys whose id list contains the row's InstanceId, keeping the first two in
            // the dictionary's enumeration order. GetActiveSelectionKind sees only those two, so a
            // special key that matches third is not considered.
            return dependencies.Where(kvp => kvp.Value != null && kvp.Value.Contains(rowViewModel.InstanceId)).Select(kvp => kvp.Key).Take(2).ToList();
        }

        /// <summary>
        /// Precedence is Scheduling, then Reference, then Relationship. For example, keys
        /// {ContainsSelectedRequirement, ReferenceOrOriginal} give Reference, and
        /// {DependsOnSelectedRequirement} alone gives Relationship.
        /// </summary>
        private static RelatedSelectionKind GetActiveSelectionKind(IList<string> relatedItemKeys)
        {
            if (relatedItemKeys == null || !relatedItemKeys.Any())
            {
                return RelatedSelectionKind.Default;
            }

            if (relatedItemKeys.Any(i => i == ScheduledInRequirementKey))
            {
                return RelatedSelectionKind.Scheduling;
            }

            if (relatedItemKeys.Any(i => i == ReferenceOrOriginalKey))
            {
                return RelatedSelectionKind.Reference;
            }

            return RelatedSelectionKind.Relationship;
        }

        /// <summary>
        /// Returns the matched keys without the two special keys. Any kind other than Relationship
        /// gives null.
        /// </summary>
        private static IList<string> GetRelationKeys(RelatedSelectionKind currentRelatedSelectionKind, IList<string> keys)
        {
            if (currentRelatedSelectionKind != RelatedSelectionKind.Relationship)
            {
                return null;
            }

            return keys.Where(i => i != ScheduledInRequirementKey && i != ReferenceOrOriginalKey).ToList();
        }
        
        public static bool IsRequirementPlannedInTargetBacklog(this ViewModel contextViewModel, EntityId contextOrReferenceId)
        {
            // Only a row whose direct parent is the source backlog package can be planned
            // elsewhere. Rows in target backlogs, or under other parents, give false.
            if (contextViewModel == null || contextOrReferenceId == null || !IsParentSourceBacklog(contextViewModel))
            {
                return false;
            }

            ViewModel gridViewModel = GetTreeGridViewModel(contextViewModel);
            
            // In a scheduling backlog grid, being planned means some realize-relationship row
            // refers to the same requirement, with the version ignored.
            if (gridViewModel is RequirementsBacklogSchedulingViewModel)
            {
                return gridViewModel.GetAllChildren(true).OfType<RequirementsSchedulingActivityRealizeReqRshipViewModel>().Any(r => r.RequirementId.EqualsIgnoreVersion(contextOrReferenceId));
            }
            
            // In other grids, it means a requirement reference in a target backlog points to this
            // requirement.
            return gridViewModel.GetAllChildren(true).OfType<RequirementsBacklogRequirementReferenceViewModel>().Any(r => IsPlannedInTargetBacklog(r, contextOrReferenceId));
        }

        public static bool IsUseCasePlannedInTargetBacklog(this ViewModel contextViewModel, EntityId contextOrReferenceId)
        {
            // Same source-backlog precondition as the requirement check. Use cases have no
            // scheduling branch, so only use case references in target backlogs count.
            if (contextViewModel == null || contextOrReferenceId == null || !IsParentSourceBacklog(contextViewModel))
            {
                return false;
            }

            return GetTreeGridViewModel(contextViewModel).GetAllChildren(true).OfType<RequirementsBacklogUseCaseReferenceViewModel>().Any(r => IsPlannedInTargetBacklog(r, contextOrReferenceId));
        }

        private static bool IsPlannedInTargetBacklog(RequirementsBacklogRequirementReferenceViewModel referenceToCheck, EntityId sourceEntityId)
        {
            // A reference counts only when its direct parent package is a target backlog. This
            // keeps references within the source backlog from marking an item as planned.
            if (sourceEntityId == null || referenceToCheck == null || !IsParentTargetBacklog(referenceToCheck))
            {
                return false;
            }

            return referenceToCheck.RequirementId.EqualsIgnoreVersion(sourceEntityId);
        }

        private static bool IsPlannedInTargetBacklog(RequirementsBacklogUseCaseReferenceViewModel referenceToCheck, EntityId sourceEntityId)
        {
            if (sourceEntityId == null || referenceToCheck == null || !IsParentTargetBacklog(referenceToCheck))
            {
                return false;
            }

            return referenceToCheck.UseCaseId.EqualsIgnoreVersion(sourceEntityId);
        }

        private static bool IsParentSourceBacklog(ViewModel itemViewModel)
        {
            // The null-conditional gives null when the parent is not a package, and null == true
            // is false. A row outside any package is therefore neither source nor target.
            return (itemViewModel.ParentViewModel as RequirementsBacklogPackageViewModel)?.IsSourceBacklog == true;
        }

        private static bool IsParentTargetBacklog(ViewModel itemViewModel)
        {
            return (itemViewModel.ParentViewModel as RequirementsBacklogPackageViewModel)?.IsSourceBacklog == false;
        }

        public static List<long> GetScheduledReqInstanceList(this ViewModel contextViewModel, EntityId reqId,
            long instanceId)
        {
            // Collects the instance ids of the other realize-relationship rows for the same
            // requirement, with the version ignored. The row passed as instanceId is left out. If
            // no tree grid encloses the context, GetTreeGridViewModel throws.
            return GetTreeGridViewModel(contextViewModel).GetAllChildren(true).OfType<RequirementsSchedulingActivityRealizeReqRshipViewModel>()
                .Where(vm => vm.InstanceId != instanceId && vm.RequirementId.EqualsIgnoreVersion(reqId))
                .Select(vm => vm.InstanceId)
                .ToList();
        }


        public static List<long> GetRequirementInstanceList(this ViewModel contextViewModel,
            IList<EntityId> requirementEntityIds)
        {
            // Returns the instance ids of requirement, requirement reference and
            // realize-relationship rows whose requirement id is in the given list.
            return GetTreeGridViewModel(contextViewModel).GetAllChildren(true)
                .Where(vm => ContainsReqId(requirementEntityIds, vm))
                .Select(vm => vm.InstanceId)
                .ToList();
        }

        public static List<long> GetUseCaseInstanceList(this ViewModel contextViewModel,
            IList<EntityId> useCaseEntityIds)
        {
            // Returns the instance ids of use case and use case reference rows whose use case id
            // is in the given list.
            return GetTreeGridViewModel(contextViewModel).GetAllChildren(true)
                .Where(vm => ContainsUseCaseId(useCaseEntityIds, vm))
                .Select(vm => vm.InstanceId)
                .ToList();
        }

        public static ViewModel GetTreeGridViewModel(this ViewModel contextViewModel)
        {
            ViewModel gridViewModel;
            // Grid types are tried in a fixed order: scheduling backlog, requirements backlog,
            // domain backlog, scheduling. The first one found on this view model or its parents is
            // returned, so that order decides which grid wins when they are nested.
            gridViewModel = contextViewModel.GetThisOrParentViewModelOfType<RequirementsBacklogSchedulingViewModel>();
            if (gridViewModel != null)
            {
                return gridViewModel;
            }

            gridViewModel = contextViewModel.GetThisOrParentViewModelOfType<RequirementsBacklogViewModel>();
            if (gridViewModel != null)
            {
                return gridViewModel;
            }

            gridViewModel = contextViewModel.GetThisOrParentViewModelOfType<DomainBacklogViewModel>();
            if (gridViewModel != null)
            {
                return gridViewModel;
            }

            gridViewModel = contextViewModel.GetThisOrParentViewModelOfType<RequirementsSchedulingViewModel>();
            if (gridViewModel != null)
            {
                return gridViewModel;
            }

            // Every public extension that calls this without its own guard throws when the context
            // is outside all four grid types.
            throw new System.Exception("tree grid view not found");
        }

        private static bool ContainsReqId(IList<EntityId> relatedItemsIds, ViewModel modelToCheck)
        {
            // A requirement row matches on its own EntityId, while references and realize rows
            // match on RequirementId. Every other row type gives false.
            if (modelToCheck is RequirementsBacklogRequirementViewModel requirementModelToCheck)
            {
                return ContainsIn(relatedItemsIds, requirementModelToCheck.EntityId);
            }
            
            if (modelToCheck is RequirementsBacklogRequirementReferenceViewModel requirementReferenceModelToCheck)
            {
                return ContainsIn(relatedItemsIds, requirementReferenceModelToCheck.RequirementId);
            }

            return modelToCheck is RequirementsSchedulingActivityRealizeReqRshipViewModel requirementRshipModelToCheck && ContainsIn(relatedItemsIds, requirementRshipModelToCheck.RequirementId);
        }

        private static bool ContainsUseCaseId(IList<EntityId> relatedItemsIds, ViewModel modelToCheck)
        {
            if (modelToCheck is RequirementsBacklogUseCaseViewModel useCaseModelToCheck)
            {
                return ContainsIn(relatedItemsIds, useCaseModelToCheck.EntityId);
            }
            
            return modelToCheck is RequirementsBacklogUseCaseReferenceViewModel useCaseReferenceModelToCheck && ContainsIn(relatedItemsIds, useCaseReferenceModelToCheck.UseCaseId);
        }
        
        private static bool ContainsIn(IList<EntityId> relatedItemsIds, EntityId idOfModelToCheck)
        {
            // A null id never matches. The version-independent comparer lets two versions of the
            // same entity count as equal.
            return idOfModelToCheck != null && relatedItemsIds.Contains(idOfModelToCheck, EntityId.VersionIndependentComparer);
        }

        /// <summary>
        /// Gets the not valid target backlog ids which may exist after a cross backlog drag and drop, they mark the target backlogs which have a non valid relationship based on the source and target configurations.
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        public static List<long> GetNotValidTargetBacklogIds(this ViewModel viewModel)
        {
            // Every early return hands back this empty list, never null.
            List<long> notValidTargetBacklogIds = new List<long>();

            if (viewModel == null)
            {
                return notValidTargetBacklogIds;
            }

            // Only the requirements backlog grid is checked. Rows in scheduling or domain grids
            // produce no invalid ids.
            if (GetTreeGridViewModel(viewModel) is not RequirementsBacklogViewModel backlogGridModel)
            {
                return notValidTargetBacklogIds;
            }

            // The row must be a direct child of the source backlog package, because targets are
            // judged against the variation assets of the source item.
            if (viewModel.ParentViewModel is not RequirementsBacklogPackageViewModel sourceViewModel || !sourceViewModel.IsSourceBacklog)
            {
                return notValidTargetBacklogIds;
            }

            IList<EntityId> sourceVariationAssets = GetViewModelVariationAssets(viewModel);

            // A source item without variation assets marks nothing as invalid.
            if (sourceVariationAssets == null || !sourceVariationAssets.Any())
            {
                return notValidTargetBacklogIds;
            }

            List<RequirementsBacklogPackageViewModel> targetBacklogs = backlogGridModel.RequirementsBacklogs.Where(backlog => !backlog.IsSourceBacklog).ToList();

            foreach (RequirementsBacklogPackageViewModel targetBacklog in targetBacklogs)
            {
                // For example, source assets with Ids {3, 8} are valid for a target configured
                // with {8}, but invalid for one configured with {4}.
                if (!IsBacklogValid(sourceVariationAssets, targetBacklog.VariationConfigurationFromHierarchyIds))
                {
                    notValidTargetBacklogIds.Add(targetBacklog.InstanceId);
                }
            }

            return notValidTargetBacklogIds;
        }

        /// <summary>
        /// Check if the source asset configuration and the target configuration is valid between each other.
        /// </summary>
        /// <param name="sourceVariationAssets"></param>
        /// <param name="targetVariationConfigurations"></param>
        /// <returns></returns>
        private static bool IsBacklogValid(IList<EntityId> sourceVariationAssets, IList<EntityId> targetVariationConfigurations)
        {
            // Passes along whether the target has any configurations at all, which picks the
            // branch in AreConfigurationsValid.
            return AreConfigurationsValid(sourceVariationAssets, targetVariationConfigurations, targetVariationConfigurations.Any());
        }
        
        /// <summary>
        /// An unconfigured target is valid only when the source has no assets.
        /// GetNotValidTargetBacklogIds has already returned on empty assets, so through that path
        /// an unconfigured target is always invalid.
        /// </summary>
        private static bool AreConfigurationsValid(IList<EntityId> sourceVariationAssets, IList<EntityId> targetVariationConfigurations, bool hasTargetConfigurations)
        {
            if (!hasTargetConfigurations)
            {
                return !sourceVariationAssets.Any();
            }

            // Compares only the Id members, and one shared Id is enough to count as valid.
            return sourceVariationAssets.Any(va => targetVariationConfigurations.Any(v => v.Id == va.Id));
        }
    }
}
