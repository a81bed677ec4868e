/*
 * Builds dashboard chart data: it counts elements per workflow state for a requested stereotype
 * and its sub-stereotypes, and it fills two dialogs for calculated-property chart items.
 * ExecuteCommand picks the handler by operation id. The state-count path then branches on the
 * context element's stereotype name. Query contexts ask another model service for top-level entity
 * ids and group the loaded elements in memory. All other contexts run a native SQL count grouped
 * by state, either for direct children or for the whole owner hierarchy. Both paths sort the data
 * points by state position and then by name, and the class keeps no state besides a static logger.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.Helper;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using log4net;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices
{
    /// <summary>
    /// Model service reached through string operation ids, so every public entry point takes the
    /// same session, context, input and filter arguments.
    /// </summary>
    public class DashBoardChartItemService : IModelService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(DashBoardChartItemService));

        /// <summary>
        /// Matches operationId by exact, case-sensitive string equality against four names. Any
        /// other value, including null, throws. The filter argument is passed along but none of the
        /// handlers read it.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if ("QueryStereoTypePerState" == operationId)
            {
                result = QueryStereoTypePerState(session, contextEntity, inputViewDatas, filter);
            }
            else if ("QueryStereoTypePerStateWithHierarchy" == operationId)
            {
                result = QueryStereoTypePerStateWithHierarchy(session, contextEntity, inputViewDatas, filter);
            }
            else if ("QuerySelectPropertyTypeDialogForCalculatedPropertyChartItemProperty" == operationId)
            {
                result = QuerySelectPropertyTypeDialogForCalculatedPropertyChartItemProperty(session, contextEntity, inputViewDatas, filter);
            }
            else if ("QueryCalculatedPropertyChartItemConfigurationDialog" == operationId)
            {
                result = QueryCalculatedPropertyChartItemConfigurationDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Counts elements owned directly by the context element. The recursive flag is false here
        /// and only changes the SQL branch.
        /// </summary>
        public ViewData QueryStereoTypePerState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return QueryStereoTypePerState(session, contextEntity, inputViewDatas, filter, false);
        }

        /// <summary>
        /// Same as above, but for the SQL branch it counts every element below the context in the
        /// owner hierarchy. The two query-context branches ignore this flag.
        /// </summary>
        public ViewData QueryStereoTypePerStateWithHierarchy(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            return QueryStereoTypePerState(session, contextEntity, inputViewDatas, filter, true);
        }

        /// <summary>
        /// Preconditions: the context must be an IElement, the first input view data must be a
        /// ContextStereoTypeViewData, and its EntityId must resolve to a stereotype. An input of
        /// the wrong type throws ArgumentNullException even when it is not null.
        /// </summary>
        private StereoTypePerStateViewData QueryStereoTypePerState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter, bool recursive)
        {
            IElement contextElement = contextEntity as IElement;
            if (contextElement == null)
            {
                throw new ArgumentNullException("contextEntity", "Context entity has to be of type IElement");
            }

            ContextStereoTypeViewData contextStereoTypeViewData = inputViewDatas.FirstOrDefault() as ContextStereoTypeViewData;
            if (contextStereoTypeViewData == null)
            {
                throw new ArgumentNullException("inputViewDatas", "InputViewDatas has to be of type ContextStereoTypeViewData");
            }

            IStereoType requestedStereoType = EntityService.QueryEntity<IStereoType>(session, contextStereoTypeViewData.EntityId);
            if (requestedStereoType == null)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_QueryContextStereoTypeFailed");
            }

            // Only failures while building data points are logged here, with the full exception.
            // The bare throw rethrows them with the original stack. Validation failures above are
            // not logged.
            try
            {
                StereoTypePerStateViewData result = new StereoTypePerStateViewData();

                // The context's own stereotype name selects where element ids come from, and the
                // requested stereotype selects which elements are counted.
                switch (contextElement.StereoType.Name)
                {
                    case "HierarchicalQuery":
                        result.DataPoints = new ViewDataCollection<StereoTypePerStateDataPointData>(CreateDataPointsForHierarchicalQuery(session, contextElement, requestedStereoType).ToList());
                        break;
                    case "QueryInstance":
                        result.DataPoints = new ViewDataCollection<StereoTypePerStateDataPointData>(CreateDataPointsForQueryInstance(session, contextElement, requestedStereoType).ToList());
                        break;
                    default:
                        result.DataPoints = new ViewDataCollection<StereoTypePerStateDataPointData>(CreateDataPoints(session, contextElement, requestedStereoType, recursive).ToList());
                        break;
                }

                return result;
            }
            catch (Exception exe)
            {
                _logger.Error(exe.Message, exe);
                throw;
            }
        }

        private static IEnumerable<StereoTypePerStateDataPointData> CreateDataPointsForHierarchicalQuery(RiaSession session, IElement contextElement, IStereoType requestedStereoType)
        {
            // The id set covers the requested stereotype and all its sub-stereotypes. For example,
            // stereotype 5 with subs 7 and 9 gives [7, 9, 5], so an element of stereotype 9 counts
            // toward 5.
            List<long> requestedStereoTypeIds = requestedStereoType.GetAllSubStereoTypes(session).Select(s => s.Id).ToList();
            requestedStereoTypeIds.Add(requestedStereoType.Id);

            string serviceName = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService";
            string operationId = "QueryTopLevelEntityIds";
            // Delegates to the hierarchical query grid service by type name, with no inputs or
            // filters. The top-level entity ids come back as strings in StringListResult.
            var result = ModelServiceFactory.ExecuteCommand(session, serviceName, operationId, contextElement, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as ResultViewData;

            return CreateDataPointsForEntities(session, result.StringListResult, requestedStereoTypeIds);
        }

        private static IEnumerable<StereoTypePerStateDataPointData> CreateDataPointsForQueryInstance(RiaSession session, IElement contextElement, IStereoType requestedStereoType)
        {
            List<long> requestedStereoTypeIds = requestedStereoType.GetAllSubStereoTypes(session).Select(s => s.Id).ToList();
            requestedStereoTypeIds.Add(requestedStereoType.Id);

            // Identical to the hierarchical variant except that it names the plain query grid
            // service.
            string serviceName = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService";
            string operationId = "QueryTopLevelEntityIds";
            var result = ModelServiceFactory.ExecuteCommand(session, serviceName, operationId, contextElement, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as ResultViewData;

            return CreateDataPointsForEntities(session, result.StringListResult, requestedStereoTypeIds);
        }

        /// <summary>
        /// In-memory counting path: each string id is parsed with long.Parse, which throws on
        /// non-numeric text, and loaded one by one. Only elements whose stereotype id is in the
        /// requested set are kept before states are grouped.
        /// </summary>
        private static IEnumerable<StereoTypePerStateDataPointData> CreateDataPointsForEntities(RiaSession session, List<string> EntityIds, List<long> requestedStereoTypeIds)
        {
            List<IElement> elements = EntityIds.Select(id => EntityService.QueryEntity<IElement>(session, long.Parse(id))).ToList();

            List<IElement> elementsFiltered = elements.Where(e => { return requestedStereoTypeIds.Contains(e.StereoType.Id); }).ToList();

            // Grouping happens by state name rather than by state object, so the returned keys are
            // representative states.
            Dictionary<IState, int> idToCount = GetStateCounts(session, elementsFiltered);

            List<StereoTypePerStateDataPointData> result = new List<StereoTypePerStateDataPointData>();
            foreach (KeyValuePair<IState, int> stateWithCount in idToCount)
            {
                StereoTypePerStateDataPointData dataPointData = new StereoTypePerStateDataPointData()
                {
                    StateId = stateWithCount.Key.GetEntityId(session),
                    StateName = stateWithCount.Key.Name,
                    StateIcon = stateWithCount.Key.Icon,
                    StatePosition = stateWithCount.Key.Position,
                    IsFinalState = stateWithCount.Key.OutgoingTransitions.Any(t => t.TargetState is PseudoState),
                    ElementCount = stateWithCount.Value
                };
                result.Add(dataPointData);
            }

            // The sort order matches the SQL path, so charts show states in the same sequence
            // whichever source fed them.
            return result.OrderBy(s => s.StatePosition).ThenBy(s => s.StateName).ToList();
        }

        /// <summary>
        /// Groups elements by CurrentState.Name, so same-named states from different state machines
        /// merge into one entry. Each entry is keyed by the state of the first element in its
        /// group. For example, three elements in "Open" from one machine and one in "Open" from
        /// another give one entry with count 4. Every element needs a current state, because a null
        /// one throws here.
        /// </summary>
        private static Dictionary<IState, int> GetStateCounts(RiaSession session, List<IElement> elements)
        {
            Dictionary<string, List<IElement>> groups = new Dictionary<string, List<IElement>>();
            foreach (IElement element in elements)
            {
                IState state = element.CurrentState;
                if (!groups.ContainsKey(state.Name))
                {
                    groups.Add(state.Name, new List<IElement>());
                }
                groups[state.Name].Add(element);
            }

            Dictionary<IState, int> idToCount = new Dictionary<IState, int>();
            foreach (KeyValuePair<string, List<IElement>> group in groups)
            {
                List<IElement> elementsFiltered = group.Value;
                // Group names are unique, so each group adds a distinct key and Add does not
                // collide.
                idToCount.Add(elementsFiltered.First().CurrentState, elementsFiltered.Count());
            }

            return idToCount;
        }

        /// <summary>
        /// SQL counting path: runs a native query that returns CurrentStateID and countElements
        /// rows. It then folds these counts onto the ordered state list of the stereotype's state
        /// machines.
        /// </summary>
        private static IEnumerable<StereoTypePerStateDataPointData> CreateDataPoints(RiaSession session, IElement contextElement, IStereoType requestedStereoType, bool recursive)
        {
            ISession nHibernateSession = session.GetNHibernateSession();

            // The recursive query counts the owner subtree, while the other query counts only
            // elements whose OwnerID is the context element.
            string queryCommand = recursive
                ? SelectCountPerStateWithHierarchyQueryString(contextElement, requestedStereoType)
                : SelectCountPerStateQueryString(contextElement, requestedStereoType);

            ISQLQuery query = nHibernateSession.CreateSQLQuery(queryCommand);
            // The LIKE prefix match on this value selects the requested stereotype and every
            // stereotype whose hierarchical super-stereotype id begins with it.
            query.SetParameter("superStereotypeId", requestedStereoType.HierarchicalSuperStereotypeId);
            // Each query string references only one owner parameter, so the bound parameter must
            // match the query chosen above.
            if (recursive)
            {
                query.SetParameter("hierarchicalOwnerId", contextElement.HierarchicalOwnerId);
            }
            else
            {
                query.SetParameter("ownerId", contextElement.Id);
            }

            // AliasToEntityMapResultTransformer returns each row as a map keyed by column alias,
            // which is why the rows are read by the names CurrentStateID and countElements.
            List<Hashtable> result = query
                .SetResultTransformer(new AliasToEntityMapResultTransformer())
                .List().Cast<Hashtable>().ToList();

            // Seeds every known state with count 0, in state-machine order. The project, not the
            // element itself, is passed as the context for resolving state machines. If no
            // machines resolve, this list is empty and no data points come out.
            var stateCountTuples = GetSortedStatesIncludingSubStereoTypes(session, requestedStereoType, contextElement.GetProject(session)).Select(s => new Tuple<IState, int>(s, 0)).ToList();
            foreach (Hashtable r in result)
            {

                object currentStateId = r["CurrentStateID"];
                object countElements = r["countElements"];

                IState state;

                if (currentStateId != null && countElements != null)
                {
                    // The unboxing cast requires the driver to return the id boxed as a long, and
                    // it runs outside the try block below.
                    state = EntityService.QueryEntity<IState>(session, (long)currentStateId);

                    if (state != null)
                    {
                        try
                        {
                            // Rows are matched to seeded states by name, so counts from same-named
                            // states in different machines add up. For example, a row for "Done"
                            // with 3 turns ("Done", 0) into ("Done", 3), and another "Done" row
                            // with 2 makes it 5. States with no seeded name are dropped.
                            int positionInStateCountTupleLst = stateCountTuples.FindIndex(s => { return s.Item1.Name == state.Name; });

                            if (positionInStateCountTupleLst >= 0)
                            {
                                // Tuples are immutable, so the entry is replaced with a new tuple
                                // holding the summed count. A countElements value that is not a
                                // boxed int throws an InvalidCastException here, which the catch
                                // turns into skipping the row.
                                stateCountTuples[positionInStateCountTupleLst] = new Tuple<IState, int>(stateCountTuples[positionInStateCountTupleLst].Item1, stateCountTuples[positionInStateCountTupleLst].Item2 + (int)countElements);
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }

            // Only states with at least one element become data points. Zero-count seeded states
            // are removed here, after the seeding that fixed their order.
            return stateCountTuples.Where(s => s.Item2 > 0).Select(stateWithCount =>
            {
                return new StereoTypePerStateDataPointData()
                {
                    StateId = session.GetEntityId(stateWithCount.Item1),
                    StateName = stateWithCount.Item1.Name,
                    StateIcon = stateWithCount.Item1.Icon,
                    StatePosition = stateWithCount.Item1.Position,
                    IsFinalState = stateWithCount.Item1.OutgoingTransitions.Any(t => t.TargetState is PseudoState),
                    ElementCount = stateWithCount.Item2
                };
            }).ToList().OrderBy(s => s.StatePosition).ThenBy(s => s.StateName).ToList();
        }

        /// <summary>
        /// Counts stated elements owned directly by ownerId whose stereotype lies under the
        /// requested stereotype hierarchy. The two method parameters do not affect the text,
        /// because values are bound by name.
        /// </summary>
        private static string SelectCountPerStateQueryString(IElement contextElement, IStereoType requestedStereoType)
        {
            return "SELECT e.CurrentStateID, COUNT(e.IElementID) AS countElements " +
                   "FROM IElement e " +
                   "JOIN IStereoType st ON st.IStereoTypeID = e.StereoTypeID AND st.HierarchicalSuperStereotypeID LIKE :superStereotypeId + '%' " +
                   "WHERE e.CurrentStateID IS NOT NULL AND e.OwnerID = :ownerId " +
                   "GROUP BY e.CurrentStateID;";
        }

        /// <summary>
        /// Prefix matching with '_%' keeps only owner ids strictly longer than the context's, so
        /// the context itself is excluded. The CTE collects the owner ids of Pattern elements
        /// inside the subtree. Elements whose owner id starts with any of them are skipped. For
        /// example, with context "AB" and a pattern owned at "ABC", elements owned at "ABC" or
        /// "ABCD" are excluded and "ABD" is counted.
        /// </summary>
        private static string SelectCountPerStateWithHierarchyQueryString(IElement contextElement, IStereoType requestedStereoType)
        {
            return "WITH PatternContexts (HierarchicalOwnerID) AS " +
                   "( " +
                   "SELECT HierarchicalOwnerID FROM Pattern JOIN IElement ON IElementID = PatternID WHERE HierarchicalOwnerID LIKE :hierarchicalOwnerId + '_%' " +
                   ") " +
                   "SELECT e.CurrentStateID, COUNT(e.IElementID) AS countElements " +
                   "FROM IElement e " +
                   "JOIN IStereoType st ON st.IStereoTypeID = e.StereoTypeID AND st.HierarchicalSuperStereotypeID LIKE :superStereotypeId + '%' " +
                   "WHERE e.CurrentStateID IS NOT NULL AND e.HierarchicalOwnerID LIKE :hierarchicalOwnerId + '_%' " +
                   "AND NOT EXISTS (SELECT 1 FROM PatternContexts patternHids WHERE e.HierarchicalOwnerID LIKE patternHids.HierarchicalOwnerID + '%') " +
                   "GROUP BY e.CurrentStateID;";
        }

        /// <summary>
        /// Combines the stereotype's context state machine with all its other context state
        /// machines, with duplicates removed by Distinct. Each machine's states are ordered by
        /// Position and merged into the result with MergeSequence, keyed on state name. Any
        /// exception yields an empty sequence instead of propagating.
        /// </summary>
        private static IEnumerable<IState> GetSortedStatesIncludingSubStereoTypes(RiaSession session, IStereoType stereoType, IElement contextElement)
        {
            try
            {
                IEnumerable<IState> result = Enumerable.Empty<IState>();

                List<IStateMachine> stateMachines = new List<IStateMachine>() { stereoType.GetContextStateMachine(session, contextElement) };
                stateMachines.AddRange(stereoType.GetAllContextStateMachine(session, contextElement));

                foreach (IStateMachine stateMachine in stateMachines.Distinct())
                {
                    IOrderedEnumerable<IState> states = stateMachine.States.OfType<IState>().OrderBy(s => s.Position);
                    result = result.MergeSequence(states, state => state.Name);
                }

                return result;
            }
            catch
            {
                // this could happen if there are no state machines for given stereotype
                return Enumerable.Empty<IState>();
            }
        }

        /// <summary>
        /// Lists the property types offered for a calculated-property chart. They are taken from
        /// the context element's stereotype, resolved against its element context, filtered by
        /// IsNumericProperty, deduplicated and sorted by name. The dialog's EntityId is the element
        /// context's id, not the context element's.
        /// </summary>
        public ViewData QuerySelectPropertyTypeDialogForCalculatedPropertyChartItemProperty(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement contextElement = contextEntity.CastToIElement();
            if (contextElement == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            IElement element = contextEntity.CastToIElement();
            // Property types are resolved against this element context, while the stereotype still
            // comes from the original context element.
            element = element.GetElementContext(session);

            SelectEntityNamesDialogData result = new SelectEntityNamesDialogData();
            result.EntityId = element.GetEntityId(session);
            result.EntityNames = new ViewDataCollection<EntityNameViewData>();
            result.DialogTitleLocalizationKey = "CalculatedPropertyChartItem_SelectPropertyTypes";

            foreach (IPropertyType propertyType in contextElement.StereoType.GetPropertyTypes(element).Where(pt => IsNumericProperty(pt)).Distinct().OrderBy(p => p.Name).ToList())
            {
                EntityNameViewData entityNameViewData = new EntityNameViewData();
                entityNameViewData.EntityId = session.GetEntityId(propertyType);
                entityNameViewData.Name = propertyType.Name;
                result.EntityNames.Add(entityNameViewData);
            }

            return result;
        }

        /// <summary>
        /// Accepts numeric, double and string property types, and rejects every other type.
        /// </summary>
        private static bool IsNumericProperty(IPropertyType contextPropertyType)
        {
            return contextPropertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY
                   || contextPropertyType.Type == PropertyTypeType.PTT_DOUBLEPROPERTY
                   || contextPropertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY;
        }

        /// <summary>
        /// Rebuilds the configuration dialog from the chart's stored XML. The outer chart
        /// configuration holds an extended configuration XML string, and the name and color of each
        /// selected property are copied from it. Missing or blank XML gives an empty selection list
        /// instead of an error.
        /// </summary>
        public ViewData QueryCalculatedPropertyChartItemConfigurationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            DashBoardItemChartDialogData contextData = inputViewDatas.OfType<DashBoardItemChartDialogData>().FirstOrDefault();
            // Missing dialog data or a missing context element id returns null rather than
            // throwing, so callers must handle a null view data.
            if (contextData == null || contextData.ContextElementId == null)
            {
                return null;
            }

            CalculatedPropertyChartItemExtendedConfiguration extendedConfiguration = null;

            if (!string.IsNullOrEmpty(contextData.ChartConfiguration))
            {
                ChartConfiguration configuration = ChartConfiguration.FromXml(contextData.ChartConfiguration);
                if (configuration != null && !string.IsNullOrWhiteSpace(configuration.ExtendedConfiguration))
                {
                    extendedConfiguration = CalculatedPropertyChartItemExtendedConfiguration.FromXml(configuration.ExtendedConfiguration);
                }
            }

            CalculatedPropertyChartItemConfigurationDialogData result = new CalculatedPropertyChartItemConfigurationDialogData();
            // EntityId and ContextElementId both carry the context element id, so the dialog stays
            // bound to the same element the chart belongs to.
            result.EntityId = contextData.ContextElementId;
            result.ContextElementId = contextData.ContextElementId;
            result.SelectedProperties = new ViewDataCollection<CalculatedPropertyChartItemConfigurationPropertyData>();
            if (extendedConfiguration != null)
            {
                foreach (CalculatedPropertyChartItemProperty configurationProperty in extendedConfiguration.SelectedProperties)
                {
                    CalculatedPropertyChartItemConfigurationPropertyData propertyData = new CalculatedPropertyChartItemConfigurationPropertyData();
                    propertyData.Name = configurationProperty.Name;
                    propertyData.Color = configurationProperty.Color;
                    result.SelectedProperties.Add(propertyData);
                }
            }

            return result;
        }
    }
}
