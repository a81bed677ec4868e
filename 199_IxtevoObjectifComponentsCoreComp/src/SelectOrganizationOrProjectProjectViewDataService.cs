/*
 * Maps a Project to a node of the organization-or-project selection tree and back. Reading copies
 * the name, the stereotype id, name and hierarchy, and the owner id, or the parent's id when there
 * is no source. Unlike the organization node, it has no child collections and does not read depth
 * or filter. Writing copies only the name and saves the project. CreateEntity attaches a new
 * project to an Organization, to an IElement, or to the instance inside a wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class SelectOrganizationOrProjectProjectViewDataService : EntityViewDataServiceBase<SelectOrganizationOrProjectProjectViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectOrganizationOrProjectProjectViewData resultViewData,
                                               object parentEntity, Project sourceEntity,
                                               Type entityType, int depth,                     
                                               IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Stereotype fields are set only when the project has a stereotype; otherwise all
                // three stay unset.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }

                if (sourceEntity != null)
                {
                    resultViewData.Name = sourceEntity.Name;
                    if (sourceEntity.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                    }

                    if (sourceEntity.Owner != null)
                    {
                        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                    }
                }
            }
            else if (parentEntity != null)
            {
                // With no project, only OwnerEntityId is set, from the parent. If both are null,
                // the view data is left as received.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectOrganizationOrProjectProjectViewData sourceViewData)
        {
            // Only the name flows back; the stereotype and owner fields of the view data are not
            // written to the project.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project createdEntity = null;

            // As in the organization service, an Organization parent is linked with
            // ParentOrganization and takes precedence over the IElement branch. A wrapped parent
            // is unwrapped and retried, and any other non-null parent returns null.
            if (parentEntity is Organization)
            {
                Organization parentOrganizationEntity = (Organization) parentEntity;
                createdEntity = new Project();
                createdEntity.ParentOrganization = parentOrganizationEntity;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement) parentEntity;
                createdEntity = new Project();
                parent.AddItemToOwnedElements(createdEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return createdEntity;
        }

    }
}
