/*
 * Opens one repository file, or a pair of files for comparison, in the external editor started
 * through ShellExecuteService. Each file is described by a result model whose ServerTempFilePath
 * points to content on the server. Before launching, that content is copied into a local temp file
 * keyed by repository id, commit id and file path, and an existing local copy with the same key is
 * reused instead of being downloaded again. Local paths are wrapped in double quotes so that a
 * path with spaces stays one command-line argument.
 */
using System.IO;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Helpers;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class GitHubCommandService
    {
	    public static void ShowGitHubFileInVSCode(GitHubFileResultModel gitHubFileModel)
	    {
		    // A null model or an empty server path means there is nothing to show, so the call
		    // silently does nothing.
		    if (string.IsNullOrEmpty(gitHubFileModel?.ServerTempFilePath))
			    return;

		    var arg = ShellExecuteService.CreatePathWithDoubleQuotes(GetOrCreateClientTempFile(gitHubFileModel));
		    ShellExecuteService.ShellExecuteOpenWithVSCode(arg);
	    }

        public static void CompareGitHubFilesInVSCode(GitHubFileCompareResultModel compareResultModel)
        {
	        var olderServerTempFilePath = compareResultModel?.OlderFile?.ServerTempFilePath;
	        var newerServerTempFilePath = compareResultModel?.NewerFile?.ServerTempFilePath;
			// Both sides are required, and if either is missing nothing is opened.
			if (string.IsNullOrEmpty(olderServerTempFilePath) || string.IsNullOrEmpty(newerServerTempFilePath))
		        return;
            
			var olderClientTempFilePath = ShellExecuteService.CreatePathWithDoubleQuotes(GetOrCreateClientTempFile(compareResultModel.OlderFile));
	        var newerClientTempFilePath = ShellExecuteService.CreatePathWithDoubleQuotes(GetOrCreateClientTempFile(compareResultModel.NewerFile));

	        ShellExecuteService.ShellExecuteCompareWithVSCode(olderClientTempFilePath, newerClientTempFilePath);
        }

        private static string GetOrCreateClientTempFile(GitHubFileResultModel gitHubFileModel)
        {
	        string tempFilePath;
            if (!TempFileExists(gitHubFileModel, out var existingTempFilePath))
            { 
                tempFilePath = CreateTempFile(gitHubFileModel);

                var conversationData = ViewModelService.StartConversation(ConversationMode.ReadWrite);
                try
                {
                    using (var fileStream = new FileStream(tempFilePath, FileMode.Open))
                    {
                        ViewModelService.GetLargeData(fileStream, gitHubFileModel.ServerTempFilePath, conversationData);    
                    }
                }
                catch
                {
                    // Removes the partly written file before rethrowing. Otherwise the next call
                    // would find it by its key and reuse the incomplete content.
                    File.Delete(tempFilePath);
                    throw;
                }
            }
            else
            {
                tempFilePath = existingTempFilePath;
            }

	        return tempFilePath;
        }

        private static bool TempFileExists(GitHubFileResultModel gitHubFileModel, out string existingTempFilePath)
        {
            // RepositoryId is held as a string and parsed here, so a non-numeric value throws
            // FormatException.
            return GitHubTempFileHelper.TempFileExists(long.Parse(gitHubFileModel.RepositoryId), gitHubFileModel.CommitId, gitHubFileModel.GitHubFilePath, out existingTempFilePath);
        }

        private static string CreateTempFile(GitHubFileResultModel gitHubFileModel)
        {
            return GitHubTempFileHelper.CreateTempFile(long.Parse(gitHubFileModel.RepositoryId), gitHubFileModel.CommitId, gitHubFileModel.GitHubFilePath, string.Empty);
        }
    }
}
