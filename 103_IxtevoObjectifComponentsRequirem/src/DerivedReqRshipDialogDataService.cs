/*
 * Maps a derived relationship between requirements to its dialog view data and back, through the
 * overrides of EntityViewDataServiceBase. Reading fills the name, the note, the nested element
 * view data and the owner id. Writing stores the view settings, name, note and element fields,
 * then saves the wrapper. CreateEntity chooses by parent kind and unwraps wrappers before it tries
 * again.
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
    /// Fills and saves the dialog for a derived relationship between two requirements, and creates
    /// relationships under a requirement or element, as the goal-derived relationship's dialog
    /// service does.
    /// </summary>
    public class DerivedReqRshipDialogDataService : EntityViewDataServiceBase<DerivedReqRshipDialogData, DerivedReqRship>
    {
        protected override void CopyFromEntity(RiaSession session, DerivedReqRshipDialogData resultViewData, Object parentEntity, DerivedReqRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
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
                // The note is read from the wrapper while the name comes from the instance;
                // CopyToEntity writes them the same way, so read and write stay in step.
                resultViewData.Note = sourceEntity.Note;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.Parent != null)
                {
                    // The owner id comes from the wrapper's Parent; when that is null the id stays
                    // unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    // A new relationship takes the id of the parent it will be created under.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, DerivedReqRship targetEntity, DerivedReqRshipDialogData sourceViewData)
        {
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            if (sourceViewData.Element != null)
            {
                // The element fields reach the instance only when the client sent an element part.
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override DerivedReqRship CreateEntity(RiaSession session, Object parentEntity)
        {
            DerivedReqRship newEntity = null;
            // Requirement is tested before IElement, so a requirement parent is set through the
            // wrapper's Parent even if it would also match IElement.
            if (parentEntity is Requirement)
            {
                newEntity = new DerivedReqRship(session);
                newEntity.Parent = (Requirement)parentEntity;
            }
            else if (parentEntity is IElement)
            {
                newEntity = new DerivedReqRship(session);
                newEntity.Instance.Parent = (IElement)parentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion peels one wrapper layer per call; a parent that matches no case gives
                // null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
