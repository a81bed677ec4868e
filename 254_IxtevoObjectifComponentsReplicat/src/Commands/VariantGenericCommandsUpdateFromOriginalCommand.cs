/*
 * Offers an update-from-original command that requires create access, for packages, use cases,
 * patterns, activities, goals, test cases, requirements, artifacts, and directory and file
 * products. Execute hands the view model, DevianceContextEntityId and the view to
 * VariantService.UpdateFromOriginal. CanExecute applies the availability rule: no Pattern
 * ancestor, and for DirectoryProduct and FileProduct no Extension ancestor, both found by walking
 * ParentViewModel links.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    /// <summary>
    /// Updates variant from original.
    /// </summary>
    [CommandPosition(200)]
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
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class VariantGenericCommandsUpdateFromOriginalCommand : GenericViewModelCommand
    {
        /// <inheritdoc cref="GenericViewModelCommand.Execute(ViewModel, object)" />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Unlike the ElementGroup link commands, this command passes the view object on to the
            // service as well.
            VariantService.UpdateFromOriginal(contextViewModel, DevianceContextEntityId, contextView);
        }

        /// <inheritdoc cref="GenericViewModelCommand.CanExecute(ViewModel)" />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // A null view model or one without an entity id is rejected.
            if (contextViewModel == null || contextViewModel.EntityId == null)
            {
                return false;
            }

            // Any Pattern ancestor rules the command out, whatever the entity type.
            if (HasPatternInParentHierarchy(contextViewModel))
            {
                return false;
            }

            // With && evaluated before ||, the result is true for types other than
            // DirectoryProduct and FileProduct. For those two it is true only without an Extension
            // ancestor. For example, a DirectoryProduct with no Extension above it gives false ||
            // true, which is true.
            return contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"
                    && contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"
                   || !HasExtensionInParentHierarchy(contextViewModel);
        }

        /// <summary>
        /// Climbs ParentViewModel links and returns true at the first Pattern. Reaching a null
        /// parent, or one with no EntityId, ends the climb with false.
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
        /// Same climb, looking for an Extension. Ancestors above a parent with no EntityId are
        /// never checked.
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
