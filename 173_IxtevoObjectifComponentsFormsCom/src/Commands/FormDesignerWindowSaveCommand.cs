/*
 * Saves the form designer model after rejecting multiple bindings or multiple data extensions.
 * Execute reports a localized warning and stops at the first rejection. Otherwise it pushes the
 * model through UpdateViewModelAndQueryResult, clears IsDirty and sets DialogResult to true, which
 * the close pane command reads after running this save. BeginExecute runs Execute on a background
 * task, and the command is enabled only while the model is not read-only.
 */
using System;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	///<summary>
	/// Command at a view model with commit.
	///</summary>
	[CommandRequiredAccessRight( AccessKind.All )]
	[CommandPosition( 1500 )]
	public class FormDesignerWindowSaveCommand : ViewModelCommand<FormDesignerWindowModel>, IAsyncViewModelCommand
	{
        private const bool DisableMultipleBindings = true;
        private const bool DisableMultipleDataExtensions = true;

		public override void Execute( FormDesignerWindowModel contextViewModel, object contextView )
		{
			try
			{
				// The model's IsWorking flag is cleared in finally, also on both early validation
				// returns and on exceptions.
				contextViewModel.IsWorking = true;

                BindingViewModel bindingViewModel;
                RequestedDataExtensionData requestedDataExtensionData;
                FormControlViewModel formControl;

                if( contextViewModel.HasMultipleBindings( out bindingViewModel ) && bindingViewModel != null )
                {
                    OutputProvider.Instance.AddMessage( MessageType.Warning, LocalizationService.BuildMessage( "FormDesignerWindow_Validation_MultipleBindingNotAllowed", bindingViewModel.Name ) 
                        );
                    return;
                }

                if( contextViewModel.HasMultipleDataExtensions( out requestedDataExtensionData, out formControl ) && requestedDataExtensionData != null )
                {
                    OutputProvider.Instance.AddMessage( MessageType.Warning,
                        LocalizationService.BuildMessage( "FormDesignerWindow_Validation_MultipleDataExtensionNotAllowed", formControl.GetLocalizedControlName() ) );
                    return;
                }

                // IsDirty and DialogResult change only after the update call returns; if it
                // throws, they keep their prior values.
                ViewModelService.UpdateViewModelAndQueryResult( contextViewModel, contextViewModel );
			    contextViewModel.IsDirty = false;
				contextViewModel.DialogResult = true;
			}
			finally
			{
				contextViewModel.IsWorking = false;
			}
		}

		public void BeginExecute( ViewModel contextViewModel, object contextView )
		{
			// This is the command's own IsWorking, separate from the model's flag that Execute
			// sets.
			this.IsWorking = true;

			var task = Task.Factory.StartNew( () => this.Execute( (FormDesignerWindowModel)contextViewModel, contextView ) );

			task.ContinueWith( b =>
			{
				// A faulted task carries an AggregateException; each inner exception is reported,
				// and IsWorking is then cleared in every case.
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

		public override bool CanExecute( FormDesignerWindowModel contextViewModel )
		{
			return !contextViewModel.IsReadOnly;
		}
	}
}
