/*
 * Opens a dialog for creating a new Git configuration from the configurations pane. The
 * constructor passes the "GitConfigurations" collection name to the base command. Execute builds a
 * fresh dialog model from the pane model, using the base class's DialogModelQueryDepth, and shows
 * it. The dialog result is ignored here, so saving is left to the dialog's own commands.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command to create a new Git Configuration
    /// </summary>
    [CommandPosition( 300 )]
    public class GitConfigurationsPaneCreateGitConfigurationCommand :
        CreateViewWithDialogCmd<GitConfigurationsPaneModel, GitConfigurationDialogModel,
            GitConfigurationViewModel>
    {
        public GitConfigurationsPaneCreateGitConfigurationCommand() :
            base( "GitConfigurations" )
        {
        }

        /// <inheritdoc/>
        protected override bool GetExecuteAsync( GitConfigurationsPaneModel contextViewModel, GitConfigurationDialogModel inputViewModel )
        {
            return base.GetExecuteAsync( contextViewModel, inputViewModel );
        }

        /// <inheritdoc/>
        public override void Execute( GitConfigurationsPaneModel contextViewModel, object contextView )
        {
            GitConfigurationDialogModel newGitConfigDialogModel =
                ViewModelService.InitViewModel<GitConfigurationDialogModel>( contextViewModel, this.DialogModelQueryDepth );

            ViewModelService.ViewService.ShowDialog( newGitConfigDialogModel, contextView ); 
        }
    }
}
