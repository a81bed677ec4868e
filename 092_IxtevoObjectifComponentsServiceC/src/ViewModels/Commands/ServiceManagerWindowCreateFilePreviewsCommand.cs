/*
 * Regenerates file preview images for one configured service and removes preview files that no
 * longer belong to any stored file. The public Execute methods start this program's own executable
 * again, with a request to run elevated and a /CreateFilePreviews argument, and wait for it to
 * finish. The static CreateFilePreviews method first checks database compatibility and opens the
 * service's database. It then lists the file and document entities in one read transaction,
 * removes orphaned previews from disk, and builds previews in separately committed batches.
 * Failures are logged, shown in a message box and reported as a false return.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Transform;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServiceManager.ViewModels.Commands
{
    /// <summary>
    /// Each Execute call blocks the calling thread until the started process exits, because it
    /// waits on the process before showing its result.
    /// </summary>
    public class ServiceManagerWindowCreateFilePreviewsCommand
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ServiceManagerWindowCreateFilePreviewsCommand));

        /// <summary>
        /// Uses no owner window and otherwise behaves exactly like the two-argument overload.
        /// </summary>
        public bool Execute(ServiceConfigurationViewModel contextViewModel)
        {
          return  this.Execute(null, contextViewModel);
        }

        public bool Execute(Window owner, ServiceConfigurationViewModel contextViewModel)
        {
            // A missing view model, missing endpoint information or empty identifier all end here
            // with false, and no process is started.
            var serviceIdentifier = contextViewModel?.EndpointInformation?.ServiceIdentifier;
            if (string.IsNullOrEmpty(serviceIdentifier))
            {
                return false;
            }

            try
            {
                // The "runas" verb asks the shell to start the same assembly with elevated rights.
                // Arguments come out as, for example, "/CreateFilePreviews MyService".
                var createPreviewsProcess = Process.Start(new ProcessStartInfo(Assembly.GetExecutingAssembly().Location) {Verb = "runas", Arguments = $"/CreateFilePreviews {serviceIdentifier}"});
                if (createPreviewsProcess != null)
                {
                    // Process.Start can return null when no new process is created. In that case
                    // there is nothing to wait for, and the command still reports success.
                    createPreviewsProcess.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                // A refused elevation prompt or a failed start is logged and the command returns
                // false; the success message and refresh below do not run.
                _logger.Error(ex.Message, ex);
                return false;
            }

            _logger.Info($"ConnectDatabaseAndCreateFilePreviews done for '{serviceIdentifier}'.");

            MessageBox.Show(LocalizationManager.Instance.LocalizeString("SM_CreateFilePreviewsSuccessMessage"), LocalizationManager.Instance.LocalizeString("SM_CreateFilePreviewsSuccessTitle"), MessageBoxButton.OK, MessageBoxImage.Information);

            // The parent list is refreshed so that it shows state the other process may have
            // changed.
            if (contextViewModel.Parent != null)
            {
                contextViewModel.Parent.Refresh();
            }

            return true;
        }

        /// <summary>
        /// Returns false on null endpoint information, on a failed compatibility check, or when the
        /// database read or a preview batch fails. Each failure except the null case is logged and
        /// shown to the user before returning.
        /// </summary>
        private static bool CreateFilePreviews(EndpointInformation endpointInformation)
        {
            if (endpointInformation == null)
            {
                return false;
            }

            try
            {
                string errorMessageText;
                // A null result counts as incompatible, because GetValueOrDefault turns it into
                // false. The thrown exception carries the checker's error text into the shared
                // catch block below.
                bool? checkResult = ProductlineService.CheckDbCompatibility(endpointInformation.ServiceIdentifier, out errorMessageText);
                if (!checkResult.GetValueOrDefault())
                {
                    throw new Exception(errorMessageText);
                }
            }
            catch (Exception ex)
            {
                string message = $"ConnectDatabaseAndCreateFilePreviews failed for '{endpointInformation.ServiceIdentifier}'.";
                message = ServiceManagerWindowStartServiceCommand.BuildExceptionMessage(message, ex);
                _logger.Error(message, ex);
                MessageBox.Show(message, LocalizationManager.Instance.LocalizeString("SM_FailedToCreateFilePreviewsTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Connects using only the endpoint's connection string, which the sessions opened
            // below then rely on.
            NHibernateEntityService entityService = new NHibernateEntityService();
            entityService.ConnectToDataBase(new Dictionary<string, string>
            {
                {"connection.connection_string", endpointInformation.ConnectionString}
            });

            List<EntityId> fileProductIds = new List<EntityId>();
            List<EntityId> documentProductIds = new List<EntityId>();
            List<Guid> existingFileProductUuids = new List<Guid>();
            using (RiaSession session = new RiaSession(new SessionInfo()))
            {
                // The read runs in its own transaction. It stores only ids and uuids, so the
                // entities are not used after this session is disposed.
                session.Mode |= RiaSessionMode.ExcludeOnDeleteInactiveEntities;
                session.BeginTransaction(IsolationLevel.RepeatableRead);
                try
                {
                    var criteria = session.GetNHibernateSession().CreateCriteria<FileProduct>();
                    var documentCriteria = session.GetNHibernateSession().CreateCriteria<Document>();
                    //load all FileProducts and filter relevant ones afterwards
                    List<FileProduct> fileProducts = criteria
                        .SetResultTransformer(new DistinctRootEntityResultTransformer())
                        .List<FileProduct>()
                        .Where(FilePreviewService.IsPreviewGenerationSupportedForFileType)
                        .ToList();

                    // Documents are not passed through the file-type filter, so every document
                    // gets a preview attempt.
                    List<Document> documentProducts = documentCriteria
                        .SetResultTransformer(new DistinctRootEntityResultTransformer())
                        .List<Document>()
                        .ToList();

                    // Ids are kept rather than entities so that each later batch can reload its
                    // entities in a fresh session.
                    fileProductIds.AddRange(fileProducts.Select(fp => EntityService.GetEntityId(session, fp)));
                    documentProductIds.AddRange(documentProducts.Select(doc => EntityService.GetEntityId(session, doc)));
                    // Only FileProducts that passed the file-type filter count as existing, so
                    // previews of other FileProducts are treated as orphaned by the cleanup that
                    // follows.
                    existingFileProductUuids.AddRange(fileProducts.Select(fp => fp.Uuid));
                    existingFileProductUuids.AddRange(documentProducts.Select(doc => doc.Uuid));

                    // The commit ends a transaction that only read data.
                    session.Commit();
                }
                catch (Exception ex)
                {
                    session.Rollback();

                    string message = $"ConnectDatabaseAndCreateFilePreviews failed for '{endpointInformation.ServiceIdentifier}'.";
                    message = ServiceManagerWindowStartServiceCommand.BuildExceptionMessage(message, ex);
                    _logger.Error(message, ex);
                    MessageBox.Show(message, LocalizationManager.Instance.LocalizeString("SM_FailedToCreateFilePreviewsTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            //check for orphaned existing previews that don't have a corresponding FileProduct
            //and delete them
            DeleteObsoletePreviewsAndFolders(endpointInformation, existingFileProductUuids);

            //start preview generation
            if (!CreateFilePreviews(endpointInformation, fileIds: fileProductIds.Union(documentProductIds).ToList()))
            {
                // Cleanup has already run at this point, so orphaned previews stay deleted even if
                // generation fails.
                return false;
            }

            _logger.Info($"ConnectDatabaseAndCreateFilePreviews done for '{endpointInformation.ServiceIdentifier}'.");

            return true;
        }

        /// <summary>
        /// Empties fileIds while building the batches. The caller hands over a fresh list built
        /// with Union and ToList, so its own id lists stay unchanged.
        /// </summary>
        private static bool CreateFilePreviews(EndpointInformation endpointInformation, List<EntityId> fileIds)
        {
            //generate 20 previews per transaction, commit after every batch
            List<List<EntityId>> batchList = new List<List<EntityId>>();
            // Splits the ids into batches of this size. For example, 45 ids become batches of 20,
            // 20 and 5.
            int batchSize = 20;
            while (fileIds.Count > 0)
            {
                var iterations = Math.Min(batchSize, fileIds.Count);
                batchList.Add(new List<EntityId>(fileIds.GetRange(0, iterations)));
                fileIds.RemoveRange(0, iterations);
            }

            // Every batch gets its own session and transaction, so batches already committed stay
            // committed when a later batch fails.
            foreach (List<EntityId> batch in batchList)
            {
                using (RiaSession session = new RiaSession(new SessionInfo()))
                {
                    session.Mode |= RiaSessionMode.ExcludeOnDeleteInactiveEntities;
                    session.BeginTransaction(IsolationLevel.RepeatableRead);
                    try
                    {
                        foreach (EntityId fileId in batch)
                        {
                            // A null result means the entity can no longer be loaded for that id,
                            // for example because it was removed after the listing. Such ids are
                            // skipped silently.
                            IElement fileToCreatePreviewFor = EntityService.QueryEntity<IElement>(session, fileId);
                            if (fileToCreatePreviewFor != null)
                            {
                                FilePreviewService.CreateFilePreview(fileToCreatePreviewFor,
                                    endpointInformation.ServiceIdentifier, endpointInformation.FilePreviewMaxPages);
                            }
                        }

                        session.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Only the current batch is rolled back, and the remaining batches are not
                        // attempted.
                        session.Rollback();

                        string message = $"ConnectDatabaseAndCreateFilePreviews failed for '{endpointInformation.ServiceIdentifier}'.";
                        message = ServiceManagerWindowStartServiceCommand.BuildExceptionMessage(message, ex);
                        _logger.Error(message, ex);
                        MessageBox.Show(message, LocalizationManager.Instance.LocalizeString("SM_FailedToCreateFilePreviewsTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Expects previews laid out as service folder, then first-level folder, then second-level
        /// folder, then files named by uuid. The two folder names joined together form a prefix of
        /// the uuid string. Passing an empty uuid collection deletes every first-level folder.
        /// </summary>
        private static void DeleteObsoletePreviewsAndFolders(EndpointInformation endpointInformation, IEnumerable<Guid> existingFileProductUuids)
        {
            // Nothing is cleaned when the service has no preview folder yet.
            var previewFolderForServiceIdentifier = new DirectoryInfo(Path.Combine(FilePreviewService.GetPreviewBaseFolderPath(), endpointInformation.ServiceIdentifier));
            if (!previewFolderForServiceIdentifier.Exists) { return; }

            // Listings are copied with ToList before items are deleted. The Exists checks skip
            // entries that are no longer there when they are reached.
            foreach (var firstLevelDirectoryInfo in previewFolderForServiceIdentifier.GetDirectories().ToList())
            {
                if (!firstLevelDirectoryInfo.Exists) { continue; }

                // A first-level folder whose name starts no uuid string is deleted together with
                // everything under it. Its subfolders are then not inspected.
                if (!existingFileProductUuids.Any(uuid => uuid.ToString().StartsWith(firstLevelDirectoryInfo.Name)))
                {
                    try
                    {
                        firstLevelDirectoryInfo.Delete(true);
                    }
                    catch (Exception ex)
                    {
                        // A failed delete is logged only as a warning, and cleanup continues with
                        // the next entry.
                        _logger.Warn($"Failed to delete Preview-Folder {firstLevelDirectoryInfo.FullName}", ex);
                    }

                    continue;
                }

                foreach (var secondLevelDirectoryInfo in firstLevelDirectoryInfo.GetDirectories().ToList())
                {
                    if (!secondLevelDirectoryInfo.Exists) { continue; }

                    // Matches on both names joined together. For folders "ab" and "cd", the
                    // subfolder is kept only if some uuid string starts with "abcd".
                    if (!existingFileProductUuids.Any(uuid => uuid.ToString().StartsWith(firstLevelDirectoryInfo.Name + secondLevelDirectoryInfo.Name)))
                    {
                        try
                        {
                            secondLevelDirectoryInfo.Delete(true);
                        }
                        catch (Exception ex)
                        {
                            _logger.Warn($"Failed to delete Preview-Folder {secondLevelDirectoryInfo.FullName}", ex);
                        }

                        continue;
                    }

                    foreach (var previewFileInfo in secondLevelDirectoryInfo.GetFiles().ToList())
                    {
                        // A file is kept only if its name without the extension equals a uuid's
                        // string form exactly. Only files in second-level folders are checked.
                        if (!existingFileProductUuids.Any(uuid => uuid.ToString().Equals(Path.GetFileNameWithoutExtension(previewFileInfo.Name))))
                        {
                            try
                            {
                                previewFileInfo.Delete();
                            }
                            catch (Exception ex)
                            {
                                _logger.Warn($"Failed to delete Preview-File {previewFileInfo.FullName}", ex);
                            }
                        }
                    }
                }
            }
        }
    }
}
