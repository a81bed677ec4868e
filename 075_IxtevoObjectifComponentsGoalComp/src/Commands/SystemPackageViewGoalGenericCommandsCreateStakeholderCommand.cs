/*
 * Creates a Stakeholder inside a package through GenericCreateViewWithDialogCmd's dialog flow. It
 * adds a redirection check keyed on the Stakeholder stereotype and availability on references
 * controls. CanExecute combines the base check, create access on the context entity, and
 * workspace-menu permission for the Stakeholder type.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(1000)]
    [GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))]
    [CommandCreatingTypes(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder))]
    public class SystemPackageViewGoalGenericCommandsCreateStakeholderCommand : GenericCreateViewWithDialogCmd<StakeholderDialogModel>, IGenericConfigurableCommand, IConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection uses the base's DevianceContextEntityId with the stereotype name
            // Stakeholder.
            return contextViewModel.IsCreateViewModelCommandRedirected(base.DevianceContextEntityId, "Stakeholder", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, StakeholderDialogModel inputViewModel)
        {
            // Pure delegation; the base chooses whether to run asynchronously.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Also offers the command on references controls.
        /// </summary>
        public override bool IsAvailableOnReferencesControl => true;

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The checks short-circuit from left to right. For example, if base.CanExecute is
            // false, nothing else is evaluated, and a null context stops the chain before EntityId
            // is read.
            return base.CanExecute(contextViewModel)
                && contextViewModel != null
                && contextViewModel.EntityId.HasCreateAccessKind()
                && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder");
        }
    }
}
