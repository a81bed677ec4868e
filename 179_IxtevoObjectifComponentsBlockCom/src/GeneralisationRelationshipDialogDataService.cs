/*
 * Converts a GeneralisationRelationship entity to its dialog view data, writes edited dialog data
 * back, and creates new relationships under a parent. CopyFromEntity fills the tab settings, name,
 * description, nested element view data and owner id. CopyToEntity writes those values back and
 * saves the entity. CreateEntity picks the parent property to set from the parent's runtime type.
 * The five parent properties it can set are the ones CopyFromEntity checks, in the same order, to
 * find the owner.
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
	public class GeneralisationRelationshipDialogDataService
		: EntityViewDataServiceBase	<GeneralisationRelationshipDialogData, GeneralisationRelationship>
	{
        protected override void CopyFromEntity(RiaSession session, GeneralisationRelationshipDialogData resultViewData, object parentEntity, GeneralisationRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            DatabaseUser currentUser = SessionExtension.GetDatabaseUser(session);
            // Tab position settings are loaded for the current database user and keyed by the view
            // data's runtime type. This happens for existing and new relationships alike.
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

                // The nested element view data is queried from the relationship's Instance,
                // passing the same depth and filter through without reducing them.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // Ownership depends on parent type

                if (sourceEntity.ParentBlock != null)
                {
                    // The parent properties are tested in a fixed order: ParentBlock,
                    // ParentBlockValueType, ParentBlockInterface, ParentFlowSpecification, then
                    // ParentSignal. The first non-null one supplies the owner id. If all are null,
                    // OwnerEntityId is left as it was.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
                }
                else if(sourceEntity.ParentBlockValueType != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockValueType);
                }
                else if(sourceEntity.ParentBlockInterface != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockInterface);
                }

                else if(sourceEntity.ParentFlowSpecification != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentFlowSpecification);
                }

                else if(sourceEntity.ParentSignal != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSignal);
                }
            
                // end of ownership

            }
            else
            {
                // Ownership depends on parent type
                if(parentEntity != null)
                {
                        // A new relationship takes the supplied parent as its owner, whatever that
                        // parent's type. With a null parent no owner id is set.
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            
                
                // There is no entity to query yet, so the element view data is initialised from
                // the parent instead.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);

            }
        }


        protected override void CopyToEntity(RiaSession session, GeneralisationRelationship targetEntity, GeneralisationRelationshipDialogData sourceViewData)
        {
            // View settings are stored before any entity field changes and do not depend on the
            // entity.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
           
            // The name is kept on the relationship's Instance, while the description sits on the
            // relationship itself.
            targetEntity.Instance.Name = sourceViewData.Name;

            targetEntity.Description = sourceViewData.Description;

            // Reference to subelement 
            if(sourceViewData.Element != null)
            {
                // When Element is null, the Instance keeps its current element values and only the
                // name above changes.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
        
            // SaveOrUpdate persists both newly created and existing relationships.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent matches no case. A null parent fails every is test and
        /// reaches the final GetType call, so callers must pass a non-null parent.
        /// </summary>
        protected override GeneralisationRelationship CreateEntity(RiaSession session, object parentEntity)
        {
            GeneralisationRelationship newEntity = null;
              // Concrete parent types are tested before IElement. A parent matching one of them
              // gets the specific parent property instead of only Instance.Parent.
              if(parentEntity is Block)
            {
               
                Block blockEntity = (Block) parentEntity;                   
                newEntity = new GeneralisationRelationship(session); 
                newEntity.ParentBlock = blockEntity;

            }
          
            else if(parentEntity is BlockValueType)
            {
               
                BlockValueType blockValueTypeEntity = (BlockValueType) parentEntity;                   
                newEntity = new GeneralisationRelationship(session); 
                newEntity.ParentBlockValueType = blockValueTypeEntity;

            }
          
            else if(parentEntity is BlockInterface)
            {
               
                BlockInterface blockInterfaceEntity = (BlockInterface) parentEntity;                   
                newEntity = new GeneralisationRelationship(session); 
                newEntity.ParentBlockInterface = blockInterfaceEntity;

            }
          
            else if(parentEntity is FlowSpecification)
            {
               
                FlowSpecification flowSpecificationEntity = (FlowSpecification) parentEntity;                   
                newEntity = new GeneralisationRelationship(session); 
                newEntity.ParentFlowSpecification = flowSpecificationEntity;

            }
          
            else if(parentEntity is Signal)
            {
               
                Signal signalEntity = (Signal) parentEntity;                   
                newEntity = new GeneralisationRelationship(session); 
                newEntity.ParentSignal = signalEntity;

            }
          
            else if(parentEntity is IElement)
            {
                // if element is of invalid type then instance of GeneralisationRelationship can not be created
                IElement elementEntity = (IElement)parentEntity;
                newEntity = new GeneralisationRelationship(session);    
                // Only Instance.Parent is set here, so CopyFromEntity later finds none of the five
                // parent properties and reports no owner.
                newEntity.Instance.Parent = elementEntity;
            }
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped with GetInstance and the method recurses. If the wrapped
                // object matches no case, the result is still null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }

	}
}
