/*
 * Reads a project user into view data offered for allocation: the linked user's id, the database
 * user's full name and id when present, and the owner id. With no source entity, only the owner id
 * is set, from the parent. The service defines reading only, with no copy back to the entity.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Data service for managing <see cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AvailableProjectUserViewData"/> view data entities.
    /// </summary>
    public class AvailableProjectUserViewDataService :  Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<AvailableProjectUserViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>
    {

        /// <summary>
        /// Copies the values from an existing entity to target view data object.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, AvailableProjectUserViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
        
            if (sourceEntity != null)
            {
				// A project user without a linked user leaves UserId and both database-user fields
				// unset.
				if (sourceEntity.User != null)
                {
				    // A user without a database user still gets its UserId; the full name and
				    // database user id stay unset.
				    if (sourceEntity.User.DatabaseUser != null)
    				{
    						resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
    						resultViewData.DatabaseUserId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
    				}
    				
    				resultViewData.UserId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.User);
    			}

				// Copy values for the owner entity identity
				if(sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
				}
            }
            else if(null != parentEntity)
     		{
    			// The parent serves as the owner when no project user exists yet.
    			resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }
        
    		
    }
}
