/*
 * Serves document and document-template operations: an operation id selects one of seven handlers.
 * The largest path, GetDocumentContextInfo, resolves the context type and stereotype behind a
 * document or template. It then walks public properties by reflection, calculated properties,
 * stereotype-defined property types and "Get" extension methods into two name-keyed maps of
 * getters and collections, and also lists queries, hierarchical queries, dashboards and
 * bookmark-to-target maps. The update path reads the bookmark variables stored in the content
 * file, parses each as XML, and creates, retargets or removes references to match. Most helpers
 * check ContainsKey before adding, so the first writer of a name wins and call order decides which
 * entry survives a clash.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Criterion;
using Restrictions = NHibernate.Criterion.Restrictions;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreServices
{
    /// <summary>
    /// Holds no instance fields, only the two static readonly values, so every handler works from
    /// its arguments and the session alone.
    /// </summary>
    public class DocumentationService : IModelService
    {
        /// <summary>
        /// SQL template that keeps one {0} placeholder for the WHERE clause. The position fallback
        /// was substituted when the template was built, so only the owner-id condition is formatted
        /// in later.
        /// </summary>
        private static readonly string QueryPropertyQuery;

        /// <summary>
        /// Names never offered as fields. A bare entry such as "Id" is hidden on every type. A
        /// qualified entry such as "IStereoType.Visible" is hidden only where the short name of the
        /// type being walked is IStereoType, so Visible on any other type is still offered.
        /// </summary>
        public static readonly IEnumerable<string> HiddenProperties;

        /// <summary>
        /// Builds both static values once, before first use of the class. Neither initializer reads
        /// the other, so their order does not matter.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline"), SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"), SuppressMessage("Microsoft.Reliability", "CA2104:DoNotDeclareReadOnlyMutableReferenceTypes")]
        static DocumentationService()
        {
            QueryPropertyQuery = InitQueryPropertyQuery();
            HiddenProperties = InitHiddenProperties();
        }

        /// <summary>
        /// Selects the owning element id, the display name and the position of each query property.
        /// The LEFT JOIN leaves Position null for properties with no ElementPosition row, and
        /// ISNULL turns that into long.MaxValue, 9223372036854775807. Unpositioned properties
        /// therefore sort after positioned ones, both in ORDER BY and in AddQueryInstance's
        /// OrderBy.
        /// </summary>
        private static string InitQueryPropertyQuery()
        {
            var queryPropertyQuery = new StringBuilder();
            queryPropertyQuery.AppendLine(string.Format("SELECT e.[OwnerID] AS OwnerId, qp.[DisplayName] AS DisplayName, ISNULL(ep.[Position], {0}) AS Position", long.MaxValue));
            queryPropertyQuery.AppendLine("FROM [QueryProperty] qp");
            queryPropertyQuery.AppendLine("JOIN [IElement] e ON e.[IElementID] = qp.[QueryPropertyID]");
            queryPropertyQuery.AppendLine("LEFT JOIN [ElementPosition] ep ON ep.[ElementID] = qp.[QueryPropertyID]");
            // Appended verbatim, not passed through string.Format, so the {0} survives into the
            // stored template for FetchAndInitializeQueryProperties to fill with OR-joined IN
            // lists.
            queryPropertyQuery.AppendLine("WHERE {0}");
            queryPropertyQuery.AppendLine("ORDER BY OwnerId, Position");
            return queryPropertyQuery.ToString();
        }

        /// <summary>
        /// Eight entries are type-qualified, seven on IStereoType and one on IPackage; the rest are
        /// bare names. The list is small, so the linear Contains lookups done by the property
        /// walkers stay cheap.
        /// </summary>
        private static IList<string> InitHiddenProperties()
        {
            return new List<string>
                {
                    "RiaSession",
                    "IsEntityTransient",
                    "IsEntityPersistent",
                    "IsEntityDeleted",
                    "Cuid",
                    "Ouid",
                    "IStereoType.BuildIn",
                    "IStereoType.HierarchicalSuperStereotypeId",
                    "IStereoType.InStepType",
                    "IStereoType.ObjectiFType",
                    "IStereoType.Rationale",
                    "IStereoType.Selectable",
                    "IStereoType.Visible",
                    "IsPlaceholder",
                    "IsPatternContext",
                    "Id",
                    "Version",
                    "ValidationMethod",
                    "Uuid",
                    "Stub",
                    "HierarchicalOwnerId",
                    "AdditionalValidationMethod",
                    "EntityTypeName",
                    "SubtypeName",
                    "TemplateName",
                    "AdditionalDeletedMethod",
                    "IPackage.IsRelativePath"
                };
        }

        #region Implementation of IModelService

        /// <summary>
        /// Compares the operation id exactly and case-sensitively, and returns the chosen handler's
        /// result unchanged. Any other id, null included, throws instead of returning null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;

            if (operationId == "QueryInsertDocumentTemplateDialog")
            {
                outputViewData = QueryInsertDocumentTemplateDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryInsertDocumentDialog")
            {
                outputViewData = QueryInsertDocumentDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetContextElementInfo")
            {
                outputViewData = GetContextElementInfo(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetDocumentContextInfo")
            {
                outputViewData = GetDocumentContextInfo(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateDocumentTemplateReferenceBookmarks")
            {
                outputViewData = UpdateDocumentTemplateReferenceBookmarks(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "UpdateDocumentReferenceBookmarks")
            {
                outputViewData = UpdateDocumentReferenceBookmarks(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "IsDescribingDocument")
            {
                outputViewData = IsDescribingDocument(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return outputViewData;
        }

        /// <summary>
        /// Builds create-mode dialog view data for a new DocumentTemplate in the session's project.
        /// contextEntity and inputViewDatas are not read.
        /// </summary>
        public ViewData QueryInsertDocumentTemplateDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var project = session.GetProject();
            return ViewDataServiceFactory.InitViewData<InsertDocumentTemplateDialogData>(session, project, typeof(DocumentTemplate), (int)ModelQueryEditModes.Create, filter);
        }

        /// <summary>
        /// Same as the template dialog, for a new Document in the session's project.
        /// </summary>
        public ViewData QueryInsertDocumentDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var project = session.GetProject();
            return ViewDataServiceFactory.InitViewData<InsertDocumentDialogData>(session, project, typeof(Document), (int)ModelQueryEditModes.Create, filter);
        }

        /// <summary>
        /// Reads only the first input view data and throws when it is missing or of another type.
        /// If it names an element type, a fresh ElementContextViewData for that type is queried and
        /// returned. If the name is null or empty, the input object itself comes back unchanged.
        /// </summary>
        public ViewData GetContextElementInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var elementViewData = inputViewDatas.FirstOrDefault() as ElementContextViewData;
            if (elementViewData == null)
            {
                throw new Exception("ElementContextViewData not found in Input.");
            }

            var elementTypeName = elementViewData.ElementTypeFullName;
            if (!string.IsNullOrEmpty(elementTypeName))
            {
                return ViewDataServiceFactory.QueryViewData<ElementContextViewData>(session, elementTypeName, 0);
            }
            return elementViewData;
        }

        /// <summary>
        /// Fills the incoming DocumentContextViewData in place and returns it. The entity named by
        /// EntityId must be a Document or DocumentTemplate: the composition and bookmark helpers
        /// throw "Unknown DocumentEntityType" for anything else. Property discovery runs only when
        /// a context type can be resolved, while the query, dashboard and bookmark maps are
        /// gathered either way.
        /// </summary>
        public ViewData GetDocumentContextInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var documentContextViewData = inputViewDatas.FirstOrDefault() as DocumentContextViewData;
            if (documentContextViewData == null)
            {
                throw new Exception("DocumentContextViewData not found in Input.");
            }

            var contextElement = EntityService.QueryEntity<IElement>(session, documentContextViewData.EntityId);

            if (contextElement == null)
            {
                throw new Exception("ContextElement not found.");
            }

            // Reassigned from the loaded entity rather than echoing the value the caller sent.
            documentContextViewData.EntityId = EntityService.GetEntityId(session, contextElement);
            documentContextViewData.CommonPredicates = ViewDataServiceFactory.QueryViewDataCollection<PredicateViewData>(session, GetCommonPredicates(), 0);

            IStereoType contextStereoType;
            // contextType is null when there is no context element or stereotype, or when the
            // stereotype's type name matches no known type. contextStereoType is set whenever one
            // exists, even if that type lookup fails.
            var contextType = GetContextTypeFullName(contextElement, out contextStereoType);

            // Every output collection is replaced with a fresh empty one first. Values sent in by
            // the caller never reach the answer, and the helpers below can call Add directly.
            documentContextViewData.PublicCollections = new List<WordPropertyInfo>();
            documentContextViewData.PublicGetters = new List<WordPropertyInfo>();

            documentContextViewData.ChildCompositions = new Dictionary<string, string>();

            documentContextViewData.BookmarkToTemplateGuidMapping = new Dictionary<string, string>();
            documentContextViewData.Queries = new ViewDataCollection<QueryViewData>();
            documentContextViewData.BookmarkToQueryInstanceIdMapping = new Dictionary<string, string>();
            documentContextViewData.DashBoards = new ViewDataCollection<DashBoardViewData>();
            documentContextViewData.BookmarkToDashBoardItemIdMapping = new Dictionary<string, string>();

            // Keyed by the child's Uuid string. Dictionary.Add throws if two compositions point at
            // the same child.
            foreach (var documentComposition in GetChildDocumentCompositions(contextElement))
            {
                documentContextViewData.ChildCompositions.Add(documentComposition.Uuid.ToString(), documentComposition.Name);
            }

            // Working maps keyed by getter or collection name. The order of the calls below fixes
            // which source claims a shared name first: reflected properties, then wrapper
            // extensions, then user-defined and stereotype-defined properties.
            var publicGetters = new Dictionary<string, WordPropertyInfo>();
            var publicCollections = new Dictionary<string, WordPropertyInfo>();

            if (contextType != null)
            {
                // Stereotypes of the templates this element's references point to. A property
                // whose type is on the forbidden list is still offered when one of these is that
                // type's global stereotype or a sub-stereotype of it. The LINQ query is deferred
                // and re-evaluated on each Any call.
                var usedStereotypesInBookmarks = Enumerable.Empty<IStereoType>();
                if (contextElement is Document)
                {
                    usedStereotypesInBookmarks =
                        ((Document)contextElement).DocumentTemplateReferences.Where(
                            dtr => dtr.DocumentTemplate != null && dtr.DocumentTemplate.ContextStereoType != null).Select(
                                dtr => dtr.DocumentTemplate.ContextStereoType);
                }
                else if (contextElement is DocumentTemplate)
                {
                    usedStereotypesInBookmarks =
                        ((DocumentTemplate)contextElement).ChildDocumentTemplateReferences.Where(
                            dtr => dtr.ChildTemplate != null && dtr.ChildTemplate.ContextStereoType != null).Select(
                                dtr => dtr.ChildTemplate.ContextStereoType);
                }

                // Captures contextType so FilterProperties compares each walked type against the
                // document's own context type, not against the type currently being reflected.
                var propertyFilter = new PropertyPredicate((propertyContextType, propertyInfo) => FilterProperties(contextType, propertyContextType, propertyInfo));

                FindProperties(session, contextType, contextStereoType, publicGetters, publicCollections, usedStereotypesInBookmarks, propertyFilter);
                FindWrapperExtensions(session, contextType, publicCollections);
            }

            // These run whether or not a context type was resolved. The query and dashboard
            // collectors return silently when the session context is not a Project. The three
            // bookmark-map helpers use Dictionary.Add, so a bookmark name repeated across
            // references makes them throw.
            GetBookmarkNameToTemplateGuidMapping(contextElement, documentContextViewData.BookmarkToTemplateGuidMapping);
            GetQueryInstances(session, contextElement, documentContextViewData.Queries);
            GetHierarchicalQueries(session, contextElement, documentContextViewData.Queries);
            GetBookmarkNameToQueryInstanceIdMapping(contextElement, documentContextViewData.BookmarkToQueryInstanceIdMapping);
            GetDashBoards(session, contextElement, documentContextViewData.DashBoards);
            GetBookmarkNameToDashBoardItemIdMapping(contextElement, documentContextViewData.BookmarkToDashBoardItemIdMapping);

            // Runs after FindProperties, so user-defined and stereotype properties only fill names
            // that reflection did not already claim. For a document, the diagram flag comes from
            // the actual context element; for a template, from walking its stereotype chain.
            var document = contextElement as Document;
            if (document != null)
            {
                documentContextViewData.EntityOrStereotypeIsDiagram = document.ContextElement is IAbstractDiagram;
                FindUserDefinedProperties(session, document, publicGetters);
            }
            else
            {
                var documentTemplate = contextElement as DocumentTemplate;
                if (documentTemplate != null)
                {
                    documentContextViewData.EntityOrStereotypeIsDiagram = StereotypeNameIsAbstractDiagram(documentTemplate.ContextStereoType);
                    FindDefaultProperties(session, documentTemplate.ContextStereoType, publicGetters, null);
                }
                else
                {
                    documentContextViewData.EntityOrStereotypeIsDiagram = false;
                }
            }
            
            // Only the values go out; the keys served for de-duplication.
            documentContextViewData.PublicCollections = publicCollections.Values.ToList();
            documentContextViewData.PublicGetters = publicGetters.Values.ToList();
            return documentContextViewData;
        }

        /// <summary>
        /// Property predicate used by GetDocumentContextInfo and the sortable list.
        /// propertyContextType is the type whose property is tested: the walked type, or the
        /// navigated type for navigation properties. Properties found on ElementPosition are
        /// rejected unless the document's context type is one of the seven listed types; everything
        /// else passes. A null argument rejects. Example: under an IPackage context
        /// ElementPosition's properties are kept, under any unlisted context they are dropped.
        /// </summary>
        private static bool FilterProperties(Type contextType, Type propertyContextType, System.Reflection.PropertyInfo propertyInfo)
        {
            if (contextType == null || propertyContextType == null || propertyInfo == null)
            {
                return false;
            }

            if (propertyContextType.FullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPosition" &&
                contextType.FullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" &&
                contextType.FullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlow" &&
                contextType.FullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseFlowStep" &&
                contextType.FullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.ViewGroup" &&
                contextType.FullName != "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep" &&
                contextType.FullName != "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenarioStep" &&
                contextType.FullName != "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches only the DescribingDocument property as declared on IElement, comparing full
        /// type names. ProcessEntityProperty skips any property for which this returns true.
        /// </summary>
        private static bool IsDescribingDocumentProperty(System.Reflection.PropertyInfo property)
        {
            if (property == null || property.DeclaringType == null)
            {
                return false;
            }

            if (property.DeclaringType.FullName == typeof(IElement).FullName && property.Name == "DescribingDocument")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recurses up SuperStereotype until a stereotype named exactly "AbstractDiagram" is met,
        /// which returns true, or the chain ends, which returns false. Example: a stereotype whose
        /// grandparent is AbstractDiagram yields true on the third call. A null stereotype yields
        /// false at once.
        /// </summary>
        public bool StereotypeNameIsAbstractDiagram(IStereoType stereoType)
        {
            if (stereoType == null)
            {
                return false;
            }

            if (stereoType.Name == "AbstractDiagram")
            {
                return true;
            }

            return StereotypeNameIsAbstractDiagram(stereoType.SuperStereotype);
        }

        /// <summary>
        /// Predicates whose type has no configuration attribute are offered. Only those explicitly
        /// marked programmable-only or server-only are hidden from the editor.
        /// </summary>
        private static IEnumerable<IPredicate> GetCommonPredicates()
        {
            // A deferred iterator: the attribute checks run only when the caller enumerates the
            // result.
            var commonPredicates = FilterService.CommonPredicates;

            foreach (var commonPredicate in commonPredicates)
            {
                var predConfigAttr = PredicateConfigurationAttribute.GetFromType(commonPredicate.GetType());

                // && binds tighter than ||, so this reads: no attribute at all, or an attribute
                // with both flags false.
                if (predConfigAttr == null || predConfigAttr.IsProgrammableOnly == false && predConfigAttr.IsServerOnly == false)
                {
                    yield return commonPredicate;
                }
            }
        }

        /// <summary>
        /// Lists flat query instances. A query with a MasterQueryInstance gets no entry of its own;
        /// its columns are appended to its master's entry instead. A listed query is tagged
        /// ContextQueryExecutionKind when the document's context package or artifact is among its
        /// context elements, and SystemQueryExecutionKind otherwise.
        /// </summary>
        private static void GetQueryInstances(RiaSession session, IElement contextElement, ViewDataCollection<QueryViewData> queryInstances)
        {
            // The session context acts as the query scope. A context that is not a Project yields
            // no queries.
            var systemQueries = session.GetContextOrDefault() as Project;

            if (systemQueries == null)
            {
                return;
            }

            var parentPattern = contextElement == null ? null : contextElement.GetOwningPattern();

            // Pattern scoping. Inside a pattern, keep instances whose HierarchicalOwnerId starts
            // with the pattern's, plus those in no pattern. Outside any pattern, keep only those
            // in no pattern, so queries of other patterns never appear.
            Func<QueryInstance, bool> queryInstanceFilter = qi => (parentPattern != null &&
                                                                   (qi.HierarchicalOwnerId.StartsWith(
                                                                       parentPattern.HierarchicalOwnerId) ||
                                                                    !qi.IsInPattern())) ||
                                                                  (parentPattern == null && !qi.IsInPattern());

            // handle the special case (document child of a package or artifact)
            IPackage contextPackage = null;
            Artifact contextArtifact = null;
            // doc is null for a DocumentTemplate. Both context holders then stay null and every
            // query is tagged SystemQueryExecutionKind.
            var doc = contextElement as Document;
            if (doc != null)
            {
                contextPackage = doc.ContextElement as IPackage;
                if (contextPackage == null)
                {
                    contextArtifact = doc.ContextElement as Artifact;
                }
            }

            var queryInstancesInGeneral = systemQueries.GetAllQueryInstances(session);

            var allDetailQueries = new List<QueryInstance>();
            // Keyed by the master's id, with the query that names it as value. When several
            // queries share one master, the last one enumerated replaces the others here, so only
            // its columns are merged.
            var lqMasterToDetailQueryId = new Dictionary<long, QueryInstance>();
            // Both kinds go in, so column data is loaded for master-linked queries too, although
            // they get no entry of their own.
            var queryInstanceIds = new HashSet<long>();

            foreach (var queryInstance in queryInstancesInGeneral)
            {
                if (queryInstanceFilter(queryInstance))
                {
                    if (queryInstance.MasterQueryInstance != null)
                    {
                        lqMasterToDetailQueryId[queryInstance.MasterQueryInstance.Id] = queryInstance;
                        queryInstanceIds.Add(queryInstance.Id);
                    }
                    else
                    {
                        allDetailQueries.Add(queryInstance);
                        queryInstanceIds.Add(queryInstance.Id);
                    }
                }
            }

            // Columns come from one batched SQL read keyed by owner id, not from each entity's
            // QueryProperties collection.
            var queryInstancePropertyInfos = InitQueryInstancePropertyInfos(session, queryInstanceIds);

            foreach (var queryInstance in allDetailQueries)
            {
                // Compares loaded entities by reference. With no package or artifact context, both
                // tests are false.
                if ((contextPackage != null && queryInstance.ContextElements.Any(ce => ce.Element == contextPackage)) ||
                    (contextArtifact != null && queryInstance.ContextElements.Any(ce => ce.Element == contextArtifact)))
                {
                    AddQueryInstance(session, queryInstances, queryInstance, "ContextQueryExecutionKind", lqMasterToDetailQueryId, queryInstancePropertyInfos);
                }
                else
                {
                    AddQueryInstance(session, queryInstances, queryInstance, "SystemQueryExecutionKind", lqMasterToDetailQueryId, queryInstancePropertyInfos);
                }
            }
        }

        /// <summary>
        /// Loads the query properties of the given query instances. The ids are processed in
        /// slices of 3000, since a single query over too many query instances
        /// takes too long to fetch from the result set.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="queryInstanceIds"></param>
        /// <returns></returns>
        private static IDictionary<long, List<QueryInstancePropertyInfo>> InitQueryInstancePropertyInfos(RiaSession session, HashSet<long> queryInstanceIds)
        {
            var queryPropertyInfos = new Dictionary<long, List<QueryInstancePropertyInfo>>();
            var nhibernateSession = session.GetNHibernateSession();

            // Example: 7000 unique ids give three SQL statements of 3000, 3000 and 1000 ids. An
            // empty set issues no SQL and returns an empty map. The ids come from a HashSet, so
            // each id lands in exactly one slice, and the Add calls downstream never meet an owner
            // id twice.
            foreach (var queryInstanceIdsPerQuery in queryInstanceIds.ToList().Slice(3000))
            {
                FetchAndInitializeQueryProperties(nhibernateSession, queryInstanceIdsPerQuery, queryPropertyInfos);
            }

            return queryPropertyInfos;
        }

        /// <summary>
        /// Splits the slice again into IN lists of at most 1000 ids joined by OR. Example: 2500 ids
        /// become "e.[OwnerID] IN (1000 ids) OR e.[OwnerID] IN (1000 ids) OR e.[OwnerID] IN (500
        /// ids)", placed into the WHERE placeholder. The ids are numbers joined as text, so no
        /// quoting is involved.
        /// </summary>
        private static void FetchAndInitializeQueryProperties(ISession nhibernateSession, List<long> queryInstanceIdsPerQuery, IDictionary<long, List<QueryInstancePropertyInfo>> queryPropertyInfos)
        {
            var ownerIds = queryInstanceIdsPerQuery.Slice(1000).Select(ids => "e.[OwnerID] IN (" + string.Join(",", ids) + ")");
            var ownerIdsQueryPortion = string.Join(" OR ", ownerIds);

            var sql = string.Format(QueryPropertyQuery, ownerIdsQueryPortion);

            // Rows arrive as object arrays in SELECT order. Rows that fail conversion become null
            // and are dropped before grouping, and each owner's rows become one list.
            foreach (var queryPropertyInfoPerQuery in nhibernateSession
                .CreateSQLQuery(sql)
                .List()
                .OfType<object[]>()
                .Select(InitQueryInstancePropertyInfo)
                .Where(i => i != null)
                .GroupBy(i => i.QueryId))
            {
                queryPropertyInfos.Add(queryPropertyInfoPerQuery.Key, queryPropertyInfoPerQuery.ToList());
            }
        }

        /// <summary>
        /// Casts OwnerId, DisplayName and Position to long, string and long. A value of any other
        /// runtime type, such as DBNull for a missing display name, makes the cast throw, and the
        /// row is reported as null so the caller skips it.
        /// </summary>
        private static QueryInstancePropertyInfo InitQueryInstancePropertyInfo(object[] sqlResult)
        {
            try
            {
                return new QueryInstancePropertyInfo((long) sqlResult[0], (string) sqlResult[1], (long) sqlResult[2]);
            }
            catch (Exception)
            {
                // ignore
            }

            return null;
        }

        /// <summary>
        /// Builds one list entry. The instance's own columns come first in Position order, then the
        /// columns of the query that names this instance as master, in their own order. Example:
        /// own columns A (position 1) and B (no position, so long.MaxValue), plus a linked query
        /// with C (position 0), give A, B, C.
        /// </summary>
        private static void AddQueryInstance(RiaSession session, ViewDataCollection<QueryViewData> queryInstances, QueryInstance queryInstance, string type, Dictionary<long, QueryInstance> detailToMasterQueryId, IDictionary<long, List<QueryInstancePropertyInfo>> queryPropertyInfos)
        {
            var queryInstanceData = new QueryViewData
            {
                Id = queryInstance.Id.ToString(),
                Name = queryInstance.Name,
                Columns = new List<string>(),
                Type = type,
                StereoTypeName = queryInstance.StereoType.Name,
                StereoTypeId = queryInstance.GetEntityId(session)
            };

            // An instance with no rows from the SQL read adds no columns.
            Action<QueryInstance> addProperties =
                contextQueryInstance =>
                    {
                        List<QueryInstancePropertyInfo> qpis;
                        if (queryPropertyInfos.TryGetValue(contextQueryInstance.Id, out qpis))
                        {
                            foreach (var qpi in qpis.OrderBy(qp => qp.Position))
                            {
                                queryInstanceData.Columns.Add(qpi.DisplayName);
                            }
                        }
                    };

            addProperties(queryInstance);

            QueryInstance detailQueryInstance;
            if (detailToMasterQueryId.TryGetValue(queryInstance.Id, out detailQueryInstance))
            {
                addProperties(detailQueryInstance);
            }

            queryInstances.Add(queryInstanceData);
        }

        /// <summary>
        /// Uses the same pattern scoping and execution-kind tagging as GetQueryInstances. Only root
        /// hierarchical queries, those whose ParentQuery is null, are listed, and their columns
        /// come straight from each query's QueryProperties.
        /// </summary>
        private static void GetHierarchicalQueries(RiaSession session, IElement contextElement, ViewDataCollection<QueryViewData> hierarchicalQueries)
        {
            var systemQueries = session.GetContextOrDefault() as Project;

            if (systemQueries == null)
            {
                return;
            }

            var parentPattern = contextElement == null ? null : contextElement.GetOwningPattern();

            Func<HierarchicalQuery, bool> hierarchicalQueryFilter = hq => (parentPattern != null &&
                                                                   (hq.HierarchicalOwnerId.StartsWith(
                                                                       parentPattern.HierarchicalOwnerId) ||
                                                                    !hq.IsInPattern())) ||
                                                                  (parentPattern == null && !hq.IsInPattern());

            // handle the special case (document child of a package or artifact)
            IPackage contextPackage = null;
            Artifact contextArtifact = null;

            if (contextElement is Document)
            {
                var document = (Document)contextElement;
                if (document.ContextElement is IPackage)
                {
                    contextPackage = (IPackage)document.ContextElement;
                }
                else if (document.ContextElement is Artifact)
                {
                    contextArtifact = (Artifact)document.ContextElement;
                }
            }

            var hierarchicalQueriesInGeneral = systemQueries.GetHierarchicalQueries(session, hq => hq.ParentQuery == null);

            foreach (var hierarchicalQuery in hierarchicalQueriesInGeneral.Where(hierarchicalQueryFilter))
            {
                if ((contextPackage != null && hierarchicalQuery.ContextElements.Any(ce => ce.ContextElement == contextPackage)) ||
                    (contextArtifact != null && hierarchicalQuery.ContextElements.Any(ce => ce.ContextElement == contextArtifact)))
                {
                    AddHierarchicalQueryInstance(session, hierarchicalQueries, hierarchicalQuery, "ContextQueryExecutionKind");
                }
                else
                {
                    AddHierarchicalQueryInstance(session, hierarchicalQueries, hierarchicalQuery, "SystemQueryExecutionKind");
                }
            }
        }

        /// <summary>
        /// Columns are ordered by each query property's Position. Id is the query's numeric id as a
        /// string, the same form used for values in BookmarkToQueryInstanceIdMapping.
        /// </summary>
        private static void AddHierarchicalQueryInstance(RiaSession session, ViewDataCollection<QueryViewData> hierarchicalQueries, HierarchicalQuery hierarchicalQuery, string type)
        {
            var hierarchicalQueryData = new QueryViewData();
            hierarchicalQueryData.Id = hierarchicalQuery.Id.ToString();
            hierarchicalQueryData.Name = hierarchicalQuery.Name;
            hierarchicalQueryData.Columns = new List<string>();
            hierarchicalQueryData.Type = type;
            hierarchicalQueryData.StereoTypeName = hierarchicalQuery.StereoType.Name;
            hierarchicalQueryData.StereoTypeId = hierarchicalQuery.GetEntityId(session);

            foreach (var hierarchicalQueryProperty in hierarchicalQuery.QueryProperties.OrderBy(hp=>hp.Position))
            {
                hierarchicalQueryData.Columns.Add(hierarchicalQueryProperty.DisplayName);
            }

            hierarchicalQueries.Add(hierarchicalQueryData);
        }

        /// <summary>
        /// Returns early when an entry with the same id string is already listed, so repeated
        /// references give one entry. Columns are ordered by ElementPosition.Position, which each
        /// query property must have, or the ordering throws.
        /// </summary>
        private static void AddQueryInstanceReference(RiaSession session, ViewDataCollection<QueryViewData> queryInstances, QueryInstanceReference instanceReference, string type)
        {
            if (queryInstances.Items.Any(qi => qi.Id.Equals(instanceReference.QueryInstance.Id.ToString())))
            {
                return;
            }

            var queryInstanceData = new QueryViewData();
            queryInstanceData.Id = instanceReference.QueryInstance.Id.ToString();
            queryInstanceData.Name = instanceReference.QueryInstance.Name;
            queryInstanceData.Columns = new List<string>();
            queryInstanceData.Type = type;
            queryInstanceData.StereoTypeName = instanceReference.StereoType.Name;
            queryInstanceData.StereoTypeId = instanceReference.GetEntityId(session);

            foreach (var queryProperty in instanceReference.QueryInstance.QueryProperties.OrderBy(qp=>qp.ElementPosition.Position))
            {
                queryInstanceData.Columns.Add(queryProperty.DisplayName);
            }

            queryInstances.Add(queryInstanceData);
        }

        /// <summary>
        /// Lists dashboards stored under the project. A criteria query selects IDomainElement rows
        /// whose SubtypeName matches the DashBoard type's full name and whose HierarchicalOwnerId
        /// begins with the project's (LIKE 'prefix%'). The pattern scoping used for queries is then
        /// applied in memory, and each row is wrapped as a DashBoard.
        /// </summary>
        private static void GetDashBoards(RiaSession session, IElement contextElement, ViewDataCollection<DashBoardViewData> dashBoards)
        {
            var systemQueries = session.GetContextOrDefault() as Project;

            if (systemQueries == null)
            {
                return;
            }

            var parentPattern = contextElement == null ? null : contextElement.GetOwningPattern();

            Func<IDomainElement, bool> dashBoardFilter = db => (parentPattern != null &&
                                                                   (db.HierarchicalOwnerId.StartsWith(
                                                                       parentPattern.HierarchicalOwnerId) ||
                                                                    !db.IsInPattern())) ||
                                                                  (parentPattern == null && !db.IsInPattern());

            // Filtering by subtype and owner prefix in the database keeps elements of other
            // projects and other types out of memory.
            var criterion = session.GetNHibernateSession().CreateCriteria(typeof (IDomainElement));
            criterion.Add(Restrictions.Like("SubtypeName", typeof (DashBoard).FullName));
            criterion.Add(Restrictions.Like("HierarchicalOwnerId", string.Format("{0}%", systemQueries.HierarchicalOwnerId)));

            var dashBoardsInGeneral = criterion.List<IDomainElement>();

            foreach (var dashBoard in dashBoardsInGeneral.Where(dashBoardFilter))
            {
                var wrapper = (DashBoard) EntityService.GetWrapperInstance(session, typeof (DashBoard).FullName, dashBoard);
                AddDashBoard(dashBoards, wrapper);
            }
        }

        /// <summary>
        /// Item ids are the chart or KPI ids as strings, and the Type tag tells the two apart.
        /// Charts are listed before KPIs. A dashboard with neither is left out entirely.
        /// </summary>
        private static void AddDashBoard(ViewDataCollection<DashBoardViewData> dashBoards, DashBoard dashBoard)
        {
            var dashBoardData = new DashBoardViewData();
            dashBoardData.Id = dashBoard.Id.ToString();
            dashBoardData.Name = dashBoard.Name;
            dashBoardData.DashBoardItems = new ViewDataCollection<DashBoardItemViewData>();

            foreach (var dashBoardChart in dashBoard.DashBoardCharts)
            {
                var dashBoardItem = new DashBoardItemViewData();
                dashBoardItem.Id = dashBoardChart.Id.ToString();
                dashBoardItem.Name = dashBoardChart.Name;
                dashBoardItem.Type = "ItemType_DashBoardChart";
                dashBoardData.DashBoardItems.Add(dashBoardItem);
            }

            foreach (var dashBoardKpi in dashBoard.DashBoardKPIs)
            {
                var dashBoardItem = new DashBoardItemViewData();
                dashBoardItem.Id = dashBoardKpi.Id.ToString();
                dashBoardItem.Name = dashBoardKpi.Name;
                dashBoardItem.Type = "ItemType_DashBoardKPI";
                dashBoardData.DashBoardItems.Add(dashBoardItem);
            }

            if (dashBoardData.DashBoardItems.Items.Any())
            {
                dashBoards.Add(dashBoardData);
            }
        }

        /// <summary>
        /// Maps each bookmark name to the Uuid string of the referenced template; references with
        /// no target template are skipped. For a Document the target is DocumentTemplate, for a
        /// template it is ChildTemplate, and any other element type throws.
        /// </summary>
        private static void GetBookmarkNameToTemplateGuidMapping(IElement docAsElement, Dictionary<string, string> bookmarkToTemplateGuidMapping)
        {
            if (docAsElement is Document)
            {
                foreach (var templateReference in ((Document)docAsElement).DocumentTemplateReferences.Where(r=>r.DocumentTemplate != null))
                {
                    bookmarkToTemplateGuidMapping.Add(templateReference.BookmarkName, templateReference.DocumentTemplate.Uuid.ToString());
                }
            }
            else if (docAsElement is DocumentTemplate)
            {
                foreach (var templateReference in ((DocumentTemplate)docAsElement).ChildDocumentTemplateReferences.Where(r => r.ChildTemplate != null))
                {
                    bookmarkToTemplateGuidMapping.Add(templateReference.BookmarkName, templateReference.ChildTemplate.Uuid.ToString());
                }
            }
            else
            {
                throw new Exception("Unknown DocumentEntityType.");
            }
        }

        /// <summary>
        /// Maps bookmark names to query ids, flat and hierarchical alike, in one id-string space. A
        /// reference holding both a QueryInstance and a HierarchicalQuery adds its name twice, and
        /// Dictionary.Add throws on the second.
        /// </summary>
        private static void GetBookmarkNameToQueryInstanceIdMapping(IElement docAsElement, Dictionary<string, string> bookmarkToQueryInstanceIdMapping)
        {
            if (docAsElement is Document)
            {
                foreach (var templateReference in ((Document)docAsElement).DocumentTemplateReferences)
                {
                    if (templateReference.QueryInstance != null)
                    {
                        bookmarkToQueryInstanceIdMapping.Add(templateReference.BookmarkName, templateReference.QueryInstance.Id.ToString());
                    }

                    if (templateReference.HierarchicalQuery != null)
                    {
                        bookmarkToQueryInstanceIdMapping.Add(templateReference.BookmarkName, templateReference.HierarchicalQuery.Id.ToString());
                    }
                }
            }
            else if (docAsElement is DocumentTemplate)
            {
                foreach (var templateReference in ((DocumentTemplate)docAsElement).ChildDocumentTemplateReferences)
                {
                    if (templateReference.QueryInstance != null)
                    {
                        bookmarkToQueryInstanceIdMapping.Add(templateReference.BookmarkName, templateReference.QueryInstance.Id.ToString());
                    }

                    if (templateReference.HierarchicalQuery != null)
                    {
                        bookmarkToQueryInstanceIdMapping.Add(templateReference.BookmarkName, templateReference.HierarchicalQuery.Id.ToString());
                    }
                }
            }
            else
            {
                throw new Exception("Unknown DocumentEntityType.");
            }
        }

        /// <summary>
        /// Keeps only references whose ReferencedContentElement reports itself as a dashboard item,
        /// and maps the bookmark name to that element's id string.
        /// </summary>
        private static void GetBookmarkNameToDashBoardItemIdMapping(IElement docAsElement, Dictionary<string, string> bookmarkToDashBoardItemIdMapping)
        {
            if (docAsElement is Document)
            {
                foreach (var templateReference in ((Document)docAsElement).DocumentTemplateReferences.Where(r=>r.ReferencedContentElement.IsDashBoardItem()))
                {
                    bookmarkToDashBoardItemIdMapping.Add(templateReference.BookmarkName, templateReference.ReferencedContentElement.Id.ToString());
                }
            }
            else if (docAsElement is DocumentTemplate)
            {
                foreach (var templateReference in ((DocumentTemplate)docAsElement).ChildDocumentTemplateReferences.Where(r => r.ReferencedContentElement.IsDashBoardItem()))
                {
                    bookmarkToDashBoardItemIdMapping.Add(templateReference.BookmarkName, templateReference.ReferencedContentElement.Id.ToString());
                }
            }
            else
            {
                throw new Exception("Unknown DocumentEntityType.");
            }
        }

        /// <summary>
        /// Returns the CLR type whose properties describe the context, and the stereotype through
        /// the out parameter. For a Document with a context element: that element's stereotype and
        /// type. For a Document without one, or for any template: the context stereotype's type
        /// name looked up among known types. Null comes back when there is no stereotype or no
        /// known type matches.
        /// </summary>
        private static Type GetContextTypeFullName(IElement docAsElement, out IStereoType contextStereotype)
        {
            contextStereotype = null;
            if (docAsElement is Document)
            {
                var contextElement = ((Document)docAsElement).ContextElement;
                if (contextElement == null)
                {
                    contextStereotype = ((Document) docAsElement).ContextStereoType;
                    if (contextStereotype == null)
                    {
                        return null;
                    }
                    else
                    {
                        Type resultType;
                        EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextStereotype.GetObjectifType(), out resultType);
                        return resultType;
                    }
                }

                contextStereotype = contextElement.StereoType;

                var type = contextElement.GetType();
                // For IDomainElement instances the SubtypeName, not the runtime class, selects the
                // type: the known wrapper whose full name equals it, or null when none does.
                if (typeof(IDomainElement).IsAssignableFrom(type))
                {
                    return EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(
                        t => t.FullName.Equals(((IDomainElement)contextElement).SubtypeName));
                }
                return contextElement.GetType();
            }
            else if (docAsElement is DocumentTemplate)
            {
                contextStereotype = ((DocumentTemplate) docAsElement).ContextStereoType;
                if (contextStereotype == null)
                {
                    return null;
                }
                else
                {
                    Type resultType;
                    EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(contextStereotype.GetObjectifType(), out resultType);
                    return resultType;
                }
            }
            else
            {
                throw new Exception("Unknown DocumentEntityType.");
            }
        }

        /// <summary>
        /// Returns the child documents or child templates sorted by name. The query is deferred and
        /// is enumerated once, by the caller's foreach.
        /// </summary>
        private static IEnumerable<IElement> GetChildDocumentCompositions(IElement docAsElement)
        {
            if (docAsElement is Document)
            {
                return ((Document)docAsElement).ChildDocumentCompositions.OrderBy(dc => dc.ChildDocument.Name).Select(comp => comp.ChildDocument);
            }
            else if (docAsElement is DocumentTemplate)
            {
                return ((DocumentTemplate)docAsElement).ChildTemplateCompositions.OrderBy(tc => tc.ChildTemplate.Name).Select(comp => comp.ChildTemplate);
            }
            else
            {
                throw new Exception("Unknown DocumentEntityType.");
            }
        }

        /// <summary>
        /// Walks the context type first, then, for a wrapper, the entity type named by its
        /// DomainEntityWrapperAttribute. The wrapper goes first, so on a name clash its property
        /// wins. A null filter is replaced by one that accepts everything.
        /// </summary>
        private static void FindProperties(RiaSession session, Type contextType, IStereoType contextStereoType, Dictionary<string, WordPropertyInfo> publicGetters, Dictionary<string, WordPropertyInfo> publicCollections, IEnumerable<IStereoType> usedStereotypesInBookmarks, PropertyPredicate propertyFilter)
        {
            if (propertyFilter == null)
            {
                propertyFilter = new PropertyPredicate((type, info) => true);
            }
            AddProperties(session, contextType, contextStereoType, publicGetters, publicCollections, usedStereotypesInBookmarks, propertyFilter);

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                var domainEntityWrapper = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (domainEntityWrapper == null || domainEntityWrapper.EntityType == null)
                {
                    return;
                }

                // Wrapped entity type
                AddProperties(session, domainEntityWrapper.EntityType, contextStereoType, publicGetters, publicCollections, usedStereotypesInBookmarks, propertyFilter);
            }
        }

        /// <summary>
        /// Getters usable as sort keys: the document filter plus a check that the property type
        /// implements IComparable. Collections go into a throwaway map, and no bookmark stereotypes
        /// are passed, so forbidden entity types stay excluded.
        /// </summary>
        public static Dictionary<string, WordPropertyInfo> GetSortablePropertiesWithType(RiaSession session, Type contextType, IStereoType contextStereoType)
        {
            var publicGetters = new Dictionary<string, WordPropertyInfo>();
            var propertyFilter = new PropertyPredicate((propertyContextType, propertyInfo) => FilterProperties(contextType, propertyContextType, propertyInfo) && (typeof(IComparable).IsAssignableFrom(propertyInfo.PropertyType) || typeof(IComparable<>).IsAssignableFrom(propertyInfo.PropertyType)));
            FindProperties(session, contextType, contextStereoType, publicGetters, new Dictionary<string, WordPropertyInfo>(), Enumerable.Empty<IStereoType>(), propertyFilter);

            return publicGetters;
        }

        /// <summary>
        /// Getters usable in filters, found with the same walk as the sortable list and the same
        /// throwaway collection map.
        /// </summary>
        public static Dictionary<string, WordPropertyInfo> GetFilterablePropertiesWithType(RiaSession session, Type contextType, IStereoType contextStereoType)
        {
            var publicGetters = new Dictionary<string, WordPropertyInfo>();
            var propertyFilter = new PropertyPredicate((propertyContextType, propertyInfo) => FilterPropertiesForFiltering(contextType, propertyContextType, propertyInfo));
            FindProperties(session, contextType, contextStereoType, publicGetters, new Dictionary<string, WordPropertyInfo>(), Enumerable.Empty<IStereoType>(), propertyFilter);

            return publicGetters;
        }

        /// <summary>
        /// Rejects entity-valued properties, image or icon byte arrays and every generic property
        /// type. Nullable&lt;T&gt; is generic, so int?, DateTime? and the like are dropped too.
        /// </summary>
        private static bool FilterPropertiesForFiltering(Type contextType, Type propertyContextType, System.Reflection.PropertyInfo propertyInfo)
        {
            if (contextType == null || propertyContextType == null || propertyInfo == null)
            {
                return false;
            }

            // filter out wrapper entities and entities
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyInfo.PropertyType) ||
                typeof(ILifecycle).IsAssignableFrom(propertyInfo.PropertyType))
            {
                return false;
            }

            if (propertyInfo.PropertyType == typeof(byte[]) && PropertyHelper.IsImageOrIconByteArray(propertyInfo))
            {
                return false;
            }

            if (propertyInfo.PropertyType.IsGenericType)
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns the non-empty ObjectiFType names of stereotypes attached to the session's own
        /// profile, if any, or to built-in profiles bound to no organization or project.
        /// AddProperties treats these names as forbidden. Example: with profile id 42 the condition
        /// reads "([Profile].ProfileID = 42 OR ([Profile].IsBuildIn = 1 AND ...))"; without a
        /// profile only the built-in part remains. Without session info or an NHibernate session
        /// the list is empty.
        /// </summary>
        private static IEnumerable<string> GetForbiddenEntityTypes(RiaSession session)
        {
            var sessionInfo = session.SessionInfo as ObjectifSessionInfo;
            var nhSession = session.GetNHibernateSession();

            if (sessionInfo == null || nhSession == null)
            {
                return Enumerable.Empty<string>();
            }

            var localProfileString = string.Empty;
            if (sessionInfo.ProfileEntityId != null)
            {
                localProfileString = string.Format("[Profile].ProfileID = {0} OR ", sessionInfo.ProfileEntityId.Id);
            }

            var sql = string.Format("SELECT IStereoType.ObjectiFType FROM IStereoType INNER JOIN ProfileStereoType ON IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID INNER JOIN [Profile] ON [Profile].ProfileID = ProfileStereoType.ProfileID WHERE NULLIF(IStereoType.ObjectiFType, '') IS NOT NULL AND ({0}([Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL));", localProfileString);

            return nhSession.CreateSQLQuery(sql).List<string>();
        }

        /// <summary>
        /// Sorts each public instance property of one type. Strings and non-enumerables are single
        /// values: entity-valued ones are navigated, the rest are added directly. byte[] has its
        /// own handler, generic enumerables are collections, and any other enumerable is ignored.
        /// Calculated properties come last. The forbidden list is read from the database again on
        /// each call.
        /// </summary>
        private static void AddProperties(RiaSession session, Type entityOrWrapperType, IStereoType contextStereoType, Dictionary<string, WordPropertyInfo> publicGetters, Dictionary<string, WordPropertyInfo> publicCollections, IEnumerable<IStereoType> usedStereotypesInBookmarks, PropertyPredicate propertyFilter)
        {
            if (entityOrWrapperType == null)
            {
                throw new ArgumentNullException("entityOrWrapperType");
            }

            if (publicGetters == null)
            {
                throw new ArgumentNullException("publicGetters");
            }

            if (publicCollections == null)
            {
                throw new ArgumentNullException("publicCollections");
            }
            var forbiddenEntityTypes = GetForbiddenEntityTypes(session).ToList();

            foreach (var propertyInfo in entityOrWrapperType.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                var propertyType = propertyInfo.PropertyType;

                // string implements IEnumerable of char, so it must be tested first to count as a
                // scalar; byte[] is enumerable too and so reaches its own branch below.
                if (propertyType == typeof(string) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(propertyType))
                {
                    // Single entity
                    if (typeof(IDomainEntityWrapper).IsAssignableFrom(propertyType) ||
                        typeof(ILifecycle).IsAssignableFrom(propertyType))
                    {
                        ProcessEntityProperty(session, entityOrWrapperType, contextStereoType, propertyInfo, publicGetters, usedStereotypesInBookmarks, propertyFilter, forbiddenEntityTypes, propertyType);
                    }
                    else
                    {
                        ProcessStandardProperty(entityOrWrapperType, publicGetters, propertyFilter, propertyInfo);
                    }
                }
                else if (propertyType == typeof (byte[]))
                {
                    ProcessByteProperty(entityOrWrapperType, publicGetters, propertyFilter, propertyInfo);
                }
                else if (propertyType.IsGenericType) // Collection
                {
                    ProcessCollectionProperty(session, entityOrWrapperType, contextStereoType, publicCollections, usedStereotypesInBookmarks, propertyFilter, propertyInfo, propertyType, forbiddenEntityTypes);
                }
            }

            // Get calculated properties
            foreach (var calculatedQueryProperty in CalculatedQueryPropertyFactory.GetCalculatedQueryProperties(entityOrWrapperType))
            {
                ProcessCalculatedProperty(entityOrWrapperType, publicGetters, calculatedQueryProperty);
            }
        }

        /// <summary>
        /// Rejects, in order: a name already taken, a wrapper's own Instance property,
        /// IElement.DescribingDocument, and a forbidden type unless a bookmarked stereotype is that
        /// type's global stereotype or derives from it. The three artifact cases expand into one
        /// entry per allowed stereotype; if that fails (no context stereotype, or an exception),
        /// the property is dropped. Any other name yields one untyped entry.
        /// </summary>
        private static void ProcessEntityProperty(RiaSession session, Type entityOrWrapperType, IStereoType contextStereoType, System.Reflection.PropertyInfo propertyInfo, Dictionary<string, WordPropertyInfo> publicGetters, IEnumerable<IStereoType> usedStereotypesInBookmarks, PropertyPredicate propertyFilter, IList<string> forbiddenEntityTypes, Type propertyType)
        {
            if (publicGetters.ContainsKey(propertyInfo.Name))
            {
                return;
            }

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityOrWrapperType) && propertyInfo.Name == "Instance")
            {
                return;
            }

            if (IsDescribingDocumentProperty(propertyInfo))
            {
                return;
            }

            bool isForbidden = false;
            if (forbiddenEntityTypes.Contains(propertyType.FullName))
            {
                isForbidden = true;
                var stereoType = session.GetGlobalStereoTypeByType(propertyType);
                if (usedStereotypesInBookmarks.Any(s=>s.IsStereotypeOrSubStereotypeOf(stereoType)))
                {
                    isForbidden = false;
                }
            }

            if (isForbidden)
            {
                return;
            }

            // Only the artifact cases read this context, as the scope for stereotype availability.
            var contextElement = session.GetContextOrDefault();

            IDictionary<string, EntityPropertyInfo> entityPropertyInfos = new Dictionary<string, EntityPropertyInfo>();

            switch (propertyInfo.Name)
            {
                // Parent candidates come from the context stereotype's available artifact parents.
                // The client and parent relationships offer its relationship source stereotype,
                // and the server relationship its target stereotype.
                case "ArtifactParent":
                    {
                        if (ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (pk) => pk.GetAvailableArtifactParents(contextElement), entityPropertyInfos))
                        {
                            break;
                        }
                        return; // Continue to next property
                    }
                case "ArtifactRshipClient":
                case "ArtifactRshipParent":
                    {
                        if (ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (pk) => new List<IStereoType> { pk.RshipSourceStereoType }, entityPropertyInfos))
                        {
                            break;
                        }
                        return; // Continue to next property
                    }
                case "ArtifactRshipServer":
                    {
                        if (ProcessArtifactProperty(propertyInfo.Name, contextStereoType, (pk) => new List<IStereoType> { pk.RshipTargetStereotype }, entityPropertyInfos))
                        {
                            break;
                        }
                        return; // Continue to next property
                    }
                default:
                    entityPropertyInfos.Add(propertyInfo.Name, new EntityPropertyInfo(propertyInfo.Name, propertyInfo.Name, null));
                    break;
            }

            // An artifact expansion that succeeded but found no stereotypes leaves nothing to add.
            if (!entityPropertyInfos.Any())
            {
                return;
            }

            foreach (var entity in entityPropertyInfos)
            {
                AddPropertiesForEntityOrWrapperPropertyInfo(session, propertyInfo, entity.Value, publicGetters, propertyFilter);
            }
        }

        /// <summary>
        /// Registers one navigation getter and the getters reachable through it. The navigated type
        /// comes from the entry's stereotype when it has one, otherwise from the property's
        /// declared type, and must be a wrapper or an ILifecycle entity. When the declared type is
        /// the bare IDomainEntityWrapper interface, an attribute supplies the subtype name. That
        /// name serves both as the getter's type name and to resolve the concrete type to walk;
        /// without it nothing is added.
        /// </summary>
        private static void AddPropertiesForEntityOrWrapperPropertyInfo(RiaSession session, System.Reflection.PropertyInfo propertyInfo, EntityPropertyInfo entityPropertyInfo, Dictionary<string, WordPropertyInfo> publicGetters, PropertyPredicate propertyFilter)
        {
            if (propertyInfo == null)
                return;

            // Process the type of the property
            string navigationPropertyName = entityPropertyInfo.PropertyKey;

            // GetObjectifTypeType can yield null for a stereotype with no known type, which ends
            // processing below.
            Type navigationPropertyType = entityPropertyInfo.StereoType == null
                                    ? propertyInfo.PropertyType
                                    : entityPropertyInfo.StereoType.GetObjectifTypeType();

            if (navigationPropertyType == null)
            {
                return;
            }

            if (!typeof(IDomainEntityWrapper).IsAssignableFrom(navigationPropertyType) && !typeof(ILifecycle).IsAssignableFrom(navigationPropertyType))
            {
                return;
            }

            IStereoType navigationPropertyStereoType = entityPropertyInfo.StereoType;
            if (navigationPropertyStereoType == null)
            {
                // Falls back to the type's global stereotype, so FindDefaultProperties can still
                // add stereotype-defined fields under this navigation name. The lookup may leave
                // it null.
                IStereoTypeExtension.TryGetGlobalStereoTypeByType(session.GetNHibernateSession(), navigationPropertyType, out navigationPropertyStereoType);
            }

            if (typeof (IDomainEntityWrapper) == navigationPropertyType)
            {
                string subType = null;

                // SubsetsAttribute takes precedence. DomainElementPropertyAttribute is consulted
                // only without it and must carry a ReferenceType.
                var subsets = SubsetsAttribute.GetFromType(propertyInfo);

                if (subsets != null)
                {
                    subType = subsets.SubTypeName;
                }
                else
                {
                    var definition = DomainElementPropertyAttribute.GetFromType(propertyInfo);
                    if (definition == null || definition.ReferenceType == null)
                    {
                        return;
                    }
                    subType = definition.SubTypeName;
                }

                if (string.IsNullOrEmpty(subType))
                {
                    return;
                }

                if (typeof(IDomainEntityWrapper).IsAssignableFrom(navigationPropertyType) || typeof(IElement).IsAssignableFrom(navigationPropertyType))
                {
                    if (propertyFilter(navigationPropertyType, propertyInfo) && !publicGetters.ContainsKey(navigationPropertyName))
                    {
                        publicGetters.AddPublicGetter(navigationPropertyName, navigationPropertyName, subType, propertyInfo, entityPropertyInfo.StereoType);
                    }
                }

                // Re-points navigationPropertyType from the bare interface to the concrete subtype
                // so its properties can be walked. An unknown subtype name stops here, after the
                // getter itself was already registered.
                EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(subType, out navigationPropertyType);

                if (navigationPropertyType == null)
                {
                    return;
                }
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(navigationPropertyType) || typeof(IElement).IsAssignableFrom(navigationPropertyType))
            {
                if (propertyFilter(navigationPropertyType, propertyInfo) && !publicGetters.ContainsKey(navigationPropertyName))
                {
                    publicGetters.AddPublicGetter(navigationPropertyName, navigationPropertyName, navigationPropertyType.FullName, propertyInfo, entityPropertyInfo.StereoType);
                }                
            }

            // Add the properties of the navigation property (entity)
            AddSubProperties(session, propertyInfo, navigationPropertyName, entityPropertyInfo.StereoType, navigationPropertyType, navigationPropertyStereoType, publicGetters, propertyFilter);

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(navigationPropertyType))
            {
                var domainEntityWrapper = DomainEntityWrapperAttribute.GetFromType(navigationPropertyType);
                if (domainEntityWrapper == null || domainEntityWrapper.EntityType == null)
                {
                    return;
                }

                AddSubProperties(session, propertyInfo, navigationPropertyName, entityPropertyInfo.StereoType, domainEntityWrapper.EntityType, navigationPropertyStereoType, publicGetters, propertyFilter);
            }
        }

        /// <summary>
        /// Adds a scalar property under its bare name after four checks: the name is free, the
        /// filter passes, the name is not hidden (bare or "TypeName.Name"), and it is not an
        /// indexer. Example: "Visible" on a type named IStereoType is hidden, on any other type it
        /// is kept.
        /// </summary>
        private static void ProcessStandardProperty(Type entityOrWrapperType, Dictionary<string, WordPropertyInfo> publicGetters, PropertyPredicate propertyFilter, System.Reflection.PropertyInfo propertyInfo)
        {
            if (publicGetters.ContainsKey(propertyInfo.Name))
            {
                return;
            }

            if (!propertyFilter(entityOrWrapperType, propertyInfo))
            {
                return;
            }

            // Primitive type or (System.)String
            if (HiddenProperties.Contains(propertyInfo.Name) ||
                HiddenProperties.Contains(string.Format("{0}.{1}", entityOrWrapperType.Name, propertyInfo.Name)))
            {
                return;
            }

            // An indexed property needs arguments and cannot be read as a plain field.
            if (propertyInfo.GetIndexParameters().Length != 0)
            {
                // We do not support indexers
                return;
            }

            publicGetters.AddPublicGetter(propertyInfo.Name, propertyInfo.Name, string.Empty, propertyInfo);
        }

        /// <summary>
        /// Calculated properties bypass the property filter; only the taken-name and hidden-name
        /// checks apply.
        /// </summary>
        private static void ProcessCalculatedProperty(Type entityOrWrapperType, Dictionary<string, WordPropertyInfo> publicGetters, ICalculatedQueryProperty calculatedQueryProperty)
        {
            if (publicGetters.ContainsKey(calculatedQueryProperty.PropertyName))
            {
                return;
            }

            if (HiddenProperties.Contains(calculatedQueryProperty.PropertyName) ||
                HiddenProperties.Contains(string.Format("{0}.{1}", entityOrWrapperType.Name, calculatedQueryProperty.PropertyName)))
            {
                return;
            }

            publicGetters.AddPublicGetter(calculatedQueryProperty.PropertyName, calculatedQueryProperty.PropertyName, string.Empty, calculatedQueryProperty);

        }

        /// <summary>
        /// byte[] properties skip the hidden list; only the filter and the taken-name check apply.
        /// </summary>
        private static void ProcessByteProperty(Type entityOrWrapperType, Dictionary<string, WordPropertyInfo> publicGetters, PropertyPredicate propertyFilter, System.Reflection.PropertyInfo propertyInfo)
        {
            if (!propertyFilter(entityOrWrapperType, propertyInfo))
            {
                return;
            }

            if (publicGetters.ContainsKey(propertyInfo.Name))
            {
                return;
            }

            publicGetters.AddBytePublicGetter(propertyInfo);
        }

        /// <summary>
        /// Adds collection entries for a generic property with exactly one type argument, where
        /// both the owning type and the item type are wrappers or elements, so a List&lt;string&gt;
        /// is ignored. Forbidden item types get the same bookmark exemption as single entities. The
        /// artifact collections expand into one entry per stereotype.
        /// </summary>
        private static void ProcessCollectionProperty(RiaSession session, Type entityOrWrapperType, IStereoType contextStereoType, Dictionary<string, WordPropertyInfo> publicCollections, IEnumerable<IStereoType> usedStereotypesInBookmarks, PropertyPredicate propertyFilter, System.Reflection.PropertyInfo propertyInfo, Type propertyType, IList<string> forbiddenEntityTypes)
        {
            if (!propertyFilter(entityOrWrapperType, propertyInfo))
            {
                return;
            }

            var collectionItemTypes = propertyType.GetGenericArguments();
            if (collectionItemTypes.Length != 1)
            {
                return;
            }

            Type collectionItemType = collectionItemTypes[0];
            string collectionItemTypeName = collectionItemType.FullName;

            // Collections on types that are neither wrappers nor elements, or whose items are
            // neither, are not offered.
            if (!IsDomainEntityWrapperOrElement(entityOrWrapperType) || !IsDomainEntityWrapperOrElement(collectionItemType))
            {
                return;
            }

            if (forbiddenEntityTypes.Contains(collectionItemTypeName))
            {
                bool forbidden = true;
                var stereoType = session.GetGlobalStereoTypeByType(collectionItemType);
                if (usedStereotypesInBookmarks.Any(s => s.IsStereotypeOrSubStereotypeOf(stereoType)))
                {
                    forbidden = false;
                }

                if (forbidden)
                {
                    return;
                }
            }

            var contextElement = session.GetContextOrDefault();

            var collectionPropertyEntries = new Dictionary<string, EntityPropertyInfo>();

            // Artifacts use the context stereotype's available children. ArtifactRelationships and
            // ServerArtifactRelationships use the server stereotypes reachable from it,
            // ClientArtifactRelationships the client ones.
            switch (propertyInfo.Name)
            {
                case "Artifacts":
                    {
                        if (ProcessArtifactProperty(propertyInfo.Name, contextStereoType, pk => pk.GetAvailableArtifactChildren(contextElement), collectionPropertyEntries))
                        {
                            break;
                        }
                        return; // Continue to next property
                    }
                case "ArtifactRelationships":
                case "ServerArtifactRelationships":
                    {
                        if (ProcessArtifactProperty(propertyInfo.Name, contextStereoType, pk => GetAvailableArtifactServers(pk, contextElement), collectionPropertyEntries))
                        {
                            break;
                        }
                        return; // Continue to next property
                    }
                case "ClientArtifactRelationships":
                    {
                        if (ProcessArtifactProperty(propertyInfo.Name, contextStereoType, pk => GetAvailableArtifactClients(pk, contextElement), collectionPropertyEntries))
                        {
                            break;
                        }
                        return; // Continue to next property
                    }
                default:
                    collectionPropertyEntries.Add(propertyInfo.Name, new EntityPropertyInfo(propertyInfo.Name, propertyInfo.Name, null));
                    break;
            }

            if (!collectionPropertyEntries.Any())
            {
                return;
            }
            foreach (var collectionPropertyEntry in collectionPropertyEntries)
            {
                if (collectionPropertyEntry.Key == null)
                {
                    continue;
                }

                if (publicCollections.ContainsKey(collectionPropertyEntry.Key))
                {
                    continue;
                }

                if (collectionPropertyEntry.Value == null)
                {
                    continue;
                }
                // For an untyped IDomainEntityWrapper item, the real item type name must come from
                // a SubsetsAttribute, or else from an InverseDomainElementPropertyAttribute.
                // Without a non-blank subtype name the entry is skipped.
                if (typeof(IDomainEntityWrapper) == collectionItemType)
                {
                    var subset = SubsetsAttribute.GetFromType(propertyInfo);
                    if (subset != null)
                    {
                        collectionItemTypeName = subset.SubTypeName;
                        if (string.IsNullOrEmpty(collectionItemTypeName))
                            continue;
                    }
                    else
                    {
                        var attr = InverseDomainElementPropertyAttribute.GetFromType(propertyInfo);
                        if (attr == null || string.IsNullOrEmpty(attr.SubTypeName))
                            continue;
                        else
                        {
                            collectionItemTypeName = attr.SubTypeName;
                        }
                    }

                    if(string.IsNullOrWhiteSpace(collectionItemTypeName))
                        continue;
                }

                // The key is the item type's full name, extended with "/StereoName" for
                // stereotype-specific entries. Example: item type T with stereotype "Component"
                // gives "T/Component", so the per-stereotype entries of one item type stay apart.
                var keyName = collectionItemTypeName;
                if (collectionPropertyEntry.Value != null && collectionPropertyEntry.Value.StereoType != null)
                {
                    keyName = string.Format("{0}/{1}", collectionItemTypeName, collectionPropertyEntry.Value.StereoType.Name);
                }

                publicCollections.AddPublicCollection(propertyInfo.DeclaringType, collectionPropertyEntry.Value, keyName);
            }   
        }

        /// <summary>
        /// True for wrappers and model elements, the two kinds whose properties are walked further.
        /// </summary>
        private static bool IsDomainEntityWrapperOrElement(Type contextType)
        {
            return typeof(IDomainEntityWrapper).IsAssignableFrom(contextType) ||
                   typeof(IElement).IsAssignableFrom(contextType);
        }

        /// <summary>
        /// Adds one entry per stereotype from the callback, keyed "{StereoName} ({propertyName})",
        /// e.g. "Component (ArtifactParent)". The property name is kept for reading the value and
        /// the stereotype for typing it. Returns false when the context stereotype or callback is
        /// missing, or when anything throws, including Add on two stereotypes with the same name.
        /// Entries added before such an exception stay in the dictionary.
        /// </summary>
        private static bool ProcessArtifactProperty(string propertyName, IStereoType contextStereoType, Func<IStereoType, IList<IStereoType>> getStereoTypeFunction, IDictionary<string, EntityPropertyInfo> propertyNames)
        {
            if (contextStereoType == null || getStereoTypeFunction == null)
            {
                return false;
            }

            try
            {
                var stereoTypeExtensions = getStereoTypeFunction(contextStereoType);
                foreach (var stereoTypeExtension in stereoTypeExtensions)
                {
                    string entityKey = string.Format("{0} ({1})", stereoTypeExtension.Name, propertyName);
                    propertyNames.Add(string.Format("{0} ({1})", stereoTypeExtension.Name, propertyName), new EntityPropertyInfo(entityKey, propertyName, stereoTypeExtension));
                }

                return true;
            }
            catch (Exception)
            {
                // Do nothing
            }

            return false;
        }

        /// <summary>
        /// Adds the scalar and byte[] properties of a navigated type under dotted names such as
        /// "Owner.Name", each linked to a NavigationPropertyInfo for the step. Entity-valued and
        /// hidden children are skipped here; byte[] children bypass the hidden check. CurrentState
        /// and StereoType are followed one level further. Finally the navigated stereotype's
        /// defined properties are added under the same prefix.
        /// </summary>
        private static void AddSubProperties(RiaSession session, System.Reflection.PropertyInfo navigationProperty, string navigationPropertyName, IStereoType navigationPropertyStereoType, Type entityOrWrapperType, IStereoType contextStereoType, Dictionary<string, WordPropertyInfo> publicGetters, PropertyPredicate propertyFilter)
        {
            if (navigationProperty == null || entityOrWrapperType == null || publicGetters == null)
            {
                return;
            }

            var parent = new NavigationPropertyInfo(navigationProperty, navigationPropertyStereoType, navigationPropertyName, navigationPropertyName);

            foreach (var childPropertyInfo in entityOrWrapperType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                var childPropertyType = childPropertyInfo.PropertyType;
                string publicGetterName = string.Format("{0}.{1}", navigationPropertyName, childPropertyInfo.Name);

                if (!propertyFilter(entityOrWrapperType, childPropertyInfo) || publicGetters.ContainsKey(publicGetterName))
                {
                    continue;
                }

                if (childPropertyType == typeof(string) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(childPropertyType)) // Primitive type or (System.)String
                {
                    if (!typeof(IDomainEntityWrapper).IsAssignableFrom(childPropertyType) &&
                        !typeof(ILifecycle).IsAssignableFrom(childPropertyType) &&
                        !HiddenProperties.Contains(childPropertyInfo.Name) &&
                        !HiddenProperties.Contains(string.Format("{0}.{1}", entityOrWrapperType.Name, childPropertyInfo.Name)))
                    {
                        publicGetters.AddPublicGetter(childPropertyInfo.Name, publicGetterName, string.Empty, childPropertyInfo, parent);
                    }
                }
                else if (childPropertyType == typeof(byte[]))
                {
                    publicGetters.AddBytePublicGetter(childPropertyInfo.Name, publicGetterName, childPropertyInfo, parent);
                }
            }

            AddAdditionalNavigationProperties(session, navigationProperty, parent, navigationPropertyName, publicGetters, propertyFilter);

            FindDefaultProperties(session, contextStereoType, publicGetters, parent);
        }

        /// <summary>
        /// Follows CurrentState and StereoType, looked up on IElement by reflection, for
        /// navigations whose declared type is an element or wrapper but not an IStateElement.
        /// Either one is skipped if IElement has no such property.
        /// </summary>
        private static void AddAdditionalNavigationProperties(RiaSession session, System.Reflection.PropertyInfo parentNavigationProperty, NavigationPropertyInfo parentNavigationPropertyInfo, string navigationPropertyName, Dictionary<string, WordPropertyInfo> publicGetters, PropertyPredicate propertyFilter)
        {
            if (typeof (IStateElement).IsAssignableFrom(parentNavigationProperty.PropertyType))
            {
                return;
            }

            if (!typeof (IElement).IsAssignableFrom(parentNavigationProperty.PropertyType) && !typeof (IDomainEntityWrapper).IsAssignableFrom(parentNavigationProperty.PropertyType))
            {
                return;
            }

            var currentStateProperty = typeof (IElement).GetProperty("CurrentState");
            if (currentStateProperty != null)
            {
                AddAdditionalNavigationProperty(session, currentStateProperty, parentNavigationPropertyInfo, navigationPropertyName, publicGetters, propertyFilter);
            }

            var stereotypeProperty = typeof (IElement).GetProperty("StereoType");
            if (stereotypeProperty != null)
            {
                AddAdditionalNavigationProperty(session, stereotypeProperty, parentNavigationPropertyInfo, navigationPropertyName, publicGetters, propertyFilter);
            }
        }

        /// <summary>
        /// Adds the scalar and byte[] properties of an ILifecycle-typed child under names like
        /// "Owner.CurrentState.Name". Each carries a two-step parent chain: the outer navigation,
        /// then this child. The filter receives the child's declaring type, and the hidden check
        /// uses the grandchild's declaring type name.
        /// </summary>
        private static void AddAdditionalNavigationProperty(RiaSession session, System.Reflection.PropertyInfo childPropertyInfo, NavigationPropertyInfo parentNavigationPropertyInfo, string parentNavigationPropertyName, Dictionary<string, WordPropertyInfo> publicGetters, PropertyPredicate propertyFilter)
        {
            if (childPropertyInfo.PropertyType == null || !typeof(ILifecycle).IsAssignableFrom(childPropertyInfo.PropertyType))
            {
                return;
            }

            var parentPropertyName = string.Format("{0}.{1}", parentNavigationPropertyName, childPropertyInfo.Name);

            var navigationPropertyInfo = new NavigationPropertyInfo(childPropertyInfo, null, childPropertyInfo.Name, childPropertyInfo.Name);

            foreach (var grandChildPropertyInfo in childPropertyInfo.PropertyType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                var grandChildPropertyType = grandChildPropertyInfo.PropertyType;
                var publicGetterName = string.Format("{0}.{1}", parentPropertyName, grandChildPropertyInfo.Name);

                if (propertyFilter(childPropertyInfo.DeclaringType, grandChildPropertyInfo) && !publicGetters.ContainsKey(publicGetterName))
                {
                    if (grandChildPropertyType == typeof(string) || !typeof(System.Collections.IEnumerable).IsAssignableFrom(grandChildPropertyType))
                    {
                        // Primitive type or (System.)String
                        if (!typeof(IDomainEntityWrapper).IsAssignableFrom(grandChildPropertyType) &&
                            !typeof(ILifecycle).IsAssignableFrom(grandChildPropertyType) &&
                            !HiddenProperties.Contains(grandChildPropertyInfo.Name) &&
                            grandChildPropertyInfo.DeclaringType != null &&
                            !HiddenProperties.Contains(string.Format("{0}.{1}", grandChildPropertyInfo.DeclaringType.Name, grandChildPropertyInfo.Name)))
                        {
                            IList<NavigationPropertyInfo> parents = new List<NavigationPropertyInfo> { parentNavigationPropertyInfo, navigationPropertyInfo };
                            publicGetters.AddPublicNavigationGetter(grandChildPropertyInfo.Name, publicGetterName, string.Empty, grandChildPropertyInfo, parents);
                        }
                    }
                    else if (grandChildPropertyType == typeof(byte[]))
                    {
                        IList<NavigationPropertyInfo> parents = new List<NavigationPropertyInfo> { parentNavigationPropertyInfo, navigationPropertyInfo };

                        publicGetters.AddBytePublicNavigationGetter(grandChildPropertyInfo.Name, publicGetterName, grandChildPropertyInfo, parents);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the property types actually present on the document's context element, then the
        /// defaults of that element's stereotype. Without a context element, only the defaults of
        /// the document's context stereotype are added.
        /// </summary>
        private static void FindUserDefinedProperties(RiaSession session, Document document, Dictionary<string, WordPropertyInfo> publicGetters)
        {
            if (document == null)
            {
                return;
            }

            if (document.ContextElement != null)
            {
                foreach (var property in document.ContextElement.AllProperties)
                {
                    AddPropertyType(publicGetters, property.PropertyType.Name, property.PropertyType.Name, property.PropertyType, null);
                }

                FindDefaultProperties(session, document.ContextElement.StereoType, publicGetters, null);
            }
            else if (document.ContextStereoType != null)
            {
                FindDefaultProperties(session, document.ContextStereoType, publicGetters, null);
            }
        }

        /// <summary>
        /// Collects property types from the stereotype and all its sub-stereotypes in the session
        /// context. Keys are bare names at top level, or "Nav.Name" below a navigation. A key that
        /// is already present, from reflection or an earlier stereotype, is left alone, so the
        /// first definition seen wins.
        /// </summary>
        private static void FindDefaultProperties(RiaSession session, IStereoType contextStereoType, Dictionary<string, WordPropertyInfo> publicGetters, NavigationPropertyInfo navigationPropertyInfo)
        {
            if (contextStereoType == null)
            {
                return;
            }

            foreach (var propertyType in
                contextStereoType.GetStereoTypeWithAllSubStereoTypes(session, session.GetContext()).SelectMany(s => s.GetPropertyTypes(session.GetContext())))
            {
                string propertyTypeName = propertyType.Name;

                var propertyTypeNameKey = navigationPropertyInfo == null
                                              ? propertyType.Name
                                              : string.Format("{0}.{1}", navigationPropertyInfo.PropertyName, propertyType.Name);
                WordPropertyInfo existingWordPropertyInfo;
                if (!publicGetters.TryGetValue(propertyTypeNameKey, out existingWordPropertyInfo))
                {
                    AddPropertyType(publicGetters, propertyTypeName, propertyTypeNameKey, propertyType, navigationPropertyInfo);
                }
            }
        }

        /// <summary>
        /// Hidden names are skipped. Property types of the six listed kinds (string, enum, record
        /// instance, byte array, date-time, numeric) go through AddBytePublicGetter with the
        /// property type itself. Every other kind goes through AddPublicGetter with no
        /// PropertyInfo.
        /// </summary>
        private static void AddPropertyType(Dictionary<string, WordPropertyInfo> publicGetters, string propertyTypeName, string propertyTypeKey, IPropertyType propertyType, NavigationPropertyInfo navigationPropertyInfo)
        {
            if (publicGetters.ContainsKey(propertyTypeName) || HiddenProperties.Contains(propertyType.Name))
            {
                return;
            }

            if (propertyType.Type != PropertyTypeType.PTT_STRINGPROPERTY && propertyType.Type != PropertyTypeType.PTT_ENUMPROPERTY &&
                propertyType.Type != PropertyTypeType.PTT_RECORDINSTANCEPROPERTY && propertyType.Type != PropertyTypeType.PTT_BYTEARRAYPROPERTY &&
                propertyType.Type != PropertyTypeType.PTT_DATETIMEPROPERTY && propertyType.Type != PropertyTypeType.PTT_NUMERICPROPERTY)
            {
                publicGetters.AddPublicGetter(propertyTypeName, propertyTypeKey, string.Empty, null, navigationPropertyInfo);
                return;
            }

            publicGetters.AddBytePublicGetter(propertyType, propertyTypeName, navigationPropertyInfo);
        }

        /// <summary>
        /// Offers collections returned by "Get..." extension methods of the context type and, for a
        /// wrapper, of its wrapped entity type. Only methods returning a generic type with exactly
        /// one type argument count. The entry name drops "Get" and gains a trailing space:
        /// GetSubElements returning IList&lt;IElement&gt; gives "SubElements ", typed by IElement's
        /// full name.
        /// </summary>
        private static void FindWrapperExtensions(RiaSession session, Type contextType, Dictionary<string, WordPropertyInfo> publicCollections)
        {
            Type entityType = null;
            Type wrapperType = contextType;

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                var attr = DomainEntityWrapperAttribute.GetFromType(contextType);

                // A wrapper without a usable DomainEntityWrapperAttribute contributes no
                // extensions at all.
                if (attr?.EntityType == null)
                {
                    return;
                }

                // For a wrapper, both types are collected into one map. For any other type,
                // entityType stays null and the first collector call receives null.
                entityType = contextType;
                wrapperType = attr?.EntityType;
            }

            var extensions = new Dictionary<string, CoreComponent.CoreServices.MetamodelServices.PropertyInfos.EntityPropertyInfo>();

            EntityPropertyInfoCollector.CollectWrapperOrEntityExtensions(session, entityType, extensions);
            EntityPropertyInfoCollector.CollectWrapperOrEntityExtensions(session, wrapperType, extensions);

            // Get extension properties of wrapper or entity type
            foreach (var extension in extensions.Values)
            {
                var extensionMethod = extension.ContextExtensionMethodInfo;
                if (extensionMethod == null)
                {
                    continue;
                }

                // Check if extension method returns generic IList, Get prefix is from the Wrapped Entities
                if (!extensionMethod.Name.StartsWith("Get"))
                {
                    continue;
                }

                var returnType = extensionMethod.ReturnType;
                if (!returnType.IsGenericType)
                {
                    continue;
                }

                var collectionItemTypes = returnType.GetGenericArguments();
                if (collectionItemTypes.Length != 1)
                {
                    continue;
                }

                var methodName = extensionMethod.Name.Substring(3).Trim() + " ";
                publicCollections.AddPublicCollection(contextType, new EntityPropertyInfo(methodName, methodName, null), collectionItemTypes[0].FullName);
            }
        }

        /// <summary>
        /// Stores a new checksum when the first input view data carries one, brings the template's
        /// references in line with the bookmarks in its stored content, and returns refreshed
        /// content view data. The previous bookmark-to-target maps are used only when the input is
        /// an InsertDocumentTemplateDialogData. Otherwise they are null, and targets resolve from
        /// the ids in the bookmarks alone.
        /// </summary>
        public ViewData UpdateDocumentTemplateReferenceBookmarks(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            var documentTemplate = contextEntity as DocumentTemplate;
            if (documentTemplate == null)
            {
                throw new Exception("contextEntity in UpdateReferenceBookmarks is not a DocumentTemplate");
            }

            string checksum = null;

            var viewData = inputViewDatas.FirstOrDefault();
            var documentTemplateContentViewData = viewData as InsertDocumentTemplateDialogData;
            if (documentTemplateContentViewData != null)
            {
                checksum = documentTemplateContentViewData.CalculatedChecksum;
            }
            else
            {
                // Null input or an unrelated view data type leaves checksum null, so the stored
                // checksum is kept.
                checksum = (viewData as DocumentTemplateContentViewData)?.CalculatedChecksum;
            }

            if (checksum != null)
            {
                documentTemplate.Checksum = checksum;
            }

            UpdateReferenceBookmarks(session, session.GetProject(), documentTemplate, documentTemplateContentViewData?.ExistingBookmarks, documentTemplateContentViewData?.ExistingQueryInstances, documentTemplateContentViewData?.ExistingDashBoardItems);

            return ViewDataServiceFactory.QueryViewData<DocumentTemplateContentViewData>(session, contextEntity as DocumentTemplate, 0);
        }

        /// <summary>
        /// Document counterpart of the template handler: the checksum comes from
        /// InsertDocumentDialogData or DocumentContentViewData, and the old maps only from the
        /// dialog data.
        /// </summary>
        public ViewData UpdateDocumentReferenceBookmarks(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            var document = contextEntity as Document;
            if (document == null)
            {
                throw new Exception("contextEntity in UpdateReferenceBookmarks is not a Document");
            }

            string checksum = null;

            var viewData = inputViewDatas.FirstOrDefault();
            var insertDocumentDialogData = viewData as InsertDocumentDialogData;
            if (insertDocumentDialogData != null)
            {
                checksum = insertDocumentDialogData.CalculatedChecksum;
            }
            else
            {
                checksum = (viewData as DocumentContentViewData)?.CalculatedChecksum;
            }

            if (checksum != null)
            {
                document.Checksum = checksum;
            }

            UpdateReferenceBookmarks(session, session.GetProject(), document, insertDocumentDialogData?.ExistingBookmarks, insertDocumentDialogData?.ExistingQueryInstances, insertDocumentDialogData?.ExistingDashBoardItems);

            return ViewDataServiceFactory.QueryViewData<DocumentContentViewData>(session, contextEntity as Document, 0);
        }

        /// <summary>
        /// Brings the template's child references in line with the bookmarks in its content. A
        /// bookmark with a valid target id keeps or creates the reference of the same name. A new
        /// reference gets the DependsRelationship stereotype and a target that must resolve, or the
        /// method throws. An existing reference is retargeted only when the id changed and the new
        /// target exists in the project. References whose bookmark is gone are removed at the end.
        /// </summary>
        private static void UpdateReferenceBookmarks(
            RiaSession session, 
            Project project, 
            DocumentTemplate documentTemplate, 
            Dictionary<string, string> oldTemplateBookmarksMapping, 
            Dictionary<string, string> oldQueryBookmarksMapping,
            Dictionary<string, string> oldDashBoardItemBookmarksMapping)
        {
            var dependsRelationship = project.GetStereoTypeByName(session, "DependsRelationship");
            var existingDocumentTemplateReferences = documentTemplate.ChildDocumentTemplateReferences;
            var foundBookmarkNames = new List<string>();

            foreach (var bookmark in GetBookmarks(documentTemplate))
            {
                var bookmarkVariable = bookmark;
                // Each bookmark value is an XML fragment. XElement.Parse throws on malformed
                // content, which aborts the whole update.
                var bookmarkElement = XElement.Parse(bookmark.Value);

                Guid referencedTemplateUuid;
                string queryId;
                string dashBoardItemId;
                if (TryGetBookmarkReferenceIds(bookmarkElement, out referencedTemplateUuid, out queryId, out dashBoardItemId))
                {
                    // Recorded before any continue below, so a reference kept unchanged is not
                    // removed by the final sweep.
                    foundBookmarkNames.Add(bookmarkVariable.Key);
                    
                    var templateReference = existingDocumentTemplateReferences.FirstOrDefault(tr => tr.BookmarkName == bookmarkVariable.Key);
                    if (templateReference == null)
                    {
                        templateReference = new DocumentTemplateReference();
                        templateReference.Owner = documentTemplate;
                        templateReference.ParentTemplate = documentTemplate;
                        templateReference.BookmarkName = bookmarkVariable.Key;
                        templateReference.Name = bookmarkVariable.Key;
                        templateReference.StereoType = dependsRelationship;

                        if (referencedTemplateUuid != Guid.Empty)
                        {
                            var referencedTemplate = GetBookmarkReferencedDocumentTemplate(session, project, bookmarkElement, bookmarkVariable.Key, oldTemplateBookmarksMapping, referencedTemplateUuid);
                            templateReference.ChildTemplate = referencedTemplate;
                        }
                        else if (!string.IsNullOrWhiteSpace(queryId))
                        {
                            // For a new reference, the bookmarkKind attribute chooses between
                            // hierarchical and flat query. For an existing one, the query type
                            // already set on it decides.
                            var bookmarkKind = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND)?.Value;
                            if (string.IsNullOrEmpty(bookmarkKind))
                            {
                                throw new Exception("bookmarkElement does not have a bookmarkKind attribute");
                            }

                            // Any kind other than "HierarchicalQuery" resolves as a flat query
                            // instance.
                            if (bookmarkKind == "HierarchicalQuery")
                            {
                                var sourceHierarchicalQuery = GetBookmarkReferencedHierarchicalQuery(session, project, bookmarkElement, bookmarkVariable.Key, oldQueryBookmarksMapping, queryId);
                                templateReference.HierarchicalQuery = sourceHierarchicalQuery;
                            }
                            else
                            {
                                var sourceQueryInstance = GetBookmarkReferencedQueryInstance(session, project, bookmarkElement, bookmarkVariable.Key, oldQueryBookmarksMapping, queryId);
                                templateReference.QueryInstance = sourceQueryInstance;
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(dashBoardItemId))
                        {
                            var sourceDashBoardItem = GetBookmarkReferencedDashBoardItem(session, project, bookmarkElement, bookmarkVariable.Key, oldDashBoardItemBookmarksMapping, dashBoardItemId);
                            templateReference.ReferencedContentElement = sourceDashBoardItem;
                        }                        
                    }
                    else
                    {
                        if (referencedTemplateUuid != Guid.Empty)
                        {
                            // Same target means nothing to save. An unknown new target keeps the
                            // old reference instead of failing.
                            if (templateReference.ChildTemplate?.Uuid == referencedTemplateUuid)
                            {
                                continue;
                            }

                            DocumentTemplate referencedTemplate;
                            if (!TryGetDocumentTemplate(session, project, referencedTemplateUuid, out referencedTemplate))
                            {
                                continue;
                            }

                            templateReference.ChildTemplate = referencedTemplate;
                        }
                        else if (!string.IsNullOrWhiteSpace(queryId))
                        {
                            // An existing hierarchical reference stays hierarchical: the new id is
                            // looked up among hierarchical queries only.
                            if (templateReference.HierarchicalQuery != null)
                            {
                                if (templateReference.HierarchicalQuery.Id.ToString() == queryId)
                                {
                                    continue;
                                }

                                HierarchicalQuery referencedHierarchicalQuery;
                                if (!TryGetHierarchicalQuery(session, project, queryId, out referencedHierarchicalQuery))
                                {
                                    continue;
                                }
                                templateReference.HierarchicalQuery = referencedHierarchicalQuery;
                            }
                            else
                            {
                                if (templateReference.QueryInstance?.Id.ToString() == queryId)
                                {
                                    continue;
                                }

                                QueryInstance referencedQueryInstance;
                                if (!TryGetQueryInstance(session, project, queryId, out referencedQueryInstance))
                                {
                                    continue;
                                }
                                templateReference.QueryInstance = referencedQueryInstance;
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(dashBoardItemId))
                        {
                            if (templateReference.ReferencedContentElement?.Id.ToString() == dashBoardItemId)
                            {
                                continue;
                            }

                            IElement referencedDashBoardItem;
                            if (!TryGetDashBoardItem(session, project, dashBoardItemId, out referencedDashBoardItem))
                            {
                                continue;
                            }

                            templateReference.ReferencedContentElement = referencedDashBoardItem;
                        }
                    }

                    // Reached for new and for retargeted references; unchanged ones skipped it
                    // through continue.
                    session.SaveOrUpdate(templateReference);
                }
            }

            // Removes references whose bookmark name was not found in the content, including
            // bookmarks now rejected by TryGetBookmarkReferenceIds.
            foreach (var templateReferenceToDelete in existingDocumentTemplateReferences.Where(tr => !foundBookmarkNames.Contains(tr.BookmarkName)))
            {
                templateReferenceToDelete.Remove();
            }
        }
        
        /// <summary>
        /// Extracts at most one target id, chosen by which element exists: template id, then query
        /// instance id (or hierarchical query id when that is absent), then dashboard item id.
        /// Returns false when every present element is empty, when the template id cannot be parsed
        /// or parses to Guid.Empty, or when the chosen element is empty. Example: a bookmark
        /// holding only a query element "17" yields queryId "17" and true.
        /// </summary>
        private static bool TryGetBookmarkReferenceIds(XElement bookmarkElement, out Guid referencedTemplateUuid, out string queryId, out string dashBoardItemId)
        {
            referencedTemplateUuid = Guid.Empty;
            queryId = string.Empty;
            dashBoardItemId = string.Empty;
            var templateIdElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_TEMPLATE_ID);
            var dashBoardItemIdElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_DASHBOARD_ITEM_ENTITYID);
            var queryInstanceIdElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_QUERY_INSTANCE_ENTITYID) ?? bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_HIERARCHICAL_QUERY_ENTITYID);

            if ((templateIdElement == null || string.IsNullOrEmpty(templateIdElement.Value)) 
                && (queryInstanceIdElement == null || string.IsNullOrEmpty(queryInstanceIdElement.Value))
                && (dashBoardItemIdElement == null || string.IsNullOrEmpty(dashBoardItemIdElement.Value)))
            {
                return false;
            }

            if (templateIdElement != null)
            {
                try
                {
                    referencedTemplateUuid = new Guid(templateIdElement.Value);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else if (queryInstanceIdElement != null)
            {
                queryId = queryInstanceIdElement.Value;
            }
            else if (dashBoardItemIdElement != null)
            {
                dashBoardItemId = dashBoardItemIdElement.Value;
            }

            if (templateIdElement != null && referencedTemplateUuid == Guid.Empty)
            {
                return false;
            }

            if (queryInstanceIdElement != null && string.IsNullOrEmpty(queryId))
            {
                return false;
            }

            if (dashBoardItemIdElement != null && string.IsNullOrEmpty(dashBoardItemId))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries the uuid in the bookmark first, then the uuid remembered for this bookmark name in
        /// the old map; new Guid throws if that remembered value is not a Guid string. On failure
        /// throws "_MESSAGE_|OfficeCoreServices_Exceptions_TemplateNotFound|{name}", naming the
        /// bookmark by its name attribute, or by the uuid when the attribute is missing.
        /// </summary>
        private static DocumentTemplate GetBookmarkReferencedDocumentTemplate(RiaSession session, Project project, XElement bookmarkElement, string bookmarkName, Dictionary<string, string> oldTemplateBookmarksMapping, Guid referencedTemplateUuid)
        {
            DocumentTemplate referencedTemplate;
            if (!TryGetDocumentTemplate(session, project, referencedTemplateUuid, out referencedTemplate))
            {
                string oldReferencedTemplateUuid;
                if (oldTemplateBookmarksMapping != null && oldTemplateBookmarksMapping.TryGetValue(bookmarkName, out oldReferencedTemplateUuid))
                {
                    TryGetDocumentTemplate(session, project, new Guid(oldReferencedTemplateUuid), out referencedTemplate);
                }
            }

            if (referencedTemplate == null)
            {
                string bookmarkNameVariable = referencedTemplateUuid.ToString();
                try
                {
                    // A missing attribute makes .Value throw, and the fallback name is kept.
                    bookmarkNameVariable = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME).Value;
                }
                catch
                {
                    // ignored
                }

                throw new Exception(string.Format("_MESSAGE_|OfficeCoreServices_Exceptions_TemplateNotFound|{0}", bookmarkNameVariable));
            }

            return referencedTemplate;
        }

        /// <summary>
        /// Unlike the template lookup, the id remembered in the old map is tried first, and the
        /// bookmark's own id only if that fails. Without an old entry, only the bookmark's id is
        /// tried. Not found throws the QueryNotFound message key, with the bookmark's name
        /// attribute or else the bookmark key.
        /// </summary>
        private static QueryInstance GetBookmarkReferencedQueryInstance(RiaSession session, Project project, XElement bookmarkElement, string bookmarkName, Dictionary<string, string> oldQueryInstanceBookmarksMapping, string queryInstanceId)
        {
            QueryInstance sourceQueryInstance = null;
            string oldQueryInstanceId;
            if (oldQueryInstanceBookmarksMapping != null && oldQueryInstanceBookmarksMapping.TryGetValue(bookmarkName, out oldQueryInstanceId))
            {
                if (!TryGetQueryInstance(session, project, oldQueryInstanceId, out sourceQueryInstance))
                {
                    TryGetQueryInstance(session, project, queryInstanceId, out sourceQueryInstance);
                }
            }
            else
            {
                TryGetQueryInstance(session, project, queryInstanceId, out sourceQueryInstance);
            }

            if (sourceQueryInstance == null)
            {
                string bookmarkNameVariable = bookmarkName;
                try
                {
                    bookmarkNameVariable = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME).Value;
                }
                catch
                {
                    // ignored
                }

                throw new Exception(string.Format("_MESSAGE_|OfficeCoreServices_Exceptions_QueryNotFound|{0}", bookmarkNameVariable));
            }

            return sourceQueryInstance;
        }

        /// <summary>
        /// Same lookup order and error as the flat query lookup, resolving hierarchical queries.
        /// </summary>
        private static HierarchicalQuery GetBookmarkReferencedHierarchicalQuery(RiaSession session, Project project, XElement bookmarkElement, string bookmarkName, Dictionary<string, string> oldHierarchicalQueryBookmarksMapping, string hierarchicalQueryId)
        {
            HierarchicalQuery sourceHierarchicalQuery = null;
            string oldHierarchicalQueryId;
            if (oldHierarchicalQueryBookmarksMapping != null && oldHierarchicalQueryBookmarksMapping.TryGetValue(bookmarkName, out oldHierarchicalQueryId))
            {
                if (!TryGetHierarchicalQuery(session, project, oldHierarchicalQueryId, out sourceHierarchicalQuery))
                {
                    TryGetHierarchicalQuery(session, project, hierarchicalQueryId, out sourceHierarchicalQuery);
                }
            }
            else
            {
                TryGetHierarchicalQuery(session, project, hierarchicalQueryId, out sourceHierarchicalQuery);
            }

            if (sourceHierarchicalQuery == null)
            {
                string bookmarkNameVariable = bookmarkName;
                try
                {
                    bookmarkNameVariable = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME).Value;
                }
                catch
                {
                    // ignored
                }

                throw new Exception(string.Format("_MESSAGE_|OfficeCoreServices_Exceptions_QueryNotFound|{0}", bookmarkNameVariable));
            }

            return sourceHierarchicalQuery;
        }

        /// <summary>
        /// Same lookup order as the query lookups; not found throws the DashBoardItemNotFound
        /// message key.
        /// </summary>
        private static IElement GetBookmarkReferencedDashBoardItem(RiaSession session, Project project, XElement bookmarkElement, string bookmarkName, Dictionary<string, string> oldDashBoardItemBookmarksMapping, string dashBoardItemId)
        {
            IElement sourceDashBoardItem = null;
            string oldDashBoardItemId;
            if (oldDashBoardItemBookmarksMapping != null && oldDashBoardItemBookmarksMapping.TryGetValue(bookmarkName, out oldDashBoardItemId))
            {
                if (!TryGetDashBoardItem(session, project, oldDashBoardItemId, out sourceDashBoardItem))
                {
                    TryGetDashBoardItem(session, project, dashBoardItemId, out sourceDashBoardItem);
                }
            }
            else
            {
                TryGetDashBoardItem(session, project, dashBoardItemId, out sourceDashBoardItem);
            }

            if (sourceDashBoardItem == null)
            {
                string bookmarkNameVariable = bookmarkName;
                try
                {
                    bookmarkNameVariable = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME).Value;
                }
                catch
                {
                    // ignored
                }

                throw new Exception(string.Format("_MESSAGE_|OfficeCoreServices_Exceptions_DashBoardItemNotFound|{0}", bookmarkNameVariable));
            }

            return sourceDashBoardItem;
        }

        /// <summary>
        /// A Uuid may match templates in several projects. Only a template in the given project is
        /// accepted, the first such in list order.
        /// </summary>
        private static bool TryGetDocumentTemplate(RiaSession session, Project project, Guid templateGuid, out DocumentTemplate referencedTemplate)
        {
            var dtList = session.GetNHibernateSession().CreateCriteria(typeof (DocumentTemplate)).Add(Restrictions.Eq("Uuid", templateGuid)).List<DocumentTemplate>();
            referencedTemplate = dtList.FirstOrDefault(dt => dt.GetProject() == project);
            return referencedTemplate != null;
        }

        /// <summary>
        /// id must be a decimal long string: long.Parse throws FormatException otherwise, and
        /// ArgumentNullException for null. The query instance must belong to the given project.
        /// </summary>
        private static bool TryGetQueryInstance(RiaSession session, Project project, string id, out QueryInstance queryInstance)
        {
            var qiList = session.GetNHibernateSession().CreateCriteria(typeof(QueryInstance)).Add(Restrictions.Eq("Id", long.Parse(id))).List<QueryInstance>();
            queryInstance = qiList.FirstOrDefault(dt => dt.GetProject() == project);
            return queryInstance != null;
        }

        /// <summary>
        /// Same rules as the query instance lookup, for hierarchical queries.
        /// </summary>
        private static bool TryGetHierarchicalQuery(RiaSession session, Project project, string id, out HierarchicalQuery hierarchicalQuery)
        {
            var hqList = session.GetNHibernateSession().CreateCriteria(typeof(HierarchicalQuery)).Add(Restrictions.Eq("Id", long.Parse(id))).List<HierarchicalQuery>();
            hierarchicalQuery = hqList.FirstOrDefault(dt => dt.GetProject() == project);
            return hierarchicalQuery != null;
        }

        /// <summary>
        /// Loads any domain element with that id in the project, and accepts it only when
        /// IsDashBoardItem holds; any other element kind yields false.
        /// </summary>
        private static bool TryGetDashBoardItem(RiaSession session, Project project, string id, out IElement dashBoardItem)
        {
            var list = session.GetNHibernateSession().CreateCriteria(typeof(IDomainElement)).Add(Restrictions.Eq("Id", long.Parse(id))).List<IDomainElement>();
            dashBoardItem = list.FirstOrDefault(de => de.GetProject() == project);
            if (!dashBoardItem.IsDashBoardItem())
            {
                dashBoardItem = null;
            }
            return dashBoardItem != null;
        }

        /// <summary>
        /// Document counterpart of the template overload. References are DocumentReference objects
        /// owned by the document, and template targets go into DocumentTemplate rather than
        /// ChildTemplate. Matching, retargeting and removal follow the same rules.
        /// </summary>
        private static void UpdateReferenceBookmarks(
            RiaSession session, 
            Project project, 
            Document document, 
            Dictionary<string, string> oldTemplateBookmarksMapping, 
            Dictionary<string, string> oldQueryBookmarksMapping,
            Dictionary<string, string> oldDashBoardItemBookmarksMapping)
        {
            var dependsRelationship = project.GetStereoTypeByName(session, "DependsRelationship");
            var existingDocumentTemplateReferences = document.DocumentTemplateReferences;
            var foundBookmarkNames = new List<string>();

            foreach (var bookmark in GetBookmarks(document))
            {
                var bookmarkVariable = bookmark;
                var bookmarkElement = XElement.Parse(bookmark.Value);

                Guid referencedTemplateUuid;
                string queryId;
                string dashBoardItemId;
                if (TryGetBookmarkReferenceIds(bookmarkElement, out referencedTemplateUuid, out queryId, out dashBoardItemId))
                {
                    foundBookmarkNames.Add(bookmarkVariable.Key);
                    
                    var templateReference = existingDocumentTemplateReferences.FirstOrDefault(tr => tr.BookmarkName == bookmarkVariable.Key);
                    if (templateReference == null)
                    {
                        templateReference = new DocumentReference();
                        templateReference.Owner = document;
                        templateReference.ParentDocument = document;
                        templateReference.BookmarkName = bookmarkVariable.Key;
                        templateReference.Name = bookmarkVariable.Key;
                        templateReference.StereoType = dependsRelationship;

                        if (referencedTemplateUuid != Guid.Empty)
                        {
                            var referencedTemplate = GetBookmarkReferencedDocumentTemplate(session, project, bookmarkElement, bookmarkVariable.Key, oldTemplateBookmarksMapping, referencedTemplateUuid);
                            templateReference.DocumentTemplate = referencedTemplate;
                        }
                        else if (!string.IsNullOrWhiteSpace(queryId))
                        {
                            var bookmarkKind = bookmarkElement.Attribute(OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND)?.Value;
                            if (string.IsNullOrEmpty(bookmarkKind))
                            {
                                throw new Exception("bookmarkElement does not have a bookmarkKind attribute");
                            }

                            if (bookmarkKind == "HierarchicalQuery")
                            {
                                var sourceHierarchicalQuery = GetBookmarkReferencedHierarchicalQuery(session, project, bookmarkElement, bookmarkVariable.Key, oldQueryBookmarksMapping, queryId);
                                templateReference.HierarchicalQuery = sourceHierarchicalQuery;
                            }
                            else
                            {
                                var sourceQueryInstance = GetBookmarkReferencedQueryInstance(session, project, bookmarkElement, bookmarkVariable.Key, oldQueryBookmarksMapping, queryId);
                                templateReference.QueryInstance = sourceQueryInstance;
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(dashBoardItemId))
                        {
                            var sourceDashBoardItem = GetBookmarkReferencedDashBoardItem(session, project, bookmarkElement, bookmarkVariable.Key, oldDashBoardItemBookmarksMapping, dashBoardItemId);
                            templateReference.ReferencedContentElement = sourceDashBoardItem;
                        }                        
                    }
                    else
                    {
                        if (referencedTemplateUuid != Guid.Empty)
                        {
                            if (templateReference.DocumentTemplate?.Uuid == referencedTemplateUuid)
                            {
                                continue;
                            }

                            DocumentTemplate referencedTemplate;
                            if (!TryGetDocumentTemplate(session, project, referencedTemplateUuid, out referencedTemplate))
                            {
                                continue;
                            }

                            templateReference.DocumentTemplate = referencedTemplate;
                        }
                        else if (!string.IsNullOrWhiteSpace(queryId))
                        {
                            if (templateReference.HierarchicalQuery != null)
                            {
                                if (templateReference.HierarchicalQuery.Id.ToString() == queryId)
                                {
                                    continue;
                                }

                                HierarchicalQuery referencedHierarchicalQuery;
                                if (!TryGetHierarchicalQuery(session, project, queryId, out referencedHierarchicalQuery))
                                {
                                    continue;
                                }
                                templateReference.HierarchicalQuery = referencedHierarchicalQuery;
                            }
                            else
                            {
                                if (templateReference.QueryInstance?.Id.ToString() == queryId)
                                {
                                    continue;
                                }

                                QueryInstance referencedQueryInstance;
                                if (!TryGetQueryInstance(session, project, queryId, out referencedQueryInstance))
                                {
                                    continue;
                                }
                                templateReference.QueryInstance = referencedQueryInstance;
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(dashBoardItemId))
                        {
                            if (templateReference.ReferencedContentElement?.Id.ToString() == dashBoardItemId)
                            {
                                continue;
                            }

                            IElement referencedDashBoardItem;
                            if (!TryGetDashBoardItem(session, project, dashBoardItemId, out referencedDashBoardItem))
                            {
                                continue;
                            }

                            templateReference.ReferencedContentElement = referencedDashBoardItem;
                        }
                    }

                    session.SaveOrUpdate(templateReference);
                }
            }

            foreach (var templateReferenceToDelete in existingDocumentTemplateReferences.Where(tr => !foundBookmarkNames.Contains(tr.BookmarkName)))
            {
                templateReferenceToDelete.Remove();
            }
        }

        /// <summary>
        /// Loads the stored template file and returns the document variables whose names start with
        /// the bookmark prefix. The stream is closed once loading ends. Each key is a variable
        /// name, each value the XML fragment that UpdateReferenceBookmarks parses.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetBookmarks(DocumentTemplate documentTemplate)
        {
            var documentFactory = new DocumentFactory();
            ITextDocument textDocument;
            using (var contentStream = documentTemplate.GetTemplateContentFileStream(FileAccess.Read))
            {
                textDocument = documentFactory.LoadTextDocument(contentStream);
            }

            return textDocument.GetVariables().Where(kvp => kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX));
        }

        /// <summary>
        /// Same as the template overload, reading the document's content file.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetBookmarks(Document document)
        {
            var documentFactory = new DocumentFactory();
            ITextDocument textDocument;
            using (var contentStream = document.GetContentFileStream(FileAccess.Read))
            {
                textDocument = documentFactory.LoadTextDocument(contentStream);
            }

            return textDocument.GetVariables().Where(kvp => kvp.Key.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX));
        }

        /// <summary>
        /// Walks from the client stereotype up its SuperStereotype chain, adding each relationship
        /// target stereotype valid in the given context. It stops after the first stereotype with a
        /// non-blank ObjectiFType, that one included. Example: A (no type), then B (type set), then
        /// C gives the targets of A and B but not C. Duplicates are kept.
        /// </summary>
        public static List<IStereoType> GetAvailableArtifactServers(IStereoType clientStereoType, IElement contextProjectOrOrganization)
        {
            var lstResult = new List<IStereoType>();

            for (var astereotype = clientStereoType; astereotype != null; astereotype = astereotype.SuperStereotype)
            {
                var lstSuperresult = astereotype.RshipTargetStereoTypes.Where(st => st.IsValidContextStereoType(contextProjectOrOrganization))
                    .ToList();
                lstResult.AddRange(lstSuperresult);
                if (!String.IsNullOrWhiteSpace(astereotype.ObjectiFType))
                    break;
            }

            return lstResult;
        }

        /// <summary>
        /// Mirror of GetAvailableArtifactServers, collecting relationship source stereotypes
        /// instead of targets.
        /// </summary>
        public static List<IStereoType> GetAvailableArtifactClients(IStereoType serverStereoType, IElement contextProjectOrOrganization)
        {
            var lstResult = new List<IStereoType>();

            for (var astereotype = serverStereoType; astereotype != null; astereotype = astereotype.SuperStereotype)
            {
                var lstSuperresult = astereotype.RshipSourceStereoTypes.Where(st => st.IsValidContextStereoType(contextProjectOrOrganization))
                    .ToList();
                lstResult.AddRange(lstSuperresult);
                if (!String.IsNullOrWhiteSpace(astereotype.ObjectiFType))
                    break;
            }

            return lstResult;
        }

        /// <summary>
        /// Loads the document named by the first input view data's EntityId and reports whether its
        /// context element has a describing document. A missing document or context element gives
        /// false.
        /// </summary>
        public ViewData IsDescribingDocument(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var document = EntityService.QueryEntity<Document>(session, inputViewDatas.FirstOrDefault().EntityId);

            var isDescribingDocument = document?.ContextElement?.DescribingDocument != null;

            return new ResultViewData { BooleanResult = isDescribingDocument };
        }

        #endregion
    }
}
