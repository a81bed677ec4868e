/*
 * Offers an update-original command that requires write access, for the same ten entity types as
 * the create and update-from-original commands. Execute passes the view model,
 * DevianceContextEntityId and the view to VariantService.UpdateOriginal. CanExecute keeps the
 * shared availability rule: the command is off under any Pattern ancestor, and for
 * DirectoryProduct and FileProduct also under an Extension ancestor, found by walking
 * ParentViewModel links.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// Updates original from variant.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class VariantGenericCommandsUpdateOriginalCommand : GenericViewModelCommand
    {
        /// <inheritdoc cref="GenericViewModelCommand.Execute(ViewModel, object)" />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // All three arguments, the view object included, go to the service, which does the
            // whole update.
            VariantService.UpdateOriginal(contextViewModel, DevianceContextEntityId, contextView);
        }

        /// <inheritdoc cref="GenericViewModelCommand.CanExecute(ViewModel)" />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // As in the create command, a view model without an entity id is rejected.
            if (contextViewModel == null || contextViewModel.EntityId == null)
            {
                return false;
            }

            // A Pattern anywhere above the view model disables the command for every entity type.
            if (HasPatternInParentHierarchy(contextViewModel))
            {
                return false;
            }

            // The && pair is evaluated first, so any type other than DirectoryProduct and
            // FileProduct yields true. Those two yield true only when no Extension ancestor is
            // found. For example, a FileProduct under an Extension gives false || false, which is
            // false.
            return contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"
                    && contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"
                   || !HasExtensionInParentHierarchy(contextViewModel);
        }

        /// <summary>
        /// Follows ParentViewModel links upward and returns true on meeting a Pattern. It returns
        /// false at a null parent or at the first parent lacking an EntityId, which stops the
        /// search there.
        /// </summary>
        private static bool HasPatternInParentHierarchy(ViewModel contextViewModel)
        {
            ViewModel parent = contextViewModel.ParentViewModel;
            while (parent != null && parent.EntityId != null)
            {
                if (parent.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    return true;
                }

                parent = parent.ParentViewModel;
            }

            return false;
        }

        /// <summary>
        /// Identical walk, matching Extension instead, so an Extension above a parent with no
        /// EntityId is not found.
        /// </summary>
        private static bool HasExtensionInParentHierarchy(ViewModel contextViewModel)
        {
            ViewModel parent = contextViewModel.ParentViewModel;
            while (parent != null && parent.EntityId != null)
            {
                if (parent.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension")
                {
                    return true;
                }

                parent = parent.ParentViewModel;
            }

            return false;
        }
    }
}
