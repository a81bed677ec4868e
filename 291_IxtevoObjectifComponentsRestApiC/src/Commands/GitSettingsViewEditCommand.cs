/*
 * Opens the edit dialog for a Git configuration. Execute queries the dialog model for the given
 * configuration and shows it, switching it to read-only first when write access is missing. This
 * lets the same dialog serve both viewing and editing.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Command to edit a Git configuration
    /// </summary>
    [CommandPosition( 500 )]
    public class GitSettingsViewEditCommand :
        UpdateViewWithDialogCmd<GitConfigurationViewModel, GitConfigurationDialogModel>
    {
        /// <inheritdoc/>
        protected override bool GetExecuteAsync(GitConfigurationViewModel contextViewModel, GitConfigurationDialogModel inputViewModel )
        {
            return base.GetExecuteAsync( contextViewModel, inputViewModel );
        }
        public override void Execute(GitConfigurationViewModel contextViewModel, object contextView)
        {
            GitConfigurationDialogModel dialogModel = QueryDialog(contextViewModel);
            // Without write access the dialog still opens, but only for viewing.
            if ( !dialogModel.HasWriteAccessKind )
            {
                dialogModel.IsReadOnly = true;
            }
            ViewModelService.ViewService.ShowDialog( dialogModel, contextView );

            return;
        }
    }
}
