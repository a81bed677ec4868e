using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	///<summary>
	/// Command at a view model with commit.
	///</summary>
	[CommandRequiredAccessRight( AccessKind.Create | AccessKind.All )]
	[CommandPosition( 600 )]
	public class FormEditDialogSaveCommand : ViewModelCommand<FormEditDialogModel>, IAsyncViewModelCommand
	{
        /// <summary>
        /// Clearing IsDirty before closing keeps any close check from prompting about unsaved
        /// changes. The dialog closes with true, on which the edit and create commands save it.
        /// </summary>
        public override void Execute( FormEditDialogModel contextViewModel, object contextView )
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory( contextViewModel );
            contextViewModel.IsDirty = false;
            this.IsWorking = false;
            ViewService.CloseView( contextView, true );
        }

        public void BeginExecute( ViewModel contextViewModel, object contextView )
        {
            this.IsWorking = true;

            // Errors from the background task are collected in the continuation and sent to the
            // error provider.
            var task = Task.Factory.StartNew( () => this.Execute( (FormEditDialogModel)contextViewModel, contextView ) );

            task.ContinueWith( b =>
            {
                if( task.IsFaulted && task.Exception != null )
                {
                    foreach( var ex in task.Exception.InnerExceptions )
                    {
                        ErrorProvider.Instance.AddError( ex );
                    }
                }

                this.IsWorking = false;
            } );
        }

		
		public override bool CanExecute( FormEditDialogModel contextViewModel )
		{
			// A read-only dialog cannot be saved.
			return base.CanExecute(contextViewModel) && !contextViewModel.IsReadOnly;
		}
	}
}
