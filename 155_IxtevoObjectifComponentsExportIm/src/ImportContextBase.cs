/*
 * Holds the shared state of one import run, handed to every importer: sessions, configuration,
 * replication points, and tables mapping XMI ids to created, saved or merged entities. Importers
 * are registered by entity type, and Initialize then passes this context to each of them.
 * Dependent unsaved entities and missing reference attributes are parked in two dictionaries keyed
 * by an awaited XMI id. They are fetched or removed later, and any leftovers can be listed,
 * checked or cleared. OnEntityImported updates progress and flushes the session at each multiple
 * of 50000 mapped XMI ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using log4net;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;


namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// Read-only string lookup whose indexer returns null for a missing key instead of throwing.
    /// </summary>
    public class AttributesAndReferencesDictionary
    {
        public string this[string key]
        {
            get
            {
                string result;

                if (_dict.TryGetValue(key, out result))
                {
                    return result;
                }
                return null;
            }
        }

        private readonly Dictionary<string, string> _dict = new Dictionary<string, string>();
    }

    public abstract class ImportContextBase : IContext
    {
        private static long _intermediaryIdNumber; //Static to ensure that ID for par = child is  unique. As import context may be several per import..

        /// <summary>
        /// Public field that stays Guid.Empty until it is assigned.
        /// </summary>
        public Guid TargetProjectUuid;

        public abstract IEntityImport GetImporterInstanceByName(string name);

        public long CurrentImportIteration { get; set; }

        /// <summary>
        /// Creates empty collections for most mutable members. SubPatternUuids,
        /// PatternContextUuids, PatternBoundaryEntityToNameMapping and
        /// VariantOriginalEntityToNameMapping are not created here and stay null until assigned.
        /// </summary>
        protected ImportContextBase()
        {
            XmlEnumConvert = new XmlEnumConvertBase();
            TargetReplicationPoints = new List<ReplicationPointInformation>();
            SourceReplicationPoints = new List<ReplicationPointInformation>();
            ImportedTopLevelEntities = new List<EntityIdentifier>();
            EntitiesToMerge = new List<ConflictInformation>();
            ImportInformation = new EntityImportInformation();
            FileStreamInformation = new FileStreamInformation();
            UnchangedXmiEntities = new HashSet<string>();
            MultipleVariantsXmiEntities = new HashSet<string>();
            PatternBoundaryEntityToOwnerMapping = new Dictionary<string, object>();
            InsertedEntityToSourceEntityUuidMapping = new Dictionary<string, string>();
            EntityIdToSourceEntityInfoMapping = new Dictionary<string, XmiEntityInfo>();
            SavedEntityToSourceEntityUuidMapping = new Dictionary<string, string>();
            PatternPlaceholderToEntityMap = new Dictionary<string, PlaceholderTarget>();
            PatternContextXmiIds = new List<string>();
            ExternalContextEntities = new ExternalContextEntityInformation();
            ExternalEntityXmiConflicts = new List<string>();
            VariantOriginalParentEntities = new List<Guid>();
            OriginalVariantEntityToOwnerMapping = new Dictionary<string, object>();
            VariantSourceToTargetOwnerPair = new Dictionary<string, KeyValuePair<object, object>>();
            RootVariantsHierarchicalKeys = new List<string>();
            NewEntityIds = new List<long>();
            MovedEntities = new List<EntityImportIdentifier>();
            MergeConflictEntityToCreatedEntityMap = new Dictionary<object, object>();
        }

        public string GenerateNewIntermediaryId()
        {
            // The counter is raised before formatting, so the first call in the process returns
            // "N_1" and the next "N_2", counting across all contexts.
            _intermediaryIdNumber++;
            return string.Format("N_{0}", _intermediaryIdNumber);
        }

        public ISession NHibernateSession { get; set; }
        public RiaSession RiaSession { get; set; }
        public ImportConfiguration Configuration { get; set; }

        public ReplicationPointInformation BranchReplicationPoint
        {
            get
            {
                // Yields the Branch-kind source point only when it also has the highest Id among
                // all source points. For example, ids 3 (Branch) and 5 (another kind) give null.
                // Max runs inside the filter for each element, so an empty list gives null without
                // throwing.
                return (from p in SourceReplicationPoints
                        where p.ReplicationPointInformationKind == ReplicationPointInformationKind.Branch &&
                              p.Id == SourceReplicationPoints.Max(inner => inner.Id)
                        select p).FirstOrDefault();
            }
        }

        public List<ReplicationPointInformation> SourceReplicationPoints { get; set; }
        public List<ReplicationPointInformation> TargetReplicationPoints { get; set; }
        public List<ConflictInformation> EntitiesToMerge { get; set; }
        public bool AreRevisionsEnabled { get; set; }

        public HashSet<string> UnchangedXmiEntities { get; set; }

        public HashSet<string> MultipleVariantsXmiEntities { get; set; }


        public List<EntityIdentifier> ImportedTopLevelEntities { get; set; }
        public XmlEnumConvertBase XmlEnumConvert { get; set; }

        public EntityImportInformation ImportInformation { get; set; }

        public FileStreamInformation FileStreamInformation { get; set; }

        public List<EntityImportIdentifier> MovedEntities { get; set; }

        public ExternalContextEntityInformation ExternalContextEntities { get; private set; }

        public List<string> ExternalEntityXmiConflicts { get; private set; }
        
        internal void FlushSession()
        {
            // Writes the changes the NHibernate session is tracking to the database.
            // NHibernateSession must be assigned before this is called.
            NHibernateSession.Flush();
        }

        #region MergeXmiIdToEntityIdMapping

        private readonly IDictionary<string, object> _mergeXmiIdToEntityIdMapping = new Dictionary<string, object>();

        public IDictionary<string, object> MergeXmiIdToEntityIdMapping
        {
            get { return _mergeXmiIdToEntityIdMapping; }
        }

        #endregion

        #region External reference resolving

        private readonly IDictionary<string, object> _externalProjectReferences = new Dictionary<string, object>();

        public IDictionary<string, object> ExternalProjectReferences
        {
            get { return _externalProjectReferences; }
        }

        private readonly IDictionary<string, object> _externalOrganizationReferences = new Dictionary<string, object>();

        public IDictionary<string, object> ExternalOrganizationReferences
        {
            get { return _externalOrganizationReferences; }
        }

        /// <summary>
        /// Maps a reference property name to the XMI ids recorded for it, in insertion order.
        /// </summary>
        private readonly IDictionary<string, List<string>> _referencePropertyToXmiId = new Dictionary<string, List<string>>();

        public IDictionary<string, List<string>> ReferencePropertyToXmiId
        {
            get { return _referencePropertyToXmiId; }
        }

        public void AddReferencePropertyToXmiId(string referenceProperty, string xmiId)
        {
            // A null id is ignored, while a null referenceProperty makes TryGetValue throw
            // ArgumentNullException.
            if (xmiId == null) 
            {
                return;
            }

            if (!_referencePropertyToXmiId.TryGetValue(referenceProperty, out var xmiIds))
            {
                xmiIds = new List<string>();
                _referencePropertyToXmiId.Add(referenceProperty, xmiIds);
            }

            // List.Contains keeps each XMI id at most once per property, at the cost of a linear
            // scan on every add.
            if (!xmiIds.Contains(xmiId)) 
            {
                xmiIds.Add(xmiId);
            }
        }

        public bool ContainsXmiIdForReferenceProperty(string referenceProperty, string xmiId)
        {
            // Returns false for null or empty arguments and for properties never recorded, so
            // absent data reads as "not referenced".
            if (string.IsNullOrEmpty(referenceProperty) || string.IsNullOrEmpty(xmiId))
            {
                return false;
            }

            if (!_referencePropertyToXmiId.TryGetValue(referenceProperty, out var xmiIds) || xmiIds == null)
            {
                return false;
            }

            return xmiIds.Contains(xmiId);
        }

        #endregion

        #region Project occurrence table

        public bool XmiFileContextsInitialized { get; set;}

        private IDictionary<string, ProjectExportInfo> _xmiFileProjects = new Dictionary<string, ProjectExportInfo>();

        public IDictionary<string, ProjectExportInfo> XmiFileProjects
        {
            get { return _xmiFileProjects; }
        }

        #endregion

        #region Organization occurrence table

        private IDictionary<string, OrganizationExportInfo> _xmiFileOrganizations = new Dictionary<string, OrganizationExportInfo>();

        public IDictionary<string, OrganizationExportInfo> XmiFileOrganizations
        {
            get { return _xmiFileOrganizations; }
        }

        #endregion

        #region XmiIdToEntityIdMapping

        private readonly XmiIdToEntityIdMapping _xmiIdToEntityIdMapping = new XmiIdToEntityIdMapping();

        public XmiIdToEntityIdMapping XmiIdToEntityIdMapping
        {
            get { return _xmiIdToEntityIdMapping; }
        }

        private readonly IList<string> _insertedStubEntities = new List<string>();

        public IList<string> InsertedStubEntities
        {
            get { return _insertedStubEntities; }
        }
        #endregion

        #region XmiIdToNewEntityMapping

        private readonly XmiIdToNewEntityMapping _xmiIdToNewEntityMapping = new XmiIdToNewEntityMapping();

        public XmiIdToNewEntityMapping XmiIdToNewEntityMapping
        {
            get { return _xmiIdToNewEntityMapping; }
        }

        #endregion

        #region Exporting of entities (Used with pattern based variant handling)
        private const long MaximumNumberOfEntitiesPerSession = 50000;

        /// <summary>
        /// Determines whether the maximum amount of entities the system should keep track of is reached or not.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns><c>true</c> if the limit is reached; otherwise, <c>false</c>.</returns>
        public bool IsMaximumSessionSizeReached(ImportContextBase context)
        {
            // Reads the count of the context passed in rather than this instance. It is true at
            // every exact multiple of 50000, such as 50000 or 100000, and also when the count is
            // 0.
            return context.XmiIdToEntityIdMapping.XmiIdsCount % MaximumNumberOfEntitiesPerSession == 0;
        }
        #endregion

        #region Importer instances

        private readonly Dictionary<Type, IEntityImport> _importerInstances = new Dictionary<Type, IEntityImport>();

        public IEntityImport GetImporterInstance(Type entityType)
        {
            if (entityType == null)
                throw new ArgumentNullException("entityType");

            // The dictionary indexer throws KeyNotFoundException when no importer was added for
            // the type.
            return _importerInstances[entityType];
        }

        /// <summary>
        /// Registers the importer for a type. Dictionary.Add throws ArgumentException if the type
        /// is already present.
        /// </summary>
        public void AddExporterInstance(Type entityType, IEntityImport importerInstance)
        {
            if (entityType == null)
                throw new ArgumentNullException("entityType");
            if (importerInstance == null)
                throw new ArgumentNullException("importerInstance");

            _importerInstances.Add(entityType, importerInstance);
        }

        public void RemoveExporterInstance(Type entityType, IEntityImport importerInstance)
        {
            if (entityType == null)
                throw new ArgumentNullException("entityType");
            if (importerInstance == null)
                throw new ArgumentNullException("importerInstance");

            // Keyed by type alone; a type that is absent is ignored.
            _importerInstances.Remove(entityType);
        }

        public IEnumerable<IEntityImport> GetImporterInstances()
        {
            // Lazy projection over the live dictionary, so adding or removing importers while it
            // is being enumerated throws InvalidOperationException.
            return
                _importerInstances.Select(
                    instance =>
                        instance.Value);
        }
        #endregion Importer instances

        #region Unsaved Xmi Entities - Initialization and Management

        private readonly IdToUnsavedEntitiesDictionary _idToUnsavedEntitiesDictionary = new IdToUnsavedEntitiesDictionary();

        internal IdToUnsavedEntitiesDictionary IdToUnsavedEntitiesDictionary
        {
            get
            {
                return _idToUnsavedEntitiesDictionary;
            }
        }

        /// <summary>
        /// Files a dependent entity under the awaited xmiId, together with its old id, parent,
        /// property name, import mode and reader, for later retrieval through
        /// GetDependentUnsavedEntities. parent and parentChildPropertyName are passed on without a
        /// null check.
        /// </summary>
        public void AddDependentUnsavedEntity(string xmiId, string dependentEntityOldId, EntityIdentifier parent, string parentChildPropertyName,
            ElementImportMode elementImportMode, XmlReader xmlReader)
        {
            if (xmiId == null) throw new ArgumentNullException("xmiId");
            if (dependentEntityOldId == null) throw new ArgumentNullException("dependentEntityOldId");
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            _idToUnsavedEntitiesDictionary.Add(xmiId, dependentEntityOldId, parent, parentChildPropertyName, elementImportMode, xmlReader);
        }

        public void RemoveDependentUnsavedEntityIfExists(string xmiId, string dependentEntityOldId, EntityIdentifier parent,
            XmlReader xmlReader)
        {
            // Uses the same null checks as the add; parent is passed on unchecked.
            if (xmiId == null) throw new ArgumentNullException("xmiId");
            if (dependentEntityOldId == null) throw new ArgumentNullException("dependentEntityOldId");
            if (xmlReader == null) throw new ArgumentNullException("xmlReader");
            _idToUnsavedEntitiesDictionary.Remove(xmiId, dependentEntityOldId, parent, xmlReader);
        }

        public IEnumerable<UnsavedEntity> GetDependentUnsavedEntities(string xmiId)
        {
            if (xmiId == null) throw new ArgumentNullException("xmiId");
            // A null id throws before the lookup.
            return _idToUnsavedEntitiesDictionary.Get(xmiId);
        }

        #endregion Unsaved Xmi Entities - Initialization and Management

        #region Missing References - Initialization and Management

        private readonly IdToMissingReferenceAttributesDictionary _idToMissingReferenceAttributesDictionary =
            new IdToMissingReferenceAttributesDictionary();

        internal IdToMissingReferenceAttributesDictionary IdToMissingReferenceAttributesDictionary
        {
            get
            {
                return _idToMissingReferenceAttributesDictionary;
            }
        }

        public void AddMissingReferenceAttribute(string xmiId, object dependentEntity, string dependentEntityXmiId,
            string dependentEntityAttributeName)
        {
            // Only the dependent entity's type is handed on, not the entity itself. A null
            // dependentEntity throws NullReferenceException at GetType.
            _idToMissingReferenceAttributesDictionary.Add(xmiId, dependentEntity.GetType(), dependentEntityXmiId,
                dependentEntityAttributeName);
        }

        public void RemoveMissingReferenceAttributes(string dependentEntityXmiId)
        {
            // Takes the dependent entity's XMI id, whereas Add and Get are addressed by the
            // awaited xmiId.
            _idToMissingReferenceAttributesDictionary.Remove(dependentEntityXmiId);
        }

        public IEnumerable<MissingReferenceAttribute> GetMissingReferenceAttributes(string xmiId)
        {
            return _idToMissingReferenceAttributesDictionary.Get(xmiId);
        }

        /// <summary>
        /// Get a list of all the XmiIDs of references that the import context is missing
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetMissingReferenceXmiIds()
        {
            IEnumerable<string> unsavedEntitiesMissingReferenceXmiIds =
                _idToUnsavedEntitiesDictionary.GetMissingReferenceXmiIds();

            IEnumerable<string> missingReferenceAttributesXmiIds =
                _idToMissingReferenceAttributesDictionary.GetMissingReferenceXmiIds();

            // Ids from both dictionaries are combined and duplicates dropped. The sequence is
            // lazy, so it reflects the dictionaries' contents at the time it is enumerated.
            return
                unsavedEntitiesMissingReferenceXmiIds.Concat(missingReferenceAttributesXmiIds)
                    .Distinct();
        }

        public void EnsureNoLeftoverReferences()
        {
            // Delegates to both dictionaries, unsaved entities first.
            _idToUnsavedEntitiesDictionary.EnsureNoLeftoverReferences();
            _idToMissingReferenceAttributesDictionary.EnsureNoLeftoverReferences();
        }

        public bool HasLeftoverReferences()
        {
            // Checks the unsaved-entity dictionary first and returns as soon as either one reports
            // leftovers.
            if (_idToUnsavedEntitiesDictionary.HasLeftoverReferences())
            {
                return true;
            }
            if (_idToMissingReferenceAttributesDictionary.HasLeftoverReferences())
            {
                return true;
            }

            return false;
        }

        public void ClearMissingReferenceDictionaries()
        {
            // Empties both dictionaries, whereas ClearUnsavedEntitiesDictionary below leaves the
            // missing reference attributes in place.
            _idToUnsavedEntitiesDictionary.Clear();
            _idToMissingReferenceAttributesDictionary.Clear();
        }

        public void ClearUnsavedEntitiesDictionary()
        {
            _idToUnsavedEntitiesDictionary.Clear();
        }

        #endregion Missing References - Initialization and Management

        public virtual void Initialize()
        {
            // Importers must be registered before this runs, and each one receives this context.
            // An override that does not call the base leaves the importers uninitialized.
            foreach (var instance in _importerInstances)
            {
                instance.Value.Initialize(this);
            }
        }

        #region Event Handlers

        protected void OnEntityImported(object sender, EntityImportedEventArgs args)
        {
            var context = args.Context;
            // Progress and the flush check both use the context carried in the args, not
            // necessarily this instance.
            ImportProgress.UpdateImportProgress(context);
            // Flushes at each multiple of 50000 mapped XMI ids, except in the two check-only merge
            // modes, where no flush happens here.
            if (context.IsMaximumSessionSizeReached(context) &&
                (context.Configuration.ImportMode != ImportMode.CheckOnlyMergeIntoVariant 
                 && context.Configuration.ImportMode != ImportMode.CheckOnlyMergeFromVariant))
            {
                // We use this session flush in this specific case because we need to maintain maximum memory use and maximum performance. The session will not exceed a given amount of tracked entities.
                // The system will flush firstly when this import amount limit is reached and secondly when the import is concluded
                EntityManager.FlushSession(context); 
            }
        }

        #endregion Event Handlers

        #region Baseline Import Progress

        /// <summary>
        /// Public field created inline; OnEntityImported updates the progress of the context in its
        /// args.
        /// </summary>
        public ImportProgress ImportProgress = new ImportProgress();

        #endregion

        #region Independent Pattern Variant Exporting

        public Guid PatternUuid { get; set; }

        public IList<Guid> SubPatternUuids { get; set; }

        public IList<Guid> PatternContextUuids { get; set; }

        public IList<string> PatternContextXmiIds { get; set; }

        public EntityIdentifier EntityToExtendIdentifier { get; set; }

        public EntityIdentifier EntityToExtendOwnerIdentifier { get; set; }

        public IDictionary<string, PlaceholderTarget> PatternPlaceholderToEntityMap { get; set; }

        public Action<object, string> PatternEntitySaveAction { get; set; }

        public Action<object, string> VariantEntitySaveAction { get; set; }

        #endregion

        #region MergVariant Import


        public IList<Guid> VariantOriginalParentEntities { get; set; }

        public IDictionary<object, object> MergeConflictEntityToCreatedEntityMap { get; set; }

        public bool IsMultiVariant(string xmiId)
        {
            // Both this check and IsUnchangedEntity are plain set lookups, case-sensitive under
            // the default string comparer.
            return MultipleVariantsXmiEntities.Contains(xmiId);
        }

        public bool IsUnchangedEntity(string xmiId)
        {
            return UnchangedXmiEntities.Contains(xmiId);
        }

        #endregion


        #region Projects

        /// <summary>
        /// Kept free of duplicates by the check in AddContextProjectOrOrganization; lookups are
        /// linear scans.
        /// </summary>
        private readonly IList<long> contextProjectsOrOrganizations = new List<long>();

        public void AddContextProjectOrOrganization(long contextProjectOrOrganizationId)
        {
            if (ContainsProjectOrOrganization(contextProjectOrOrganizationId))
                return;

            contextProjectsOrOrganizations.Add(contextProjectOrOrganizationId);
        }

       public void AddContextProjectOrOrganizations(IList<long> contextProjectOrOrganizationIds)
        {
            // A null list throws at the loop, and each id passes through the duplicate check.
            foreach (var id in contextProjectOrOrganizationIds)
            {
                AddContextProjectOrOrganization(id);
            }
        }

        public bool ContainsProjectOrOrganization(long idToCheck)
        {
            return contextProjectsOrOrganizations.Contains(idToCheck);
        }

        public bool HasProjectsOrOrganizations() {
            return contextProjectsOrOrganizations.Any();
        }
        #endregion Projects


        #region Export and Import References for variants

        private IDictionary<string, HashSet<string>> _xmiIdToReferencedEntityXmiIds = new Dictionary<string, HashSet<string>>();

        public IDictionary<string, HashSet<string>> XmiIdToReferencedEntityXmiIds
        {
            get { return _xmiIdToReferencedEntityXmiIds; }
        }

        internal void AddXmiReferences(string contextXmiId, IList<string> referencedEntityXmiIds)
        {
            // An empty list returns before any entry is created, so ContainsReferencesForXmiId
            // stays false for that id. A null list throws NullReferenceException on Count.
            if (referencedEntityXmiIds.Count == 0) 
            {
                return;
            }

            if (!_xmiIdToReferencedEntityXmiIds.TryGetValue(
                        contextXmiId, out var referenced))
            {
                referenced = new HashSet<string>();
                _xmiIdToReferencedEntityXmiIds.Add(contextXmiId, referenced);
            }

            // Merges into the existing set, so repeated calls for the same context id accumulate
            // references without duplicates.
            foreach (var refXmiId in referencedEntityXmiIds)
            {
                referenced.Add(refXmiId);
            }
        }

        internal bool ContainsReferencesForXmiId(string xmiId)
        {
            // Tests key presence only. Through AddXmiReferences a key never holds an empty set.
            return _xmiIdToReferencedEntityXmiIds.ContainsKey(xmiId);
        }

        #endregion


        #region Variant Root Tracking
        /// <summary>
        /// Public fields rather than properties. The constructor creates every one of them except
        /// the two name mappings.
        /// </summary>
        public IDictionary<string, object> PatternBoundaryEntityToOwnerMapping;
        public IDictionary<string, string> InsertedEntityToSourceEntityUuidMapping;
        public IDictionary<string, XmiEntityInfo> EntityIdToSourceEntityInfoMapping;
        public IDictionary<string, string> SavedEntityToSourceEntityUuidMapping;
        public IDictionary<string, string> PatternBoundaryEntityToNameMapping;
        public IDictionary<string, string> VariantOriginalEntityToNameMapping;
        public IDictionary<string, object> OriginalVariantEntityToOwnerMapping;
        public IDictionary<string, KeyValuePair<object, object>> VariantSourceToTargetOwnerPair;
        public IList<string> RootVariantsHierarchicalKeys;
        #endregion

        /// <summary>
        /// Created empty by the constructor; public field that callers can replace.
        /// </summary>
        public IList<long> NewEntityIds;
    }
}
