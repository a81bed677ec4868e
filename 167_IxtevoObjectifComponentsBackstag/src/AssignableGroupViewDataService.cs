/*
 * Maps ProjectGroup entities to AssignableGroupViewData and back through the base service's hooks.
 * Reading an existing group works out how much relative availability is still free, offers that
 * amount as the default, resolves the stereotype hierarchy, and copies the name and owner id. A
 * new group records only its parent's id as owner. Writing back copies just the name before
 * saving, and creation attaches a new group to a project, pattern or element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=AssignableGroupViewData Entity=ProjectGroup
    public class AssignableGroupViewDataService : EntityViewDataServiceBase<AssignableGroupViewData, ProjectGroup>
    {
        protected override void CopyFromEntity(RiaSession session, AssignableGroupViewData resultViewData, object parentEntity, ProjectGroup sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableGroupViewData
            // AppGen EndExtensionPoint

            if (sourceEntity != null)
            {
                // Calculation of availability.
                resultViewData.MaxAvailableRelativeAvailability = Math.Max(0, 1 - sourceEntity.MemberOfGroup.Sum(m => m.RelativeAvailability));
                // The free share is one minus the summed memberships, floored at zero. Memberships
                // of 0.5 and 0.3 give 0.2, memberships of 0.7 and 0.6 give 0 rather than -0.3, and
                // no memberships give 1. The editable value starts at that maximum.
                resultViewData.RelativeAvailability = resultViewData.MaxAvailableRelativeAvailability;

                // This runs only for an existing group, ahead of the copy below.
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableGroupViewData
            // AppGen EndExtensionPoint

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;

                // AppGen ExtensionPoint=PropsCopyFromEntity Class=AssignableGroupViewData
                // AppGen EndExtensionPoint

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            // AppGen ExtensionPoint=NewEntity Class=AssignableGroupViewData
            else if (parentEntity != null)
            {
                // A null source with a parent describes a group not yet created, so the parent's
                // id is recorded as its owner.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, AssignableGroupViewData sourceViewData)
        {
            // Only Name is written back; the computed availability and hierarchy fields never
            // reach the entity.
            targetEntity.Name = sourceViewData.Name;

            session.SaveOrUpdate(targetEntity);
            // AppGen ExtensionPoint=PropsCopyToEntity Class=AssignableGroupViewData
            // AppGen EndExtensionPoint
        }

        /// <summary>
        /// Parent types are tested in the order Project, Pattern, IElement, wrapper, so the first
        /// match wins; a parent matching none returns null.
        /// </summary>
        protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectGroup result = null;

            if (parentEntity is Project)
            {
                Project parent = (Project)parentEntity;
                result = new ProjectGroup();
                result.Project = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = (Pattern)parentEntity;
                result = new ProjectGroup();
                result.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new ProjectGroup();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method recurses, so a wrapped Project gives the
                // same result as the Project itself.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
