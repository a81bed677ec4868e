/*
 * Maps ProjectGroupMember entities to and from their dialog view data, which holds a relative
 * availability plus nested view data for the member group and the member user. Reading goes one
 * level deeper per call and hands each child to ViewDataServiceFactory with the depth reduced by
 * one. Writing pushes nested edits back through the factory before saving the member itself. New
 * members are created only under a ProjectGroup parent, either directly or through an
 * IDomainEntityWrapper that is unwrapped first.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Text; using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas; using Ixtevo.Objectif.Components.EntityComponent.Entities; using System.Collections; using Ixtevo.RiaFramework.RiaFilter;  using Ixtevo.RiaFramework.RiaServiceInterface; using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices {
    
    
    public class ProjectGroupDialogProjectGroupMemberViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectGroupMemberViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember> {
        
        /// <summary>
        /// Fills resultViewData from sourceEntity. When there is no entity, it builds an empty view
        /// owned by parentEntity, with its child views initialized.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectGroupMemberViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            // Children are read one level shallower, with a floor of zero: depth 3 gives 2, depth
            // 1 gives 0, and depth 0 also gives 0 rather than -1.
            int childDepth = Math.Max(0, (depth - 1));
            object parentEntityForChild = parentEntity;
            object parentEntityForChild2 = parentEntity;
            if ((sourceEntity != null))
            {
				GrandChildCounts grandChildCounts = null;
				// Grand-child counts are fetched for this entity only at depth 1, where the
				// children get depth 0, and are handed to both child queries. At any other depth
				// null is passed.
				if (depth == 1)
				{ 	// Get grandChildCounts here if we're at the end of a depth spectrum
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}
                resultViewData.RelativeAvailability = sourceEntity.RelativeAvailability;
                if ((sourceEntity.MemberProjectGroup != null))
                {
                    resultViewData.MemberProjectGroup = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<ProjectGroupDialogProjectGroupViewData>(session, sourceEntity.MemberProjectGroup, childDepth, filter, grandChildCounts);
                }
                if ((sourceEntity.MemberProjectUser != null))
                {
                    resultViewData.MemberProjectUser = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewData<ProjectGroupDialogProjectUserViewData>(session, sourceEntity.MemberProjectUser, childDepth, filter, grandChildCounts);
                }
                if ((sourceEntity.ProjectGroup != null))
                {
                    // The owner is the ProjectGroup this member belongs to. When that group is
                    // null, OwnerEntityId is left untouched.
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
                }
                // Returning here stops the empty-view setup below from overwriting the children
                // just copied.
                return;
            }
            // With no source entity the view is a blank template, owned by parentEntity when one
            // is given.
            if ((parentEntity != null))
            {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
			// Both children are initialized against the same parentEntity at the reduced depth, so
			// the template has child views to bind to.
			resultViewData.MemberProjectGroup = ViewDataServiceFactory.InitViewData<ProjectGroupDialogProjectGroupViewData>(session, parentEntityForChild, childDepth, filter);
			resultViewData.MemberProjectUser = ViewDataServiceFactory.InitViewData<ProjectGroupDialogProjectUserViewData>(session, parentEntityForChild2, childDepth, filter);
        }
        
        /// <summary>
        /// Writes the view back into targetEntity: each reference is cleared, created or
        /// re-pointed, and then the member is saved.
        /// </summary>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember targetEntity, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectGroupMemberViewData sourceViewData) {
			
			
            targetEntity.RelativeAvailability = sourceViewData.RelativeAvailability;
            if (sourceViewData.MemberProjectGroup == null) 
            {
                targetEntity.MemberProjectGroup = null;
            }
            else if (sourceViewData.MemberProjectGroup.IsTransient) 
            {
                // A transient child has no entity yet, so it is inserted first and the entity is
                // then loaded by the id the insert returns.
                EntityId memberProjectGroupId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.MemberProjectGroup);
                targetEntity.MemberProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, memberProjectGroupId);
            }
            else
            {
                // The reference is reloaded only when it is unset or points at a different id. In
                // both cases the child's own edits are then written through UpdateViewData.
                if ((targetEntity.MemberProjectGroup == null) || (sourceViewData.MemberProjectGroup.EntityId != EntityService.GetEntityId(session, targetEntity.MemberProjectGroup)))
                {
                    targetEntity.MemberProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, sourceViewData.MemberProjectGroup.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.MemberProjectGroup);
            }
            if (sourceViewData.MemberProjectUser == null) 
            {
                targetEntity.MemberProjectUser = null;
            }
            else if (sourceViewData.MemberProjectUser.IsTransient) 
            {
                // Uses the same insert-then-load order as the member group above.
                EntityId memberProjectUserId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.MemberProjectUser);
                targetEntity.MemberProjectUser = EntityService.QueryEntity<ProjectUser>(session, memberProjectUserId);
            }
            else
            {
                if ((targetEntity.MemberProjectUser == null) || (sourceViewData.MemberProjectUser.EntityId != EntityService.GetEntityId(session, targetEntity.MemberProjectUser)))
                {
                    targetEntity.MemberProjectUser = EntityService.QueryEntity<ProjectUser>(session, sourceViewData.MemberProjectUser.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.MemberProjectUser);
            }
            // Saved last, after every reference has been resolved.
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Returns a new member attached to a ProjectGroup parent, or null for any other unwrapped
        /// parent type.
        /// </summary>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity) {
			Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember result = null;
			if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup)) {
				Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup parentProjectGroup = ((Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup)(parentEntity));
				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroupMember();
				parentProjectGroup.AddItemToChildProjectGroupMembers(result);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// A wrapper is unwrapped and the call retried on the inner instance, so a wrapped
				// ProjectGroup reaches the first branch. A null parentEntity fails the is-test and
				// reaches GetType, which throws NullReferenceException.
				result = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)(parentEntity)).GetInstance());
			}
			return result;
        }
    }
}
