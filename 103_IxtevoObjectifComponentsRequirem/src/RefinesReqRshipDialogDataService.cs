/*
 * Maps a refines relationship to its dialog view data and back, through the overrides of
 * EntityViewDataServiceBase. Reading fills the name, the note, the nested element view data and an
 * owner id taken from the wrapper's ParentElement. Writing stores the view settings and the edited
 * fields, then saves the wrapper. CreateEntity accepts only an element parent, or a wrapper around
 * one.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Fills and saves the dialog for a refines relationship from an element to a requirement, and
    /// creates relationships under an element, as the satisfies relationship's dialog service does.
    /// </summary>
    public class RefinesReqRshipDialogDataService : EntityViewDataServiceBase<RefinesReqRshipDialogData, RefinesReqRship>
    {
        protected override void CopyFromEntity(RiaSession session, RefinesReqRshipDialogData resultViewData, Object parentEntity, RefinesReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            DatabaseUser user = session.GetDatabaseUser();
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    // Grandchild counts are requested only when depth is 1.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                // The note lives on the wrapper and the name on the instance, here and in
                // CopyToEntity alike.
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.ParentElement != null)
                {
                    // ParentElement is what CreateEntity sets, so the owner is the element the
                    // relationship was created under; without it OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentElement);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // A new relationship gets an element part initialised from the parent, which may
                // be null.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, RefinesReqRship targetEntity, RefinesReqRshipDialogData sourceViewData)
        {
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            // The note goes to the wrapper, matching where CopyFromEntity reads it.
            targetEntity.Note = sourceViewData.Note;
            if (sourceViewData.Element != null)
            {
                // Element fields are updated only when the client sent an element part.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override RefinesReqRship CreateEntity(RiaSession session, Object parentEntity)
        {
            RefinesReqRship newEntity = null;
            // An element becomes the wrapper's ParentElement, which the read path uses for the
            // owner id.
            if (parentEntity is IElement)
            {
                newEntity = new RefinesReqRship(session);
                newEntity.ParentElement = (IElement)parentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and retried; a parent that matches no case gives null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
