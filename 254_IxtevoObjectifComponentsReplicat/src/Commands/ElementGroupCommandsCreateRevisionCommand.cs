/*
 * Creates a revision of an element group by running the revision service's
 * CreateElementGroupRevision operation through the dialog-based base command, then refreshes the
 * group. It is offered only when the base allows it and the session permits creating revisions.
 * The inner Execute starts an output line and completes it with a success or failure text,
 * rethrowing errors. The outer Execute catches every exception and shows a localized error box
 * instead, so failures do not leave the command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandPosition(900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ElementGroupCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; }
        }

        protected override string OperationId
        {
            get { return "CreateElementGroupRevision"; }
        }

        /// <summary>
        /// Only the group the command ran on is refreshed after the revision is created.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The && short-circuits, so the session info is cast only when the base allows
            // execution. The cast is direct, so the session info must be an ObjectifSessionInfo or
            // the check throws InvalidCastException.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // Any exception from the dialog, the operation or the refresh ends here and is
                // replaced by a generic localized message box shown over the context view model.
                base.Execute(contextViewModel, contextView);
            }
            catch(Exception)
            {
                var caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                var message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }

        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The output line is started before the operation so that the success or failure
                // text can be appended to the same line.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                // The failure is recorded on the output line and passed on to the outer handler.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }
    }
}
