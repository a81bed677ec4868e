/*
 * Maps an Activity to the lightweight SimpleActivityViewData used in selection lists, and back
 * again. CopyFromEntity fills in the dates, name, Uuid, stereotype and state details, and rewrites
 * the stereotype hierarchy to its reference form. CopyToEntity writes back only the dates, name,
 * Uuid and current state, then saves. CreateEntity attaches a new Activity to its parent according
 * to the parent's type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Extensions = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IStereoTypeExtension;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class SimpleActivityViewDataService : EntityViewDataServiceBase<SimpleActivityViewData, Activity>
    {
        protected override void CopyFromEntity(RiaSession session, SimpleActivityViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // String.Replace changes every case-sensitive occurrence, so each Activity or
                // Milestone segment anywhere in the hierarchy string gets a Reference suffix; for
                // example, a segment Milestone becomes MilestoneReference.
                resultViewData.StereoTypeHierarchy = Extensions.GetStereoTypeHierarchy(sourceEntity.StereoType, session);

                // A simple activity should be instantiated as a reference.
                resultViewData.StereoTypeHierarchy = resultViewData.StereoTypeHierarchy.Replace("Activity", "ActivityReference");

                // A simple milestone should be instantiated as a milestone reference.
                resultViewData.StereoTypeHierarchy = resultViewData.StereoTypeHierarchy.Replace("Milestone", "MilestoneReference");
            }

#pragma warning disable CS0467 // kind-of ambiguous Ref to property
            if (sourceEntity != null)
            {
                resultViewData.StartDate = sourceEntity.StartDate;
                resultViewData.EndDate = sourceEntity.EndDate;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Uuid = sourceEntity.Uuid;
                // Stereotype and state fields stay unset when the activity has none.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.CurrentStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.CurrentStateId = EntityService.GetEntityId(session, sourceEntity.CurrentState);
                    resultViewData.CurrentStateName = sourceEntity.CurrentState.Name;

                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity, only the owner id is filled in, taken from the parent.
                if (parentEntity != null) { resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity); }
            }
#pragma warning restore CS0467 // kind-of ambiguous Ref to property
        }

        protected override void CopyToEntity(RiaSession session, Activity targetEntity, SimpleActivityViewData sourceViewData)
        {
            // Only these fields are written back; the stereotype and owner ids in the view data
            // are ignored here.
            targetEntity.StartDate = sourceViewData.StartDate;
            targetEntity.EndDate = sourceViewData.EndDate;
            targetEntity.Name = sourceViewData.Name;

            targetEntity.Uuid = sourceViewData.Uuid;
            // Current state is resolved from CurrentStateId through EntityService on every save,
            // replacing the entity's state reference.
            targetEntity.CurrentState = EntityService.QueryEntity<IState>(session, sourceViewData.CurrentStateId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// This uses the same parent dispatch as the reference service: Activity, Project and
        /// Pattern set a typed parent, IElement adds the activity to owned elements, and a domain
        /// wrapper is unwrapped with a recursive call. Any other parent type gives null.
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity entity = null;
            if (parentEntity is Activity)
            {
                Activity parentActivity = (Activity)parentEntity;
                entity = new Activity();
                entity.Parent = parentActivity;
            }
            else if (parentEntity is Project)
            {
                Project parentRemoteProject = (Project)parentEntity;
                entity = new Activity();
                entity.ParentAsProject = parentRemoteProject;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern)parentEntity;
                entity = new Activity();
                entity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new Activity();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
