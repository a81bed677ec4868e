using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Creates a new revision for the current selected block operation.
    /// A revision is a snapshot of the current state of the block operation.
    /// A revision is only created, if some attributes differ from the current attribute values of the workspace item.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockOperationCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// The service and operation are located through these strings. Both must match the
        /// registered revision service, or the call fails only at runtime.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

        protected override string OperationId => "CreateRevision";
        /// <summary>
        /// After a revision is created, only the operation it was taken from is refreshed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Failures from the dialog path end in an error box here. The overload below writes to the
        /// output and passes the failure on without a message box of its own.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                // Error message here only, because this command may also called via comparison request
                string title = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");

                string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, title, contextViewModel);
            }
        }

        /// <summary>
        /// An output line is opened first and completed with success or failure. Exceptions are
        /// passed on to the caller.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                ViewModel vm = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));

                return vm;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The command is disabled unless the session creates revisions. The cast requires an
            // ObjectifSessionInfo session.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
