/*
 * Imports file records for product increments from an Oracle schema into FileProduct entities and
 * copies each file's packed content from the InStep directory into the new entity. ImportFiles
 * runs one parallel task per package that has files, and each task calls ImportFilesOfPackage.
 * That method reads the package's file list from Oracle, with retries and one reader at a time,
 * then splits it into batches. Each batch is imported in its own RiaSession transaction, which is
 * retried on failure. The Oracle Oid to FileProduct Id pairs of committed batches are merged under
 * a lock into ImportedFilesMap, and a missing content file on disk sets HasWarnings instead of
 * failing.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.InStep;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Exceptions;
using OracleFile = Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.FileInfo;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
    internal class FileImporter
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(FileImporter));
        /// <summary>
        /// Shared by every worker thread to pick a random back-off delay between the configured
        /// minimum and maximum sleep before a retry.
        /// </summary>
        private static readonly Random randomReaderSleep = new Random();
        /// <summary>
        /// Serializes Oracle file-list reads across the parallel package tasks, so at most one
        /// FileReader runs at a time.
        /// </summary>
        private static readonly object _oracleReaderLock = new object();
        /// <summary>
        /// Serializes commits of the per-batch sessions, so at most one transaction commits at a
        /// time.
        /// </summary>
        private static readonly object _sessionCommitLockObject = new object();
        /// <summary>
        /// Guards ImportedFilesMap and HasWarnings while parallel package tasks merge their
        /// results.
        /// </summary>
        private static readonly object _dictionaryUpdateLock = new object();

        /// <summary>
        /// Maps the Oid of each source Oracle file to the Id of the FileProduct created for it.
        /// Only batches whose transaction committed are added.
        /// </summary>
        internal IDictionary<Int64, Int64> ImportedFilesMap { get; set; }

        internal string ConnectionString { get; private set; }
        internal string SchemaName { get; private set; }
        private string InStepDirectoryPath { get; set; }

        private StereoTypeInfo FileProductStereoType { get; set; }
        private FilterMetatypeInfo IncludeFileMetatype { get; set; }
        private FilterMetatypeInfo ExcludeFileMetatype { get; set; }
        private FilterMetatypeInfo ExcludeRefMetatype { get; set; }

        /// <summary>
        /// Set when at least one file's content path was missing on disk and the file was skipped;
        /// such a file never fails the import.
        /// </summary>
        internal bool HasWarnings { get; set; }

        internal FileImporter(string connectionString,
                              string schemaName,
                              string inStepDirectoryPath,
                              StereoTypeInfo fileProductStereoType,
                              IList<FilterMetatypeInfo> productMetatypes)
        {
            ConnectionString = connectionString;
            SchemaName = schemaName;
            InStepDirectoryPath = inStepDirectoryPath;

            FileProductStereoType = fileProductStereoType;

            // First throws if no metatype with this exact name is in productMetatypes, so the
            // constructor fails unless all three metatypes are supplied. Their HierarchyPathId
            // values later filter the Oracle file query.
            IncludeFileMetatype   = productMetatypes.First(i => i.Name.Equals("PRODUCTREVISION"));
            ExcludeFileMetatype   = productMetatypes.First(i => i.Name.Equals("IN-STEP DOCUMENT"));
            ExcludeRefMetatype    = productMetatypes.First(i => i.Name.Equals("IN-STEP PRODUCT REFERENCE"));

            ImportedFilesMap = new Dictionary<Int64, Int64>();

            HasWarnings = false;
        }

        internal void ImportFiles(SessionInfo sessionInfo,
                                  IdentityInformation sessionIdentity,
                                  IDictionary<Int64, ImportedDirectoryInfo> productIncrementPackageMap)
        {
            // Packages without files are dropped here, so no task, session or Oracle read is
            // started for them.
            var filePackages = productIncrementPackageMap.Values
                                                         .Where(i => i.FilesCount > 0)
                                                         .ToList();

            // This guard is needed because Aggregate below throws on an empty sequence. It also
            // avoids logging an import of zero files.
            if (filePackages.Count == 0)
            {
                return;
            }

            // Sums the file counts; for example, packages with 3 and 5 files give 8.
            var overallFileCount = filePackages.Select(i => i.FilesCount).Aggregate((current, next) => current + next);

            logger.InfoFormat("  importing {0} file(s) of {1} product increment(s)", overallFileCount, filePackages.Count);

            try
            {
                // Each package task builds its own result map without a lock and only takes
                // _dictionaryUpdateLock for the short merge. The degree of parallelism comes from
                // ImportSettings.ParallelOptions.
                Parallel.ForEach(filePackages,
                                 ImportSettings.ParallelOptions,
                                 packageToImport => {
                                     bool localHasWarnings;

                                     IDictionary<Int64, Int64> importedLocalFiles = ImportFilesOfPackage(sessionInfo,
                                                                                                         sessionIdentity,
                                                                                                         packageToImport,
                                                                                                         out localHasWarnings);

                                     lock (_dictionaryUpdateLock)
                                     {
                                         if (localHasWarnings)
                                         {
                                             HasWarnings = true;
                                         }

                                         // Merging happens only after the whole package succeeded.
                                         // If any batch of the package throws, none of that
                                         // package's pairs reach ImportedFilesMap, even for
                                         // batches that were already committed.
                                         MappingUtils.AddRange(ImportedFilesMap, importedLocalFiles);
                                     }
                                 });
            }
            catch (AggregateException aggregateException)
            {
                // Parallel.ForEach lets every running task finish before it reports failures
                // together in an AggregateException. Package-level failures are logged before they
                // are thrown, and this message only carries how many errors the flattened
                // exception held.
                throw new Exception(string.Format("Import of files failed with {0} errors. ", aggregateException.Flatten().InnerExceptions.Count));
            }

            logger.InfoFormat("  ... importing files finished. {0} file(s) were imported.", ImportedFilesMap.LongCount());
        }

        private IDictionary<Int64, Int64> ImportFilesOfPackage(SessionInfo sessionInfo,
                                                               IdentityInformation sessionIdentity,
                                                               ImportedDirectoryInfo importedPackage,
                                                               out bool hasWarnings)
        {
            // The out flag is assigned first so that it has a value on every return path. It is
            // raised when any batch reports a skipped file.
            hasWarnings = false;

            var localMap = new Dictionary<Int64, Int64>();

            IList<OracleFile>   filesToImport;
            // A failed read aborts this package only, after TryReadFilesFromOracle has used up its
            // retries. The exception then surfaces through the AggregateException in ImportFiles.
            if (!TryReadFilesFromOracle(importedPackage, out filesToImport))
            {
                string message = string.Format("Could not read files of product increment {0} with id {1} from oracle.",
                                               importedPackage.Name,
                                               importedPackage.ProductIncrementId);
                logger.Error(message);

                throw new Exception(message);
            }

            IEnumerable<IEnumerable<OracleFile>> filePartitions;

            // A list of up to 25 files is imported as a single batch. For example, 25 files give
            // one transaction, while 26 files are handed to MappingUtils.Partition with a size
            // argument of 20.
            if (filesToImport.Count <= 25)
            {
                filePartitions = new List<IList<OracleFile>>()
                                 {
                                     filesToImport
                                 };
            }
            else
            {
                // Partition the files to avoid huge transactions. This is essential in a multi-threaded environment.
                filePartitions = MappingUtils.Partition(filesToImport, 20);
            }

            logger.InfoFormat("   importing {0} file(s) of '{1}' with id {2}",
                              filesToImport.Count,
                              importedPackage.Name,
                              importedPackage.ProductIncrementId);

            // The partitions are materialized once, so that steps holds the real batch count used
            // in the "step x/y" log lines.
            var    filePartitionList = filePartitions.Select(filePartition => filePartition.ToList())
                                                     .ToList();
            Int32  steps             = filePartitionList.Count;
            Int32  currentStep       = 1;

            // Batches run one after another on this package's thread, and each one commits its own
            // transaction. A failing batch throws and stops the remaining batches, but it does not
            // undo batches that were already committed.
            foreach (var filePartition in filePartitionList)
            {
                bool fileImportCompleted;
                bool partitionHasWarnings;

                IDictionary<Int64, Int64> importedLocalFiles;

                fileImportCompleted = ImportFiles(sessionInfo, sessionIdentity, filePartition, importedPackage, steps, currentStep, out importedLocalFiles, out partitionHasWarnings);

                if (fileImportCompleted)
                {
                    MappingUtils.AddRange(localMap, importedLocalFiles);
                }
                else
                {
                    string message = string.Format("Import of files of product increment {0} with id {1} failed.",
                                                   importedPackage.Name,
                                                   importedPackage.ProductIncrementId);
                    logger.Error(message);

                    throw new Exception(message);
                }

                if (partitionHasWarnings)
                {
                    hasWarnings = true;
                }

                currentStep++;
            }

            logger.InfoFormat("   ... importing files of '{0}' with id {1} finished. {2} file(s) were imported",
                              importedPackage.Name,
                              importedPackage.ProductIncrementId,
                              localMap.Count);

            return localMap;
        }

        /// <summary>
        /// Imports one batch inside a fresh session and transaction and returns true once it is
        /// committed. importedLocalFiles is filled only after the commit succeeds, so on false it
        /// stays empty.
        /// </summary>
        private bool ImportFiles(SessionInfo sessionInfo,
                                 IdentityInformation sessionIdentity,
                                 IList<OracleFile> filesToImport,
                                 ImportedDirectoryInfo importedPackage,
                                 Int32 steps,
                                 Int32 step,
                                 out IDictionary<Int64, Int64> importedLocalFiles,
                                 out bool hasWarnings)
        {
            hasWarnings = false;

            importedLocalFiles = new Dictionary<Int64, Int64>();

            Int32 currentRetryCount = 0;

            // Each failed attempt disposes its session and starts a new one after a random sleep.
            // A deadlock does not count toward MaxSqlServerTransRetryCount, while any other error
            // does.
            while (currentRetryCount < ImportSettings.MaxSqlServerTransRetryCount)
            {
                bool shouldRetry;

                // Set before throwing when the containing directory or the file stereotype cannot
                // be loaded. Retrying cannot help in those cases, so such an attempt ends the loop
                // at once.
                bool isFatalException = false;

                using (var localSession = new RiaSession(sessionInfo,
                                                         sessionIdentity))
                {
                    var sessionId = MappingUtils.GetSessionId(localSession);
                    
                    localSession.BeginTransaction(ImportSettings.DefaultIsolationLevel);
                    
                    try
                    {
                        var containingDirectory = localSession.Get<DirectoryProduct>(importedPackage.DirectoryProductId);

                        if (containingDirectory == null)
                        {
                            isFatalException = true;
                            throw new Exception(string.Format("Could not read DirectoryProduct with id {0}.",
                                                              importedPackage.DirectoryProductId));
                        }

                        var fileStereoType = localSession.Get<IStereoType>(FileProductStereoType.Id);
                        if (fileStereoType == null)
                        {
                            isFatalException = true;
                            throw new Exception(string.Format("Stereotype {0} does not exist.",
                                                              "FileProduct"));
                        }

                        // The start of a step is logged only on the first attempt, so retries do
                        // not repeat it, while the finish message is logged on every success.
                        if (currentRetryCount == 0)
                        {
                            logger.InfoFormat("     '{0}' with id {1}, import step {2}/{3} of files [s: {4}]",
                                              importedPackage.Name,
                                              importedPackage.ProductIncrementId,
                                              step,
                                              steps,
                                              sessionId);
                        }

                        // Lives for one attempt and is passed to every MappingUtils.GetState call
                        // for this batch, so state lookups by name can be reused within the
                        // transaction.
                        var stateCache = new Dictionary<String, IState>();

                        IDictionary<OracleFile, Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct> fileProductsToImport
                            = new Dictionary<OracleFile, Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct>();

                        foreach (var fileToImport in filesToImport)
                        {
                            // A file whose content path does not exist is left out of the batch
                            // instead of failing it. Because no entity is created for it, it is
                            // also missing from the returned map.
                            if (!CheckOracleFileExist(fileToImport, importedPackage))
                            {
                                hasWarnings = true;
                                continue;
                            }
                            
                            fileProductsToImport.Add(fileToImport, InitializeFileProduct(localSession,
                                                                                         fileToImport,
                                                                                         containingDirectory,
                                                                                         fileStereoType,
                                                                                         stateCache));
                        }

                        // !NOTE! saveOrUpdate is used when persisting entities because of self-referenceing mapping column "BaseLineId" in 
                        // Product (cannot be persisted if referenced product does not exist in db)
                        foreach (var fileToPersist in fileProductsToImport.Values)
                        {
                            localSession.SaveOrUpdate(fileToPersist);
                        }

                        // Flushing sends the pending inserts to the database inside the open
                        // transaction before any content stream is written through the entities.
                        localSession.Flush();

                        foreach (var sourceFileToImportPair in fileProductsToImport)
                        {
                            ImportFileStream(sourceFileToImportPair.Key, sourceFileToImportPair.Value, importedPackage);
                        }

                        // Committing takes the global commit lock, and CommitSession also closes
                        // and disposes the session.
                        CommitSession(localSession, sessionId);

                        foreach (var sourceFileToImportPair in fileProductsToImport)
                        {
                            // The entity Ids are read only after the commit, so the map holds only
                            // persisted products.
                            importedLocalFiles.Add(sourceFileToImportPair.Key.Oid, sourceFileToImportPair.Value.Id);
                        }

                        logger.InfoFormat("     '{0}' with id {1}, import step {2}/{3} of files finished. {4} file(s) were imported [s: {5}]",
                                          importedPackage.Name,
                                          importedPackage.ProductIncrementId,
                                          step,
                                          steps,
                                          importedLocalFiles.Count,
                                          sessionId);
                        
                        return true;
                    }
                    catch (Exception exception)
                    {
                        // Deadlocks leave currentRetryCount unchanged, so the loop keeps retrying
                        // for as long as deadlocks occur. Any other error uses up one of the
                        // allowed attempts.
                        if (!IsDeadlockException(exception))
                        {
                            currentRetryCount += 1;
                        }

                        // For example, with a limit of 3, the third non-deadlock failure makes
                        // currentRetryCount 3, so shouldRetry becomes false and the error is
                        // logged once with its exception.
                        shouldRetry = !isFatalException && currentRetryCount < ImportSettings.MaxSqlServerTransRetryCount;

                        if (!shouldRetry)
                        {
                            logger.Error(string.Format("     '{0}' with id {1}, import step {2}/{3} of files failed [s: {4}]",
                                                       importedPackage.Name,
                                                       importedPackage.ProductIncrementId,
                                                       step,
                                                       steps,
                                                       sessionId),
                                         exception);
                        }

                        // The rollback runs before the using block disposes the session, on both
                        // the retry path and the giving-up path.
                        MappingUtils.TryRollback(localSession);
                    }
                }

                if (!shouldRetry)
                {
                    break;
                }

                // The back-off between SQL Server attempts uses the same random bounds as the
                // Oracle read retries.
                Thread.Sleep(randomReaderSleep.Next(ImportSettings.MinOracleRetrySleep, ImportSettings.MaxOracleRetrySleep));
            }

            return false;
        }

        /// <summary>
        /// Returns true with the file list on the first successful read. It returns false after
        /// MaxOracleReadRetryCount failed attempts, leaving files as an empty list. Every exception
        /// on the way is swallowed.
        /// </summary>
        private bool TryReadFilesFromOracle(ImportedDirectoryInfo importedPackage, out IList<OracleFile> files)
        {
            files = new List<OracleFile>();

            Int32 currentRetryCount = 0;

            while (currentRetryCount < ImportSettings.MaxOracleReadRetryCount)
            {
                // The lock covers only the read itself. The sleep after a failure happens outside
                // it, so other packages can read while this one waits.
                lock (_oracleReaderLock)
                {
                    try
                    {
                        // The "POOLING=False;" prefix turns off connection pooling for the reader
                        // connection.
                        var readConnectionString = "POOLING=False;" + ConnectionString;
                        var reader = new FileReader(readConnectionString,
                                                    SchemaName,
                                                    importedPackage.ProductIncrementId,
                                                    IncludeFileMetatype.HierarchyPathId,
                                                    ExcludeFileMetatype.HierarchyPathId,
                                                    ExcludeRefMetatype.HierarchyPathId);

                        files = reader.ExecuteReader();

                        return true;
                    }
                    catch (Exception)
                    {
                        // just retry
                    }
                }

                currentRetryCount++;
                Thread.Sleep(randomReaderSleep.Next(ImportSettings.MinOracleRetrySleep, ImportSettings.MaxOracleRetrySleep));
            }

            return false;
        }

        /// <summary>
        /// Only a GenericADOException that wraps a SqlException is considered. The method checks
        /// SQL Server error number 1205 on the exception itself and on each entry of its Errors
        /// collection.
        /// </summary>
        private bool IsDeadlockException(Exception exceptionToCheck)
        {
            var genericException = exceptionToCheck as GenericADOException;
            if (genericException == null || genericException.InnerException == null)
            {
                return false;
            }

            var sqlException = genericException.InnerException as SqlException;
            if (sqlException == null)
            {
                return false;
            }

            if (sqlException.Number == 1205)
            {
                return true;
            }

            for (Int32 i = 0; i < sqlException.Errors.Count; i++)
            {
                if (sqlException.Errors[i].Number == 1205)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds an unsaved FileProduct from an Oracle record. Name, StereoType, Owner and
        /// CurrentState are set through the IElement interface, and the file-specific fields are
        /// set on the FileProduct itself. The entity is attached to the containing DirectoryProduct
        /// as its owner.
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct InitializeFileProduct(RiaSession localSession,
                                                                                                          OracleFile fileInfo,
                                                                                                          DirectoryProduct directory,
                                                                                                          IStereoType stereoType,
                                                                                                          IDictionary<String, IState> stateCache)
        {
            var fileProduct = new Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct();
            var fileElement = (IElement)fileProduct;

            fileElement.Name             = fileInfo.Name;
            fileElement.StereoType       = stereoType;
            fileProduct.FileAttributes   = fileInfo.FileAttributes;
            fileProduct.FileSizeInBytes  = fileInfo.FileSize;
            fileProduct.Checksum         = fileInfo.FileChecksum;
            fileElement.Owner            = directory;

            SafeSetDate(fileProduct, fileInfo);
            // The state is looked up from the file's state name against the configured FileProduct
            // stereotype, with stateCache passed along for reuse within the batch.
            fileElement.CurrentState = MappingUtils.GetState(FileProductStereoType, localSession, fileInfo.State, stateCache);
            
            // An empty or whitespace description leaves FileDescription unset. Any other
            // description is converted with MappingUtils.GetAsRtf before it is stored.
            if (!String.IsNullOrWhiteSpace(fileInfo.Description))
            {
                fileProduct.FileDescription = MappingUtils.GetAsRtf(fileInfo.Description);
            }

            return fileProduct;
        }

        /// <summary>
        /// Unpacks the file's archive from the InStep directory and copies its bytes into the
        /// entity's "Content" stream, opened for writing. A missing or unreadable archive only
        /// produces a warning: the entity stays in the batch and is still committed and mapped.
        /// </summary>
        private void ImportFileStream(OracleFile sourceFile,
                                      Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct importedFileProduct,
                                      ImportedDirectoryInfo importedPackage)
        {
            // The existence check is repeated because the file may have disappeared since the
            // batch was built. This second check does not set the batch's warning flag.
            if (!CheckOracleFileExist(sourceFile, importedPackage))
            {
                return;
            }

            MemoryStream contentStream;
            if (!Packer.UnpackWithStream(Path.Combine(InStepDirectoryPath, sourceFile.ContentPath),
                                         out contentStream))
            {
                logger.WarnFormat("   ... file '{0}' with id '{1}' of '{2}' could not be accessed.",
                                  sourceFile.Name,
                                  sourceFile.Identifier,
                                  importedPackage.Name);

                return;
            }

            // The stream is rewound to the start, so that CopyTo copies the whole unpacked content
            // and not just what follows the last write position.
            contentStream.Position = 0;
            using (contentStream)
            {
                using (Stream productStream = importedFileProduct.GetFileStream("Content",
                                                                                false,
                                                                                 FileAccess.Write))
                {
                    contentStream.CopyTo(productStream);
                    productStream.Flush();
                    productStream.Close();

                    contentStream.Close();
                    contentStream.Dispose();
                }
            }
        }

        private bool CheckOracleFileExist(OracleFile sourceFile, ImportedDirectoryInfo importedPackage)
        {
            // The type is written out as System.IO.FileInfo because FileInfo in this file is an
            // alias for the Oracle file record.
            if (new System.IO.FileInfo(Path.Combine(InStepDirectoryPath, sourceFile.ContentPath)).Exists)
            {
                return true;
            }

            logger.WarnFormat("   ... file '{0}' with id '{1}' of '{2}' could not be accessed.",
                              sourceFile.Name,
                              sourceFile.Identifier,
                              importedPackage.Name);

            return false;
        }

        /// <summary>
        /// Fills all three dates so that none stays unset. With no creation date, all three become
        /// the current UTC time, even when the other dates are present. Otherwise a missing
        /// modification or access date is copied from the other one, or from the creation date when
        /// both are missing. For example, creation C, no modification and access A give
        /// modification A and access A.
        /// </summary>
        private void SafeSetDate(
            Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct fileProduct,
            OracleFile                                                         file)
        {
            var currentTimeStamp = DateTime.UtcNow;

            if (!file.FileCreationDate.HasValue)
            {
                fileProduct.FileCreationDate = currentTimeStamp;
                fileProduct.FileModificationDate = currentTimeStamp;
                fileProduct.FileAccessDate = currentTimeStamp;
                return;
            }

            fileProduct.FileCreationDate = file.FileCreationDate.Value;

            if (!file.FileModificationDate.HasValue
                && !file.FileAccessDate.HasValue)
            {
                fileProduct.FileModificationDate = fileProduct.FileCreationDate;
                fileProduct.FileAccessDate = fileProduct.FileCreationDate;
                return;
            }

            if (!file.FileModificationDate.HasValue)
            {
                fileProduct.FileModificationDate = file.FileAccessDate.Value;
                fileProduct.FileAccessDate = file.FileAccessDate.Value;
                return;
            }

            if (!file.FileAccessDate.HasValue)
            {
                fileProduct.FileModificationDate = file.FileModificationDate.Value;
                fileProduct.FileAccessDate = file.FileModificationDate.Value;
                return;
            }

            fileProduct.FileModificationDate = file.FileModificationDate.Value;
            fileProduct.FileAccessDate = file.FileAccessDate.Value;
        }

        /// <summary>
        /// Commit, close and dispose all happen inside the global lock, so concurrent batches never
        /// commit at the same time.
        /// </summary>
        private void CommitSession(RiaSession session,
                                   Int32 sessionId)
        {
            lock (_sessionCommitLockObject)
            {
                session.Commit();
                session.Close();
                session.Dispose();
            }
        }
    }
}
