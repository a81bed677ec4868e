/*
 * Maps a Project to the project part of the value-stream dialog, which
 * ValueStreamDialogDataService queries for a value stream's linked project and initialises from
 * the parent for a new value stream. Reading copies short name, note, status, name, stereotype,
 * element state and owner id. Writing applies only the element-state view and then saves the
 * project. Projects created here go under an organization, an element, or the instance behind a
 * wrapper.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ValueStreamDialogProjectViewDataService : EntityViewDataServiceBase<ValueStreamDialogProjectViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, ValueStreamDialogProjectViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int newDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);

                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.ShortName = sourceEntity.ShortName;
                resultViewData.Note = sourceEntity.Note;
                resultViewData.ProjectStatus = sourceEntity.ProjectStatus;
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // Element state is built from the project itself, at the caller's depth and with
                // the requested entity type.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }


            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no project yet, the element view is initialised from the parent entity
                // rather than queried, and the owner id comes from the parent.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        protected override void CopyToEntity(RiaSession session, Project targetEntity, ValueStreamDialogProjectViewData sourceViewData)
        {
            // Short name, note, status and name are not written back; only the element state, when
            // the client sent one, is applied before the save.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;

            // The organization check comes first, so a parent that is both an organization and an
            // element becomes the parent organization instead of receiving the project as an owned
            // element.
            if (parentEntity is Organization)
            {
                Organization parentOrganization = (Organization)parentEntity;
                result = new Project();
                result.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new Project();
                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapped domain entity is unwrapped and the same checks rerun on its instance.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

    }
}
