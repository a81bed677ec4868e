/*
 * Tests access for the Git configuration in a dialog by calling the "TestGitHubApiConfiguration"
 * operation of the GitHub model service named by the constants. The dialog model is passed as both
 * context and input. BeginExecute sets IsWorking and runs Execute on a background task. Afterwards
 * it reports every inner exception of a faulted task to the error provider before clearing
 * IsWorking.
 */
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Test access to a Git configuration
    /// </summary>
    [CommandPosition( 700 )]
    [CommandRequiredAccessRight( AccessKind.Create | AccessKind.Write )]
    public class GitConfigurationDialogTestConfigurationCommand :
        ViewModelCommand<GitConfigurationDialogModel>, IAsyncViewModelCommand
    {
        private const string ModelServiceId =
            "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHubService";

        private const string OperationId = "TestGitHubApiConfiguration";

        /// <inheritdoc/>
        public override void Execute(GitConfigurationDialogModel contextViewModel, object contextView)
        {
            // Beyond the dialog model itself, no further view models are passed to the operation.
            ViewModelService.ExecuteOperation( ModelServiceId, OperationId, contextViewModel, contextViewModel, new ViewModel[0] );
        }

        /// <inheritdoc/>
        public void BeginExecute( ViewModel contextViewModel, object contextView )
        {
            this.IsWorking = true;

            Task task = Task.Factory.StartNew( () =>
                this.Execute( (GitConfigurationDialogModel)contextViewModel, contextView ) );

            task.ContinueWith( t =>
            {
                // Faults are not rethrown; they surface only through ErrorProvider.
                if ( task.IsFaulted && task.Exception != null )
                {
                    foreach ( var e in task.Exception.InnerExceptions )
                        ErrorProvider.Instance.AddError( e );
                }
                this.IsWorking = false;
            } );
        }
    }
}
