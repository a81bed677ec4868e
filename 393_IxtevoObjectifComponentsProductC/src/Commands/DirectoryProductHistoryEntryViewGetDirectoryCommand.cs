using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// A command that triggers a download of the directory of the selected <see cref="DirectoryProductHistoryEntryViewModel"/>.
	/// </summary>
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class DirectoryProductHistoryEntryViewGetDirectoryCommand : ViewModelCommand<DirectoryProductHistoryEntryViewModel>, IAsyncViewModelCommand
	{
		/// <inheritdoc />
		public override void Execute(DirectoryProductHistoryEntryViewModel contextViewModel, object contextView)
		{
			Services.DirectoryProductService.GetDirectory(contextViewModel.EntityId, contextViewModel, contextView, true, true);
		}

		/// <inheritdoc />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			// Execute runs on a thread-pool task so the caller returns at once; IsWorking stays
			// true until the continuation below clears it.
			var task = System.Threading.Tasks.Task.Factory.StartNew(() => Execute((DirectoryProductHistoryEntryViewModel)contextViewModel, contextView));
			task.ContinueWith(
				(c) =>
				{
					// Faults are reported through the error provider instead of being rethrown, so
					// a failed download never surfaces as an unobserved task exception.
					if (task.IsFaulted && task.Exception is not null)
					{
						foreach (var ex in task.Exception.InnerExceptions)
						{
							ErrorProvider.Instance.AddError(ex);
						}
					}

					// Cleared on every outcome, success or fault, so the command does not stay
					// marked as busy.
					IsWorking = false;
				});
		}

		/// <summary>
		/// Collects a directory entity so it can be handled in a temp file.
		/// </summary>
		/// <param name="contextViewModel">The selected directory.</param>
		/// <returns>The data saved to a temp file.</returns>
		public FileInfoViewModel CollectDirectoryToTempFile(ViewModel contextViewModel)
		{
			// Only the entity id is passed; the returned view model describes the temp file the
			// download service produced.
			return Services.DownloadService.CollectDirectoryToTempFile(contextViewModel.EntityId);
		}
	}
}
