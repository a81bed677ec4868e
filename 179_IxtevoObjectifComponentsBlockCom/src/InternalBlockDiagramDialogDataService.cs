/*
 * Maps an internal block diagram entity to and from the view data of its dialog. On read,
 * CopyFromEntity fills in the user's tab position settings, the name and descriptions, and a
 * nested element-state view data. It also records an owner entity id, taken from the diagram's
 * block or, when there is no diagram yet, from the parent. CreateEntity builds a new diagram
 * attached to a block or an element, unwrapping wrapper parents first. CopyToEntity stores the tab
 * settings, copies the edited fields onto the diagram and its instance, updates the nested element
 * data and then saves the diagram through the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

	public class InternalBlockDiagramDialogDataService : EntityViewDataServiceBase<InternalBlockDiagramDialogData, InternalBlockDiagram>
	{
		protected override void CopyFromEntity(RiaSession session, InternalBlockDiagramDialogData resultViewData, object parentEntity, InternalBlockDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

			int newDepth = Math.Max(0, depth-1);

		    // A block node parent is replaced by its block, so when no diagram exists the owner id
		    // and the initialised element state refer to the block rather than the node.
		    if (parentEntity is BlockNode)
		    {
		    	BlockNode node = (BlockNode)parentEntity;
		    	parentEntity = node.Block;
		    }

			DatabaseUser user = session.GetDatabaseUser();
		    // Tab positions are looked up per database user and per view data type, so every
		    // dialog of this type shares one setting for that user.
		    resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

			if(sourceEntity != null)
			{
				// Grandchild counts for the diagram's own entity id are requested only at depth 1.
				if(1 == depth)
				{
				    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
				    GetGrandChildCounts(session, ownerId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;

				// The element state is queried from the diagram's instance with the caller's depth
				// and filter unchanged.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth , filter);

				// The owner id is set only when the diagram has a block; otherwise this method
				// leaves it as it was.
				if(sourceEntity.Block != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}
			}
			else
			{
				if(parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// With no diagram, the element state is initialised rather than queried, using the
				// parent as already replaced above.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType , depth, filter);
			}
		}

		protected override InternalBlockDiagram CreateEntity(RiaSession session, object parentEntity)
		{
			InternalBlockDiagram entity = null;
			// Parents are tested in order: block, then any element, then wrapper, and the first
			// match decides how the diagram is attached.
			if(parentEntity is Block)
			{
                Block block = (Block)parentEntity;
				entity = new InternalBlockDiagram(session);
				entity.Block = block;
			}

            // Domain-centric
            // If we are creating some other parent entity, let the domain object know that we need to create
            // a internal block diagram ourselves, since ownership isn't determined in the view data object
            else if(parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new InternalBlockDiagram(session);
                entity.Instance.Parent = element;
            }

            // Usage-centric
            // This allows services to delegate requests for creating entities by passing
            // wrapper objects to the caller service.
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = (CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()));
			}

			// When the parent is neither a block, an element nor a wrapper, no branch runs and
			// null is returned.
			return entity;
		}

	    protected override void CopyToEntity(RiaSession session, InternalBlockDiagram targetEntity, InternalBlockDiagramDialogData sourceViewData)
	    {
	        // Tab settings are stored before any entity field is touched and do not depend on the
	        // diagram.
	        SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

	        // Element
	        targetEntity.Instance.Name = sourceViewData.Name;
	        targetEntity.Description = sourceViewData.Description;
	        targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

			// A null nested element leaves the instance's element data as it was; only the name
			// and descriptions are written.
			if(sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			// The diagram is saved only after all fields and the nested element data have been
			// applied.
			session.SaveOrUpdate(targetEntity);
		}
	}
}
