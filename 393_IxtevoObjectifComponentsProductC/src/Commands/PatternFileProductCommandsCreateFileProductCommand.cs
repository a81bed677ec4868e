/*
 * Command bound by name to the pattern view model context that creates a file product through a
 * dialog. Execute builds the dialog model to DialogModelQueryDepth and shows it over the context
 * view.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    
    public class PatternFileProductCommandsCreateFileProductCommand : CreateViewWithDialogCmd<ViewModel, FileProductDialogViewModel, FileProductViewModel>
    {
        /// <summary>
        /// Passes the fixed string "AdditionalChildren" to the CreateViewWithDialogCmd base.
        /// </summary>
        public PatternFileProductCommandsCreateFileProductCommand()
          : base(
            "AdditionalChildren")
        {
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = ViewModelService.InitViewModel<FileProductDialogViewModel>(contextViewModel, DialogModelQueryDepth);
            // The value ShowDialog returns is not checked here.
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }
}
