/*
 * Creates an activity through a dialog. Execute builds the dialog model with InitDialog, attaches
 * the optional result callback and shows the dialog through the view service. CanExecute allows
 * the command only when all of these hold: the context is non-null, its stereotype hierarchy does
 * not contain "Milestone", the base checks pass, the context entity grants create access, and the
 * workspace menu allows creating the Activity type. Redirection is handed to a shared helper keyed
 * on "Activity" and the command's deviance context entity id.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(1400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [IsSessionContextIndependent]
    public class ActivityCommandsCreateActivityCommand : GenericCreateViewWithDialogCmd<ActivityDialogModel>, IGenericConfigurableCommand
    {
        public override bool IsViewModelCommandRedirected(
          ViewModel contextViewModel,
          bool areModifierKeysPressed,
          out IViewModelCommand redirectionCommand)
        {
            // The helper receives the modifier-key state and DevianceContextEntityId, and it
            // supplies redirectionCommand through the out parameter.
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, this.DevianceContextEntityId, "Activity", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(
          ViewModel contextViewModel,
          ActivityDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This overload passes a null result action, so the dialog model gets no callback.
            this.Execute(contextViewModel, contextView, null);
        }

        public override void Execute(
          ViewModel contextViewModel,
          object contextView,
          Action<ViewModel> processResultAction)
        {
            // The model is built before ProcessResultAction is assigned, so the callback lands on
            // the same instance that is then shown.
            ActivityDialogModel activityDialogModel = this.InitDialog(contextViewModel);
            activityDialogModel.ProcessResultAction = processResultAction;
            ViewModelService.ViewService.ShowDialog(activityDialogModel, contextView);
        }

        public override ActivityDialogModel InitDialog(ViewModel contextViewModel)
        {
            // Initialization is left to ActivityDialogQueryService, which receives both the
            // context view model and the deviance context entity id.
            return ActivityDialogQueryService.InitActivityDialogModel(contextViewModel, this.DevianceContextEntityId);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The operands short-circuit, so the leading null test keeps IsMilestone from being
            // called with a null view model. Local checks run before the access and workspace-menu
            // lookups.
            return contextViewModel is not null
          && !this.IsMilestone(contextViewModel)
          && base.CanExecute(contextViewModel) && contextViewModel is not null
          && contextViewModel.EntityId.HasCreateAccessKind()
          && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", null);
        }

        /// <summary>
        /// StereoTypeHierarchy is read by reflection, so any view model type can be tested. A type
        /// without the property, a non-string value or an empty value counts as not a milestone.
        /// For example, "Task|Milestone" splits into "Task" and "Milestone" and returns true.
        /// "Milestones" returns false because only whole segments match.
        /// </summary>
        private  bool IsMilestone(ViewModel activityViewModel)
        {
            PropertyInfo property = activityViewModel.GetType().GetProperty("StereoTypeHierarchy");
            if (property is not null)
            {
                string stereoTypeHierarchy = property.GetValue(activityViewModel, null) as string;
                if (string.IsNullOrEmpty(stereoTypeHierarchy))
                    return false;
                return stereoTypeHierarchy.Split('|').Contains<string>("Milestone");
            }
            else
                return false;
        }

        /// <summary>
        /// Returns true, so the command is also offered on references controls.
        /// </summary>
        public override bool IsAvailableOnReferencesControl
        {
            get
            {
                return true;
            }
        }
    }
}
