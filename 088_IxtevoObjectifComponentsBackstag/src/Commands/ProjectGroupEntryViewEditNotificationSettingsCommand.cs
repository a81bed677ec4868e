/*
 * Edits the notification settings of a project group entry through the base update-with-dialog
 * command. QueryDialog loads the settings model through the collaboration service, and
 * UpdateDialogModel saves the edited model through the mail service. Execute and GetExecuteAsync
 * pass straight to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(1700)]
    public class ProjectGroupEntryViewEditNotificationSettingsCommand : UpdateViewWithDialogCmd<ProjectGroupEntryViewModel, NotificationSettingsDialogModel>
    {
        /// <summary>
        /// Loading and saving use different services. Each service id must stay paired with its own
        /// operation id.
        /// </summary>
        private const string CollaborationService = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.CollaborationService";
        private const string GetSettingsOperation = "GetNotificationSettingsService";
        private const string CoreService = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService";
        private const string SaveSettingsOperation = "SaveNotificationSettings";
        public override void Execute(ProjectGroupEntryViewModel contextViewModel, object? contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override bool GetExecuteAsync(ProjectGroupEntryViewModel contextViewModel, NotificationSettingsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override NotificationSettingsDialogModel QueryDialog(ProjectGroupEntryViewModel contextViewModel)
        {
            // The result is cast with "as", so a result of any other type yields null instead of
            // an exception. That null is returned to the caller unchanged.
            var settingsDialogModel = 
                ViewModelService.ExecuteOperation(CollaborationService, GetSettingsOperation, contextViewModel, new ViewModel[0], new List<ViewModel>(), false, null)
                as NotificationSettingsDialogModel;

            if (settingsDialogModel != null)
            {
                // The newsfeed part of the settings dialog is hidden when it is opened from a
                // project group entry.
                settingsDialogModel.IsNewsfeedVisible = false;
            }

            return settingsDialogModel;
        }

        public override void UpdateDialogModel(ProjectGroupEntryViewModel contextViewModel, NotificationSettingsDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model is both the context and the only input. The executeAsync parameter
            // is not passed on to the operation.
            ViewModelService.ExecuteOperation(CoreService, SaveSettingsOperation, dialogModel, new ViewModel[] { dialogModel }, new List<ViewModel>(), false, null);
        }
    }
}
