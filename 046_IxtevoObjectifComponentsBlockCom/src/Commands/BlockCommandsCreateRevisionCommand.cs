namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Create a new revision of the currently selected Block.
    /// 
    /// This class has been annotated with a set of attributes.
    /// Some are required for all commands, others are optional and can be omitted if not needed.
    /// 
    /// The following attributes are required:
    /// - [CommandPositionAttribute()] makes the command visible in the context menus and defines the position among other commands.
    /// - [GenericCommandForEntityType()] ties the command to the Block. It appears in the context menus of this entity type and its diagrams.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(1900)]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class BlockCommandsCreateRevisionCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.GenericExecuteWithDialogCmd<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.RevisionInfoDialogModel>
    {
        protected override string ModelServiceId { get { return @"Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService"; } }
        protected override string OperationId { get { return @"CreateRevision"; } }

        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.RevisionInfoDialogModel inputViewModel)
        {
            // just to show the success message, the refresh of the Block is not necessary
            return new System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Any exception from the dialog flow is caught and shown as a localized error box instead
        /// of propagating.
        /// </summary>
        public override void Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (System.Exception)
            {
                string caption = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(@"CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(@"CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }

        /// <summary>
        /// Writes a start line to the output, then appends "succeeded" or "failed" to that same
        /// line; on failure the exception is passed on to the caller.
        /// </summary>
        public override Ixtevo.RiaFramework.RiaViewModel.ViewModel Execute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                Ixtevo.RiaFramework.RiaViewModel.OutputProvider.Instance.AddMessage(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage(@"Revision_CreateRevision"));
                Ixtevo.RiaFramework.RiaViewModel.ViewModel viewModelResult = base.Execute(contextViewModel, dialogModel, executeAsync);
                Ixtevo.RiaFramework.RiaViewModel.OutputProvider.Instance.AddToLastMessage(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage(@"OutputProvider_Succeeded"));
                return viewModelResult;
            }
            catch (System.Exception)
            {
                Ixtevo.RiaFramework.RiaViewModel.OutputProvider.Instance.AddToLastMessage(global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage(@"OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Available only when the base allows it and the session is configured to create
        /// revisions; the session info is cast to ObjectifSessionInfo, so another session type
        /// throws here.
        /// </summary>
        public override bool CanExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            var sessionInfo = (global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)Ixtevo.RiaFramework.RiaViewModel.ViewModelService.SessionInfo;
            return sessionInfo.CreateRevisions;
        }
    }
}
