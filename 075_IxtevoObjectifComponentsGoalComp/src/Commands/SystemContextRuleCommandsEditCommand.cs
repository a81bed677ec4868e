/*
 * Opens an edit dialog backed by SystemContextRuleDialogModel for a SystemContextRule or a
 * SystemContextRuleRevision, and the base update command drives the dialog. The context view model
 * may redirect this command to another one, based on the entity id and whether modifier keys are
 * pressed. After the base sets up the dialog, the dialog is made read-only when the user lacks
 * write access or the context entity id points to an entity revision.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    ///     Implementation of <see cref="IViewModelCommand" />   which provides the command
    ///     for editing the details of a model element represented by the <see cref="IViewModelCommand.DevianceContextEntityId">ContextEntityId</see>.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextRuleRevision")]
    [CommandPosition(100)]
    [DefaultCommand]
    //--- Attribute Section ---
    [CommandRequiredAccessRight(AccessKind.Read | AccessKind.Write)]
    //--- End of Attribute Section ---
    public class SystemContextRuleCommandsEditCommand : GenericUpdateViewWithDialogCmd<SystemContextRuleDialogModel>
    {
        #region Overrides of ViewModelCommand
        //--- Additional Code Section ---

        /// <inheritdoc/>
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // A true result means the context view model supplied redirectionCommand. The decision
            // depends on DevianceContextEntityId and the modifier-key flag.
            return contextViewModel.IsViewModelCommandRedirected(DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
        }

        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SystemContextRuleDialogModel inputViewModel)
        {
            // This is a pass-through, so the async mode comes from the base.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        #endregion

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #region Overrides of GenericUpdateViewWithDialogCmd

        /// <inheritdoc />
        protected override void SetupDialog(ViewModel contextViewModel, SystemContextRuleDialogModel dialogModel)
        {
            // The base setup runs first, so HasWriteAccessKind is read from a dialog model the
            // base has already prepared.
            base.SetupDialog(contextViewModel, dialogModel);
            // Either condition alone makes the dialog read-only. For example, a user with write
            // access who opens a revision still gets a read-only dialog. The flag is only ever set
            // to true here, so a read-only state that the base set is kept.
            if (!dialogModel.HasWriteAccessKind || DevianceContextEntityId.EntityIdKind == EntityIdKind.EntityRevision) dialogModel.IsReadOnly = true;
        }
        //--- End of Additional Code Section ---
        #endregion
    }
}
