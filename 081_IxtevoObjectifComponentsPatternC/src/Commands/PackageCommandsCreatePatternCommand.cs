/*
 * Offers creation of a Pattern from a package context. Execute initializes a PatternDialogModel
 * for the context entity at the configured query depth and shows it as a dialog. CanExecute
 * disables the command whenever an ancestor view model is a PatternViewModel, so a pattern cannot
 * be started beneath another pattern.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    public class PackageCommandsCreatePatternCommand : GenericCreateViewWithDialogCmd<PatternDialogModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, PatternDialogModel inputViewModel)
        {
            // Adds nothing to the base class behaviour.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            PatternDialogModel dialogModel = ViewModelService.InitViewModel<PatternDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
            // The dialog result is not inspected here.
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            
            return !HasPatternInParentHierarchy(contextViewModel);
        }

        /// <summary>
        /// The walk follows ParentViewModel links starting at the parent, so the context view model
        /// itself is never tested. For example, a package whose grandparent is a PatternViewModel
        /// yields true after two steps, and reaching a null parent yields false.
        /// </summary>
        private static bool HasPatternInParentHierarchy(ViewModel contextViewModel)
        {
            var parentViewModel = contextViewModel.ParentViewModel;
            while (parentViewModel != null)
            {
                if (parentViewModel is PatternViewModel)
                {
                    return true;
                }
                parentViewModel = parentViewModel.ParentViewModel;
            }
            return false;
        }
    }
}
