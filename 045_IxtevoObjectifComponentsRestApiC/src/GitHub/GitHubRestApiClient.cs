/*
 * Wraps an Octokit GitHubClient that is authenticated with a token decrypted from the stored
 * password. It offers repository validation, commit lookup, a file's commit history and file
 * content retrieval. GetCommitVersionOfFileContent chains GetCommit and GetFileContentFromCommit,
 * and GetPreviousCommitOfFile builds on GetAllCommitsForFile.
 */
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
using Octokit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHub
{
    public class GitHubRestApiClient
    {
        private GitHubClient _gitHubClient;
        private string _token;

        public GitHubRestApiClient(GitConfiguration gitConfiguration) : this(gitConfiguration.Url, gitConfiguration.Password)
        {
        }

        public GitHubRestApiClient(string url, string password)
        {
            // GitHub requests carry a product header. Its value comes from the entry or executing
            // assembly, as described for GetProductName below.
            var productHeaderValue = new ProductHeaderValue(GetProductName());
            var uri = new Uri(url);
            // The stored password is decrypted before use, and the decrypted token is what
            // authenticates every request.
            _token = RestApiConfigurationDialogDataService.DecryptData(password);
            _gitHubClient = new GitHubClient(productHeaderValue, uri);
            _gitHubClient.Credentials = new Credentials(_token);
        }

        public async Task<bool> ValidateRepositoryExists(string repositoryName)
        {
            var repos = await _gitHubClient.Repository.GetAllForCurrent();
            if (repos == null)
            {
                return false;
            }
            // FullName is the owner/name form, compared case-insensitively against the given
            // repository name.
            return repos.Any(r => string.Equals(r.FullName, repositoryName, StringComparison.OrdinalIgnoreCase));
        }

        public async Task<string> GetCurrentVersionOfFileContent(long repositoryId, string filePath)
        {
            var fileContents = await _gitHubClient.Repository.Content.GetAllContents(repositoryId, filePath);

            var fileContent = fileContents?.FirstOrDefault();

            if (fileContent == null)
            {
                // An empty or null content list yields an empty string instead of null.
                return string.Empty;
            }

            return fileContent.Content;
        }

        public async Task<string> GetCommitVersionOfFileContent(long repositoryId, string commitId, string filePath)
        {
            var commit = await GetCommit(repositoryId, commitId);

            if (commit == null)
            {
                return string.Empty;
            }

            return await GetFileContentFromCommit(commit, filePath);
        }

        public async Task<GitHubCommit> GetCommit(long repositoryId, string commitId)
        {
            return await _gitHubClient.Repository.Commit.Get(repositoryId, commitId);
        }

        public async Task<IReadOnlyList<GitHubCommit>> GetAllCommitsForFile(long repositoryId, string filePath)
        {
            var request = new CommitRequest
            {
                Path = filePath
            };

            var commits = await _gitHubClient.Repository.Commit.GetAll(repositoryId, request);

            if (commits == null) return null;

            return commits;
        }

        public async Task<GitHubCommit> GetPreviousCommitOfFile(long repositoryId, string commitId, string filePath)
        {
            var commits = await GetAllCommitsForFile(repositoryId, filePath);
            // The loop stops before the last entry so that i + 1 is always valid. For example,
            // with history [c3, c2, c1] and commitId c2 the result is c1. For c1, or an id not in
            // the list, the result is null.
            for (int i = 0; i < commits.Count() - 1; i++)
            {
                if (commits[i].Sha == commitId)
                {
                    return commits[i + 1];
                }
            }
            return null;
        }

        public async Task<string> GetFileContentFromCommit(GitHubCommit commit, string filePath)
        {
            // A commit's Files lists only the files changed in that commit, so content is found
            // only when this commit touched the path. Otherwise an empty string is returned.
            var file = commit.Files.FirstOrDefault(f => f.Filename == filePath);
            if (string.IsNullOrEmpty(file?.RawUrl))
            {
                return string.Empty;
            }

            var fileResponse = await _gitHubClient.Connection.GetRaw(new Uri(file.ContentsUrl), new Dictionary<string, string>());
            // The raw response bytes are decoded as UTF-8 text.
            return Encoding.UTF8.GetString(fileResponse.Body);
        }

        private static string GetProductName()
        {
            var exe = Assembly.GetEntryAssembly();
            if (exe == null)
            {
                exe = Assembly.GetExecutingAssembly();
            }
            // The product name comes from the assembly file's version info with its spaces
            // removed, and "productline" is used when no product name is set.
            var versionInfo = FileVersionInfo.GetVersionInfo(exe.Location);
            if (string.IsNullOrEmpty(versionInfo?.ProductName))
            {
                return "productline";
            }
            else
            {
                return versionInfo.ProductName.Replace(" ", "");
            }
        }
    }
}
