/*
 * Converts a StateAccess, which links a state to a project group or project user with an access
 * kind, into StateAccessViewData and back. Reading labels the grantee by type name and copies the
 * kind, the grantee ids, names and the owning state's id. Writing resolves the group and user from
 * their ids and saves.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices
{
	public class StateAccessViewDataService : EntityViewDataServiceBase<StateAccessViewData, StateAccess>
	{
        protected override void CopyFromEntity(RiaSession session, StateAccessViewData resultViewData, object parentEntity, StateAccess sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // A group takes precedence over a user. When both are set, StereoTypeHierarchy is
                // "ProjectGroup" and ProjectUserFullName stays unset; when neither is set, both
                // stay unset.
                if (sourceEntity.ProjectGroup != null)
                {
                    resultViewData.StereoTypeHierarchy = typeof(ProjectGroup).Name;
                }
                else if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.StereoTypeHierarchy = typeof(ProjectUser).Name;
                    // The full name is reached by going from the user to its database user.
                    resultViewData.ProjectUserFullName = sourceEntity.ProjectUser.User.DatabaseUser.FullName;
                }
            }

            if (sourceEntity != null)
            {
                resultViewData.StateAccessKind = sourceEntity.StateAccessKind;

                if (sourceEntity.ProjectGroup != null)
                {
                    resultViewData.ProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
                    resultViewData.ProjectGroupName = sourceEntity.ProjectGroup.Name;
                }

                // Unlike the label above, the user id is set whenever a user exists, even when a
                // group is also set.
                if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }

                if (sourceEntity.State != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.State);
                }
            }
            else if (parentEntity != null)
            {
                // There is no permission yet, so the owner id comes from the parent.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

		protected override void CopyToEntity(RiaSession session, StateAccess targetEntity, StateAccessViewData sourceViewData)
		{
			targetEntity.StateAccessKind = sourceViewData.StateAccessKind;
			// Both grantees are looked up from the view's ids on every save and assigned as
			// returned, so the view alone decides which group and user the permission points to.
			targetEntity.ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, sourceViewData.ProjectGroupId);
			targetEntity.ProjectUser = EntityService.QueryEntity<ProjectUser>(session, sourceViewData.ProjectUserId);
            session.SaveOrUpdate(targetEntity);
        }

		/// <summary>
		/// Creates the domain object that should be the target of CopyToEntity, given the session and the owner of the domain object to create, .
		/// </summary>
		/// <param name="session">The session to use when creating the entity.</param>
		/// <param name="parentEntity">The owner of the created entity.</param>
		/// <returns>The new domain object created.</returns>
		protected override StateAccess CreateEntity(RiaSession session, object parentEntity)
		{
			StateAccess stateAccess = null;

			// Only a state can own a new permission, which is added through AddItemToStateAccess.
			// A wrapper is unwrapped and the check is tried again; any other parent gives null.
			if (parentEntity is IState)
			{
				IState parent = (IState)parentEntity;
				stateAccess = new StateAccess();
				parent.AddItemToStateAccess(stateAccess);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				stateAccess = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return stateAccess;
		}
	}
}
