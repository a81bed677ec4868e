using log4net;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import
{
    /// <summary>
    /// Importer class for package and directory product creation
    /// </summary>
    internal class PackageAndDirectoryImporter
    {
        /// <summary>
        /// Logging
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(PackageAndDirectoryImporter));

        /// <summary>
        /// ConnectionString needed for Oracle connection
        /// </summary>
        internal string ConnectionString { get; private set; }

        /// <summary>
        /// SchemaName needed for Oracle connection
        /// </summary>
        internal string SchemaName { get; private set; }

        /// <summary>
        /// Container object for the package stereotype (Id)
        /// </summary>
        internal StereoTypeInfo PackageStereoTypeInfo { get; private set; }

        /// <summary>
        /// Container object for the directory product stereotype (Id)
        /// </summary>
        internal StereoTypeInfo DirectoryStereoTypeInfo { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="connectionString">Needed for Oracle connection</param>
        /// <param name="schemaName">Needed for Oracle connection</param>
        /// <param name="packageStereoType">Container object for the package stereotype (Id)</param>
        /// <param name="directoryProductStereoType">Container object for the directory product stereotype (Id)</param>
        internal PackageAndDirectoryImporter(string connectionString, string schemaName, StereoTypeInfo packageStereoType, StereoTypeInfo directoryProductStereoType)
        {
            // Connection string and schema are passed on unchanged to every Oracle reader this
            // importer creates.
            this.ConnectionString = connectionString;
            this.SchemaName = schemaName;
            this.PackageStereoTypeInfo = packageStereoType;
            this.DirectoryStereoTypeInfo = directoryProductStereoType;
        }

        /// <summary>
        /// Import the given moved product increments
        /// </summary>
        /// <param name="sessionInfo">User session info</param>
        /// <param name="sessionIdentity">User session identity</param>
        /// <param name="productMetatypes">Product metatypes</param>
        /// <param name="rootProductIncrementHierarchyId">The root product increment of the inserted branch</param>
        /// <returns>Dictionary product increment id -> ImportedDirectoryInfo</returns>
        internal IDictionary<long, ImportedDirectoryInfo> ImportDirectoryProductIncrements(SessionInfo sessionInfo, IdentityInformation sessionIdentity, IList<FilterMetatypeInfo> productMetatypes, string rootProductIncrementHierarchyId)
        {
            // This stays null only if an exception is thrown, and in that case it is never
            // returned.
            IDictionary<long, ImportedDirectoryInfo> importedPackages = null;

            logger.Info("  importing product increments");

            using (RiaSession session = new RiaSession(sessionInfo, sessionIdentity))
            {
                session.BeginTransaction(ImportSettings.DefaultIsolationLevel);
                try
                {
                    // The Oracle reads happen inside the open NHibernate transaction. A read
                    // failure lands in the catch and rolls back, even though nothing has been
                    // written yet at that point.
                    IEnumerable<ProductIncrementDirectoryInfo> directoryProducts = this.GetDirectoryProducts(productMetatypes, rootProductIncrementHierarchyId);

                    Project project = session.GetProject();
                    importedPackages = InsertPackagesAndDirectoryProducts(session, project, directoryProducts);

                    // Flush before Commit so all pending package and directory product inserts are
                    // sent within this transaction. Any failure there is still caught and rolled
                    // back.
                    session.Flush();
                    session.Commit();
                    logger.Info("  ... importing product increments finished");
                }
                catch (Exception e)
                {
                    logger.Error("    ... importing product increments failed", e);
                    // The exception is rethrown after the rollback attempt, so callers never
                    // receive a partial result. importedPackages is returned only after a
                    // successful commit.
                    MappingUtils.TryRollback(session);
                    throw;
                }
            }

            return importedPackages;
        }

        /// <summary>
        /// Insert import packages and directory products
        /// </summary>
        /// <param name="session">NHibernate session</param>
        /// <param name="activeProject">Active project</param>
        /// <param name="directoryProducts">Product increments that are to be transformed into packages (and directory products)</param>
        /// <returns>Dictionary product increment id -> ImportedDirectoryInfo</returns>
        internal IDictionary<long, ImportedDirectoryInfo> InsertPackagesAndDirectoryProducts(RiaSession session, Project activeProject, IEnumerable<ProductIncrementDirectoryInfo> directoryProducts)
        {
            IDictionary<long, ImportedDirectoryInfo> importedPackages = new Dictionary<long, ImportedDirectoryInfo>();

            IStereoType packageStereoType = session.Get<IStereoType>(this.PackageStereoTypeInfo.Id);
            // The package stereotype is checked once, before the loop, so a missing stereotype
            // fails before any element is created.
            if (packageStereoType == null)
            {
                // An element with the stereotype Package could not be created. The stereotype Package does not exist in the current project.
                throw new Exception(string.Format("_MESSAGE_|{0}|{1}", "BlueProductImportService_Exceptions_NoStereotype", "Package"));
            }

            // Order matters: a parent must come before its children in this sequence, because an
            // owner is resolved only from packages already added to importedPackages. A child
            // listed ahead of its parent makes GetParentWithCheck throw and rolls back the whole
            // import.
            foreach (ProductIncrementDirectoryInfo directoryProduct in directoryProducts)
            {
                IElement owner = GetParentWithCheck(session, activeProject, directoryProduct, importedPackages);

                ImportedDirectoryInfo package = this.CreatePackage(session, owner, packageStereoType, directoryProduct);

                // Dictionary.Add throws on a duplicate increment identifier, so each increment may
                // appear only once in the reader result.
                importedPackages.Add(directoryProduct.Identifier, package);
            }

            return importedPackages;
        }

        /// <summary>
        /// Gets the parent having been created before and with checks per identifier and persisted instance
        /// </summary>
        /// <param name="session">NHibernate session</param>
        /// <param name="activeProject">Active project (might be null)</param>
        /// <param name="directoryProduct">Returned from Oracle without manipulations</param>
        /// <param name="importedPackages">Dictioary - Key: IncrementId, Value: ImportedDirectoryInfo</param>
        /// <returns>The owner of the package to be created</returns>
        private static IElement GetParentWithCheck(RiaSession session, Project activeProject, ProductIncrementDirectoryInfo directoryProduct, IDictionary<long, ImportedDirectoryInfo> importedPackages)
        {
            IElement owner = null;
            // Increments without a parent become top-level packages directly under the active
            // project.
            if (!directoryProduct.Parent.HasValue)
            {
                owner = activeProject;
            }
            else
            {
                // Parent ids that are not in the dictionary (a parent outside the imported branch,
                // or not yet processed) leave owner null, which triggers the exception below
                // instead of falling back to the project.
                importedPackages.TryGetValue(directoryProduct.Parent.Value, out ImportedDirectoryInfo parent);

                if (parent != null)
                {
                    owner = session.Get<IPackage>(parent.PackageIdentifier);
                }
            }

            // A null owner covers both an unresolved parent id and a saved package that
            // session.Get could not find. The message carries the product name so the failing
            // increment can be identified.
            if (owner == null)
            {
                // A package could not be created. Its owner (owner of type Package) could not be set.
                throw new Exception(string.Format("_MESSAGE_|{0}|{1}", "BlueProductImportService_Exceptions_CouldNotCreatePackage", directoryProduct.ProductName));
            }

            return owner;
        }

        /// <summary>
        /// Creates Package (and DirectoryProduct) from ProductIncrementDirectoryInfo
        /// </summary>
        /// <param name="session">NHibernate session</param>
        /// <param name="owner">Owner temporary being set as parent in IElemet</param>
        /// <param name="packageStereoType">Stereotype of the package</param>
        /// <param name="directoryProduct">Product increment to be transformed into a package</param>
        /// <returns>Information about the created package</returns>
        private ImportedDirectoryInfo CreatePackage(RiaSession session, IElement owner, IStereoType packageStereoType, ProductIncrementDirectoryInfo directoryProduct)
        {
            // The product name is used as both display name and technical name, without any
            // change.
            IPackage package = new IPackage
            {
                Name = directoryProduct.ProductName,
                TechnicalName = directoryProduct.ProductName,
                StereoType = packageStereoType,
                IsRelativePath = true,
                NameSpace = true,
                Owner = owner,
                CurrentState = MappingUtils.GetState(PackageStereoTypeInfo, session, directoryProduct.StateTypeName)
            };

            if (!string.IsNullOrWhiteSpace(directoryProduct.Description))
            {
                package.Note = MappingUtils.GetAsRtf(directoryProduct.Description);
            }

            Project project;
            // Only packages owned directly by the project get an explicit position, appended after
            // the existing ones. With three packages already present, the new one gets Position 3.
            // Packages nested under another package get no ElementPosition here.
            if ((project = package.ParentAsProject) != null)
            {
                package.ElementPosition = new ElementPosition() { Position = project.Packages.Count };
            }

            // Save comes before building the result so that package.Id is assigned and can be
            // returned. It must also come before CreateDefaultDirectoryProduct, which uses the
            // package as owner.
            session.Save(package);

            var result = new ImportedDirectoryInfo()
            {
                Name = directoryProduct.ProductName,
                ProductIncrementId = directoryProduct.Identifier,
                PackageIdentifier = package.Id,
                OwnerIdentifier = owner.Id,
                DirectoryProductId = null,
                FilesCount = directoryProduct.FilesCount,
                ReqsCount = directoryProduct.RequirementsCount
            };

            // A directory product is created only when the file count query found at least one
            // file. Increments with zero files, or with no row in that query, get
            // DirectoryProductId null.
            if (directoryProduct.FilesCount > 0)
            {
                result.DirectoryProductId = this.CreateDefaultDirectoryProduct(session, package, directoryProduct);
            }

            return result;
        }

        /// <summary>
        /// Create (only if another is not already available) a default directory product
        /// </summary>
        /// <param name="session">NHibernate session</param>
        /// <param name="directoryProduct">Directory product increment</param>
        /// <returns>The element Id of the created default directory product</returns>
        private long CreateDefaultDirectoryProduct(RiaSession session, IPackage package, ProductIncrementDirectoryInfo directoryProduct)
        {
            // The stereotype is looked up again for every increment that has files. A missing
            // stereotype aborts the import only once the first such increment is reached, not up
            // front.
            IStereoType directoryProductStereoType = session.Get<IStereoType>(this.DirectoryStereoTypeInfo.Id);
            if (directoryProductStereoType == null)
            {
                // An element with the stereotype Directory Product could not be created. The stereotype Directory Product does not exist in the current project.
                throw new Exception(string.Format("_MESSAGE_|{0}|{1}", "BlueProductImportService_Exceptions_NoStereotype", "DirectoryProduct"));
            }

            var result = new DirectoryProduct
            {
                Name = "Dateien",
                StereoType = directoryProductStereoType,
                CreationDate = directoryProduct.CreationDate ?? DateTime.UtcNow,
                Owner = package,
                CurrentState = MappingUtils.GetState(this.DirectoryStereoTypeInfo, session, directoryProduct.StateTypeName)
            };

            if (!string.IsNullOrWhiteSpace(directoryProduct.Description))
            {
                result.DirectoryDescription = MappingUtils.GetAsRtf(directoryProduct.Description);
            }

            session.Save(result);

            return result.Id;
        }

        /// <summary>
        /// Returns all directory products to be created as packages
        /// </summary>
        /// <param name="productMetatypes">Product metatypes</param>
        /// <param name="rootProductIncrementHierarchyId">ID of the branch's root object that is to be imported</param>
        /// <returns>Product increments with their file and requirement specification counts</returns>
        private IEnumerable<ProductIncrementDirectoryInfo> GetDirectoryProducts(IList<FilterMetatypeInfo> productMetatypes, string rootProductIncrementHierarchyId)
        {
            // First throws InvalidOperationException if no metatype has this exact, case-sensitive
            // name, and the import then fails before anything is written.
            FilterMetatypeInfo productReferenceType = productMetatypes.First(i => i.Name.Equals("IN-STEP PRODUCT REFERENCE"));
            var reader = new DirectoryProductReader(this.ConnectionString, this.SchemaName, rootProductIncrementHierarchyId, productReferenceType.HierarchyPathId);

            IList<ProductIncrementDirectoryInfo> directoryInfos = reader.ExecuteReader();

            // The counts are filled into the same objects the reader returned. They must be set
            // before the list is returned, because CreatePackage decides from FilesCount whether
            // to create a directory product.
            this.UpdateFileCountInformation(directoryInfos, productMetatypes, rootProductIncrementHierarchyId);
            this.UpdateRequirementCountInformation(directoryInfos, productMetatypes, rootProductIncrementHierarchyId);

            return directoryInfos;
        }

        /// <summary>
        /// Update ProductIncrementDirectoryInfo with file count
        /// </summary>
        /// <param name="directoryInfos">Directory infos to be updated</param>
        /// <param name="productMetatypes">Needed for extracting hierarchy path ids</param>
        /// <param name="rootProductIncrementHierarchyId">Root for Oracle query</param>
        private void UpdateFileCountInformation(IList<ProductIncrementDirectoryInfo> directoryInfos, IList<FilterMetatypeInfo> productMetatypes, string rootProductIncrementHierarchyId)
        {
            // All three metatypes must be present. Any missing name throws from First before the
            // count query runs.
            FilterMetatypeInfo productType = productMetatypes.First(i => i.Name.Equals("PRODUCTREVISION"));
            FilterMetatypeInfo documentType = productMetatypes.First(i => i.Name.Equals("IN-STEP DOCUMENT"));
            FilterMetatypeInfo productReferenceType = productMetatypes.First(i => i.Name.Equals("IN-STEP PRODUCT REFERENCE"));

            var reader = new DirectoryProductChildReader(this.ConnectionString, this.SchemaName, rootProductIncrementHierarchyId, productType.HierarchyPathId, documentType.HierarchyPathId, productReferenceType.HierarchyPathId);
            foreach (ChildCountInfo info in reader.ExecuteReader())
            {
                // Count rows whose identifier is not among the read increments are ignored.
                // Increments without a count row keep whatever default FilesCount the info object
                // carries. This is a linear search per row, so the cost grows with rows times
                // increments.
                ProductIncrementDirectoryInfo reqInfo = directoryInfos.FirstOrDefault(i => i.Identifier == info.Identifier);
                if (reqInfo != null)
                {
                    reqInfo.FilesCount = info.Count;
                }
            }
        }

        /// <summary>
        /// Update ProductIncrementDirectoryInfo with requirement specification count
        /// </summary>
        /// <param name="directoryInfos">Directory infos to be updated</param>
        /// <param name="productMetatypes">Needed for extracting hierarchy path ids</param>
        /// <param name="rootProductIncrementHierarchyId">Root for Oracle query</param>
        private void UpdateRequirementCountInformation(IList<ProductIncrementDirectoryInfo> directoryInfos, IList<FilterMetatypeInfo> productMetatypes, string rootProductIncrementHierarchyId)
        {
            // The same reader is used with only the requirement specification path, so this query
            // counts requirement specifications instead of files.
            FilterMetatypeInfo reqSpecType = productMetatypes.First(i => i.Name.Equals("REQUIREMENTS SPECIFICATION"));

            var reader = new DirectoryProductChildReader(this.ConnectionString, this.SchemaName, rootProductIncrementHierarchyId, reqSpecType.HierarchyPathId);
            foreach (ChildCountInfo info in reader.ExecuteReader())
            {
                // Same matching as for files. Unmatched rows are skipped and increments without a
                // row keep their default RequirementsCount.
                ProductIncrementDirectoryInfo reqInfo = directoryInfos.FirstOrDefault(i => i.Identifier == info.Identifier);
                if (reqInfo != null)
                {
                    reqInfo.RequirementsCount = info.Count;
                }
            }
        }
    }
}
