/*
 * Maps a ContextElementRelationship entity to and from its dialog view data, and creates new ones
 * under a parent. CopyFromEntity fills the dialog from an existing entity. For a new entity it
 * sets only the owner and a freshly initialised nested element view. CopyToEntity writes the
 * edited fields back and saves. Both directions also carry the user's tab position settings for
 * this dialog type. The nested ElementViewData is handed to ViewDataServiceFactory against the
 * entity's Instance.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    [RiaViewDataService(typeof(ContextElementRelationshipDialogData), typeof(ContextElementRelationship))]
    public class ContextElementRelationshipDialogDataService :
        EntityViewDataServiceBase<ContextElementRelationshipDialogData, ContextElementRelationship>
    {
        #region CopyFromEntity / CopyToEntity / CreateEntity

        protected override void CopyFromEntity(RiaSession session, ContextElementRelationshipDialogData resultViewData, Object parentEntity, ContextElementRelationship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            DatabaseUser user = session.GetDatabaseUser();
            // Tab settings are loaded per user and per view data type before the null check, so a
            // new dialog gets them as well as an existing one.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are gathered only at depth 1, that is when this dialog is the
                // top-level request and not a nested part of another view.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Description = sourceEntity.Description;
                resultViewData.Input = sourceEntity.Input;
                resultViewData.Output = sourceEntity.Output;
                // The name is kept on the wrapped Instance, not on the relationship itself, and
                // CopyToEntity writes it back to the same place.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Caption = sourceEntity.Caption;

                // The nested element view is queried from Instance with the same depth and filter,
                // so ViewDataServiceFactory chooses the ElementViewData service.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else
            {
                // For a new entity only the owner id and an initialised element view are set, and
                // the text fields keep their defaults.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }

        }

        protected override void CopyToEntity(RiaSession session, ContextElementRelationship targetEntity, ContextElementRelationshipDialogData sourceViewData)
        {
            // Tab settings come back with every save and are stored for this dialog type, matching
            // how CopyFromEntity loaded them.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Description = sourceViewData.Description;
            targetEntity.Input = sourceViewData.Input;
            targetEntity.Output = sourceViewData.Output;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Caption = sourceViewData.Caption;

            // A null Element leaves the Instance's element data as it is rather than clearing it.
            if (sourceViewData.Element != null) ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);

            session.SaveOrUpdate(targetEntity);
        }

        protected override ContextElementRelationship CreateEntity(RiaSession session, Object parentEntity)
        {
            ContextElementRelationship contextElementRelationship = null;

            // SystemContextElement is tested before IElement, so a parent matching both is
            // attached through Parent and not through Instance.Parent.
            if (parentEntity is SystemContextElement)
            {
                SystemContextElement parent = (SystemContextElement)parentEntity;
                contextElementRelationship = new ContextElementRelationship(session);

                contextElementRelationship.Parent = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                contextElementRelationship = new ContextElementRelationship(session);

                contextElementRelationship.Instance.Parent = parent;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                contextElementRelationship = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return contextElementRelationship;
        }

        #endregion
    }
}
