/*
 * Adds a create-revision entry to the backstage revision menu. The ExecuteWithDialogCmd base
 * gathers input through a RevisionInfoDialogModel, then calls the CreateRevision operation of the
 * core revision service and refreshes the context view model. The dialog overload of Execute
 * writes to the output provider around that call: first a start message, then either a success
 * note or a failure note followed by a rethrow. The plain Execute catches any exception from the
 * base flow and shows a localized error box. CanExecute limits the command to database or
 * organization administrators in a session that creates revisions.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// CommandContext ties the command to the backstage revision menu view model named by its full
    /// type name, while the generic context type stays plain ViewModel.
    /// </summary>
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectRevisionMenuViewModel")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectRevisionMenuCommandsCreateRevisionCommand : ExecuteWithDialogCmd<ViewModel, RevisionInfoDialogModel>
    {
        /// <summary>
        /// BackstageMenuCommandService builds the displayed name from the base name, taking the
        /// project stereotype into account.
        /// </summary>
        public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        protected override string OperationId => "CreateRevision";

        /// <summary>
        /// Only the context view model is refreshed after the revision is created, not the dialog
        /// model.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel,
            RevisionInfoDialogModel inputViewModel)
        {
                return new List<ViewModel>
                {
                    contextViewModel
                };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Any exception from the base flow stops here and is not rethrown. It is shown as a
        /// localized error box tied to the context view model.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                var caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                var msg = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(msg, caption, contextViewModel);
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start message is added first, so the later success or failure text is
                // appended to that same last message.
                OutputProvider.Instance.AddMessage(
                    LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {   
                // The failure note completes the output line, and the rethrow then hands the
                // exception on to the caller.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }
        public override bool CanExecute(ViewModel contextViewModel)
        {
            if (contextViewModel != null)
            {
                // Either kind of administrator is enough. For example, an organization admin who
                // is not a database admin passes this test. Even then the command stays disabled
                // unless a session exists and its CreateRevisions flag is set, and a null context
                // returns false.
                var isActiveUserDbAdmin = ApplicationService.ActiveDatabaseUser != null &&
                    ApplicationService.ActiveDatabaseUser.IsAdministrator;
                var isOrganizationAdmin = WorkspaceService.CurrentUserIsAdminInContext();
                if ((isActiveUserDbAdmin || isOrganizationAdmin) && ViewModelService.SessionInfo != null)
                {
                    return ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
                }
            }
            return false;
        }
    }
}
