/*
 * Write-access command for SpecHierarchy entities that opens a RevisionInfoDialogModel dialog and
 * then runs the CreateRevision operation of the core revision service through the generic
 * dialog-command base. Execute brackets the base run with output-panel messages: it first
 * announces the revision and then appends success or failure to that same message. The command is
 * offered only when the base allows it and the session has revision creation switched on.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using ViewModelService = Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// SpecHierarchyCommandsCreateRevisionCommand.
    /// <see cref="SpecHierarchyCommandsCreateRevisionCommand"/>
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SpecHierarchyCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// Together with OperationId this names the revision service operation that the command
        /// targets.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

        protected override string OperationId => "CreateRevision";

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandCreateRevisionCommand.
        /// </param>
        /// <param name="inputViewModel"></param>
        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the context view model is refreshed after the revision is created; the dialog
            // model is not in the list.
            return new System.Collections.Generic.List<ViewModel>() { contextViewModel };
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandCreateRevisionCommand.
        /// </param>
        /// <param name="inputViewModel"></param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandCreateRevisionCommand.
        /// </param>
        /// <param name="dialogModel"></param>
        /// <param name="executeAsync"></param>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel,
            bool executeAsync)
        {
            try
            {
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                // Reached only if base.Execute returned normally; the success text is appended to
                // the message added above rather than written as a new entry.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (System.Exception)
            {
                // The exception is swallowed after the failure note is appended, so callers
                // receive null instead of an exception and must check for it.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
            }

            return null;
        }

        /// <param name="contextViewModel">
        /// ContextViewModel of ReqIfSupportComponent.SpecificationHierarchyCommandCreateRevisionCommand.
        /// </param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The cast throws InvalidCastException for any session info that is not an
            // ObjectifSessionInfo; when CreateRevisions is false, the command stays disabled even
            // for users with Write access.
            return base.CanExecute(contextViewModel) &&
                   ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
