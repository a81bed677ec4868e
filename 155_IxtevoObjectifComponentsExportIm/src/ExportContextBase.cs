/*
 * Holds the shared state of one export run. This includes settings such as export kind and
 * revision use, the NHibernate and RIA sessions, and the exporters registered per entity type. It
 * also keeps counters of exported and marked entities and several lookup tables that export logic
 * consults. Exporters are added and fetched by entity type. The protected handlers count entities
 * and update progress as entities are exported or marked. Callers fill the project/organization
 * ids, organizations to mark as external, variant-to-original uuid pairs and per-property
 * has-items flags, and these are queried while exporting.
 */
using System;
using System.Collections;
using System.Linq;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using System.Collections.Generic;
using NHibernate.SqlCommand;


namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ExportContextBase : IContext
    {
        public ExportContextKind ExportContextKind { get; set; }
        public bool IsFullSystemExport { get; set; }

        public EntityExportInformation EntityExportInformation = new EntityExportInformation();
        public FileStreamInformation FileStreamInformation = new FileStreamInformation();
        public ExportProgress ExportProgress = new ExportProgress();

        /// <summary>
        /// One exporter per entity type. A type can hold only one exporter until it is removed.
        /// </summary>
        private readonly Dictionary<Type, IEntityExport> _exporterInstances = new Dictionary<Type, IEntityExport>();
        private readonly Dictionary<long, object> _exportedProjects = new Dictionary<long, object>();
        private readonly Dictionary<long, object> _exportedOrganizations = new Dictionary<long, object>();

        private long _entitiesExportedCount;
        private long _entitiesMarkedCount;
        /// <summary>
        /// Batch size for the session check: IsMaximumSessionSizeReached reports true at each exact
        /// multiple of this value.
        /// </summary>
        private const long MaximumNumberOfEntitiesPerSession = 50000;

        public bool AreRevisionsEnabled { get; set; }

        /// <summary>
        /// Id of Replication point in database we compare our current config against
        /// </summary>
        public long ReplicationPointId { get; set; }

        public string EntitiesNamespace { get; set; }
        public XmlEnumConvertBase XmlEnumConvert { get; set; }
        public ISession NHibernateSession { get; set; }
        public ExportType ExportType { get; set; }
        public RiaSession RiaSession { get; set; }

        public long EntitiesExportedCount
        {
            get { return _entitiesExportedCount; }
        }

        public long EntitiesMarkedCount
        {
            get { return _entitiesMarkedCount; }
        }

        public Dictionary<long, object> ExportedProjects
        {
            get { return _exportedProjects; }
        }

        public Dictionary<long, object> ExportedOrganizations
        {
            get { return _exportedOrganizations; }
        }

        public IEntityExport GetExporterInstance(Type entityType)
        {
            if (entityType == null)
                throw new ArgumentNullException("entityType");

            // The dictionary indexer throws KeyNotFoundException when no exporter was added for
            // the type.
            return _exporterInstances[entityType];
        }

        public void AddExporterInstance(Type entityType, IEntityExport exporterInstance)
        {
            if (entityType == null)
                throw new ArgumentNullException("entityType");
            if (exporterInstance == null)
                throw new ArgumentNullException("exporterInstance");

            // Dictionary.Add throws ArgumentException if the type already has an exporter, so a
            // replacement must be preceded by RemoveExporterInstance.
            _exporterInstances.Add(entityType, exporterInstance);
        }

        public void RemoveExporterInstance(Type entityType, IEntityExport exporterInstance)
        {
            if (entityType == null)
                throw new ArgumentNullException("entityType");
            if (exporterInstance == null)
                throw new ArgumentNullException("exporterInstance");

            // Removal is keyed by type alone. Removing a type that was never added does nothing.
            _exporterInstances.Remove(entityType);
        }

        protected void OnEntityExported(object sender, EntityExportedHandlerArgs args)
        {
            var context = args.Context;

            // Progress is updated for the context carried in the args, while the counter raised
            // below belongs to this instance.
            ExportProgress.IncreaseExportProgress(context);

            _entitiesExportedCount++;
            // The counter is raised before the check, so the first true result comes at the
            // 50000th exported entity.
            IsMaximumSessionSizeReached(_entitiesExportedCount, context);
        }

        protected void OnEntityMarked(object sender, EntityMarkedHandlerArgs args)
        {
            var context = args.Context;
            _entitiesMarkedCount++;
            IsMaximumSessionSizeReached(_entitiesMarkedCount, context);
        }

        public bool IsMaximumSessionSizeReached(long entitiesCount, ExportContextBase context)
        {
            // For example, 50000 and 100000 give true, while 49999 and 50001 give false.
            return entitiesCount % MaximumNumberOfEntitiesPerSession == 0;
        }

        #region Child Entity Type Names
        /// <summary>
        /// Child entity type names to owner id mapping is used when exporting from an object and
        /// we want to mark a subset of the child entity IDs with a specific type name. Only the
        /// first child entity type where a matching parent Id gets returned is used for grouping
        /// in the export file. The value set is of type HashSet to ensure a uniqueness constraint
        /// </summary>
        public IDictionary<long, HashSet<string>> ChildEntityTypeNamesToOwnerId { get; set; }
        #endregion

        #region EntityPropertyHasItemsLookup
        /// <summary>
        /// Maps a property name to per-entity flags that tell whether that entity's collection
        /// under the property has items.
        /// </summary>
        private IDictionary<string, IDictionary<long, bool>> _entityPropertyHasItemsLookup = new Dictionary<string, IDictionary<long, bool>>();

        /// <summary>
        /// Entity property has items lookup is used when exporting from an object and
        /// we want to exclude the collection property entity IDs from the export or not. 
        /// For the purpose of potentially big collections, we do not want to get the entire
        /// collection and check whether the collection is empty or not on a per entity basis in
        /// the export logic.
        /// </summary>
        public void AddEntityPropertyHasItemsLookup(string propertyName, IDictionary<long, bool> entityIdToHasItemsLookup)
        {
            if (string.IsNullOrEmpty(propertyName)) 
            {
                return;
            }

            if (entityIdToHasItemsLookup == null) 
            {
                return;
            }

            // A later call for the same property name replaces the earlier lookup instead of
            // merging into it.
            _entityPropertyHasItemsLookup[propertyName] = entityIdToHasItemsLookup;
        }

        /// <summary>
        /// Answers true whenever information is missing: no lookup for the property, or no entry
        /// for the entity. Unknown entities are therefore treated as having items. A null
        /// propertyName makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public bool HasEntityPropertyItems(string propertyName, long entityId) 
        {
            if (_entityPropertyHasItemsLookup == null) 
            {
                return true;
            }

            if (!_entityPropertyHasItemsLookup.TryGetValue(propertyName, out var propertyItems)) 
            {
                return true;
            }

            if (!propertyItems.TryGetValue(entityId, out var hasItems)) 
            {
                return true;
            }

            return hasItems;
        }

        #endregion

        #region Projects

        /// <summary>
        /// Kept free of duplicates by the check in AddContextProjectOrOrganization. Lookups are
        /// linear scans of the list.
        /// </summary>
        private readonly IList<long> contextProjectsOrOrganizations = new List<long>();

        public void AddContextProjectOrOrganization(long contextProjectOrOrganizationId)
        {
            if (ContainsProjectOrOrganization(contextProjectOrOrganizationId))
                return;

            contextProjectsOrOrganizations.Add(contextProjectOrOrganizationId);
        }

        #endregion Projects

        #region Organization

        private readonly IList<long> organizationIdsToMarkAsExternal = new List<long>();

        public void AddOrganizationIdsToMarkAsExternal(IList<long> organizationIdsToAdd)
        {
            if (organizationIdsToAdd == null)
            {
                return;
            }

            foreach (var organizationId in organizationIdsToAdd)
            {
                // No duplicate check here, unlike the project list. Repeats only take extra space,
                // since the list is queried with Contains.
                organizationIdsToMarkAsExternal.Add(organizationId);
            }
        }

        public bool ContainsOrganizationIdToMarkAsExternal(long organizationIdToCheck)
        {
            return organizationIdsToMarkAsExternal.Contains(organizationIdToCheck);
        }

        #endregion Organization

        public void AddContextProjectOrOrganizations(IEnumerable<long> contextProjectOrOrganizationIds)
        {
            // Each id goes through the duplicate check. A null sequence throws once the loop
            // starts.
            foreach (var id in contextProjectOrOrganizationIds)
            {
                AddContextProjectOrOrganization(id);
            }
        }

        public bool ContainsProjectOrOrganization(long idToCheck)
        {
            return contextProjectsOrOrganizations.Contains(idToCheck);
        }

        public bool HasProjectsOrOrganizations()
        {
            return contextProjectsOrOrganizations.Any();
        }

        #region Variants

        private readonly IDictionary<string, string> variantsInProject = new Dictionary<string, string>();

        public void AddVariant(string variantUuid, string originalUuid)
        {
            // The first original uuid recorded for a variant wins, and later calls with the same
            // variant uuid are ignored. A null variantUuid throws ArgumentNullException.
            if (!variantsInProject.ContainsKey(variantUuid))
            {
                variantsInProject.Add(variantUuid, originalUuid);
            }
        }

        public bool TryGetVariantOriginalUuid(string variantUuid, out string originalUuid)
        {
            // Returns false, with originalUuid set to null, when the variant was never added.
            return variantsInProject.TryGetValue(variantUuid, out originalUuid);
        }

        #endregion
    }
}
