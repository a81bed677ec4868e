/*
 * Maps a standard port to the compact view data used for a port node: name, stereotype id and
 * name, and owner id. It can read from a live port or from a port revision. For a revision no
 * owner id is read. CreateEntity attaches a new port to a block or an element, unwrapping wrapper
 * parents first. CopyToEntity ignores query-only view data; otherwise it defaults a missing name
 * and stereotype, writes both to the port and saves it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class StandardPortNodeStandardPortViewDataService : EntityAndRevisionViewDataServiceBase<StandardPortNodeStandardPortViewData, StandardPort, StandardPortRevision>
	{
		protected override void CopyFromEntity(RiaSession session, StandardPortNodeStandardPortViewData resultViewData, object parentEntity, StandardPort sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Without a port, only the owner id is filled, from the parent.
			if(sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				// The stereotype fields are set only when the port has a stereotype; otherwise
				// they keep whatever the view data already held.
				if(sourceEntity.Instance.StereoType!=null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName =sourceEntity.Instance.StereoType.Name;
				}

				// The owner id comes from the port's block and is left unset when there is none.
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
				// This branch hands the unwrapped instance back to this override, so the block and
				// element rules above are applied to it.
				entity = (CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance()));
			}

			// Null is returned when the parent matches none of the branches.
			return entity;
		}

	    protected override void CopyToEntity(RiaSession session, StandardPort targetEntity, StandardPortNodeStandardPortViewData sourceViewData)
	    {
	        // Query-only data writes nothing and saves nothing.
	        if (sourceViewData.IsQueryOnly) return;

		    // A null name becomes an empty string on the view data as well as on the port.
		    if (sourceViewData.Name == null) sourceViewData.Name = "";

		    // A missing stereotype id is filled with the id of the global stereotype named
		    // StandardPort, which is then loaded back by that id. This gives an unstyled port that
		    // default.
		    if(sourceViewData.StereoTypeId == null)
		    {
			    sourceViewData.StereoTypeId = 
				    EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StandardPort"));
		    }

			// Element
			targetEntity.Instance.Name = sourceViewData.Name;

			// The stereotype is resolved by id on every save, replacing the port's current one.
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// This overload reads the same name and stereotype fields from a revision but sets no
		/// owner id and does not use the parent.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, StandardPortNodeStandardPortViewData resultViewData, object parentEntity, StandardPortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			if(sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
				if(sourceEntity.Instance.StereoType!=null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName =sourceEntity.Instance.StereoType.Name;
				}
			}
		}
	}
}
