/*
 * Maps a standard port entity to and from the view data of its dialog. CopyFromEntity first
 * normalises the parent, turning a block node or an internal block diagram into its block and a
 * part node into its block aggregation. It then fills the user's dialog settings, the name, the
 * description, a nested element view data and the owner entity id. CreateEntity attaches a new
 * port to a block or an element, unwrapping wrapper parents first. CopyToEntity defaults a null
 * name, sets the port's stereotype, stores the dialog settings, copies the fields, updates the
 * element data and saves the port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{

	public class StandardPortDialogDataService : EntityViewDataServiceBase<StandardPortDialogData, StandardPort>
	{
		protected override void CopyFromEntity(RiaSession session, StandardPortDialogData resultViewData, object parentEntity, StandardPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{

			int newDepth = Math.Max(0, depth-1);

            object dialogEntity = null;

		    // Only the first matching type is replaced. For example, a port dialog opened from a
		    // part node without a port gets the owner id of that node's block aggregation.
		    if (parentEntity is BlockNode)
		    {
		        BlockNode node = (BlockNode)parentEntity;
		        parentEntity = node.Block;
		    }
            else if (parentEntity is InternalBlockDiagram)
            {
                InternalBlockDiagram node = (InternalBlockDiagram)parentEntity;
                parentEntity = node.Block;
            }
            else if (parentEntity is PartNode)
            {
                PartNode partNode = (PartNode)parentEntity;
                parentEntity = partNode.BlockAggregation;
            }

            DatabaseUser user = session.GetDatabaseUser();
            // Dialog settings are looked up per database user and per view data type.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, user, resultViewData.GetType());

			if(sourceEntity != null)
			{
				// Grandchild counts for the port's own entity id are requested only at depth 1.
				if(1 == depth)
				{
				    EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
				    GetGrandChildCounts(session, ownerId);
				}

				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Description = sourceEntity.Description;

				// The element data comes from the port's instance, at the caller's depth and
				// filter.
				resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth , filter);

				// The owner is the port's block when it has one; otherwise OwnerEntityId is left
				// unchanged.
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

				// Without a port, the element data is initialised from the normalised parent, for
				// example the block behind a block node.
				resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType , depth, filter);
			}

		    if (dialogEntity != null)
		    {
		        resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogEntity, newDepth, filter);
		    }
}

		protected override StandardPort CreateEntity(RiaSession session, object parentEntity)
		{
			StandardPort entity = null;
			// Parent checks run in order: block, then element, then wrapper.
			if(parentEntity is Block)
			{
                Block block = (Block)parentEntity;
				entity = new StandardPort(session);
				entity.Block = block;
			}

            // Domain-centric
            // If we are creating some other parent entity, let the domain object know that we need to create
            // a standard port ourselves, since ownership isn't determined in the view data object
            else if(parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                entity = new StandardPort(session);
                entity.Instance.Parent = element;
            }

            // Usage-centric
            // This allows services to delegate requests for creating entities by passing
            // wrapper objects to the caller service.
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				entity = (CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()));
			}

			// Null is returned when the parent matches none of the branches.
			return entity;
		}

	    protected override void CopyToEntity(RiaSession session, StandardPort targetEntity, StandardPortDialogData sourceViewData)
	    {
		    // A null name becomes an empty string on the view data itself, so the same value is
		    // written to the instance. On every save, the next statement resets the stereotype to
		    // the global one looked up by the StandardPort type.
		    if (sourceViewData.Name == null) sourceViewData.Name = "";

            // Element
		    targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(StandardPort));

	        // Dialog settings are stored per view data type before the entity fields are copied.
	        SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

		    targetEntity.Instance.Name = sourceViewData.Name;
	        targetEntity.Description = sourceViewData.Description;

			// The nested element data is applied only when present.
			if(sourceViewData.Element != null)
			{
				ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
			}
			// The port is saved after the stereotype, name, description and element data are set.
			session.SaveOrUpdate(targetEntity);
		}
	}
}
