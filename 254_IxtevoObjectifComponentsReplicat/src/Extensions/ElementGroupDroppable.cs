/*
 * Checks which dragged view models may be dropped onto an element group and what access the
 * dragged item needs when it is moved there. IsDroppableOn refuses targets that are not element
 * group entities, items whose owner is that group, and items without an entity id. It then accepts
 * only a fixed set of entity type ids. GetRequiredDragViewModelAccessKindForMove asks for Create
 * access when the target is an element group and leaves every other target to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Extensions
{
    public class ElementGroupDroppable : ViewModelDroppable<ViewModel, ViewModel>
    {
        public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // returnValue is never set to true, so the result depends only on the type id
            // comparisons at the end.
            bool returnValue = false;

            // The type id is compared as an exact string, so a target of any other type id is
            // refused, and so is a target with no entity id.
            if (targetViewModel.EntityId == null || targetViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")
            {
                return false;
            }

            // Versions are ignored here, so an item owned by any version of the target group is
            // refused. This keeps an item from being dropped onto the group that already owns it.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // This check comes after the owner test and before the type list, which reads
            // dragViewModel.EntityId.EntityTypeId and would fail on a null id.
            if (dragViewModel.EntityId == null)
            {
                return false;
            }

            // The item is accepted only when its entity type id matches one of these names
            // exactly. To allow another droppable type, add another comparison to this chain.
            return returnValue ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFiles" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase" ||
                   dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
        }

        /// <summary>
        /// A move into an element group needs Create access on the dragged item instead of the base
        /// class default. The target is recognized through IsEntity here, not through the EntityId
        /// string comparison used in IsDroppableOn.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsEntity("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup"))
            {
                return AccessKind.Create;
            }
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }
    }
}
