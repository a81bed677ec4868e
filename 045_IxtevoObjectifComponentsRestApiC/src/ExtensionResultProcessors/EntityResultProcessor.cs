/*
 * Applies an extension's JSON result to session entities, either onto the context entity itself or
 * as a copy. While doing so, the deserializer records the file products whose content must be
 * fetched from the remote service. Those files are downloaded as a zip, written into their file
 * products, and given dates, an MD5 checksum and a size. Post-deserialization runs on the created,
 * updated and modified entities, and created or updated entities are then validated. Every failure
 * comes out as one exception with a message key, and the downloaded files stay in instance state
 * for GetDownloadedFiles.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.FileTransfer;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.SerializationListeners;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface.DataTransfer;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionResultProcessors
{
    /// <summary>
    /// Processes the extension's execution result if it is an {@link EntityResult}.
    /// This result contains the modified entities and the files to be created.
    /// It downloads the files from the remote registered as file product with the extension and
    /// serializes them into the repository's file storage.
    /// </summary>
    public class EntityResultProcessor : IExtensionExecutionResultProcessor
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(EntityResultProcessor));

        /// <summary>
        /// 90000 ms, which is 90 seconds, used when the extension sets no
        /// FileProductDownloadTimeout.
        /// </summary>
        private const long DefaultFileProductDownloadTimeoutMillis = 90000L; // 1MB/s assumed

        /// <summary>
        /// Holds the result of the most recent ProcessResult call on this instance. It stays null
        /// until a call reaches the download step.
        /// </summary>
        private RemoteExtensionServiceDownloadedFileBundle _downloadedFiles;

        /**
         * {@inheritDoc}
         */
        public bool CanProcess(Extension extension, ExtensionExecutionResult extensionExecutionResult)
        {
            // Returns false when there is no response schema. A result that fails schema
            // validation throws instead of returning false.
            return IsExtensionExecutionResultValidEntityResult(extension, extensionExecutionResult);
        }

        /**
         * {@inheritDoc}
         */
        public ViewData ProcessResult(RiaSession session, object contextEntity, Extension extension,
                                      ExtensionExecutionResult extensionExecutionResult,
                                      ExtensionServiceApi remoteService)
        {
            // Without an action type, the result updates the context entity in place.
            return ProcessResult(session, contextEntity, ExtensionActionType.UpdateSource, extension, extensionExecutionResult, remoteService);
        }

        public ViewData ProcessResult(RiaSession session, object contextEntity, ExtensionActionType extensionActionType, Extension extension,
                                      ExtensionExecutionResult extensionExecutionResult,
                                      ExtensionServiceApi remoteService)
        {
            var loggingDeserializationListener =
                new LoggingDeserializationListener();
            try
            {
                var remoteFilesToDownload = new RemoteExtensionServiceDownloadableFileBundle();
                // The deserializer fills remoteFilesToDownload while it applies the JSON, so the
                // bundle is only read after ApplyJson or ApplyJsonForCopyOperation has run.
                var deserializer = JsonSchemaServiceFactory.CreateJsonSchemaJsonDeserializer(session, remoteFilesToDownload);
                deserializer.Listeners.Add(loggingDeserializationListener);
                if (extensionActionType == ExtensionActionType.UpdateSource)
                {
                    deserializer.ApplyJson(contextEntity, extensionExecutionResult.AsRaw(), extension.ResponseSchema.Schema);
                }
                else if (extensionActionType == ExtensionActionType.CopySource)
                {
                    deserializer.ApplyJsonForCopyOperation(contextEntity, extensionExecutionResult.AsRaw(), extension.ResponseSchema.Schema);
                }
                else
                {
                    // Any action type other than UpdateSource or CopySource fails here. The catch
                    // below wraps this exception like any other.
                    throw new Exception("Cannot process result");
                }
                // The session is flushed after the JSON is applied and before files are downloaded
                // and modified ids are collected.
                session.Flush();

                // A null timeout on the extension gives the 90000 ms default.
                var downloadTimeout = extension.FileProductDownloadTimeout.GetValueOrDefault(DefaultFileProductDownloadTimeoutMillis);
                // The field is set even when no files are found, so GetDownloadedFiles then
                // returns an empty bundle.
                _downloadedFiles = DownloadRequiredFileProductsFromExtensionService(remoteService, remoteFilesToDownload, downloadTimeout);
                if (_downloadedFiles != null && _downloadedFiles.Any())
                {
                    ProcessDownloadedFiles(_downloadedFiles);
                }

                //collect all entities that are created or updated and run a post deserialization service on all of them
                var createdEntityIds = new List<EntityId>();
                var updatedEntityIds = new List<EntityId>();
                var modifiedEntityIds = new List<EntityId>();
                // Fills the three lists from the session's changes. Only the created and updated
                // ids are combined for validation below.
                EntityService.GetModifiedEntityIds(session, createdEntityIds, updatedEntityIds, modifiedEntityIds);
                var modifiedOrCreatedEntityIds = createdEntityIds.Concat(updatedEntityIds).ToList();

                PostDeserializationService.ExecutePostDeserialization(session, createdEntityIds, updatedEntityIds, modifiedEntityIds);

                // Queries and validates each created or updated entity, and drops null or empty
                // messages. For example, messages "A" and "B" produce
                // "_MESSAGE_|ExtensionService_Exceptions_PostDeserializationValidationFailed|A B".
                var postDeserializationValidationErrorMessages = modifiedOrCreatedEntityIds
                    .Select(id => EntityService.QueryEntity(session, id))
                    .Select(entity => PostDeserializationValidationService.Validate(session, entity))
                    .Where(msg => !string.IsNullOrEmpty(msg)).ToList();
                if (postDeserializationValidationErrorMessages.Any())
                {
                    throw new Exception("_MESSAGE_|ExtensionService_Exceptions_PostDeserializationValidationFailed" +
                        '|' + string.Join(" ", postDeserializationValidationErrorMessages));
                }
            }
            catch (Exception e)
            {
                // Every failure inside the try, including the validation exception above, is
                // wrapped under a single message key with the cause kept as InnerException.
                throw new Exception("_MESSAGE_|ExtensionService_Exceptions_ProcessingEntityResultFailed", e);
            }
            // Returns null when processing succeeds. Callers read the files through
            // GetDownloadedFiles.
            return null;
        }

        /**
         * {@inheritDoc}
         */
        public RemoteExtensionServiceDownloadedFileBundle GetDownloadedFiles()
        {
            return _downloadedFiles;
        }

        private bool IsExtensionExecutionResultValidEntityResult(Extension extension,
                                                                 ExtensionExecutionResult extensionExecutionResult)
        {
            //invalid response schema
            if (extension.ResponseSchema == null || string.IsNullOrEmpty(extension.ResponseSchema.Schema))
            {
                return false;
            }
            // ValidateJson reports an invalid result by throwing JsonSchemaValidationException,
            // and that is caught below.
            var executionResultResponseSchemaValidator =
                new JsonSchemaJsonValidator();
            try
            {
                executionResultResponseSchemaValidator.ValidateJson(extensionExecutionResult.AsRaw(), extension.ResponseSchema.Schema);
            }
            catch (JsonSchemaValidationException e)
            {
                //if the result is invalid with the response schema, an extension may not have returned an EntityResult
                //so we signal the caller to assume the result to be of another type. Therefore we do not return false here.
                throw new JsonSchemaValidationException(
                    "_MESSAGE_|ExtensionService_Exceptions_JsonSchemaValidationOnResponseFailed", e);
            }
            return true;
        }

        private RemoteExtensionServiceDownloadedFileBundle DownloadRequiredFileProductsFromExtensionService(
            ExtensionServiceApi remoteService,
            RemoteExtensionServiceDownloadableFileBundle remoteFilesToDownload,
            long timeout)
        {
            var filePaths = remoteFilesToDownload.GetFilePaths().ToList();
            _logger.Info($"Detecting files to be transferred from remote extension service completed. {filePaths.Count()} files found.");

            var createdFiles = new RemoteExtensionServiceDownloadedFileBundle();
            // With no file paths, an empty bundle is returned and the remote service is not
            // contacted.
            if (!filePaths.Any())
                return createdFiles;

            _logger.Info("Transferring files from remote extension service.");
            // The timeout is passed in milliseconds, as given by ProcessResult.
            var downloadResponse = remoteService.Extension.DownloadFilesAfterExecution(filePaths, timeout);

            // A missing response or an empty zip path is treated as a failed transfer.
            if (downloadResponse == null || string.IsNullOrEmpty(downloadResponse.ZipFilePath))
            {
                throw new Exception("_MESSAGE_|ExtensionService_Exceptions_FileTransferFailed");
            }
            _logger.Info("Transferring files from remote extension service completed. Beginning to extract files.");

            List<ZipReader.FileInZip> files;
            // The zip entries are listed while the reader is open and the reader is disposed
            // straight after.
            using (var reader = new ZipReader(downloadResponse.ZipFilePath))
            {
                files = reader.GetZippedFiles().ToList();
            }
            // Each file product is matched to the first zip entry whose PathInZip equals its path
            // exactly. If no entry matches, First throws InvalidOperationException, which
            // ProcessResult wraps.
            foreach (var fileProductsWithPath in remoteFilesToDownload.GetFileProductsWithPath())
            {
                createdFiles.AddFile(fileProductsWithPath.Key, fileProductsWithPath.Value,
                    files.First(f => f.PathInZip.Equals(fileProductsWithPath.Value)).Content);
            }
            return createdFiles;
        }

        private void ProcessDownloadedFiles(RemoteExtensionServiceDownloadedFileBundle downloadedFiles)
        {
            foreach (var fileInfo in downloadedFiles)
            {
                var createdFileProduct = fileInfo.FileProduct;
                // A single timestamp is used for access and modification, and for creation when
                // that date is unset.
                var dateTime = DateTime.UtcNow;
                // new DateTime() equals DateTime.MinValue, which is how an unset creation date is
                // recognised.
                if (createdFileProduct.FileCreationDate.Equals(new DateTime()))
                {
                    createdFileProduct.FileCreationDate = dateTime;
                }
                createdFileProduct.FileAccessDate = dateTime;
                createdFileProduct.FileModificationDate = dateTime;

                using (var fileStream = createdFileProduct.GetContentFileStream(FileAccess.Write))
                {
                    // The position is reset before copying so that the whole content is written,
                    // whatever reads have been done on it before.
                    fileInfo.FileContent.Position = 0;
                    fileInfo.FileContent.CopyTo(fileStream);
                }

                // Compute MD5 checksum of the content
                fileInfo.FileContent.Position = 0;
                using (var md5 = MD5.Create())
                {
                    var hashBytes = md5.ComputeHash(fileInfo.FileContent);
                    // BitConverter.ToString writes the 16 MD5 bytes as uppercase hex pairs joined
                    // by hyphens, for example "0A-1B-…", which is 47 characters.
                    createdFileProduct.Checksum = BitConverter.ToString(hashBytes);
                }

                // The size is the length of the downloaded content stream.
                createdFileProduct.FileSizeInBytes = fileInfo.FileContent.Length;
            }
        }

    }
}
