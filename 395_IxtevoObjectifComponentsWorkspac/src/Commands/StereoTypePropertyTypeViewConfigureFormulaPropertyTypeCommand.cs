/*
 * Lets the user pick and configure a formula property type for a stereotype property type. A busy
 * cursor is set, a dialog model is fetched through a workspace service operation and shown
 * modally, and on acceptance its formula configuration and selected type are copied onto the view
 * model. The cursor is reset in finally, so also when no dialog comes back or an exception is
 * thrown.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    public class StereoTypePropertyTypeViewConfigureFormulaPropertyTypeCommand : ViewModelCommand<StereoTypePropertyTypeViewModel>
    {
        /// <summary>
        /// Service and operation names passed to ExecuteOperation to obtain the dialog model.
        /// </summary>
        private string ModelServiceId => "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.WorkspaceService";

        private string OperationId => "QueryConfigureFormulaPropertyTypeDialog";

        public override void Execute(StereoTypePropertyTypeViewModel contextViewModel, object contextView)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                var dialog = this.QueryDialog(contextViewModel);
                if (dialog == null)
                {
                    return;
                }

                // Nothing is copied back unless ShowDialog returns true.
                if (ViewModelService.ViewService.ShowDialog(dialog, contextView))
                {                    
                    contextViewModel.FormulaConfiguration = dialog.GetFormulaConfiguration();
                    contextViewModel.FormulaPropertyTypeFullTypeName = dialog.SelectedFormulaPropertyType;
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }            
        }
                
        private ConfigureFormulaPropertyTypeDialogModel QueryDialog(StereoTypePropertyTypeViewModel contextViewModel)
        {
            // The active project is used as context, the active organization only when there is no
            // active project.
            var activeContextViewModel = CoreViewServices.WorkspaceService.GetActiveProject() ?? CoreViewServices.WorkspaceService.GetActiveOrganization();
            // The direct cast throws InvalidCastException if the operation returns another type; a
            // null result passes through to the check in Execute.
            return (ConfigureFormulaPropertyTypeDialogModel) ViewModelService.ExecuteOperation(this.ModelServiceId, OperationId, activeContextViewModel,
                contextViewModel, Enumerable.Empty<ViewModel>());
        }
    }
}
