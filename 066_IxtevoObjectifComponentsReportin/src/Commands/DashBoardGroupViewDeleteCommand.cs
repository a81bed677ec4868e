/*
 * Deletes a group from its dashboard. The confirmation caption and question come from localization
 * keys and fall back to the base text. DeleteViewModel then removes the group from the dashboard
 * in memory, updates the dashboard configuration, and runs the DashBoardService operation
 * RemoveDashBoardGroup.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(500)]
    public class DashBoardGroupViewDeleteCommand : DeleteViewCmd<DashBoardGroupViewModel>
    {
        /// <summary>
        /// This is the service id for DeleteViewModel's ExecuteOperation call.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService";

        protected override bool GetExecuteAsync(DashBoardGroupViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(DashBoardGroupViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(DashBoardGroupViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("DashBoardGroupViewDeleteCommand_ConfirmCaption");
            // A localized result that begins with '@' is not shown; the base class's caption is
            // used in its place.
            if (caption.StartsWith("@"))
            {
                caption = base.GetConfirmCaption(contextViewModel, contextView);
            }
            return caption;
        }

        protected override string GetConfirmQuestion(DashBoardGroupViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("DashBoardGroupViewDeleteCommand_ConfirmQuestion");
            // The same '@' rule applies here: such a result is replaced by the base class's
            // question.
            if (question.StartsWith("@"))
            {
                question = base.GetConfirmQuestion(contextViewModel, contextView);
            }
            return question;
        }

        public override void DeleteViewModel(DashBoardGroupViewModel contextViewModel, bool executeAsync)
        {
            // A group that is not attached to a dashboard returns here, so nothing is removed and
            // no operation runs.
            DashBoardWindowModel dashboard = contextViewModel.DashBoard;
            if(dashboard == null)
            {
                return;
            }

            // The group leaves the dashboard's group list and the configuration is then updated,
            // both before the service operation is called.
            dashboard.RemoveItemFromDashBoardGroups(contextViewModel);
            dashboard.UpdateDashBoardConfiguration();

            // The dashboard is the operation's argument, and both the dashboard and the deleted
            // group view are listed for refresh.
            ViewModelService.ExecuteOperation(ServiceId, "RemoveDashBoardGroup", dashboard, new List<ViewModel>() { dashboard, contextViewModel });
        }
    }
}
