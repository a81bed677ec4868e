/*
 * Resets the recorded data points of a cumulative flow diagram pane after the user confirms.
 * Execute calls Confirm, which builds a localized question naming the pane's context. Only on
 * confirmation does it call DeleteDataPoints, which runs the ResetDataPoints operation of the
 * cumulative flow diagram service under a wait cursor and refreshes the pane itself. Declining
 * leaves everything unchanged and sends nothing to the service.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Implementation of the command CumulativeFlowDiagramPaneResetCommand.
    /// </summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class CumulativeFlowDiagramPaneResetCommand : ExecuteCmd<CumulativeFlowDiagramPaneModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramService";

        protected override string OperationId => "ResetDataPoints";

        /// <summary>
        /// Get list of view models which are refreshed by the changes of this command.
        /// </summary>
        /// <param name="contextViewModel">context view model</param>>
        /// <returns></returns>
        protected override List<RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(CumulativeFlowDiagramPaneModel contextViewModel)
        {
            // Only the pane itself is listed for refresh.
            return new List<RiaFramework.RiaViewModel.ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(CumulativeFlowDiagramPaneModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override void Execute(CumulativeFlowDiagramPaneModel contextViewModel, object contextView)
        {
            if (Confirm(contextViewModel, contextView))
            {
                DeleteDataPoints(contextViewModel, contextView);
            }
        }

        public void DeleteDataPoints(CumulativeFlowDiagramPaneModel contextViewModel, object contextView)
        {
            // The cursor is reset in the finally block, so it returns to normal even if the
            // operation throws.
            ViewModelService.CursorService.StronglyOverrideCursor(RiaFramework.RiaViewModel.CursorState.Wait, typeof(CumulativeFlowDiagramPaneModel));
            try
            {
                IEnumerable<RiaFramework.RiaViewModel.ViewModel> inputViewModels = GetInputViewModels(contextViewModel);

                List<RiaFramework.RiaViewModel.ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

                // The pane serves as the context view model and is also the only entry in the
                // refresh list built above.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, inputViewModels, viewModelsToRefresh, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }


        private bool Confirm(CumulativeFlowDiagramPaneModel contextViewModel, object contextView)
        {
            string confirmQuestion = GetConfirmQuestion(contextViewModel);
            string confirmCaption = GetConfirmCaption(contextViewModel);

            // Both texts are built before the dialog is shown. The caption ignores the pane, while
            // the question reads the pane's context names.
            bool confirmed = ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView);
            return confirmed;
        }
        public string GetConfirmCaption(CumulativeFlowDiagramPaneModel contextViewModel)
        {
            return LocalizationService.Localize("CumulativeFlowDiagramPaneResetDataPointsCommand_ConfirmCaption");
        }

        public string GetConfirmQuestion(CumulativeFlowDiagramPaneModel contextViewModel)
        {
            string name = "";
            // The name falls back in order: activity name, then package name, then a localized
            // default. Example: an empty ContextActivityName and a ContextPackageName of "Sprint
            // A" give "Sprint A".
            if (!string.IsNullOrEmpty(contextViewModel.ContextActivityName))
            {
                name = contextViewModel.ContextActivityName;
            }
            else if (!string.IsNullOrEmpty(contextViewModel.ContextPackageName))
            {
                name = contextViewModel.ContextPackageName;

            }
            else
            {
                name = LocalizationService.Localize("CumulativeFlowDiagramPaneResetDataPointsCommand_ConfirmName");

            }
            // The chosen name is passed as the single format argument to the localized question
            // text.
            return string.Format(LocalizationService.Localize("CumulativeFlowDiagramPaneResetDataPointsCommand_ConfirmQuestion"), name);
        }







    }
}
