using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// Provides a command for editing the properties of a Goal object.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
    [CommandPosition(100)]
    [CoreComponent.CoreViewServices.Attributes.DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Read)]
    public class GoalCommandsEditCommand : GenericUpdateViewWithDialogCmd<GoalDialogModel>
    {
        /// <summary>
        /// Redirects the View Model command to another view model command, on the condition that 
        /// 1) no modifier keys are pressed; and
        /// 2) the <see cref="CommandEntityIdBase.DevianceContextEntityId">DevianceContextEntityId</see> references an entity revision.
        /// </summary>
        /// <remarks>It is recommended to set the 'Default command' flag on the related command code generator.</remarks>
        /// <param name="contextViewModel"></param>
        /// <param name="areModifierKeysPressed"></param>
        /// <param name="redirectionCommand"></param>
        /// <returns></returns>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel,
            bool areModifierKeysPressed,
            out IViewModelCommand redirectionCommand)
        {
            // The redirect decision, including the modifier-key and revision checks, is made by
            // the view model extension; this override only supplies the entity id the command was
            // created for.
            return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId,
                areModifierKeysPressed,
                out redirectionCommand);
        }

        /// <summary>
        /// Gets a value indicating whether the command should be executing asynchronously.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="inputViewModel"></param>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, GoalDialogModel inputViewModel)
        {
            // Kept as an override point; it returns exactly what the base class decides, so the
            // sync or async mode matches the other update commands.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes this command. Opens the edit dialog.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="contextView"></param>
        public override void Execute(ViewModel contextViewModel,
            object contextView)
        {
            // The base class opens the dialog and calls SetupDialog before it is shown, which is
            // where read-only mode gets applied.
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Initializes the dialog model with the specified data. Sets it to readonly mode, if the dialog
        /// model does not have write access or when the DevianceContextEntityId is a revision.
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="dialogModel"></param>
        protected override void SetupDialog(ViewModel contextViewModel,
            GoalDialogModel dialogModel)
        {
           // The base setup must run first so that HasWriteAccessKind has been filled in before
           // the check below reads it.
           base.SetupDialog(contextViewModel, dialogModel);

          // When the edit dialog is opened for a revisioned view model, a possible write access is ignored in favour of the readonly
          // property. This is required, because the probability that the edit dialog will be opened for a revision is rather large,
          // while in contrast to this, the probability that the command on the revisioned view model will be enabled is rather small.
          // Note that this also prevents succeeding restore commands from being enabled, as all commands on the dialog are disabled
          // by means of this setting it as readonly dialog.
          if (!dialogModel.HasWriteAccessKind || DevianceContextEntityId.EntityIdKind == EntityIdKind.EntityRevision)
          {
            // Only ever set to true here, never reset to false, so a read-only state set by the
            // base setup is kept.
            dialogModel.IsReadOnly = true;
          }
        }
    }
}
