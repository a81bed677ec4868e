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
	/// Handles StereotypeDescriptionTemplateViewData
	/// </summary>
	[Ixtevo.RiaFramework.RiaServices.EntityViewDataAttribute(
		ViewDataType = typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.StereotypeDescriptionTemplateViewData),
		EntityType = typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.StereotypeDescriptionTemplate))
	]
	public class StereotypeDescriptionTemplateViewDataService : EntityViewDataServiceBase<StereotypeDescriptionTemplateViewData, StereotypeDescriptionTemplate>
	{
		#region Copy from entity

		/// <summary>
		/// Copy DescriptionDocumentTemplateId
		/// Copy DescriptionDocumentTemplateName
		/// </summary>
		/// <param name="session">The session</param>
		/// <param name="resultViewData">The result view data</param>
		/// <param name="sourceEntity">The source entity</param>
		protected override void CopyFromEntity(RiaSession session, StereotypeDescriptionTemplateViewData resultViewData, object parentEntity, StereotypeDescriptionTemplate sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			// Copy normal fields
			if (sourceEntity != null)
			{
				//Reference to DescriptionDocumentTemplate
				if (sourceEntity.DescriptionDocumentTemplate != null)
				{
					// The id and name are copied only when a template is linked; otherwise the
					// view data keeps its defaults.
					resultViewData.DescriptionDocumentTemplateId = EntityService.GetEntityId(session, sourceEntity.DescriptionDocumentTemplate);
					resultViewData.DescriptionDocumentTemplateName = sourceEntity.DescriptionDocumentTemplate.Name;
				}
			
				// Ownership
				if (sourceEntity.StereotypeSettings != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StereotypeSettings);
				}
			}
			else
			{
				// There is an existing owner entity but no existing data.
				// This happens when data is created new with command
				if(parentEntity != null)
				{					
					// With no source entity, only the owner id is set, so a new template created
					// on the client already points at its settings.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

        #endregion

		#region Copy to entity
				
		protected override void CopyToEntity(RiaSession session, StereotypeDescriptionTemplate targetEntity, StereotypeDescriptionTemplateViewData sourceViewData)
		{
			// Optional reference to DescriptionDocumentTemplate (to-one)
	        EntityId currentDescriptionDocumentTemplateId = targetEntity.DescriptionDocumentTemplate == null ? null : EntityService.GetEntityId(session, targetEntity.DescriptionDocumentTemplate);
			// A null id unlinks the template; a different id links another stored template; the
			// same id with the same version renames the linked template in place.
			if (sourceViewData.DescriptionDocumentTemplateId == null)
			{								
			    targetEntity.DescriptionDocumentTemplate = null;				
			}
			else if (!sourceViewData.DescriptionDocumentTemplateId.EqualsIgnoreVersion(currentDescriptionDocumentTemplateId))
			{
			    targetEntity.DescriptionDocumentTemplate = EntityService.QueryEntity<DocumentTemplate>(session, sourceViewData.DescriptionDocumentTemplateId);
			}
			else if (currentDescriptionDocumentTemplateId == sourceViewData.DescriptionDocumentTemplateId)
			{
				// Same object, update data
				targetEntity.DescriptionDocumentTemplate.Name = sourceViewData.DescriptionDocumentTemplateName;
				session.SaveOrUpdate(targetEntity.DescriptionDocumentTemplate);
			}
			else
			{
				// The ids match except for their versions, meaning the template changed after the
				// client loaded it, so the save is refused.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Update the data in the entity
			session.SaveOrUpdate(targetEntity);
		}
		
		#endregion		
		
		/// <summary>
		/// Creates a new entity for the given parent. Returns null for an unsupported parent type
		/// </summary>
		/// <param name="session">The RiaSession</param>
		/// <param name="parentEntity">The unspecified parent entity which may be any supported data type</param>
		/// <returns>A new entity for the given parent</returns>
		protected override StereotypeDescriptionTemplate CreateEntity(RiaSession session, object parentEntity)
		{
			StereotypeDescriptionTemplate entity = null;

			// The new template is added through the settings' collection so it is owned by those
			// settings.
			if(parentEntity is StereotypeSettings)
			{
				StereotypeSettings parent = (StereotypeSettings) parentEntity;
				entity = new StereotypeDescriptionTemplate();
				parent.AddItemToDescriptionTemplates(entity);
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
