/*
 * Maps DescriptionTemplate entities to and from DescriptionTemplateViewData, and creates new
 * templates under a stereotype. Reading copies the template text and the id of the owning
 * stereotype. When there is no template yet, it copies only the parent's id. Writing checks the
 * entity version before storing the text. Creation unwraps wrapper parents until it reaches an
 * IStereoType.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class DescriptionTemplateViewDataService : EntityViewDataServiceBase<DescriptionTemplateViewData, DescriptionTemplate>
    {

        protected override void CopyFromEntity(RiaSession session, DescriptionTemplateViewData resultViewData, object parentEntity, DescriptionTemplate sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.TemplateContent = sourceEntity.TemplateContent;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }
            }
            else if (parentEntity != null)
            {
               // No template exists yet, so the owner id comes from the parent entity rather than
               // from a stereotype.
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, DescriptionTemplate targetEntity, DescriptionTemplateViewData sourceViewData)
        {
            // This is an optimistic concurrency check: when the entity's version differs from the
            // version carried by the view data, the throw happens before any field is assigned, so
            // the entity is left unchanged.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.TemplateContent = sourceViewData.TemplateContent;
            session.SaveOrUpdate(targetEntity);
        }

        protected override DescriptionTemplate CreateEntity(RiaSession session, object parentEntity)
        {
            DescriptionTemplate entity = null;

            if (parentEntity is IStereoType)
            {
                IStereoType stereoType = (IStereoType) parentEntity;

                entity = new DescriptionTemplate();
                entity.StereoType = stereoType;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped recursively, so nested wrappers also reach an
                // IStereoType. A parent that is neither an IStereoType nor a wrapper leaves the
                // result null.
                entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return entity;
        }

    }
}
