/*
 * Finds the stored elements that match an intent-recognition prediction, optionally narrowed to a
 * project, organization or package named in the prediction. Execute first calls
 * SetContextElements, which looks up context elements whose name matches the predicted ContextName
 * entity and stores them in _contextElements and _contextElement. It then picks a raw SQL id query
 * based on the predicted element type. AppendContextFilters restricts that query by hierarchical
 * owner id prefix, using those stored fields. The matching ids are then loaded as entities through
 * NHibernate criteria, in chunks when there are many. Because the query builders read the fields
 * set in the first step, SetContextElements must run before QueryElements.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices
{
    /// <summary>
    /// Each instance serves one prediction; the element type to search for is fixed at construction
    /// from the prediction's top element type.
    /// </summary>
    internal class OpenIntentRecognitionElementTypeQueryExecutor
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OpenIntentRecognitionElementTypeQueryExecutor));

        /// <summary>
        /// Largest number of ids put into one IN restriction; longer id lists are split, so 4500
        /// ids become three queries of 2000, 2000 and 500.
        /// </summary>
        private const int InClauseElementLength = 2000;

        /// <summary>
        /// Name of the SQL parameter; it appears in ContextElementNameFilter and is bound in
        /// GetContextElements, so the two must stay equal.
        /// </summary>
        private const string ContextNameParameter = "contextNamePattern";

        private readonly ISession _nhSession;
        private readonly IElement _contextProjectOrOrganization;
        /// <summary>
        /// Set only when the name lookup finds exactly one context element; otherwise null.
        /// </summary>
        private IElement _contextElement;
        /// <summary>
        /// All elements whose name matched the predicted context name, or null when there was no
        /// lookup or nothing matched.
        /// </summary>
        private IList<IElement> _contextElements;
        private readonly IntentRecognitionPredictionResponse _predictionResponse;
        private readonly IntentRecognitionElementType _intentRecognitionElementType;
        private static readonly string ContextPackageIdPerHidQuery;
        private static readonly string ContextProjectIdPerHidQuery;
        private static readonly string ContextElementHidWhereClause;
        private static readonly string ContextElementNameFilter;
        private static readonly string ContextElementSubContextFilter;

        /// <summary>
        /// Builds the SQL fragments once; every fragment refers to the IElement alias ctxE, so they
        /// can only be appended to queries that use that alias. The {0} placeholders receive a
        /// HierarchicalOwnerId through string.Format, and LIKE '{0}%' matches every row whose id
        /// starts with that prefix.
        /// </summary>
        static OpenIntentRecognitionElementTypeQueryExecutor()
        {
            ContextPackageIdPerHidQuery = "SELECT ctxP.[IPackageID] FROM [IPackage] ctxP JOIN [IElement] ctxE ON ctxP.[IPackageID] = ctxE.[IElementID]";
            ContextProjectIdPerHidQuery = "SELECT ctxP.[ID] FROM [PROJECT] ctxP JOIN [IElement] ctxE ON ctxP.[ID] = ctxE.[IElementID]";
            ContextElementHidWhereClause = "WHERE ctxE.[HierarchicalOwnerId] LIKE '{0}%'";
            ContextElementNameFilter = "AND ctxE.[Name] LIKE :" + ContextNameParameter;

            var contextElementSubContextFilterBuilder = new StringBuilder();
            contextElementSubContextFilterBuilder.AppendLine("AND NOT EXISTS (");
            contextElementSubContextFilterBuilder.AppendLine("SELECT 1 FROM [IElement] filterCtx");
            contextElementSubContextFilterBuilder.AppendLine("WHERE  filterCtx.[EntityTypeName] IN ('Project', 'Organization' )");
            // The '_' after {0} requires at least one more character, so a row whose id equals the
            // context's own id is not treated as a nested context.
            contextElementSubContextFilterBuilder.AppendLine("AND filterCtx.[HierarchicalOwnerId] LIKE '{0}_%'");
            // Excludes ctxE only when its id starts with a nested Project or Organization id and
            // is strictly longer than it. The nested context row itself is kept, but everything
            // beneath it is dropped.
            contextElementSubContextFilterBuilder.AppendLine("AND ctxE.[HierarchicalOwnerId] LIKE filterCtx.[HierarchicalOwnerId] + '%_')");
            ContextElementSubContextFilter = contextElementSubContextFilterBuilder.ToString();
        }

        internal OpenIntentRecognitionElementTypeQueryExecutor(ISession nhSession
            , IElement contextProjectOrOrganization, IntentRecognitionPredictionResponse predictionResponse)
        {
            _nhSession = nhSession ?? throw new ArgumentNullException(nameof(nhSession));
            _contextProjectOrOrganization = contextProjectOrOrganization ?? throw new ArgumentNullException(nameof(contextProjectOrOrganization));
            _predictionResponse = predictionResponse ?? throw new ArgumentNullException(nameof(predictionResponse));
            // The element type is read once here; QueryElements and the log messages use this
            // copy.
            _intentRecognitionElementType = _predictionResponse.Prediction.TopElementType;
            // Both null means no name-based context; AppendContextFilters then falls back to
            // _contextProjectOrOrganization.
            _contextElement = null;
            _contextElements = null;
        }

        /// <summary>
        /// Calling QueryElements without SetContextElements first would always filter by the
        /// constructor's context and ignore any context name in the prediction.
        /// </summary>
        public IList<IElement> Execute()
        {
            SetContextElements();

            return QueryElements();
        }

        private IList<IElement> QueryElements()
        {
            // Each case chooses one of four query shapes: entity type names, domain element
            // subtype names, view type names, or diagrams. Element types that are not listed
            // return an empty list without touching the database.
            switch (_intentRecognitionElementType)
            {
                case IntentRecognitionElementType.Query_CVT:
                    return ExecuteElementQuery("QueryInstance", "QueryInstanceReference", "CustomizedViewType", "HierarchicalQuery");
                case IntentRecognitionElementType.GanttChart:
                    return ExecuteCustomizedViewTypeQuery("ProjectPlanView", "ActivityProjectPlanView", "OrganizationPlanView", "ProjectPlanWithWorkloadChartView");
                case IntentRecognitionElementType.Diagram:
                    return ExecuteDiagramQuery();
                case IntentRecognitionElementType.Dashboard:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard");
                case IntentRecognitionElementType.KanbanBoard:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard",
                        "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard");
                case IntentRecognitionElementType.UserStoryBoard:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard");
                case IntentRecognitionElementType.BurnUp:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnUpChartInstance",
                        "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.OrganizationPerformanceChartInstance");
                case IntentRecognitionElementType.Staff:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectResourceWorkloadChartInstance",
                        "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationResourceChartInstance");
                case IntentRecognitionElementType.CumulativeFlow:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram");
                case IntentRecognitionElementType.EVA:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis",
                        "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueChartInstance",
                        "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueTreeMapChartInstance");
                case IntentRecognitionElementType.Roadmap:
                    return ExecuteDomainElementQuery("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ProjectRoadMapChartInstance",
                        "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance");
                case IntentRecognitionElementType.TimeRecording:
                    return ExecuteCustomizedViewTypeQuery("ProjectTimeRecordingView", "OrganizationTimeRecordingView");
                default:
                    return new List<IElement>();
            }
        }

        /// <summary>
        /// Has no type condition of its own, so hasWhereClause is false and the context filter
        /// opens the WHERE clause. The join to IAbstractDiagram alone limits the rows to diagrams.
        /// </summary>
        private IList<IElement> ExecuteDiagramQuery()
        {
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT ctxE.[IElementId] FROM [IAbstractDiagram] ctxD JOIN [IElement] ctxE ON ctxD.[IAbstractDiagramID] = ctxE.[IElementID]");
            AppendContextFilters(queryBuilder, false);

            // Entities are loaded as IAbstractDiagram and then copied into an IList<IElement>.
            return QueryEntitiesForIntentRecognitionElementType<IAbstractDiagram>(queryBuilder.ToString()).ToList<IElement>();
        }

        /// <summary>
        /// Each name becomes an OR term, so ("A", "B") yields WHERE (ctxE.[EntityTypeName] = 'A' OR
        /// ctxE.[EntityTypeName] = 'B'). With no names, the WHERE comes from AppendContextFilters
        /// instead.
        /// </summary>
        private IList<IElement> ExecuteElementQuery(params string[] entityTypeNames)
        {
            var hasWhereClause = false;

            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT ctxE.[IElementId] FROM [IElement] ctxE");
            if (entityTypeNames.Length > 0)
            {
                hasWhereClause = true;
                var subFilters = entityTypeNames.Select(i => $"ctxE.[EntityTypeName] = '{i}'");

                queryBuilder.AppendLine($"WHERE ({string.Join(" OR ", subFilters)})");
            }
            AppendContextFilters(queryBuilder, hasWhereClause);

            return QueryEntitiesForIntentRecognitionElementType<IElement>(queryBuilder.ToString());
        }

        /// <summary>
        /// Works like ExecuteElementQuery, but filters on IDomainElement.SubtypeName, so several
        /// subtype names can share one intent.
        /// </summary>
        private IList<IElement> ExecuteDomainElementQuery(params string[] subTypeNames)
        {
            var hasWhereClause = false;

            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT ctxE.[IElementId] FROM [IDomainElement] ctxD JOIN [IElement] ctxE ON ctxD.[IDomainElementID] = ctxE.[IElementID]");
            if (subTypeNames.Length > 0)
            {
                hasWhereClause = true;
                var subFilters = subTypeNames.Select(i => $"ctxD.[SubtypeName] = '{i}'");

                queryBuilder.AppendLine($"WHERE ({string.Join(" OR ", subFilters)})");
            }
            AppendContextFilters(queryBuilder, hasWhereClause);

            return QueryEntitiesForIntentRecognitionElementType<IDomainElement>(queryBuilder.ToString()).ToList<IElement>();
        }

        /// <summary>
        /// Needs two round trips: view type names are first resolved to view UUIDs, and those UUIDs
        /// then select CustomizedViewType rows.
        /// </summary>
        private IList<IElement> ExecuteCustomizedViewTypeQuery(params string[] viewTypeNames)
        {
            var viewUuids = ExecuteViewTypeQuery(viewTypeNames);
            // Returning here avoids building an empty WHERE () and skips the second query when no
            // view type matched.
            if (viewUuids.Count == 0)
            {
                return new List<IElement>();
            }

            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT ctxE.[IElementId] FROM [CustomizedViewType] ctxD JOIN [IElement] ctxE ON ctxD.[CustomizedViewTypeID] = ctxE.[IElementID]");

            var subFilters = viewUuids.Select(i => string.Format("ctxD.[ViewUuid] = '{0}'", i ));
            queryBuilder.AppendLine($"WHERE ({string.Join(" OR ", subFilters)})");
            // Passes true because the UUID condition has already opened the WHERE clause.
            AppendContextFilters(queryBuilder, true);

            return QueryEntitiesForIntentRecognitionElementType<CustomizedViewType>(queryBuilder.ToString()).ToList<IElement>();
        }

        /// <summary>
        /// Queries a list of the UUIDs for the requested view type names.
        /// </summary>
        private IList<Guid> ExecuteViewTypeQuery(params string[] viewTypeNames)
        {
            var lastSql = string.Format("SELECT [ViewUuid] FROM [ViewType] WHERE [Name] IN ({0})"
                                        , string.Join(",", viewTypeNames.Select(vtn => "'" + vtn + "'")));

            return _nhSession.CreateSQLQuery(lastSql)
                .List<Guid>();
        }

        /// <summary>
        /// Adds the context restriction to an already built query. When the name lookup found two
        /// or more elements, it ORs one prefix condition per element, e.g. AND
        /// (ctxE.[HierarchicalOwnerId] LIKE 'P1%' OR ctxE.[HierarchicalOwnerId] LIKE 'P2%').
        /// Otherwise it uses the single matched element, or the constructor's context when nothing
        /// matched.
        /// </summary>
        private void AppendContextFilters(StringBuilder queryBuilder, bool hasWhereClause)
        {
            IElement contextProject = null;
            var isContextOrganization = false;

            var andWhereConditions = new List<string>();
            // _contextElement is null with a non-empty list only when more than one element
            // matched.
            if (_contextElement == null && _contextElements != null && _contextElements.Count > 0)
            {
                // use the contextElements because of name filtering
                foreach (var contextElement in _contextElements)
                {
                    andWhereConditions.Add("ctxE.[HierarchicalOwnerId] LIKE '" + contextElement.HierarchicalOwnerId + "%'");
                }
            }
            else
            {
                // A single name match takes precedence over the default project or organization.
                contextProject = _contextElement ?? _contextProjectOrOrganization;
                isContextOrganization = contextProject is Organization;

                if (contextProject != null)
                {
                    andWhereConditions.Add("ctxE.[HierarchicalOwnerId] LIKE '" + contextProject.HierarchicalOwnerId + "%'");
                }
            }

            if (andWhereConditions.Count == 0)
            {
                return;
            }

            // Chooses the keyword from hasWhereClause, so this clause either continues an existing
            // WHERE or starts one.
            var operation = hasWhereClause ? "AND" : "WHERE";
            queryBuilder.AppendLine(operation + " (" + string.Join(" OR ", andWhereConditions) + ")");

            // The nested-context exclusion is added only for a single Organization context. In the
            // multi-match branch contextProject stays null, so that branch never gets this
            // exclusion.
            if (contextProject != null && isContextOrganization)
            {
                queryBuilder.AppendLine(string.Format(ContextElementSubContextFilter, contextProject.HierarchicalOwnerId));
            }
        }

        private void SetContextElements()
        {
            // With an Unknown context type, both context fields keep their current values and the
            // default context is used.
            var contextType = _predictionResponse.Prediction.TopContextType;
            if (contextType == IntentRecognitionContextType.Unknown)
            {
                return;
            }

            // Only the first ContextName entity is used; any further ones are ignored.
            var prediction = _predictionResponse.Prediction.Entities
                .FirstOrDefault(e => e.Type == IntentRecognitionSlotType.ContextName);
            if (prediction != null)
            {
                _contextElements = GetContextElements(contextType, prediction.Entity, _contextProjectOrOrganization);
                // Zero matches leave _contextElements null, and many matches leave _contextElement
                // null; each case leads to a different branch in AppendContextFilters.
                _contextElement = _contextElements != null && _contextElements.Count == 1
                    ? _contextElements.First()
                    : null;
            }
        }

        /// <summary>
        /// Returns the elements of the requested context type whose name contains contextName and
        /// that lie under context. It returns null for unsupported types or when nothing matches,
        /// never an empty list.
        /// </summary>
        private IList<IElement> GetContextElements(IntentRecognitionContextType contextType, string contextName, IElement context)
        {
            // Only the package query applies the nested-context exclusion, and only under an
            // Organization; the project query does not.
            var isOrganizationContext = context is Organization;

            string query;
            switch (contextType)
            {
                case IntentRecognitionContextType.Package:
                    var packageFilterBuilder = new StringBuilder();
                    packageFilterBuilder.AppendLine(ContextPackageIdPerHidQuery);
                    packageFilterBuilder.AppendLine(string.Format(ContextElementHidWhereClause, context.HierarchicalOwnerId));
                    packageFilterBuilder.AppendLine(ContextElementNameFilter);
                    if (isOrganizationContext)
                    {
                        packageFilterBuilder.AppendLine(string.Format(ContextElementSubContextFilter, context.HierarchicalOwnerId));
                    }

                    query = packageFilterBuilder.ToString();
                    break;
                case IntentRecognitionContextType.Project:
                    var projectFilterBuilder = new StringBuilder();
                    projectFilterBuilder.AppendLine(ContextProjectIdPerHidQuery);
                    projectFilterBuilder.AppendLine(string.Format(ContextElementHidWhereClause, context.HierarchicalOwnerId));
                    projectFilterBuilder.AppendLine(ContextElementNameFilter);

                    query = projectFilterBuilder.ToString();
                    break;
                case IntentRecognitionContextType.InstanceReference:
                    return null;
                // The combined Package | Project value is handled like the other unsupported
                // types.
                case IntentRecognitionContextType.Package | IntentRecognitionContextType.Project:
                    return null;
                default:
                    return null;
            }

            // query is always assigned when the switch falls through, so this branch is not
            // reached by the cases shown.
            if (query == null)
            {
                return null;
            }

            var typeName = Enum.GetName(typeof(IntentRecognitionContextType), contextType);
            _logger.InfoFormat("Query context elements for '{0}' context with requested context name = '{1}'.", typeName, contextName);

            var idQuery = _nhSession.CreateSQLQuery(query);
            // Wraps the name for a substring match, so "alpha" is bound as "%alpha%".
            idQuery.SetString(ContextNameParameter, "%" + contextName + "%");
            // The selected package or project ids equal the IElementID through the join, so they
            // can be loaded as IElement by Id.
            var ids = idQuery.List<long>();

            if (ids == null || ids.Count == 0)
            {
                _logger.InfoFormat("Query context elements for '{0}' context with requested context name = '{1}' finished (no items found).", typeName, contextName);
                return null;
            }

            var contextElements = QueryEntities<IElement>(ids, "Id");
            _logger.InfoFormat("Query context elements for '{0}' context with requested context name = '{1}' finished ({2} item(s) found).", typeName, contextName, contextElements.Count);
            return contextElements;
        }

        /// <summary>
        /// Runs the raw SQL, which must return one long id column, then loads the entities of type
        /// TEntityType. It returns an empty list rather than null when nothing is found, so callers
        /// can convert the result directly.
        /// </summary>
        private IList<TEntityType> QueryEntitiesForIntentRecognitionElementType<TEntityType>(string query)
            where TEntityType : IElement
        {
            var typeName = Enum.GetName(typeof(IntentRecognitionElementType), _intentRecognitionElementType);
            _logger.InfoFormat("Query elements for '{0}' intent recognition entity type.", typeName);

            var ids = _nhSession.CreateSQLQuery(query).List<long>();
            if (ids == null || ids.Count == 0)
            {
                _logger.InfoFormat("Query elements for '{0}' intent recognition entity type finished (no items found).", typeName);
                return new List<TEntityType>();
            }

            var result = QueryEntities<TEntityType>(ids, "Id");
            _logger.InfoFormat("Query elements for '{0}' intent recognition entity type finished ({1} item(s) found).", typeName, result.Count);
            return result;
        }

        /// <summary>
        /// Loads entities whose keyName property is in entityIds. Lists up to InClauseElementLength
        /// use one criteria query. Longer lists are queried chunk by chunk, and the results are
        /// appended in chunk order.
        /// </summary>
        private IList<TEntityType> QueryEntities<TEntityType>(IList<long> entityIds, string keyName = "Id")
            where TEntityType : IElement
        {
            if (entityIds.Count <= InClauseElementLength)
            {
                return _nhSession.CreateCriteria(typeof(TEntityType))
                    .Add(Restrictions.In(keyName, entityIds.ToArray()))
                    .List<TEntityType>();
            }

            var entities = new List<TEntityType>();
            foreach (var chunk in SplitList(entityIds, InClauseElementLength))
            {
                var temp = _nhSession.CreateCriteria(typeof(TEntityType))
                    .Add(Restrictions.In(keyName, chunk.ToArray()))
                    .List<TEntityType>();
                entities.AddRange(temp);
            }
            return entities;
        }

        /// <summary>
        /// Copies the IList into a List so that GetRange can be used. Passing a List selects the
        /// more specific overload below, so this call does not recurse.
        /// </summary>
        private IList<IList<TItemType>> SplitList<TItemType>(IList<TItemType> sourceCollection, int chunkSize)
        {
            return SplitList<TItemType>(sourceCollection.ToList(), chunkSize);
        }

        private IList<IList<TItemType>> SplitList<TItemType>(List<TItemType> sourceCollection, int chunkSize)
        {
            IList<IList<TItemType>> chunks = new List<IList<TItemType>>();

            // Empty input returns no chunks before chunkSize is checked, so a chunkSize of 0
            // throws only for non-empty input.
            if (sourceCollection.Count == 0)
            {
                return chunks;
            }

            if (chunkSize <= 0)
            {
                throw new ArgumentException("Length of the list must be > 0.", nameof(chunkSize));
            }

            for (var i = 0; i < sourceCollection.Count; i += chunkSize)
            {
                // The last chunk takes what remains; for 4500 items and size 2000, i takes the
                // values 0, 2000 and 4000, giving lengths 2000, 2000 and 500.
                chunks.Add(sourceCollection.GetRange(i, Math.Min(chunkSize, sourceCollection.Count - i)));
            }

            return chunks;
        }
    }
}
