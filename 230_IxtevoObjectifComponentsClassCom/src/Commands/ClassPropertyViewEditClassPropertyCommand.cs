/*
 * An edit command for class properties that opens the property dialog for the selected property,
 * marked read-only when the user lacks write access.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ClassPropertyViewEditClassPropertyCommand
        : UpdateViewWithDialogCmd<ClassPropertyViewModel, ClassPropertyDialogModel>
    {
        #region ViewCommand

        /// <summary>
        /// Initializes the dialog model and displays the dialog.
        /// </summary>
        public override void Execute(ClassPropertyViewModel contextViewModel, object contextView)
        {
            // The dialog model is queried afresh by the property's entity id, to the depth given
            // by the base class's DialogModelQueryDepth.
            ClassPropertyDialogModel dialogModel =
                ViewModelService.QueryViewModel<ClassPropertyDialogModel>(contextViewModel.EntityId, DialogModelQueryDepth);
            // Without write access the dialog still opens, but only in read-only mode.
            dialogModel.IsReadOnly = !dialogModel.HasWriteAccessKind;
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }

        #endregion
    }
}
