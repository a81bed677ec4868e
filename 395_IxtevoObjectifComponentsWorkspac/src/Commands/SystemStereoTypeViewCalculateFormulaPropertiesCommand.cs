/*
 * Runs the CalculateFormulaProperties operation of the formula property type service for a system
 * stereotype after the user confirms. Caption and question come from localization; on a declined
 * confirmation the method returns before the cursor is touched. Otherwise a busy cursor is held
 * while the base ExecuteCmd runs the operation and is reset in finally, even when it throws.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SystemStereoTypeViewCalculateFormulaPropertiesCommand : ExecuteCmd<SystemStereoTypeViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyTypeService";

        protected override string OperationId => "CalculateFormulaProperties";

        /// <summary>
        /// No view models are listed for refresh after the operation.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(SystemStereoTypeViewModel contextViewModel)
        {
            return new List<ViewModel>();
        }

        protected override bool GetExecuteAsync(SystemStereoTypeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(SystemStereoTypeViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("CalculateFormulaProperties_ConfirmCaption");
            var question = LocalizationService.Localize("CalculateFormulaProperties_ConfirmQuestion");
            // Confirm returning false ends the command with no service call.
            if (!ViewModelService.ViewService.Confirm(question, caption, contextView))
            {
                return;
            }

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(SystemStereoTypeViewModel));

            try
            {
                base.Execute(contextViewModel, contextView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
            
        }
    }
}
