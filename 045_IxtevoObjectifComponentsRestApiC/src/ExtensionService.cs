/*
 * Runs extension scripts on a remote extension service over HTTP and turns their results into view
 * data. ExecuteCommand dispatches either to RunExtension or to DebugExtension. RunExtension zips
 * the extension's deployment package and sends it together with the main script's relative path.
 * DebugExtension instead points a service, whose URL comes from the dialog data, at the main
 * script in the user's working folder. Both paths look up and validate the extension, read its
 * JSON schema, upload the file and directory attachments the schema needs, serialize the context
 * entity and the merged parameters, call the service, and hand the result to the first matching
 * result processor. Deletion of uploaded attachments runs on an unawaited task started in each
 * finally block. QueryByJsonSchema reuses the schema serialization without contacting any service.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionResultProcessors;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices
{
  /// <summary>
  /// Holds no instance fields; the only shared state is the static logger and the two timeout
  /// defaults, so every call builds its own service client, schema and upload bundle.
  /// </summary>
  public class ExtensionService : IModelService
  {
    /// <summary>
    /// Execution timeout in milliseconds, used when the extension's ExecutionTimeout is null; debug
    /// runs pass 0 instead of either value.
    /// </summary>
    private const long DefaultExtensionExecutionTimeoutMillis = 10000;
    /// <summary>
    /// Upload timeout in milliseconds, used when the extension's FileProductUploadTimeout is null;
    /// for example, 90000 ms gives the attachment upload 90 seconds.
    /// </summary>
    private const long DefaultFileProductUploadTimeoutMillis = 90000;
    private static readonly ILog _logger = LogManager.GetLogger(typeof (ExtensionService));

    /// <summary>
    /// Executes a ExtensionService command.
    /// </summary>
    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      ViewData viewData;
      // Operation ids are compared exactly and case-sensitively, so "runExtension" or a null id
      // falls through to the exception.
      if (operationId == "RunExtension")
        viewData = this.RunExtension(session, contextEntity, inputViewDatas, filter);
      else if (operationId == "DebugExtension")
        viewData = this.DebugExtension(session, contextEntity, inputViewDatas, filter);
      else
        throw new Exception(string.Format("Unknown operation id: {0}", operationId));
      return viewData;
    }

    /// <summary>Runs an extension on an HTTP endpoint.</summary>
    public ViewData RunExtension(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // The context may be an element or a wrapper; when it is a wrapper, its instance cast to
      // IElement replaces the direct cast.
      IElement contextElement = contextEntity as IElement;
      IDomainEntityWrapper domainEntityWrapper = contextEntity as IDomainEntityWrapper;
      if (domainEntityWrapper != null)
        contextElement = domainEntityWrapper.GetInstance() as IElement;
      if (contextElement == null && domainEntityWrapper == null)
        throw new ArgumentException(string.Format("Context entity must be of type '{0}' or '{1}'.", typeof(IElement), typeof(IDomainEntityWrapper)), nameof (contextEntity));
      // The first input view data carries the entity id of the extension to run, so at least one
      // entry is required.
      if (!inputViewDatas.Any<ViewData>())
        throw new ArgumentException("InputViewDatas must not be empty.", nameof (inputViewDatas));
      // User-facing exceptions here use the form _MESSAGE_|key, optionally followed by further
      // pipe-separated arguments, as in ValidateExtension.
      if (!CurrentEndpoint.IsExtensionServerEnabled)
        throw new Exception("_MESSAGE_|ExtensionService_Exceptions_ExtensionServiceIsNotEnabled");
      // A null result is reported by ValidateExtension as a deleted entity, so the null checks
      // below can rely on a non-null extension.
      Extension extension = EntityService.QueryEntity<Extension>(session, inputViewDatas.First<ViewData>().EntityId);
      this.ValidateExtension(extension, contextElement);
      DirectoryProduct primaryDirectory = extension.ExtensionDeploymentPackage;
      ExtensionSchema extensionSchema = extension.RequestSchema;
      // Optional here; without dialog data, SerializeExtensionParameters sends the stored
      // extension parameters unchanged.
      ExtensionExecutionDialogData executionDialogData = inputViewDatas.OfType<ExtensionExecutionDialogData>().FirstOrDefault<ExtensionExecutionDialogData>();
      // Checked before any connection or upload, so an extension without a deployment package
      // fails without touching the remote service.
      if (primaryDirectory == null)
        throw new Exception("_MESSAGE_|ExtensionService_Exceptions_DeploymentPackageIsNotPresent");
      // Appends the port only when it is non-zero; for example, server URL U with port 8080 gives
      // U:8080, while port 0 leaves U unchanged.
      string url = CurrentEndpoint.ExtensionServerUrl + (CurrentEndpoint.ExtensionServerPort != 0 ? ":" + CurrentEndpoint.ExtensionServerPort.ToString() : "");
      ExtensionServiceApi remoteService = this.InitExtensionServiceConnection(url);
      IList<JsonSchemaProperty> parsedJsonSchema = ExtensionService.ReadExtensionJsonSchema(extensionSchema).ToList<JsonSchemaProperty>();
      // A null timeout falls back to 90000 ms, and a stored value such as 30000 is used as is.
      long timeoutMillis = extension.FileProductUploadTimeout.GetValueOrDefault(ExtensionService.DefaultFileProductUploadTimeoutMillis);
      // Uploads happen before the try block, so if the upload throws, no cleanup task is
      // scheduled; once it returns, the finally block always schedules deletion of the bundle.
      RemoteExtensionServiceUploadedFileBundle uploadedFileInfos = this.UploadRequiredAttachmentsToExtensionService(session, contextEntity, remoteService, parsedJsonSchema, timeoutMillis);
      // Pre-created so the cleanup in finally can read TempDeploymentDirName even when the remote
      // call throws; in that case the name is whatever a fresh response holds.
      ExtensionExecutionResponse extensionExecutionResponse = new ExtensionExecutionResponse();
      try
      {
        // The whole deployment package is zipped into a temporary file and sent inline as a Base64
        // string.
        string materializedZipDirProduct = this.ZipDirectoryProductAndEncodeBase64(primaryDirectory);
        // Gives the main script's path relative to the package root, which matches the entry
        // layout inside the zip; it is null when no main script is assigned.
        string mainScriptFileRelativePath = this.GetFileProductRelativePath(extension.MainScript, primaryDirectory);
        // Null when the schema has no properties; otherwise the JSON refers to uploaded
        // attachments through the bundle's stored names and paths.
        string schemaValues = ExtensionService.SerializeElementBySchema(session, contextEntity, parsedJsonSchema, uploadedFileInfos);
        string queryParameters = this.SerializeExtensionParameters(session, contextEntity, extension, executionDialogData);
        // A null ExecutionTimeout falls back to 10000 ms.
        long extensionExecutionTimeoutMillis = extension.ExecutionTimeout.GetValueOrDefault(ExtensionService.DefaultExtensionExecutionTimeoutMillis);
        extensionExecutionResponse = remoteService.Extension.RunExtension(materializedZipDirProduct, mainScriptFileRelativePath, schemaValues, queryParameters, extensionExecutionTimeoutMillis);
        // Returns null when the handler result has no value; see ProcessExtensionExecutionResult.
        return this.ProcessExtensionExecutionResult(session, contextEntity, extension, extensionExecutionResponse.HandlerResultAsExecutionResult, remoteService);
      }
      catch (Exception ex)
      {
        // Logs with the extension name and rethrows, which keeps the original stack; the finally
        // block still schedules cleanup.
        ExtensionService._logger.Error("Executing extension '" + (extension?.Name ?? null) + "' failed.", ex);
        throw;
      }
      finally
      {
        // Started and never awaited, so the response is returned while deletion may still be in
        // progress, and exceptions from deletion do not reach the caller.
        Task task = new Task(() => this.DeleteUsedAttachmentsOnExtensionService(remoteService, uploadedFileInfos, extensionExecutionResponse.TempDeploymentDirName));
        task.Start();
      }
    }

    /// <summary>
    /// Accepts the element only when its hierarchical stereotype id starts with the extension's
    /// context stereotype id, ignoring case. For example, a context id "AB" accepts element ids
    /// "AB", "ab" and "ABX" but rejects "AC".
    /// </summary>
    private void ValidateExtension(Extension inputExtension, IElement contextElement)
    {
      // A missing extension is reported as a multi-user conflict of kind EntityDeleted rather than
      // as a plain argument error.
      if (inputExtension == null)
        throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
      if (!contextElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(inputExtension.ContextStereoType.HierarchicalSuperStereotypeId, StringComparison.OrdinalIgnoreCase))
      {
        // The log gets both stereotype names, while the thrown message carries only the extension
        // and element names as pipe-separated arguments.
        ExtensionService._logger.ErrorFormat("Extension '{0}' cannot be executed for element '{1}': element's stereotype '{2}' is incompatible with the required context stereotype '{3}'.", inputExtension.Name, contextElement.Name, contextElement.StereoType.Name, inputExtension.ContextStereoType.Name);
        throw new InvalidOperationException("_MESSAGE_|ExtensionService_Exceptions_ExtensionNotValidForContextElement|" + inputExtension.Name + "|" + contextElement.Name);
      }
    }

    /// <summary>Runs an extension in debug mode on an HTTP endpoint.</summary>
    public ViewData DebugExtension(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
      // Uses the same context unwrapping and input checks as RunExtension.
      IElement contextElement = contextEntity as IElement;
      IDomainEntityWrapper domainEntityWrapper = contextEntity as IDomainEntityWrapper;
      if (domainEntityWrapper != null)
        contextElement = domainEntityWrapper.GetInstance() as IElement;
      if (contextElement == null && domainEntityWrapper == null)
        throw new ArgumentException(string.Format("Context entity must be of type '{0}' or '{1}'.", typeof(IElement), typeof(IDomainEntityWrapper)), nameof (contextEntity));
      if (!inputViewDatas.Any<ViewData>())
        throw new ArgumentException("InputViewDatas must not be empty.", nameof (inputViewDatas));
      if (!CurrentEndpoint.IsExtensionServerEnabled)
        throw new Exception("_MESSAGE_|ExtensionService_Exceptions_ExtensionServiceIsNotEnabled");
      Extension extension = EntityService.QueryEntity<Extension>(session, inputViewDatas.First<ViewData>().EntityId);
      this.ValidateExtension(extension, contextElement);
      ExtensionSchema extensionSchema = extension.RequestSchema;
      ExtensionExecutionDialogData executionDialogData = inputViewDatas.OfType<ExtensionExecutionDialogData>().FirstOrDefault<ExtensionExecutionDialogData>();
      // Unlike RunExtension, dialog data is mandatory here because it supplies the URL of the
      // debugging service.
      if (executionDialogData == null)
        throw new ArgumentException(string.Format("InputViewData of type '{0}' must be present.", typeof(ExtensionExecutionDialogData).FullName), nameof (inputViewDatas));
      // Checked explicitly because the script path below is built from MainScript, whereas
      // RunExtension sends a null relative path when there is none.
      if (extension.MainScript == null)
        throw new InvalidOperationException("_MESSAGE_|ExtensionService_Exceptions_MainScriptNotAssigned");
      string extensionServerUrl = executionDialogData.DebuggingView.ExtensionServiceUrl;
      ExtensionServiceApi remoteService = this.InitExtensionServiceConnection(extensionServerUrl);
      IList<JsonSchemaProperty> parsedJsonSchema = ExtensionService.ReadExtensionJsonSchema(extensionSchema).ToList<JsonSchemaProperty>();
      // Passes 0 as the upload timeout instead of the extension's configured value.
      RemoteExtensionServiceUploadedFileBundle uploadedFileInfos = this.UploadRequiredAttachmentsToExtensionService(session, contextEntity, remoteService, parsedJsonSchema, 0L);
      ExtensionExecutionResponse executionResponse = new ExtensionExecutionResponse();
      try
      {
        // Builds an absolute path into the database user's working folder, so the service runs the
        // script in place and no package is zipped or sent.
        string mainScriptFileFullPath = Path.Combine(extension.MainScript.GetUserWorkingFolderPath(session.GetDatabaseUser()), extension.MainScript.GetFileName());
        string schemaValues = ExtensionService.SerializeElementBySchema(session, contextEntity, parsedJsonSchema, uploadedFileInfos);
        string queryParameters = this.SerializeExtensionParameters(session, contextEntity, extension, executionDialogData);
        // Passes 0 as the execution timeout, ignoring the extension's ExecutionTimeout and the
        // 10000 ms default.
        executionResponse = remoteService.Extension.RunExistingExtension(mainScriptFileFullPath, schemaValues, queryParameters, 0L);
        return this.ProcessExtensionExecutionResult(session, contextEntity, extension, executionResponse.HandlerResultAsExecutionResult, remoteService);
      }
      finally
      {
        // Cleanup is scheduled as in RunExtension; there is no catch here, so failures propagate
        // without being logged by this method.
        Task task = new Task(() => this.DeleteUsedAttachmentsOnExtensionService(remoteService, uploadedFileInfos, executionResponse.TempDeploymentDirName));
        task.Start();
      }
    }

    /// <summary>
    /// Loads the property values as specified in the JSON schema specification from database and returns them in form of a JSON string.
    /// </summary>
    /// <param name="getRtfValuesAsPlainText">If true, rich text values are converted to plain text values.</param>
    public static string QueryByJsonSchema(RiaSession session, object contextEntity, ExtensionSchema extensionSchema, bool getRtfValuesAsPlainText = false)
    {
      // A null schema object forwards null, which parses to an empty property list and makes the
      // result null.
      return ExtensionService.QueryByJsonSchema(session, contextEntity, extensionSchema?.Schema, getRtfValuesAsPlainText);
    }

    public static string QueryByJsonSchema(RiaSession session, object contextEntity, string extensionSchema, bool getRtfValuesAsPlainText = false)
    {
      // Unlike the run paths, a wrapper is not unwrapped; the context object itself goes to the
      // serializer.
      IElement contextElement = contextEntity as IElement;
      IDomainEntityWrapper domainEntityWrapper = contextEntity as IDomainEntityWrapper;
      if (contextElement == null && domainEntityWrapper == null)
        throw new ArgumentException(string.Format("Context entity must be of type '{0}' or '{1}'.", typeof(IElement), typeof(IDomainEntityWrapper)), nameof (contextEntity));
      IList<JsonSchemaProperty> parsedJsonSchema = ExtensionService.ReadExtensionJsonSchema(extensionSchema).ToList<JsonSchemaProperty>();
      // The plain-text flag is set on every parsed property before serialization, so it applies to
      // the whole result.
      parsedJsonSchema.ForEach(p => p.GetRtfValueAsPlainText = getRtfValuesAsPlainText);
      try
      {
        // No upload bundle is passed, so nothing is uploaded and attachment properties are
        // serialized without remote storage info.
        return ExtensionService.SerializeElementBySchema(session, contextEntity, parsedJsonSchema);
      }
      catch (Exception ex)
      {
        ExtensionService._logger.Error("QueryByJsonSchema failed.", ex);
        throw;
      }
    }

    /// <summary>
    /// Initializes a connection with the specified Extension Service instance.
    /// </summary>
    /// <param name="url">Extension Service URL.</param>
    private ExtensionServiceApi InitExtensionServiceConnection(string url)
    {
      // A new client is created on every run; no connection is cached between calls.
      return new ExtensionServiceApi(url);
    }

    /// <summary>
    /// A null schema or an empty schema text yields an empty list, which makes
    /// SerializeElementBySchema return null.
    /// </summary>
    private static IEnumerable<JsonSchemaProperty> ReadExtensionJsonSchema(ExtensionSchema extensionSchema)
    {
      if (extensionSchema == null || string.IsNullOrEmpty(extensionSchema.Schema))
        return new List<JsonSchemaProperty>();
      JsonSchemaV7Reader schemaReader = new JsonSchemaV7Reader();
      schemaReader.ReadSchema(extensionSchema.Schema);
      return schemaReader.GetProperties();
    }

    /// <summary>
    /// Same as the ExtensionSchema overload but for raw schema text; null and empty text both yield
    /// an empty list.
    /// </summary>
    private static IEnumerable<JsonSchemaProperty> ReadExtensionJsonSchema(string extensionSchema)
    {
      if (extensionSchema == null || string.IsNullOrEmpty(extensionSchema))
        return new List<JsonSchemaProperty>();
      JsonSchemaV7Reader schemaReader = new JsonSchemaV7Reader();
      schemaReader.ReadSchema(extensionSchema);
      return schemaReader.GetProperties();
    }

    /// <summary>
    /// Finds the file and directory products that the schema properties reference on the context
    /// entity and uploads them in one request. It returns a bundle mapping each product to the name
    /// and path the service stored it under, which the serializer and the cleanup both use.
    /// </summary>
    private RemoteExtensionServiceUploadedFileBundle UploadRequiredAttachmentsToExtensionService(
      RiaSession session,
      object contextEntity,
      ExtensionServiceApi remoteService,
      ICollection<JsonSchemaProperty> parsedJsonSchema,
      long timeout)
    {
      ExtensionService._logger.Info("Detecting files to be transferred to remote extension service.");
      // The detector is built from the known property resolvers, so only properties those
      // resolvers understand can contribute attachments.
      ExtensionSchemaAttachmentPropertyDetector attachmentPropertyDetector = new ExtensionSchemaAttachmentPropertyDetector(JsonSchemaServiceFactory.CreateKnownPropertyResolvers(session, null, null));
      IEnumerable<FileProduct> source = attachmentPropertyDetector.FindFilesRequiringUpload(session, contextEntity, parsedJsonSchema);
      ExtensionService._logger.Info(string.Format("Detecting files to be transferred to remote extension service completed. {0} files found.", source.Count<FileProduct>()));
      ExtensionService._logger.Info("Detecting directories to be transferred to remote extension service.");
      IEnumerable<DirectoryProduct> requiredDirectoryProducts = attachmentPropertyDetector.FindDirectoriesRequiringUpload(session, contextEntity, parsedJsonSchema);
      ExtensionService._logger.Info(string.Format("Detecting directories to be transferred to remote extension service completed. {0} directories found.", requiredDirectoryProducts.Count<DirectoryProduct>()));
      RemoteExtensionServiceUploadedFileBundle remoteServiceFileBundle = new RemoteExtensionServiceUploadedFileBundle();
      // Returns an empty bundle without contacting the service when nothing needs uploading; the
      // later cleanup then sends an empty key list.
      if (!source.Any<FileProduct>() && !requiredDirectoryProducts.Any<DirectoryProduct>())
        return remoteServiceFileBundle;
      // The sequence is lazy, so streams are opened and directories are zipped only when
      // UploadFilesForExecution enumerates it. Files are read from storage as is, while
      // directories are zipped and flagged RequiresUnzipping. Keys are invariant-culture ids,
      // matched below against the returned FileKey.
      IEnumerable<ExtensionUploadingFile> filesToUpload = source.Select<FileProduct, ExtensionUploadingFile>(fp => new ExtensionUploadingFile()
      {
        Key = fp.Id.ToString(CultureInfo.InvariantCulture),
        Name = fp.Name,
        Content = fp.GetFileStream(fp.ContentIdentifier, false, FileAccess.Read)
      }).Concat<ExtensionUploadingFile>(requiredDirectoryProducts.Select<DirectoryProduct, ExtensionUploadingFile>(dp => new ExtensionUploadingFile()
      {
        Key = dp.Id.ToString(CultureInfo.InvariantCulture),
        Name = dp.Name,
        Content = this.ZipDirectoryProductAndRead(dp),
        RequiresUnzipping = true
      }));
      ExtensionService._logger.Info("Transferring files and directories to remote extension service.");
      ExtensionAttachmentStorageChangedResponse storageChangedResponse = remoteService.Extension.UploadFilesForExecution(filesToUpload, timeout);
      // Throws when there is no response or fewer created attachments than file products;
      // directories are not part of this count. For example, 2 files and 1 directory pass with 2
      // created attachments.
      if (storageChangedResponse == null || storageChangedResponse.CreatedAttachments.Count < source.Count<FileProduct>())
        throw new Exception("_MESSAGE_|ExtensionService_Exceptions_FileTransferFailed");
      ExtensionService._logger.Info("Transferring files and directories to remote extension service completed.");
      // Each created attachment is matched by key against both files and directories; keys that
      // match neither are ignored.
      foreach (ExtensionAttachmentStorageInfo uploadedAttachmentInfo in storageChangedResponse.CreatedAttachments)
      {
        FileProduct filteredFileProduct = source.FirstOrDefault<FileProduct>(fp => fp.Id.ToString(CultureInfo.InvariantCulture) == uploadedAttachmentInfo.FileKey);
        if (filteredFileProduct != null)
          remoteServiceFileBundle.AddStoredFile(filteredFileProduct, uploadedAttachmentInfo.FileName, uploadedAttachmentInfo.FilePath);
        DirectoryProduct filteredDirectoryProductProduct = requiredDirectoryProducts.FirstOrDefault<DirectoryProduct>(dp => dp.Id.ToString(CultureInfo.InvariantCulture) == uploadedAttachmentInfo.FileKey);
        if (filteredDirectoryProductProduct != null)
          remoteServiceFileBundle.AddStoredDirectory(filteredDirectoryProductProduct, uploadedAttachmentInfo.FileName, uploadedAttachmentInfo.FilePath);
      }
      return remoteServiceFileBundle;
    }

    /// <summary>
    /// Asks the service to delete every attachment in the bundle and the temporary deployment
    /// directory. It then removes the confirmed entries from the bundle and logs an error when the
    /// confirmed count differs from the requested count, without throwing.
    /// </summary>
    private void DeleteUsedAttachmentsOnExtensionService(
      ExtensionServiceApi remoteService,
      RemoteExtensionServiceUploadedFileBundle uploadedFileBundleToDelete,
      string tempDeploymentDirName)
    {
      ExtensionService._logger.Info("Deleting files on remote extension service.");
      // Materialized once so the keys sent and the count compared below come from the same
      // snapshot, even though the loop then mutates the bundle.
      IEnumerable<RemoteExtensionServiceUploadedFileInfo> uploadedAttachments = uploadedFileBundleToDelete.GetStoredAttachments().ToList<RemoteExtensionServiceUploadedFileInfo>();
      ExtensionAttachmentStorageChangedResponse storageChangedResponse = remoteService.Extension.DeleteFilesAfterExecution(uploadedAttachments.Select<RemoteExtensionServiceUploadedFileInfo, string>(f => f.FileKey), tempDeploymentDirName);
      foreach (ExtensionAttachmentStorageInfo deletedAttachment in storageChangedResponse.DeletedAttachments)
        uploadedFileBundleToDelete.RemoveStoredFileByKey(deletedAttachment.FileName);
      // A mismatch, such as 3 requested and 2 confirmed, is only logged, because this runs on the
      // background cleanup task.
      if (uploadedAttachments.Count<RemoteExtensionServiceUploadedFileInfo>() != storageChangedResponse.DeletedAttachments.Count)
        ExtensionService._logger.Error(string.Format("Intended to delete {0} files on remote extension service but received confirmation for {1} files.", uploadedAttachments.Count<RemoteExtensionServiceUploadedFileInfo>(), storageChangedResponse.DeletedAttachments.Count));
      ExtensionService._logger.Info("Deleting files on remote extension service completed.");
    }

    /// <summary>
    /// Zips to a temporary file and returns its bytes as Base64; the temporary file is deleted even
    /// when zipping or reading fails.
    /// </summary>
    private string ZipDirectoryProductAndEncodeBase64(DirectoryProduct directoryProduct)
    {
      string tempFileName = Path.GetTempFileName();
      try
      {
        this.ZipDirectoryProduct(directoryProduct, tempFileName);
        return Convert.ToBase64String(File.ReadAllBytes(tempFileName));
      }
      finally
      {
        File.Delete(tempFileName);
      }
    }

    /// <summary>
    /// Returns an open read stream on a new temporary zip file; whoever consumes the stream owns
    /// closing it.
    /// </summary>
    private FileStream ZipDirectoryProductAndRead(DirectoryProduct directoryProduct)
    {
      string tempFileName = Path.GetTempFileName();
      this.ZipDirectoryProduct(directoryProduct, tempFileName);
      return File.OpenRead(tempFileName);
    }

    /// <summary>
    /// Disposing the writer completes the zip file before callers read it.
    /// </summary>
    private void ZipDirectoryProduct(DirectoryProduct directoryProduct, string zipFilePath)
    {
      using (ZipWriter zipPackager = new ZipWriter(zipFilePath))
        this.ZipDirectoryProductRecursive(directoryProduct, string.Empty, zipPackager);
    }

    /// <summary>
    /// Writes the directory's files under relativeDirectory, then recurses into subdirectories with
    /// their names appended. For example, a package containing sub/x.txt yields a directory entry
    /// sub and a file entry sub/x.txt; the root passes an empty path, so it gets no directory entry
    /// of its own.
    /// </summary>
    private void ZipDirectoryProductRecursive(DirectoryProduct directoryProduct, string relativeDirectory, ZipWriter zipPackager)
    {
      if (relativeDirectory == null)
        relativeDirectory = string.Empty;
      if (!string.IsNullOrEmpty(relativeDirectory))
        zipPackager.AddDirectory(relativeDirectory);
      foreach (FileProduct fileProduct in directoryProduct.FileProducts)
      {
        // Each file stream is disposed right after its entry is added, so only one storage stream
        // is open at a time.
        using (Stream fileStream = fileProduct.GetFileStream(fileProduct.ContentIdentifier, false, FileAccess.Read))
          zipPackager.AddFileAndSave(Path.Combine(relativeDirectory, fileProduct.Name), fileStream);
      }
      foreach (DirectoryProduct subDirectoryProduct in directoryProduct.SubDirectoryProducts)
        this.ZipDirectoryProductRecursive(subDirectoryProduct, Path.Combine(relativeDirectory, subDirectoryProduct.Name), zipPackager);
    }

    /// <summary>
    /// Walks up from the file's parent, prepending each directory name until it reaches
    /// parentDirectory, which is excluded. For example, main.py in folder scripts directly under
    /// the package gives scripts/main.py with the platform separator. If parentDirectory is not an
    /// ancestor, every ancestor name is included.
    /// </summary>
    private string GetFileProductRelativePath(FileProduct file, DirectoryProduct parentDirectory)
    {
      if (file == null)
        return null;
      string relativeFilePath = file.Name;
      for (DirectoryProduct thisDirProduct = file.ParentDirectoryProduct; thisDirProduct != null && thisDirProduct != parentDirectory; thisDirProduct = thisDirProduct.ParentDirectoryProduct)
        relativeFilePath = Path.Combine(thisDirProduct.Name, relativeFilePath);
      return relativeFilePath;
    }

    /// <summary>
    /// Returns null for an empty property list; otherwise it serializes the context with a
    /// camel-case serializer that is given the upload bundle, which may be null.
    /// </summary>
    private static string SerializeElementBySchema(
      RiaSession session,
      object contextElement,
      ICollection<JsonSchemaProperty> schemaProperties,
      RemoteExtensionServiceUploadedFileBundle uploadedFilesOnRemoteService = null)
    {
      string schemaValues = null;
      if (schemaProperties.Any<JsonSchemaProperty>())
        schemaValues = JsonSchemaServiceFactory.CreateJsonSchemaJsonSerializerWithCamelCaseFilter(session, uploadedFilesOnRemoteService).Serialize(contextElement, schemaProperties);
      return schemaValues;
    }

    private string SerializeExtensionParameters(
      RiaSession session,
      object contextEntity,
      Extension extension,
      ExtensionExecutionDialogData executionDialogData)
    {
      // Loads the extension's stored parameters as view data; these supply the values for anything
      // the dialog leaves unset.
      ViewDataCollection<ExtensionParameterViewData> dataCollection = ViewDataServiceFactory.QueryViewDataCollection<ExtensionParameterViewData>(session, extension.ExtensionParameters);
      ICollection<ExtensionParameterViewData> parametersForSerialization;
      if (executionDialogData != null)
      {
        // Dialog values come first, so they override stored parameters with the same name, and
        // stored parameters fill in the rest.
        parametersForSerialization = this.MergeExtensionParameters(this.PrepareExtensionExecutionParamsForSerialization(executionDialogData.ExtensionParameters), dataCollection);
      }
      else
      {
        parametersForSerialization = dataCollection.Items;
      }
      return ExtensionParameterService.SerializeParameters(session, contextEntity, parametersForSerialization);
    }

    /// <summary>
    /// Drops dialog parameters whose value for their type is unset, so that the stored parameter of
    /// the same name wins in the merge. For example, a Number with a null ValueAsDouble is dropped,
    /// while a String holding an empty string is kept because only null is dropped. Other types
    /// always pass.
    /// </summary>
    private ViewDataCollection<ExtensionParameterViewData> PrepareExtensionExecutionParamsForSerialization(
      ViewDataCollection<ExtensionExecutionParameterViewData> executionParams)
    {
      return new ViewDataCollection<ExtensionParameterViewData>(executionParams.Items.Where<ExtensionExecutionParameterViewData>(param =>
      {
        switch (param.Type)
        {
          case ExtensionParameterType.Bool:
            return param.ValueAsBool.HasValue;
          case ExtensionParameterType.String:
          case ExtensionParameterType.Smart:
            return param.ValueAsString != null;
          case ExtensionParameterType.Number:
            return param.ValueAsDouble.HasValue;
          default:
            return true;
        }
      }).Select<ExtensionExecutionParameterViewData, ExtensionParameterViewData>(param => new ExtensionParameterViewData()
      {
        Name = param.Name,
        SemanticName = param.SemanticName,
        Type = param.Type,
        ValueAsBool = param.ValueAsBool,
        ValueAsDouble = param.ValueAsDouble,
        ValueAsString = param.ValueAsString,
        IsBuiltIn = param.IsBuiltIn,
        IsRequired = param.IsRequired
      }).ToList<ExtensionParameterViewData>());
    }

    /// <summary>
    /// Keeps the first parameter for each name across the collections, in argument order, and skips
    /// null collections. Names are compared with ordinal, case-sensitive equality, and each added
    /// parameter is checked against all earlier ones.
    /// </summary>
    private List<ExtensionParameterViewData> MergeExtensionParameters(
      params ViewDataCollection<ExtensionParameterViewData>[] parameterCollections)
    {
      List<ExtensionParameterViewData> source = new List<ExtensionParameterViewData>();
      foreach (ViewDataCollection<ExtensionParameterViewData> parameterCollection in parameterCollections.Where<ViewDataCollection<ExtensionParameterViewData>>(c => c != null))
      {
        foreach (ExtensionParameterViewData parameter in parameterCollection.Items)
        {
          if (!source.Any<ExtensionParameterViewData>(addedParam => addedParam.Name == parameter.Name))
            source.Add(parameter);
        }
      }
      return source;
    }

    /// <summary>
    /// Picks the first processor whose CanProcess accepts the result and lets it build the view
    /// data; when none matches, the raw result is returned as a string.
    /// </summary>
    private ViewData ProcessExtensionExecutionResult(
      RiaSession session,
      object contextEntity,
      Extension extension,
      ExtensionExecutionResult extensionExecutionResult,
      ExtensionServiceApi remoteService)
    {
      // Order matters: processors are tried from message to entity, and the first one that accepts
      // the result wins.
      IExtensionExecutionResultProcessor[] extensionExecutionResultProcessorArray = new IExtensionExecutionResultProcessor[4]
      {
        new MessageResultProcessor(),
        new ActionResultProcessor(),
        new ActionCollectionResultProcessor(),
        new EntityResultProcessor()
      };
      // A result without a value produces null instead of a view data.
      if (!extensionExecutionResult.HasValue())
        return null;
      IExtensionExecutionResultProcessor executionResultProcessor = extensionExecutionResultProcessorArray.FirstOrDefault<IExtensionExecutionResultProcessor>(p => p.CanProcess(extension, extensionExecutionResult));
      return executionResultProcessor == null ? new ResultViewData()
      {
        StringResult = extensionExecutionResult.AsRaw()
      } : executionResultProcessor.ProcessResult(session, contextEntity, extension, extensionExecutionResult, remoteService);
    }
  }
}
