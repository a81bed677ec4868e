/*
 * Handles check-out and check-in of file and directory products by locking or unlocking them
 * through the session and by recording or clearing who checked a file out, from which computer, to
 * which local path and when. ExecuteCommand maps each operation id to one public handler.
 * Directory handlers walk a directory's FileProducts and then, where asked, its
 * SubDirectoryProducts depth first, applying the shared static helpers to each file. Checking in a
 * single file also schedules an automatic revision for transaction commit before unlocking.
 * Undoing a directory check-out finds files by a hierarchical owner id prefix plus a SQL query
 * over element locks, then clears properties and unlocks.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using EntityComponent.Entities;
    using NHibernate.Criterion;

    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;

    using CoreComponent.CoreExtensions;
    using ServiceComponent.ServerExtensions;
    using EntityComponent.EntityExtensions;

    using CreateRevisionService = CoreComponent.CoreServices.CreateRevisionService;

    /// <summary>
    /// Keeps no instance state; every call works only from the session, the context entity and the
    /// input view datas it is given.
    /// </summary>
    public class CheckOutService : IModelService
    {
        #region locking

        /// <summary>
        /// Locks the element using the current session
        /// </summary>
        public static void LockElement(RiaSession session, object objectToLock)
        {
            // Accepts either an IElement or a domain entity wrapper whose GetInstance result is an
            // IElement; any other object reaches the exception below.
            IElement element = objectToLock as IElement;
            if (element == null)
            {
                IDomainEntityWrapper wrapper = objectToLock as IDomainEntityWrapper;
                if (wrapper != null)
                {
                    element = wrapper.GetInstance() as IElement;
                }
            }

            if (element == null)
            {
                // The message carries the runtime type's full name, so the caller can see which
                // unsupported object was passed.
                throw new Exception(string.Format("Unable to lock element of Type <{0}>", objectToLock.GetType().FullName));
            }
            // Locking is delegated to the element itself, which receives the session; the lock's
            // own rules live in IElement, not here.
            element.Lock(session);
        }

        /// <summary>
        /// Unlocks the element using the current session
        /// </summary>
        public static void UnlockElement(RiaSession session, object objectToLock)
        {
            // Mirror of LockElement: the same unwrapping of a direct IElement or a wrapper
            // instance, ending in Unlock instead of Lock.
            IElement element = objectToLock as IElement;
            if (element == null)
            {
                IDomainEntityWrapper wrapper = objectToLock as IDomainEntityWrapper;
                if (wrapper != null)
                {
                    element = wrapper.GetInstance() as IElement;
                }
            }

            if (element == null)
            {
                throw new Exception(string.Format("Unable to unlock element of Type <{0}>", objectToLock.GetType().FullName));
            }
            element.Unlock(session);
        }

        #endregion locking

        /// <summary>
        /// Checks out one FileProduct: locks it, then stamps the current user and the UTC time;
        /// computer name and checkout path are stored as null.
        /// </summary>
        public ViewData CheckOutFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            FileProduct fileProduct = contextEntity as FileProduct;
            DatabaseUser checkOutFactor = session.GetDatabaseUser();
            if (fileProduct == null)
            {
                throw new Exception("CheckOutFile is used for FileProducts only. Try CoreServices.LockService.Lock() instead!");
            }

            // The lock comes first, so if LockElement throws, the check-out properties are never
            // written.
            LockElement(session, fileProduct);
            SetCheckoutProperties(fileProduct, checkOutFactor, null, null, DateTime.UtcNow);

            return null;
        }
        public ViewData CheckInFile(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            FileProduct fileProduct = contextEntity as FileProduct;

            if (fileProduct == null)
            {
                throw new Exception("CheckInFile is used for FileProducts only. Try CoreServices.LockService.Unlock() instead!");
            }

            // Only the first GetFileProductViewData counts. isModified is true only when one is
            // supplied and its checksum differs from the stored one; no view data, or an equal
            // checksum, gives false.
            GetFileProductViewData newFile = inputViewDatas.OfType<GetFileProductViewData>().FirstOrDefault();
            bool isModified = newFile != null && newFile.Checksum != fileProduct.Checksum;

            // The revision is scheduled to be created when the transaction commits, and the
            // element is unlocked afterwards; the check-out properties on the file are not cleared
            // here.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, fileProduct, isModified, true);
            UnlockElement(session, fileProduct);

            return null;
        }

        /// <summary>
        /// Locks every file in the directory, and in all subdirectories when the supplied
        /// properties ask for recursion; unlike CheckoutDirectoryAndLockFiles it sets no check-out
        /// properties.
        /// </summary>
        public ViewData CheckOutDirectory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DirectoryProduct directoryProduct = contextEntity as DirectoryProduct;

            if (directoryProduct == null)
            {
                throw new Exception("CheckOutDirectory is used for DirectoryProducts only.");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }
            // A QueryCheckOutPropertiesViewData must be among the inputs; only its Recursive flag
            // is read here.
            QueryCheckOutPropertiesViewData checkOutProperties = inputViewDatas.OfType<QueryCheckOutPropertiesViewData>().FirstOrDefault();
            if (checkOutProperties == null)
            {
                throw new ArgumentException("Checkout properties are not defined", "inputViewDatas");
            }

            CheckOutDirectoryRecursive(session, directoryProduct, checkOutProperties.Recursive);

            return null;
        }
        /// <summary>
        /// Checks out a directory's files for the current user and reports the files another user
        /// already holds instead of failing on them. The result's NotCheckedOutFiles lists those
        /// skipped files, with paths relative to the directory and the holder's login.
        /// </summary>
        public ViewData CheckoutDirectoryAndLockFiles(RiaSession session, object contextEntity, QueryCheckOutPropertiesViewData inputViewData, IEnumerable<Filter> filter)
        {
            DirectoryProduct directoryProduct = contextEntity as DirectoryProduct;

            if (directoryProduct == null)
            {
                throw new Exception("CheckOutDirectory is used for DirectoryProducts only.");
            }

            if (inputViewData == null)
            {
                throw new ArgumentNullException("inputViewData");
            }
            // Shared across the whole recursive walk; it collects only the files that were skipped
            // because another user holds them.
            var checkedOutFiles = new List<CheckOutFileInfoViewData>();

            DatabaseUser currentDatabaseuser = session.GetDatabaseUser();
            // One UTC timestamp is taken here and passed down, so every file stamped in this call
            // gets the same CheckOutDate; the relative path starts with the root directory's own
            // name.
            CheckoutDirectoryAndLockFilesRecursive(session, currentDatabaseuser, directoryProduct, inputViewData, inputViewData.LocalPath, DateTime.UtcNow,
                                                   directoryProduct.Name, checkedOutFiles);
            return new CheckOutDirectoryInfoViewData() { NotCheckedOutFiles = new ViewDataCollection<CheckOutFileInfoViewData>(checkedOutFiles) };
        }

        /// <summary>
        /// Processes the files of one directory, then recurses into subdirectories while carrying
        /// both the local checkout path and the report-relative path down.
        /// </summary>
        private static void CheckoutDirectoryAndLockFilesRecursive(RiaSession session, DatabaseUser currentDatabaseUser, DirectoryProduct directory,
                                                                   QueryCheckOutPropertiesViewData inputViewData, string checkOutPath, DateTime checkOutDate,
                                                                   string relativePath, IList<CheckOutFileInfoViewData> checkedOutFiles)
        {
            foreach (FileProduct file in directory.FileProducts)
            {
                // check if we have a file checked out for another user - if so add it to the list of not checked out files and DON'T lock it
                if (file.CheckOutUser != null &&
                    file.CheckOutUser.Id != currentDatabaseUser.Id)
                {
                    var checkedOutFile = new CheckOutFileInfoViewData();
                    // Builds the path with a backslash separator, e.g. relativePath "Docs" and
                    // file "a.txt" give "Docs\a.txt"; one level deeper gives "Docs\Sub\a.txt".
                    checkedOutFile.RelativeFilePath = String.Format("{0}\\{1}", relativePath, file.Name);
                    checkedOutFile.CheckOutUser = file.CheckOutUser.Login;
                    checkedOutFiles.Add(checkedOutFile);
                }
                else
                {
                    // Reached when the file has no check-out user or is held by the current user.
                    // Example: LocalPath "C:\Work" and file "a.txt" store "C:\Work\a.txt" as
                    // CheckOutPath; the properties are written before the lock here.
                    SetCheckoutProperties(file, currentDatabaseUser, inputViewData.ComputerName,
                                          System.IO.Path.Combine(checkOutPath, file.Name), checkOutDate);
                    LockElement(session, file);
                }
            }

            // Without the Recursive flag, only the top directory's own files are handled.
            if (!inputViewData.Recursive)
            {
                return;
            }

            foreach (DirectoryProduct subDirectoryProduct in directory.SubDirectoryProducts)
            {
                // Both paths grow by the subdirectory name, so a file in "Sub" gets
                // LocalPath\Sub\file locally and Docs\Sub\file in the report.
                CheckoutDirectoryAndLockFilesRecursive(session, currentDatabaseUser, subDirectoryProduct, inputViewData,
                                                       System.IO.Path.Combine(checkOutPath, subDirectoryProduct.Name),
                                                       checkOutDate,
                                                       string.Format("{0}\\{1}", relativePath, subDirectoryProduct.Name),
                                                       checkedOutFiles);
            }
        }

        /// <summary>
        /// Locks only; no check-out properties are written. The recursively flag is passed
        /// unchanged, so it governs every level.
        /// </summary>
        private static void CheckOutDirectoryRecursive(RiaSession session, DirectoryProduct directory, bool recursively)
        {
            foreach (FileProduct file in directory.FileProducts)
            {
                LockElement(session, file);
            }

            if (!recursively)
            {
                return;
            }

            foreach (DirectoryProduct subDir in directory.SubDirectoryProducts)
            {
                CheckOutDirectoryRecursive(session, subDir, recursively);
            }
        }
        /// <summary>
        /// Checks in a whole directory tree: it always recurses and only unlocks; it neither
        /// creates revisions nor clears check-out properties.
        /// </summary>
        public ViewData CheckInDirectory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DirectoryProduct directoryProduct = contextEntity as DirectoryProduct;

            if (directoryProduct == null)
            {
                throw new Exception("CheckInDirectory is used for DirectoryProducts only.");
            }

            CheckInDirectoryRecursive(session, directoryProduct);

            return null;
        }
        /// <summary>
        /// Unlocks the files of this directory before descending into each subdirectory, depth
        /// first.
        /// </summary>
        private static void CheckInDirectoryRecursive(RiaSession session, DirectoryProduct directory)
        {
            foreach (FileProduct file in directory.FileProducts)
            {
                UnlockElement(session, file);
            }
            foreach (DirectoryProduct subDir in directory.SubDirectoryProducts)
            {
                CheckInDirectoryRecursive(session, subDir);
            }
        }
        /// <summary>
        /// Returns a tree of view data mirroring the directory: each node holds its name and the
        /// current user's working folder path, and each file holds its path, checksum and current
        /// holder.
        /// </summary>
        public ViewData GetCheckOutHierarchy(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DirectoryProduct directoryProduct = contextEntity as DirectoryProduct;

            if (directoryProduct == null)
            {
                throw new Exception("CheckInDirectory is used for DirectoryProducts only.");
            }

            DatabaseUser databaseUser = session.GetDatabaseUser();

            QueryDirectoryProductViewData queryDirectoryProduct = new QueryDirectoryProductViewData
                {
                    Name = directoryProduct.Name,
                    WorkingFolderPath = directoryProduct.GetUserWorkingFolderPath(databaseUser)
                };
            // Fills the root node's child collections in place; the returned root is the same
            // object built just above.
            CreateCheckOutHierarchy(session, directoryProduct, databaseUser, ref queryDirectoryProduct);

            return queryDirectoryProduct;
        }
        /// <summary>
        /// Replaces both child collections with fresh ones, adds all subdirectory nodes (each
        /// filled recursively right after being added) and then the file nodes.
        /// </summary>
        private static void CreateCheckOutHierarchy(RiaSession session, DirectoryProduct directoryProduct, DatabaseUser databaseUser, ref QueryDirectoryProductViewData queryDirectoryProduct)
        {
            queryDirectoryProduct.QueryDirectoryProducts = new ViewDataCollection<QueryDirectoryProductViewData>();
            queryDirectoryProduct.QueryFileProducts = new ViewDataCollection<QueryFileProductViewData>();
            foreach (DirectoryProduct dir in directoryProduct.SubDirectoryProducts)
            {
                var newChild = new QueryDirectoryProductViewData
                {
                    Name = dir.Name,
                    WorkingFolderPath = dir.GetUserWorkingFolderPath(databaseUser)
                };

                queryDirectoryProduct.QueryDirectoryProducts.Add(newChild);
                CreateCheckOutHierarchy(session, dir, databaseUser, ref newChild);
            }
            foreach (FileProduct file in directoryProduct.FileProducts)
            {
                // Uses the stored CheckOutPath only when the current user holds the file and that
                // path is not blank; otherwise the user's working folder plus the file name.
                // Example: held by someone else gives WorkingFolder\name even if a CheckOutPath
                // exists.
                string filePath = (file.CheckOutUser != null && file.CheckOutUser.Id == databaseUser.Id && !string.IsNullOrWhiteSpace(file.CheckOutPath)) ? file.CheckOutPath : System.IO.Path.Combine(file.GetUserWorkingFolderPath(databaseUser), file.Name);
                // Holder id and full name are both null when no user has the file checked out, so
                // a client can test either for an unheld file.
                var newChild = new QueryFileProductViewData
                {
                    Name = file.Name,
                    FullPath = filePath,
                    Checksum = file.Checksum,
                    CheckOutUserId = file.CheckOutUser != null ? session.GetEntityId(file.CheckOutUser) : null,
                    CheckOutUserFullName = file.CheckOutUser != null ? file.CheckOutUser.FullName : null
                };
                queryDirectoryProduct.QueryFileProducts.Add(newChild);
            }
        }
        /// <summary>
        /// Dispatches by exact, case-sensitive string comparison of operationId; an unknown id
        /// throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "CheckOutFile")
            {
                result = this.CheckOutFile(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CheckInFile")
            {
                result = this.CheckInFile(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CheckOutDirectory")
            {
                result = this.CheckOutDirectory(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CheckInDirectory")
            {
                result = this.CheckInDirectory(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SetCheckOutProperties")
            {
                // The cast requires the first input to be a QueryCheckOutPropertiesViewData: an
                // empty sequence passes null, and a view data of another type throws
                // InvalidCastException.
                result = this.SetCheckOutProperties(session, contextEntity, (QueryCheckOutPropertiesViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "ResetCheckOutProperties")
            {
                result = this.ResetCheckOutProperties(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LockFileProduct")
            {
                // Same first-input cast rule as above, with QueryFileProductViewData; the same
                // holds for UnlockFileProduct below.
                result = this.LockFileProduct(session, contextEntity, (QueryFileProductViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "UnlockFileProduct")
            {
                result = this.UnlockFileProduct(session, contextEntity, (QueryFileProductViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else if (operationId == "GetCheckOutHierarchy")
            {
                result = this.GetCheckOutHierarchy(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetCheckOutProperties")
            {
                result = this.GetCheckOutProperties(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UndoCheckoutDirectory")
            {
                result = this.UndoCheckoutDirectory(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UndoCheckoutDirectoryForUser")
            {
                result = this.UndoCheckoutDirectoryForUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CheckoutDirectoryAndLockFiles")
            {
                result = this.CheckoutDirectoryAndLockFiles(session, contextEntity, (QueryCheckOutPropertiesViewData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }
        /// <summary>
        /// Writes check-out properties without locking. For a directory, LocalPath is treated as
        /// the directory's local root and file paths are combined under it; for a single file,
        /// LocalPath is stored as the file's path unchanged. inputViewData is dereferenced, so it
        /// must be supplied.
        /// </summary>
        public ViewData SetCheckOutProperties(RiaSession session, object contextEntity, QueryCheckOutPropertiesViewData inputViewData, IEnumerable<Filter> filter)
        {
            DatabaseUser checkOutFactor = session.GetDatabaseUser();

            if (contextEntity is DirectoryProduct)
            {
                SetCheckOutPropertiesRecursive((DirectoryProduct)contextEntity, inputViewData.Recursive, checkOutFactor,
                                               inputViewData.ComputerName, inputViewData.LocalPath, DateTime.UtcNow);
            }
            else if (contextEntity is FileProduct)
            {
                SetCheckoutProperties((FileProduct)contextEntity, checkOutFactor, inputViewData.ComputerName,
                                      inputViewData.LocalPath, DateTime.UtcNow);
            }
            else
            {
                throw new Exception("SetCheckOutProperties has to be used in context of FileProduct or DirectoryProduct.");
            }

            return null;
        }
        /// <summary>
        /// Example: checkOutPath "C:\Work" and a file "a.txt" in subdirectory "Sub" give
        /// "C:\Work\Sub\a.txt"; recursion passes true down, so once started it covers the whole
        /// subtree.
        /// </summary>
        private static void SetCheckOutPropertiesRecursive(DirectoryProduct directoryProduct, bool recursive, DatabaseUser checkOutUser, string checkOutComputer, string checkOutPath, DateTime checkOutDate)
        {
            foreach (var fileProduct in directoryProduct.FileProducts)
            {
                SetCheckoutProperties(fileProduct, checkOutUser, checkOutComputer, System.IO.Path.Combine(checkOutPath, fileProduct.Name), checkOutDate);
            }

            if (recursive)
            {
                foreach (var childDirectoryProduct in directoryProduct.SubDirectoryProducts)
                {
                    SetCheckOutPropertiesRecursive(childDirectoryProduct, true, checkOutUser, checkOutComputer, System.IO.Path.Combine(checkOutPath, childDirectoryProduct.Name), checkOutDate);
                }
            }
        }
        /// <summary>
        /// Clears check-out properties without unlocking; a directory is always cleared
        /// recursively.
        /// </summary>
        public ViewData ResetCheckOutProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity is DirectoryProduct)
            {
                ResetCheckOutPropertiesRecursive((DirectoryProduct)contextEntity, true);
            }
            else if (contextEntity is FileProduct)
            {
                ResetCheckoutProperties((FileProduct)contextEntity);
            }
            else
            {
                throw new Exception("SetCheckOutProperties has to be used in context of FileProduct or DirectoryProduct.");
            }

            return null;
        }

        /// <summary>
        /// Clears each file in this directory first, then, when recursive, repeats for every
        /// subdirectory depth first.
        /// </summary>
        private static void ResetCheckOutPropertiesRecursive(DirectoryProduct directoryProduct, bool recursive)
        {
            foreach (FileProduct fileProduct in directoryProduct.FileProducts)
            {
                ResetCheckoutProperties(fileProduct);
            }

            if (recursive)
            {
                foreach (DirectoryProduct childDirectoryProduct in directoryProduct.SubDirectoryProducts)
                {
                    ResetCheckOutPropertiesRecursive(childDirectoryProduct, true);
                }
            }
        }

        /// <summary>
        /// Sets all four check-out fields back to null; used by ResetCheckOutProperties and by the
        /// undo path.
        /// </summary>
        public static void ResetCheckoutProperties(FileProduct fileProduct)
        {
            fileProduct.CheckOutUser = null;
            fileProduct.CheckOutComputer = null;
            fileProduct.CheckOutPath = null;
            fileProduct.CheckOutDate = null;
        }
        /// <summary>
        /// Ignores contextEntity and loads the FileProduct by the EntityId in the view data, then
        /// calls Lock on it directly; check-out properties are left as they are.
        /// </summary>
        public ViewData LockFileProduct(RiaSession session, object contextEntity, QueryFileProductViewData inputViewData, IEnumerable<Filter> filter)
        {
            FileProduct fileProduct = EntityService.QueryEntity<FileProduct>(session, inputViewData.EntityId);
            fileProduct.Lock(session);
            return null;
        }
        /// <summary>
        /// Counterpart of LockFileProduct: loads by EntityId and calls Unlock; check-out properties
        /// stay unchanged.
        /// </summary>
        public ViewData UnlockFileProduct(RiaSession session, object contextEntity, QueryFileProductViewData inputViewData, IEnumerable<Filter> filter)
        {
            FileProduct fileProduct = EntityService.QueryEntity<FileProduct>(session, inputViewData.EntityId);
            fileProduct.Unlock(session);
            return null;
        }
        /// <summary>
        /// Returns a snapshot of one file's check-out state; user id and full name are null when
        /// nobody holds it.
        /// </summary>
        public ViewData GetCheckOutProperties(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            FileProduct fileProduct = contextEntity as FileProduct;

            if (fileProduct == null)
            {
                throw new Exception("GetCheckOutProperties is used for FileProducts only.");
            }

            return new QueryCurrentCheckOutUserData
            {
                CheckOutUserId = fileProduct.CheckOutUser != null ? session.GetEntityId(fileProduct.CheckOutUser) : null,
                CheckOutUserFullName = fileProduct.CheckOutUser != null ? fileProduct.CheckOutUser.FullName : null,
                CheckOutPath = fileProduct.CheckOutPath,
                CheckOutComputer = fileProduct.CheckOutComputer,
                CheckOutDate = fileProduct.CheckOutDate
            };
        }

        /// <summary>
        /// Undo without the per-user request: an admin of the directory clears everyone's
        /// check-outs, while other users clear only their own.
        /// </summary>
        public ViewData UndoCheckoutDirectory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UndoCheckoutDirectory(session, contextEntity as DirectoryProduct, false);

            return null;
        }

        /// <summary>
        /// Always limits the undo to the current user's check-outs, whatever the user's admin
        /// rights.
        /// </summary>
        public ViewData UndoCheckoutDirectoryForUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            UndoCheckoutDirectory(session, contextEntity as DirectoryProduct, true);

            return null;
        }

        /// <summary>
        /// Receives the context entity cast with as, so a context that is not a DirectoryProduct
        /// arrives here as null.
        /// </summary>
        private static void UndoCheckoutDirectory(RiaSession session, DirectoryProduct directoryProduct, bool undoCheckoutForCurrentUser)
        {
            DatabaseUser databaseUser = session.GetDatabaseUser();
            // Case table: requested for the current user gives user-only; not requested and the
            // user is admin for the directory gives all users; not requested and not admin gives
            // user-only.
            bool undoCheckoutForUserOnly = undoCheckoutForCurrentUser || !databaseUser.IsAdminInContextOfElement(session, directoryProduct);

            NHibernate.ISession nHibernateSession = session.GetNHibernateSession();

            // reset current check out properties of the file products
            IList<FileProduct> allFilesInDirectory = nHibernateSession.CreateCriteria(typeof(FileProduct))
                                                                      .Add(Restrictions.Like("HierarchicalOwnerId", directoryProduct.HierarchicalOwnerId + "%"))
                                                                      .List<FileProduct>();

            // reset the element locks
            string findElementLocksQuery = "SELECT fi.[FileProductID] FROM [FileProduct] fi JOIN [IElement] e ON e.[IElementID] = fi.[FileProductID] " +
                                           "JOIN [ElementLock] el ON el.[ElementId] = e.[IElementID] AND e.[HierarchicalOwnerId] LIKE :hierarchicalOwnerId";
            // In user-only mode, only lock rows belonging to the current user's id are selected.
            if (undoCheckoutForUserOnly)
            {
                findElementLocksQuery += string.Format(" WHERE el.[UserId] = {0}", databaseUser.Id);
            }
            // The parameter is the directory's HierarchicalOwnerId plus "%", so LIKE matches every
            // element whose owner id starts with that prefix; the query yields FileProduct ids as
            // long.
            IList<long> filesWithLocksToRemove = nHibernateSession.CreateSQLQuery(findElementLocksQuery)
                                                                  .SetString("hierarchicalOwnerId", directoryProduct.HierarchicalOwnerId + "%")
                                                                  .List<long>();

            // Properties are cleared before locks are released; both steps work on the same file
            // list loaded by the prefix criteria query.
            ResetCheckoutProperties(databaseUser, allFilesInDirectory, undoCheckoutForUserOnly);
            ResetElementLocks(session, allFilesInDirectory, filesWithLocksToRemove);
        }

        /// <summary>
        /// Skips files nobody holds. When limited to the current user, a file held by another user
        /// keeps its properties; otherwise every held file is cleared.
        /// </summary>
        private static void ResetCheckoutProperties(DatabaseUser databaseUser, IList<FileProduct> files, bool undoCheckoutForCurrentUser)
        {
            foreach (FileProduct file in files.Where(f => f.CheckOutUser != null))
            {
                if (!undoCheckoutForCurrentUser || file.CheckOutUser.Id == databaseUser.Id)
                {
                    ResetCheckoutProperties(file);
                }
            }
        }

        /// <summary>
        /// Unlocks only files that appear both in the prefix-loaded list and among the ids returned
        /// by the lock query, matching each file by its Id.
        /// </summary>
        private static void ResetElementLocks(RiaSession session, IList<FileProduct> files, IList<long> filesWithLocksToRemove)
        {
            foreach (FileProduct file in files)
            {
                if (filesWithLocksToRemove.Contains(file.Id))
                {
                    UnlockElement(session, file);
                }
            }
        }

        /// <summary>
        /// Overwrites all four check-out fields unconditionally; it neither locks the file nor
        /// checks whether another user already holds it, so callers decide that first.
        /// </summary>
        public static void SetCheckoutProperties(FileProduct fileProduct, DatabaseUser databaseUser, string computerName, string checkOutPath, DateTime date)
        {
            fileProduct.CheckOutUser = databaseUser;
            fileProduct.CheckOutComputer = computerName;
            fileProduct.CheckOutPath = checkOutPath;
            fileProduct.CheckOutDate = date;
        }
    }
}
