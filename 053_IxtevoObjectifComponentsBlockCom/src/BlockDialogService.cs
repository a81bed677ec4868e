/*
 * Serves two dialog operations for making a block from a model activity action. ExecuteCommand
 * dispatches on the operation id. The query operation checks that the context entity is an action,
 * picks an owning package and builds prefilled BlockDialogData. The create operation inserts the
 * posted dialog data as a new block, reads back its derived-from-action relationship and returns
 * fresh dialog data for that same action. Both paths end in the private builder, which links the
 * action, suggests a block name that is unique among the package's blocks and copies the action's
 * note into the description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockServices
{
    public class BlockDialogService : IModelService
    {
        /// <summary>
        /// Ids are matched by exact, case-sensitive string comparison. Any other id throws instead
        /// of returning null, so a null result can only come from the two handlers.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            if (operationId == "QueryCreateFromModelActActionDerivedBlockDialogData")
            {
                viewData = QueryCreateFromModelActActionDerivedBlockDialogData(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateFromModelActActionDerivedBlockAndInitDialogData")
            {
                viewData = CreateFromModelActActionDerivedBlockAndInitDialogData(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return viewData;
        }

        public ViewData QueryCreateFromModelActActionDerivedBlockDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var modelActAction = contextEntity as ModelActivityElement;

            if(modelActAction == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var modelActActionStereoType = session.GetGlobalStereoTypeByName("ModelActivityAction");

            var modelActActionType = modelActAction.StereoType;

            // This is a prefix match on the hierarchical id, so a stereotype derived from the
            // global action stereotype also passes, and an element with no stereotype fails. For
            // example, if the action stereotype's id is "A.B", an element with "A.B.C" is accepted
            // and one with "A.X" is rejected.
            if (modelActActionType == null || !modelActActionType.HierarchicalSuperStereotypeId.StartsWith(modelActActionStereoType.HierarchicalSuperStereotypeId))
            {
                throw new Exception("_MESSAGE_|BlockComponent_Exceptions_FunctionOnlyForActions");
            }

            // An action that sits in no activity gives null rather than an error, even when the
            // input names a target package.
            if (modelActAction.ModelActivity == null)
            {
                return null;
            }

            // A package chosen in the target-selection input wins; otherwise the owner of the
            // action's activity is used.
            var owner = GetBlockOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>()) ?? modelActAction.ModelActivity.Owner;

            return QueryCreateFromModelActActionDerivedBlockDialogData(session, modelActAction, owner);
        }

        public ViewData CreateFromModelActActionDerivedBlockAndInitDialogData(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var blockViewData = inputViewDatas.FirstOrDefault() as BlockDialogData;

            if (blockViewData == null)
            {
                throw new ArgumentException("inputViewDatas");
            }

            // The insert returns the new block's id, which is used to reload the block and confirm
            // that the relationship to the source action was stored with it.
            var createdElementId = ViewDataServiceFactory.InsertViewData(session, blockViewData);

            var activityActionDerivedBlockRshp = session.QueryEntity<Block>(createdElementId).ActivityActionDerivedBlockRshps.FirstOrDefault();

            if (activityActionDerivedBlockRshp == null)
            {
                throw new Exception("activity action derived relationship was not created");
            }

            var derivedFromModelActAction = activityActionDerivedBlockRshp.ModelActivityAction;

            // The flush comes before the owner is reloaded and the follow-up dialog data is built.
            // So the new name suggestion is made against the package's blocks after this insert:
            // if "Pump" was just inserted and is listed, the next suggestion is "Pump (1)".
            session.Flush();

            var owner = session.QueryEntity<IElement>(blockViewData.OwnerEntityId);

            BlockDialogData viewData = null;
            // If the stored relationship has no action, null is returned even though the block has
            // already been inserted.
            if (derivedFromModelActAction != null)
            {
                viewData = QueryCreateFromModelActActionDerivedBlockDialogData(session, derivedFromModelActAction, owner);
            }

            return viewData;
        }

        /// <summary>
        /// Starts from a fresh InitViewData for the owner with an empty filter list and attaches
        /// exactly one derived-from entry for the action. The name lookup reloads the owner as
        /// IPackage through the view data's OwnerEntityId, so the owner is expected to be a
        /// package. The stereotype is always the global Block stereotype, not the action's own.
        /// </summary>
        private BlockDialogData QueryCreateFromModelActActionDerivedBlockDialogData(RiaSession session, ModelActivityElement derivedFromModelActAction, IElement owner)
        {
            var viewData = ViewDataServiceFactory.InitViewData<BlockDialogData>(session, owner, 0, new List<Filter>());

            var activityActionDerivedBlockRshpViewData = new ActivityActionDerivedBlockRshpViewData
                                                         {
                                                             ModelActivityActionId = session.GetEntityId(derivedFromModelActAction),
                                                             ModelActivityActionName = derivedFromModelActAction.Name,
                                                             ModelActivityActionStereoTypeName = derivedFromModelActAction.StereoType.Name,
                                                             ModelActivityActionStereoTypeId = session.GetEntityId(derivedFromModelActAction.StereoType),
                                                             ModelActivityActionStereoTypeHierarchy = derivedFromModelActAction.StereoType.GetStereoTypeHierarchy(session)
                                                         };

            viewData.ChildActivityActionDerivedBlockRshps = new ViewDataCollection<ActivityActionDerivedBlockRshpViewData>(new List<ActivityActionDerivedBlockRshpViewData> {activityActionDerivedBlockRshpViewData});

            viewData.Name = GetNewBlockName(session, derivedFromModelActAction.Name, session.QueryEntity<IPackage>(viewData.OwnerEntityId));

            viewData.Element.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByType(typeof(Block)));

            viewData.Description = derivedFromModelActAction.Note;

            return viewData;
        }

        public static string GetNewBlockName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            return GetUniqueName(targetPackage.GetBlocks(session).Select(b => b.Name).ToList(), sourceName);
        }

        /// <summary>
        /// Returns the candidate unchanged if no existing name equals it exactly. Otherwise it
        /// appends " (n)", counting up from 1 until a name is free. With "Pump" and "Pump (1)"
        /// taken, the result is "Pump (2)". Gaps are filled first: with only "Pump" and "Pump (2)"
        /// taken, the result is "Pump (1)".
        /// </summary>
        private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            var candidateUniqueForRepositoryOrProject = newNameCandidate;

            if (!existingNames.Contains(candidateUniqueForRepositoryOrProject))
            {
                return candidateUniqueForRepositoryOrProject;
            }

            long i = 1;
            candidateUniqueForRepositoryOrProject = string.Format("{0} ({1})", newNameCandidate, i);

            while (existingNames.Contains(candidateUniqueForRepositoryOrProject))
            {
                i++;
                candidateUniqueForRepositoryOrProject = string.Format("{0} ({1})", newNameCandidate, i);
            }

            return candidateUniqueForRepositoryOrProject;
        }

        /// <summary>
        /// Only the first selection is checked, and only when its target's entity type id equals
        /// the IPackage full type name. Any other target, or no selection at all, gives null, and
        /// the caller then falls back to the activity owner.
        /// </summary>
        private IElement GetBlockOwnerFromInputViewDatas(RiaSession session, IEnumerable<SelectTargetDialogSettingElementViewData> inputViewDatas)
        {
            IElement owner = null;

            if (inputViewDatas.Any() && inputViewDatas.First().TargetId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                owner = session.QueryEntity<IElement>(inputViewDatas.First().TargetId);
            }

            return owner;
        }
    }
}
