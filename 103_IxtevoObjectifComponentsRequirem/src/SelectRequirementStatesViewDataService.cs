	/*
	 * Builds the view data used to pick requirement states for an organization. CopyFromEntity
	 * sets the owner id from the organization's owner, or from the parent when no organization is
	 * given. It then fills RequirementStates by passing state names through the view data factory
	 * as RequirementStateViewData items. GetRequirementStates looks up the state machines tied by
	 * stereotype behaviours to the global requirement stereotype and its sub-stereotypes. It
	 * returns the distinct state names in sorted order.
	 */
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
    public class SelectRequirementStatesViewDataService
        : EntityViewDataServiceBase<SelectRequirementStatesViewData, Organization> {

        protected override void CopyFromEntity(RiaSession session,
                SelectRequirementStatesViewData resultViewData, 
                object parentEntity,
                Organization sourceEntity,
                Type entityType,
                int depth,
                IEnumerable<Filter> filter) {

            var nextParentEntity = sourceEntity;

            IEnumerable<object> requirementStates = new List<object>();
            requirementStates = GetRequirementStates(session);

            if (nextParentEntity != null)
            {
                // Grandchild counts for the organization are requested only at depth 1.
                if(depth == 1)
                {
                    var id = EntityService.GetEntityId(session, nextParentEntity);
                    this.GetGrandChildCounts(session, id);
                }

				if (nextParentEntity.Owner != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, nextParentEntity.Owner);
                }
            }
            else if (parentEntity != null) {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // The same depth and filter are passed on to the state items, and the states do not
            // depend on the organization.
            resultViewData.RequirementStates = ViewDataServiceFactory.QueryViewDataCollection<RequirementStateViewData>(session, requirementStates, depth, filter);
		}
		private static IEnumerable<object> GetRequirementStates(RiaSession session)
        {
            List<string> stateList = new List<string>();
            var paStereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
            // The like pattern is the requirement stereotype's hierarchical id followed by a
            // wildcard. It matches that stereotype and every stereotype whose hierarchical id
            // starts with it. The states of all matched state machines are flattened into one
            // sequence.
            foreach (IStateElement instance in RiaSessionExtensions.GetNHibernateSession(session).CreateQuery("select b.StateMachine from StereoTypeBehaviour as b where b.StereoType.HierarchicalSuperStereotypeId like :stereotypeIdPrefix").SetString("stereotypeIdPrefix", paStereoType.HierarchicalSuperStereotypeId + "%").List<IStateMachine>().SelectMany(sm => sm.States)) {
                // Only elements of type IState are kept, and a name shared by several machines is
                // added once.
                if(instance is IState&& !stateList.Contains(instance.Name))
                    stateList.Add(instance.Name);
            }
            // The query is deferred, so sorting happens when the caller enumerates; it uses the
            // default string ordering.
            return from name in stateList
                   orderby name
                   select name;
        }
    }
}
