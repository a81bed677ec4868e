/*
 * Lets the current user edit notification settings through a dialog whose model is loaded and
 * saved by named service operations. QueryDialog runs the get operation on the collaboration
 * service with the active database user and casts the result to the dialog model.
 * UpdateDialogModel runs the save operation on the mail service. It then refreshes the newsfeed
 * view model if the subscription flag differs from the application's current newsfeed, and in
 * every case updates the application's newsfeed state last.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PersonalMenuViewEditNotificationSettingsCommand : UpdateViewWithDialogCmd<PersonalMenuViewModel, NotificationSettingsDialogModel>
    {
        private const string CollaborationService = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.CollaborationService";
        private const string GetSettingsOperation = "GetNotificationSettingsService";

        private const string CoreService = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService";
        private const string SaveSettingsOperation = "SaveNotificationSettings";

        /// <inheritdoc />
        protected override bool GetExecuteAsync(PersonalMenuViewModel contextViewModel, NotificationSettingsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc />
        public override void Execute(PersonalMenuViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override NotificationSettingsDialogModel QueryDialog(PersonalMenuViewModel contextViewModel)
        {
            var activeDatabaseUser = ApplicationService.ActiveDatabaseUser.ToViewModel();
            // The cast with as yields null rather than throwing if the operation returns another
            // type.
            return ViewModelService.ExecuteOperation(CollaborationService, GetSettingsOperation, activeDatabaseUser, new ViewModel[0], new List<ViewModel>()) as NotificationSettingsDialogModel;
        }

        public override void UpdateDialogModel(PersonalMenuViewModel contextViewModel, NotificationSettingsDialogModel dialogModel, bool executeAsync)
        {
            // The dialog model is passed both as the operation input and as the only item of the
            // view model array.
            ViewModelService.ExecuteOperation(CoreService, SaveSettingsOperation, dialogModel, new ViewModel[] { dialogModel }, new List<ViewModel>());

            // Comparing against the application's newsfeed detects whether the subscription was
            // changed; only then is the newsfeed view model reloaded.
            if (dialogModel.SubscribeToNewsfeed != ApplicationService.Newsfeed.SubscribeToNewsfeed)
            {
                ViewModelService.RefreshViewModel(ApplicationService.Newsfeed.ToViewModel(), 0);
            }
            ApplicationService.Application.UpdateNewsfeedState(); 
        }
    }
}
