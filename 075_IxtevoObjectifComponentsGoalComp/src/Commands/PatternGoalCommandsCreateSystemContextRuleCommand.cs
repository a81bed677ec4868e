/*
 * Provides a command, in the context of a pattern view model, that creates a system-context rule
 * through a dialog. Creation runs through the base class. CanExecute checks in turn for an entity
 * id, create access on it and menu permission for the rule type. Redirection goes to a shared
 * extension keyed by the stereotype constant.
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
    [CommandPosition(400)]
    public class PatternGoalCommandsCreateSystemContextRuleCommand : CreateViewWithDialogCmd<ViewModel, SystemContextRuleDialogModel, SystemContextRuleViewModel>
    {
        /// <summary>
        /// Stereotype name given to the redirection check together with the context's entity id.
        /// </summary>
        private const string contextStereoTypeName = "SystemContextRule";

        /// <summary>
        /// Uses the same "AdditionalChildren" base argument as the planned-system and
        /// system-context-element commands.
        /// </summary>
        public PatternGoalCommandsCreateSystemContextRuleCommand() : base("AdditionalChildren") { }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, SystemContextRuleDialogModel inputViewModel)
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
            // Returns false for a null context or an absent entity id, so the later calls never
            // see a null id.
            if (contextViewModel?.EntityId == null) return false;
            if (!contextViewModel.EntityId.HasCreateAccessKind()) return false;
            // Last gate: the workspace menu must permit creating this full type name or a
            // sub-stereotype of it.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule", null);
        }
    }
}
