/*
 * Compares a version-control commit file with its current version. Execute sends the active
 * project and the file view model to the CompareFileToCurrentVersion operation and passes the
 * comparison result to CompareGitHubFilesInVSCode. BeginExecute runs Execute on a background task
 * and keeps IsWorking true until that task ends, successfully or not. Each exception the task
 * raises is reported to ErrorProvider.
 */
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using WorkspaceService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Compare the file with the version in the current version. 
	/// </summary>
	[CommandPositionAttribute(700)]
	[CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class VersionControlCommitFileViewCompareToCurrentVersionCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.VersionControlCommitFileViewModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHubService";
		private const string OperationId = "CompareFileToCurrentVersion";

		/// <inheritdoc cref="ExecuteCmd{T}.Execute"/>
		public override void Execute(VersionControlCommitFileViewModel contextViewModel, object? contextView)
		{
			// Using "as" turns a null result or a result of another type into null instead of
			// throwing.
			var gitHubFileCompareResultModel = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
				WorkspaceService.GetActiveProject(), contextViewModel, new Ixtevo.RiaFramework.RiaViewModel.ViewModel[0]) as
				   GitHubFileCompareResultModel;
			// Without a comparison result the command ends quietly and shows nothing.
			if (gitHubFileCompareResultModel == null)
				return;

			Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GitHubCommandService.CompareGitHubFilesInVSCode(gitHubFileCompareResultModel);
		}

		public void BeginExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// IsWorking is set before the task starts so the busy state covers the whole run.
			this.IsWorking = true;

			// The cast happens inside the task, so a wrong view model type faults the task and is
			// reported by the continuation below.
			var task = Task.Factory.StartNew(() => this.Execute((VersionControlCommitFileViewModel)contextViewModel, contextView));

			// The continuation runs whether the task succeeds or faults, so IsWorking is always
			// reset.
			task.ContinueWith((a) =>
			{
				if (task.IsFaulted && task.Exception != null)
				{
					// Each inner exception of the task's AggregateException is added on its own.
					foreach (var exception in task.Exception.InnerExceptions)
					{
						Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
					}
				}

				this.IsWorking = false;
			});
		}
	}
}
