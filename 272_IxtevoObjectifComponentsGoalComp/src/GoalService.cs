/*
 * Recalculates identifiers for Goal and Stakeholder entities newly inserted by a system merge or
 * generation import, and creates stakeholder links when items are dragged onto each other in the
 * client. The two post-import services share one pattern. CanExecutePostSystemMergeOperation gates
 * on merge context and import type. ExecutePostSystemMergeOperation then loads the inserted
 * entities and gives each a new identifier, passing a flag by reference so the extended identifier
 * session data is set up once per run. GoalDragDropService dispatches on an operation id string to
 * four handlers that assert access rights, skip links that already exist, save new relationships
 * and return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalServices
{
    /// <summary>
    /// Runs after an import and gives every Goal inserted by it a freshly generated identifier.
    /// </summary>
    public class PostImportGoalUpdaterService : PostImportServiceBase
    {
        /// <summary>
        /// Returns false for a use-case merge context whatever the import type. Otherwise
        /// SystemMerge and GenerationAutobaseline return true, GenerationPartaccess and
        /// GenerationVaultaccess return IsVariantInProject, and any other type returns false. For
        /// example, GenerationVaultaccess with IsVariantInProject false returns false.
        /// </summary>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session,
                                                                ImportContextBase importContextBase)
        {
            // This check comes before the switch, so a use-case merge is rejected even when the
            // import type is SystemMerge.
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.UseCase)
            {
                return false;
            }
            switch (importContextBase.Configuration.ImportType)
            {
                // only when merging with a system or importing to a variant
                case ImportType.SystemMerge:
                case ImportType.GenerationAutobaseline:
                    return true;
                case ImportType.GenerationPartaccess:
                case ImportType.GenerationVaultaccess:
                    return importContextBase.Configuration.IsVariantInProject;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only the inserted ids are read; entities that were updated or deleted keep their current
        /// identifiers.
        /// </summary>
        public override void ExecutePostSystemMergeOperation(RiaSession session,
                                                             ImportContextBase importContextBase,
                                                             IEnumerable<EntityId> insertedEntities,
                                                             IEnumerable<EntityId> updatedEntities,
                                                             IEnumerable<EntityId> deletedEntities)
        {
            UpdateGoalIdentifiers(session, insertedEntities);
        }

        /// <summary>
        /// Works in two passes: first ids typed as Goal, then generic domain element ids whose
        /// subtype name is Goal's full type name.
        /// </summary>
        private static void UpdateGoalIdentifiers(RiaSession session, IEnumerable<EntityId> insertedEntities)
        {
            // Passed by reference to each UpdateGoalIdentifier call so the extended session data
            // is set before the first identifier is generated and not again within this run.
            var identifierSessionDataInitialized = false;
            // Records the Id of each goal handled in the first pass so the second pass does not
            // generate a second identifier for an element that appears under both type ids.
            var updatedWrapperIds = new HashSet<long>();
            // update Goals
            foreach (var goalId in insertedEntities.Where(id => id.EntityTypeId == typeof(Goal).FullName).ToList())
            {
                // An id that no longer resolves yields null and is skipped, and is not recorded in
                // the handled set.
                var goal = EntityService.QueryEntity<Goal>(session, goalId);
                if (goal != null)
                {
                    UpdateGoalIdentifier(session, goal, ref identifierSessionDataInitialized);
                    updatedWrapperIds.Add(goal.Id);
                }
            }

            // update domain elements whose subtype is Goal
            foreach (var goalDerivedGoalId in insertedEntities.Where(id => id.EntityTypeId == typeof(IDomainElement).FullName).ToList())
            {
                var element = EntityService.QueryEntity<IDomainElement>(session, goalDerivedGoalId);
                // All four conditions must hold: the element exists, was not handled as a Goal
                // already, has a non-blank subtype name, and that name equals Goal's full type
                // name exactly.
                if (element != null && 
                    !updatedWrapperIds.Contains(element.Id) &&
                    !string.IsNullOrWhiteSpace(element.SubtypeName) &&
                    typeof(Goal).FullName == element.SubtypeName)
                {
                    // subtype actually is a Goal
                    var goal = new Goal(session, element);
                    // The Goal wrapper built over the domain element goes through the same
                    // identifier update as a directly queried Goal.
                    UpdateGoalIdentifier(session, goal, ref identifierSessionDataInitialized);
                }
            }
        }

        /// <summary>
        /// Sets the extended identifier session data on the first call of a run, then overwrites
        /// the goal's Identifier and saves it. Each call saves its own goal through the session.
        /// </summary>
        private static void UpdateGoalIdentifier(RiaSession session, Goal goal, ref bool identifierSessionDataInitialized)
        {
            if (!identifierSessionDataInitialized)
            {
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                identifierSessionDataInitialized = true;
            }

            // The new identifier is generated from the goal's stereotype and its underlying
            // instance; any earlier value of Identifier is replaced.
            goal.Identifier = IdentifierGeneration.GenerateIdentifier(session, goal.StereoType, goal.Instance, true);
            session.SaveOrUpdate(goal);
        }
    }

    /// <summary>
    /// Same workflow as the goal updater, applied to inserted Stakeholder entities and to domain
    /// elements whose subtype is Stakeholder.
    /// </summary>
    public class PostImportStakeholderUpdaterService : PostImportServiceBase
    {
        /// <summary>
        /// Uses the same gate as the goal updater: a use-case merge is rejected, SystemMerge and
        /// GenerationAutobaseline pass, and GenerationPartaccess and GenerationVaultaccess pass
        /// only when the variant is in the project.
        /// </summary>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session,
                                                                ImportContextBase importContextBase)
        {
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.UseCase)
            {
                return false;
            }
            switch (importContextBase.Configuration.ImportType)
            {
                // only when merging with a system or importing to a variant
                case ImportType.SystemMerge:
                case ImportType.GenerationAutobaseline:
                    return true;
                case ImportType.GenerationPartaccess:
                case ImportType.GenerationVaultaccess:
                    return importContextBase.Configuration.IsVariantInProject;
                default:
                    return false;
            }
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session,
                                                             ImportContextBase importContextBase,
                                                             IEnumerable<EntityId> insertedEntities,
                                                             IEnumerable<EntityId> updatedEntities,
                                                             IEnumerable<EntityId> deletedEntities)
        {
            UpdateStakeholderIdentifiers(session, insertedEntities);
        }

        /// <summary>
        /// The first pass covers ids typed as Stakeholder; the second covers domain elements whose
        /// subtype name matches Stakeholder's full type name.
        /// </summary>
        private static void UpdateStakeholderIdentifiers(RiaSession session, IEnumerable<EntityId> insertedEntities)
        {
            var identifierSessionDataInitialized = false;
            // Ids of stakeholders already updated in the first pass; the second pass skips them so
            // none gets two identifiers.
            var updatedWrapperIds = new HashSet<long>();
            // update Stakeholders
            foreach (var id in insertedEntities.Where(id => id.EntityTypeId == typeof(Stakeholder).FullName).ToList())
            {
                var stakeholder = EntityService.QueryEntity<Stakeholder>(session, id);
                if (stakeholder != null)
                {
                    UpdateStakeholderIdentifier(session, stakeholder, ref identifierSessionDataInitialized);
                    updatedWrapperIds.Add(stakeholder.Id);
                }
            }

            // update domain elements whose subtype is Stakeholder
            foreach (var elementId in insertedEntities.Where(id => id.EntityTypeId == typeof(IDomainElement).FullName).ToList())
            {
                var element = EntityService.QueryEntity<IDomainElement>(session, elementId);
                // An element is treated as a stakeholder only when its subtype name equals the
                // full type name exactly; null, blank or other names are skipped.
                if (element != null &&
                    !updatedWrapperIds.Contains(element.Id) &&
                    !string.IsNullOrWhiteSpace(element.SubtypeName) &&
                    typeof(Stakeholder).FullName == element.SubtypeName)
                {
                    // subtype actually is a Stakeholder
                    var stakeholder = new Stakeholder(session, element);
                    UpdateStakeholderIdentifier(session, stakeholder, ref identifierSessionDataInitialized);
                }
            }
        }

        /// <summary>
        /// Lazily sets the extended session data through the shared flag, then replaces the
        /// Identifier and saves the stakeholder.
        /// </summary>
        private static void UpdateStakeholderIdentifier(RiaSession session, Stakeholder stakeholder, ref bool identifierSessionDataInitialized)
        {
            if (!identifierSessionDataInitialized)
            {
                IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);
                identifierSessionDataInitialized = true;
            }

            stakeholder.Identifier = IdentifierGeneration.GenerateIdentifier(session, stakeholder.StereoType, stakeholder.Instance, true);
            session.SaveOrUpdate(stakeholder);
        }
    }

    /// <summary>
    /// Handles drag-and-drop commands that link stakeholders to requirements (interest
    /// relationships) or to goals (owns relationships).
    /// </summary>
    public class GoalDragDropService : IModelService
    {
        /// <summary>
        /// Dispatches on the exact, case-sensitive operation id. Every handler returns null, so the
        /// result is null whenever no exception is thrown.
        /// </summary>
        public ViewData ExecuteCommand(
            string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "DropRequirementsOnStakeholder")
            {
                result = DropRequirementsOnStakeholder(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropStakeholdersOnRequirement")
            {
                result = DropStakeholdersOnRequirement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropGoalsOnStakeholder")
            {
                result = DropGoalsOnStakeholder(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropStakeholdersOnGoal")
            {
                result = DropStakeholdersOnGoal(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any other operation id raises an exception, so nothing is created for it.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            // no return required - client updates its view after dragging by its own:
            return result;
        }

        /// <summary>
        /// The drop target is a Stakeholder and each dragged item is a requirement. For every
        /// requirement not yet linked to the stakeholder, a new interest relationship owned by the
        /// stakeholder is created and saved.
        /// </summary>
        public ViewData DropRequirementsOnStakeholder(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // The global stereotype for the relationship type is looked up once and used both for
            // the create-right check and on every new relationship.
            var stereotypeToCreateRelationship = session.GetGlobalStereoTypeByType(typeof(StakeholderReqInterestRelationship));

            var contextStakeholder = (Stakeholder)contextEntity;
            // The target stakeholder is fixed, so its write right and its context's create right
            // are asserted once before the loop; a failed assertion stops the call before any
            // relationship is saved.
            contextStakeholder.Instance.AssertWriteAccessKind(session);
            contextStakeholder.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, stereotypeToCreateRelationship);

            foreach (var inputViewData in inputViewDatas)
            {
                // no duplicates!
                var relations = contextStakeholder.ChildStakeholderReqInterestRelationships;
                // Compares the string form of the linked requirement element's Id with the dragged
                // view data's Id string.
                var existsAlready = relations.Any(interestRship =>
                                                      interestRship.Requirement.CastToIElement().Id.ToString()
                                                          == inputViewData.Id);

                if (!existsAlready)
                {
                    // The requirement must be readable; it is only referenced, not modified.
                    var requirementElement = EntityService.QueryEntity<IDomainElement>(session, inputViewData.EntityId);
                    requirementElement.AssertReadAccessKind(session);

                    var interestship = new StakeholderReqInterestRelationship(session);
                    interestship.SetOwnerWrapper(contextStakeholder);
                    interestship.Stakeholder = contextStakeholder;
                    // The requirement wrapper comes from the element's subtype name, and the
                    // relationship's Instance.ServerElement is then set to the queried requirement
                    // element.
                    interestship.Requirement = EntityService.GetWrapperInstance(session, requirementElement.SubtypeName);
                    interestship.Instance.ServerElement = requirementElement;
                    interestship.Name = string.Empty;
                    interestship.StereoType = stereotypeToCreateRelationship;

                    session.SaveOrUpdate(interestship);
                }
            }

            return null;
        }

        /// <summary>
        /// The drop target is a requirement and each dragged item is a stakeholder. Only read
        /// access to the requirement is needed, while each stakeholder that gets a new link must be
        /// writable, because the relationship is owned by the stakeholder.
        /// </summary>
        public ViewData DropStakeholdersOnRequirement(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var stereotypeToCreateRelationship = session.GetGlobalStereoTypeByType(typeof(StakeholderReqInterestRelationship));

            var requirement = (IDomainEntityWrapper)contextEntity;
            var requirementElement = requirement.CastToIElement();
            requirementElement.AssertReadAccessKind(session);

            // Last element context whose create right has been asserted; stays null until the
            // first new relationship is about to be created.
            IElement context = null;
            foreach (var inputViewData in inputViewDatas)
            {
                var stakeholder = EntityService.QueryEntity<Stakeholder>(session, inputViewData.EntityId);
                var relations = stakeholder.ChildStakeholderReqInterestRelationships;
                // Unlike the string comparison in DropRequirementsOnStakeholder, this compares
                // element Ids directly.
                var existsAlready = relations.Any(interestRship =>
                                                    interestRship.Requirement.CastToIElement().Id == requirementElement.Id);

                if (!existsAlready)
                {
                    // Asserted only for stakeholders that get a new link, so already-linked
                    // stakeholders need no write right.
                    stakeholder.Instance.AssertWriteAccessKind(session);

                    // The element context is resolved for every stakeholder and its create right
                    // re-checked only when it differs from the last checked context; stakeholders
                    // under the same context reuse the earlier check.
                    var stakeholderContext = stakeholder.Instance.GetElementContext(session);
                    if (context == null || stakeholderContext.Id != context.Id)
                    {
                        context = stakeholderContext;
                        context.AssertStereoTypeHasCreateAccessKind(session, stereotypeToCreateRelationship);
                    }

                    var interestship = new StakeholderReqInterestRelationship(session);
                    interestship.SetOwnerWrapper(stakeholder);
                    interestship.Stakeholder = stakeholder;
                    interestship.Requirement = requirement;
                    interestship.Name = string.Empty;
                    interestship.StereoType = stereotypeToCreateRelationship;

                    session.SaveOrUpdate(interestship);                     
                }
            }

            return null;
        }

        /// <summary>
        /// The drop target is a Stakeholder and each dragged item is a Goal. Each goal not yet
        /// owned by the stakeholder gets a new owns relationship from the stakeholder to it.
        /// </summary>
        public ViewData DropGoalsOnStakeholder(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var stereotypeToCreateRelationship = session.GetGlobalStereoTypeByType(typeof(OwnsRelationship));

            var contextStakeholder = (Stakeholder)contextEntity;
            contextStakeholder.Instance.AssertWriteAccessKind(session);
            // Asserted once up front because every new relationship is owned by the same
            // stakeholder.
            contextStakeholder.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, stereotypeToCreateRelationship);

            foreach (var inputViewData in inputViewDatas)
            {
                // no duplicates!
                var relations = contextStakeholder.OwnsRelationships;
                // Compares the string form of the target goal's Id with the dragged view data's
                // Id.
                var existsAlready = relations.Any(ownsRship => ownsRship.TargetGoal.Id.ToString() == inputViewData.Id);

                if (!existsAlready)
                {
                    var goal = EntityService.QueryEntity<Goal>(session, inputViewData.EntityId);
                    // The goal only needs to be readable because the relationship is owned by the
                    // stakeholder.
                    goal.Instance.AssertReadAccessKind(session);

                    var orel = new OwnsRelationship(session);
                    orel.SetOwnerWrapper(contextStakeholder);
                    orel.SourceStakeholder = contextStakeholder;
                    orel.TargetGoal = goal;
                    orel.Name = string.Empty;
                    orel.StereoType = stereotypeToCreateRelationship;

                    session.SaveOrUpdate(orel);
                }
            }

            return null;
        }

        /// <summary>
        /// The drop target is a Goal and each dragged item is a stakeholder. Read access to the
        /// goal is enough, while each stakeholder that gains a link must be writable, since it owns
        /// the new owns relationship.
        /// </summary>
        public ViewData DropStakeholdersOnGoal(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var stereotypeToCreateRelationship = session.GetGlobalStereoTypeByType(typeof(OwnsRelationship));

            var contextGoal = (Goal)contextEntity;
            contextGoal.Instance.AssertReadAccessKind(session);

            IElement context = null;
            foreach (var inputViewData in inputViewDatas)
            {
                // no duplicates!
                var relations = contextGoal.IncomingOwnsRelationships;
                // The duplicate check looks at the goal's incoming owns relationships and compares
                // each one's Stakeholder Id string with the dragged view data's Id.
                var existsAlready = relations.Any(ownsRship => ownsRship.Stakeholder.Id.ToString() == inputViewData.Id);

                if (!existsAlready)
                {
                    var stakeholder = EntityService.QueryEntity<Stakeholder>(session, inputViewData.EntityId);
                    stakeholder.Instance.AssertWriteAccessKind(session);

                    var stakeholderContext = stakeholder.Instance.GetElementContext(session);
                    // Only a change of context triggers a new check. For example, stakeholders in
                    // contexts X, X, Y, X lead to three create-right checks: on the first, the
                    // third and the fourth.
                    if (context == null || stakeholderContext.Id != context.Id)
                    {
                        context = stakeholderContext;
                        context.AssertStereoTypeHasCreateAccessKind(session, stereotypeToCreateRelationship);
                    }

                    var orel = new OwnsRelationship(session);
                    // As in DropGoalsOnStakeholder, the relationship is owned by the stakeholder,
                    // not by the goal that was the drop target.
                    orel.SetOwnerWrapper(stakeholder);
                    orel.SourceStakeholder = stakeholder;
                    orel.TargetGoal = contextGoal;
                    orel.Name = string.Empty;
                    orel.StereoType = stereotypeToCreateRelationship;

                    session.SaveOrUpdate(orel);                    
                }
            }

            return null;
        }
    }
}
