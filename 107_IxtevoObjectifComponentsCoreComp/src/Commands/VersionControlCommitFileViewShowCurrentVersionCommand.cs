/*
 * Shows the current version of a file from a version-control commit. QueryFileViewModel runs the
 * QueryCurrentVersionOfFile operation of GitHubService with the active project and the file view
 * model. Execute passes a non-null result to ShowGitHubFileInVSCode. BeginExecute runs Execute on
 * a background task, keeps IsWorking true until the task ends, and reports each exception the task
 * raises to ErrorProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Threading.Tasks;
using WorkspaceService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Commands to show Version in GitHub
	/// </summary>
	[CommandPositionAttribute(500)]
	[CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class VersionControlCommitFileViewShowCurrentVersionCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.VersionControlCommitFileViewModel>, Ixtevo.RiaFramework.RiaViewModel.IAsyncViewModelCommand
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHubService";
		private const string OperationId = "QueryCurrentVersionOfFile";

		/// <inheritdoc cref="ExecuteCmd{T}.Execute"/>
		public override void Execute(VersionControlCommitFileViewModel contextViewModel, object? contextView)
		{
			// A null result, from either the operation or the type check, ends the command without
			// showing anything.
			var gitHubFileViewModel = this.QueryFileViewModel(contextViewModel);
			if (gitHubFileViewModel == null)
				return;

			Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.GitHubCommandService.ShowGitHubFileInVSCode(gitHubFileViewModel);
		}

		public Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.GitHubFileResultModel? QueryFileViewModel(VersionControlCommitFileViewModel contextViewModel)
		{
			// Using "as" returns null when the operation's result is not a GitHubFileResultModel.
			return Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
				WorkspaceService.GetActiveProject(), contextViewModel, new Ixtevo.RiaFramework.RiaViewModel.ViewModel[0]) as
				   GitHubFileResultModel;
		}

		public void BeginExecute(Ixtevo.RiaFramework.RiaViewModel.ViewModel contextViewModel, object contextView)
		{
			// IsWorking is raised before the task starts so the busy state covers the whole run.
			this.IsWorking = true;

			// The cast runs inside the task, so a wrong view model type faults the task and is
			// reported below.
			var task = Task.Factory.StartNew(() => this.Execute((VersionControlCommitFileViewModel)contextViewModel, contextView));

			// The continuation runs after success or failure alike, so IsWorking is always
			// cleared.
			task.ContinueWith((a) =>
			{
				if (task.IsFaulted && task.Exception != null)
				{
					// Each inner exception is added to ErrorProvider separately, not the wrapping
					// AggregateException.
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
