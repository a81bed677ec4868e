/*
 * Builds the view data for choosing requirement states in the current project. CopyFromEntity
 * fetches the distinct state names once via GetRequirementStates. It then sets the owner id from
 * the project's owner or from the parent. Finally it hands the names to the factory, which turns
 * each one into RequirementStateFromProjectViewData.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class SelectRequirementStatesFromProjectViewDataService : EntityViewDataServiceBase<SelectRequirementStatesFromProjectViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectRequirementStatesFromProjectViewData resultViewData, 
            object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int depth1 = Math.Max(0, depth - 1);
            IEnumerable<object> data = new List<object>();
            // State names come from the session's project, not from sourceEntity, so they are
            // fetched even when no project is given.
            data = GetRequirementStates(session);
            if (sourceEntity != null)
            {
                // GetGrandChildCounts runs only at a depth of exactly 1, with the project's entity
                // id.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

            resultViewData.RequirementStates = ViewDataServiceFactory.QueryViewDataCollection<RequirementStateFromProjectViewData>(session, data, depth, filter);
        }

        private static IEnumerable<object> GetRequirementStates(RiaSession session)
        {
            // The requirement stereotype plus all of its sub-stereotypes in the session's project
            // decide which behaviours count; no context kinds are passed.
            IList<IStereoType> typeWithAllSubStereoTypes = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(Requirement)).GetStereoTypeWithAllSubStereoTypes(session, session.GetProject(), new StereoTypeContextKind[0]);
            // The criteria query joins each StereoTypeBehaviour to its StateMachine and keeps
            // those of the collected stereotypes whose machine's HierarchicalOwnerId starts with
            // the project's. For example, project "A.B" matches "A.B.C" but not "A.X". Duplicate
            // behaviour rows are dropped, and List runs the query. The rest works in memory,
            // collapsing shared machines and then repeated names, so two machines that each have a
            // state named Open give one Open.
            var stateNames = RiaSessionExtensions.GetNHibernateSession(session)
                .CreateCriteria<StereoTypeBehaviour>()
                .CreateAlias("StateMachine", "sm")
                .Add(Restrictions.In("StereoType.id", typeWithAllSubStereoTypes.Select<IStereoType, long>(stereo => stereo.Id).ToArray<long>()))
                .Add(Restrictions.Like("sm.HierarchicalOwnerId",
                    string.Format("{0}%", SessionExtension.GetProject(session).HierarchicalOwnerId)))
                .SetResultTransformer(new DistinctRootEntityResultTransformer())
                .List<StereoTypeBehaviour>()
                .Select<StereoTypeBehaviour, IStateMachine>(behaviour => behaviour.StateMachine)
                .Distinct<IStateMachine>()
                .SelectMany<IStateMachine, IState>(sm => sm.States.OfType<IState>())
                .Select<IState, string>(state => state.Name)
                .Distinct<string>();
            return stateNames;
        }
    }
}
