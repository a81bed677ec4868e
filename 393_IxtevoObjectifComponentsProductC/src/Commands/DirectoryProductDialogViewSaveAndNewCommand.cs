using System.Threading.Tasks;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	/// <summary>
	/// Saves Directory-ViewModel and creates a new ViewModel
	/// </summary>
	[CommandPosition(1100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class DirectoryProductDialogViewSaveAndNewCommand
		: ViewModelCommand<DirectoryProductDialogViewModel>, IAsyncViewModelCommand
	{
		/// <summary>
		/// These constants are not referenced anywhere in this class; the save-and-new work goes
		/// through ExecuteSaveAndNewAction.
		/// </summary>
		private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";
		private const string OperationId = "InsertAndInitViewData";

		/// <inheritdoc />
		public override void Execute(DirectoryProductDialogViewModel contextViewModel, object contextView)
		{
			// Ensure new default working folder path is calculated before saved-n-new
			contextViewModel.DefaultWorkingFolderPath = contextViewModel.CalculatedDefaultWorkingFolderPath;

			// Returns the freshly initialised dialog view model that replaces the current one in
			// the same window.
			var newDialogViewModel = contextViewModel.ExecuteSaveAndNewAction<DirectoryProductDialogViewModel, DirectoryProductViewModel>();

			// only change if both have the same type! that is not allways the case!
			WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogViewModel);
			// Focus moves to the new view model so the user can type the next entry at once.
			WpfViewService.PaneService.FocusFirstElement(newDialogViewModel);
		}

		/// <summary>
		/// Gets the name of the owner collection.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		public string GetOwnerCollectionName(ViewModel contextViewModel)
		{
			// Compares the full type name as a string, so a subclass of DirectoryProductViewModel
			// gets AdditionalChildren. A null context view model also gets AdditionalChildren.
			return contextViewModel?.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel"
				? nameof(DirectoryProductViewModel.SubDirectoryProducts)
				: nameof(DirectoryProductDialogViewModel.AdditionalChildren);
		}

		/// <inheritdoc />
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			// IsWorking stays true until the continuation below runs, whether the task succeeded
			// or faulted.
			IsWorking = true;

			var task = Task.Factory.StartNew(() => Execute((DirectoryProductDialogViewModel)contextViewModel, contextView));

			task.ContinueWith((c) =>
			{
				// Exceptions thrown by Execute are only seen here; each inner exception is
				// reported separately, and IsWorking is cleared either way.
				if (task.IsFaulted && task.Exception != null)
				{
					foreach (var ex in task.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(ex);
					}
				}
				IsWorking = false;
			});
		}
	}
}
