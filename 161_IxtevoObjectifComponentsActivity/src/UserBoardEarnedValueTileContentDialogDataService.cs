/*
 * Maps the earned-value content of a user-board tile to dialog data: the earned value kind, the
 * context activity's id and name, and the owning tile's id. CopyToEntity writes the kind back.
 * Depending on how the incoming activity id compares with the current one, it then clears,
 * replaces or renames the context activity, or throws a version conflict. CreateEntity attaches
 * new content to a tile found by its type name, to an element, or to the instance inside a domain
 * wrapper.
 */
#pragma warning disable S125, S1066, S1117, S1135, S1172, S1481

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class UserBoardEarnedValueTileContentDialogDataService : EntityViewDataServiceBase<UserBoardEarnedValueTileContentDialogData, UserBoardEarnedValueTileContent>
    {
        protected override void CopyFromEntity(RiaSession session, UserBoardEarnedValueTileContentDialogData resultViewData, object parentEntity, UserBoardEarnedValueTileContent sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.EarnedValueKind = sourceEntity.EarnedValueKind;
                if (sourceEntity.ContextActivity != null)
                {
                    // Id and name are read together, so both stay unset when there is no context
                    // activity.
                    resultViewData.ContextActivityId = EntityService.GetEntityId(session, sourceEntity.ContextActivity);
                    resultViewData.ContextActivityName = sourceEntity.ContextActivity.Name;
                }

                if (sourceEntity.UserBoardTile != null)
                {
                    // The owner is the tile this content belongs to; with no entity, the parent's
                    // id is used.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UserBoardTile);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, UserBoardEarnedValueTileContent targetEntity, UserBoardEarnedValueTileContentDialogData sourceViewData)
        {
            targetEntity.EarnedValueKind = sourceViewData.EarnedValueKind;

            // Null when no activity is set, so a null current id takes part in the comparisons
            // below.
            EntityId contextActivityId = targetEntity.ContextActivity == null ? null : EntityService.GetEntityId(session, targetEntity.ContextActivity);
            if (sourceViewData.ContextActivityId == null)
            {
                // A null id from the dialog removes the context activity.
                targetEntity.ContextActivity = null;
            }
            else if (!sourceViewData.ContextActivityId.EqualsIgnoreVersion(contextActivityId))
            {
                // The dialog picked a different activity, so it is loaded by id and assigned.
                targetEntity.ContextActivity = EntityService.QueryEntity<Activity>(session, sourceViewData.ContextActivityId);
            }
            else if (contextActivityId == sourceViewData.ContextActivityId)
            {
                // Same activity: its name is changed in place and the activity is saved on its
                // own, before the content.
                targetEntity.ContextActivity.Name = sourceViewData.ContextActivityName;
                session.SaveOrUpdate(targetEntity.ContextActivity);
            }
            else
            {
                // The ids match when version is ignored but not under ==, which is treated as an
                // entity version conflict.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override UserBoardEarnedValueTileContent CreateEntity(RiaSession session, object parentEntity)
        {
            UserBoardEarnedValueTileContent result = null;

            // Warning: UserBoardTile cannot be referenced directly because of the current dependency assembly structure. UserBoardTile is in BackstageComponent, which cannot be included in ActivityViewDataServices.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
            {
                // The tile is handled only through its base wrapper type, and SetOwnerWrapper
                // links the new content to it.
                AbstractDomainEntityWrapper entity = (AbstractDomainEntityWrapper)parentEntity;
                result = new UserBoardEarnedValueTileContent(session);
                result.SetOwnerWrapper(entity);
            }
            else if (parentEntity is IElement)
            {
                // The element case sets Instance.Parent instead of an owner wrapper.
                IElement rshipElement = (IElement)parentEntity;
                result = new UserBoardEarnedValueTileContent(session);
                result.Instance.Parent = rshipElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps and retries with the wrapped instance; null if that fits no branch.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when nothing matched.
            return result;
        }
    }
}
