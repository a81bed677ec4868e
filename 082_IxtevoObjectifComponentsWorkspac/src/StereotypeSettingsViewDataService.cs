using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;


using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	/// <summary>
	/// Handles StereotypeSettingsViewData
	/// </summary>
	[Ixtevo.RiaFramework.RiaServices.EntityViewDataAttribute(
		ViewDataType = typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.StereotypeSettingsViewData),
		EntityType = typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeSettings))]
	public class StereotypeSettingsViewDataService : EntityViewDataServiceBase<StereotypeSettingsViewData, StereotypeSettings>
	{
		#region Copy from entity

		/// <summary>
		/// Copy DescriptionTemplates
		/// Copy CustomColor
		/// </summary>
		/// <param name="session">The session</param>
		/// <param name="resultViewData">The result view data</param>
		/// <param name="sourceEntity">The source entity</param>
		protected override void CopyFromEntity(RiaSession session, StereotypeSettingsViewData resultViewData, object parentEntity, StereotypeSettings sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Copy normal fields
			if (sourceEntity != null)
			{
                GrandChildCounts grandChildCounts = null;

                IEnumerable<StereotypeDescriptionTemplate> descriptionTemplates;
                // Grandchild counts are computed only at depth 1; at other depths null is passed
                // on to the collection query.
                if (depth == 1)
                {
                    EntityId parentEntityId = EntityService.GetEntityId(session, sourceEntity);

                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }
			
				resultViewData.CustomColor = sourceEntity.Color;

				// The description templates are filtered through GetItems before they are turned
				// into view data at the same depth.
				descriptionTemplates = GetItems(session, 
						sourceEntity.DescriptionTemplates,
						"DescriptionTemplates", 
						filter);

                resultViewData.DescriptionTemplates = ViewDataServiceFactory.QueryViewDataCollection<StereotypeDescriptionTemplateViewData>(session, descriptionTemplates, depth, filter, grandChildCounts);
			
				// Ownership
				if (sourceEntity.Organization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Organization);
				}
				else if (sourceEntity.Project != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
				}
			}
			else
			{
				// There is an existing owner entity but no existing data.
				// This happens when data is created new with command
				if(parentEntity != null)
				{					
					// With no source entity, only the owner id is set, so new settings created on
					// the client already point at their parent.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

        #endregion

		#region Copy to entity
				
		protected override void CopyToEntity(RiaSession session, StereotypeSettings targetEntity, StereotypeSettingsViewData sourceViewData)
		{
			// The settings are saved before their owned template list so the owner is stored
			// before its children are saved against it.
			targetEntity.Color = sourceViewData.CustomColor;

			// Update the data in the entity
			session.SaveOrUpdate(targetEntity);
	
			//Save Stuff
			ViewDataServiceFactory.SaveOwnedEntityList<StereotypeDescriptionTemplate, StereotypeDescriptionTemplateViewData>(session, targetEntity, targetEntity.DescriptionTemplates, sourceViewData.DescriptionTemplates);
		}
		
		#endregion		
		

		/// <summary>
		/// Creates a new instance for an entity
		/// </summary>
		/// <param name="session">The session</param>
		/// <param name="parentEntity">The parent entity of the created entity. Data type is not guaranteed</param>
		/// <param name="sourceViewData">The ViewData of the created entity</param>
		/// <param name="parentViewDataContextEntity">The parent entity of the created entity's ViewData. Data type is not guaranteed to be of the given model.</param>
		/// <returns>The new entity. Will return null, if parentEntity is not from a supported parent type.</returns>
		protected override StereotypeSettings CreateEntity(RiaSession session, object parentEntity, StereotypeSettingsViewData sourceViewData, object parentViewDataContextEntity)
		{
			// The owner comes from the session context, not from parentEntity; parentEntity is
			// used only as the stereotype.
			IElement contextElement = session.GetContextOrDefault();
			StereotypeSettings entity = CreateEntity(session, contextElement);

			if(entity != null)
			{
			    // Reference to StereoType
			    if (parentEntity is IStereoType)
			    {
				    entity.StereoType = parentEntity as IStereoType;
			    }
			}

			return entity;
		}
		
		/// <summary>
		/// Creates a new entity for the given parent. Returns null for an unsupported parent type
		/// </summary>
		/// <param name="session">The RiaSession</param>
		/// <param name="parentEntity">The unspecified parent entity which may be any supported data type</param>
		/// <returns>A new entity for the given parent</returns>
		protected override StereotypeSettings CreateEntity(RiaSession session, object parentEntity)
		{
			StereotypeSettings entity = null;

			// The new settings are added through the parent's collection so the organization or
			// project owns them.
			if(parentEntity is Organization)
			{
				Organization parent = (Organization) parentEntity;
				entity = new StereotypeSettings();
				parent.AddItemToStereotypeSettings(entity);
			}
			else if(parentEntity is Project)
			{
				Project parent = (Project) parentEntity;
				entity = new StereotypeSettings();
				parent.AddItemToStereotypeSettings(entity);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Each other parent is unsupported.
				// The general parent (Wrapper.Instance data type for Wrappers) is supported.
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return entity;

		}


	}
}
