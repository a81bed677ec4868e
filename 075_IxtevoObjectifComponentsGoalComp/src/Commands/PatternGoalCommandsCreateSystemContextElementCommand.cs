/*
 * Lets the pattern view model context create a system-context element through a dialog. Execution
 * goes to the base class. The create-access check on the context's entity id and the
 * workspace-menu permission for the element type must both pass. The redirection check delegates
 * to a shared extension with this class's stereotype constant.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(300)]
    public class PatternGoalCommandsCreateSystemContextElementCommand : CreateViewWithDialogCmd<ViewModel, SystemContextElementDialogModel, SystemContextElementViewModel>
    {
        /// <summary>
        /// Passed with the context's entity id to IsCreateViewModelCommandRedirected.
        /// </summary>
        private const string contextStereoTypeName = "SystemContextElement";

        public PatternGoalCommandsCreateSystemContextElementCommand() : base("AdditionalChildren") { }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, SystemContextElementDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Reads contextViewModel.EntityId without the null guard that CanExecute has, so it
        /// expects a non-null context.
        /// </summary>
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
            // A null context or a missing entity id gives false here, before any permission
            // lookup.
            if (contextViewModel?.EntityId == null) return false;
            if (!contextViewModel.EntityId.HasCreateAccessKind()) return false;
            // The permission string must name the same type as the created
            // SystemContextElementViewModel for the menu check to apply to it.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement", null);
        }
    }
}
