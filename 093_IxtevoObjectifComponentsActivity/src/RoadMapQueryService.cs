/*
 * Serves roadmap data for organization and project chart instances and lists the milestone
 * stereotype names that a roadmap dialog can offer. ExecuteCommand routes three operation ids to
 * the query methods and throws on any other id. The two roadmap queries read tree view data keyed
 * by the chart instance's entity id. The stereotype query builds native SQL filtered by the
 * context's project or organization.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class RoadMapQueryService : IModelService
    {
        #region IModelService Members
        /// <summary>
        /// Returns null unless the context is an organization roadmap chart instance; the tree is
        /// read by that instance's entity id.
        /// </summary>
        public ViewData QueryOrganizationRoadMap(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var bomChartInstance = contextEntity as OrganizationRoadMapChartInstance;
            if (bomChartInstance == null)
                return null;

            return TreeQueryDataReader.QueryTreeViewData<OrganizationRoadMapViewData>(session, EntityService.GetEntityId(session, bomChartInstance));
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session,
            object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData toReturn = null;
            if (operationId == "QueryOrganizationRoadMap")
            {
                toReturn = QueryOrganizationRoadMap(session, contextEntity,
                    inputViewDatas, filter);
            }
            else if (operationId == "QueryProjectRoadMap")
            {
                toReturn = QueryProjectRoadMap(session, contextEntity,
                    inputViewDatas, filter);
            }
            else if (operationId == "QueryDialogForSelectRoadMapStereoTypes")
            {
                toReturn = QueryDialogForSelectRoadMapStereoTypes(session, contextEntity,
                    inputViewDatas, filter);
            }
           
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return toReturn;
        }
        #endregion IModelService Members
        
        #region Services
        /// <summary>
        /// Same pattern as the organization query, but for project roadmap chart instances and
        /// their view data.
        /// </summary>
        public ViewData QueryProjectRoadMap(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var bomChartInstance = contextEntity as ProjectRoadMapChartInstance;
            if (bomChartInstance == null)
                return null;

            return TreeQueryDataReader.QueryTreeViewData<ProjectRoadMapViewData>(session, EntityService.GetEntityId(session, bomChartInstance));
        }

        /// <summary>
        /// Queries names of stereotypes under the global "Milestone" stereotype, narrowed by
        /// context, and returns the distinct names in a SelectEntityNamesDialogData.
        /// </summary>
        public ViewData QueryDialogForSelectRoadMapStereoTypes(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var toReturn = new SelectEntityNamesDialogData();
            // A context that is not an IElement throws. The element's context decides whether
            // project or organization filtering applies.
            if (!contextEntity.TryCastToIElement(out IElement element))
                throw new Exception("cant cast contextEntity to IElement");
            var context = element.GetElementContext(session);
            var contextProject = context as Project;
            var contextOrganization = context as Organization;
            var stringBuilder = new StringBuilder();
            var superStereoType = session.GetGlobalStereoTypeByName("Milestone");
            // nameof yields plain identifiers, so the table is [IStereoType] and the later column
            // is [ParentAsProjectID]. The LIKE prefix is bound as a parameter further down.
            stringBuilder.AppendLine($"SELECT [Name] FROM [{nameof(IStereoType)}] WHERE");
            stringBuilder.AppendLine("[HierarchicalSuperStereoTypeId] LIKE :superStereoTypePrefix");

            if (contextProject != null)
            {
                var considerValueStream = false;
                // Each input overwrites the flag, so the last input view data decides; with no
                // inputs, value streams are ignored.
                foreach (var inputViewData in inputViewDatas)
                {
                    considerValueStream = (inputViewData as ProjectRoadMapChartInstanceDialogData).IsConsiderValueStreamsSelected;
                }

                // With the flag set, the ids of the projects behind the project's value streams
                // are gathered, skipping streams without a project. The context project id is
                // added in both cases.
                var idOfProjectsToConsider = considerValueStream ?
                    contextProject.ContainedValueStreams.Where(vs => vs.ValueStreamProject != null)
                        .Select(vs => vs.ValueStreamProject.Id).ToList() :
                    new List<long>();

                idOfProjectsToConsider.Add(contextProject.Id);
                // Ids are inlined into the SQL as a comma list, e.g. value stream projects 30 and
                // 31 with context project 12 give IN (30,31,12). Rows with ContextKind 0 pass
                // whatever their owner.
                var entityIdList = string.Join(",", idOfProjectsToConsider);
                stringBuilder.AppendLine($"AND ([{nameof(IStereoType.ContextKind)}] = 0 OR [{nameof(IStereoType.ParentAsProject)}ID] IN ({entityIdList}))");


            }
            else if (contextOrganization != null)
            {
            // For an organization, stereotypes of kind 0 or owned by any project qualify. A
            // context that is neither adds no filter beyond the milestone prefix.
            stringBuilder.AppendLine($"AND ([{nameof(IStereoType.ContextKind)}] = 0 OR [{nameof(IStereoType.ParentAsProject)}ID] IS NOT NULL)");
            }
            var query = session.GetNHibernateSession().CreateSQLQuery(stringBuilder.ToString());
            // The trailing % turns the milestone's hierarchical id into a prefix match, so
            // Milestone and every stereotype whose hierarchical id starts with it match.
            query.SetString("superStereoTypePrefix", superStereoType.HierarchicalSuperStereotypeId + "%");
            // Distinct drops names repeated across stereotypes before they are wrapped as
            // EntityNameViewData.
            var result = query.List<string>().Distinct();
            var entityNames = new ViewDataCollection<EntityNameViewData>();
            foreach (var entityName in result)
            {
                entityNames.Add(new EntityNameViewData() { Name = entityName });
            }

            toReturn.EntityNames = entityNames;

            return toReturn;
        }
        #endregion Services


    }
}
