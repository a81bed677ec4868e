/*
 * Provides the edit command for FunctionalScope entities. It opens the FunctionalScopeDialogModel
 * dialog through GenericUpdateViewWithDialogCmd and marks itself administrative.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope")]
    [CommandPosition(0)]
    public class FunctionalScopeCommandsEditCommand : GenericUpdateViewWithDialogCmd<FunctionalScopeDialogModel>
    {
        /// <summary>
        /// Both method overrides only forward to the base class, so editing behaves exactly as the
        /// generic dialog update does.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, FunctionalScopeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }
        }
    }
}
