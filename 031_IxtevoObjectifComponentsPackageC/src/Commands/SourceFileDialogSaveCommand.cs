/*
 * Saves a source file dialog and closes its view, choosing insert or update by whether the entity
 * already exists. BeginExecute runs Execute on a background task and reports failures through
 * ErrorProvider.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using System;
	using System.Threading.Tasks;

	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(600)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write | Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Create)]
	public class SourceFileDialogSaveCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<SourceFileDialogModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		public override void Execute(SourceFileDialogModel contextViewModel, object contextView)
		{
			// The dialog leaves the factory before it is persisted, on both paths.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);
			// A null EntityId means the file has not been stored yet, so it is inserted; otherwise
			// the existing one is updated.
			if (contextViewModel.EntityId == null)
			{
				Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InsertViewModel(contextViewModel, false, null);
			}
			else
			{
				Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModel(contextViewModel, false, null);
			}
			// Cleared only after a successful insert or update; an exception skips this, IsWorking
			// and the close.
			contextViewModel.IsDirty = false;
			base.IsWorking = false;
			Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ViewService.CloseView(contextView);
		}

		public void BeginExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			base.IsWorking = true;
			Task beginExecute = Task.Factory.StartNew(() =>
			{
				Execute((SourceFileDialogModel)(object)contextViewModel, contextView);
			});
			// After any outcome, faults are reported per inner exception and IsWorking is cleared,
			// including when Execute threw before its own reset.
			beginExecute.ContinueWith(c =>
			{
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					foreach (Exception e in beginExecute.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(e);
					}
				}
				base.IsWorking = false;
			});
		}
	}
}
