/*
 * Serves the product operations of a model service: deleting, creating and looking up file and
 * directory products, stepping between sibling files, computing checksums and reading stored
 * previews. Each call enters through ExecuteCommand, which matches an operation id and forwards
 * the session, context entity, input view data and filters to one handler. Most handlers check the
 * type of the context entity, change entities through the session and answer with view data
 * queried back from the saved entity. Work that must wait until the whole operation finishes, such
 * as state-machine actions and preview generation, is attached to the session's
 * BeforeOperationCompletedEvent rather than run at once.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoHtml;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    public class ProductService : IModelService
    {
        /// <summary>
        /// Removes the context entity only when it is a FileProduct; for any other entity nothing
        /// changes and the method still returns null.
        /// </summary>
        public ViewData DeleteProduct(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var currentDatabaseUser = session.GetDatabaseUser();

            if (contextEntity is FileProduct)
            {
                var fileProductEntity = (FileProduct)contextEntity;

                ElementLock elementLock;
                DatabaseUser lockedBy;
                // A lock held by the current user does not block deletion; only a lock held by
                // someone else leads to the admin check below.
                if (fileProductEntity.IsElementLocked(session, out elementLock, out lockedBy) &&
                    lockedBy != currentDatabaseUser)
                {
                    // The element's context decides admin rights: being admin of that context as
                    // either a Project or an Organization is enough to delete a file someone else
                    // has locked.
                    var profileContext = fileProductEntity.GetElementContext(session);
                    bool isContextAdmin = currentDatabaseUser.IsAdminInContext(profileContext as Project) ||
                                          currentDatabaseUser.IsAdminInContext(profileContext as Organization);
                    if (!isContextAdmin)
                    {
                        // The pipe-separated message carries the file name and the lock holder's
                        // user name as its two arguments.
                        throw new Exception(string.Format("_MESSAGE_|CoreComponent_Exceptions_ElementLockByAnotherUserAskAdmin|{0}|{1}", fileProductEntity.Name,
                            elementLock.UserName));
                    }
                }

                fileProductEntity.Remove();
            }
            
            return null;
        }

        /// <summary>
        /// Execute the specified opertion
        /// </summary>
        public ViewData ExecuteCommand(String operationId, RiaSession session,
                                             object contextEntity,
                                             IEnumerable<ViewData>
                                                 inputViewDatas,
                                             IEnumerable<Filter>
                                                 filter)
        {
            // Operation ids are compared with ordinary string equality, so they must match exactly
            // in case; an id with no branch below throws instead of returning null.
            ViewData returnData = null;
            if (operationId == "DeleteProduct")
            {
                returnData = DeleteProduct(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateFileProduct")
            {
                returnData = CreateFileProduct(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetNextShowFileProductDialog")
            {
                returnData = GetNextShowFileProductDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetPreviousShowFileProductDialog")
            {
                returnData = GetPreviousShowFileProductDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateChecksum")
            {
                returnData = UpdateChecksum(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryFileProductsAsElementWithCurrentStateId")
            {
                returnData = QueryFileProductsAsElementWithCurrentStateId(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryFileProductPreviewFile")
            {
                returnData = QueryFileProductPreviewFile(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateDirectoryProductHierarchy")
            {
                returnData = CreateDirectoryProductHierarchy(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateFileProductIfNotExist")
            {
                returnData = CreateFileProductIfNotExist(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateFileWithPreview")
            {
                returnData = CreateFileWithPreview(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnData;
        }

        #region Create FileProduct

        /// <summary>
        /// Creates a FileProduct under the DirectoryProduct given as context, from the first
        /// GetFileProductViewData in the input, and returns its FileProductViewData.
        /// </summary>
        public ViewData CreateFileProduct(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is DirectoryProduct))
            {
                throw new ArgumentException("contextEntity must be of type DirectoryProduct");
            }
            var parentDirectoryProduct = contextEntity as DirectoryProduct;

            var fileProductViewData = inputViewDatas.FirstOrDefault(viewData => viewData is GetFileProductViewData) as GetFileProductViewData;

            string uploadValidationError;
            // The size limit comes from the directory's context element, with inherited rights
            // taken into account; it is passed on together with the name and size so the new file
            // is rejected before anything is saved.
            double? maxFileSizeLimit = parentDirectoryProduct.GetContextElementMaxSizeLimit(checkInheritedRights: true);
            if (!FileProductExtension.AssertNewFileValidWithUploadValidationError(fileProductViewData.Name, fileProductViewData.FileSizeInBytes, maxFileSizeLimit, out uploadValidationError))
            {
                // The validation error text becomes the exception message, so the caller sees the
                // reason the upload was refused.
                throw new Exception(uploadValidationError);
            }

            var fileProduct = new FileProduct();
            fileProduct.Name = fileProductViewData.Name;
            fileProduct.StereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct));

            fileProduct.FileSizeInBytes = fileProductViewData.FileSizeInBytes;
            // The checksum starts empty; UpdateChecksum fills it from the stored content.
            fileProduct.Checksum = string.Empty;
            // before even uploading we need the dates to set a modification date, which is why we set it now 
            fileProduct.FileAccessDate = DateTime.UtcNow;
            fileProduct.FileModificationDate = DateTime.UtcNow;
            fileProduct.FileCreationDate = DateTime.UtcNow;
            fileProduct.ParentDirectoryProduct = parentDirectoryProduct;
            // A modification date sent by the client replaces all three dates; DateTime.MinValue
            // marks "not sent", leaving the UTC timestamps set above in place.
            if (fileProductViewData.FileModificationDate != DateTime.MinValue)
            {
                fileProduct.FileAccessDate = fileProductViewData.FileModificationDate;
                fileProduct.FileModificationDate = fileProductViewData.FileModificationDate;
                fileProduct.FileCreationDate = fileProductViewData.FileModificationDate;
            }

            var globalStereoType = session.GetGlobalStereoTypeByType(typeof(FileProduct));
            // The initial state depends on the directory's element context, so the same stereotype
            // can start in different states in different contexts.
            var sessionContext = parentDirectoryProduct.GetElementContext(session);
            var initialState = GetInitialState(session, globalStereoType, sessionContext);

            fileProduct.CurrentState = initialState;

            session.SaveOrUpdate(fileProduct);

            // update dialog with new file created
            if (fileProductViewData.ImportFileProductsDialogView != null)
            {
                // When the request came from the import dialog, that dialog's view data is
                // refreshed with the newly saved file.
                ViewDataServiceFactory.UpdateViewData(session, fileProduct, fileProductViewData.ImportFileProductsDialogView);
            }

            // Flushing here writes the new file to the database before the deferred actions below
            // are registered.
            session.Flush();

            // The state-machine entry actions are deferred until the whole operation is about to
            // complete; the entry actions run before the state actions for the same file.
            session.BeforeOperationCompletedEvent += delegate
            {
                ActionHandler.ExecuteActions(session, fileProduct, null, InvokeType.EntryStateAction);
                ActionHandler.ExecuteActions(session, fileProduct, null, InvokeType.StateAction);
            };

            // The view data is read back from the saved entity, so it reflects the state and dates
            // actually stored.
            return ViewDataServiceFactory.QueryViewData<FileProductViewData>(session, fileProduct, 0);
        }

        /// <summary>
        /// Returns null when any argument is null or when the stereotype has no state machine in
        /// the given context; otherwise the machine's initial state. A null result leaves the new
        /// file without a current state.
        /// </summary>
        private static IState GetInitialState(RiaSession session, IStereoType contextStereotype, IElement sessionContext)
        {

            if (session is null ||
                sessionContext is null ||
                contextStereotype is null)
            {
                return null;
            }

            var contextStateMachine = contextStereotype.GetContextStateMachine(session, sessionContext);

            return contextStateMachine == null
                ? null
                : contextStateMachine.GetInitialState();
        }
        #endregion
        #region Next/Previous


        /// <summary>
        /// Answers the dialog view for the file after the current one among its siblings sorted by
        /// name, wrapping from the last back to the first.
        /// </summary>
        public ViewData GetNextShowFileProductDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var currentFileProduct = contextEntity as FileProduct;
            if (currentFileProduct is null)
            {
                return null;
            }

            // Sorting by name gives a stable order for browsing; files with equal names keep the
            // order in which the collection returns them.
            var fileProducts = currentFileProduct.ParentDirectoryProduct.FileProducts.OrderBy(f => f.Name).ToList();
            var idx = fileProducts.IndexOf(currentFileProduct);
            FileProduct nextFileProduct = null;
            // Example with siblings A, B, C: on C, idx is 2 and idx + 1 equals Count 3, so A is
            // chosen; on A, idx + 1 is 1 and B is chosen.
            if (idx + 1 == fileProducts.Count)
            {
                nextFileProduct = fileProducts.FirstOrDefault();
            }
            else
            {
                nextFileProduct = fileProducts.ElementAtOrDefault(idx + 1);
            }
            if (nextFileProduct != null)
            {
                return ViewDataServiceFactory.QueryViewData<ShowFileProductDialogViewData>(session, nextFileProduct, 0);
            }
            // Reached only when the sibling list is empty, so there is no file to show.
            return null;
        }

        /// <summary>
        /// Mirror of GetNextShowFileProductDialog: answers the dialog view for the file before the
        /// current one, wrapping from the first to the last.
        /// </summary>
        public ViewData GetPreviousShowFileProductDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var currentFileProduct = contextEntity as FileProduct;
            if (currentFileProduct is null)
            {
                return null;
            }

            var fileProducts = currentFileProduct.ParentDirectoryProduct.FileProducts.OrderBy(f => f.Name).ToList();
            var idx = fileProducts.IndexOf(currentFileProduct);
            FileProduct previousFileProduct = null;
            // Example with siblings A, B, C: on A, idx - 1 is -1, so C is chosen; on C, idx - 1 is
            // 1 and B is chosen. A file missing from the list gives idx -1 and also falls to the
            // last file.
            if (idx - 1 < 0)
            {
                previousFileProduct = fileProducts.LastOrDefault();
            }
            else
            {
                previousFileProduct = fileProducts.ElementAtOrDefault(idx - 1);
            }
            if (previousFileProduct != null)
            {
                return ViewDataServiceFactory.QueryViewData<ShowFileProductDialogViewData>(session, previousFileProduct, 0);
            }
            return null;
        }
        #endregion
        #region Utility services
        /// <summary>
        /// Recomputes the file's checksum as an MD5 hash over its "Content" stream, opened
        /// read-only.
        /// </summary>
        public ViewData UpdateChecksum(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is FileProduct fileProduct))
            {
                throw new ArgumentException("Entity is not a file product", "contextEntity");
            }

            using (var fileStream = fileProduct.GetFileStream("Content", false, FileAccess.Read))
            using (var md5Instance = MD5.Create())
            {
                // BitConverter.ToString writes the 16 hash bytes as uppercase hex pairs joined by
                // hyphens, such as "0A-1B-...", 47 characters in all; both the stream and the hash
                // instance are disposed when the block ends.
                fileProduct.Checksum = BitConverter.ToString(md5Instance.ComputeHash(fileStream));
            }

            return null;
        }

        /// <summary>
        /// Turns the SimpleElementViewData entries in the input into distinct FileProducts and
        /// returns their view data with current state ids; a null input gives an empty result
        /// object.
        /// </summary>
        public ViewData QueryFileProductsAsElementWithCurrentStateId(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var fileProductsWithCurrentStateId = new ElementsWithCurrentStateIdViewData();

            if (inputViewDatas != null)
            {
                var validFileProducts = new Dictionary<long, FileProduct>();

                // Entries of other view data types are ignored by OfType.
                foreach (var simpleElementViewData in inputViewDatas.OfType<SimpleElementViewData>())
                {
                    // An entry whose lookup throws is skipped, so one bad id does not stop the
                    // rest of the list from being processed.
                    try
                    {
                        if (simpleElementViewData.EntityId == null)
                        {
                            continue;
                        }

                        var fileProduct = EntityService.QueryEntity<FileProduct>(session, simpleElementViewData.EntityId);
                        // Ids that resolve to no FileProduct are skipped; the dictionary keyed by
                        // entity id keeps the first occurrence when the same file is listed twice.
                        if (fileProduct == null || validFileProducts.ContainsKey(fileProduct.Id))
                        {
                            continue;
                        }

                        validFileProducts.Add(fileProduct.Id, fileProduct);
                    }
                    catch { }
                }

                fileProductsWithCurrentStateId.Elements =
                        ViewDataServiceFactory.QueryViewDataCollection<ElementWithCurrentStateIdViewData>(
                                session, validFileProducts.Values, 0);
            }

            return fileProductsWithCurrentStateId;
        }

        /// <summary>
        /// Generates the preview for the FileProduct given as context right away, in contrast to
        /// CreateFileWithPreview, which defers it.
        /// </summary>
        public ViewData CreateFileProductPreview(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var fileProduct = contextEntity as FileProduct;
            if (contextEntity as FileProduct is null)
            {
                throw new ArgumentException("Entity is not a file product", "contextEntity");
            }

            FilePreviewService.CreateFilePreview(fileProduct);

            return null;
        }

        /// <summary>
        /// Reads a stored preview of the element from disk and returns its text with the element's
        /// name and uuid, or null when there is nothing to show.
        /// </summary>
        public ViewData QueryFileProductPreviewFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var previewView = new TextFileInfoData();
            var elementEntity = contextEntity as IElement;
            if (elementEntity is null)
            {
                return null;
            }

            // The service identifier is part of the preview path, so without it no path can be
            // built.
            if (string.IsNullOrEmpty(CurrentEndpoint.ServiceIdentifier))
            {
                return null;
            }

            string fileExtension = null;

            // A FileProduct supplies its own extension, while a Document is always treated as
            // ".docx"; any other element has no extension and returns null.
            if (elementEntity is FileProduct fp)
            {
                fileExtension = fp.FileExtension;
            }
            else if (elementEntity is Document)
            {
                fileExtension = ".docx";
            }

            if (string.IsNullOrEmpty(fileExtension))
            {
                return null;
            }

            // Supported images are stored as SVG previews and everything else as HTML, so the
            // preview file name depends on the source extension.
            var extension = PreviewConverter.IsSupportedImage(fileExtension)
                ? ".svg"
                : ".html";

            // The first two and the next two characters of the uuid form two folder levels; a uuid
            // starting "3f2a..." with an image extension maps to
            // .../Previews/<service>/3f/2a/3f2a....svg.
            var filePath = System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "ixteVo",
                ProductInfo.ProductName,
                "Previews",
                CurrentEndpoint.ServiceIdentifier,
                elementEntity.Uuid.ToString().Substring(0, 2),
                elementEntity.Uuid.ToString().Substring(2, 2),
                elementEntity.Uuid.ToString() + extension);

            if (!System.IO.File.Exists(filePath))
            {
                return null;
            }

            // The whole preview file is read as text into the response.
            previewView.Content = System.IO.File.ReadAllText(filePath);
            previewView.Name = elementEntity.Name;
            previewView.Uuid = elementEntity.Uuid.ToString();

            return previewView;
        }

        /// <summary>
        /// Ensures a chain of directories under a DirectoryProduct or an IPackage and returns the
        /// view data of the deepest directory in the chain.
        /// </summary>
        public ViewData CreateDirectoryProductHierarchy(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var parentDirectory = contextEntity as DirectoryProduct;
            var parentPackage = contextEntity as IPackage;
            if (parentDirectory is null && parentPackage is null)
            {
                throw new ArgumentException("contextEntity must be of type DirectoryProduct or IPackage");
            }

            var createDirectoryViewData = inputViewDatas.FirstOrDefault(viewData => viewData is CreateDirectoryProductViewData) as CreateDirectoryProductViewData;
            if (createDirectoryViewData is null)
            {
                throw new ArgumentException("inputViewData must be of type CreateDirectoryProductViewData");
            }

            DirectoryProduct directory;
            // The package branch is checked first, so a context that is an IPackage goes through
            // the package overload.
            if (parentPackage != null)
            {
                directory = CreateDirectoryProductHierarchy(session, parentPackage, createDirectoryViewData);
            }
            else
            {
                directory = CreateDirectoryProductHierarchy(session, parentDirectory, createDirectoryViewData);
            }


            return ViewDataServiceFactory.QueryViewData<DirectoryProductViewData>(session, directory, int.MaxValue);
        }

        /// <summary>
        /// Reuses a directory in the package whose name matches exactly, or creates one, then
        /// descends into the first sub-directory entry. Only the first item is followed at each
        /// level, so the input describes a single path.
        /// </summary>
        private static DirectoryProduct CreateDirectoryProductHierarchy(RiaSession session, IPackage parentPackage, CreateDirectoryProductViewData directoryProductViewData)
        {
            var directoryProduct = parentPackage.DirectoryProducts.FirstOrDefault(d => d.Name == directoryProductViewData.Name);
            if (directoryProduct == null)
            {
                directoryProduct = CreateNewDirectoryProduct(session, parentPackage, directoryProductViewData);
            }

            var childDirectoryProductViewData = directoryProductViewData.SubDirectoryProducts.Items.FirstOrDefault();
            if (childDirectoryProductViewData == null)
            {
                return directoryProduct;
            }

            // The recursive call is made with a DirectoryProduct parent, so every level below the
            // package goes through the directory overload.
            return CreateDirectoryProductHierarchy(session, directoryProduct, childDirectoryProductViewData);
        }

        /// <summary>
        /// Same walk as the package overload, but searches the parent's sub-directories. Example
        /// for the path a/b/c where only a exists: a is reused, b and c are created, and c is
        /// returned.
        /// </summary>
        private static DirectoryProduct CreateDirectoryProductHierarchy(RiaSession session, DirectoryProduct parentDirectory, CreateDirectoryProductViewData directoryProductViewData)
        {
            var directoryProduct = parentDirectory.SubDirectoryProducts.FirstOrDefault(d => d.Name == directoryProductViewData.Name);
            if (directoryProduct == null)
            {
                directoryProduct = CreateNewDirectoryProduct(session, parentDirectory, directoryProductViewData);
            }

            var childDirectoryProductViewData = directoryProductViewData.SubDirectoryProducts.Items.FirstOrDefault();
            if (childDirectoryProductViewData == null)
            {
                return directoryProduct;
            }

            return CreateDirectoryProductHierarchy(session, directoryProduct, childDirectoryProductViewData);
        }

        /// <summary>
        /// Creates one directory under a parent that must be an IPackage or a DirectoryProduct; any
        /// other parent throws before anything is saved.
        /// </summary>
        private static DirectoryProduct CreateNewDirectoryProduct(RiaSession session, IElement parentElement, CreateDirectoryProductViewData directoryProductViewData)
        {
            var directoryProduct = new DirectoryProduct();
            directoryProduct.Name = directoryProductViewData.Name;
            directoryProduct.StereoType = session.GetGlobalStereoTypeByType(typeof(DirectoryProduct));

            var package = parentElement as IPackage;
            if (package != null)
            {
                directoryProduct.ParentAsPackage = package;
            }
            else
            {
                var directory = parentElement as DirectoryProduct;
                if (directory != null)
                {
                    directoryProduct.ParentDirectoryProduct = directory;
                }
                else
                {
                    throw new Exception("Invalid parent");
                }
            }

            // Position is set only after the parent link exists, since it depends on the parent.
            directoryProduct.SetPositionIfParentSortable();

            // The creation date is stamped in local time.
            directoryProduct.CreationDate = DateTime.Now;

            session.SaveOrUpdate(directoryProduct);

            return directoryProduct;
        }

        /// <summary>
        /// Returns the view data of the file in the directory whose name matches exactly; when
        /// there is none, the request is passed on unchanged to CreateFileProduct, which validates
        /// and creates it.
        /// </summary>
        public ViewData CreateFileProductIfNotExist(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is DirectoryProduct))
            {
                throw new ArgumentException("contextEntity must be of type DirectoryProduct");
            }

            var directoryProduct = contextEntity as DirectoryProduct;

            var fileProductViewData = inputViewDatas.FirstOrDefault(viewData => viewData is GetFileProductViewData) as GetFileProductViewData;
            if (fileProductViewData is null)
            {
                throw new ArgumentException("inputViewData must be of type GetFileProductViewData");
            }

            var existingFileProduct = directoryProduct.FileProducts
                .FirstOrDefault(f => f.Name == fileProductViewData.Name);

            if (existingFileProduct != null)
            {
                // An existing file is returned as it is; its size, dates and content stay
                // unchanged.
                return ViewDataServiceFactory.QueryViewData<FileProductViewData>(session, existingFileProduct, 0);
            }

            return CreateFileProduct(session, contextEntity, inputViewDatas, filter);
        }

        /// <summary>
        /// Inserts a file from the first FileProductDialogViewData in the input and schedules its
        /// preview; a missing dialog or an id that does not resolve to a FileProduct gives null.
        /// </summary>
        public ViewData CreateFileWithPreview(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var fileProductDialogViewData = inputViewDatas.OfType<FileProductDialogViewData>().FirstOrDefault();
            if (fileProductDialogViewData is null)
            {
                return null;
            }

            // The insert returns the new entity's id, which is then used to load the FileProduct
            // itself.
            var fileProductEntityId = ViewDataServiceFactory.InsertViewData(session, fileProductDialogViewData);
            var fileProductEntity = EntityService.QueryEntity(session, fileProductEntityId) as FileProduct;
            if (fileProductEntity is null)
            {
                return null;
            }

            // Preview generation is deferred to just before the operation completes, so it runs
            // after the rest of the operation's changes to the file have been made.
            RiaSession.BeforeOperationCompletedEventHandler beforeOperationCompletedDelegate =
                (sender, args) =>
                {
                    FilePreviewService.CreateFilePreview(fileProductEntity);
                };
            session.BeforeOperationCompletedEvent += beforeOperationCompletedDelegate;
            return ViewDataServiceFactory.QueryViewData<FileProductViewData>(session, fileProductEntity, 0);
        }
        #endregion

    }
}
