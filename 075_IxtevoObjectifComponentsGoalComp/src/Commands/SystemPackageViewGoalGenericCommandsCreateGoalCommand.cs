/*
 * Generic create command attached to package entities that creates a Goal through a
 * GoalDialogModel dialog. IsViewModelCommandRedirected lets the context view model redirect
 * creation for "Goal" using DevianceContextEntityId and the modifier-key state. CanExecute
 * combines the base check with create access on the context entity and workspace permission to
 * create Goal elements. The command is also offered on the references control.
 */
using System.ComponentModel.Composition;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(700)]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandCreatingTypes(typeof(Goal))]
    public class SystemPackageViewGoalGenericCommandsCreateGoalCommand : GenericCreateViewWithDialogCmd<GoalDialogModel>, IGenericConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is decided by the context view model's extension method, which also
            // receives the "Goal" type name and modifier keys and outputs the command to redirect
            // to.
            return contextViewModel.IsCreateViewModelCommandRedirected(this.DevianceContextEntityId, "Goal", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, GoalDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool IsAvailableOnReferencesControl
        {
            // The command is offered on the references control as well.
            get { return true; }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // All four conditions must hold. The null test precedes the EntityId access. The
            // workspace check uses the full Goal type name with a null stereotype.
            return base.CanExecute(contextViewModel)
                && contextViewModel != null
                && contextViewModel.EntityId.HasCreateAccessKind()
                && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", null);
        }
    }

}
