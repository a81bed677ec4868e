/*
 * Calls the extension service's extensions endpoints to run an uploaded or an already deployed
 * script, upload files, delete them and download results. Each method builds a body or query
 * arguments and has the base class create a query for a sub-path under /api/v1/extensions. It then
 * executes the query and returns the typed reply.
 */
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Communication;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.Resources
{
    public class ExtensionServiceExtensionResource : ExtensionServiceResourceBase
    {
        internal ExtensionServiceExtensionResource(ExtensionServiceConnection connection) : base(connection) { }
        public override string Path => "/api/v1/extensions";

        public ExtensionExecutionResponse RunExtension(string deploymentPackageZipAsBase64, string mainScriptPath, string extensionInputJson, string extensionParametersJson, long timeoutMillis)
        {
            var content = new ExtensionDeploymentPackage
            {
                ZipFile = deploymentPackageZipAsBase64,
                MainScriptPath = mainScriptPath,
                ExecutionSource = extensionInputJson,
                ExecutionParams = extensionParametersJson,
            };
            // Sends POST to /api/v1/extensions/run with the package as camel-cased JSON; a timeout
            // of zero or less is stored as -1 by the query.
            var request = CreateQuery(ExtensionServiceRequestMethod.POST, "/run", content: content, timeoutMillis: timeoutMillis);
            return request.Execute<ExtensionExecutionResponse>();
        }

        public ExtensionExecutionResponse RunExistingExtension(string mainScriptPath, string extensionInputJson, string extensionParametersJson, long timeoutMillis)
        {
            var content = new ExtensionLocalPackage
            {
                MainScriptPath = mainScriptPath,
                ExecutionSource = extensionInputJson,
                ExecutionParams = extensionParametersJson,
            }; 
            // Same as RunExtension but without a zip, posting to /run/local.
            var request = CreateQuery(ExtensionServiceRequestMethod.POST, "/run/local", content: content, timeoutMillis: timeoutMillis);
            return request.Execute<ExtensionExecutionResponse>();
        }

        public ExtensionAttachmentStorageChangedResponse UploadFilesForExecution(IEnumerable<ExtensionUploadingFile> filesToUpload, long timeoutMillis)
        {
            // Each file marked for unzipping adds a filesRequiringUnzip argument with its key, so
            // files keyed a (marked) and b give filesRequiringUnzip=a. filesToUpload is enumerated
            // for this and again in the loop below, so it must yield the same files both times.
            var filesRequiringUnzip = filesToUpload.Where(f => f.RequiresUnzipping).Select(f => new KeyValuePair<string, string>("filesRequiringUnzip", f.Key));
            var request = CreateMultipartQuery(ExtensionServiceRequestMethod.POST, "/files", filesRequiringUnzip, timeoutMillis);
            foreach (var file in filesToUpload)
            {
                request.AddFile(file.Key, file.Name, file.Content);
            }
            return request.Execute<ExtensionAttachmentStorageChangedResponse>();
        }

        public ExtensionAttachmentStorageChangedResponse DeleteFilesAfterExecution(IEnumerable<string> uploadedFileNamesToDelete, string tempDeploymentDirName)
        {
            var content = new ExtensionAttachmentDeletion
            {
                TempDeploymentDirName = tempDeploymentDirName,
                UploadedFileNames = uploadedFileNamesToDelete.ToList() 
            };
            // No timeout is passed, so the query falls back to 100000 ms.
            var request = CreateQuery(ExtensionServiceRequestMethod.DELETE, "/files", content: content);
            return request.Execute<ExtensionAttachmentStorageChangedResponse>();
        }

		public ExtensionFileProductDownloadResponse DownloadFilesAfterExecution(IEnumerable<string> filePathsToDownload, long timeoutMillis)
		{
            // Each path becomes its own filePaths argument, so paths a and b give
            // ?filePaths=a&filePaths=b.
            var filePaths = filePathsToDownload.Select(path => new KeyValuePair<string, string>("filePaths", path));
			var request = CreateFileDownloadQuery(ExtensionServiceRequestMethod.GET, "/files", filePaths, timeoutMillis);
			// The string this query returns is taken as the local path of the downloaded zip.
			string downloadedLocation = request.Execute();
			return new ExtensionFileProductDownloadResponse { ZipFilePath = downloadedLocation };
		}
	}
}
