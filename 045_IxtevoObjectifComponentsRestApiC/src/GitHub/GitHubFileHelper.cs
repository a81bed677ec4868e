/*
 * Produces a server-side temp file that holds a GitHub file's content at a chosen version, and
 * returns metadata about that file. The public overload taking view data checks its inputs and
 * resolves the commit through the revision point. It then calls the second overload. That overload
 * stores the per-call state in fields, loads the Git configuration for the repository, and picks a
 * commit SHA according to the requested version. It reuses a cached temp file when one exists, and
 * otherwise downloads the content and writes it. The private helpers read those fields, so they
 * only work after the second overload has set them.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Helpers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHub
{
    public class GitHubFileHelper
    {
        /// <summary>
        /// Overwritten at the start of each call to the second overload and read by
        /// GetCommitIdForFileVersion and CreateGitHubFileResult.
        /// </summary>
        private RiaSession _session;
        private long _repositoryId;
        private string _repositoryName;
        private string _commitId;
        private string _filePath;
        private GitHubFileVersion _fileVersion;
        private Project _activeProject;


        public GitHubFileResultData GetOrCreateTempFileWithGitHubFileContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
             GitHubFileVersion fileVersion)
        {
            var activeProject = contextEntity as Project;
            if (activeProject == null)
            {
                throw new ArgumentException("contextEntity must be of type Project");
            }

            // Only the first input view data is used, and it must be a commit file view data.
            var vcFileViewData = inputViewDatas.FirstOrDefault() as VersionControlCommitFileViewData;
            if (vcFileViewData == null)
            {
                throw new ArgumentException("inputViewData must be of type VersionControlCommitFileViewData");
            }

            var revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, vcFileViewData.RevisionPointId);
            if (revisionPoint.VersionControlCommit == null)
            {
                throw new ArgumentException("revisionPoint must have a VersioncontrolCommit");
            }

            return GetOrCreateTempFileWithGitHubFileContent(session, revisionPoint.VersionControlCommit, vcFileViewData, fileVersion, activeProject);
        }

        public GitHubFileResultData GetOrCreateTempFileWithGitHubFileContent(RiaSession session, VersionControlCommit versionControlCommit, VersionControlCommitFileViewData versioncontrolCommitFileViewData,
            GitHubFileVersion fileVersion, Project activeProject)
        {
            _session = session;
            // The stored repository id must be numeric, because long.Parse throws on any other
            // text.
            _repositoryId = long.Parse(versionControlCommit.RepositoryId);
            _repositoryName = versionControlCommit.RepositoryName;
            _commitId = versionControlCommit.CommitId;
            _filePath = versioncontrolCommitFileViewData.FilePath;
            _fileVersion = fileVersion;
            _activeProject = activeProject;

            var gitConfiguration = GitConfigurationHelper.GetGitConfiguration(_session, _activeProject, _repositoryName);
            if (gitConfiguration == null)
            {
                // Errors are raised as "_MESSAGE_|key|argument" strings that carry the message key
                // and its argument.
                throw new Exception($"_MESSAGE_|GitHub_Exception_NoGitConfigurationForRepository|{_repositoryName}");
            }

            var gitHubRestApiClient = new GitHubRestApiClient(gitConfiguration);

            var resultCommitId = GetCommitIdForFileVersion(gitHubRestApiClient);

            if (string.IsNullOrEmpty(resultCommitId))
            {
                throw new Exception($"_MESSAGE_|GitHub_Exception_NoCommitFoundForCommitFileVersion|{_filePath}");
            }

            // A temp file already written for the same repository, commit and path is returned
            // without calling GitHub again.
            if (GitHubTempFileHelper.TempFileExists(_repositoryId, resultCommitId, _filePath, out string tempFilePath))
            {
                return CreateGitHubFileResult(resultCommitId, tempFilePath);
            }

            // The async call is awaited synchronously with Result, so this method blocks until
            // GitHub responds.
            var fileContent = gitHubRestApiClient.GetCommitVersionOfFileContent(_repositoryId, resultCommitId, _filePath).Result;

            var serverTempFilePath = GitHubTempFileHelper.CreateTempFile(_repositoryId, resultCommitId, _filePath, fileContent);

            return CreateGitHubFileResult(resultCommitId, serverTempFilePath);
        }

        private string GetCommitIdForFileVersion(GitHubRestApiClient restApiClient)
        {
            switch (_fileVersion)
            {
                case GitHubFileVersion.Current:
                    // The code treats the first commit in the file's history as the latest one.
                    var commits = restApiClient.GetAllCommitsForFile(_repositoryId, _filePath).Result;
                    if (commits == null || commits.Count == 0 || commits[0] == null)
                    {
                        throw new Exception($"_MESSAGE_|GitHub_Exception_FileDoesNotExistInCurrentVersionOfRepository|{_filePath}");
                    }
                    var latestCommitId = commits[0].Sha;
                    // If the latest commit touching the file removed it, the file does not exist
                    // in the current version and an error is raised instead of returning that SHA.
                    if (restApiClient.GetCommit(_repositoryId, latestCommitId).Result.Files.Any(f => f.Filename == _filePath && f.Status == "removed"))
                    {
                        throw new Exception($"_MESSAGE_|GitHub_Exception_FileDoesNotExistInCurrentVersionOfRepository|{_filePath}");
                    }
                    return latestCommitId;
                case GitHubFileVersion.Commit:
                    return _commitId;
                case GitHubFileVersion.PreviousCommit:
                    // Looks up the commit that comes after the stored commit in the file's history
                    // list. A null result means the stored commit is the last entry in that list,
                    // and an error is raised.
                    var commit = restApiClient.GetPreviousCommitOfFile(_repositoryId, _commitId, _filePath).Result;
                    if (commit == null)
                    {
                        throw new Exception($"_MESSAGE_|GitHub_Exception_CommitFileHasNoPreviousCommit|{_filePath}");
                    }
                    return commit.Sha;
                default:
                    // Any other enum value gives null, which the caller turns into the "no commit
                    // found" exception.
                    return null;
            }
        }

        private GitHubFileResultData CreateGitHubFileResult(string operationCommitId, string tempFilePath)
        {
            // The name is the last path segment, e.g. "src/app/Main.cs" gives "Main.cs". The size
            // is read from the temp file on disk, so that file must already exist.
            return new GitHubFileResultData
            {
                RepositoryId = _repositoryId.ToString(),
                CommitId = operationCommitId,
                ServerTempFilePath = tempFilePath,
                GitHubFilePath = _filePath,
                Name = _filePath.Split('/').Last(),
                FileSizeInBytes = new FileInfo(tempFilePath).Length
            };
        }
    }
}
