/*
 * Closes a form dialog by removing the dialog model's actions first and then closing the view with
 * false. It needs only read access and is marked as independent of the session context.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class FormDialogCloseCommand : ViewModelCommand<FormDialogModel>
    {
        public override void Execute(FormDialogModel contextViewModel, object contextView)
        {
            contextViewModel.RemoveActions();
            ViewService.CloseView(contextView, false);
        }
    }
}
