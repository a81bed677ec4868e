/*
 * Routes GitHub commands by operation id to handlers that test a repository configuration, load a
 * file's current or commit version into a temporary file, pair both versions for comparison, or
 * look up a commit's web URL. The configuration test works on the dialog data it receives. It
 * resets that object, asks the GitHub client whether the named repository exists, writes a
 * "_MESSAGE_|key|params" status string and a success flag onto the same object, and returns it.
 * The file queries pass a version selector to GitHubFileHelper. The commit URL query goes from a
 * revision point to its commit, then to the project's git configuration for that repository, then
 * to the client.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHub;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Octokit;
using System;
using System.Collections.Generic;
using System.Linq;
using Project = Ixtevo.Objectif.Components.EntityComponent.Entities.Project;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
    public class GitHubService : IModelService
    {
        /// <summary>
        /// Matching on the operation id is exact and case-sensitive. An unknown id throws instead
        /// of returning null, so a null result can only come from a handler; QueryCommitUrl returns
        /// null when the commit is not found.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            switch (operationId)
            {
                case "TestGitHubApiConfiguration":
                    result = TestGitHubApiConfiguration(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryCurrentVersionOfFile":
                    result = QueryCurrentVersionOfFile(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryCommitVersionOfFile":
                    result = QueryCommitVersionOfFile(session, contextEntity, inputViewDatas, filter);
                    break;
                case "CompareFileToCurrentVersion":
                    result = CompareFileToCurrentVersion(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryCommitUrl":
                    result = QueryCommitUrl(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        /// <summary>
        /// Tests the given GitHubApiConfiguration
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas">GitConfigurationDialogData</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public ViewData TestGitHubApiConfiguration(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is read. An empty sequence, or a first item of
            // another type, gives null here and leads to the ArgumentException.
            GitConfigurationDialogData gitConfigurationDialogData = inputViewDatas.FirstOrDefault() as GitConfigurationDialogData;
            if (gitConfigurationDialogData == null)
            {
                throw new ArgumentException("inputViewData must be of type GitConfigurationDialogData");
            }

            //Reset values
            gitConfigurationDialogData.ConfigurationTestSucceeded = false;
            // The flag and status are cleared before the test runs, so a reused dialog object
            // never keeps the result of an earlier test.
            gitConfigurationDialogData.OperationStatus = string.Empty;

            try
            {
                // The client is given the password in encrypted form, so the plain password from
                // the dialog is encrypted first.
                string encryptedPassword = RestApiConfigurationDialogDataService.EncryptData(gitConfigurationDialogData.Password);
                GitHubRestApiClient gitHub = new GitHubRestApiClient(gitConfigurationDialogData.Url, encryptedPassword);

                // Result blocks until the check finishes. A failure surfacing from the task
                // usually arrives wrapped, which is why the general catch below unwraps inner
                // exceptions.
                if (!gitHub.ValidateRepositoryExists(gitConfigurationDialogData.Name).Result)
                {
                    // A name containing '/' is taken as a full owner/repository path that was
                    // simply not found. Without '/', the message hints that the path itself may be
                    // wrong. For example, "octo/app" gives the No_Matching_Repository key and
                    // "app" gives Possible_Wrong_Repository_Path.
                    string key = gitConfigurationDialogData.Name.Contains("/") ? "GitConfigurationDialog_Test_No_Matching_Repository" : "GitConfigurationDialog_Test_Possible_Wrong_Repository_Path";
                    SetConfigurationTestFailed(gitConfigurationDialogData, key, gitConfigurationDialogData.Name);
                }
                else
                {
                    SetConfigurationTestSucceeded(gitConfigurationDialogData, "GitConfigurationDialog_Test_Success");
                }
            }
            catch (AuthorizationException)
            {
                // An AuthorizationException caught directly maps to the authentication failure
                // key, with no parameters.
                SetConfigurationTestFailed(gitConfigurationDialogData, "GitConfigurationDialog_Test_Auth_Failure");
            }
            catch (Exception ex)
            {
                // Every other exception goes to the overload that inspects inner exceptions to
                // choose a key and message.
                SetConfigurationTestFailed(gitConfigurationDialogData, ex);
            }

            // The returned view data is the same instance that came in, now carrying the test
            // outcome.
            return gitConfigurationDialogData;
        }

        public ViewData QueryCurrentVersionOfFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return new GitHubFileHelper().GetOrCreateTempFileWithGitHubFileContent(session, contextEntity, inputViewDatas, GitHubFileVersion.Current);
        }

        public ViewData QueryCommitVersionOfFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return new GitHubFileHelper().GetOrCreateTempFileWithGitHubFileContent(session, contextEntity, inputViewDatas, GitHubFileVersion.Commit);
        }

        public ViewData CompareFileToCurrentVersion(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The commit version becomes the older file and the current version the newer one.
            // Each side uses its own helper instance and makes its own retrieval.
            return new GitHubFileCompareResultData
            {
                OlderFile = new GitHubFileHelper().GetOrCreateTempFileWithGitHubFileContent(session, contextEntity, inputViewDatas, GitHubFileVersion.Commit),
                NewerFile = new GitHubFileHelper().GetOrCreateTempFileWithGitHubFileContent(session, contextEntity, inputViewDatas, GitHubFileVersion.Current)
            };
        }

        public ViewData QueryCommitUrl(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The project is needed to find the git configuration for the commit's repository.
            Project project = contextEntity as Project;
            if (project == null)
            {
                throw new ArgumentException("contextEntity must be of type Project");
            }

            ResultViewData revisionPointInformation = inputViewDatas.FirstOrDefault() as ResultViewData;
            if (revisionPointInformation == null)
            {
                throw new ArgumentException("inputViewData must be of type VersionControlCommitFileViewData");
            }

            // LongResult carries the id of the revision point to load.
            RevisionPoint revisionPoint = EntityService.QueryEntity<RevisionPoint>(session, revisionPointInformation.LongResult);
            if (revisionPoint.VersionControlCommit == null)
            {
                throw new ArgumentException("revisionPoint must have a VersioncontrolCommit");
            }

            var repositoryName = revisionPoint.VersionControlCommit.RepositoryName;
            var repositoryId = revisionPoint.VersionControlCommit.RepositoryId;
            var commitId = revisionPoint.VersionControlCommit.CommitId;

            // The configuration is looked up by repository name within the project. When none is
            // found, the exception message uses the same "_MESSAGE_|key|param" form as the dialog
            // status strings.
            GitConfiguration gitConfiguration = GitConfigurationHelper.GetGitConfiguration(session, project, repositoryName);

            if (gitConfiguration == null)
            {
                throw new Exception("_MESSAGE_|GitHub_Exception_NoGitConfigurationForRepository|" + repositoryName);
            }

            GitHubRestApiClient client = new GitHubRestApiClient(gitConfiguration);

            // RepositoryId is stored as a string and must parse as a long, or long.Parse throws.
            // Result blocks until the commit request completes.
            GitHubCommit result = client.GetCommit(long.Parse(repositoryId), commitId).Result;

            // A missing commit yields a null view data rather than an exception.
            if (result == null)
            {
                return null;
            }

            return new ResultViewData { StringResult = result.HtmlUrl };
        }

        private void SetConfigurationTestFailed(GitConfigurationDialogData gitConfigurationDialogData, Exception e)
        {
            // At most two levels of inner exception are examined, and the deeper one wins. For
            // example, an outer exception wrapping another that wraps a NotFoundException gives
            // the NotFound_Failure key with the configured URL. Any other exception at that level
            // reports its own message.
            if (e.InnerException != null && e.InnerException.InnerException != null)
            {
                if (e.InnerException.InnerException is NotFoundException)
                {
                    SetConfigurationTestFailed(gitConfigurationDialogData, "GitConfigurationDialog_Test_NotFound_Failure", gitConfigurationDialogData.Url);
                    return;
                }

                SetConfigurationTestFailed(gitConfigurationDialogData, "GitConfigurationDialog_Test_Other_Failure", e.InnerException.InnerException.Message);
                return;
            }

            if (e.InnerException != null)
            {
                if (e.InnerException is NotFoundException)
                {
                    SetConfigurationTestFailed(gitConfigurationDialogData, "GitConfigurationDialog_Test_NotFound_Failure", gitConfigurationDialogData.Url);
                    return;
                }

                SetConfigurationTestFailed(gitConfigurationDialogData, "GitConfigurationDialog_Test_Other_Failure", e.InnerException.Message);
                return;
            }

            // With no inner exception, the outer exception's message is reported.
            SetConfigurationTestFailed(gitConfigurationDialogData, "GitConfigurationDialog_Test_Other_Failure", e.Message);
        }

        private void SetConfigurationTestFailed(GitConfigurationDialogData gitConfigurationDialogData, string localizationKey)
        {
            // Without parameters the status is just "_MESSAGE_|key".
            gitConfigurationDialogData.OperationStatus = String.Format("_MESSAGE_|{0}", localizationKey);
            gitConfigurationDialogData.ConfigurationTestSucceeded = false;
        }

        private void SetConfigurationTestFailed(GitConfigurationDialogData gitConfigurationDialogData, string localizationKey, params string[] formatParams)
        {
            // Parameters are joined with '|' after the key. For example, key K and name "octo/app"
            // give "_MESSAGE_|K|octo/app". A parameter that itself contains '|' adds extra
            // segments.
            gitConfigurationDialogData.OperationStatus = String.Format("_MESSAGE_|{0}|{1}", localizationKey, String.Join("|", formatParams));
            gitConfigurationDialogData.ConfigurationTestSucceeded = false;
        }

        private void SetConfigurationTestSucceeded(GitConfigurationDialogData gitConfigurationDialogData, string localizationKey)
        {
            // Uses the same status format as the failure setters but sets the flag to true.
            gitConfigurationDialogData.OperationStatus = String.Format("_MESSAGE_|{0}", localizationKey);
            gitConfigurationDialogData.ConfigurationTestSucceeded = true;
        }
    }
}
