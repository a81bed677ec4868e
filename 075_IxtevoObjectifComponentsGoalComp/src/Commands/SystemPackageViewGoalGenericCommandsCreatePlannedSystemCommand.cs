/*
 * Creates a PlannedSystem inside a package through GenericCreateViewWithDialogCmd's dialog flow.
 * The command adds a redirection check keyed on the PlannedSystem stereotype and an availability
 * flag for references controls. CanExecute requires an entity id, create access on it, and
 * workspace-menu permission for the PlannedSystem type or one of its sub-stereotypes.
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
    [CommandPosition(1100)]
    [GenericeCommandForEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage))]
    [CommandCreatingTypes(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem))]
    public class SystemPackageViewGoalGenericCommandsCreatePlannedSystemCommand : GenericCreateViewWithDialogCmd<PlannedSystemDialogModel>, IGenericConfigurableCommand, IConfigurableCommand
    {
        /// <summary>
        /// Stereotype name passed to the redirection check.
        /// </summary>
        private const string contextStereoTypeName = "PlannedSystem";

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return contextViewModel.IsCreateViewModelCommandRedirected(base.DevianceContextEntityId, contextStereoTypeName, areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, PlannedSystemDialogModel inputViewModel)
        {
            // Delegates unchanged, so the async decision is the base's.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Also offers the command on references controls.
        /// </summary>
        public override bool IsAvailableOnReferencesControl => true;

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The null-conditional access covers both a null context view model and a null entity
            // id, and either one returns false.
            if (contextViewModel?.EntityId == null)
            {
                return false;
            }

            // Without create access on the context entity, nothing can be created there.
            if (!contextViewModel.EntityId.HasCreateAccessKind())
            {
                return false;
            }

            // The final gate is the workspace menu's permission for the PlannedSystem type name,
            // including sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem");
        }
    }
}
