/*
 * Offers a dialog-based command in the pattern view model context that creates a planned-system
 * element. CanExecute allows it only with an entity id, create access on that id and
 * workspace-menu permission for the planned-system type. Redirection is decided by a shared
 * extension.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(500)]
    public class PatternGoalCommandsCreatePlannedSystemCommand : CreateViewWithDialogCmd<ViewModel, PlannedSystemDialogModel, PlannedSystemViewModel>
    {
        private const string contextStereoTypeName = "PlannedSystem";

        /// <summary>
        /// Passes "AdditionalChildren" to the base constructor, the same value the sibling pattern
        /// create commands use.
        /// </summary>
        public PatternGoalCommandsCreatePlannedSystemCommand() : base("AdditionalChildren") { }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, PlannedSystemDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, contextViewModel.EntityId, contextStereoTypeName, areModifierKeysPressed, out redirectionCommand);
        }

        /// <summary>
        /// Im Kontext von Patterns Kindknoten erstellbar
        /// </summary>
        /// <param name="contextViewModel">Kontext-ViewModel (i.d.R. Pattern)</param>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Through the null-conditional, both a null context and a context without an entity id
            // return false before any access check runs.
            if (contextViewModel?.EntityId == null) return false;
            if (!contextViewModel.EntityId.HasCreateAccessKind()) return false;
            // Once the id allows creation, the result depends only on the menu permission for this
            // type name or one of its sub-stereotypes. The second argument is null.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem", null);
        }
    }
}
