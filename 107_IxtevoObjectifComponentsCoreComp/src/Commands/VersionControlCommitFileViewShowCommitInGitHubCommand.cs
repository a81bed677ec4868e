/*
 * Opens the GitHub commit of a version-control file. QueryCommitUrl sends the revision point id,
 * parsed as a long, to the QueryCommitUrl operation of GitHubService, and Execute passes the
 * returned string to Process.Start. Nothing happens when there is no revision point or the
 * returned URL is empty.
 */
using System.Diagnostics;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using WorkspaceService = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WorkspaceService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Commands to show Version in GitHub
	/// </summary>
	[CommandPositionAttribute(1000)]
	[CommandRequiredAccessRightAttribute(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	public class VersionControlCommitFileViewShowCommitInGitHubCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.VersionControlCommitFileViewModel>
	{
		private const string ModelServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHubService";
		private const string OperationId = "QueryCommitUrl";

		/// <inheritdoc cref="ExecuteCmd{T}.Execute"/>
		public override void Execute(VersionControlCommitFileViewModel contextViewModel, object? contextView)
		{
			var commitInfoResult = this.QueryCommitUrl(contextViewModel);
			// Covers both a null result and a null or empty URL.
			if (string.IsNullOrEmpty(commitInfoResult?.StringResult))
				return;

			Process.Start(commitInfoResult.StringResult);
		}

		public ResultViewModel? QueryCommitUrl(VersionControlCommitFileViewModel contextViewModel)
		{
			// A file without a revision point yields null, which Execute treats as nothing to
			// open.
			if (contextViewModel.RevisionPointId == null)
				return null;

			ResultViewModel newResult = new ResultViewModel();
			// The revision id must be a decimal integer within long range; an id such as "12a"
			// makes long.Parse throw.
			newResult.LongResult = long.Parse(contextViewModel.RevisionPointId.Id);
			newResult.InitNew();

			// The result model that carries the id is sent as the operation's input; a result of
			// any other type becomes null.
			return Ixtevo.RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
				WorkspaceService.GetActiveProject(), newResult, new Ixtevo.RiaFramework.RiaViewModel.ViewModel[0]) as
				   ResultViewModel;
		}
	}
}
