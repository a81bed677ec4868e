/*
 * Maps a GoalDerivedReqRshp relationship entity to and from its dialog view data. CopyFromEntity
 * copies the name, the note and the generic element data. It takes the owner from the parent
 * requirement, or from the caller's parent when the dialog is new. CopyToEntity writes those
 * fields back and saves the entity. Per-user tab position settings are read on load and written on
 * save, keyed by the view data's runtime type. CreateEntity attaches a new relationship to a
 * requirement, to an element, or to the instance inside a wrapper.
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
    /// Service for GoalDerivedReqRshpDialogData ViewData.
    /// </summary>
    public class GoalDerivedReqRshpDialogDataService : EntityViewDataServiceBase<GoalDerivedReqRshpDialogData, GoalDerivedReqRshp>
    {
        protected override void CopyFromEntity(RiaSession session, GoalDerivedReqRshpDialogData resultViewData, Object parentEntity, GoalDerivedReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            DatabaseUser user = session.GetDatabaseUser();
            // Tab positions are looked up for the current database user and this dialog's runtime
            // type, and are loaded whether or not an entity exists.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }


                // Name comes from the underlying instance, while Note is read from the wrapper
                // itself.
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Note = sourceEntity.Note;
                // The element part is queried at the full incoming depth, not at a reduced depth
                // like the nested dialogs in the link services.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                if (sourceEntity.ParentRequirement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
                }
            }
            else
            {
                // For a new relationship the caller's parent is taken as owner, and element
                // defaults are initialised from that parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, GoalDerivedReqRshp targetEntity, GoalDerivedReqRshpDialogData sourceViewData)
        {
            // Settings are written back first. Name and note are then copied unconditionally, so a
            // null in the dialog overwrites the stored value.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            // Element data is applied only when the dialog supplied it; a null Element leaves the
            // instance's element fields as they were.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override GoalDerivedReqRshp CreateEntity(RiaSession session, Object parentEntity)
        {
            GoalDerivedReqRshp newEntity = null;
            // Requirement is tested before IElement, so a Requirement parent is stored as
            // ParentRequirement even if it would also match the element branch.
            if (parentEntity is Requirement)
            {
                var parentRequirement = (Requirement)parentEntity;
                newEntity = new GoalDerivedReqRshp(session);
                newEntity.ParentRequirement = parentRequirement;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                newEntity = new GoalDerivedReqRshp(session);
                newEntity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Wrappers are unwrapped and the method is retried on the inner instance; a parent
                // matching none of the branches gives null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
