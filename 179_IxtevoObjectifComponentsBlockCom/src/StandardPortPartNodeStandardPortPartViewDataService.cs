using System;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Standard port part node standard port part view data service
    /// </summary>
    public class StandardPortPartNodeStandardPortPartViewDataService : EntityAndRevisionViewDataServiceBase<StandardPortPartNodeStandardPortPartViewData, StandardPortPart, StandardPortPartRevision>
    {

			#region Domain

		/// <summary>
		/// Copy from entity.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, StandardPortPartNodeStandardPortPartViewData resultViewData, object parentEntity, StandardPortPart sourceEntity, 
            Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter) 
		{

						
					// With no stored part only the owner id is set, taken from the parent being
					// created under.
					if (sourceEntity != null)
					{
						// Process single child
									if (sourceEntity.Instance.StereoType != null)
									{
										resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
										resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
									}
						
						// Process single child
									if (sourceEntity.StandardPort != null)
									{
										resultViewData.StandardPortId = EntityService.GetEntityId(session, sourceEntity.StandardPort);
										resultViewData.StandardPortName = sourceEntity.StandardPort.Instance.Name;
												// Process single child

												if (sourceEntity.StandardPort.Instance.StereoType != null)
												{
													resultViewData.StandardPortStereoTypeId = EntityService.GetEntityId(session, sourceEntity.StandardPort.Instance.StereoType);
													resultViewData.StandardPortStereoTypeName = sourceEntity.StandardPort.Instance.StereoType.Name;
												}
										
									}
						
						// Process single child
									if (sourceEntity.BlockAggregation != null)
						{
							// A block aggregation owner takes precedence over a reference property
							// owner when both are set.
							resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockAggregation);
						}
						// Process single child
									else if (sourceEntity.ReferenceProperty != null)
						{
							resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceProperty);
						}
												
					}
					
                    else
                    {
                        if (parentEntity != null)
                        {
                            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                        }
					}
					

						}
        		/// <summary>
		/// Copy to entity.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, StandardPortPart targetEntity, StandardPortPartNodeStandardPortPartViewData sourceViewData) 
		{


			// A query only node is not written back
			if (sourceViewData.IsQueryOnly)
		{		return;		}
			
			// Ensure element naming is as per metatype.
			if (sourceViewData.StandardPortName == null)
			{
				// A null port name is stored as an empty string so that the name written to the
				// port is never null.
				sourceViewData.StandardPortName = "";
			}

			// Set the default stereotype if it has not already 
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("StandardPortPart"));
			}

			
			targetEntity.Name = "";
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// The current port id is captured before the port may be replaced below.
			EntityId targetEntityStandardPortId = targetEntity.StandardPort == null ? null : EntityService.GetEntityId(session, targetEntity.StandardPort);
			if (sourceViewData.StandardPortId == null)
			{
				targetEntity.StandardPort = null;
			}
			else if (!sourceViewData.StandardPortId.EqualsIgnoreVersion(targetEntityStandardPortId) )
			{
				targetEntity.StandardPort = EntityService.QueryEntity<StandardPort>(session, sourceViewData.StandardPortId);
			}
			else if (targetEntityStandardPortId == sourceViewData.StandardPortId)
			{
				targetEntity.StandardPort.Instance.Name = sourceViewData.StandardPortName;
				targetEntity.StandardPort.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StandardPortStereoTypeId);
				session.SaveOrUpdate(targetEntity.StandardPort);
			}
			else
			{
				// Same port but a different version means the port was changed by someone else
				// since it was read, so the save is refused.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			// The part is saved after the port so that the port's rename is saved first.
			session.SaveOrUpdate(targetEntity);
		}
        		#endregion
		#region View data Creation

		
		/// <summary>
		/// Create a domain entity and associate it with the supplied entity as required e.g. child to parent so the caller does not have to deal
		/// with this.
		/// </summary>
		/// <param name="session">Session to create the entity with</param>
		/// <param name="parentEntity">When not null this is the entity to associate the new entity with.</param>
		/// <returns>The newly created domain entity</returns>
		protected override StandardPortPart CreateEntity(RiaSession session, object parentEntity)
		{
			StandardPortPart entity = null;
			// A block aggregation parent is checked before reference property and the general
			// IElement case, which decides which owner link is set.
			if (parentEntity == null)
			{
				entity = new StandardPortPart(session);
			}
			else if (parentEntity is BlockAggregation)
			{
				var parent = (BlockAggregation)parentEntity;
				entity = new StandardPortPart(session);
				entity.BlockAggregation = parent;
			}
			else if (parentEntity is ReferenceProperty)
			{
				var parent = (ReferenceProperty)parentEntity;
				entity = new StandardPortPart(session);
				entity.ReferenceProperty = parent;
			}
			else if (parentEntity is IElement)
			{
				var parent = (IElement)parentEntity;
				entity = new StandardPortPart(session);
				entity.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Wrappers are unwrapped and retried; a parent matching none of the kinds gives
				// null.
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
		#endregion
		#region Revisions

		/// <summary>
		/// Called by CopyFromEntityRevision to copy the domain entity revision to the destination view data entity.
		/// </summary>
		/// <param name="session">Session to copy from</param>
		/// <param name="resultViewData">The view data to copy to</param>
		/// <param name="parentEntity">When not null this is the entity to associate the new entity with.</param>
		/// <param name="sourceEntity">Domain entity revision to copy from</param>
		/// <param name="filter">Filter to filter view data. May be null</param>
		protected override void CopyFromEntityRevision(RiaSession session, StandardPortPartNodeStandardPortPartViewData resultViewData, object parentEntity, StandardPortPartRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
		{

					// The revision copy sets no owner id, unlike the entity copy.
					if (sourceEntity != null)
					{
						// Process single child
									if (sourceEntity.Instance.StereoType != null)
									{
										resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
										resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
									}
						
						// Process single child
									if (sourceEntity.StandardPort != null)
									{
										resultViewData.StandardPortId = EntityService.GetEntityId(session, sourceEntity.StandardPort);
										resultViewData.StandardPortName = sourceEntity.StandardPort.Instance.Name;
												// Process single child

												if (sourceEntity.StandardPort.Instance.StereoType != null)
												{
													resultViewData.StandardPortStereoTypeId = EntityService.GetEntityId(session, sourceEntity.StandardPort.Instance.StereoType);
													resultViewData.StandardPortStereoTypeName = sourceEntity.StandardPort.Instance.StereoType.Name;
												}
										
									}
						
												
					}
				}
        
		#endregion

    }
}
