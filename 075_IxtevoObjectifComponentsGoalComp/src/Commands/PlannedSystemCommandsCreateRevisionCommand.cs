namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using System;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// CreateRevision Command for Entity Planned System
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Create)]
    [CommandPositionAttribute(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
    public class PlannedSystemCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        /// <summary>
        /// String identifiers are bound at run time; both must name an existing service and
        /// operation.
        /// </summary>
        protected override string ModelServiceId {get {return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";}}
    
        protected override string OperationId {get {return "CreateRevision";}}
        
        /// <summary>
        /// Get ViewModels needding Refresh after the Command was executed.
        /// Default: List containing contextViewModel.
        /// </summary>
        /// <param name="contextViewModel">Context on that the command was executed</param>
        /// <param name="inputViewModel">Input ViewModel; can be null if <see cref="GenericExecuteWithDialogCmd.CanExecute" /> returns false</param>
        /// <returns>List of ViewModel that need a refresh</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel) 
        {
            // Only the revised element is refreshed after the revision is created.
            return new List<ViewModel>() { contextViewModel };
        }
        
        /// <summary>
        /// Get whether the command should be executed asynchronously.
        /// Default: Deferment after the corresponding configuration setting of the command.
        /// </summary>
        /// <param name="contextViewModel">Context on that the command was executed</param>
        /// <param name="inputViewModel">Input ViewModel; can be null if <see cref="GenericExecuteWithDialogCmd.CanExecute" /> returns false</param>
        /// <returns>Whether the command should be executed asynchronously</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel) 
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        
        /// <summary>
        /// Executes the command and refreshes the view on the given context view model.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">view that triggered the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView) 
        {
            try
            {
                // Failures anywhere in the dialog or service call are turned into a localized
                // error box instead of propagating.
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                // The two keys differ in spelling ("Cannot" and "Connot") and must stay identical
                // to the resource keys.
                string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
            }
        }
        
        /// <summary>
        /// Opens the internal Command dialog, Executes the internal command and refreshes the view.
        /// </summary>
        /// <param name="contextViewModel">context view model we execute the command on</param>
        /// <param name="dialogModel">dialogModel with input fields for command – may be 'null' if canExecute(contextViewModel) returns 'false'</param>
        /// <param name="executeAsync">should the models refresh be executed asynchronism</param>
        /// <returns>manipulated context view model</returns>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync) 
        {
            try
            {
                // Start the output line first so that the result text is appended to this same
                // message.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                ViewModel returnVal = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return returnVal;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// See <see cref="GenericExecuteWithDialogCmd.CanExecute"/> for documentation.
        /// </summary>
        /// <param name="contextViewModel">context view model we execute the command on</param>
        /// <returns>Whether we can execute the command</returns>      
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Creating revisions is possible only when the session has revisions turned on,
            // regardless of create rights.
            return base.CanExecute(contextViewModel) 
                    && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
