using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Conflict;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Mapping;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.XmlExportImport;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using log4net;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport
{
    internal partial class ReqIfExportImport
    {
        private IStereoType _fileProductStereotype;
        private IState _fileProductInitialState;

        public RiaSession Session { get; private set; }
        public IElement ContextProjectOrOrganization { get; private set; }
        public FontViewData DefaultFont { get; private set; }
        public ReqIfImportContext ImportContext { get; private set; }
        public ArtefactImportLog ImportLog { get; set; }

        /// <summary>
        /// Finds the difference of all requirements and relations within a 
        /// reqif file, which differentiate from the given IxteVo project
        /// </summary>
        /// <param name="session">SessionContext</param>
        /// <param name="project">IxteVo-Project</param>
        /// <param name="reqifFilePath">path to reqif file</param>
        /// <returns>information about found differences</returns>
        internal IEnumerable<ConflictInformation> FindDifferencesFromReqIfToProject(
            RiaSession session,
            Project project,
            ReqIfImportDialogMappingViewData mappingViewData,
            String reqifFilePath)
        {
            if (String.IsNullOrEmpty(reqifFilePath))
            {
                // An empty path is rejected with the same exception as a null path.
                throw new ArgumentNullException("FilePath");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            IEnumerable<ConflictInformation> conflicts = null;
            // FileMode.Open requires the file to exist; a missing file throws before any
            // comparison starts.
            using (FileStream fileStream = new FileStream(reqifFilePath, FileMode.Open))
            {
                conflicts = FindDifferencesFromReqIfToProject(session, fileStream, project);
                // ImportContext must already be set by InitImportContext, because this call and
                // the comparison below both read it.
                ImportContext.EntitiesToMerge.AddRange(conflicts);
            }

            // Only changed entries are returned. ImportContext.EntitiesToMerge above still
            // receives every entry, including unchanged ones, and later validation relies on that
            // full set.
            return conflicts.Where(cur => cur.ConflictKind != ConflictKind.None);
        }

        /// <summary>
        /// Compares all reqif elements within an stream with the existing IxteVo project
        /// </summary>
        /// <param name="session">sessions context</param>
        /// <param name="inputStream">stream containing reqif data</param>
        /// <param name="project">IxteVo project</param>
        /// <returns>conflict informations of all elements, which were changed or unchanged</returns>
        private IEnumerable<ConflictInformation> FindDifferencesFromReqIfToProject(RiaSession session, Stream inputStream, Project project)
        {
            // first create reqif importer and collect all ReqIf elements
            ReqIfImporter importer = new ReqIfImporter();
            // The importer is used here only to parse. The handler below discards every element,
            // so nothing from the file is written during the comparison.
            importer.InitAll();

            // get top level packages
            var topLevelPackages = new List<IPackage>()
            {
                ImportContext.QueryRequirementsPackage(),
                ImportContext.QuerySpecificationsPackage(),
                ImportContext.QueryRelationGroupsPackage()
            };

            var conflicts = new List<ConflictInformation>();

            // calculate package conflicts
            IEnumerable<ConflictInformation> packageConflict = ConflictService.SimulatePackageConflictHierarchy(session, project, topLevelPackages);
            conflicts.AddRange(packageConflict);

            // First throws if the simulated package hierarchy has no entry for a configured
            // package id. All three top-level packages must therefore appear in packageConflict.
            ConflictInformation requirementsPackageConflictId =
                packageConflict.First(cur => cur.EntityId.Id == ImportContext.RequirementsPackageId.Id.ToString());
            ConflictInformation specificationsPackageConflictId =
                packageConflict.First(cur => cur.EntityId.Id == ImportContext.SpecificationsPackageId.Id.ToString());
            ConflictInformation relationGroupsPackageConflictId =
                packageConflict.First(cur => cur.EntityId.Id == ImportContext.RelationGroupsPackageId.Id.ToString());


            // find existing requirements, specifications, relation groups and relationships
            Dictionary<String, EntityId> existingRequirementsToReqIfID = FindDomainElementsWithReqIfID<Requirement>(session, project);
            Dictionary<String, EntityId> existingSpecificationsToReqIfID = FindDomainElementsWithReqIfID<Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification>(session, project);
            Dictionary<String, EntityId> existingRelationGroupsToReqIfID = FindDomainElementsWithReqIfID<Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup>(session, project);
            Dictionary<String, EntityId> existingRelationshipsToReqIfID = FindRelationshipsWithReqIfID(session, project);

            // initialize conflict service for testing conflicts
            ConflictService conflictService = new ConflictService(session, this);

            // a dictionary for referenced specRelation names in relationGroups
            Dictionary<String, String> specRelationNames = new Dictionary<String, String>();

            // Each branch looks up the existing entity by its ReqIF identifier. A null result
            // means the element is not in the project yet. Every branch sets Discard so the parse
            // stays read-only.
            importer.ElementImported += delegate(ElementImportedArgs args)
            {
                // check specObject
                if (args.Element is SpecObject)
                {
                    SpecObject specObject = (SpecObject)args.Element;
                    Requirement existingRequirement = QueryElement<Requirement>(session, specObject.Identifier, existingRequirementsToReqIfID);

                    // calculate conflict
                    conflicts.AddRange(conflictService.CalculateConflicts(session, specObject, existingRequirement, ImportContext.Mappings, requirementsPackageConflictId));

                    // do not import this element, because testing of conflicts only
                    args.Discard = true;
                }
                // check specRelation
                else if (args.Element is SpecRelation)
                {
                    SpecRelation specRelation = (SpecRelation)args.Element;
                    IDomainDependency existingRelation = QueryElement<IDomainDependency>(session, specRelation.Identifier, existingRelationshipsToReqIfID);

                    // calculate conflict
                    conflicts.AddRange(conflictService.CalculateConflicts(session, specRelation, existingRelation, ImportContext.Mappings, conflicts));

                    // do not import this element, because testing of conflicts only
                    args.Discard = true;

                    // store specific names for specRelations -> needed for relationGroups if they do not exist anymore
                    specRelationNames.Add(specRelation.Identifier, specRelation.LongName);
                }
                // check specification
                else if (args.Element is ReqIfModel.Specification)
                {
                    ReqIfModel.Specification specification = (ReqIfModel.Specification)args.Element;
                    Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification existingSpecification = QueryElement<Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification>(session, specification.Identifier, existingSpecificationsToReqIfID);

                    // calculate conflict
                    conflicts.AddRange(conflictService.CalculateConflicts(session, specification, existingSpecification, ImportContext.Mappings, specificationsPackageConflictId, conflicts));

                    // do not import this element, because testing of conflicts only
                    args.Discard = true;
                }
                // check relation group
                else if (args.Element is ReqIfModel.RelationGroup)
                {
                    ReqIfModel.RelationGroup relationGroup = (ReqIfModel.RelationGroup)args.Element;
                    var existingRelationGroup = QueryElement<Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup>(session, relationGroup.Identifier, existingRelationGroupsToReqIfID);

                    // calculate conflict
                    conflicts.AddRange(conflictService.CalculateConflicts(session, relationGroup, existingRelationGroup, ImportContext.Mappings, relationGroupsPackageConflictId, conflicts));

                    // do not import this element, because testing of conflicts only
                    args.Discard = true;
                }
            };

            // parse all elements and test for conflicts
            importer.Import(inputStream);

            // set specific conflict SubTypeName for unfound Relationships
            foreach (ConflictInformation conflict in conflicts.ToList())
            {
                // check if entity is a reference
                if (conflict.EntityKind == ReqIfEntityKind.Reference)
                {
                    // check if unknwon relationship is a referenced specRelation
                    if (conflicts.Any(cur => cur.EntityKind != ReqIfEntityKind.Reference && cur.ReqIfIdentifier == conflict.ReqIfIdentifier))
                    {
                        // remove if specRelation exists
                        conflicts.Remove(conflict);

                        // mark relationship conflict as unchanged if no specific entity changed
                        ConflictInformation parentConflict = conflicts.First(cur => cur.ConflictInformationUuid == conflict.ParentConflictId);
                        // The parent may have been marked ChildChanged only because of the
                        // reference just removed. If it now has no children left, it is reset to
                        // unchanged.
                        if((parentConflict.ConflictKind == ConflictKind.ChildChanged) &&
                            (!conflicts.Any(cur => cur.ParentConflictId == parentConflict.ConflictInformationUuid)))
                        {
                            parentConflict.ConflictKind = ConflictKind.None;
                        }
                    }
                    else
                    {
                        // A reference without its own conflict takes its display name from the
                        // specRelation parsed from the file.
                        String relationName;
                        // try to find specific relationship name
                        if (!specRelationNames.TryGetValue(conflict.ReqIfIdentifier, out relationName))
                        {
                            // specRelation was not found
                            ConflictInformation parentConflict = conflicts.First(cur => cur.ConflictInformationUuid == conflict.ParentConflictId);
                            // The relation group points at an identifier that was never reported
                            // as a specRelation during the parse, so the comparison is aborted.
                            _logger.ErrorFormat("RelationGroup '{0}' references the specRelation '{1}', which was not found.", parentConflict.ReqIfIdentifier, conflict.ReqIfIdentifier);
                            throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_ReferencedRelationshipNotFound");
                        }
                        else
                        {
                            // use referenced relationships name
                            conflict.Name = relationName;
                        }
                    }
                }
            }

            // check if changed because children changed
            foreach(var requirement in conflicts.Where(cur => cur.ConflictKind == ConflictKind.None))
            {
                if(GetChildConflictsRecursive(new[] { requirement }, conflicts).Any(cur => cur.ConflictKind != ConflictKind.None))
                {
                    requirement.ConflictKind = ConflictKind.ChildChanged;
                }
            }

            // check if changed because children changed
            foreach (var package in packageConflict)
            {
                // Packages are evaluated last, so they see the ChildChanged marks set in the
                // previous loop.
                if (ConflictService.ContainsChanges(GetChildConflictsRecursive(new[] { package }, conflicts)))
                {
                    package.ConflictKind = ConflictKind.ChildChanged;
                }
            }

            return conflicts;
        }

        /// <summary>
        /// Saves the sessionContext for usage
        /// </summary>
        /// <param name="session">session context</param>
        public ReqIfExportImport(RiaSession session)
        {
            Session = session;
            ContextProjectOrOrganization = session.GetContext();
            DefaultFont = DefaultFontService.GetDefaultFontForContext(session, ContextProjectOrOrganization);
        }

        /// <summary>
        /// Builds a copy for a new session. The import context is recreated against that session
        /// instead of being reused, and the log is taken over from the source.
        /// </summary>
        public ReqIfExportImport(RiaSession session, ReqIfExportImport source) : this(session)
        {
            if (source != null)
            {
                if (source.ImportContext != null)
                {
                    ImportContext = new ReqIfImportContext(Session, source.ImportContext);
                }
                ImportLog = source.ImportLog;
            }
        }

        /// <summary>
        /// The log and context are replaced before the package ids are checked. If a check throws,
        /// the context stays partially filled.
        /// </summary>
        internal void InitImportContext(ReqIfImportDialogMappingViewData mappingViewData)
        {
            ImportLog = new ArtefactImportLog();
            ImportContext = new ReqIfImportContext(Session);

            ImportContext.ReqIfExchangePackageId = mappingViewData.ReqIfExchangePackageId;
            ImportContext.StateMachinesPackageId = mappingViewData.StatemachinesPackageId;
            ImportContext.RequirementsPackageId = mappingViewData.RequirementsPackageId;
            ImportContext.SpecificationsPackageId = mappingViewData.SpecificationsPackageId;
            ImportContext.RelationGroupsPackageId = mappingViewData.RelationGroupsPackageId;

            ImportContext.Mappings = mappingViewData.SpecTypeMappings.Items;

            // Each required package id must be present. A null id aborts with a coded message
            // instead of failing later during the comparison.
            if (ImportContext.ReqIfExchangePackageId == null)
            {
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_ReqIfExchangePackageWasDeleted");
            }
            if (ImportContext.StateMachinesPackageId == null)
            {
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_StateMachinesPackageWasDeleted");
            }
            if(ImportContext.RequirementsPackageId == null)
            {
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_RequirementsPackageWasDeleted");
            }
            if(ImportContext.SpecificationsPackageId == null)
            {
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_SpecificationsPackageWasDeleted");
            }
            if (ImportContext.RelationGroupsPackageId == null)
            {
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_RelationGroupsPackageWasDeleted");
            }
        }

        /// <summary>
        /// Returns null when the identifier is not in the map, and also for types whose default is
        /// null. Callers treat that as "new element".
        /// </summary>
        private T QueryElement<T>(RiaSession session, String reqIfIdentifier, Dictionary<String, EntityId> reqIfIdentifierToEntityId) where T : class
        {
            EntityId entityId;
            if (reqIfIdentifierToEntityId.TryGetValue(reqIfIdentifier, out entityId))
            {
                return EntityService.QueryEntity<T>(session, entityId);
            }
            else
            {
                return default(T);
            }
        }

        /// <summary>
        /// Finds all domain elements of given type, which have the property
        /// ReqIfIdentifier set. Returns a dictionary of the property value
        /// and it's EntityId.
        /// </summary>
        /// <typeparam name="T">Type of the domain elements to be queried</typeparam>
        /// <param name="session">IxteVo-Session</param>
        /// <param name="project">IxteVo-Project</param>
        /// <returns>Dictionary of ReqIf-Identifier and EntityId</returns>
        private Dictionary<String, EntityId> FindDomainElementsWithReqIfID<T>(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Project project)
        {
            // The full CLR type name is matched against SubtypeName, so renaming or moving the
            // wrapper type changes which rows are found.
            string domainElementTypeName = typeof(T).FullName;

            // sql query string
            string sqlQuery = "select de.IDomainElementID, dep.ValueAsString from IDomainElement de "
                + "inner join IDomainElementProperty dep on dep.DomainElementID = de.IDomainElementID "
                + "inner join IElement e on e.IElementId = de.IDomainElementID "
                + "where de.SubtypeName = :subtypeName AND e.HierarchicalOwnerId like :ownerPattern AND dep.PropertyName = :propertyName";

            // get possible matches
            IEnumerable<Hashtable> hashtable = session.GetNHibernateSession().CreateSQLQuery(sqlQuery)
                .SetString("subtypeName", domainElementTypeName)
                .SetString("ownerPattern", project.HierarchicalOwnerId + "_%")
                .SetString("propertyName", "ReqIfIdentifier")
                .SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
            try
            {
                // use linq to convert the result into a generic dictionary
                return hashtable.ToDictionary(cur => (String)cur["ValueAsString"],
                                                                 cur => new EntityId(domainElementTypeName, cur["IDomainElementID"].ToString()));
            }
            catch (ArgumentException)
            {
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_DuplicateReqIfIdentifier");
            }
        }

        /// <summary>
        /// Finds all relationships, which have the property ReqIfIdentifier
        /// set. Returns a dictionary of the property value and their EntityIds.
        /// </summary>
        /// <param name="session">IxteVo-Session</param>
        /// <param name="project">IxteVo-Project</param>
        /// <returns>Dictionary of ReqIf-Identifier and EntityId</returns>
        private Dictionary<String, EntityId> FindRelationshipsWithReqIfID(RiaSession session, Project project)
        {
            string sqlQuery = "select de.IDomainDependencyID, dep.ValueAsString, de.SubtypeName from IDomainDependency de "
                + "inner join IDomainDependencyProperty dep on dep.DomainDependencyID = de.IDomainDependencyID "
                + "inner join IElement e on e.IElementId = de.IDomainDependencyID "
                + "where HierarchicalOwnerId like :ownerPattern AND dep.PropertyName = :propertyName";

            // select by subtypename based on possible value given in constants
            String subTypenameSelect = "SubtypeName = :subtypeName0";
            // Starts at 1 because subtypeName0 is already in the string. With three names the
            // filter reads "SubtypeName = :subtypeName0 OR SubtypeName = :subtypeName1 OR
            // SubtypeName = :subtypeName2".
            for(int i = 1; i < Constants.ValidIxteVoReqIfRelationshipFullTypeNames.Count(); i++)
            {
                subTypenameSelect += String.Format(" OR SubtypeName = :subtypeName{0}", i);
            }

            // complete sql query string
            sqlQuery += String.Format(" AND ({0})", subTypenameSelect);

            ISQLQuery query = session.GetNHibernateSession().CreateSQLQuery(sqlQuery);
            query.SetString("ownerPattern", project.HierarchicalOwnerId + "_%");
            query.SetString("propertyName", "ReqIfIdentifier");
            // Binds one parameter per name, using the same indices as the clauses built above.
            // Both loops must stay in step.
            for (int i = 0; i < Constants.ValidIxteVoReqIfRelationshipFullTypeNames.Count(); i++)
            {
                query.SetString("subtypeName" + i, Constants.ValidIxteVoReqIfRelationshipFullTypeNames.ElementAt(i));
            }

            IEnumerable<Hashtable> hashtable = query
                .SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
            try
            {
                // Relationships keep their stored SubtypeName in the EntityId, because several
                // relationship types are queried together here.
                return hashtable.ToDictionary(cur => (String)cur["ValueAsString"],
                    cur => new EntityId((string)cur["SubtypeName"], cur["IDomainDependencyID"].ToString()));
            }
            catch (ArgumentException)
            {
                throw new Exception("_MESSAGE_|ReqIfSupportComponent_Exceptions_DuplicateReqIfIdentifier");
            }
        }

        /// <summary>
        /// Checks if a new conflict is already existing in a list of conflicts
        /// via the EntityId (without checking the version)
        /// </summary>
        /// <param name="newConflict">new conflict</param>
        /// <param name="existingConflicts">existing conflicts</param>
        /// <returns>true if conflict exists</returns>
        private bool Exists (ConflictInformation newConflict, List<ConflictInformation> existingConflicts)
        {
            // Compares entity ids while ignoring the version, so two versions of one entity count
            // as the same conflict.
            return existingConflicts.Any(existingConflict => existingConflict.EntityId.EqualsIgnoreVersion(newConflict.EntityId));
        }

        /// <summary>
        /// Import given reqif-stream to database
        /// </summary>
        /// <param name="session">IxteVo session</param>
        /// <param name="inputStream">ReqIF file stream</param>
        internal void UpdateProjectFromReqIfStream(RiaSession session, FileStream inputStream)
        {
            if (inputStream == null)
            {
                throw new ArgumentNullException("inputStream");
            }
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // The import itself runs in plain DATABASE_PROCESS mode.
            session.Mode = RiaSessionMode.DATABASE_PROCESS;
            _logger.Info("ReqIF import starting...");

            Import(session, inputStream);
            _logger.Info("ReqIF import finished.");

            // Before validation, the session is switched to the combined permission-checking and
            // replication modes, so validation runs under those checks.
            session.Mode = RiaSessionMode.DATABASE_PROCESS_WITH_PERMISSION_CHECK_AND_REPLICATION
                            | RiaSessionMode.DATABASE_PROCESS_WITH_WRITE_PERMISSIONS_CHECK
                            | RiaSessionMode.DATABASE_PROCESS_WITH_READ_PERMISSIONS_CHECK;
            // Validation covers the entries gathered by FindDifferencesFromReqIfToProject. That
            // comparison must have run on the same ImportContext first.
            ReqIfEntityValidator.Validate(session, ImportContext.EntitiesToMerge);
        }
    }
}
