/*
 * Imports requirements from an Oracle source schema into the target model, one product increment
 * package at a time, and records how each source requirement maps to its new entity.
 * ImportRequirements first orders the packages into groups so that a package is only handled after
 * any owning package that also has requirements; packages within a group run in parallel. Each
 * package's requirements are read from Oracle, split into batches, and every batch is saved in its
 * own RiaSession transaction with retries. For each requirement, properties are read from Oracle,
 * formatted text is rendered from an unpacked form file, and relationship references are stored in
 * shared maps for later use. Static locks serialize Oracle reads, commits, RTF rendering and
 * updates to the shared maps and the warning flag across all worker threads.
 */
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.InStep;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using log4net;
using PropertyTypeType = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PropertyTypeType;
using FileInfo = System.IO.FileInfo;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
    /// <summary>
    /// Holds the result maps of one import run; every public-facing map and HasWarnings may be
    /// written by several parallel workers, so writes go through DictionaryUpdateLock.
    /// </summary>
    class RequirementImporter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RequirementImporter));

        /// <summary>
        /// Shared by every retry loop to pick a sleep between ImportSettings.MinOracleRetrySleep
        /// and MaxOracleRetrySleep, so threads that failed together do not retry in lockstep.
        /// </summary>
        private static readonly Random RandomReaderSleep = new Random();
        /// <summary>
        /// Static, so only one Oracle reader runs at a time across all importer instances and
        /// threads.
        /// </summary>
        private static readonly object OracleReaderLock = new object();
        /// <summary>
        /// Serializes Commit, Close and Dispose of sessions across all parallel package imports.
        /// </summary>
        private static readonly object SessionCommitLockObject = new object();
        /// <summary>
        /// Ensures only one thread at a time hands a render action to StyledFlowDocumentDispatcher.
        /// </summary>
        private static readonly object RtfRenderLockObject = new object();
        /// <summary>
        /// Guards ImportedRequirementsMap, the three relationship maps and HasWarnings, which
        /// parallel workers update.
        /// </summary>
        private static readonly object DictionaryUpdateLock = new object();

        internal string ConnectionString { get; private set; }
        internal string SchemaName { get; private set; }
        /// <summary>
        /// Set to true whenever a form file cannot be loaded or a formatted text property falls
        /// back to plain text; it is never reset here.
        /// </summary>
        internal bool HasWarnings { get; set; }
        private string InStepDirectoryPath { get; set; }
        /// <summary>
        /// Maps the source requirement Oid to the Id of the Requirement saved for it; filled only
        /// after a batch commits.
        /// </summary>
        internal IDictionary<long, long> ImportedRequirementsMap { get; set; }
        private FilterMetatypeInfo IncludeRequirementMetatype { get; set; }
        /// <summary>
        /// Source requirement Oid to the source Oids referenced by its files relationship property;
        /// filled before the batch commits, so an entry may exist for a requirement whose batch
        /// later failed.
        /// </summary>
        internal IDictionary<long, IList<long>> ReqAttachmentMap { get; set; }
        /// <summary>
        /// Same shape as ReqAttachmentMap, built from the basic requirements relationship property
        /// type.
        /// </summary>
        internal IDictionary<long, IList<long>> ReqBasicRequirementsMap { get; set; }
        /// <summary>
        /// Same shape as ReqAttachmentMap, built from the contains-requirement relationship
        /// property type.
        /// </summary>
        internal IDictionary<long, IList<long>> ReqContainsRequirementsMap { get; set; }

        /// <summary>
        /// Precondition: productMetatypes must contain an entry named exactly "REQUIREMENTS
        /// SPECIFICATION", otherwise First throws InvalidOperationException and no importer is
        /// built.
        /// </summary>
        internal RequirementImporter(string connectionString, string schemaName, string inStepDirectoryPath, IEnumerable<FilterMetatypeInfo> productMetatypes)
        {
            ConnectionString = connectionString;
            SchemaName = schemaName;
            InStepDirectoryPath = inStepDirectoryPath;

            // Its HierarchyPathId is passed to every RequirementReader, which restricts which
            // requirements are read for a product increment.
            IncludeRequirementMetatype = productMetatypes.First(i => i.Name.Equals("REQUIREMENTS SPECIFICATION"));

            ImportedRequirementsMap = new Dictionary<long, long>();
            ReqAttachmentMap = new Dictionary<long, IList<long>>();
            ReqBasicRequirementsMap = new Dictionary<long, IList<long>>();
            ReqContainsRequirementsMap = new Dictionary<long, IList<long>>();
        }

        /// <summary>
        /// Entry point: imports all requirements of the packages in productIncrementPackageMap,
        /// group by group, and adds every source-to-target pair to ImportedRequirementsMap. Any
        /// package failure ends the whole run with an exception; batches that were already
        /// committed stay committed.
        /// </summary>
        internal void ImportRequirements(SessionInfo sessionInfo, IdentityInformation sessionIdentity,
                                         IDictionary<long, ImportedDirectoryInfo> productIncrementPackageMap, StereotypeImporter stereotypeImporter)
        {
            // Packages whose ReqsCount is 0 or less are skipped entirely and take no part in the
            // grouping.
            List<ImportedDirectoryInfo> packagesWithRequirements = productIncrementPackageMap.Values.Where(i => i.ReqsCount > 0).ToList();

            if (packagesWithRequirements.Count == 0)
            {
                return;
            }

            // Aggregate without a seed throws on an empty sequence; the early return above
            // guarantees at least one element. Example: ReqsCount values 120 and 30 give 150.
            long numberOfRequirementsToImport = packagesWithRequirements.Select(i => i.ReqsCount).Aggregate((current, next) => current + next);
            Logger.InfoFormat("  importing {0} requirement(s) of {1} product increment(s)", numberOfRequirementsToImport, packagesWithRequirements.Count);

            // Groups are processed strictly in order, and the next group only starts after every
            // package of the current group has finished.
            foreach (IList<ImportedDirectoryInfo> currentGroup in GetRequirementsGroups(packagesWithRequirements).ToList())
            {
                try
                {
                    // A package failure surfaces from Parallel.ForEach as an AggregateException
                    // after the running workers complete.
                    Parallel.ForEach(currentGroup, ImportSettings.ParallelOptions, p =>
                    {
                        IDictionary<long, long> importedPackage = ParallelImportRequirementsOfPackage(sessionInfo, sessionIdentity, p, stereotypeImporter);
                        // Each worker returns its own local map, and only the merge into the
                        // shared map is locked, keeping the lock short.
                        lock (DictionaryUpdateLock)
                        {
                            ImportedRequirementsMap.AddRange(importedPackage);
                        }
                    });
                }
                catch (AggregateException exception)
                {
                    // Only the count of flattened inner exceptions is kept in the new message; the
                    // details are in the log entries written by the failing workers.
                    throw new Exception(string.Format("Import of requirements failed with {0} errors. ", exception.Flatten().InnerExceptions.Count));
                }
            }

            // Counts only requirements from committed batches, so it can be lower than
            // numberOfRequirementsToImport when some source rows fail.
            long importedRequirementsCount = ImportedRequirementsMap.LongCount();
            Logger.InfoFormat("  ... importing requirements finished. {0} requirement(s) were imported.", importedRequirementsCount);
        }

        /// <summary>
        /// Layers the packages by ownership: each round takes every remaining package whose
        /// OwnerIdentifier matches no remaining package's PackageIdentifier, then removes them.
        /// Example: A (id 1, owner 9), B (id 2, owner 1), C (id 3, owner 1) gives [A] then [B, C],
        /// so an owner is always imported before its children.
        /// </summary>
        private IList<IList<ImportedDirectoryInfo>> GetRequirementsGroups(List<ImportedDirectoryInfo> packagesWithRequirements)
        {
            List<IList<ImportedDirectoryInfo>> listOfGroups = new List<IList<ImportedDirectoryInfo>>();
            List<ImportedDirectoryInfo> initialGroup = packagesWithRequirements;
            while (initialGroup.Count > 0)
            {
                // Owners that are not in the list (such as 9 in the example) do not block a
                // package, so top-level packages land in the first group.
                List<ImportedDirectoryInfo> currentGroup = initialGroup.Where(i => initialGroup.All(p => p.PackageIdentifier != i.OwnerIdentifier)).ToList();
                listOfGroups.Add(currentGroup);
                initialGroup = initialGroup.Except(currentGroup).ToList();
            }
            return listOfGroups;
        }

        /// <summary>
        /// Reads all requirements of one package from Oracle, imports them batch by batch in order,
        /// and returns the local Oid-to-Id map. The first batch that cannot be imported throws, so
        /// later batches of that package are never attempted.
        /// </summary>
        private IDictionary<long, long> ParallelImportRequirementsOfPackage(SessionInfo sessionInfo, IdentityInformation sessionIdentity, ImportedDirectoryInfo importedPackage,
                                                                            StereotypeImporter stereotypeImporter)
        {
            IList<RequirementInfo> requirements;
            // A read failure after all Oracle retries is fatal for this package and, through the
            // AggregateException, for the whole run.
            if (!TryReadRequirementsFromOracle(importedPackage, out requirements))
            {
                string errorMessage = string.Format("Could not read requirements of product increment {0} with id {1} from oracle.",
                    importedPackage.Name, importedPackage.ProductIncrementId);
                Logger.Error(errorMessage);
                throw new Exception(errorMessage);
            }

            // Each batch produced by Partition(1000) is later imported and committed in its own
            // session, which bounds the size of one transaction.
            IEnumerable<IEnumerable<RequirementInfo>> requirementPartitionList = requirements.Partition(1000);
            Dictionary<long, long> importedLocalRequirementsMap = new Dictionary<long, long>();

            Logger.InfoFormat("   importing {0} requirement(s) of '{1}' with id {2}", requirements.Count,
                importedPackage.Name, importedPackage.ProductIncrementId);

            // Materializes the batches so that steps, the total used in the progress log, is known
            // before the loop starts.
            List<List<RequirementInfo>> partitions = requirementPartitionList.ToList().Select(reqPartition => reqPartition.ToList()).ToList();

            int steps = partitions.Count;
            int step = 1;
            foreach (List<RequirementInfo> currentPartition in partitions)
            {
                IDictionary<long, long> currentResult;
                // step is 1-based, and together with steps it forms the "step x/y" part of the
                // progress log lines.
                if (ImportRequirements(sessionInfo, sessionIdentity, currentPartition, importedPackage, stereotypeImporter, steps, step, out currentResult))
                {
                    importedLocalRequirementsMap.AddRange(currentResult);
                }
                else
                {
                    var error = string.Format("Import of requirements of product increment {0} with id {1} failed.", importedPackage.Name, importedPackage.ProductIncrementId);
                    Logger.Error(error);
                    throw new Exception(error);
                }

                step++;
            }

            Logger.InfoFormat("   ... importing requirements of '{0}' with id {1} finished. {2} requirement(s) were imported",
                importedPackage.Name, importedPackage.ProductIncrementId, importedLocalRequirementsMap.Count);

            return importedLocalRequirementsMap;
        }

        /// <summary>
        /// Imports one batch in a fresh RiaSession transaction and returns true after a commit,
        /// filling importedLocalRequirements only then. A PropertyReaderException or a missing
        /// package, stereotype or mapping stops at once; a deadlock retries without using up an
        /// attempt; any other error uses up one of MaxSqlServerTransRetryCount attempts.
        /// </summary>
        private bool ImportRequirements(SessionInfo sessionInfo, IdentityInformation sessionIdentity, IList<RequirementInfo> reqPartitionList,
                                        ImportedDirectoryInfo importedPackage, StereotypeImporter stereotypeImporter, int steps, int step, out IDictionary<long, long> importedLocalRequirements)
        {
            importedLocalRequirements = new Dictionary<long, long>();


            // The counter is advanced only in the catch block for counted failures. Example with a
            // limit of 3: two ordinary failures are retried, and the third sets i to 3, which logs
            // the error and returns false.
            for (int i = 0; i < ImportSettings.MaxSqlServerTransRetryCount;)
            {
                // Set before any error that a retry cannot cure, which makes the loop stop after
                // rollback instead of trying again.
                bool isGoodException = false;
                bool shouldAbortTransaction;
                // Every attempt gets a new session, so a rolled-back attempt leaves no entities
                // behind in the next one.
                using (RiaSession currentSession = new RiaSession(sessionInfo, sessionIdentity))
                {
                    var sessionId = MappingUtils.GetSessionId(currentSession);
                    currentSession.BeginTransaction(ImportSettings.DefaultIsolationLevel);
                    try
                    {
                        // The package is reloaded in each session so that the new requirements
                        // reference an entity from the current session.
                        IPackage package = currentSession.Get<IPackage>(importedPackage.PackageIdentifier);
                        if (package == null)
                        {
                            isGoodException = true;
                            throw new Exception(string.Format("Could not read DirectoryProduct with id {0}.", importedPackage.DirectoryProductId));
                        }

                        // The start of a step is logged only while i is still 0, so retries after
                        // counted failures do not log it again.
                        if (i == 0)
                        {
                            Logger.InfoFormat("     '{0}' with id {1}, import step {2}/{3} of requirements [s: {4}]", importedPackage.Name, importedPackage.ProductIncrementId,
                                                          step, steps, sessionId);
                        }

                        // Kept separate from the out map so a failed attempt leaves the caller's
                        // map empty.
                        Dictionary<long, long> currentImportedRequirements = new Dictionary<long, long>();
                        // Created once per attempt and handed to every MappingUtils.GetState call
                        // of this batch.
                        Dictionary<string, IState> statesMap = new Dictionary<string, IState>();

                        foreach (RequirementInfo requirement in reqPartitionList)
                        {
                            ImportedMetatypeInfo requirementTypeMapping;
                            // Every requirement's metatype must have been mapped by the
                            // StereotypeImporter beforehand; an unmapped one aborts the whole
                            // batch without retry.
                            if (!stereotypeImporter.MetatypeMap.TryGetValue(requirement.MetatypeId, out requirementTypeMapping))
                            {
                                isGoodException = true;
                                throw new Exception(string.Format("No StereoType mapping found for Requirement '{0}'.", requirement.Name));
                            }
                            IStereoType stereoType = currentSession.Get<IStereoType>(requirementTypeMapping.StereoTypeInfo.Id);
                            if (stereoType == null)
                            {
                                isGoodException = true;
                                throw new Exception(string.Format("Stereotype with id {0} does not exist.", requirementTypeMapping.StereoTypeInfo.Id));
                            }

                            // The new requirement is bound to the current session, and its
                            // stereotype and package both come from this session.
                            Requirement newRequirement = new Requirement(currentSession)
                            {
                                Name = requirement.Name,
                                StereoType = stereoType,
                                Package = package
                            };

                            // The source state name is resolved against the stereotype of the
                            // mapped metatype.
                            newRequirement.Instance.CurrentState = MappingUtils.GetState(requirementTypeMapping.StereoTypeInfo, currentSession,
                                                                                         requirement.State, statesMap);
                            newRequirement.IsFixed = true;

                            // Reads properties from Oracle, which may throw
                            // PropertyReaderException; that exception is caught below and stops
                            // retries for this batch.
                            ImportReqProperties(currentSession, importedPackage, newRequirement, requirement, requirementTypeMapping, stereotypeImporter);
                            currentSession.Save(newRequirement);
                            // Add throws if the same source Oid occurs twice in a batch, which
                            // fails the attempt as an ordinary counted error.
                            currentImportedRequirements.Add(requirement.Oid, newRequirement.Id);
                        }
                        // The commit happens under a global lock and also closes and disposes the
                        // session.
                        CommitSession(currentSession, sessionId);

                        // Copied only after a successful commit, so the caller never sees Ids from
                        // a rolled-back transaction.
                        foreach (KeyValuePair<long, long> kvp in currentImportedRequirements)
                        {
                            importedLocalRequirements.Add(kvp.Key, kvp.Value);
                        }

                        Logger.InfoFormat("     '{0}' with id {1}, import step {2}/{3} of requirements finished. {4} requirement(s) were imported [s: {5}]", importedPackage.Name, importedPackage.ProductIncrementId,
                                                                                      step, steps, importedLocalRequirements.Count, sessionId);
                        return true;
                    }
                    catch (Exception e)
                    {
                        // A failed Oracle property read has already gone through its own retries,
                        // so the whole batch is not retried for it.
                        if (e is PropertyReaderException)
                        {
                            isGoodException = true;
                        }
                        else if (!IsDeadlockException(e))
                        {
                            // Deadlocks skip this increment, so they are retried with no limit
                            // from this counter.
                            i++;
                        }

                        // Retry only if the error is retryable and attempts remain; otherwise the
                        // error is logged once, here.
                        shouldAbortTransaction = !isGoodException &&
                                   i < ImportSettings.MaxSqlServerTransRetryCount;
                        if (!shouldAbortTransaction)
                        {
                            Logger.Error($"     '{importedPackage.Name}' with id {importedPackage.ProductIncrementId}, import step {step}/{steps} of requirements failed [s: {sessionId}]", e);
                        }
                        // Rollback happens on every failure, including the final one, before the
                        // session is disposed.
                        MappingUtils.TryRollback(currentSession);
                    }
                }

                // Reached after a failed attempt; either leave with false or wait a random time
                // and try again in a new session.
                if (!shouldAbortTransaction)
                {
                    break;
                }
                Thread.Sleep(RandomReaderSleep.Next(ImportSettings.MinOracleRetrySleep, ImportSettings.MaxOracleRetrySleep));
            }

            // Reached only after a non-retryable error or once the retry count is used up.
            return false;
        }

        /// <summary>
        /// Only a GenericADOException that wraps a SqlClient SqlException can count; any other
        /// exception, or one without an inner exception, gives false.
        /// </summary>
        private bool IsDeadlockException(Exception exceptionToCheck)
        {
            GenericADOException adoException = exceptionToCheck as GenericADOException;
            if (adoException == null || adoException.InnerException == null)
            {
                return false;
            }

            var sqlException = adoException.InnerException as System.Data.SqlClient.SqlException;
            if (sqlException == null)
            {
                return false;
            }

            // An error number of 1205, either on the exception itself or on any entry of its
            // Errors collection, makes the result true.
            if (sqlException.Number == 1205)
            {
                return true;
            }

            for (var i = 0; i < sqlException.Errors.Count; i++)
            {
                if (sqlException.Errors[i].Number == 1205)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fills the requirement's fixed fields and properties from the Oracle property rows. Order
        /// matters: relationship, identifier and workload rows are removed from properties as they
        /// are used, so ImportProperties only sees the rows that are left, and the defaults step
        /// then fills metatype property types that got no source row.
        /// </summary>
        private void ImportReqProperties(RiaSession riaSession, ImportedDirectoryInfo importedPackage, Requirement requirement, RequirementInfo req, ImportedMetatypeInfo reqMetatype,
                                         StereotypeImporter stereotypeImporter)
        {
            IList<PropertyInfo> properties;
            // Failure here throws PropertyReaderException, which the batch loop treats as not
            // retryable.
            if (!TryReadRequirementPropertiesFromOracle(req.Oid, out properties))
            {
                throw new PropertyReaderException(string.Format("Could not read properties of requirement {0} with id {1} from oracle.", requirement.Name, req.Oid));
            }

            // Each call is skipped when the metatype lacks that relationship property type.
            CollectRelationshipReferences(req.Oid, ReqAttachmentMap, properties, reqMetatype.FilesPropertyType);
            CollectRelationshipReferences(req.Oid, ReqBasicRequirementsMap, properties, reqMetatype.BasicRequirementsPropertyType);
            CollectRelationshipReferences(req.Oid, ReqContainsRequirementsMap, properties, reqMetatype.ContainsReqRshipPropertyType);

            // A missing property type or property row gives an empty identifier.
            requirement.Identifier = GetPropertyValueAsString(requirement.Name, req.Oid, properties, reqMetatype.IdentifierPropertyType);
            // With no workload row, or no workload property type, the value is 0.
            requirement.PlannedWorkload = GetValueAsTicksPerDay(properties, reqMetatype.PlannedWorkloadPropertyType, 0);

            // Runs before ImportProperties so that the formatted-text rows it consumes through
            // GetPropertyValueAsString are not imported a second time as generic properties.
            ImportFormattedTextProperties(importedPackage, requirement, req, properties, reqMetatype);
            // The returned list holds the MetaPropertyTypeId of every row that reached the point
            // of property creation.
            IList<long> sourcePropertyTypesWithProperties = ImportProperties(riaSession, requirement, req.Oid, properties, stereotypeImporter);
            // Creates properties for the metatype's property types that had no source row, using
            // the source default value.
            CreateDefaultValueProperties(riaSession, requirement, reqMetatype, sourcePropertyTypesWithProperties, stereotypeImporter);
        }

        /// <summary>
        /// Loads the requirement's form file only when the metatype has formatted text properties
        /// and then renders its formatted fields to RTF. The four text fields use those RTF values,
        /// or fall back to the plain property value when no rendered entry matches.
        /// </summary>
        private void ImportFormattedTextProperties(ImportedDirectoryInfo importedPackage, Requirement requirement, RequirementInfo req, IList<PropertyInfo> properties,
                                                   ImportedMetatypeInfo reqMetatype)
        {
            XmlDocument requirementFormContent;
            IList<FormattedTextInfo> formattedTextInfos = new List<FormattedTextInfo>();
            // Because of short-circuit evaluation, no file access or warning happens for metatypes
            // without formatted text.
            if (reqMetatype.HasFormattedTextProperties &&
                TryLoadRequirementForm(importedPackage, req, out requirementFormContent))
            {
                GetRequirementFormattedTextAsRtf(requirementFormContent.DocumentElement, req, out formattedTextInfos);
            }
            requirement.Content = GetFormattedPropertyValueAsString(importedPackage, requirement.Name, req.Oid, properties, reqMetatype.ContentPropertyType,
                                                                    formattedTextInfos);
            requirement.SourceOther = GetFormattedPropertyValueAsString(importedPackage, requirement.Name, req.Oid, properties, reqMetatype.SourceOtherPropertyType,
                                                                        formattedTextInfos);
            requirement.ApproachAndReason = GetFormattedPropertyValueAsString(importedPackage, requirement.Name, req.Oid, properties, reqMetatype.ApproachAndReasonPropertyType,
                                                                              formattedTextInfos);
            requirement.RemarksToAcceptance = GetFormattedPropertyValueAsString(importedPackage, requirement.Name, req.Oid, properties, reqMetatype.RemarksToAcceptancePropertyType,
                                                                                formattedTextInfos);
        }

        #region Qualities

        /// <summary>
        /// Returns true only when the content file exists under InStepDirectoryPath, unpacks, and
        /// parses as XML with a root element. Any exception counts as failure. On failure a warning
        /// is logged and HasWarnings is set; the out document is then empty and must not be used.
        /// </summary>
        private bool TryLoadRequirementForm(ImportedDirectoryInfo importedPackage, RequirementInfo req, out XmlDocument form)
        {
            // Created before the try block so the out parameter is always assigned, even when the
            // method fails.
            form = new XmlDocument();
            bool success = true;

            MemoryStream contentStream = null;
            try
            {
                // The existence check runs first, so a missing file fails without calling Packer.
                success = CheckOracleFileExist(req, importedPackage);
                if (success)
                {
                    success = Packer.UnpackWithStream(Path.Combine(InStepDirectoryPath, req.ContentPath), out contentStream);
                }

                if (success)
                {
                    // The stream is rewound before parsing so the load starts at the first byte.
                    contentStream.Position = 0;
                    form.Load(contentStream);
                    // A document that parsed but has no root element is still treated as a
                    // failure.
                    success = form.DocumentElement != null;
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                if (contentStream != null)
                {
                    contentStream.Close();
                    contentStream.Dispose();
                }
            }

            if (!success)
            {
                Logger.WarnFormat("   ... file '{0}' of requirement '{1}' with id '{2}' of '{3}' could not be accessed.",
                    req.ContentPath, req.Name, req.Identifier, importedPackage.Name);
                lock (DictionaryUpdateLock)
                {
                    HasWarnings = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Finds every ControlData element marked as formatted whose Name also appears in the
        /// Layout, renders its inner text to RTF, and adds one FormattedTextInfo per field, named
        /// after the layout element's Property attribute. Fields that fail to load or render are
        /// logged and left out, so their properties fall back to plain text later.
        /// </summary>
        private void GetRequirementFormattedTextAsRtf(XmlElement documentElement, RequirementInfo req, out IList<FormattedTextInfo> formattedFields)
        {
            formattedFields = new List<FormattedTextInfo>();
            if (documentElement == null)
            {
                return;
            }

            // Only ControlData directly under Data whose IsFormattingValue attribute is exactly
            // "-1" is selected.
            XmlNodeList formattableFields = documentElement.SelectNodes("Data/ControlData[@IsFormattingValue='-1']");
            if (formattableFields == null)
            {
                return;
            }


            // The node list is copied to a list first because fields without a layout are removed
            // from the document inside the loop.
            foreach (XmlElement field in formattableFields.Cast<XmlElement>().ToList())
            {
                // The field's Name attribute is inserted into the XPath as a quoted string
                // literal, and the match can be at any depth under Layout.
                var fieldLayout = documentElement.SelectSingleNode("Layout//*[@Name='" + field.GetAttribute("Name") + "']") as XmlElement;
                if (fieldLayout == null)
                {
                    // A field without a layout entry is removed from the in-memory document and
                    // produces no RTF.
                    field.ParentNode.RemoveChild(field);
                    continue;
                }

                string propertyName = fieldLayout.GetAttribute("Property");
                // These copies give each lambda its own captured values for this iteration.
                XmlElement data = field;
                IList<FormattedTextInfo> fields = formattedFields;
                // The action builds a StyledFlowDocument from the field's text and transcodes it
                // to RTF; each of the two steps has its own try so a failure in either only logs a
                // warning.
                Action renderAction = () =>
                {
                    StyledFlowDocument.StyledFlowDocument formattedText = null;
                    try
                    {
                        formattedText = GetStyledFlowDocument(data);
                    }
                    catch (Exception exception)
                    {
                        Logger.Warn(string.Format("   ... Could not read formatted text for property '{0}' from file '{1}'", propertyName, req.ContentPath), exception);
                    }

                    if (formattedText == null)
                    {
                        return;
                    }

                    try
                    {
                        string retranscodedFormattedText = StyledFlowDocument.StyledFlowDocument.TranscodeToRtf(formattedText);
                        fields.Add(new FormattedTextInfo { PropertyTypeName = propertyName, FormattedText = retranscodedFormattedText });
                    }
                    catch (Exception exception)
                    {
                        Logger.Warn(string.Format("   ... Could not retrieve rtf for property '{0}' from file '{1}'", propertyName, req.ContentPath), exception);
                    }
                };

                // The lock keeps parallel workers from handing render actions to the dispatcher at
                // the same time.
                lock (RtfRenderLockObject)
                {
                    StyledFlowDocumentDispatcher.Dispatch(renderAction);
                }
            }
        }

        /// <summary>
        /// The element's InnerText is encoded as UTF-8 bytes and parsed as the styled document
        /// content.
        /// </summary>
        private static StyledFlowDocument.StyledFlowDocument GetStyledFlowDocument(XmlElement controlData)
        {
            return StyledFlowDocument.StyledFlowDocument.LoadDocumentContent(new MemoryStream(Encoding.UTF8.GetBytes(controlData.InnerText)));
        }

        /// <summary>
        /// Returns the RTF for one text field. A null property type gives an empty string. A plain
        /// property uses its stored value; a formatted property uses the rendered entry with the
        /// same Name, and if none exists it warns, sets HasWarnings and uses the stored plain
        /// value. Every non-null result goes through GetAsRtf.
        /// </summary>
        private string GetFormattedPropertyValueAsString(ImportedDirectoryInfo importedPackage, string reqName, long reqOid, IList<PropertyInfo> reqProperties,
                                                         PropertyTypeInfo formattedProperty, IList<FormattedTextInfo> formattedTextInfos)
        {
            string rtf = string.Empty;
            // This early return skips GetAsRtf, so it yields a raw empty string rather than
            // converted text.
            if (formattedProperty == null)
            {
                return string.Empty;
            }

            if (!formattedProperty.IsFormattedText)
            {
                rtf = GetPropertyValueAsString(reqName, reqOid, reqProperties, formattedProperty.Identifier);
            }
            else
            {
                // Matching is by property type Name against the layout's Property attribute; when
                // several entries match, the first one wins.
                FormattedTextInfo formattedTextInfo =
                    formattedTextInfos.FirstOrDefault(fti => fti.PropertyTypeName == formattedProperty.Name);
                if (formattedTextInfo == null)
                {
                    Logger.WarnFormat("   ... could not read formatted text " +
                                      "for property '{0}' of requirement '{1}' with id '{2}' of '{3}'. Plain text will be saved.",
                                      formattedProperty.Name, reqName, reqOid, importedPackage.Name);
                    lock (DictionaryUpdateLock)
                    {
                        HasWarnings = true;
                    }
                    rtf = GetPropertyValueAsString(reqName, reqOid, reqProperties, formattedProperty.Identifier);
                }
                else
                {
                    rtf = formattedTextInfo.FormattedText;
                }
            }

            // Both the plain fallback and the rendered RTF are passed through GetAsRtf.
            return rtf.GetAsRtf();
        }
        #endregion

        #region Relationships

        /// <summary>
        /// Removes every row of the relationship property type from properties and stores the
        /// RefObject values of those rows under the requirement's Oid. Example: rows with RefObject
        /// 5, null and 8 store [5, 8]. With no such type or no rows, nothing is removed or stored.
        /// </summary>
        private void CollectRelationshipReferences(long reqOid, IDictionary<long, IList<long>> relationshipRefMap, IList<PropertyInfo> properties, long? rshPropertyTypeId)
        {
            if (!rshPropertyTypeId.HasValue)
            {
                return;
            }

            List<PropertyInfo> rshProperties = properties.Where(i => i.PropertyType == rshPropertyTypeId.Value).ToList();
            if (!rshProperties.Any())
            {
                return;
            }

            // Removal runs over the separate rshProperties list, so the properties list is not
            // being enumerated while it changes.
            foreach (PropertyInfo propertyToRemove in rshProperties.Where(properties.Contains))
            {
                properties.Remove(propertyToRemove);
            }

            List<long> referencedRequirementOids = rshProperties.ToList().Where(prop => prop.RefObject.HasValue).Select(prop => prop.RefObject.Value).ToList();
            lock (DictionaryUpdateLock)
            {
                // The indexer overwrites, so a retried batch replaces the earlier entry instead of
                // throwing on a duplicate key.
                relationshipRefMap[reqOid] = referencedRequirementOids;
            }
        }

        #endregion

        /// <summary>
        /// Creates a property for each remaining row whose source property type maps to an existing
        /// target property type. Rows without a type, without a mapping, or with a target type not
        /// found in the session are skipped and not recorded.
        /// </summary>
        private IList<long> ImportProperties(RiaSession riaSession, Requirement requirement, long reqOid, IEnumerable<PropertyInfo> properties, StereotypeImporter stereotypeImporter)
        {
            List<long> importedPropertyTypes = new List<long>();

            foreach (PropertyInfo prop in properties)
            {
                if (!prop.PropertyType.HasValue)
                {
                    continue;
                }

                ImportedPropertyTypeInfo targetPropertyType;
                if (!stereotypeImporter.PropertyTypeMap.TryGetValue(prop.PropertyType.Value, out targetPropertyType))
                {
                    continue;
                }

                IPropertyType propType = riaSession.Get<IPropertyType>(targetPropertyType.PropertyTypeId);
                if (propType == null)
                {
                    continue;
                }

                IProperty property;
                // Enum types go through the enum value mapping; all other types are built from the
                // raw string value.
                if (propType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    property = CreateEnumValueProperty(requirement, prop.EnumValue, targetPropertyType, propType as IEnumPropertyType);
                }
                else
                {
                    property = CreateSimpleValueProperty(requirement, reqOid, prop.Value, prop.LongPropertyId, propType);
                }
                // An enum row whose value cannot be mapped yields null and is not saved.
                if (property != null)
                {
                    riaSession.Save(property);
                }

                // Recorded even when no property was saved, which also keeps a default value from
                // being created for this property type.
                importedPropertyTypes.Add(targetPropertyType.MetaPropertyTypeId);
            }

            return importedPropertyTypes;
        }

        /// <summary>
        /// Builds a property from a source row. Strings may be reloaded from Oracle through the
        /// long value id; types other than string, boolean and date-time get a property with only
        /// its parent and type set.
        /// </summary>
        private IProperty CreateSimpleValueProperty(Requirement requirement, long reqOid, string bluePropertyValue, long? bluePropertyLongValueId, IPropertyType propertyType)
        {
            IProperty prop = new IProperty { Parent = requirement.Instance, PropertyType = propertyType };
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    prop.ValueAsString = GetLongString(requirement.Name, reqOid, bluePropertyValue, bluePropertyLongValueId);
                    break;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // Any value other than "0", including null or an empty string, becomes true.
                    prop.ValueAsBool = bluePropertyValue != "0";
                    break;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    DateTime parsedDateTime;
                    // Parsing uses the current culture; an unparsable value leaves the date unset
                    // but the property is still returned and saved.
                    if (DateTime.TryParse(bluePropertyValue, out parsedDateTime))
                    {
                        prop.ValueAsDateTime = parsedDateTime;
                    }
                    break;
            }
            return prop;

        }

        /// <summary>
        /// Builds a property from a mapped default value. The value must be a string, or a bool or
        /// DateTime (or null) matching the type, because the casts below throw InvalidCastException
        /// for other boxed types.
        /// </summary>
        private IProperty CreateSimpleValueProperty(Requirement requirement, object defaultValue, IPropertyType propertyType)
        {
            IProperty prop = new IProperty { Parent = requirement.Instance, PropertyType = propertyType };
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    prop.ValueAsString = defaultValue as string;
                    break;
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // A null default gives a null bool value instead of false.
                    prop.ValueAsBool = (bool?)defaultValue;
                    break;
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    prop.ValueAsDateTime = (DateTime?)defaultValue;
                    break;
            }
            return prop;
        }

        /// <summary>
        /// Returns null when the type is not an enum type, when the source value or the value map
        /// is missing, when the source value has no mapping, or when the mapped Id is not among the
        /// enum type's values.
        /// </summary>
        private IProperty CreateEnumValueProperty(Requirement requirement, long? bluePropertyEnumValueId, ImportedPropertyTypeInfo propertyTypeMapping, IEnumPropertyType enumPropertyType)
        {
            if (enumPropertyType == null)
            {
                return null;
            }

            long targetEnumValueId;
            // Each check here leads to no property rather than an exception.
            if (!bluePropertyEnumValueId.HasValue || propertyTypeMapping.EnumValuesMap == null
                || !propertyTypeMapping.EnumValuesMap.TryGetValue(bluePropertyEnumValueId.Value, out targetEnumValueId))
            {
                return null;
            }

            // The mapped Id must exist among the target enum type's values loaded through the
            // session.
            IEnumPropertyTypeValue enumValue = enumPropertyType.Values.FirstOrDefault(i => i.Id == targetEnumValueId);
            if (enumValue == null)
            {
                return null;
            }

            return new IProperty { Parent = requirement.Instance, PropertyType = enumPropertyType, ValueAsEnumValue = enumValue };
        }

        /// <summary>
        /// For each metatype property type that received no source row, creates a property holding
        /// the source default value. Types without a mapping, types marked IsNew, and types whose
        /// default is the same in source and target are skipped, so no redundant properties are
        /// saved.
        /// </summary>
        private void CreateDefaultValueProperties(RiaSession riaSession, Requirement requirement, ImportedMetatypeInfo reqMetatype, IEnumerable<long> sourcePropertyTypesWithProperties,
                                                  StereotypeImporter stereotypeImporter)
        {
            // Except also removes duplicates among the metatype property types, so each type is
            // handled at most once.
            foreach (long metatypePropertyType in reqMetatype.MetatypePropertyTypes.Except(sourcePropertyTypesWithProperties))
            {
                ImportedPropertyTypeInfo importedPropertyTypeInfo;
                // Lookup is keyed by the metatype property type Id from the metatype list.
                if (!stereotypeImporter.PropertyTypeMap.TryGetValue(metatypePropertyType, out importedPropertyTypeInfo) ||
                    importedPropertyTypeInfo.IsNew || importedPropertyTypeInfo.IsSameDefaultValue)
                {
                    continue;
                }

                IPropertyType propType = riaSession.Get<IPropertyType>(importedPropertyTypeInfo.PropertyTypeId);
                if (propType == null)
                {
                    continue;
                }

                IProperty propertyWithDefaultValue;
                if (propType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    // For enum types, SourceDefaultValue must be a long or null, or the cast
                    // throws.
                    propertyWithDefaultValue = CreateEnumValueProperty(requirement, (long?)importedPropertyTypeInfo.SourceDefaultValue, importedPropertyTypeInfo, propType as IEnumPropertyType);
                }
                else
                {
                    propertyWithDefaultValue = CreateSimpleValueProperty(requirement, importedPropertyTypeInfo.SourceDefaultValue, propType);
                }

                if (propertyWithDefaultValue != null)
                {
                    riaSession.Save(propertyWithDefaultValue);
                }
            }
        }

        /// <summary>
        /// Returns the string value of the first row with the given property type and removes that
        /// row, so it is not imported again as a generic property. A null type or a missing row
        /// gives an empty string.
        /// </summary>
        private string GetPropertyValueAsString(string reqName, long reqOid, IList<PropertyInfo> reqProperties, long? propertyId)
        {
            if (!propertyId.HasValue)
            {
                return string.Empty;
            }

            PropertyInfo property = reqProperties.FirstOrDefault(i => i.PropertyType == propertyId.Value);
            if (property == null)
            {
                return string.Empty;
            }
            // A second call for the same property type returns empty unless another row of that
            // type remains.
            reqProperties.Remove(property);

            return GetLongString(reqName, reqOid, property.Value, property.LongPropertyId);
        }

        /// <summary>
        /// Returns the inline value unless a long value id is present; in that case the text comes
        /// from a separate Oracle read and the inline value is ignored.
        /// </summary>
        private string GetLongString(string reqName, long reqOid, string sourceStringValue, long? sourceStringLongValueId)
        {
            if (!sourceStringLongValueId.HasValue)
            {
                return sourceStringValue;
            }

            string targetStringValue;
            // A failed long-value read throws PropertyReaderException, the kind of error the batch
            // loop does not retry.
            if (!TryReadLongValueFromOracle(reqName, reqOid, sourceStringLongValueId.Value, out targetStringValue))
            {
                throw new PropertyReaderException(string.Format("Could not read properties of requirement {0} with id {1} from oracle.", reqName, reqOid));
            }

            return targetStringValue;
        }

        /// <summary>
        /// Takes and removes the first row of the given property type and converts its value with
        /// GetAsManDays, passing defaultValue on. A null type or a missing row returns
        /// defaultValue.
        /// </summary>
        private static long GetValueAsTicksPerDay(IList<PropertyInfo> reqProperties, long? propertyId, long defaultValue)
        {
            if (!propertyId.HasValue)
            {
                return defaultValue;
            }

            PropertyInfo property = reqProperties.FirstOrDefault(i => i.PropertyType == propertyId.Value);
            if (property == null)
            {
                return defaultValue;
            }
            reqProperties.Remove(property);

            return property.Value.GetAsManDays(defaultValue);
        }

        /// <summary>
        /// Commit, close and dispose run under one global lock, so only one session commits at a
        /// time in the whole process.
        /// </summary>
        private void CommitSession(RiaSession session, int sessionId)
        {
            lock (SessionCommitLockObject)
            {
                session.Commit();
                session.Close();
                session.Dispose();
            }
        }

        /// <summary>
        /// Tries up to MaxOracleReadRetryCount times to read the package's requirements and returns
        /// false if every attempt threw. Exceptions are discarded. The sleep happens outside the
        /// lock so other threads can read while this one waits.
        /// </summary>
        private bool TryReadRequirementsFromOracle(ImportedDirectoryInfo importedPackage, out IList<RequirementInfo> requirements)
        {
            requirements = new List<RequirementInfo>();
            for (int i = 0; i < ImportSettings.MaxOracleReadRetryCount; i++)
            {
                // Each attempt opens its own reader while holding the shared lock, so only one
                // Oracle read runs at a time across all threads.
                lock (OracleReaderLock)
                {
                    try
                    {
                        requirements = new RequirementReader(ConnectionString, SchemaName, importedPackage.ProductIncrementId, IncludeRequirementMetatype.HierarchyPathId).ExecuteReader();
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }

                Thread.Sleep(RandomReaderSleep.Next(ImportSettings.MinOracleRetrySleep, ImportSettings.MaxOracleRetrySleep));
            }

            // Here requirements still holds the empty list assigned at the start.
            return false;
        }

        /// <summary>
        /// Same retry pattern as TryReadRequirementsFromOracle, reading all property rows of one
        /// requirement; after all attempts fail, properties is an empty list.
        /// </summary>
        private bool TryReadRequirementPropertiesFromOracle(long reqOid, out IList<PropertyInfo> properties)
        {
            properties = new List<PropertyInfo>();
            for (int i = 0; i < ImportSettings.MaxOracleReadRetryCount; i++)
            {
                lock (OracleReaderLock)
                {
                    try
                    {
                        properties = new PropertyReader(ConnectionString, SchemaName, reqOid).ExecuteReader();
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }

                Thread.Sleep(RandomReaderSleep.Next(ImportSettings.MinOracleRetrySleep, ImportSettings.MaxOracleRetrySleep));
            }

            return false;
        }

        /// <summary>
        /// Same retry pattern, reading a single long string value by its id; longValue stays empty
        /// when every attempt fails.
        /// </summary>
        private bool TryReadLongValueFromOracle(string reqName, long reqOid, long longValuePropertyId, out string longValue)
        {
            longValue = string.Empty;

            for (int i = 0; i < ImportSettings.MaxOracleReadRetryCount; i++)
            {
                lock (OracleReaderLock)
                {
                    try
                    {
                        longValue = new LongPropertyValueReader(ConnectionString, SchemaName, longValuePropertyId).ExecuteScalar();
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }

                Thread.Sleep(RandomReaderSleep.Next(ImportSettings.MinOracleRetrySleep, ImportSettings.MaxOracleRetrySleep));
            }

            return false;
        }

        /// <summary>
        /// Checks only that the content file exists under InStepDirectoryPath at the requirement's
        /// ContentPath.
        /// </summary>
        private bool CheckOracleFileExist(RequirementInfo sourceFile, ImportedDirectoryInfo importedPackage)
        {
            FileInfo file = new FileInfo(Path.Combine(InStepDirectoryPath, sourceFile.ContentPath));
            if (file.Exists)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// One rendered field: PropertyTypeName is the layout's Property attribute and is matched
        /// against the property type Name; FormattedText holds the RTF.
        /// </summary>
        public class FormattedTextInfo
        {
            public string PropertyTypeName { get; set; }
            public string FormattedText { get; set; }
        }

        /// <summary>
        /// Thrown when requirement properties or long values cannot be read from Oracle; the batch
        /// loop marks it as not retryable.
        /// </summary>
        public class PropertyReaderException : Exception
        {
            public PropertyReaderException(string message) : base(message) { }
        }
    }
}
