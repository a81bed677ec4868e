/*
 * Maps Activity entities to and from ActivityInfoViewData through overrides that the base view
 * data service calls. Reading copies the position and the activity kind, adds the stereotype
 * hierarchy when a stereotype is set, and resolves the owner to an entity id. Writing stores only
 * the position and the kind. Creating an activity links it to whichever kind of parent it
 * receives: another activity, a project, a pattern, a generic element or a wrapper around one of
 * these.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ActivityInfoViewDataService : EntityViewDataServiceBase<ActivityInfoViewData, Activity>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityInfoViewData resultViewData, object parentEntity,
            Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // StereoTypeHierarchy is filled only when there is a stereotype, and otherwise stays
            // at its prior value.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Position = sourceEntity.Position;
                resultViewData.ActivityKind = sourceEntity.ActivityKind;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }


        /// <summary>
        /// Only Position and ActivityKind are written back, and the stereotype and owner stay
        /// untouched here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, ActivityInfoViewData sourceViewData)
        {
            targetEntity.Position = sourceViewData.Position;
            targetEntity.ActivityKind = sourceViewData.ActivityKind;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity newEntity = null;
            // The branches are tested in order and the first matching type decides the link, so an
            // Activity parent is handled here even if it also matches a later test.
            if (parentEntity is Activity)
            {
                var parent = (Activity) parentEntity;
                newEntity = new Activity();
                newEntity.Parent = parent;
            }
            else if (parentEntity is Project)
            {
                var parent = (Project) parentEntity;
                newEntity = new Activity();
                // A project parent sets ParentAsProject rather than Parent.
                newEntity.ParentAsProject = parent;
            }
            else if (parentEntity is Pattern)
            {
                var pattern = (Pattern) parentEntity;
                newEntity = new Activity();
                // A pattern parent uses its own ParentAsPattern reference.
                newEntity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                // Any other element takes the new activity into its owned elements, which covers
                // parents that none of the specific branches match.
                var element = (IElement) parentEntity;
                newEntity = new Activity();
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A null parentEntity throws at GetType() in the test above, and an unmatched
                // non-wrapper type returns null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
