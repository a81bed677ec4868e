/*
 * Updates an activity reference through the remote activity service's UpdateActivityReference
 * operation. When that update fails with a multi-user conflict, it offers to delete the reference.
 * Visibility depends only on ActivityKind: the command appears for any of the four activity view
 * model types whose kind is not the ordinary Activity kind. The interactive Execute wraps the base
 * execution and turns failures into output messages. The view-model Execute writes a try message
 * before the server call and a success suffix after it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Dialogs;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandPositionAttribute(2700)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    [IsSessionContextIndependent]
    public class ActivityCommandsUpdateProgramActivityCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Any context other than the four activity view model types hides the command. For those
        /// four, any kind other than Activity shows it.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            if (contextViewModel is PatternActivityViewModel)
            {
                return ((contextViewModel as PatternActivityViewModel).ActivityKind != EntityEnums.ActivityKind.Activity);
            }
            else if (contextViewModel is ActivityRealizeActivityViewModel)
            {
                return ((contextViewModel as ActivityRealizeActivityViewModel).ActivityKind != EntityEnums.ActivityKind.Activity);
            }
            else if (contextViewModel is ActivityViewModel)
            {
                return ((contextViewModel as ActivityViewModel).ActivityKind != EntityEnums.ActivityKind.Activity);
            }
            else if (contextViewModel is ActivityTreeViewModel)
            {
                return ((contextViewModel as ActivityTreeViewModel).ActivityKind != EntityEnums.ActivityKind.Activity);
            }

            return false;
        }

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.RemoteActivityService";
        protected override string OperationId => "UpdateActivityReference";
        
        /// <summary>
        /// Failures do not propagate. A MultiUserException appends a cancel note to the last
        /// message and then offers deletion. Any other exception appends the cancel note and adds
        /// its message as an error. The MultiUserException clause must stay first, since C# rejects
        /// a specific catch clause placed after a more general one.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (MultiUserException)
            {
                OutputProvider.Instance.AddToLastMessage(MessageType.Info, LocalizationService.Localize(@"ExecuteOperation_MessageWrapper_Cancel"));
                DeleteOrRestoreRemoteActivity(contextViewModel, contextView);
            }
            catch (Exception e)
            {
                OutputProvider.Instance.AddToLastMessage(MessageType.Info, LocalizationService.Localize(@"ExecuteOperation_MessageWrapper_Cancel"));
                OutputProvider.Instance.AddMessage(MessageType.Error, e.Message);
            }
        }

        /// <summary>
        /// Execute operation on server and update view for given view model.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Rechecks visibility, so a direct call on an ordinary activity only warns and returns
            // null. The success suffix is appended only when base.Execute returns; if it throws,
            // only the try message has been written.
            if (!IsVisible(contextViewModel))
            {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize(@"ActivityCommandsUpdateProgramActivityCommand_Unavailable"));
                return null;
            }

            OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize(string.Format(@"_MESSAGE_|ActivityCommandsUpdateProgramActivityCommand_Try|{0}", contextViewModel.TryGetName())));
            ViewModel returnValue = base.Execute(contextViewModel, executeAsync);
            OutputProvider.Instance.AddToLastMessage(MessageType.Info, LocalizationService.Localize(@"ExecuteOperation_MessageWrapper_Success"));
            return returnValue;
        }

        /// <summary>
        /// Asks for confirmation and deletes the program activity.
        /// </summary>
        private void DeleteOrRestoreRemoteActivity(ViewModel contextViewModel, object contextView)
        {
            // Deletion is offered only while the context is still a reference kind, and runs only
            // after the user confirms. It deletes the context entity by its id.
            if (!IsVisible(contextViewModel))
            {
                return;
            }
            
            if (ViewModelService.ViewService.Confirm(GetDeleteConfirmQuestion(),
                GetDeleteConfirmCaption(), contextView))
            {
                ViewModelService.DeleteEntity(DevianceContextEntityId);
            }
        }

        public string GetDeleteConfirmCaption()
        {
            string confirmCaption = LocalizationService.Localize(@"ActivityCommandsUpdateProgramActivityCommand_Delete_ConfirmCaption");
            // When the localized text starts with '@', the hard-coded English caption is used
            // instead. GetDeleteConfirmQuestion does the same for the question.
            if (confirmCaption.StartsWith(@"@"))
            {
                confirmCaption = "Delete Activity";
            }

            return confirmCaption;
        }

        public string GetDeleteConfirmQuestion()
        {
            string confirmQuestion = LocalizationService.Localize(@"ActivityCommandsUpdateProgramActivityCommand_Delete_ConfirmQuestion");
            if (confirmQuestion.StartsWith(@"@"))
            {
                confirmQuestion = "Are you sure you want to delete the activity?";
            }

            return confirmQuestion;
        }

        /// <summary>
        /// Define which list of viewmodels should be refreshed when this command has been successfully executed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the context view model is refreshed after a successful update.
            List<ViewModel> viewModelToReturn = new List<ViewModel>() { contextViewModel };
            return viewModelToReturn;
        }
        
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
    }
}
