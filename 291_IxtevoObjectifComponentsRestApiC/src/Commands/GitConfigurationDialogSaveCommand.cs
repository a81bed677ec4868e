/*
 * Saves the Git configuration edited in a dialog. Execute removes the dialog model from the view
 * model factory. It then inserts the model into the parent's "GitConfigurations" collection when
 * it has no entity id, or updates it otherwise, and finally clears its dirty flag and closes the
 * dialog view. BeginExecute runs Execute on a background task. A continuation reports each inner
 * exception of a faulted task and resets IsWorking.
 */
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
    /// <summary>
    /// Saves a Git configuration
    /// </summary>
    [CommandPosition( 600 )]
    [CommandRequiredAccessRight( AccessKind.None )]
    public class GitConfigurationDialogSaveCommand : ViewModelCommand<GitConfigurationDialogModel>, IAsyncViewModelCommand
    {
        /// <inheritdoc/>
        public override void Execute( GitConfigurationDialogModel contextViewModel, object contextView )
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory( contextViewModel );

            // A null EntityId means the configuration has not been stored yet, so it is created
            // rather than updated.
            if ( contextViewModel.EntityId == null )
            {
                ViewModelService.InsertViewModelAndQueryResult<GitConfigurationViewModel>(
                    contextViewModel.ParentViewModel,
                    contextViewModel,
                    "GitConfigurations" );
            }
            else
            {
                ViewModelService.UpdateViewModel( contextViewModel );
            }

            contextViewModel.IsDirty = false;
            IsWorking = false;
            ViewModelService.ViewService.CloseView( contextView );
        }

        public void BeginExecute( ViewModel contextViewModel, object contextView )
        {
            this.IsWorking = true;

            Task task = Task.Factory.StartNew( () =>
                this.Execute( (GitConfigurationDialogModel)contextViewModel, contextView ) );

            // The continuation runs after success and failure alike, so IsWorking is reset either
            // way.
            task.ContinueWith( t =>
            {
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
