namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Edit Command for Entity Stakeholder
    /// </summary>
    [CommandRequiredAccessRightAttribute(AccessKind.Write)]
    [DefaultCommandAttribute()]
    [CommandPositionAttribute(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.StakeholderRevision")]
    public class StakeholderCommandsEditCommand : GenericUpdateViewWithDialogCmd<StakeholderDialogModel>
    {
        /// <summary>
        /// If <see cref="Ixtevo.RiaFramework.RiaViewModel.Commands.IViewModelCommand.IsViewModelCommandRedirected"/> of this command instance returns true, this method returns the redirectionCommand <see cref="Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.DefaultCommandExtension.IsViewModelCommandRedirected"/>
        /// </summary>
        /// <param name="contextViewModel">ViewModel related to the DevianceContextElement</param>
        /// <param name="areModifierKeysPressed">True, if modifier keys (for example alt, control, shift) are pressed. This parameter only has an impact for redirection to read-only commands</param>
        /// <param name="redirectionCommand">IViewModelCommand to be used, when returning true</param>
        /// <returns>Whether a redirection should take place</returns>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // As the default command, a double click may be redirected, for instance to a
            // read-only command when modifier keys are held.
            return contextViewModel.IsViewModelCommandRedirected(this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }
        
        /// <summary>
        /// Get whether the command should be executed asynchronously.
        /// Default: Deferment after the corresponding configuration setting of the command.
        /// </summary>
        /// <param name="inputViewModel">Input ViewModel; can be null if <see cref="GenericViewModelCommand.CanExecute" /> returns false</param>
        /// <param name="contextViewModel">ViewModel related to the DevianceContextElement</param>
        /// <returns>Whether the command should be executed asynchronously</returns>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, StakeholderDialogModel inputViewModel) 
        {
            // Keeps the configured default execution mode; the override is only an extension
            // point.
            return base.GetExecuteAsync(contextViewModel,inputViewModel);
        }
        
        /// <summary>
        /// Execute the command.
        /// </summary>
        /// <param name="contextViewModel">Context view model we execute the command on</param>
        /// <param name="contextView">view that triggered the command</param>
        public override void Execute(ViewModel contextViewModel, object contextView) 
        {
            // Stakeholder revisions reach this command too; their read-only handling happens in
            // SetupDialog.
            base.Execute(contextViewModel, contextView);
        }
        
        /// <summary>
        /// Dialog has been created - additional information may be set
        /// </summary>
        /// <param name="dialogModel">Input ViewModel</param>
        /// <param name="contextViewModel">ViewModel related to the DevianceContextElement</param>
        protected override void SetupDialog(ViewModel contextViewModel, StakeholderDialogModel dialogModel) 
        {
            base.SetupDialog(contextViewModel,dialogModel);
            // Revisions are never editable, and missing write access also forces view-only, so the
            // same dialog serves both the edit and the view case.
            if (!dialogModel.HasWriteAccessKind || this.DevianceContextEntityId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.EntityRevision)
            {
               dialogModel.IsReadOnly = true; 
            }
        }
    }
}
