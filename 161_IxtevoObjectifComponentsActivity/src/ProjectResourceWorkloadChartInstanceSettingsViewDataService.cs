/*
 * Keeps per-view horizontal window position and scale of the project resource workload chart for a
 * ProjectUser, moving them between the ProjectResourceWorkloadChartInstanceSettings entity and its
 * view data. It follows the same pattern as the User-based settings services in this document, but
 * its owner link and lookup go through ProjectUser instead of User. GetOrCreateEntity provides the
 * entity to write into, CopyToEntity copies ViewUuid and the two window values and saves, and
 * CopyFromEntity reads them back together with the owner's id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ProjectResourceWorkloadChartInstanceSettingsViewDataService : EntityViewDataServiceBase<ProjectResourceWorkloadChartInstanceSettingsViewData, ProjectResourceWorkloadChartInstanceSettings>
    {
        /// <summary>
        /// Fixed to true for every instance; the base type reads this override.
        /// </summary>
        protected override bool IgnoreVersionConflicts { get { return true; } }

        /// <summary>
        /// Without a source entity only the parent's id is set as owner; the window values keep
        /// their defaults.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
            ProjectResourceWorkloadChartInstanceSettingsViewData resultViewData,
            object parentEntity,
            ProjectResourceWorkloadChartInstanceSettings sourceEntity, 
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ViewUuid = sourceEntity.ViewUuid;
                resultViewData.WindowPositionHorizontal = sourceEntity.WindowPositionHorizontal;
                resultViewData.WindowScaleHorizontal = sourceEntity.WindowScaleHorizontal;

                // The owner id is taken from ProjectUser, not User; an entity attached to an
                // element leaves OwnerEntityId unset.
                if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override ProjectResourceWorkloadChartInstanceSettings GetOrCreateEntity(RiaSession session, object parentEntity, ProjectResourceWorkloadChartInstanceSettingsViewData sourceViewData)
        {
            // Only a ProjectUser parent is searched for existing settings; a plain User falls
            // through to CreateEntity, which handles it only if it is an IElement or
            // IDomainEntityWrapper.
            if (parentEntity is ProjectUser user)
            {
                // The first settings entity whose ViewUuid equals the incoming one is reused; with
                // no match a new entity is built below.
                var result = user.GetProjectResourceWorkloadChartInstanceSettings(session).FirstOrDefault(cur => cur.ViewUuid == sourceViewData.ViewUuid);

                if (result != null)
                {
                    // Returned without touching Name or StereoType, so an existing entity keeps
                    // them.
                    return result;
                }
            }

            // CreateEntity returns null for parents of unhandled types, and entity.Name would then
            // throw NullReferenceException.
            var entity = CreateEntity(session, parentEntity);
            entity.Name = string.Empty;
            // Set unconditionally since this path only sees a freshly created entity.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectResourceWorkloadChartInstanceSettings));

            return entity;
        }

        protected override void CopyToEntity(RiaSession session, ProjectResourceWorkloadChartInstanceSettings targetEntity, ProjectResourceWorkloadChartInstanceSettingsViewData sourceViewData)
        {
            targetEntity.ViewUuid = sourceViewData.ViewUuid;
            targetEntity.WindowPositionHorizontal = sourceViewData.WindowPositionHorizontal;
            targetEntity.WindowScaleHorizontal = sourceViewData.WindowScaleHorizontal;
            // Save runs after ViewUuid and both window values are copied.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Dispatches on the parent's runtime type: ProjectUser fills the ProjectUser link,
        /// IElement sets Parent on the Instance the new entity already holds, and an
        /// IDomainEntityWrapper is unwrapped with GetInstance and dispatched again. Other types
        /// return null, and a null parent throws at GetType().
        /// </summary>
        protected override ProjectResourceWorkloadChartInstanceSettings CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectResourceWorkloadChartInstanceSettings newProcessPageSettings = null;
            if (parentEntity is ProjectUser user)
            {
                newProcessPageSettings = new ProjectResourceWorkloadChartInstanceSettings(session)
                {
                    ProjectUser = user
                };
            }
            else if (parentEntity is IElement element)
            {
                newProcessPageSettings = new ProjectResourceWorkloadChartInstanceSettings(session)
                {
                    Instance =
                    {
                        Parent = element
                    }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion ends once the unwrapped object is a ProjectUser, an IElement or an
                // unhandled type.
                newProcessPageSettings = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newProcessPageSettings;
        }
    }
}
