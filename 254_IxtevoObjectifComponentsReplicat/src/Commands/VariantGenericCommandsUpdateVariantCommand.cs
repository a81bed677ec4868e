/*
 * Updates a variant from an element by passing the context view model and the deviance context
 * entity to VariantService.UpdateVariant with no filters. CanExecute walks up the parent view
 * models and disables the command for anything under a Pattern. It also disables it for directory
 * or file products under an Extension. The two private helpers share the same upward walk and
 * differ only in the entity type they look for.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandRequiredAccessRight(RiaFramework.RiaAccessScopes.AccessKind.Read)]
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    public class VariantGenericCommandsUpdateVariantCommand : GenericViewModelCommand
    {
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            // An empty filter list is passed, so no filtering is requested for the update.
            VariantService.UpdateVariant(contextViewModel, DevianceContextEntityId, new List<Filter>(), contextView);
        }

        public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            // Without an EntityId the type checks below cannot run, so the command is disabled.
            if (contextViewModel == null || contextViewModel.EntityId == null)
                return false;

            if (HasPatternInParentHierarchy(contextViewModel))
                return false;

            // Only DirectoryProduct and FileProduct are checked for an Extension ancestor. For
            // example, a FileProduct under an Extension gives false || false, so the command is
            // disabled, while a Requirement under an Extension makes the first operand true and
            // stays enabled.
            return (contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" && contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct") || !HasExtensionInParentHierarchy(contextViewModel);
        }

        private static bool HasPatternInParentHierarchy(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            ViewModel parentViewModel = contextViewModel.ParentViewModel;
            // The walk stops at the first ancestor whose EntityId is null, so a Pattern above such
            // an ancestor is not found. The context itself is never tested, only its parents.
            while (parentViewModel != null && parentViewModel.EntityId != null)
            {
                if (parentViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                    return true;
                parentViewModel = parentViewModel.ParentViewModel;
            }

            return false;
        }

        private static bool HasExtensionInParentHierarchy(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            ViewModel parentViewModel = contextViewModel.ParentViewModel;
            // This is the same upward walk as the Pattern check, with the same stop at a null
            // EntityId, but it looks for the Extension type.
            while (parentViewModel != null && parentViewModel.EntityId != null)
            {
                if (parentViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension"
                )
                    return true;
                parentViewModel = parentViewModel.ParentViewModel;
            }

            return false;
        }
    }
}
