/*
 * Builds a flat task view record from an AvailableDocumentTemplateForStereotype entity by
 * overriding CopyFromEntity, turning its document template, stereotype and context element
 * configuration into ids (from EntityService.GetEntityId with the given session) and names. With
 * no source entity, only the owner id is taken from the parent entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
    public class TaskAvailableGeneratedDocumentTemplateViewDataService :
        EntityViewDataServiceBase<TaskAvailableGeneratedDocumentTemplateViewData, AvailableDocumentTemplateForStereotype>
    {
        /// <summary>
        /// entityType, depth and filter are not read here; each reference is null-checked on its
        /// own, so a missing one leaves its fields at whatever resultViewData already holds.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TaskAvailableGeneratedDocumentTemplateViewData resultViewData, object parentEntity, AvailableDocumentTemplateForStereotype sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.CommandLocalizations = sourceEntity.CommandLocalizations;
                if (sourceEntity.DocumentTemplate != null)
                {
                    resultViewData.DocumentTemplateId = EntityService.GetEntityId(session, sourceEntity.DocumentTemplate);
                    resultViewData.DocumentTemplateName = sourceEntity.DocumentTemplate.Name;
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // When a source entity exists, the owner id comes from its context element
                // configuration, never from parentEntity.
                if (sourceEntity.ContextElementConfiguration != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ContextElementConfiguration);
                }
            }
            else if (parentEntity != null)
            {
                // Without a source entity the parent entity is recorded as owner; every other
                // field stays untouched.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    }
}
