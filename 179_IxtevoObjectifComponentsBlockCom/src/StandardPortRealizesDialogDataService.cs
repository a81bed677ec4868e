/*
 * Converts a StandardPortRealizesRelationship to and from its dialog view data and creates new
 * ones under a parent. CopyFromEntity fills the user's tab settings, name, description, nested
 * element view data and the owning standard port's id. CopyToEntity stores the tab settings,
 * writes the fields back, updates the element and saves. CreateEntity sets ParentStandardPort for
 * a standard port parent, or only Instance.Parent for any other element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class StandardPortRealizesDialogDataService
		: EntityViewDataServiceBase	<StandardPortRealizesDialogData, StandardPortRealizesRelationship>
	{
        protected override void CopyFromEntity(RiaSession session, StandardPortRealizesDialogData resultViewData, object parentEntity, StandardPortRealizesRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            DatabaseUser currentUser = SessionExtension.GetDatabaseUser(session);
            // Tab settings are keyed by the current database user and the view data's runtime
            // type, and are read even when no entity exists yet.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, currentUser, resultViewData.GetType());

            if(sourceEntity != null)
            {
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                resultViewData.Description = sourceEntity.Description;

                // The element view data comes from the entity's Instance, with the unchanged depth
                // and filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // Ownership depends on parent type

                if (sourceEntity.ParentStandardPort != null)
                {
                    // ParentStandardPort is the only owner source. When it is null, OwnerEntityId
                    // is not set.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStandardPort);
                }
            
                // end of ownership

            }
            else
            {
                // Ownership depends on parent type
                if(parentEntity != null)
                {
                        // A new relationship reports the supplied parent as owner, unless that
                        // parent is null.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            
                
                // The element view data is initialised from the parent, because there is no
                // Instance to query.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);

            }
        }


        protected override void CopyToEntity(RiaSession session, StandardPortRealizesRelationship targetEntity, StandardPortRealizesDialogData sourceViewData)
        {
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
           
            // The name belongs to Instance, and the description to the relationship itself.
            targetEntity.Instance.Name = sourceViewData.Name;

            targetEntity.Description = sourceViewData.Description;

            // Reference to subelement 
            if(sourceViewData.Element != null)
            {
                // A null Element leaves the Instance's element values unchanged.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
        
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when no case matches. A null parent falls through to GetType, so callers
        /// must pass a non-null parent.
        /// </summary>
        protected override StandardPortRealizesRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            StandardPortRealizesRelationship newEntity = null;
              if(parentEntity is StandardPort)
            {
               
                StandardPort standardPortEntity = (StandardPort) parentEntity;                   
                newEntity = new StandardPortRealizesRelationship(session); 
                newEntity.ParentStandardPort = standardPortEntity;

            }
          
            else if(parentEntity is IElement)
            {
                // if element is of invalid type then instance of StandardPortRealizesRelationship can not be created
                IElement elementEntity = (IElement)parentEntity;
                newEntity = new StandardPortRealizesRelationship(session);    
                // Without ParentStandardPort, CopyFromEntity later finds no owner for this
                // relationship.
                newEntity.Instance.Parent = elementEntity;
            }
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance is run through the same tests again, and null comes back if
                // it matches none.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }

	}
}
