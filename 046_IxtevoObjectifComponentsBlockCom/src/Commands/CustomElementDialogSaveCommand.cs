/*
 * Saves a custom element dialog and closes its view: a model without an EntityId is inserted, and
 * one with an EntityId is updated. For inserts, the parent's type decides where the new element
 * goes: under a block node's Block, under a block view model, or with no parent collection.
 * BeginExecute runs Execute on a background task, reports failures to ErrorProvider and clears
 * IsWorking afterwards.
 */
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// The ViewModelCommand for saving the model with the view data
	/// changed within the view
	/// </summary>
	[CommandRequiredAccessRight(AccessKind.Write)]
	[CommandPosition(800)]
	public class CustomElementDialogSaveCommand : ViewModelCommand<CustomElementDialogModel> , IAsyncViewModelCommand
	{
		public override void Execute(CustomElementDialogModel contextViewModel, 
								 object contextView)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
			if(contextViewModel.EntityId == null)
			{
				// BlockNodeViewModel is tested first. For it, the element goes into its Block's
				// CustomElements collection and the result is queried as a
				// BlockNodeCustomElementViewModel.
				if( contextViewModel.ParentViewModel is BlockNodeViewModel)
				{
					ViewModelService.InsertViewModelAndQueryResult<BlockNodeCustomElementViewModel>(
						( contextViewModel.ParentViewModel as BlockNodeViewModel).Block,
						contextViewModel,
						"CustomElements");
				}
				else if( contextViewModel.ParentViewModel is BlockViewModel)
				{
					ViewModelService.InsertViewModelAndQueryResult<CustomElementViewModel>(
						contextViewModel.ParentViewModel,
						contextViewModel,
						"CustomElements");
				}
				else
				{
					// Without a recognised parent, the model is inserted on its own, with no
					// collection name.
					ViewModelService.InsertViewModelAndQueryResult<CustomElementViewModel>(contextViewModel);
				}
			}
			else
			{
				ViewModelService.UpdateViewModel(contextViewModel);
			}
			contextViewModel.IsDirty = false;
			// IsWorking is cleared here as well, so a direct Execute call without BeginExecute
			// also ends with the flag false.
			this.IsWorking = false;
			ViewModelService.ViewService.CloseView(contextView);
		}

		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			this.IsWorking = true;
			var task = Task.Factory.StartNew(delegate
			                                 {
			                                 	this.Execute( (CustomElementDialogModel) contextViewModel, contextView );
			                                 });
			task.ContinueWith(c =>
			                  {
			                  	if ((task.IsFaulted) && (task.Exception != null))
			                  	{
			                  		foreach (var e in task.Exception.InnerExceptions)
			                  		{
			                  			ErrorProvider.Instance.AddError(e);
			                  		}
			                  	}
			                  	this.IsWorking = false;
			                  });
		}
	}
}
