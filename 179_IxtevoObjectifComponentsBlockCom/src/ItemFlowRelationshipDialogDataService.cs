/*
 * Maps an item flow relationship entity to and from its dialog view data. CopyFromEntity copies
 * the description and instance name, loads the nested element view, and records the owner as the
 * parent block or else the parent port; for a missing entity it builds an empty element view from
 * the parent instead. CopyToEntity writes the same fields back, forwards element changes through
 * the factory and then saves. CreateEntity makes a new relationship and attaches it according to
 * the parent's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	// Begin ViewDataService ItemFlowRelationshipDialogDataService

  /// <summary>
  /// Провайдер обслуживания представлений данных для <see cref="ItemFlowRelationshipDialogData"/> 
  /// </summary>
	public class ItemFlowRelationshipDialogDataService : EntityViewDataServiceBase<ItemFlowRelationshipDialogData, ItemFlowRelationship>
	{

		/// <inherited/>
		protected override void CopyFromEntity(
			RiaSession session,
			ItemFlowRelationshipDialogData resultViewData,
			object parentEntity,
			ItemFlowRelationship sourceEntity,
			Type entityType,
			int depth,
      IEnumerable<global::Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			int childDepth = Math.Max(0, depth - 1);
			object parentEntityNext = parentEntity;
			if (sourceEntity != null)
			{
			    if (depth == 1)
			    {
			        EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
			    }
                resultViewData.Description = sourceEntity.Description;
				resultViewData.Name = sourceEntity.Instance.Name;
				// The element view is queried with the caller's own depth and entity type, not a
				// reduced depth.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
			    // The parent block takes precedence; the parent port is read only when no block is
			    // set, and with neither the owner id is left as it was.
			    if (sourceEntity.ParentBlock != null)
			    {
			        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
			    }
                else if (sourceEntity.ParentPort != null)
			    {
			        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPort);
			    }
            }
			else
			{
                // With no entity the view is being prepared for creation, so the owner id comes
                // from the parent passed in.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // InitViewData gives an empty element view seeded from the parent, so the dialog
                // has element data even before anything is saved.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<global::Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>(session, parentEntityNext, entityType, depth, filter);
			}
		}

		/// <inherited/>
		protected override void CopyToEntity(RiaSession session, ItemFlowRelationship targetEntity, ItemFlowRelationshipDialogData sourceViewData)
		{
			targetEntity.Description = sourceViewData.Description;
			targetEntity.Instance.Name = sourceViewData.Name;
	        // A null element view leaves the instance's element data unchanged rather than
	        // clearing it.
	        if (sourceViewData.Element != null)
	        {
	            ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
	        }

            // The save comes after the nested element update, so one call persists the
            // relationship with all copied fields.
            session.SaveOrUpdate(targetEntity);
		}

		/// <inherited/>
		protected override ItemFlowRelationship CreateEntity(RiaSession session, object parentEntity)
		{
		    ItemFlowRelationship result = null;
            // The specific parent types are tested before the general IElement case, and the first
            // match decides how the relationship is attached.
            if (parentEntity is Block)
			{
				Block entity = (Block) parentEntity;
				result = new ItemFlowRelationship(session);
				result.ParentBlock = entity;
			}
            else if (parentEntity is Port)
			{
				Port entity = (Port) parentEntity;
				result = new ItemFlowRelationship(session);
				result.ParentPort = entity;
			}
			else if (parentEntity is global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
			{
				global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement entity = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement) parentEntity;
				result = new ItemFlowRelationship(session);
				result.Instance.Parent = entity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A wrapper is unwrapped and the method recurses on the inner instance, so a
				// wrapped Block or Port is handled like a bare one.
				result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
            // The result is null when the parent matches none of the tested types.
            return result;
		}
	}

	// End ViewDataService ItemFlowRelationshipDialogDataService
}
