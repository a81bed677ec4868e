/*
 * Decides per dropped file or folder whether it may land on a target. The target must be an
 * Activity with write access. Activities outside the current session context are accepted without
 * further checks. Inside the context, acceptance also needs the functional scope right to create
 * the ActivityPort stereotype in the entity's context.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Extensions
{
    public class FileOnActivityDroppable : BaseFileDroppable<ViewModel>
    {
        public override bool IsSessionContextIndependent {  get { return true; }}

        public override bool IsDroppableOn(ViewModel targetViewModel, string fileOrDirectory)
        {
            // A null EntityId or any entity type other than Activity rejects the drop.
            if (targetViewModel.EntityId == null ||
                targetViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                return false;
            }
            if (!targetViewModel.EntityId.HasWriteAccessKind())
            {
                return false;
            }
            // Targets outside the current session context skip the stereotype right check; the
            // drop extension checks them through CheckCanAddActivityPorts instead.
            if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetViewModel.EntityId))
            {
                return true;
            }
            return DragDropElementExtensions.HasFunctionalScopeRightToCreateStereoTypeInContext(ActivityPortStereoType,
                                                                                               targetViewModel.EntityId.ContextId);
        }

        /// <summary>
        /// Stereotype name passed to the functional scope right check.
        /// </summary>
        private static readonly string ActivityPortStereoType = "ActivityPort";
    }
}
