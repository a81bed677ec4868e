/*
 * Saves a form edit dialog and replaces it in the same window with a fresh dialog model.
 * SaveDialogAndInitNew runs the DialogService operation InsertAndInitViewData with the old model
 * and its parent, then attaches the new model to the same parent. Execute copies static dialog
 * data across, rebinds the window and focuses the first element. BeginExecute runs this on a
 * background task, and the command needs Create access.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	///<summary>
	/// Command at a view model with commit.
	///</summary>
	[CommandRequiredAccessRight( AccessKind.Create )]
	[CommandPosition( 500 )]
	public class FormEditDialogSaveAndNewCommand : ViewModelCommand<FormEditDialogModel>, IAsyncViewModelCommand
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		private const string OperationId = "InsertAndInitViewData";

		public override void Execute( FormEditDialogModel contextViewModel, object contextView )
		{
			var parentViewModels = new List<ViewModel>();
			if( contextViewModel.ParentViewModel != null )
			{
				parentViewModels.Add( contextViewModel.ParentViewModel );
			}

			// The old model is removed from the factory only at the end, after its data has been
			// copied and the window has switched to the new model.
			var newViewModel = this.SaveDialogAndInitNew( contextViewModel );
			DialogSaveAndNewService.CopyStaticDialogData( contextViewModel, newViewModel );
			PaneService.ChangeWindowDataContext( contextViewModel, newViewModel );
			PaneService.FocusFirstElement( newViewModel );
			ViewModelFactory.RemoveViewModelInstanceFromFactory( contextViewModel );
		}

		///<summary>
		/// Saves a form edit dialog view model and initializes a new bare view model
        /// based on info of the saved view model
		///</summary>
		public FormEditDialogModel SaveDialogAndInitNew( FormEditDialogModel contextViewModel )
		{
			var parentViewModels = new List<ViewModel>();
			if( contextViewModel.ParentViewModel != null )
			{
				parentViewModels.Add( contextViewModel.ParentViewModel );
			}
			// The parent list holds one entry when a parent exists and is empty otherwise; the
			// operation result is cast with as.
			var newViewModel = ViewModelService.ExecuteOperation( ModelServiceId, OperationId, contextViewModel, contextViewModel, parentViewModels ) as FormEditDialogModel;
			newViewModel.SetParentViewModel( contextViewModel.ParentViewModel );
			return newViewModel;
		}

		public void BeginExecute( ViewModel contextViewModel, object contextView )
		{
			this.IsWorking = true;

			// Exceptions from the background Execute are reported one inner exception at a time by
			// the continuation.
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
			// Besides the base checks, the context model itself must grant Create access.
			return
				base.CanExecute( contextViewModel ) &&
				contextViewModel.HasAccessKind( AccessKind.Create );
		}
	}
}
