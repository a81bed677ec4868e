/*
 * Closes the form designer pane and decides whether it may close. CanClose prompts to save when a
 * writable designer has unsaved, valid changes and no true DialogResult. On confirmation it runs
 * the model's FormDesignerWindowSaveCommand and lets the pane close only if that save left
 * DialogResult true. Execute marks the designer as cancelled, removes it from the factory and
 * closes its panes, including the toolbox and properties panes, under a wait cursor.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	///<summary>
	/// Command at a view model with commit.
	///</summary>
	[CommandRequiredAccessRight( AccessKind.Read )]
	[CommandPosition( 1600 )]
	public class FormDesignerWindowClosePaneCommand : ViewModelCommand<FormDesignerWindowModel>
	{
		/// <summary>
		/// Full type name of the save command, used as the key into the view model's Commands.
		/// </summary>
		private static readonly string SaveCommand = typeof( FormDesignerWindowSaveCommand ).FullName;

		public static Action<ViewModel> CloseAction
		{
			get
			{
				return Close;
			}
		}

		public static void Close(ViewModel viewModel)
		{
		}
		public static Predicate<ViewModel> CanClosePredicate
		{
			get
			{
				return CanClose;
			}
		}

		public static bool CanClose(ViewModel dialogModel)
		{
			try
			{
				var viewModel = (FormDesignerWindowModel)dialogModel;

				// Models without write access close at once, without any prompt.
				if( viewModel != null && !viewModel.HasWriteAccessKind )
				{
					return true;
				}

				if( viewModel.IsDirty && !viewModel.IsReadOnly )
				{
					if( !viewModel.DialogResult.HasValue || !viewModel.DialogResult.GetValueOrDefault() )
					{
						// Invalid changes skip the prompt and fall through to return true.
						if( viewModel.IsValid )
						{
							var result = ViewModelService.ViewService.ConfirmOrCancel(
								LocalizationService.Localize( "Dialog_ConfirmQuestion_ConfirmClose" ),
								LocalizationService.Localize( "Dialog_ConfirmCaption_ConfirmClose" ) );

							if( result == DialogResult.OK )
							{
								// When present, the save command runs synchronously; when the
								// save does not complete the pane stays open.
								if( !string.IsNullOrEmpty( SaveCommand ) && viewModel.Commands.ContainsKey( SaveCommand ) )
								{
									viewModel.Commands[SaveCommand].Execute( viewModel, null );
									// The save command sets DialogResult to true only after
									// updating, and its validation early returns leave it at its
									// earlier null or false value, so a rejected save keeps the
									// pane open.
									return viewModel.DialogResult.GetValueOrDefault();
								}
								else
								{
									viewModel.DialogResult = true;
								}
								return true;
							}

							// No closes without saving; Cancel returns false and keeps the pane
							// open.
							return result == DialogResult.No;
						}

						return true;
					}
				}
				return true;
			}
			catch( Exception ex )
			{
				ErrorProvider.Instance.AddError( ex );
				// Any exception, including a failed cast of the model, is reported and blocks
				// closing.
				return false;
			}
		}

        public override void Execute( FormDesignerWindowModel contextViewModel, object contextView )
        {
            CloseDesigner( contextViewModel );
        }
        
        private static void CloseDesigner( FormDesignerWindowModel contextViewModel )
        {
            // The wait cursor is reset in finally even if closing throws.
            ViewModelService.CursorService.StronglyOverrideCursor( CursorState.Wait, typeof( ViewModel ) );

            try
            {
                contextViewModel.DialogResult = false;
                ViewModelFactory.RemoveViewModelInstanceFromFactory( contextViewModel );

                //close everything connected directly to a form (this includes the toolbox and the properties pane registrations) 
                PaneService.ClosePanesInDocumentContentHost( contextViewModel );

                //close the unregistered toolbox 
                PaneService.ClosePanesInDocumentContentHost( contextViewModel.ToolboxPane );

                //close the unregistered properties pane 
                PaneService.ClosePanesInDocumentContentHost( contextViewModel.PropertiesPane );
            }
            catch( Exception e )
            {
                ErrorProvider.Instance.AddError( e );
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }


	}
}
