/*
 * Command bound by name to the pattern view model context that creates a directory product through
 * a dialog. Execute builds the dialog model to DialogModelQueryDepth, using the context view
 * model, and shows it over the context view, ignoring the value ShowDialog returns.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    public class PatternDirectoryProductCommandsCreateDirectoryProductCommand : CreateViewWithDialogCmd<ViewModel, DirectoryProductDialogViewModel, DirectoryProductViewModel>
    {
        /// <summary>
        /// Passes the fixed string "AdditionalChildren" to the CreateViewWithDialogCmd base.
        /// </summary>
        public PatternDirectoryProductCommandsCreateDirectoryProductCommand()
          : base(
            "AdditionalChildren")
        {
        }

        /// <summary>
        /// Only delegates to the base, so the asynchronous-execution decision is the base's.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, DirectoryProductDialogViewModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The dialog model is initialized against the pattern context before it is shown.
            var dialogModel = ViewModelService.InitViewModel<DirectoryProductDialogViewModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }
}
