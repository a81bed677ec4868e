/*
 * Deletes the earned value data points behind the pane after a confirmation. Execute calls
 * Confirm, which builds a localized caption and a question containing the pane's ActivityName and
 * shows them through the view service. Only a true answer reaches DeleteDataPoints. That method
 * sets a busy cursor for the pane type, runs the earned value service's ResetDataPoints operation
 * synchronously, and resets the cursor even if the operation throws. CanExecute adds the pane
 * model's write-access flag to the base checks.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class AgileEarnedValuePaneResetDataPointsCommand : ExecuteCmd<AgileEarnedValuePaneModel>
    {
        #region ICmd implementation
        #endregion /ICmd implementation

        #region ViewModelCommand implementation
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.AgileEarnedValueService"; }
        }

        protected override string OperationId
        {
            get { return "ResetDataPoints"; }
        }

        /// <summary>
        /// Only the pane model is listed for refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(AgileEarnedValuePaneModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(AgileEarnedValuePaneModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(AgileEarnedValuePaneModel contextViewModel, object contextView)
        {
            if (Confirm(contextViewModel, contextView))
            {
                this.DeleteDataPoints(contextViewModel, contextView);
            }
        }
        #endregion /ViewModelCommand implementation

        /// <summary>
        /// This method is public and asks no confirmation itself; only Execute runs Confirm before
        /// calling it.
        /// </summary>
        public void DeleteDataPoints(AgileEarnedValuePaneModel contextViewModel, object contextView)
        {
            // The busy cursor is set before the try, so the finally block only runs once the
            // override is in place.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(AgileEarnedValuePaneModel));
            try
            {
                var viewModels = Enumerable.Empty<ViewModel>();
                // Passes the pane model in two argument positions and an empty view model
                // sequence, and runs synchronously (false).
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel,
                                                  contextViewModel, viewModels, false, null);
            }
            finally
            {
                // The override is reset here whether or not the operation throws.
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        #region Helper
        /// <summary>
        /// Returns the user's answer from the view service's Confirm, shown for contextView.
        /// </summary>
        private bool Confirm(AgileEarnedValuePaneModel contextViewModel, object contextView)
        {
            string confirmQuestion = this.GetConfirmQuestion(contextViewModel);
            string confirmCaption = this.GetConfirmCaption(contextViewModel);
            return ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, contextView);
        }

        public override bool CanExecute(AgileEarnedValuePaneModel contextViewModel)
        {
            // Requires the pane model's own HasWriteAccessKind in addition to whatever the base
            // class checks.
            return base.CanExecute(contextViewModel) &&
                contextViewModel.HasWriteAccessKind;
        }
        #endregion /Helper

        #region Localization
        public string GetConfirmCaption(AgileEarnedValuePaneModel contextViewModel)
        {
            return Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("AgileEarnedValuePaneResetDataPointsCommand_ConfirmCaption");
        }

        public string GetConfirmQuestion(AgileEarnedValuePaneModel contextViewModel)
        {
            // string.Format inserts ActivityName into the localized text. If that text has a
            // placeholder with an index above 0, string.Format throws FormatException.
            return string.Format(Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("AgileEarnedValuePaneResetDataPointsCommand_ConfirmQuestion"), contextViewModel.ActivityName);
        }
        #endregion /Localization     
    }
}
