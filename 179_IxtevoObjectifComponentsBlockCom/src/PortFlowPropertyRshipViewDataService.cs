/*
 * Maps a port flow property relationship to and from its view data, and also reads its revisions.
 * Reading copies the linked flow property's id, name and stereotype, plus an owner id. Writing
 * first fills in defaults for name, port and stereotype. It then updates the flow property by
 * comparing ids: it clears it, replaces it with a queried entity, renames it in place, or rejects
 * the change as a version conflict, and finally saves the relationship. Creation attaches a new
 * relationship to a port or element parent and unwraps domain entity wrappers by recursion.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
	// Generated.

	/// <summary>
	///  View data service for port flow property rship view data
	///  Implementation has been modified!
	/// </summary>
	/// <see cref="IViewDataService"/>
	public class PortFlowPropertyRshipViewDataService : EntityAndRevisionViewDataServiceBase<PortFlowPropertyRshipViewData, PortFlowPropertyRship, PortFlowPropertyRshipRevision>
	{
		#region EntityViewDataServiceBase overrides ...
		/// <summary>
		/// Copy from entity to view data
		/// </summary>
		/// <param name="session"></param>
		/// <param name="resultViewData"></param>
		/// <param name="parentEntity"></param>
		/// <param name="sourceEntity"></param>
		/// <param name="entityType"></param>
		/// <param name="depth"></param>
		/// <param name="filter"></param>
		protected override void CopyFromEntity(RiaSession session, PortFlowPropertyRshipViewData resultViewData,
			object parentEntity, PortFlowPropertyRship sourceEntity, Type entityType,
			int depth, IEnumerable<Filter> filter)
		{
			// With no source entity, no flow property fields are set and only the owner id comes
			// from parentEntity, if there is one.
			if (sourceEntity != null)
			{
				if (sourceEntity.FlowProperty != null)
				{
					resultViewData.FlowPropertyId = EntityService.GetEntityId(session, sourceEntity.FlowProperty);
					resultViewData.FlowPropertyName = sourceEntity.FlowProperty.Instance.Name;
					// The stereotype id and name stay unset when the flow property's instance has
					// no stereotype.
					if (sourceEntity.FlowProperty.Instance.StereoType != null)
					{
						resultViewData.FlowPropertyStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FlowProperty.Instance.StereoType);
						resultViewData.FlowPropertyStereoTypeName = sourceEntity.FlowProperty.Instance.StereoType.Name;
					}
				}

                // The owner id comes from ParentPort, not Port; CopyToEntity copies ParentPort
                // into Port when Port is unset.
                if (sourceEntity.ParentPort != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPort);
            } 
            else if (parentEntity != null)
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

        }

        /// <summary>
        /// Copy data from view data to target entity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="targetEntity"></param>
        /// <param name="sourceViewData"></param>
        protected override void CopyToEntity(RiaSession session, PortFlowPropertyRship targetEntity,
			 PortFlowPropertyRshipViewData sourceViewData)
        {
			// A null name becomes an empty string before saving.
			if (targetEntity.Name == null)
				targetEntity.Name = "";

            // An unset Port is taken from ParentPort, which CreateEntity sets when the parent is a
            // Port.
            if(targetEntity.Port == null)
                targetEntity.Port = targetEntity.ParentPort;

            // A missing stereotype is filled with the session's global stereotype for the entity's
            // runtime type.
            if (targetEntity.StereoType == null)
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());

            /******Handle FlowProperty Entity******/
            EntityId currentPropertyId = targetEntity.FlowProperty != null ? EntityService.GetEntityId(session, targetEntity.FlowProperty) : null;

			//Property does not exist => clear
			if (sourceViewData.FlowPropertyId == null)
				targetEntity.FlowProperty = null;
			//Property does not match the current one => query entity
			else if(!sourceViewData.FlowPropertyId.EqualsIgnoreVersion(currentPropertyId))
				targetEntity.FlowProperty = EntityService.QueryEntity<FlowProperty>(session, sourceViewData.FlowPropertyId);
			//Property matches the current one and no id conflicts => set properties
			else if(currentPropertyId == sourceViewData.FlowPropertyId)
            {
				// This branch runs when the incoming id equals the current one ignoring version
				// and also passes ==. An id that matches only ignoring version falls through to
				// the MultiUserException for an entity version conflict.
				targetEntity.FlowProperty.Instance.Name = sourceViewData.FlowPropertyName;
				// The renamed flow property is saved on its own, before the relationship itself is
				// saved below.
				session.SaveOrUpdate(targetEntity.FlowProperty);
            }
			else
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // Reached after the defaults and the flow property branch; skipped when the version
            // conflict throws.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Create new entity
        /// </summary>
        /// <param name="session"></param>
        /// <param name="parentEntity"></param>
        /// <returns></returns>
        protected override PortFlowPropertyRship CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null, and is returned as null, when parentEntity matches none of the branches.
            PortFlowPropertyRship newPortFlowPropertyRship = null;
            // Port is tested before IElement, so a Port parent sets ParentPort rather than
            // Instance.Parent.
            if (parentEntity is Port)
            {
                Port port = (Port)parentEntity;
                newPortFlowPropertyRship = new PortFlowPropertyRship(session);
                newPortFlowPropertyRship.ParentPort = port;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                newPortFlowPropertyRship = new PortFlowPropertyRship(session);
                newPortFlowPropertyRship.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                newPortFlowPropertyRship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            // A wrapper parent is unwrapped with GetInstance and this method recurses on the
            // wrapped instance. A null parentEntity fails every type test and reaches GetType,
            // which throws NullReferenceException.
            return newPortFlowPropertyRship;
        }
        #endregion

        #region EntityAndRevisionViewDataServiceBase overrides ...
        /// <summary>
        /// CopyFromEntityRevision
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resultViewData"></param>
        /// <param name="parentEntity"></param>
        /// <param name="sourceEntity"></param>
        /// <param name="depth"></param>
        /// <param name="filter"></param>
        protected override void CopyFromEntityRevision(RiaSession session, PortFlowPropertyRshipViewData resultViewData, object parentEntity, PortFlowPropertyRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // A revision copies only the flow property fields; unlike CopyFromEntity, no owner id
            // is set.
            if (sourceEntity != null && sourceEntity.FlowProperty != null)
            {
                resultViewData.FlowPropertyId = EntityService.GetEntityId(session, sourceEntity.FlowProperty);
                resultViewData.FlowPropertyName = sourceEntity.FlowProperty.Instance.Name;
                // As for entities, the stereotype fields stay unset when the flow property has no
                // stereotype.
                if (sourceEntity.FlowProperty.Instance.StereoType != null)
                {
                    resultViewData.FlowPropertyStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FlowProperty.Instance.StereoType);
                    resultViewData.FlowPropertyStereoTypeName = sourceEntity.FlowProperty.Instance.StereoType.Name;
                }
            }
        }
        #endregion
    }

}
