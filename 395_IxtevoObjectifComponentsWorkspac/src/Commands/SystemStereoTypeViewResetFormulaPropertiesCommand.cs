/*
 * Asks for confirmation and then runs ResetFormulaProperties on the formula property type service
 * for a system stereotype, matching the calculate command except for the operation name and
 * localization keys. A declined confirmation returns before any cursor change; an accepted one
 * holds a busy cursor around the base execution and resets it in finally.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SystemStereoTypeViewResetFormulaPropertiesCommand : ExecuteCmd<SystemStereoTypeViewModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyTypeService";

        protected override string OperationId => "ResetFormulaProperties";

        /// <summary>
        /// Returns an empty list, so no view model is named for refresh.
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
            var caption = LocalizationService.Localize("ResetFormulaProperties_ConfirmCaption");
            var question = LocalizationService.Localize("ResetFormulaProperties_ConfirmQuestion");
            if (!ViewModelService.ViewService.Confirm(question, caption, contextView))
            {
                return;
            }

            // The busy cursor is only set after confirmation, so the finally block never resets a
            // cursor this method did not override.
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
