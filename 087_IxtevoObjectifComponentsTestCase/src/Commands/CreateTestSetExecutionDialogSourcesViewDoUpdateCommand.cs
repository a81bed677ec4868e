/*
 * Sends the sources of a test set execution dialog to the AddTestSetExecutionSources operation of
 * the test set execution service. It does this either synchronously through Execute or in the
 * background through BeginExecute. The sources view is the one view model refreshed. When it sits
 * inside an add-sources dialog, that dialog is also passed as an input.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(800)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class CreateTestSetExecutionDialogSourcesViewDoUpdateCommand : ExecuteCmd<CreateTestSetExecutionDialogSourcesViewModel>, IAsyncViewModelCommand
	{
		protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestSetExecutionService"; } }
		protected override string OperationId { get { return "AddTestSetExecutionSources"; } }

		/// <summary>
		/// IsDirty is cleared only after base.Execute returns; if the base throws, the flag stays
		/// set.
		/// </summary>
		public override void Execute(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
			contextViewModel.IsDirty = false;
		}
		
		protected override List<ViewModel> GetViewModelsToRefresh(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
		{
			return new List<ViewModel>() { contextViewModel };
		}

		/// <summary>
		/// Runs base.Execute on a Task.Factory task while IsWorking is true. On failure each inner
		/// exception goes to ErrorProvider and the view stays open; on success the view is closed.
		/// Because base.Execute is called directly, the IsDirty reset in the override above does
		/// not run on this path.
		/// </summary>
		public void BeginExecute(ViewModel contextViewModel, object contextView)
		{
			IsWorking = true;
			var beginExecute = Task.Factory.StartNew(() => { base.Execute((CreateTestSetExecutionDialogSourcesViewModel)contextViewModel, contextView); });
			beginExecute.ContinueWith((c) =>
			{
				if (beginExecute.IsFaulted && beginExecute.Exception != null)
				{
					foreach (var ex in beginExecute.Exception.InnerExceptions)
					{
						ErrorProvider.Instance.AddError(ex);
					}
				}
				else
				{
					ViewModelService.ViewService.CloseView(contextView);
				}
				IsWorking = false;
			});
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
		{
			var inputList = new List<ViewModel>(base.GetInputViewModels(contextViewModel));
			// The null-conditional guards a null context; an add-sources dialog parent is appended
			// after the base inputs.
			if (contextViewModel?.ParentViewModel is AddTestSetExecutionSourcesDialogModel)
				inputList.Add(contextViewModel.ParentViewModel);

			return inputList;
		}
	}
}
