/*
 * Opens an existing element group in its edit dialog through the generic update-with-dialog flow,
 * adding only that the dialog becomes read-only for users without write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    /// <summary>
    /// Registered as the default command for ElementGroup entities at position 700. Only read
    /// access is needed to run it, so write access is checked in SetupDialog, where it decides
    /// whether editing is allowed.
    /// </summary>
    [CommandPosition(700)]
    [DefaultCommand]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ElementGroupCommandsEditCommand : GenericUpdateViewWithDialogCmd<ElementGroupDialogModel>
    {
        #region  ViewModelCommand Overrides

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, ElementGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        #endregion ViewModelCommand Overrides

        #region Private Methods

        protected override void SetupDialog(ViewModel contextViewModel, ElementGroupDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);

            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            } 
        }

        #endregion Private Methods
    }
}
