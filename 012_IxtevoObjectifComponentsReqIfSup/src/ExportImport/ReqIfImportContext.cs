/*
 * Carries the state of one ReqIF import through its steps: the session, the ids of the target
 * packages, spec-type mappings, the parsed exchange, the extraction folder and the conflicts
 * collected for merging. The Query methods fall back to loading each package from its id through
 * EntityService in this context's session. The Attachments directory product under the
 * requirements package is found or created once, then cached. A second constructor lets a later
 * step continue from an earlier context in another session, but the set of dependent ReqIF
 * identifiers is not carried over.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    public class ReqIfImportContext
    {
        /// <summary>
        /// Starts with empty conflict and dependent-id lists and an empty archive directory, so
        /// callers can add to them without null checks; the package ids stay unset.
        /// </summary>
        public ReqIfImportContext(RiaSession session)
        {
            Session = session;
            EntitiesToMerge = new List<ConflictInformation>();
            _DependentReqIfIds = new List<string>();
            ExtractedArchiveDirectory = string.Empty;
        }

        /// <summary>
        /// Chains to the basic constructor, then copies state from source when given; a null source
        /// yields the same empty context. Mappings, ReqIfExchange and EntitiesToMerge are shared
        /// references, so conflicts added through either context appear in both, while dependent
        /// ReqIF ids start empty again.
        /// </summary>
        public ReqIfImportContext(RiaSession session, ReqIfImportContext source) : this(session)
        {
            if (source != null)
            {
                this.ReqIfExchangePackageId = source.ReqIfExchangePackageId;
                StateMachinesPackageId = source.StateMachinesPackageId;
                RequirementsPackageId = source.RequirementsPackageId;
                SpecificationsPackageId = source.SpecificationsPackageId;
                RelationGroupsPackageId = source.RelationGroupsPackageId;
                Mappings = source.Mappings;
                ReqIfExchange = source.ReqIfExchange;
                ExtractedArchiveDirectory = source.ExtractedArchiveDirectory;
                EntitiesToMerge = source.EntitiesToMerge;
            }
        }

        #region properties

        public RiaSession Session { get; private set; }
        public EntityId RequirementsPackageId { get; set; }
        public EntityId ReqIfExchangePackageId { get; set; }
        public EntityId StateMachinesPackageId { get; set; }
        public EntityId SpecificationsPackageId { get; set; }
        public EntityId RelationGroupsPackageId { get; set; }

        public IEnumerable<SpecTypeMappingViewData> Mappings { get; set; }
        /// <summary>
        /// Each Query method returns its cached package field when one is set and otherwise loads
        /// the package with the stored id in this context's session.
        /// </summary>
        public EntityComponent.Entities.IPackage QueryRequirementsPackage() => _RequirementsPackage ?? EntityService.QueryEntity<EntityComponent.Entities.IPackage>(Session, RequirementsPackageId);
        public EntityComponent.Entities.IPackage QueryReqIfExchangePackage() => _ReqIfExchangePackage ?? EntityService.QueryEntity<EntityComponent.Entities.IPackage>(Session, ReqIfExchangePackageId);
        public EntityComponent.Entities.IPackage QueryStateMachinesPackage() => _StateMachinesPackage ?? EntityService.QueryEntity<EntityComponent.Entities.IPackage>(Session, StateMachinesPackageId);
        public EntityComponent.Entities.IPackage QuerySpecificationsPackage() => _SpecificationsPackage ?? EntityService.QueryEntity<EntityComponent.Entities.IPackage>(Session, SpecificationsPackageId);
        public EntityComponent.Entities.IPackage QueryRelationGroupsPackage() => _RelationGroupsPackage ?? EntityService.QueryEntity<EntityComponent.Entities.IPackage>(Session, RelationGroupsPackageId);

        private EntityComponent.Entities.IPackage _RequirementsPackage;
        private EntityComponent.Entities.IPackage _ReqIfExchangePackage;
        private EntityComponent.Entities.IPackage _StateMachinesPackage;
        private EntityComponent.Entities.IPackage _SpecificationsPackage;
        private EntityComponent.Entities.IPackage _RelationGroupsPackage;
        /// <summary>
        /// Cache for GetOrCreateRequirementsDirectoryProduct, so the lookup and any save happen
        /// once per context.
        /// </summary>
        private DirectoryProduct _RequirementsDirectoryProduct;
        #endregion




        /// <summary>
        /// Identifiers of ReqIF objects marked as dependent, kept free of blanks and duplicates by
        /// AddDependentReqIfObject.
        /// </summary>
        private List<string> _DependentReqIfIds;

        public ReqIfExchange ReqIfExchange { get; set; }
        public string ExtractedArchiveDirectory { get; set; }
        /// <summary>
        /// The private setter fixes the list reference after construction, but callers can still
        /// change its contents.
        /// </summary>
        public List<ConflictInformation> EntitiesToMerge { get; private set; }



        /// <summary>
        /// Ignores null, empty and whitespace-only identifiers and ones already recorded; the
        /// duplicate check is a linear search, so adding n ids costs about n squared comparisons.
        /// </summary>
        public void AddDependentReqIfObject(string identifier)
        {
            if (!string.IsNullOrWhiteSpace(identifier) && !_DependentReqIfIds.Contains(identifier))
            {
                _DependentReqIfIds.Add(identifier);
            }
        }

        /// <summary>
        /// A null sequence is ignored; each element goes through the same filtering, so {"a", " ",
        /// "a", "b"} adds only "a" and "b".
        /// </summary>
        public void AddDependentReqIfObjectRange(IEnumerable<string> identifiers)
        {
            if (identifiers == null)
                return;

            foreach (var identifier in identifiers)
            {
                AddDependentReqIfObject(identifier);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match against the recorded ids; null or blank input returns false
        /// because such ids are never stored.
        /// </summary>
        public bool IsDependentReqIfObject(string identifier)
        {
            return _DependentReqIfIds.Contains(identifier);
        }

        /// <summary>
        /// Returns the directory product named Attachments owned by the requirements package,
        /// creating and saving one if the package has none; the result is cached for later calls.
        /// </summary>
        internal DirectoryProduct GetOrCreateRequirementsDirectoryProduct()
        {
            if (_RequirementsDirectoryProduct != null)
                return _RequirementsDirectoryProduct;

            var requirementPackage = QueryRequirementsPackage();
            const string directoryProductName = "Attachments";
            // If several directory products share the name, the first in the collection is used.
            _RequirementsDirectoryProduct = requirementPackage.DirectoryProducts.FirstOrDefault(cur => cur.Name == directoryProductName);

            if (_RequirementsDirectoryProduct == null)
            {
                // The new product gets the global stereotype for DirectoryProduct, the local
                // current time and the requirements package as owner.
                _RequirementsDirectoryProduct = new DirectoryProduct
                {
                    Name = directoryProductName,
                    StereoType = this.Session.GetGlobalStereoTypeByType(typeof(DirectoryProduct)),
                    CreationDate = DateTime.Now,
                    Owner = requirementPackage,
                };
                // Saved immediately through the session; later calls return this same instance
                // from the cache instead of searching again.
                Session.Save(_RequirementsDirectoryProduct);
            }

            return _RequirementsDirectoryProduct;
        }
    }
}
