/*
 * Converts between an activity resource and its allocated-resource view data. Reading copies the
 * planned working time and its unit, the project user's id and disabled flag, and the owner id;
 * with no source entity, it takes the owner id from the parent instead. Writing copies the two
 * time values back, replaces the project user with the one looked up by id, and then saves the
 * resource. A new resource is created under an activity, under any other element, or under the
 * instance held by a wrapper.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using System.Collections;

    /// <summary>
    /// Data service for managing <see cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AllocatedActivityResourceViewData"/> view data entities.
    /// </summary>
    public class AllocatedActivityResourceViewDataService :  Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<AllocatedActivityResourceViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource>
    {

        /// <summary>
        /// Copies the values from an existing entity to target view data object.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, AllocatedActivityResourceViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
        
            if (sourceEntity != null)
            {
            
                // Copy values for the properties from entity instance to view data
                
                resultViewData.PlannedWorkingTimeUnit = sourceEntity.PlannedWorkingTimeUnit;
                // The time value and its unit are copied as a pair in both directions, so the
                // number is always read together with the unit stored beside it.
                resultViewData.PlannedWorkingTime = sourceEntity.PlannedWorkingTime;
                // Without a project user, ProjectUserId and ProjectUserIsDisabled keep whatever
                // values the view data already held.
                if (sourceEntity.ProjectUser != null)
                {
					resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
					resultViewData.ProjectUserIsDisabled = sourceEntity.ProjectUser.IsDisabled;
                }

				// Copy values for the owner entity identity
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
				}
            }
            else if(null != parentEntity)
     		{
    			// Without a source entity only the owner id is set, taken from the parent.
    			resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }
    
        /// <summary>
        /// Copies the values from a view data source object to target entity.
        /// </summary>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource targetEntity, AllocatedActivityResourceViewData sourceViewData)
        {
        	// Copy values for the properties from view data to entity instance
            targetEntity.PlannedWorkingTimeUnit = sourceViewData.PlannedWorkingTimeUnit;
            targetEntity.PlannedWorkingTime = sourceViewData.PlannedWorkingTime;
            			
            // The project user is always replaced by the result of looking up the view data's id,
            // not compared with the current one first.
            targetEntity.ProjectUser = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser> (session, sourceViewData.ProjectUserId);
            				    

            // Saved once after all three fields are set, so the single call stores the time values
            // and the project user together.
            session.SaveOrUpdate(targetEntity);
            
        }
    	
    		
            /// <summary>
            /// Create the entity instance.
            /// </summary>
            protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
            {
    			// The checks run in order, so an Activity parent sets the Activity property rather
    			// than going through AddItemToOwnedElements. A parent that is none of the three
    			// kinds returns null, and a null parent reaches the GetType call, which throws.
    			Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource targetInstance = null;
    
    			if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)
    			{
    				var parentActivity = (Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)parentEntity;
    				targetInstance = new Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource();
    				targetInstance.Activity = parentActivity;
    			}
    			else if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
    			{
    				var parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
    				targetInstance = new Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource();
    				parent.AddItemToOwnedElements(targetInstance);
    			}
    			else if(typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    			{
    				// Recurses with the unwrapped instance, so a wrapped Activity ends in the
    				// first branch.
    				targetInstance = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
    			}
    
    			return targetInstance;
    		}
    }
}
