/*
 * Imports in-Step BLUE elements for one project, reading from an Oracle schema through reader
 * classes and writing into RiaSession entities. Import runs the steps in a fixed order, and each
 * step stores on this instance what the next one needs. Metatypes and the root increment come
 * first, then stereotypes. Directory products and packages produce ProductIncrementPackageMap,
 * which files and requirements use. Last come attachment, derived and contains relationships,
 * resolved through the key-to-oid maps those importers expose. They are saved in their own
 * transaction, and that commit is serialized across all instances by a static lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
    internal class ProductImporter
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ProductImporter));
        /// <summary>
        /// Static, so commits from every ProductImporter in the process wait on the same lock, not
        /// just commits from this instance.
        /// </summary>
        private static readonly object SessionCommitLockObject = new object();

        /// <summary>
        /// Supplies SessionInfo and Identity to every sub-importer and to the separate session
        /// opened for relationships; it also carries the BLUEIMPORT warning flag.
        /// </summary>
        private readonly RiaSession sessionInstance;
        private readonly string connectionString;
        private readonly string schemaName;
        private readonly long importedProjectId;

        /// <summary>
        /// Filled by InitBlueMetaData; ImportMetatypes, ImportDirectoryProducts and both file and
        /// requirement importers read it, so it must be set before any of them run.
        /// </summary>
        private IList<FilterMetatypeInfo> ProductMetatypes { get; set; }
        private string RootProductIncrementHierarchyId { get; set; }

        /// <summary>
        /// Result of ImportDirectoryProducts; it stays null until that step runs, and the file and
        /// requirement importers receive it.
        /// </summary>
        private IDictionary<long, ImportedDirectoryInfo> ProductIncrementPackageMap { get; set; }

        /// <summary>
        /// Created in ImportMetatypes; its package, directory and file stereotypes feed the later
        /// steps, and it is passed whole to RequirementImporter.
        /// </summary>
        internal StereotypeImporter StereotypeImporter { get; private set; }
        /// <summary>
        /// These two are only assigned in ImportFilesAndRequirements; the relationship steps and
        /// the warning check in Import read their maps and flags afterwards.
        /// </summary>
        internal FileImporter FileImporter { get; private set; }
        internal RequirementImporter RequirementImporter { get; private set; }

        private string InStepDirectoryPath { get; set; }

        internal ProductImporter(RiaSession sessionInstance, string connectionString, string schemaName, long importedProjectId, string inStepDirectoryPath)
        {
            this.sessionInstance = sessionInstance;
            this.connectionString = connectionString;
            this.schemaName = schemaName;
            this.importedProjectId = importedProjectId;
            this.InStepDirectoryPath = inStepDirectoryPath;
        }

        /// <summary>
        /// Runs the whole import; the order of the calls below is required because each step reads
        /// properties set by the one before it.
        /// </summary>
        internal void Import()
        {
            Logger.Info("Starting import of in-Step BLUE elements.");

            // Needed for the checking if there are any warnings
            sessionInstance.SetExtendedSessionData("BLUEIMPORT", string.Empty);

            // Read in Step BLUE meta data
            this.InitBlueMetaData();

            // Import metatypes
            this.ImportMetatypes();

            // Import directory products and packages
            this.ImportDirectoryProducts();

            // Import files and requirements
            this.ImportFilesAndRequirements();

            // Import relationships
            this.ImportRelationships();

            //Check for warnings
            var extendedSessionValue = string.Empty;
            // Warnings are only collected from the file and requirement importers. If any step
            // throws, this point is never reached and BLUEIMPORT keeps the empty value set at the
            // start.
            if (FileImporter.HasWarnings || RequirementImporter.HasWarnings)
            {
                extendedSessionValue += "[WARNING]";
            }

            sessionInstance.SetExtendedSessionData("BLUEIMPORT", extendedSessionValue);

            Logger.Info("Import of in-Step BLUE elements finished.");
        }

        private void InitBlueMetaData()
        {
            Logger.Info("  reading context metatypes");
            ProductMetatypes = new FilterMetatypeReader(connectionString, schemaName, this.importedProjectId).ExecuteReader();
            Logger.Info("  ... reading context metatypes finished");

            Logger.Info("  reading root product increment");
            RootProductIncrementHierarchyId = new RootProductIncrementReader(connectionString, schemaName, importedProjectId).ExecuteScalar();
            Logger.Info("  ... reading root product increment finished");
        }

        private void ImportMetatypes()
        {
            // First throws if no metatype has exactly this name (case-sensitive Equals), and a
            // metatype with a null Name reached before a match would throw as well.
            var requirementMetatype = ProductMetatypes.First(i => i.Name.Equals("REQUIREMENTS SPECIFICATION"));
            StereotypeImporter = new StereotypeImporter(connectionString, schemaName, requirementMetatype.HierarchyPathId);
            // Stereotypes are merged or created here, before any directory, file or requirement
            // import, because those importers take stereotypes from this object.
            StereotypeImporter.MergeOrCreateStereotypes(this.sessionInstance.SessionInfo, this.sessionInstance.Identity);
        }

        private void ImportDirectoryProducts()
        {
            var packageAndDirectoryImporter = new PackageAndDirectoryImporter(connectionString, schemaName, StereotypeImporter.PackageStereoType, StereotypeImporter.DirectoryProductStereoType);
            // The returned map is what ties each imported product increment to its package; files
            // and requirements cannot be placed without it.
            ProductIncrementPackageMap = packageAndDirectoryImporter.ImportDirectoryProductIncrements(this.sessionInstance.SessionInfo, sessionInstance.Identity, ProductMetatypes, RootProductIncrementHierarchyId);
        }

        private void ImportFilesAndRequirements()
        {
            // Files are imported before requirements, though the two importers receive nothing
            // from each other here; FileImporter.ImportedFilesMap is read later when attachments
            // are linked.
            FileImporter = new FileImporter(connectionString, schemaName, InStepDirectoryPath, StereotypeImporter.FileProductStereoType, ProductMetatypes);
            FileImporter.ImportFiles(this.sessionInstance.SessionInfo, sessionInstance.Identity, ProductIncrementPackageMap);

            RequirementImporter = new RequirementImporter(connectionString, schemaName, InStepDirectoryPath, ProductMetatypes);
            RequirementImporter.ImportRequirements(this.sessionInstance.SessionInfo, sessionInstance.Identity, ProductIncrementPackageMap, StereotypeImporter);
        }

        private void ImportRelationships()
        {
            // A separate session and transaction keep relationship writes apart from the earlier
            // steps, so a failure here rolls back only the relationships.
            using (var session = new RiaSession(this.sessionInstance.SessionInfo, this.sessionInstance.Identity))
            {
                var sessionId = MappingUtils.GetSessionId(session);
                Logger.InfoFormat("  importing relationships [s: {0}]", sessionId);

                // All three relationship kinds share this one transaction, so either all are
                // committed or, on an exception, TryRollback discards them together.
                session.BeginTransaction(ImportSettings.DefaultIsolationLevel);

                try
                {
                    this.CreateAttachmentRelationships(session, sessionId);
                    this.CreateDerivedRelationships(session, sessionId);
                    this.CreateContainsRelationships(session, sessionId);
                    CommitSession(session, sessionId);

                    Logger.InfoFormat("  ... importing relationships finished [s: {0}]", sessionId);
                }
                catch (Exception)
                {
                    Logger.InfoFormat("  ... importing relationships failed [s: {0}]", sessionId);
                    session.TryRollback();
                    // Rethrows after rollback so Import stops and the warning flag is not updated.
                    throw;
                }
            }
        }

        /// <summary>
        /// Links imported requirements to imported files. Each ReqAttachmentMap key is a source
        /// requirement key whose values are source file keys; both sides go through the importers'
        /// maps to oids and are then loaded from the session. Any key that was not imported, or
        /// whose element is missing, is skipped without a log entry.
        /// </summary>
        private void CreateAttachmentRelationships(RiaSession riaSession, int sessionId)
        {
            Logger.InfoFormat("    processing {0} relationships [s: {1}]", "attachment", sessionId);
            var counter = 0L;
            // Looked up once and shared by every attachment created in this pass.
            var stereoTypeGlobal = riaSession.GetGlobalStereoTypeByType(typeof(RequirementAttachRship));
            foreach (var reqAttachmentInfo in RequirementImporter.ReqAttachmentMap)
            {
                var importedReqKey = reqAttachmentInfo.Key;
                var importedReqOid = 0L;
                if (!RequirementImporter.ImportedRequirementsMap.TryGetValue(importedReqKey, out importedReqOid))
                {
                    continue;
                }

                var importedReq = riaSession.Get<IDomainElement>(importedReqOid);
                if (importedReq == null)
                {
                    continue;
                }

                var hostRequirement = new Requirement(riaSession, importedReq);
                foreach (var importedAttachmentKey in reqAttachmentInfo.Value)
                {
                    var importedFileOid = 0L;
                    if (!FileImporter.ImportedFilesMap.TryGetValue(importedAttachmentKey, out importedFileOid))
                    {
                        continue;
                    }

                    var fileProduct = riaSession.Get<FileProduct>(importedFileOid);
                    if (fileProduct == null)
                    {
                        continue;
                    }

                    // Skips a file already attached to this requirement, which keeps a rerun from
                    // adding duplicates.
                    if (hostRequirement.RequirementAttachRships.Any(i => i.FileProduct.Id == fileProduct.Id))
                    {
                        continue;
                    }

                    // The host requirement is set as both ParentRequirement and Requirement.
                    var attachedFile = new RequirementAttachRship(riaSession)
                    {
                        Name = string.Empty,
                        ParentRequirement = hostRequirement,
                        Requirement = hostRequirement,
                        FileProduct = fileProduct,
                        StereoType = stereoTypeGlobal
                    };

                    riaSession.Save(attachedFile);
                    counter++;
                }
            }

            Logger.InfoFormat("    ... {0} {1} relationship(s) were imported", counter, "attachment");
            Logger.InfoFormat("    ... processing {0} relationships finished [s: {1}]", "attachment", sessionId);
        }

        /// <summary>
        /// Creates derived relationships with the host (map key) as SourceRequirement and each
        /// listed base requirement as TargetRequirement. It skips self-links, unresolved keys and
        /// links that already exist. It also skips any link the cycle check rejects.
        /// </summary>
        private void CreateDerivedRelationships(RiaSession riaSession, int sessionId)
        {
            Logger.InfoFormat("    processing {0} relationships [s: {1}]", "derived", sessionId);
            var stereoTypeGlobal = riaSession.GetGlobalStereoTypeByType(typeof(DerivedReqRship));
            var counter = 0L;

            foreach (var reqBaseInfo in RequirementImporter.ReqBasicRequirementsMap)
            {
                Requirement hostRequirement;
                if (!TryGetRequrement(riaSession, reqBaseInfo.Key, out hostRequirement))
                {
                    continue;
                }

                foreach (var basicReqKey in reqBaseInfo.Value)
                {
                    Requirement baseRequirement;
                    // Stops a requirement from being linked to itself when its own key appears in
                    // its value list.
                    if (reqBaseInfo.Key == basicReqKey ||  !TryGetRequrement(riaSession, basicReqKey, out baseRequirement))
                    {
                        continue;
                    }

                    if (hostRequirement.ChildDerivedReqRships.Any(i => i.TargetRequirement.Id == baseRequirement.Id))
                    {
                        continue;
                    }

                    // A fresh visited list per candidate, so one search never cuts another short.
                    var processedRequirements = new List<long>();
                    // Example: if A is the source of an incoming derived link on host, and base B
                    // is the source of one on A, the walk visits host, then A, finds B and returns
                    // true, so host-to-B is not created.
                    if (IsDerivedFromRequirement(hostRequirement, baseRequirement.Id, ref processedRequirements))
                    {
                        continue;
                    }

                    var derivedReqRship = new DerivedReqRship(riaSession)
                    {
                        Name = string.Empty,
                        Parent = hostRequirement,
                        SourceRequirement = hostRequirement,
                        TargetRequirement = baseRequirement,
                        StereoType = stereoTypeGlobal
                    };

                    riaSession.Save(derivedReqRship);
                    counter++;
                }
            }

            Logger.InfoFormat("    ... {0} {1} relationship(s) were imported", counter, "derived");
            Logger.InfoFormat("    ... processing {0} relationships finished [s: {1}]", "derived", sessionId);
        }

        /// <summary>
        /// Here the map key is the target and each value is a source, the reverse of the derived
        /// map; otherwise self-links, unresolved keys, existing links and cycle-forming links are
        /// skipped the same way.
        /// </summary>
        private void CreateContainsRelationships(RiaSession riaSession, int sessionId)
        {
            Logger.InfoFormat("    processing {0} relationships [s: {1}]", "contains", sessionId);
            var stereoTypeGlobal = riaSession.GetGlobalStereoTypeByType(typeof(ContainsReqRship));
            var counter = 0L;

            foreach (var reqBaseContainsInfo in RequirementImporter.ReqContainsRequirementsMap)
            {
                Requirement targetRequirement;
                if (!TryGetRequrement(riaSession, reqBaseContainsInfo.Key, out targetRequirement))
                {
                    continue;
                }

                foreach (var basicReqKey in reqBaseContainsInfo.Value)
                {
                    Requirement sourceRequirement;
                    if (reqBaseContainsInfo.Key == basicReqKey || !TryGetRequrement(riaSession, basicReqKey, out sourceRequirement))
                    {
                        continue;
                    }

                    // The existing-link check is made on the source's outgoing contains
                    // relationships, because the source becomes Parent of the new link.
                    if (sourceRequirement.ChildContainsReqRships.Any(i => i.TargetRequirement.Id == targetRequirement.Id))
                    {
                        continue;
                    }

                    var processedRequirements = new List<long>();

                    // Walks backward from the source through incoming contains links; if the
                    // target is found, adding source-to-target would close a loop, so the link is
                    // skipped.
                    if (IsContainsRshRecursive(sourceRequirement, targetRequirement.Id, ref processedRequirements))
                    {
                        continue;
                    }

                    var containRequirement = new ContainsReqRship(riaSession)
                    {
                        Name = string.Empty,
                        Parent = sourceRequirement,
                        SourceRequirement = sourceRequirement,
                        TargetRequirement = targetRequirement,
                        StereoType = stereoTypeGlobal
                    };

                    riaSession.Save(containRequirement);
                    counter++;
                }
            }

            Logger.InfoFormat("    ... {0} {1} relationship(s) were imported", counter, "contains");
            Logger.InfoFormat("    ... processing {0} relationships finished [s: {1}]", "contains", sessionId);
        }

        /// <summary>
        /// Resolves an in-Step requirement key in two stages, key to oid through
        /// ImportedRequirementsMap and oid to element through the session. It returns false with a
        /// null requirement when either stage misses, which is why every caller just continues.
        /// </summary>
        private bool TryGetRequrement(RiaSession riaSession, long reqOid, out Requirement requirement)
        {
            requirement = null;

            var importedReqOid = 0L;
            if (!RequirementImporter.ImportedRequirementsMap.TryGetValue(reqOid, out importedReqOid))
            {
                return false;
            }

            var requirementDomainElement = riaSession.Get<IDomainElement>(importedReqOid);
            if (requirementDomainElement == null)
            {
                return false;
            }

            requirement = new Requirement(riaSession, requirementDomainElement);
            return true;
        }

        /// <summary>
        /// Depth-first search over IncomingDerivedReqRships, following each SourceRequirement.
        /// Returns true as soon as a source with targetRequirementId is reached.
        /// </summary>
        private static bool IsDerivedFromRequirement(Requirement sourceRequirement, long targetRequirementId, ref List<long> processedRequirements)
        {
            // Already-visited requirements return false; without this, existing cycles in the data
            // would recurse without end.
            if (processedRequirements.Contains(sourceRequirement.Id))
            {
                return false;
            }

            processedRequirements.Add(sourceRequirement.Id);

            foreach (var incomingDerivedReqRship in sourceRequirement.IncomingDerivedReqRships)
            {
                if (incomingDerivedReqRship.SourceRequirement.Id == targetRequirementId)
                {
                    return true;
                }

                if (IsDerivedFromRequirement(incomingDerivedReqRship.SourceRequirement, targetRequirementId, ref processedRequirements))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same depth-first search as IsDerivedFromRequirement, over IncomingContainsReqRship
        /// instead. It also uses the visited list to stop on cycles.
        /// </summary>
        private static bool IsContainsRshRecursive(Requirement sourceRequirement, long targetRequirementId, ref List<long> processedRequirements)
        {
            if (processedRequirements.Contains(sourceRequirement.Id))
            {
                return false;
            }

            processedRequirements.Add(sourceRequirement.Id);

            foreach (var incomingContainsRequirement in sourceRequirement.IncomingContainsReqRship)
            {
                if (incomingContainsRequirement.SourceRequirement.Id == targetRequirementId)
                {
                    return true;
                }

                if (IsContainsRshRecursive(incomingContainsRequirement.SourceRequirement, targetRequirementId, ref processedRequirements))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Commit, close and dispose run under the static lock, so concurrent importers never
        /// commit at the same time; sessionId is not used inside.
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
    }

    /// <summary>
    /// Per-directory record stored as the values of ProductIncrementPackageMap; it travels from
    /// directory import to the file and requirement importers.
    /// </summary>
    internal class ImportedDirectoryInfo
    {
        internal string Name { get; set; }
        internal long ProductIncrementId { get; set; }
        internal long PackageIdentifier { get; set; }
        internal long OwnerIdentifier { get; set; }
        /// <summary>
        /// Nullable, unlike the other identifiers, so it can be absent.
        /// </summary>
        internal long? DirectoryProductId { get; set; }
        internal long FilesCount { get; set; }
        internal long ReqsCount { get; set; }
    }    
}
