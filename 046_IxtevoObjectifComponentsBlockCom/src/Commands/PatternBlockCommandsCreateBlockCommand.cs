/*
 * Creates a block from the context of a pattern view model through the base create-with-dialog
 * command. Default-command redirection is resolved for the "Block" type on the context's EntityId.
 * Execute and GetExecuteAsync forward to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands {
    [CommandPosition(100)]
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    public class PatternBlockCommandsCreateBlockCommand : CreateViewWithDialogCmd<ViewModel, BlockDialogModel, BlockViewModel> {
        /// <summary>
        /// The string "AdditionalChildren" is the only setting passed to the base constructor.
        /// </summary>
        public PatternBlockCommandsCreateBlockCommand() : base("AdditionalChildren") {
        }

        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand) {
            // Redirection is looked up with the context's own EntityId and the fixed type name
            // "Block".
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, contextViewModel.EntityId, "Block", areModifierKeysPressed, out redirectionCommand);
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, BlockDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);

        public override void Execute(ViewModel contextViewModel, object contextView) => base.Execute(contextViewModel, contextView);
    }
}
