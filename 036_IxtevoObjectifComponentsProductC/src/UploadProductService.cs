/*
 * Imports files and directory trees from an uploaded ZIP archive into product directories on the
 * server. It also serves the upload dialog, name-conflict checks, directory comparison and
 * requirement linking, all reached through ExecuteCommand by operation id. A client first gets a
 * temp file path and writes the archive there, then calls an upload or check-in operation. Those
 * operations accept only paths under the system temp folder and delete the archive when done.
 * Import runs in two passes: directory and file entities are matched or created under access
 * checks while their Uuids are collected, the session is flushed, and then archive content is
 * copied into exactly those files. Conflict checks and AnnounceUpload only build view data, while
 * the settings and requirement operations persist user settings and relationship entities through
 * the same session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProductComponent.ProductCommon;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using System.Xml.Linq;
using System.Xml;
using System.IO.Packaging;
using System.Security.Cryptography;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.Settings;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    /// <summary>
    /// Stateless model service: every operation receives the RiaSession, the context entity and
    /// input view data per call, and no instance fields hold state between calls.
    /// </summary>
    public class UploadProductService : IModelService
    {
        #region Constants
        /// <summary>
        /// Number of bytes in one megabyte as 1024 × 1024, used to compare byte sizes against
        /// limits given in megabytes and to convert sizes back for display.
        /// </summary>
        private const double MegaByte = 1.048576e+6;
        #endregion

        /// <summary>
        /// Path.GetTempFileName creates an empty file in the temp folder and returns its path. The
        /// client fills that file with the archive, and later operations accept only paths inside
        /// that same folder.
        /// </summary>
        public ViewData GetTempFilePath(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return new QueryTempFilePathViewData
            {
                TempFilePath = Path.GetTempFileName()
            };
        }

        /// <summary>
        /// Normalises the client-supplied path and rejects anything outside the temp folder.
        /// Because every caller later opens and deletes this path, the check limits those
        /// operations to temp files.
        /// </summary>
        private static string GetUploadFilePath(string uploadFilePath)
        {
            string tempFolder = Path.GetFullPath(Path.GetTempPath());
            // The trailing separator makes the prefix test match whole folder names: with temp
            // "C:\Temp\" a path such as "C:\TempOther\x.zip" fails the check, which it would pass
            // against a bare "C:\Temp".
            if (!tempFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                tempFolder += Path.DirectorySeparatorChar;
            }

            // GetFullPath resolves relative segments first, so "C:\Temp\..\Data\x.zip" becomes
            // "C:\Data\x.zip" and is rejected. The comparison ignores case, matching
            // case-insensitive file systems.
            string fullPath = Path.GetFullPath(uploadFilePath);
            if (!fullPath.StartsWith(tempFolder, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The upload file path must be located in the temporary folder.");
            }

            return fullPath;
        }

        /// <summary>
        /// Same import as UploadDirectoryAndFileProducts, but with the check-in flag set, so files
        /// checked out by the caller are released after their content is written.
        /// </summary>
        public ViewData UploadDirectoryAndFileProductsAndCheckIn(RiaSession session, object contextEntity, QueryUploadDirectoriesAndFilesViewData inputViewData, IEnumerable<Filter> filter)
        {
            return UploadDirectoryAndFileProducts(session, contextEntity, inputViewData, true);
        }

        public ViewData UploadDirectoryAndFileProducts(RiaSession session, object contextEntity, QueryUploadDirectoriesAndFilesViewData inputViewData, IEnumerable<Filter> filter)
        {
            return UploadDirectoryAndFileProducts(session, contextEntity, inputViewData, false);
        }

        /// <summary>
        /// Shared import flow: validate the archive path, import the hierarchy from the archive,
        /// save and flush, request auto revisions for the modified files, release checkouts, and
        /// optionally return the uploaded files. Any failure rolls the session back, and the
        /// archive is deleted either way.
        /// </summary>
        private ViewData UploadDirectoryAndFileProducts(RiaSession session, object contextEntity, QueryUploadDirectoriesAndFilesViewData inputViewData, bool isCheckIn)
        {
            ViewData viewData = new ElementsWithCurrentStateIdViewData();
            // Validation runs before the try block, so a rejected path throws without reaching the
            // finally block and its File.Delete; only paths inside the temp folder are ever
            // deleted.
            string uploadFilePath = GetUploadFilePath(inputViewData.UploadFilePath);
            try
            {
                IList<FileProduct> createdFileProducts = new List<FileProduct>();
                // The archive is read only inside this using block, so it is closed before the
                // session is flushed and before the finally block deletes the file.
                using (ZipPackager zipPackager =
                    new ZipPackager(uploadFilePath, FileMode.Open, FileAccess.Read))
                {
                    ImportDirectoryHierarchy(session, session.GetDatabaseUser(), inputViewData, zipPackager, isCheckIn, createdFileProducts);
                }

                // The context entity is saved and everything flushed first, so the modified-entity
                // list queried next reflects the import's inserts and updates.
                session.SaveOrUpdate(contextEntity);
                session.Flush();

                // Only modified entities whose type id is the FileProduct full name get an auto
                // revision, and it is created when the transaction commits rather than
                // immediately.
                foreach (EntityId entityId in EntityService.GetModifiedEntityIds(session).Where(id => id.EntityTypeId == typeof(FileProduct).FullName))
                {
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, EntityService.QueryEntity<FileProduct>(session, entityId), createInterimAutoRevision: false, isNeededAutoRevisionOnExportXmiModel: true);
                }

                // In check-in mode, files the client listed as unchanged had no upload but are
                // still checked out by the caller; releasing them completes the check-in.
                if (isCheckIn)
                {
                    UndoCheckOutForNotChangedFiles(session, inputViewData);
                }

                // Runs in both modes. The list may be null or empty, in which case the helper
                // returns at once.
                UndoCheckOutForForFiles(session, inputViewData.FilesToCheckInAfterUpload);

                // Fills the result's Elements only when the client asked for it; otherwise the
                // returned view data stays empty.
                QueryFileProducts(session, inputViewData, (ElementsWithCurrentStateIdViewData)viewData, createdFileProducts);
            }
            catch (Exception)
            {
                // Rolls the session back so that no partly imported hierarchy is left in the
                // session, then rethrows the original exception unchanged.
                session.Rollback();
                throw;
            }
            finally
            {
                // The uploaded archive is single-use: it is removed after success or failure so
                // temp files do not pile up between uploads.
                if (File.Exists(uploadFilePath))
                {
                    File.Delete(uploadFilePath);
                }
            }

            return viewData;
        }

        /// <summary>
        /// Dispatches an operation id to its handler with an exact, case-sensitive string
        /// comparison. Handlers that take a typed view data receive the first input cast directly,
        /// so an input of another type throws InvalidCastException and an empty input passes null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;

            if (operationId == "GetTempFilePath")
            {
                viewData = GetTempFilePath(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UploadDirectoryAndFileProducts")
            {
                viewData = UploadDirectoryAndFileProducts(session, contextEntity, (QueryUploadDirectoriesAndFilesViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "CheckInFileProducts")
            {
                viewData = CheckInFileProducts(session, contextEntity, (QueryCheckInFilesViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "CheckForConflicts")
            {
                viewData = CheckForConflicts(session, contextEntity, (QueryProductsViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "SaveUploadProductsDialogSettings")
            {
                viewData = SaveUploadProductsDialogSettings(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitUploadProductsDialog")
            {
                viewData = InitUploadProductsDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AnnounceUpload")
            {
                viewData = AnnounceUpload(session, contextEntity, (NoticeDirectoryViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "HandleSatisfiedRequirements")
            {
                viewData = HandleSatisfiedRequirements(session, contextEntity, (SatisfiedRequirementsContextViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "HandleSatisfiedRequirementsForFile")
            {
                viewData = HandleSatisfiedRequirementsForFile(session, contextEntity,
                    (SatisfiedRequirementsContextViewData)inputViewDatas.FirstOrDefault(), filter);
            }

            else if (operationId == "UploadDirectoryAndFileProductsAndCheckIn")
            {
                viewData = UploadDirectoryAndFileProductsAndCheckIn(session, contextEntity, (QueryUploadDirectoriesAndFilesViewData)inputViewDatas.FirstOrDefault(), filter);
            }

            else if (operationId == "UpdateFileProductFromFileSystem")
            {
                viewData = UpdateFileProductFromFileSystem(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UploadFileContent")
            {
                viewData = UploadFileContent(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UndoCheckOutForForFiles")
            {
                viewData = UndoCheckOutForForFiles(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Unknown ids fail loudly instead of returning null, so a client typo surfaces as
                // an error.
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return viewData;
        }

        /// <summary>
        /// First import pass. It resolves the target owner and the initial states, walks the
        /// archive's root entries, creates or reuses directories and files under access checks, and
        /// records each affected file Uuid. It then saves, applies dialog values to the files,
        /// flushes, and hands the Uuid list to UpdateFileStreams for the content pass.
        /// </summary>
        private static void ImportDirectoryHierarchy(RiaSession session, DatabaseUser databaseUser, QueryUploadDirectoriesAndFilesViewData inputViewData, ZipPackager zipPackager, bool unlockFiles, IList<FileProduct> createdFileProducts)
        {
            // The owner is the element chosen by the client, and its element context is what the
            // state machine lookups below use.
            IElement newOwnerProduct = (IElement)EntityService.QueryEntity(session, inputViewData.NewOwnerEntityId);
            IElement parentEntity = newOwnerProduct.GetElementContext(session);

            IStereoType directoryProductStereoType = session.GetGlobalStereoTypeByType(typeof(DirectoryProduct));
            // May be null when the stereotype has no state machine in this context; new elements
            // then get no state and no initial actions are scheduled.
            IState directoryProductInitialState = GetInitialState(session, directoryProductStereoType, parentEntity);

            IStereoType fileProductStereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct));
            IState fileProductInitialState = GetInitialState(session, fileProductStereoType, parentEntity);

            // Collects every element touched at root level, starting with the owner itself, so
            // each is saved once after the loop.
            List<IElement> changedEntities = new List<IElement>();
            changedEntities.Add(newOwnerProduct);

            // Uuids of files whose content must be written from the archive: new files plus
            // existing writable ones. Files left out here keep their stored content.
            List<Guid> importedEntityUuids = new List<Guid>();
            List<FileProduct> checkedInFiles = new List<FileProduct>();
            foreach (string rootDirectoryOrFile in zipPackager.GetRootDirectoriesAndFiles())
            {
                IElement entity;
                // Root entries ending with "/" are directories; anything else is a file directly
                // under the owner.
                if (rootDirectoryOrFile.EndsWith("/"))
                {
                    // Names are compared exactly and case-sensitively after stripping the trailing
                    // slash, so "Src/" does not reuse an existing "src" directory.
                    DirectoryProduct rootDirectoryProduct = newOwnerProduct.OwnedElements.OfType<DirectoryProduct>().FirstOrDefault(dir => dir.Name == rootDirectoryOrFile.Remove(rootDirectoryOrFile.Length - 1));
                    if (rootDirectoryProduct == null)
                    {
                        // Creating a new root directory needs create access on the owner; without
                        // it the whole subtree of that entry is skipped silently.
                        if (!inputViewData.NewOwnerEntityId.HasCreateAccessKind())
                        {
                            continue;
                        }

                        DirectoryProduct newDirectory = new DirectoryProduct();
                        newDirectory.CurrentState = directoryProductInitialState;
                        newDirectory.Name = rootDirectoryOrFile.Remove(rootDirectoryOrFile.Length - 1);
                        // The directory is attached to the owner before its stereotype is
                        // defaulted, so a stereotype set while it is being added is kept.
                        newOwnerProduct.AddItemToOwnedElements(newDirectory);

                        if (newDirectory.StereoType == null)
                        {
                            newDirectory.StereoType = directoryProductStereoType;
                        }

                        newDirectory.SetPositionIfParentSortable();
                        newDirectory.CreationDate = DateTime.Now;

                        entity = newDirectory;
                        session.SaveOrUpdate(newDirectory);

                        // Entry and state actions are only scheduled when an initial state exists,
                        // because with no state there are no actions to run.
                        if (directoryProductInitialState != null)
                        {
                            InitActionsForInitialState(session, newDirectory);
                        }
                    }
                    else
                    {
                        entity = rootDirectoryProduct ?? newOwnerProduct;
                        // An existing directory needs write access; otherwise its whole subtree in
                        // the archive is skipped, including any new files inside it.
                        if (!EntityService.GetEntityId(session, entity).HasWriteAccessKind())
                        {
                            continue;
                        }
                    }

                    // Archive paths are matched by prefix against "/" plus the root entry, e.g.
                    // "/src/", so descendants are expected with a leading slash and the returned
                    // Uuids feed the content pass.
                    importedEntityUuids.AddRange(CreateDirectoryHierarchy(session, databaseUser, directoryProductStereoType, fileProductStereoType, directoryProductInitialState, fileProductInitialState, entity, zipPackager.GetDirectoriesAndFiles(), "/" + rootDirectoryOrFile, createdFileProducts));

                    changedEntities.Add(entity);
                }
                else
                {
                    // Root-level files are looked up through a DirectoryProduct cast, so uploading
                    // loose files requires the owner to be a directory; any other owner type
                    // throws InvalidCastException here.
                    FileProduct fileProduct = ((DirectoryProduct)newOwnerProduct).FileProducts.FirstOrDefault(fileProduct => fileProduct.Name == rootDirectoryOrFile);
                    if (fileProduct != null)
                    {
                        // An existing file is overwritten only with write access; such files also
                        // receive the dialog values below.
                        if (EntityService.GetEntityId(session, fileProduct).HasWriteAccessKind())
                        {
                            checkedInFiles.Add(fileProduct);
                            importedEntityUuids.Add(fileProduct.Uuid);
                        }
                    }
                    else if (inputViewData.NewOwnerEntityId.HasCreateAccessKind())
                    {
                        // A missing root file is created only with create access on the owner. It
                        // is persisted through the changedEntities loop below, not inside
                        // CreateFileProduct.
                        KeyValuePair<Guid, FileProduct> guidAndFileProduct = CreateFileProduct(session, databaseUser, fileProductStereoType, fileProductInitialState, newOwnerProduct, rootDirectoryOrFile);
                        createdFileProducts.Add(guidAndFileProduct.Value);
                        importedEntityUuids.Add(guidAndFileProduct.Key);

                        if (!changedEntities.Contains(guidAndFileProduct.Value))
                        {
                            changedEntities.Add(guidAndFileProduct.Value);
                        }
                    }
                }
            }

            // Saves every root-level element collected above; elements created deeper were already
            // saved by CreateDirectoryHierarchy.
            foreach (IElement changedEntity in changedEntities)
            {
                session.SaveOrUpdate(changedEntity);
            }

            ImportFileProductsDialogViewData importFileProductsDialogViewData = inputViewData.ImportFileProductsDialogView;
            // When the client sent dialog values, they are copied onto every created and
            // overwritten root file; Union removes duplicates between the two lists.
            if (importFileProductsDialogViewData != null)
            {
                foreach (FileProduct fileProduct in createdFileProducts.Union(checkedInFiles))
                {
                    ViewDataServiceFactory.UpdateViewData(session, fileProduct, importFileProductsDialogViewData);
                }
            }

            // Pending inserts and updates are flushed before the content pass, which finds files
            // by walking the owner's collections and matching Uuids.
            session.Flush();

            // unlockFiles is the check-in flag passed down from the public entry point.
            UpdateFileStreams(session, newOwnerProduct, zipPackager, importedEntityUuids, session.GetDatabaseUser(), unlockFiles);
        }

        /// <summary>
        /// Defers the new element's entry-state and state actions until the operation completes, so
        /// they run against the fully built and saved hierarchy. Each call adds another handler to
        /// the session event, and entry actions always run before state actions.
        /// </summary>
        private static void InitActionsForInitialState(RiaSession session, IElement contextElement)
        {
            session.BeforeOperationCompletedEvent += (_, _) =>
            {
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.EntryStateAction);
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.StateAction);
            };
        }

        /// <summary>
        /// Picks the InsertFiles overload that matches the owner's runtime type. Owners that are
        /// neither package, directory, extension nor pattern throw, which through the caller rolls
        /// back the whole upload.
        /// </summary>
        private static void UpdateFileStreams(RiaSession session, IElement contextEntity, ZipPackager zipPackager, List<Guid> fileProductGuids, DatabaseUser databaseUser, bool unlockFiles)
        {
            IPackage package = contextEntity as IPackage;
            DirectoryProduct directoryProduct = contextEntity as DirectoryProduct;
            Extension extension = contextEntity as Extension;
            Pattern pattern = contextEntity as Pattern;
            if (package != null)
            {
                InsertFiles(session, package, zipPackager, fileProductGuids, databaseUser, unlockFiles);
            }
            else if (directoryProduct != null)
            {
                InsertFiles(session, directoryProduct, zipPackager, fileProductGuids, databaseUser, unlockFiles);
            }
            else if (extension != null)
            {
                InsertFiles(session, extension, zipPackager, fileProductGuids, databaseUser, unlockFiles);
            }
            else if (pattern != null)
            {
                InsertFiles(session, pattern, zipPackager, fileProductGuids, databaseUser, unlockFiles);
            }
            else
            {
                throw new InvalidOperationException("Couldn't cast contextEntity as IPackage or DirectoryProduct or Extension");
            }
        }

        /// <summary>
        /// Releases checkouts for the files the client listed as unchanged; a null input view data
        /// simply means there is nothing to release.
        /// </summary>
        private void UndoCheckOutForNotChangedFiles(RiaSession session, QueryUploadDirectoriesAndFilesViewData inputViewData)
        {
            UndoCheckOutForForFiles(session, inputViewData?.FilesToCheckInWithoutUpdate);
        }

        /// <summary>
        /// Undoes checkouts only for files the current user holds. Files that cannot be loaded, or
        /// that are checked out by someone else or by nobody, are left untouched.
        /// </summary>
        private void UndoCheckOutForForFiles(RiaSession session, List<EntityId> filesToProcess)
        {
            if (filesToProcess == null || filesToProcess.Count == 0)
                return;

            // Without a database user there is no owner to compare against, so nothing is
            // released.
            DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
            if (databaseUser == null)
                return;

            foreach (EntityId entityId in filesToProcess)
            {
                // Each file is processed separately, so a failure for one id does not stop the
                // others or abort the upload.
                try
                {
                    FileProduct file = EntityService.QueryEntity<FileProduct>(session, entityId);
                    if (file == null || file.CheckOutUser == null)
                        continue;

                    // Reference comparison with the session's user: another user's checkout is
                    // never undone here.
                    if (file.CheckOutUser != databaseUser)
                        continue;

                    // Releases the lock first, then clears the checkout fields on the file itself.
                    CheckOutService.UnlockElement(session, file);
                    CheckOutService.ResetCheckoutProperties(file);
                }
                catch
                {
                    // ignore exceptions if element not found. possible reasons: file never created, already removed
                }
            }
        }

        /// <summary>
        /// Builds the optional result list: files created by this upload plus the files the client
        /// asked for by id, converted to view data in that order.
        /// </summary>
        private void QueryFileProducts(RiaSession session, QueryUploadDirectoriesAndFilesViewData inputViewData, ElementsWithCurrentStateIdViewData resultViewData, IList<FileProduct> createdFileProducts)
        {
            if(inputViewData == null || inputViewData.QueryFilesAfterUpload == false)
                return;
            
            // Works on a copy so that adding the queried files does not change the caller's
            // createdFileProducts list.
            IList < FileProduct > fileProducts = createdFileProducts.Count > 0 ? new List<FileProduct>(createdFileProducts) : new List<FileProduct>();

            foreach (EntityId fileId in inputViewData.FilesToQueryAfterUpload)
            {
                try
                {
                    FileProduct fileProduct = EntityService.QueryEntity<FileProduct>(session, fileId);
                    fileProducts.Add(fileProduct);
                }
                catch
                {
                    // ignore exceptions if element not found. possible reasons: file never created, already removed
                }
            }

            // Replaces the result's Elements with the combined list; ids that failed to load are
            // simply absent.
            resultViewData.Elements = ViewDataServiceFactory.QueryViewDataCollection<ElementWithCurrentStateIdViewData>(session, fileProducts);
        }

        /// <summary>
        /// Recursively mirrors one archive directory under parentEntity. It derives the immediate
        /// child directory and file names from the flat archive listing, reuses or creates child
        /// directories, recurses into them, and creates or collects files. It returns the Uuids of
        /// files whose content must be written.
        /// </summary>
        private static IEnumerable<Guid> CreateDirectoryHierarchy(RiaSession session, DatabaseUser databaseUser, IStereoType directoryProductStereoType, IStereoType fileProductStereoType, IState directoryProductInitialState, IState fileProductInitialState, IElement parentEntity, IEnumerable<string> directoriesAndFiles, string relativeDirectory, IList<FileProduct> createdFileProducts)
        {
            List<string> directories = new List<string>();
            List<string> files = new List<string>();
            List<Guid> entityUuids = new List<Guid>();
            EntityId parentEntityId = EntityService.GetEntityId(session, parentEntity);
            // Keeps only archive entries under relativeDirectory and strips that prefix. With
            // relativeDirectory "/src/", "/src/a/b.txt" becomes "a/b.txt" and "/src/c.txt" becomes
            // "c.txt", while "/srcX/d" is excluded because the prefix ends with a slash.
            IEnumerable<string> relativeParts = directoriesAndFiles.Where(dir => dir.StartsWith(relativeDirectory)).Select(dir => dir.Substring(relativeDirectory.Length));

            foreach (string part in relativeParts)
            {
                string[] partSplit = part.Split('/');
                // Takes only the first path segment and keeps a slash when more follow: "a/b.txt"
                // splits to ["a","b.txt"] and yields "a/", while "c.txt" stays "c.txt". A bare
                // "a/" splits to ["a",""] and also yields "a/".
                string directory = partSplit.Count() == 1 ? partSplit.First() : partSplit.First() + '/';

                if (directory.EndsWith("/"))
                {
                    // remove trailing slash
                    string d = directory.Remove(directory.Length - 1);
                    // Deduplicates, since every deeper entry repeats its first segment, and drops
                    // the empty name produced by the directory's own entry ("/src/" minus its
                    // prefix is "").
                    if (!directories.Contains(d) && d != string.Empty)
                    {
                        directories.Add(d);
                    }
                }
                else
                {
                    if (!files.Contains(directory) && directory != string.Empty)
                    {
                        files.Add(directory);
                    }
                }
            }

            // Each child directory needs write access if it already exists and create access on
            // the parent if it does not; a skipped directory also skips everything inside it.
            foreach (string subDirectory in directories)
            {
                DirectoryProduct existingDirectory = null;

                if (parentEntity is IPackage)
                {
                    existingDirectory = ((IPackage)parentEntity).DirectoryProducts.FirstOrDefault(dir => dir.Name == subDirectory);
                }
                else if (parentEntity is DirectoryProduct)
                {
                    existingDirectory = ((DirectoryProduct)parentEntity).SubDirectoryProducts.FirstOrDefault(dir => dir.Name == subDirectory);
                }

                if (existingDirectory != null)
                {
                    EntityId directoryEntityId = EntityService.GetEntityId(session, existingDirectory);
                    // A null entity id is treated as allowed here; only an id that exists and
                    // lacks write access causes the skip.
                    if (directoryEntityId != null && !directoryEntityId.HasWriteAccessKind())
                    {
                        continue;
                    }
                }
                else
                {
                    if (!parentEntityId.HasCreateAccessKind())
                    {
                        continue;
                    }
                }

                // An existing directory is reused as is; otherwise it is created and attached to
                // the parent before being saved.
                DirectoryProduct directoryProduct = existingDirectory ?? CreateDirectoryProduct(session, databaseUser, directoryProductStereoType, directoryProductInitialState, parentEntity, subDirectory);
                session.SaveOrUpdate(directoryProduct);

                // Initial actions are scheduled only for newly created directories, never for
                // reused ones.
                if (existingDirectory == null && directoryProductInitialState != null)
                {
                    InitActionsForInitialState(session, directoryProduct);
                }

                // Recurses with the prefix extended by this directory, e.g. "/src/" becomes
                // "/src/a/", and merges the returned file Uuids.
                entityUuids.AddRange(CreateDirectoryHierarchy(session, databaseUser, directoryProductStereoType, fileProductStereoType, directoryProductInitialState, fileProductInitialState, directoryProduct, directoriesAndFiles, relativeDirectory + subDirectory + "/", createdFileProducts));
            }

            foreach (string file in files)
            {
                // Files are looked up through a DirectoryProduct cast; within this import
                // parentEntity is always a directory created or reused above.
                FileProduct fileProduct = ((DirectoryProduct)parentEntity).FileProducts.FirstOrDefault(fileProduct => fileProduct.Name == file);
                if (fileProduct == null)
                {
                    if (parentEntityId.HasCreateAccessKind())
                    {
                        KeyValuePair<Guid, FileProduct> guidAndFileProduct = CreateFileProduct(session, databaseUser, fileProductStereoType, fileProductInitialState, parentEntity, file);
                        createdFileProducts.Add(guidAndFileProduct.Value);
                        entityUuids.Add(guidAndFileProduct.Key);
                        // Files created here are saved immediately, unlike root-level files, which
                        // ImportDirectoryHierarchy saves later.
                        session.SaveOrUpdate(guidAndFileProduct.Value);
                    }
                }
                else
                {
                    EntityId fileEntityId = EntityService.GetEntityId(session, fileProduct);
                    // Existing files are overwritten only when their entity id is null or has
                    // write access; otherwise the stored content is kept.
                    if (fileEntityId == null || fileEntityId.HasWriteAccessKind())
                    {
                        entityUuids.Add(fileProduct.Uuid);
                    }
                }
            }
            return entityUuids;
        }

        /// <summary>
        /// Creates a new file entity with placeholder content values: size 0, no attributes, an
        /// empty checksum and the current UTC time as all timestamps. InsertFileOfFileDirectory
        /// replaces these once the archive content is copied. The caller saves it, and the returned
        /// pair exposes the generated Uuid for the content pass.
        /// </summary>
        private static KeyValuePair<Guid, FileProduct> CreateFileProduct(RiaSession session, DatabaseUser databaseUser, IStereoType stereoType, IState fileProductInitialState, IElement parentEntity, string fileName)
        {
            DateTime now = DateTime.UtcNow;
            FileProduct fileProduct = new FileProduct
            {
                CurrentState = fileProductInitialState,
                FileCreationDate = now,
                FileAccessDate = now,
                FileModificationDate = now,
                FileSizeInBytes = 0,
                FileAttributes = 0,
                Checksum = string.Empty,
                Name = fileName,
                Uuid = Guid.NewGuid()
            };
            // If the current user has a working folder set on the parent directory, the file gets
            // that same folder path.
            if (parentEntity is DirectoryProduct parentDirectory && parentDirectory.UserHasWorkingFolderPath(databaseUser))
            {
                fileProduct.SetUserWorkingFolder(session, databaseUser, parentDirectory.GetUserWorkingFolderPath(databaseUser));
            }

            if (fileProduct.StereoType == null)
            {
                fileProduct.StereoType = stereoType;
            }

            // Attaches the file to its parent; the stereotype is defaulted beforehand, unlike the
            // root directory case in ImportDirectoryHierarchy.
            parentEntity.AddItemToOwnedElements(fileProduct);

            if (fileProductInitialState != null)
            {
                InitActionsForInitialState(session, fileProduct);
            }

            return new KeyValuePair<Guid, FileProduct>(fileProduct.Uuid, fileProduct);
        }

        /// <summary>
        /// Builds a new directory entity under parentEntity. The name is the last segment of path,
        /// and a child working folder path is derived for the current user when the parent has one;
        /// the caller saves it and schedules initial actions.
        /// </summary>
        private static DirectoryProduct CreateDirectoryProduct(RiaSession session, DatabaseUser databaseUser, IStereoType stereoType, IState directoryProductInitialState, IElement parentEntity, string path)
        {
            DirectoryProduct directoryProduct = new DirectoryProduct
            {
                CurrentState = directoryProductInitialState,
                Name = Path.GetFileName(path),
                CreationDate = DateTime.Now
            };
            if (parentEntity is DirectoryProduct parentDirectory && parentDirectory.UserHasWorkingFolderPath(databaseUser))
            {
                // The child's working folder is the parent's folder plus the new name, e.g.
                // "D:\work\src" and "lib" give "D:\work\src\lib".
                directoryProduct.SetUserWorkingFolder(session, databaseUser, Path.Combine(parentDirectory.GetUserWorkingFolderPath(databaseUser), directoryProduct.Name));
            }

            if (directoryProduct.StereoType == null)
            {
                directoryProduct.StereoType = stereoType;
            }

            parentEntity.AddItemToOwnedElements(directoryProduct);

            return directoryProduct;
        }

        /// <summary>
        /// For package owners, each top-level directory becomes the base for archive paths, so its
        /// name is included: a file in "src/lib" is read from "/src/lib/a.txt".
        /// </summary>
        private static void InsertFiles(RiaSession session, IPackage parentPackage, ZipPackager zipPackager, IEnumerable<Guid> fileProductGuids, DatabaseUser databaseUser, bool unlockFiles)
        {
            foreach (DirectoryProduct directory in parentPackage.DirectoryProducts)
            {
                InsertFiles(session, directory, zipPackager, fileProductGuids, directory, databaseUser, unlockFiles);
            }
        }

        /// <summary>
        /// Pattern owners are handled like packages, but over the pattern's directory collection.
        /// </summary>
        private static void InsertFiles(RiaSession session, Pattern parentPattern, ZipPackager zipPackager, IEnumerable<Guid> fileProductGuids, DatabaseUser databaseUser, bool unlockFiles)
        {
            foreach (DirectoryProduct directory in parentPattern.PatternDirectoryProducts)
            {
                InsertFiles(session, directory, zipPackager, fileProductGuids, directory, databaseUser, unlockFiles);
            }
        }

        /// <summary>
        /// For a directory owner, each subdirectory is resolved with its own name as the path base.
        /// The owner's own files use the owner as base without its name, so a file directly inside
        /// it is read as "/a.txt".
        /// </summary>
        private static void InsertFiles(RiaSession session, DirectoryProduct parentDirectoryProduct, ZipPackager zipPackager, IEnumerable<Guid> fileProductGuids, DatabaseUser databaseUser, bool unlockFiles)
        {
            foreach (DirectoryProduct directory in parentDirectoryProduct.SubDirectoryProducts)
            {
                InsertFiles(session, directory, zipPackager, fileProductGuids, directory, databaseUser, unlockFiles);
            }
            
            foreach (FileProduct fileProduct in parentDirectoryProduct.FileProducts.Where(fileProduct => fileProductGuids.Any(guid => guid == fileProduct.Uuid)))
            {
                // Content is written only when the file is not checked out or is checked out by
                // the current user; files held by others keep their content.
                if (fileProduct.CheckOutUser == null || fileProduct.CheckOutUser == databaseUser)
                {
                    InsertFileOfFileDirectory(fileProduct, zipPackager, parentDirectoryProduct, false, false);
                }
            }
        }

        /// <summary>
        /// Extension owners delegate to the extension's deployment package directory, using it as
        /// the path base with its name included.
        /// </summary>
        private static void InsertFiles(RiaSession session, Extension parentExtension, ZipPackager zipPackager, IEnumerable<Guid> fileProductGuids, DatabaseUser databaseUser, bool unlockFiles)
        {
            InsertFiles(session, parentExtension.ExtensionDeploymentPackage, zipPackager, fileProductGuids, parentExtension.ExtensionDeploymentPackage, databaseUser, unlockFiles);
        }

        /// <summary>
        /// Recursive content pass below one archive root. It descends first, then writes every
        /// selected file whose Uuid was collected, resolving archive paths against topMostDirectory
        /// with its name included. It releases the caller's own checkouts after writing.
        /// </summary>
        private static void InsertFiles(RiaSession session, DirectoryProduct directoryProduct, ZipPackager zipPackager, IEnumerable<Guid> fileProductGuids, DirectoryProduct topMostDirectory, DatabaseUser databaseUser, bool unlockFiles)
        {
            foreach (DirectoryProduct subDirectoryProduct in directoryProduct.SubDirectoryProducts)
            {
                InsertFiles(session, subDirectoryProduct, zipPackager, fileProductGuids, topMostDirectory, databaseUser, unlockFiles);
            }

            foreach (FileProduct fileProduct in directoryProduct.FileProducts.Where(fileProduct => fileProductGuids.Any(guid => guid == fileProduct.Uuid)))
            {
                bool isNotCheckedOut = fileProduct.CheckOutUser == null;
                // Only evaluated as true when some user holds the file and that user is the
                // current one; a file with no checkout user counts as not checked out.
                bool isCheckedOutByCurrentUser = !isNotCheckedOut && fileProduct.CheckOutUser == databaseUser;

                if (isNotCheckedOut || isCheckedOutByCurrentUser)
                {
                    InsertFileOfFileDirectory(fileProduct, zipPackager, topMostDirectory, true, false);
                    if (isCheckedOutByCurrentUser)
                    {
                        // Releasing after the write means a checkout held by the uploader ends
                        // once the new content is in place.
                        CheckOutService.UnlockElement(session, fileProduct);
                        CheckOutService.ResetCheckoutProperties(fileProduct);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one file's content from the archive into the file entity's "Content" stream, then
        /// recomputes checksum, size and timestamps from the copied bytes. With
        /// ignoreMissingStreams set, a file that has no entry in the archive is left unchanged;
        /// otherwise it throws.
        /// </summary>
        private static void InsertFileOfFileDirectory(FileProduct fileProduct, ZipPackager zipPackager, DirectoryProduct topMostDirectory, bool includeTopMostDirectoryName, bool ignoreMissingStreams)
        {
            Stream zipPackageFileStream = zipPackager.GetFileStream(RelativePathOfFileProduct(fileProduct, topMostDirectory, includeTopMostDirectoryName));

            // Upload passes false, so every collected file must exist in the archive and a missing
            // one aborts the whole upload through the caller's rollback. Check-in passes true, so
            // files that were not sent are skipped.
            if(zipPackageFileStream == null)
            {
                if (ignoreMissingStreams)
                    return;

                throw new InvalidOperationException("There is no ZipPackage stream for this FileProduct.");
            }

            // The archive stream is owned and disposed here, while the entity stream is closed
            // right after the copy, before the stored values are updated.
            using (zipPackageFileStream)
            {
                using (Stream fileProductStream = fileProduct.GetFileStream("Content", false, FileAccess.Write))
                {
                    zipPackageFileStream.CopyTo(fileProductStream);
                }

                // CopyTo leaves the position at the end, so it is rewound; hashing from the end
                // would produce the hash of empty input.
                zipPackageFileStream.Position = 0;

                // BitConverter.ToString renders the MD5 digest as uppercase hex pairs separated by
                // hyphens, and AnnounceUpload compares client checksums against this text ignoring
                // case.
                fileProduct.Checksum = BitConverter.ToString(MD5.Create().ComputeHash(zipPackageFileStream));
                fileProduct.FileSizeInBytes = zipPackageFileStream.Length;
                // All three timestamps are set to the server's current UTC time, not taken from
                // the archive entry.
                DateTime now = DateTime.UtcNow;
                fileProduct.FileCreationDate = now;
                fileProduct.FileAccessDate = now;
                fileProduct.FileModificationDate = now;
            }
        }

        /// <summary>
        /// Turns a file's position under topMostDirectory into an archive path. For a file a.txt in
        /// src/lib with topMost "src", the result is "/lib/a.txt", or "/src/lib/a.txt" when the
        /// name is included.
        /// </summary>
        private static string RelativePathOfFileProduct(FileProduct fileProduct, DirectoryProduct topMostDirectory, bool includeTopMostDirectoryName)
        {
            if (!includeTopMostDirectoryName)
            {
                return GetRelativePathOfFileProductRecursive(fileProduct, topMostDirectory);
            }

            return '/' + topMostDirectory.Name + GetRelativePathOfFileProductRecursive(fileProduct, topMostDirectory);
        }

        /// <summary>
        /// Walks owners upward, prefixing "/" plus each name, and stops with an empty string at
        /// topMostDirectory or at the first owner that is neither a file nor a directory. If
        /// topMostDirectory is not an ancestor, the path therefore runs up to that non-directory
        /// owner.
        /// </summary>
        private static string GetRelativePathOfFileProductRecursive(IElement element, DirectoryProduct topMostDirectory)
        {
            string relativePath = string.Empty;
            FileProduct fileProduct = element as FileProduct;
            DirectoryProduct directoryProduct = element as DirectoryProduct;

            if (fileProduct != null)
            {
                relativePath = GetRelativePathOfFileProductRecursive(fileProduct.Owner, topMostDirectory) + '/' + fileProduct.Name;
            }
            else if (directoryProduct != null && element != topMostDirectory)
            {
                relativePath = GetRelativePathOfFileProductRecursive(element.Owner, topMostDirectory) + '/' + directoryProduct.Name;
            }

            return relativePath;
        }

        /// <summary>
        /// Check-in from an archive: it overwrites content for files under the root directory that
        /// are free or checked out by the caller and present in the archive, then saves the context
        /// entity. It always returns null, rolls back on failure, and deletes the archive either
        /// way.
        /// </summary>
        public ViewData CheckInFileProducts(RiaSession session, object contextEntity, QueryCheckInFilesViewData inputViewData, IEnumerable<Filter> filter)
        {
            ViewData viewData = null;
            // Validated before the try block, so a rejected path never reaches the File.Delete in
            // the finally block.
            string uploadFilePath = GetUploadFilePath(inputViewData.UploadFilePath);
            try
            {
                using (ZipPackager zipPackager =
                    new ZipPackager(uploadFilePath, FileMode.Open, FileAccess.Read))
                {
                    CheckInDirectoryHierarchy(session, inputViewData.RootDirectoryProductEntityId, zipPackager, session.GetDatabaseUser());
                }

                // Unlike the upload path, nothing is flushed here and no revisions are requested;
                // checkouts are not released either.
                session.SaveOrUpdate(contextEntity);
            }
            catch (Exception)
            {
                session.Rollback();
                throw;
            }
            finally
            {
                if (File.Exists(uploadFilePath))
                {
                    File.Delete(uploadFilePath);
                }
            }

            return viewData;
        }

        /// <summary>
        /// Loads the root directory by id; the direct cast throws when the id names something other
        /// than a DirectoryProduct.
        /// </summary>
        private static void CheckInDirectoryHierarchy(RiaSession session, EntityId contextEntityId, ZipPackager zipPackager, DatabaseUser databaseUser)
        {
            DirectoryProduct contextDirectory = (DirectoryProduct)EntityService.QueryEntity(session, contextEntityId);
            OverrideFiles(contextDirectory, zipPackager, contextDirectory, databaseUser);
        }

        /// <summary>
        /// Depth-first overwrite of every file under directoryProduct. Archive paths include the
        /// root's name, so for root "src" a file in "src/lib" is read from "/src/lib/a.txt"; files
        /// missing from the archive are skipped.
        /// </summary>
        private static void OverrideFiles(DirectoryProduct directoryProduct, ZipPackager zipPackager, DirectoryProduct topMostDirectory, DatabaseUser databaseUser)
        {
            foreach (DirectoryProduct subDirectory in directoryProduct.SubDirectoryProducts)
            {
                OverrideFiles(subDirectory, zipPackager, topMostDirectory, databaseUser);
            }
            
            foreach (FileProduct fileProduct in directoryProduct.FileProducts)
            {
                if (fileProduct.CheckOutUser == null || fileProduct.CheckOutUser == databaseUser)
                {
                    InsertFileOfFileDirectory(fileProduct, zipPackager, topMostDirectory, true, true);
                }
            }
        }

        /// <summary>
        /// Entry point for the pre-upload conflict check; the context entity must implement
        /// IElement, and the result lists only the items that clash.
        /// </summary>
        public ViewData CheckForConflicts(RiaSession session, object contextEntity, QueryProductsViewData inputViewData, IEnumerable<Filter> filter)
        {
            return CheckForAlreadyUsedNames(session, inputViewData, (IElement)contextEntity);
        }

        /// <summary>
        /// Compares the client's planned top-level files and directories with the context element's
        /// owned elements by name. It returns only existing matches, each with a suggested unique
        /// name and entity id, and recurses into matched directories. It also throws on the first
        /// file that breaks the applicable size limit.
        /// </summary>
        private static QueryProductsViewData CheckForAlreadyUsedNames(RiaSession session, QueryProductsViewData inputViewData, IElement contextEntity)
        {
            // Limit in megabytes for this element; null means unlimited, in which case every size
            // assertion below returns at once.
            double? maxFileSize = contextEntity.GetContextElementMaxSizeLimit(true);

            QueryProductsViewData productsViewData = new QueryProductsViewData
            {
                QueryFileProducts = new ViewDataCollection<QueryFileProductViewData>(),
                QueryDirectoryProducts = new ViewDataCollection<QueryDirectoryProductViewData>()
            };

            foreach (QueryFileProductViewData queryFileProductViewData in inputViewData.QueryFileProducts.Items)
            {
                AssertFileSizeLimit(queryFileProductViewData, maxFileSize);

                // The client name may carry a path, so only its last segment is compared, exactly
                // and case-sensitively.
                var @file = contextEntity.OwnedElements.OfType<FileProduct>().FirstOrDefault(file => file.Name == Path.GetFileName(queryFileProductViewData.Name));

                if (@file != null)
                {
                    DatabaseUser databaseUser = session.GetDatabaseUser();
                    bool checkedOutByCurrentUser = @file.CheckOutUser == databaseUser;
                    // Prefers the caller's own checkout path when set and not blank; otherwise it
                    // combines the caller's working folder with the file name.
                    string fullPath = checkedOutByCurrentUser && !string.IsNullOrWhiteSpace(@file.CheckOutPath) ? @file.CheckOutPath : Path.Combine(@file.GetUserWorkingFolderPath(databaseUser), @file.Name);
                    // Top-level matches also report who holds the checkout, so the client can tell
                    // the caller's own checkout from someone else's.
                    QueryFileProductViewData existingFileProductViewData = new QueryFileProductViewData
                    {
                        Name = queryFileProductViewData.Name,
                        NewName = GetUniqueFileProductName(queryFileProductViewData.Name, contextEntity as DirectoryProduct),
                        FullPath = fullPath,
                        RootPath = queryFileProductViewData.RootPath,
                        EntityId = EntityService.GetEntityId(session, @file),
                        CheckOutUserId = @file.CheckOutUser != null ? EntityService.GetEntityId(session, @file.CheckOutUser) : null,
                        CheckOutUserFullName = @file.CheckOutUser != null ? @file.CheckOutUser.FullName : null,
                        IsCheckedByCurrentUser = checkedOutByCurrentUser
                    };
                    productsViewData.QueryFileProducts.Add(existingFileProductViewData);
                }
            }

            foreach (QueryDirectoryProductViewData queryDirectoryProductViewData in inputViewData.QueryDirectoryProducts.Items)
            {
                DirectoryProduct directory = contextEntity.OwnedElements.OfType<DirectoryProduct>().FirstOrDefault(directory => directory.Name == Path.GetFileName(queryDirectoryProductViewData.Name));

                if (directory != null)
                {
                    // An existing directory marked Limited inherits the parent's limit; otherwise
                    // its own context limit is looked up with false, whereas the top-level lookup
                    // uses true.
                    double? maxDirSize = directory.UploadFileSizeLimit == UploadFileSizeLimit.Limited ? maxFileSize : directory.GetContextElementMaxSizeLimit(false);
                    QueryDirectoryProductViewData existingDirectoryViewData = new QueryDirectoryProductViewData
                    {
                        Name = queryDirectoryProductViewData.Name,
                        RootPath = queryDirectoryProductViewData.RootPath,
                        EntityId = EntityService.GetEntityId(session, directory)
                    };
                    productsViewData.QueryDirectoryProducts.Add(existingDirectoryViewData);
                    CheckForAlreadyUsedNames(session, existingDirectoryViewData, queryDirectoryProductViewData, directory, maxDirSize);
                }
                else
                {
                    // A directory that does not exist yet cannot clash by name, but every file in
                    // its planned subtree is still checked against the current limit.
                    AssertDirectoryHierarchyFileSizeLimit(queryDirectoryProductViewData, maxFileSize);
                }
            }

            return productsViewData;
        }

        /// <summary>
        /// Nested version of the conflict check, filling queryDirectory with the clashes found
        /// inside contextDirectory. Unlike the top level, matched files carry only name, suggested
        /// name, root path and entity id.
        /// </summary>
        private static void CheckForAlreadyUsedNames(RiaSession session, QueryDirectoryProductViewData queryDirectory, QueryDirectoryProductViewData inputViewData, DirectoryProduct contextDirectory, double? fileMaxSizeLimit)
        {
            queryDirectory.QueryFileProducts = new ViewDataCollection<QueryFileProductViewData>();
            queryDirectory.QueryDirectoryProducts = new ViewDataCollection<QueryDirectoryProductViewData>();

            foreach (QueryFileProductViewData queryFileProductViewData in inputViewData.QueryFileProducts.Items)
            {
                AssertFileSizeLimit(queryFileProductViewData, fileMaxSizeLimit);

                var @file = contextDirectory.FileProducts.FirstOrDefault(file => file.Name == Path.GetFileName(queryFileProductViewData.Name));
                if (@file != null)
                {
                    QueryFileProductViewData existingFileProductViewData = new QueryFileProductViewData
                    {
                        Name = queryFileProductViewData.Name,
                        NewName = GetUniqueFileProductName(queryFileProductViewData.Name, contextDirectory),
                        RootPath = queryFileProductViewData.RootPath,
                        EntityId = EntityService.GetEntityId(session, @file)
                    };
                    queryDirectory.QueryFileProducts.Add(existingFileProductViewData);
                }
            }

            foreach (QueryDirectoryProductViewData queryDirectoryProductViewData in inputViewData.QueryDirectoryProducts.Items)
            {
                DirectoryProduct directory = contextDirectory.SubDirectoryProducts.FirstOrDefault(directory => directory.Name == Path.GetFileName(queryDirectoryProductViewData.Name));
                if (directory != null)
                {
                    // Same inheritance rule as at the top level: Limited takes the limit passed
                    // in, anything else uses the directory's own limit.
                    double? maxDirSize = directory.UploadFileSizeLimit == UploadFileSizeLimit.Limited ? fileMaxSizeLimit : directory.GetContextElementMaxSizeLimit(false);
                    QueryDirectoryProductViewData existingDirectoryViewData = new QueryDirectoryProductViewData
                    {
                        Name = queryDirectoryProductViewData.Name,
                        RootPath = queryDirectoryProductViewData.RootPath,
                        EntityId = EntityService.GetEntityId(session, directory)
                    };
                    queryDirectory.QueryDirectoryProducts.Add(existingDirectoryViewData);
                    CheckForAlreadyUsedNames(session, existingDirectoryViewData, queryDirectoryProductViewData, directory, maxDirSize);
                }
                else
                {
                    AssertDirectoryHierarchyFileSizeLimit(queryDirectoryProductViewData, fileMaxSizeLimit);
                }
            }
        }
        #region Helper Methods for Check For Conflicts

        /// <summary>
        /// Recursively asserts the limit on every file in a planned directory subtree that has no
        /// server counterpart; with no limit it returns immediately.
        /// </summary>
        private static void AssertDirectoryHierarchyFileSizeLimit(QueryDirectoryProductViewData queryDirectoryProductViewData, double? maxFileSizeLimit)
        {
            if (!maxFileSizeLimit.HasValue)
            {
                return;
            }

            foreach (QueryFileProductViewData fileProductViewData in queryDirectoryProductViewData.QueryFileProducts.Items)
            {
                AssertFileSizeLimit(fileProductViewData, maxFileSizeLimit);
            }

            foreach (QueryDirectoryProductViewData directoryProductViewData in queryDirectoryProductViewData.QueryDirectoryProducts.Items)
            {
                AssertDirectoryHierarchyFileSizeLimit(directoryProductViewData, maxFileSizeLimit);
            }
        }

        /// <summary>
        /// Throws when a planned file is larger than the limit, which is given in megabytes while
        /// FileSize is in bytes. The message is a pipe-separated key with the file name, its size
        /// and the limit, both rounded to two decimals.
        /// </summary>
        private static void AssertFileSizeLimit(QueryFileProductViewData queryFileProductViewData, double? maxFileSizeLimit)
        {
            if (!maxFileSizeLimit.HasValue)
            {
                return;
            }

            // With a 2 MB limit the threshold is 2 × 1,048,576 = 2,097,152 bytes; a file of
            // exactly that size passes.
            if (queryFileProductViewData.FileSize <= maxFileSizeLimit.Value * MegaByte)
            {
                return;
            }

            // For a 3,000,000-byte file, 3,000,000 / 1,048,576 is about 2.861, which rounds to
            // 2.86 for the message.
            double fileSizeInMB = Math.Round(queryFileProductViewData.FileSize / MegaByte, 2);
            double maxFileSizeInMB = Math.Round(maxFileSizeLimit.Value, 2);

            if (fileSizeInMB < maxFileSizeInMB)
            {
                fileSizeInMB = maxFileSizeInMB + 0.01;
            }

            var exceptionMsg = "_MESSAGE_|ValidationError_MaxFileSizeLimit_UploadWithNameAndSizeException|{0}|{1}|{2}";
            throw new Exception(string.Format(exceptionMsg,
                                             queryFileProductViewData.Name,
                                             fileSizeInMB,
                                             maxFileSizeInMB));

        }

        /// <summary>
        /// Matches the first parenthesised run of digits, including an empty pair "()"; group 1
        /// holds the digits.
        /// </summary>
        private static readonly Regex FileNameRegex = new Regex(@"\((\d*)\)");
        /// <summary>
        /// Suggests a free name by adding or incrementing a number in parentheses. "report.txt"
        /// gives "report (1).txt", "report (1).txt" gives "report (2).txt" and "(3).txt" gives
        /// "(4).txt". The counter keeps rising while a file or subdirectory of the parent already
        /// has that name.
        /// </summary>
        private static string GetUniqueFileProductName(string fileName, DirectoryProduct parentDirectory)
        {
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            string extension = Path.GetExtension(fileName);
            StringBuilder newFileName = new StringBuilder(fileNameWithoutExtension);

            int index;
            var match = FileNameRegex.Match(fileNameWithoutExtension);
            // An empty "()" matches the regex but fails TryParse, so "a().txt" keeps its text and
            // becomes "a() (1).txt".
            if (match.Success && int.TryParse(match.Groups[1].Value, out index))
            {
                index++;

                // Remove number in parenthesis if excists Filename(1) => Filename
                if (newFileName.Length != match.Groups[1].Length + 2)
                {
                    // For "report (1)" the match "(1)" starts at 7 and the space before it is
                    // removed too, leaving "report". Only the first match is removed, so "v(2)
                    // draft" becomes "v draft" and is then suffixed " (3)".
                    int removeStart = match.Index > 0 && newFileName[match.Index - 1] == ' ' ? match.Index - 1 : match.Index;
                    newFileName.Remove(removeStart, match.Index + match.Length - removeStart);
                }
                else
                {
                    // The name is only the number in parentheses, e.g. "(3)", so nothing remains
                    // and no separating space is added.
                    newFileName.Clear();
                }
            }
            else
            {
                index = 1;
            }

            // A space separates the remaining text from the new number, but only when some text is
            // left.
            if (newFileName.Length > 0)
            {
                newFileName.Append(' ');
            }
            string postFixFileName = $"{newFileName}({index}){extension}";

            // Probes upward until neither a file nor a subdirectory of the parent uses the name;
            // the comparison is exact and case-sensitive.
            while (parentDirectory.FileProducts.Any(file => file.Name == postFixFileName) ||
                   parentDirectory.SubDirectoryProducts.Any(dir => dir.Name == postFixFileName))
            {
                index++;
                postFixFileName = $"{newFileName}({index}){extension}";
            }

            return postFixFileName;
        }
        #endregion Helper Methods for Check For Conflicts

        /// <summary>
        /// Records the chosen upload target as the user's most recent one. The target's project or
        /// organisation and the directory itself are moved to the front of the user's serialized
        /// settings, creating the settings entity and entries when missing. Inputs of any other
        /// type do nothing, and the result is always null.
        /// </summary>
        public ViewData SaveUploadProductsDialogSettings(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var viewData = inputViewDatas.FirstOrDefault();

            // The client sends an entity id; the directory's Uuid is written back onto the view
            // data so it can be matched against the stored Uuids.
            if (viewData is UploadFileProductDirectoryData uploadFileProductDirectoryDialog)
            {
                var directoryEntityId = uploadFileProductDirectoryDialog.EntityId;
                var directoryProduct = EntityService.QueryEntity<DirectoryProduct>(session, directoryEntityId);
                // Settings are grouped by the directory's element context, identified by Uuid and
                // by its entity type name.
                var selectedUuIdOfProjectOrOraganization = directoryProduct.GetElementContext().Uuid;
                var typ = directoryProduct.GetElementContext().EntityTypeName;
                uploadFileProductDirectoryDialog.Uuid = directoryProduct.Uuid;

                var databaseUser = session.GetDatabaseUser();
                // Only the first stored settings entity for the user is used.
                var uploadProductsSetting =
                    ProductEntityWrappersDatabaseUserExt.GetUploadFileProductsSettings(databaseUser, session).ToList()
                        .FirstOrDefault();

                UploadSettings uploadSetting;
                // New settings start with an empty name, the global stereotype for the settings
                // type, the current user as owner and an empty list; nothing is stored until the
                // SaveOrUpdate below.
                if (uploadProductsSetting == null)
                {
                    // settings does not yet exists
                    // create new settings and a new add organization or project with my uploaded directory

                    uploadProductsSetting = new UploadFileProductsSettings(session);
                    uploadProductsSetting.StereoType = session.GetGlobalStereoTypeByType(typeof(UploadFileProductsSettings));
                    uploadProductsSetting.Name = string.Empty;
                    uploadProductsSetting.DatabaseUser = databaseUser;

                    uploadSetting = new UploadSettings
                    {
                        OrganisationOrProjects = new List<UploadSettingOrganisationOrProject>()
                    };
                }
                else
                {
                    // setting does exists
                    uploadSetting = UploadSettings.CreateFromSerializedString(uploadProductsSetting.UploadSetting);
                }

                // Null entries in the deserialized list are tolerated and skipped during the
                // lookup.
                var organizationOrProjects = uploadSetting.OrganisationOrProjects.FirstOrDefault(
                    orgOrProj => orgOrProj != null && orgOrProj.Uuid == selectedUuIdOfProjectOrOraganization);

                if (organizationOrProjects == null)
                {
                    // add not yet configured organisation or project for user
                    organizationOrProjects = new UploadSettingOrganisationOrProject { Directories = new List<UploadSettingDirectory>() };
                    organizationOrProjects.Uuid = selectedUuIdOfProjectOrOraganization;
                    // The type name "Project" maps to a project entry; any other context type name
                    // is stored as an organisation.
                    if (typ == "Project")
                    {
                        organizationOrProjects.Type = UploadSettingOrganisationOrProject.SettingsType.Project;
                    }
                    else
                    {
                        organizationOrProjects.Type = UploadSettingOrganisationOrProject.SettingsType.Organisation;
                    }
                }
                else
                {
                    // remove existing configured organisation or project 
                    uploadSetting.OrganisationOrProjects.Remove(organizationOrProjects);
                }
                
                // An existing directory entry is removed and then reinserted, so it moves to the
                // front instead of appearing twice.
                var directoryToBeUpdated = organizationOrProjects.Directories.FirstOrDefault(dir => dir != null && dir.Uuid == uploadFileProductDirectoryDialog.Uuid);
                if (directoryToBeUpdated == null)
                {
                    directoryToBeUpdated = new UploadSettingDirectory { Uuid = uploadFileProductDirectoryDialog.Uuid };
                }
                else
                {
                    organizationOrProjects.Directories.Remove(directoryToBeUpdated);
                }

                // Inserting both entries at index 0 keeps the lists in most-recent-first order,
                // and InitUploadProductsDialog reads them in that order.
                organizationOrProjects.Directories.Insert(0, directoryToBeUpdated);
                uploadSetting.OrganisationOrProjects.Insert(0, organizationOrProjects);

                // The whole settings object is serialized back into one string property and saved
                // on the settings entity.
                var settingsAsString = uploadSetting.Serialize();
                uploadProductsSetting.UploadSetting = settingsAsString;
                session.SaveOrUpdate(uploadProductsSetting);
            }

            return null;
        }


        /// <summary>
        /// Rebuilds the upload dialog's recent targets from the user's stored settings, keeping
        /// their most-recent-first order. Organisations, projects and directories are looked up by
        /// Uuid, and entries whose entity no longer exists are dropped. The Files collection is
        /// always returned empty.
        /// </summary>
        public ViewData InitUploadProductsDialog(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            UploadFileProductsDialogData initUploadProductsDialogData = new UploadFileProductsDialogData
            {
                Files = new ViewDataCollection<UploadFileProductFileData>(),
                OrganizationsOrProjects = new ViewDataCollection<UploadFileProductOrganizationOrProjectViewData>()
            };

            var nHibernateSession = session.GetNHibernateSession();
            var databaseUser = session.GetDatabaseUser();
            var uploadProductsSetting =
                ProductEntityWrappersDatabaseUserExt.GetUploadFileProductsSettings(databaseUser, session).ToList().FirstOrDefault();

            // No settings or an empty settings string produce an empty dialog rather than an
            // error.
            if (uploadProductsSetting != null && !string.IsNullOrEmpty(uploadProductsSetting.UploadSetting))
            {
                var uploadSetting = UploadSettings.CreateFromSerializedString(uploadProductsSetting.UploadSetting);
                foreach (var uploadSettingOrganisationOrProject in uploadSetting.OrganisationOrProjects)
                {
                    if (uploadSettingOrganisationOrProject.Type == UploadSettingOrganisationOrProject.SettingsType.Organisation)
                    {
                        // NHibernate's UniqueResult yields null when no row matches the Uuid,
                        // which is how deleted targets are skipped.
                        var organization =
                            nHibernateSession.CreateCriteria(typeof(Organization))
                                .Add(Restrictions.Eq("Uuid", uploadSettingOrganisationOrProject.Uuid))
                                .UniqueResult<Organization>();

                        if (organization != null)
                        {
                            UploadFileProductOrganizationOrProjectViewData uploadFileProductFileOrLocalPath = new UploadFileProductOrganizationOrProjectViewData
                            {
                                Directories = new ViewDataCollection<UploadFileProductDirectoryData>()
                            };

                            uploadFileProductFileOrLocalPath.EntityId = EntityService.GetEntityId(session, organization);
                            uploadFileProductFileOrLocalPath.Name = organization.Name;
                            uploadFileProductFileOrLocalPath.Uuid = organization.Uuid;

                            foreach (var uploadSettingDirectory in uploadSettingOrganisationOrProject.Directories)
                            {
                                var directory =
                                    nHibernateSession.CreateCriteria(typeof(DirectoryProduct))
                                        .Add(Restrictions.Eq("Uuid", uploadSettingDirectory.Uuid))
                                        .UniqueResult<DirectoryProduct>();

                                if (directory != null)
                                {
                                    // Directories are converted with depth 0 for the dialog, and
                                    // any that no longer exist are left out.
                                    var uploadDirectory = ViewDataServiceFactory.QueryViewData<UploadFileProductDirectoryData>(session, directory, 0);
                                    uploadFileProductFileOrLocalPath.Directories.Add(uploadDirectory);
                                }
                            }

                            // An organisation is added even if none of its stored directories
                            // still exist, giving it an empty directory list.
                            initUploadProductsDialogData.OrganizationsOrProjects.Add(uploadFileProductFileOrLocalPath);
                        }
                    }
                    else
                    {
                        var project =
                            nHibernateSession.CreateCriteria(typeof(Project))
                                .Add(Restrictions.Eq("Uuid", uploadSettingOrganisationOrProject.Uuid))
                                .UniqueResult<Project>();

                        if (project != null)
                        {
                            UploadFileProductOrganizationOrProjectViewData uploadFileProductFileOrLocalPath = new UploadFileProductOrganizationOrProjectViewData
                            {
                                Directories = new ViewDataCollection<UploadFileProductDirectoryData>()
                            };

                            uploadFileProductFileOrLocalPath.EntityId = EntityService.GetEntityId(session, project);
                            uploadFileProductFileOrLocalPath.Name = project.Name;
                            uploadFileProductFileOrLocalPath.Uuid = project.Uuid;

                            foreach (var uploadSettingDirectory in uploadSettingOrganisationOrProject.Directories)
                            {
                                // Null directory entries in the stored list are skipped for
                                // projects.
                                if (uploadSettingDirectory != null)
                                {
                                    var directory =
                                        nHibernateSession.CreateCriteria(typeof(DirectoryProduct))
                                            .Add(Restrictions.Eq("Uuid", uploadSettingDirectory.Uuid))
                                            .UniqueResult<DirectoryProduct>();

                                    if (directory != null)
                                    {
                                        var uploadDirectory = ViewDataServiceFactory.QueryViewData<UploadFileProductDirectoryData>(session, directory, 0);
                                        uploadFileProductFileOrLocalPath.Directories.Add(uploadDirectory);
                                    }
                                }
                            }

                            initUploadProductsDialogData.OrganizationsOrProjects.Add(uploadFileProductFileOrLocalPath);
                        }
                    }
                }
            }

            return initUploadProductsDialogData;
        }

        /// <summary>
        /// Compares a client-side directory tree announced before upload with the context
        /// directory. The result is a comparison tree marking created, removed and changed items
        /// and files over the size limit. The context entity must be a DirectoryProduct, and
        /// nothing is written.
        /// </summary>
        public ViewData AnnounceUpload(
            RiaSession session,
            object contextEntity,
            NoticeDirectoryViewData inputViewData,
            IEnumerable<Filter> filter)
        {
            var directoryProduct = (DirectoryProduct)contextEntity;
            var compareDirectoryViewData = ViewDataServiceFactory.QueryViewData<CompareDirectoryDialogData>(
                session, 
                contextEntity);

            compareDirectoryViewData.RootDirectory = CreateCompareHierarchy(
                        session, 
                        inputViewData,
                        directoryProduct, 
                        directoryProduct.GetContextElementMaxSizeLimit(true));

            return compareDirectoryViewData;
        }

        /// <summary>
        /// Builds one comparison node from a client directory, a server directory or both. If only
        /// the client has it, the node is marked created; if only the server has it, the node is
        /// marked removed, and its whole subtree follows because the recursion passes a null client
        /// directory. Children are matched by name ignoring case, and items the user may not change
        /// are left out.
        /// </summary>
        private static CompareDirectoryViewData CreateCompareHierarchy(RiaSession session, NoticeDirectoryViewData directory, DirectoryProduct directoryProduct, double? maxFileSize)
        {
            // At least one side must exist, since the node's name and contents come from whichever
            // side is present.
            if (directory == null && directoryProduct == null)
            {
                throw new ArgumentException("The arguments directory and directoryProduct cannot be both null.");
            }

            // Null for directories that exist only on the client; in that case the create-access
            // checks below are skipped for their children.
            EntityId directoryEntityId = directoryProduct != null ? EntityService.GetEntityId(session, directoryProduct) : null;
            CompareDirectoryViewData directoryComparison = null;
            if (directoryProduct != null)
            {
                directoryComparison =
                    ViewDataServiceFactory.QueryViewData<CompareDirectoryViewData>(session, directoryProduct);
            }
            else
            {
                directoryComparison = new CompareDirectoryViewData
                {
                    StereoTypeHierarchy = session.GetGlobalStereoTypeByType(typeof(DirectoryProduct)).GetStereoTypeHierarchy(session),
                    SubDirectories = new ViewDataCollection<CompareDirectoryViewData>(),
                    SubFiles = new ViewDataCollection<CompareFileViewData>()
                };
            }

            // A client directory takes its name from the client and is marked created when the
            // server has none; otherwise the server directory is reported as removed.
            if (directory != null)
            {
                directoryComparison.Name = directory.Name;
                directoryComparison.IsCreated = directoryProduct == null;
            }
            else
            {
                directoryComparison.Name = directoryProduct.Name;
                directoryComparison.IsRemoved = true;
            }

            if (directory != null)
            {
                foreach (NoticeDirectoryViewData subDirectory in directory.SubDirectories.Items)
                {
                    // Matching ignores case, so a client "SRC" pairs with a server "src".
                    DirectoryProduct subDirectoryProduct = directoryProduct == null ? null :
                        directoryProduct.SubDirectoryProducts.FirstOrDefault(dir => string.Equals(
                            dir.Name,
                            subDirectory.Name,
                            StringComparison.InvariantCultureIgnoreCase));
                    if (subDirectoryProduct != null)
                    {
                        if (!EntityService.GetEntityId(session, subDirectoryProduct).HasWriteAccessKind())
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // A new subdirectory needs create access on the existing parent; under a
                        // parent that is itself new, no check is made.
                        if (directoryEntityId != null && !directoryEntityId.HasCreateAccessKind())
                        {
                            continue;
                        }
                    }

                    // A new subdirectory inherits the current limit, while an existing one uses
                    // its own context limit.
                    double? maxDirSize = subDirectoryProduct == null
                        ? maxFileSize
                        : subDirectoryProduct.GetContextElementMaxSizeLimit(true);

                    directoryComparison.SubDirectories.Add(CreateCompareHierarchy(session, subDirectory, subDirectoryProduct, maxDirSize));
                }

                foreach (NoticeFileViewData subFile in directory.SubFiles.Items)
                {
                    CompareFileViewData existingFileComparison = null;
                    // Files are matched like directories, by name ignoring case; client "a.txt"
                    // and server "A.TXT" are compared, not reported as one created and one
                    // removed.
                    FileProduct existingFile = directoryProduct == null ? null :
                        directoryProduct.FileProducts.FirstOrDefault(
                            @file => string.Equals(@file.Name,
                                subFile.Name,
                                StringComparison.InvariantCultureIgnoreCase));
                    if (existingFile != null)
                    {
                        existingFileComparison =
                            ViewDataServiceFactory.QueryViewData<CompareFileViewData>(session, existingFile);
                        // Existing files the user cannot write are dropped from the comparison.
                        if (!existingFileComparison.EntityId.HasWriteAccessKind())
                        {
                            continue;
                        }
                    }
                    else
                    {
                        existingFileComparison = new CompareFileViewData
                        {
                            StereoTypeHierarchy = session.GetGlobalStereoTypeByType(typeof(FileProduct)).GetStereoTypeHierarchy(session)
                        };
                        // New files need create access on an existing parent directory.
                        if (directoryEntityId != null && !directoryEntityId.HasCreateAccessKind())
                        {
                            continue;
                        }
                    }

                    // With a 2 MB limit, a 3,000,000-byte file exceeds 2,097,152 bytes, so it is
                    // flagged with FileSize ≈ 2.86 (megabytes) and MaxFileSize 2.
                    if (maxFileSize != null && subFile.FileSize > maxFileSize.Value*MegaByte)
                    {
                        existingFileComparison.ExceedsFileSizeLimit = maxFileSize != null && subFile.FileSize > maxFileSize.Value*MegaByte;
                        existingFileComparison.FileSize = subFile.FileSize/MegaByte;
                        existingFileComparison.MaxFileSize = maxFileSize.Value;
                    }

                    existingFileComparison.Name = subFile.Name;
                    existingFileComparison.FileExtension = subFile.FileExtension;
                    existingFileComparison.LocalModificationDate = subFile.FileModificationDate;

                    directoryComparison.SubFiles.Add(existingFileComparison);

                    if (existingFile == null)
                    {
                        existingFileComparison.IsCreated = true;
                    }
                    else
                    {
                        // The checksum comparison ignores case, and a mismatch sets the Checksum
                        // flag in Changes.
                        if (!string.Equals(subFile.Checksum, existingFile.Checksum, StringComparison.InvariantCultureIgnoreCase))
                        {
                            existingFileComparison.Changes |= FileProductChangeKind.Checksum;
                        }

                        // Timestamps must be exactly equal; any difference sets the
                        // ModificationDate flag, even when the content is the same.
                        if (subFile.FileModificationDate != existingFile.FileModificationDate)
                        {
                            existingFileComparison.Changes |= FileProductChangeKind.ModificationDate;
                        }
                    }
                }
            }

            // A directory that exists only on the client has no server children to report as
            // removed.
            if (directoryProduct == null)
            {
                return directoryComparison;
            }

            // Server subdirectories without a client counterpart, or all of them when the client
            // side is null, are reported as removed, but only when the user has delete access.
            foreach (DirectoryProduct subDirectoryProduct in directoryProduct.SubDirectoryProducts.Where(
                dir => directory == null ||
                       !directory.SubDirectories.Items.Any(
                           subDir => string.Equals(dir.Name,
                               subDir.Name,
                               StringComparison.InvariantCultureIgnoreCase))))
            {
                if (EntityService.GetEntityId(session, subDirectoryProduct).HasDeleteAccessKind())
                {
                    double? maxDirSize = subDirectoryProduct == null
                        ? maxFileSize
                        : subDirectoryProduct.GetContextElementMaxSizeLimit(true);
                    directoryComparison.SubDirectories.Add(CreateCompareHierarchy(session, directory: null, directoryProduct: subDirectoryProduct, maxFileSize: maxDirSize));
                }
            }

            // Server files the client no longer has are reported as removed, again only with
            // delete access, using the server's own name and extension.
            foreach (FileProduct localFile in directoryProduct.FileProducts.Where(
                file => directory == null ||
                        !directory.SubFiles.Items.Any(
                            subFile => string.Equals(file.Name,
                                subFile.Name,
                                StringComparison.InvariantCultureIgnoreCase))))
            {
                if (EntityService.GetEntityId(session, localFile).HasDeleteAccessKind())
                {
                    CompareFileViewData existingFileComparison =
                        ViewDataServiceFactory.QueryViewData<CompareFileViewData>(session, localFile);
                    existingFileComparison.Name = localFile.Name;
                    existingFileComparison.FileExtension = localFile.FileExtension;
                    existingFileComparison.IsRemoved = true;
                    directoryComparison.SubFiles.Add(existingFileComparison);
                }
            }

            return directoryComparison;
        }
        
        /// <summary>
        /// Links the requirements the client selected to the directories and files selected in the
        /// comparison dialog, creating one satisfies relationship per requirement and product pair.
        /// It then updates the user's recent requirements list. It does nothing and returns null
        /// when the context is not a directory, the input is empty or the relationship type is
        /// unknown.
        /// </summary>
        public ViewData HandleSatisfiedRequirements(RiaSession session, object contextEntity, SatisfiedRequirementsContextViewData inputViewData, IEnumerable<Filter> filter)
        {
            DirectoryProduct contextDirectoryProduct = contextEntity as DirectoryProduct;
            if (contextDirectoryProduct == null)
                return null;

            // Requires at least one requirement and at least one selected directory or file.
            if(inputViewData == null || !inputViewData.SatisfiedRequirements.Items.Any() ||
                !(inputViewData.SelectedDirectories.Items.Any() || inputViewData.SelectedFiles.Items.Any()))
                return null;

            Type satisfiesReqRshipType = null;
            // The relationship type is resolved by full name at run time, so this operation
            // quietly does nothing when that type is not registered.
            if (!EntityService.TryGetKnownEntityWrapperTypeByFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship", out satisfiesReqRshipType))
                return null;

            List<IElement> satisfyingProducts = new List<IElement>();

            foreach (CompareDirectoryViewData comparedDirectory in inputViewData.SelectedDirectories.Items)
            {
                // Items that already existed carry an entity id. Newly uploaded ones are found
                // from their local path under the context directory and may resolve to null, which
                // CreateSatisfiesRship skips.
                satisfyingProducts.Add(comparedDirectory.EntityId != null
                                    ? EntityService.QueryEntity<DirectoryProduct>(session, comparedDirectory.EntityId)
                                    : GetCreatedDirectoryOrFile(comparedDirectory.LocalPath, contextDirectoryProduct));
            }

            foreach (CompareFileViewData comparedFile in inputViewData.SelectedFiles.Items)
            {
                satisfyingProducts.Add(comparedFile.EntityId != null
                                    ? EntityService.QueryEntity<FileProduct>(session, comparedFile.EntityId)
                                    : GetCreatedDirectoryOrFile(comparedFile.LocalPath, contextDirectoryProduct));
            }

            // Every requirement is linked to every product: 2 requirements and 3 products give up
            // to 6 relationships.
            foreach (SatisfiedRequirementViewData satisfiedRequirement in inputViewData.SatisfiedRequirements.Items)
            {
                IDomainElement requirementAsElement = EntityService.QueryEntity<IDomainElement>(session, satisfiedRequirement.RequirementId);

                foreach (IElement satisfyingProduct in satisfyingProducts)
                {
                    CreateSatisfiesRship(session, satisfyingProduct, satisfiesReqRshipType, requirementAsElement);
                }
            }

            // The recent list is updated even when every relationship already existed and none was
            // created.
            UpdateRecentlySatisfiedRequirementsSetting(session, contextDirectoryProduct, inputViewData.SatisfiedRequirements.Items);

            return null;
        }

        /// <summary>
        /// Creates one satisfies relationship from product to requirement through reflection on the
        /// wrapper type. A null product or an existing dependency of the same subtype to the same
        /// requirement is skipped, so repeated calls do not duplicate links.
        /// </summary>
        private static void CreateSatisfiesRship(RiaSession session, IElement product, Type satisfiesReqRshipType, IDomainElement requirementAsElement)
        {
            if (product == null || product.Dependencies.OfType<IDomainDependency>().Any(dep => dep.SubtypeName == satisfiesReqRshipType.FullName && dep.ServerElement == requirementAsElement))
                return;

            // The wrapper is built with its session constructor, and both ParentElement and
            // Element are set to the product before the wrapped Instance is configured.
            AbstractDomainEntityWrapper satisfiesReqRship = (AbstractDomainEntityWrapper)Activator.CreateInstance(satisfiesReqRshipType, session);
            satisfiesReqRshipType.GetProperty("ParentElement").SetValue(satisfiesReqRship, product, null);
            satisfiesReqRshipType.GetProperty("Element").SetValue(satisfiesReqRship, product, null);

            // The requirement is set as the dependency's server element, with an empty name and
            // the global stereotype for the wrapper type, and then the wrapper is saved.
            IDomainDependency satisfiesReqRshipInstance = (IDomainDependency)satisfiesReqRshipType.GetProperty("Instance").GetValue(satisfiesReqRship, null);
            satisfiesReqRshipInstance.ServerElement = requirementAsElement;
            satisfiesReqRshipInstance.Name = string.Empty;
            satisfiesReqRshipInstance.StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, satisfiesReqRshipType);

            session.Save(satisfiesReqRship);
        }

        /// <summary>
        /// Resolves a backslash-separated local path to a directory or file under contextDirectory,
        /// ignoring the first segment, which stands for the context directory itself. For
        /// "src\lib\a.txt" it steps into "lib" and then returns the file "a.txt" there, or null if
        /// there is none. Matching ignores case.
        /// </summary>
        private static IElement GetCreatedDirectoryOrFile(string localPath, DirectoryProduct contextDirectory)
        {
            if (string.IsNullOrEmpty(localPath) || contextDirectory == null)
                return null;

            string[] parts = localPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

            // A path with only the root segment, such as "src", resolves to nothing.
            if (parts.Length <= 1)
                return null;

            DirectoryProduct currentDir = contextDirectory;

            foreach (string part in parts.Skip(1)) // ignore first item as not needed for comparison (=root dir, always equal to context directory)
            {
                // SingleOrDefault throws if two subdirectories differ only in case, because both
                // match.
                DirectoryProduct dir = currentDir.SubDirectoryProducts
                                                 .SingleOrDefault(subDir => string.Equals(subDir.Name, part,
                                                                                          StringComparison.
                                                                                              InvariantCultureIgnoreCase));
                if (dir != null)
                {
                    currentDir = dir;
                }
                else
                {
                    // The first segment that is not a subdirectory ends the walk and is looked up
                    // as a file; any later segments are ignored.
                    return currentDir.FileProducts
                                     .SingleOrDefault(
                                         file =>
                                         string.Equals(file.Name, part,
                                                       StringComparison.InvariantCultureIgnoreCase));
                }
            }

            return currentDir;
        }

        // Update list of recently satisfied requirements of the project user setting
        private void UpdateRecentlySatisfiedRequirementsSetting(RiaSession session, IElement contextFileOrDirectoryProduct, IEnumerable<SatisfiedRequirementViewData> satisfiedRequirements)
        {
            // Keeps the project user's recently satisfied requirement ids as a pipe-separated list
            // of at most five, newest first. It quietly returns when there is no user, no project
            // context, no project user or no compare setting.
            DatabaseUser databaseUser = session.GetDatabaseUserOrDefault();
            if (databaseUser == null)
                return;

            Project project = contextFileOrDirectoryProduct.GetElementContext(session) as Project;
            if (project == null)
                return;

            ProjectUser projectUser = databaseUser.GetProjectUser(project);
            if (projectUser == null)
                return;

            CompareDirectorySettings compareDirectoryUserSetting = projectUser.GetCompareDirectorySetting(session).FirstOrDefault();
            if (compareDirectoryUserSetting == null)
                return;

            // Only the first five requirement ids are taken, joined with "|".
            IEnumerable<string> newItems = satisfiedRequirements.Take(5).Select(req => req.RequirementId.Id);
            string newEntriesCsv = string.Join("|", newItems);

            // An empty list, or five or more new ids, simply replaces the stored list.
            if (string.IsNullOrEmpty(compareDirectoryUserSetting.RecentlySatisfiedRequirements) ||
                satisfiedRequirements.Count() >= 5)
            {
                compareDirectoryUserSetting.RecentlySatisfiedRequirements = newEntriesCsv;
            }
            else
            {
                // Add new entries on top of list (app newly added requirements have a maximum of five)
                string[] currentEntries = compareDirectoryUserSetting.RecentlySatisfiedRequirements.Split(new[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                StringBuilder sb = new StringBuilder();
                sb.Append(newEntriesCsv);

                // Worked example: stored "R1|R2|R3|R4|R5", new R6 and R2. The base is "R6|R2" with
                // room for 3 more; R1 is added, R2 is a duplicate and widens the range by one,
                // then R3 and R4 are added, giving "R6|R2|R1|R3|R4".
                int maxNewItemIndex = 5 - Math.Min(satisfiedRequirements.Count(), 5);
                for (int i = 0; i < maxNewItemIndex; i++)
                {
                    if (currentEntries.Length == i)
                        break;

                    // Skipping an old entry that is already among the new ones and raising the
                    // bound keeps the total at five without repeating an id.
                    if (newItems.Contains(currentEntries[i]))
                        maxNewItemIndex++;
                    else
                    {
                        sb.Append('|');
                        sb.Append(currentEntries[i]);
                    }
                }

                compareDirectoryUserSetting.RecentlySatisfiedRequirements = sb.ToString();
            }

            session.SaveOrUpdate(compareDirectoryUserSetting);
        }
        
        /// <summary>
        /// Links the selected requirements to the context file itself. Exactly one selected file is
        /// required, but its data is not read; the context entity must be a FileProduct or nothing
        /// happens.
        /// </summary>
        public ViewData HandleSatisfiedRequirementsForFile(RiaSession session, object contextEntity, SatisfiedRequirementsContextViewData inputViewData, IEnumerable<Filter> filter)
        {
            FileProduct contextFile = contextEntity as FileProduct;
            if (contextFile == null)
                return null;

            if (inputViewData == null || !inputViewData.SatisfiedRequirements.Items.Any() || inputViewData.SelectedFiles.Items.Count != 1)
                return null;

            Type satisfiesReqRshipType = null;
            if (!EntityService.TryGetKnownEntityWrapperTypeByFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.SatisfiesReqRship", out satisfiesReqRshipType))
                return null;

            foreach (SatisfiedRequirementViewData satisfiedRequirement in inputViewData.SatisfiedRequirements.Items)
            {
                IDomainElement requirementAsElement = EntityService.QueryEntity<IDomainElement>(session, satisfiedRequirement.RequirementId);
                // Duplicate links are skipped inside CreateSatisfiesRship, so repeating the call
                // is harmless.
                CreateSatisfiesRship(session, contextFile, satisfiesReqRshipType, requirementAsElement);
            }

            UpdateRecentlySatisfiedRequirementsSetting(session, contextFile, inputViewData.SatisfiedRequirements.Items);

            return null;
        }

        /// <summary>
        /// Returns the initial state of the stereotype's state machine in the given context, or
        /// null if any argument is null or no state machine applies.
        /// </summary>
        private static IState GetInitialState(RiaSession session, IStereoType contextStereotype, IElement sessionContext)
        {
            if (session == null || sessionContext == null || contextStereotype == null)
            {
                return null;
            }

            IStateMachine contextStateMachine = contextStereotype.GetContextStateMachine(session, sessionContext);
            return contextStateMachine != null ? contextStateMachine.GetInitialState() : null;
        }

        /// <summary>
        /// Updates a FileProduct from the FileSystem.
        /// n.b. The ContextEntity of the calling Task needs to be a FileProduct. The path to the source file needs to be set as a worker configuration for the task
        /// </summary>
        public ViewData UpdateFileProductFromFileSystem(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context entity is a task configuration whose context element is the file to
            // update; a missing configuration or a non-file element gives the same error.
            ObjectifTaskConfiguration objectifTaskConfiguration = contextEntity as ObjectifTaskConfiguration;
            FileProduct fileProduct = (contextEntity as ObjectifTaskConfiguration)?.ContextElement as FileProduct;

            if (objectifTaskConfiguration == null || fileProduct == null)
                throw new Exception("File must not be null. Please select a file as context element of the task.");

            ElementLock elementLock;
            // A lock held by another user stops the update, and the message names that user.
            if (fileProduct.IsElementLockedByAnotherUser(session, out elementLock))
                throw new Exception($"The file is locked by user {elementLock.UserName}.");

            string filePath;
            // The source path comes from the task's extended XML configuration; see
            // GetConfiguration for the expected shape.
            if (!GetConfiguration(objectifTaskConfiguration.ExtendedTaskConfigurationAsXml, out filePath))
                throw new Exception("FilePath must be set. Please check the extended task configuration.");

            FileInfo sourceFile = new FileInfo(filePath);

            if (!sourceFile.Exists)
                throw new Exception("File not found. Please check the file path in the extended task configuration and make sure that the necessary access rights for the file are granted.");

            DateTime now;
            // The existing content stream is truncated and refilled rather than replaced, so the
            // file entity keeps the same stream.
            using (Stream sourceFileStream = fileProduct.GetFileStream("Content", false, FileAccess.ReadWrite))
            {
                // we do not want to replace the stream (CopyFileToFileProduct) because of concurrency issues from the server

                sourceFileStream.SetLength(0);

                // FileShare.ReadWrite lets the source be read while another process has it open
                // for writing.
                using (FileStream localFileStream =
                    sourceFile.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    localFileStream.CopyTo(sourceFileStream);
                }

                // Rewinds after the copy so the hash covers the new content from its start rather
                // than empty input.
                sourceFileStream.Position = 0;

                using (var md5 = MD5.Create())
                {
                    fileProduct.Checksum = BitConverter.ToString(md5.ComputeHash(sourceFileStream));
                }

                // The size is the stream length after truncation and copy, so it equals the
                // source's byte count.
                fileProduct.FileSizeInBytes = sourceFileStream.Length;
                sourceFileStream.Close();
            }
                
            // Only access and modification times move to now; the creation time is kept.
            now = DateTime.UtcNow;
            fileProduct.FileAccessDate = now;
            fileProduct.FileModificationDate = now;

            // A revision is requested for when the transaction commits, so the updated content is
            // versioned automatically.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, fileProduct,
                createInterimAutoRevision: false, isNeededAutoRevisionOnExportXmiModel: true);

            return null;
        }

        /// <summary>
        /// Reads the source path from XML shaped like &lt;ObjectifTaskConfiguration&gt;&lt;File
        /// FilePath="..."/&gt;&lt;/ObjectifTaskConfiguration&gt;. Returns true only when a
        /// non-empty path was found; a parse error, another root name or a missing File element
        /// give false.
        /// </summary>
        public static bool GetConfiguration(string configurationString, out string filePath)
        {
            filePath = string.Empty;

            try
            {
                XDocument xDocument = null;
                try
                {
                    // DTD processing is prohibited and no resolver is set, so no DTDs or external
                    // entities are processed while parsing.
                    xDocument = XDocument.Load(new XmlTextReader(new StringReader(configurationString)) { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
                }
                catch (Exception)
                {
                    return false;
                }

                // Check if we have a root node with a proper name.
                if (xDocument.Root == null || xDocument.Root.Name != "ObjectifTaskConfiguration")
                {
                    return false;
                }

                // Without a File element the path stays empty and the method returns false.
                XElement fileSettingsElement = xDocument.Root.Element("File");
                if (fileSettingsElement != null)
                {
                    filePath = XmlReaderService.GetStringAttributeValue(fileSettingsElement, "FilePath");
                }

                return !String.IsNullOrEmpty(filePath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the content of a System.IO.Packaging package into existing files of one
        /// directory: for each part whose key matches a file, it copies the stream, updates
        /// checksum, size and timestamps, releases the checkout and saves. No new files are created
        /// and unmatched parts are ignored.
        /// </summary>
        public ViewData UploadFileContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            QueryUploadDirectoriesAndFilesViewData inputViewData = inputViewDatas.FirstOrDefault() as QueryUploadDirectoriesAndFilesViewData;

            if (inputViewData == null)
            {
                throw new ArgumentException("inputViewData must be of type QueryUploadDirectoriesAndFilesViewData");
            }

            // The package path is validated against the temp folder just as for ZIP uploads.
            using (Package package = Package.Open(GetUploadFilePath(inputViewData.UploadFilePath), FileMode.Open, FileAccess.Read))
            {
                DirectoryProduct parentDirectory = EntityService.QueryEntity<DirectoryProduct>(session, inputViewData.NewOwnerEntityId);
                // Keys are the string form of each file name's GetHashCode, and ToDictionary
                // throws if two keys are equal.
                Dictionary<string, FileProduct> directoryFiles = parentDirectory.FileProducts.ToDictionary(f => f.Name.GetHashCode().ToString(), f => f);
                
                foreach (var packagePart in package.GetParts())
                {
                    string fileName = packagePart.Uri?.OriginalString;
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // Part URIs begin with "/", so slashes are trimmed at both ends before the
                        // lookup against those keys.
                        var realName = fileName.Trim('/');
                        if (directoryFiles.TryGetValue(realName, out FileProduct targetFile))
                        {
                            using (var inputStream = packagePart.GetStream(FileMode.Open, FileAccess.Read))
                            {
                                using (Stream fileProductStream = targetFile.GetFileStream("Content", false, FileAccess.Write))
                                {
                                    inputStream.CopyTo(fileProductStream);
                                }

                                // Rewound after the copy so the MD5 hash and length describe the
                                // full part content.
                                inputStream.Position = 0;

                                targetFile.Checksum = BitConverter.ToString(MD5.Create().ComputeHash(inputStream));
                                targetFile.FileSizeInBytes = inputStream.Length;
                                DateTime now = DateTime.UtcNow;
                                targetFile.FileCreationDate = now;
                                targetFile.FileAccessDate = now;
                                targetFile.FileModificationDate = now;
                            }

                            // The checkout is released whichever user held it, then the checkout
                            // fields are cleared.
                            CheckOutService.UnlockElement(session, targetFile);
                            CheckOutService.ResetCheckoutProperties(targetFile);

                            session.SaveOrUpdate(targetFile);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Public wrapper that releases the caller's checkouts for FilesToCheckInAfterUpload. It
        /// uses the first input of the expected type and ignores any others, throws when there is
        /// none, and always returns null.
        /// </summary>
        public ViewData UndoCheckOutForForFiles(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            QueryUploadDirectoriesAndFilesViewData inputViewData = inputViewDatas.OfType<QueryUploadDirectoriesAndFilesViewData>().FirstOrDefault();
            if (inputViewData == null)
            {
                throw new ArgumentException("inputViewData must be of type QueryUploadDirectoriesAndFilesViewData");
            }

            UndoCheckOutForForFiles(session, inputViewData.FilesToCheckInAfterUpload);

            return null;
        }
    }
}
