/*
 * Converts standard-port uses relationships between their entity wrapper and their semantic view
 * data, and creates new ones under a parent. The read side copies the name, client and server
 * element ids, the stereotype and the owning port's id. When no entity exists, it instead seeds
 * the global stereotype and the parent's id. The write side skips query-only view data, fills in a
 * default stereotype if none is given, resolves the ids into entities and saves. A revision read
 * copies the same fields except the owner.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	public class StandardPortUsesLinkSemanticViewDataService : Ixtevo.RiaFramework.RiaServices.EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkSemanticViewData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesRelationshipRevision>
	{
		/// <summary>
		///  Sets the fields of the resultViewData.  
		/// </summary>
		/// <param name='session'>Current session.</param>
		/// <param name='resultViewData'>Viewdata to set the fields of.</param>
		/// <param name='sourceEntity'>The entity to copy the fields from.</param>
		/// <param name='entityType'>The real type of sourceEntity.</param>
		/// <param name='depth'>Depth of the copying.</param>
		protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkSemanticViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{

			// A missing entity means a relationship not yet created, so the stereotype defaults to
			// the global one looked up by name.
			if (sourceEntity == null)
			{
				resultViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortUsesRelationship"));
			}

			if (sourceEntity != null)
			{								resultViewData.Name = sourceEntity.Instance.Name;
				// A null client, stereotype or server on the instance leaves the matching
				// view-data field as it was.
				if (sourceEntity.Instance.ClientElement != null)
				{
				    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.Instance.ServerElement != null)
				{
				    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
				}

								// The owner id is taken only from the parent port. Without one,
								// `OwnerEntityId` is not set here.
								if (sourceEntity.ParentStandardPort != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentStandardPort);
				}

			}
			else
			{				if (parentEntity != null)
				{
					// For a relationship not yet created, the parent given by the caller becomes
					// the owner id.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}		
		}

		/// <summary>
		///  Sets the fields of the targetEntity according to the given sourceViewData.
		/// </summary>
		/// <param name='session'>Current session.</param>
		/// <param name='targetEntity'>Entity to set the fields of.</param>
		/// <param name='sourceViewData'>The viewdata to copy the fields from.</param>
		protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship targetEntity, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkSemanticViewData sourceViewData)
		{
		    // Query-only view data returns before any change. No stereotype is defaulted, no field
		    // is written and nothing is saved.
		    if (sourceViewData.IsQueryOnly)
		    {
		        return;
		    }
		    // The default stereotype id is stored back into the caller's view data before being
		    // resolved to an entity.
		    if (sourceViewData.StereoTypeId == null)
		    {
		        sourceViewData.StereoTypeId = EntityService.GetEntityId(session, SessionExtension.GetGlobalStereoTypeByName(session, "StandardPortUsesRelationship"));
		    }
		
				// Each field is overwritten from the view data, and the server and client ids are
				// resolved through `EntityService`.
				targetEntity.Instance.Name = sourceViewData.Name;
				targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
				targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
				targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
				
				// The save follows all field assignments, so the stored entity reflects the
				// complete view data.
				session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// The first match wins: a `StandardPort` parent becomes the owning port, and any other
		/// `IElement` becomes the instance's parent.
		/// </summary>
		protected override StandardPortUsesRelationship CreateEntity(RiaSession session, object parentEntity)
		{
			

			StandardPortUsesRelationship entity = null;
			if (parentEntity is StandardPort)
			{
				StandardPort owner = (StandardPort)parentEntity;
				entity = new StandardPortUsesRelationship(session);
				entity.ParentStandardPort = owner;
			}
			else if (parentEntity is IElement)
			{
				IElement owner = (IElement)parentEntity;
				entity = new StandardPortUsesRelationship(session);
                entity.Instance.Parent = owner;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// A domain wrapper is unwrapped and the call recurses on its inner instance. If no
				// case matches, null is returned.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}

		/// <summary>
		///  Sets the fields of the resultViewData.
		/// </summary>
		/// <param name='session'>Current session.</param>
		/// <param name='resultViewData'>The viewdata to set the fields of.</param>
		/// <param name='sourceEntity'>The entity to copy the fields from.</param>
		/// <param name='depth'>Depth of the copying.</param>
		protected override void CopyFromEntityRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.StandardPortUsesLinkSemanticViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.StandardPortUsesRelationshipRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
					
			// A null revision leaves the view data untouched. The owner id is never set on this
			// path, even when a revision exists.
			if (sourceEntity != null)
			{				
								resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.ClientElement != null)
				{
				    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
				}

				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.Instance.ServerElement != null)
				{
				    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
				}

				
			}
			
		}	
	}
}
