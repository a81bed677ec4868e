/*
 * Creates a new element group under a pattern by initialising an empty element group dialog from
 * the pattern and showing it.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(100)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup")]
    public class PatternReplicationCommandsCreateElementGroupCommand : CreateViewWithDialogCmd<ViewModel, ElementGroupDialogModel, ElementGroupViewModel>
    {
        #region Constructors

        /// <summary>
        /// AdditionalChildren is the same collection name that ElementGroupDialogSaveCommand
        /// inserts new groups into.
        /// </summary>
        public PatternReplicationCommandsCreateElementGroupCommand()
            : base("AdditionalChildren")
        { }

        #endregion Constructors

        #region ViewModelCommand overrides

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This override only initialises the dialog model from the pattern and shows it.
            // Storing the new group is left to the dialog's own save commands.
            ElementGroupDialogModel viewModel = ViewModelService.InitViewModel<ElementGroupDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(viewModel, contextView);
        }        

        protected override bool GetExecuteAsync(ViewModel contextViewModel, ElementGroupDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        #endregion ViewModelCommand overrides
    }
}
