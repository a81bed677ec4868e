/*
 * Static helpers decide whether a requirement relationship may be created between a dragged entity
 * and a drop target. They also run a model-service operation for a target chosen without showing
 * the dialog. Each CanCreate extension asks CanCreateRelationship about one stereotype name.
 * CanCreateRequirementsOnRequirementDrop combines the three checks, so one allowed stereotype is
 * enough.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public static class RequirementDropHelper
    {
        /// <summary>
        /// These public names are the stereotype keys that the checks below hand to
        /// CanCreateRelationship.
        /// </summary>
        public const string ContainsReqRshipStereoTypeName = "ContainsReqRship";
        public const string DependsReqRshipStereoTypeName = "DependsReqRship";
        public const string DerivedReqRshipStereoTypeName = "DerivedReqRship";
 
        public static bool CanCreateRequirementsOnRequirementDrop(this EntityId dragEntityId, EntityId targetEntityId)
        {
            // Two null ids count as allowed and skip the relationship checks entirely; if only one
            // is null, both ids are still passed on.
            if (dragEntityId == null && targetEntityId == null)
            {
                return true;
            }

            // The contains check takes the target as client and the dragged entity as server, the
            // reverse of the depends and derived checks.
            var canCreateContainsReqRship = CanCreateContainsReqRship(targetEntityId, dragEntityId);
            var canCreateDependsReqRship = CanCreateDependsReqRship(dragEntityId, targetEntityId);
            var canCreateDerivedReqRship = CanCreateDerivedReqRship(dragEntityId, targetEntityId);

            return canCreateContainsReqRship || canCreateDependsReqRship || canCreateDerivedReqRship;
        }

        public static bool CanCreateContainsReqRship(this EntityId clientEntityId, EntityId serverEntityId)
        {
            return clientEntityId.CanCreateRelationship(serverEntityId, ContainsReqRshipStereoTypeName, true);
        }

        public static bool CanCreateDependsReqRship(this EntityId clientEntityId, EntityId serverEntityId)
        {
            return clientEntityId.CanCreateRelationship(serverEntityId, DependsReqRshipStereoTypeName, true);
        }

        public static bool CanCreateDerivedReqRship(this EntityId clientEntityId, EntityId serverEntityId)
        {
            // This passes false as the last argument, where the contains and depends checks pass
            // true.
            return clientEntityId.CanCreateRelationship(serverEntityId, DerivedReqRshipStereoTypeName, false);
        }

        public static void CreateWithoutDialog(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog,string modelServiceId, string operationId, EntityId devianceContextEntityId)
        {
            // Falls back to the context view model when no project is active.
            var rootProject = WorkspaceService.GetActiveProject() ?? contextViewModel;

            var containerViewModel = new SimpleElementViewModel();
            // Wraps the deviance context id in a plain element view model so it can travel in the
            // input list.
            containerViewModel.Init(devianceContextEntityId);

            // The inputs go in a fixed order: the container, the dialog's target owner, then the
            // dialog itself.
            var inputViewModels = new List<ViewModel> { containerViewModel, selectTargetDialog.GetTargetOwner(), selectTargetDialog };

            // The last list is empty here, while the drop extensions pass their target in that
            // position.
            ViewModelService.ExecuteOperation(modelServiceId, operationId, rootProject, inputViewModels, new List<ViewModel>());
        }
    }
}
