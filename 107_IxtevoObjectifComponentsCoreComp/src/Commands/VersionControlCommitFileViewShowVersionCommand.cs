/*
 * Shows the version of a file as it was in its commit. QueryFileViewModel runs the
 * QueryCommitVersionOfFile operation of GitHubService with the active project and the file view
 * model, and Execute passes a non-null result to ShowGitHubFileInVSCode. BeginExecute wraps
 * Execute in a background task in the same way as the current-version command.
 */
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using WorkspaceService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Commands to show Version in GitHub
	/// </summary>
	[CommandPositionAttribute(400)]
	[CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class VersionControlCommitFileViewShowVersionCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.VersionControlCommitFileViewModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHubService";
		private const string OperationId = "QueryCommitVersionOfFile";

		/// <inheritdoc cref="ExecuteCmd{T}.Execute"/>
		public override void Execute(VersionControlCommitFileViewModel contextViewModel, object? contextView)
		{
			// Nothing is shown when the query returns null or a model of another type.
			var gitHubFileViewModel = this.QueryFileViewModel(contextViewModel);
			if (gitHubFileViewModel == null)
				return;

			Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GitHubCommandService.ShowGitHubFileInVSCode(gitHubFileViewModel);
		}

		public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.GitHubFileResultModel? QueryFileViewModel(VersionControlCommitFileViewModel contextViewModel)
		{
			// Only the operation id differs from the current-version command: this asks for the
			// file as of the commit.
			return Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
				WorkspaceService.GetActiveProject(), contextViewModel, new Ixtevo.RiaFramework.RiaViewModel.ViewModel[0]) as
				   GitHubFileResultModel;
		}

		public void BeginExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// IsWorking stays true from here until the continuation runs.
			this.IsWorking = true;

			// Execute runs on a thread-pool task, so a failed cast or a failed operation faults
			// the task instead of throwing to the caller.
			var task = Task.Factory.StartNew(() => this.Execute((VersionControlCommitFileViewModel)contextViewModel, contextView));

			task.ContinueWith((a) =>
			{
				if (task.IsFaulted && task.Exception != null)
				{
					// Every inner exception of a faulted task is reported, and IsWorking is reset
					// afterwards whether or not the task failed.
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
