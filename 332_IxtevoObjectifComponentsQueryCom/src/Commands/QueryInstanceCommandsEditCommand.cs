/*
 * Edit command for QueryInstance entities. It opens a QueryInstanceDialogModel through the base
 * update-with-dialog flow. After the base dialog setup, it forces the dialog read-only whenever
 * the model reports no write access.
 */
#region Using

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

#endregion

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// QueryInstanceCommandsEditCommand
    /// </summary>
    [CommandPosition(100), GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance"), CommandRequiredAccessRight(AccessKind.Write)]
    public class QueryInstanceCommandsEditCommand : GenericUpdateViewWithDialogCmd<QueryInstanceDialogModel>
    {
        #region GenericEditCommandBase

        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, QueryInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Sets up the dialog model.
        /// </summary>
        /// <param name="contextViewModel">The context View Model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        protected override void SetupDialog(ViewModel contextViewModel, QueryInstanceDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            // This check runs after base.SetupDialog, so the read-only flag sits on top of
            // whatever the base configured. This method only ever sets IsReadOnly to true and
            // never resets it to false.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }

        #endregion
    }
}
