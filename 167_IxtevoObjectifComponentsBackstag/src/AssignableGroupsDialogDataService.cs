/*
 * Maps a Project to AssignableGroupsDialogData, whose AssignableGroups list holds
 * AssignableGroupViewData items built by the view-data factory from the project's groups. Reading
 * passes the depth and filter through to that factory, and also passes grandchild counts when the
 * request is top level. Writing saves the project and then hands its group collection and the
 * edited list to SaveOwnedEntityList. Creation places a new project under an organization or
 * element parent, unwrapping wrapped parents first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    // AppGen AssemblyName=BackstageViewDataServices Class=AssignableGroupsDialogData Entity=Project
    public class AssignableGroupsDialogDataService : EntityViewDataServiceBase<AssignableGroupsDialogData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, AssignableGroupsDialogData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // AppGen ExtensionPoint=ClassCopyFromEntity Class=AssignableGroupsDialogData
            // AppGen EndExtensionPoint

            int grandDepth = Math.Max(0, (depth - 1));

            if (sourceEntity != null)
            {
                // AppGen ExtensionPoint=PropsCopyFromEntity Class=AssignableGroupsDialogData
                // AppGen EndExtensionPoint

                // AppGen CollectionAssociation=List Multiplicity=* Target=ProjectGroup Property=ProjectGroups Target.Multiplicity=0..1 ReverseProp=Project Type=AssignableGroupsDialogData
                GrandChildCounts ProjectGroupsChildCounts = null;

                // Grandchild counts are fetched only at depth 1; at any other depth the factory
                // receives null for them.
                if (depth == 1)
                {
                    EntityId id = session.GetEntityId(sourceEntity);
                    ProjectGroupsChildCounts = GetGrandChildCounts(session, id);
                }

                // Groups are taken through GetItems with the collection's property name and the
                // filter rather than read straight from ProjectGroups, and GetItems' result is
                // what the factory converts at the same depth.
                IEnumerable<ProjectGroup> projGrps = GetItems<ProjectGroup>(session, sourceEntity.ProjectGroups, "ProjectGroups", filter);
                resultViewData.AssignableGroups = ViewDataServiceFactory.QueryViewDataCollection<AssignableGroupViewData>(session, projGrps, depth, filter, ProjectGroupsChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            // AppGen ExtensionPoint=NewEntity Class=AssignableGroupsDialogData
            else if (parentEntity != null)
            {
                // With no project yet, only the owner id is set from the parent, and
                // AssignableGroups is left unassigned.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, AssignableGroupsDialogData sourceViewData)
        {
            // The project is saved before its owned groups are handled; no project field is copied
            // from the view data.
            session.SaveOrUpdate(targetEntity);

            // AppGen ExtensionPoint=OwnedList Attribute=ProjectGroup
            ViewDataServiceFactory.SaveOwnedEntityList<ProjectGroup, AssignableGroupViewData>(session, targetEntity, targetEntity.ProjectGroups, sourceViewData.AssignableGroups);
            // AppGen ExtensionPoint=PropsCopyToEntity Class=AssignableGroupsDialogData
            // AppGen EndExtensionPoint
        }

        /// <summary>
        /// Tests Organization, then IElement, then wrapper. A project created under an organization
        /// gets that organization as ParentOrganization, and an unmatched parent returns null.
        /// </summary>
        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project result = null;

            if (parentEntity is Organization)
            {
                Organization parent = (Organization)parentEntity;
                result = new Project();
                result.ParentOrganization = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new Project();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwrapping recurses, so nested wrappers are peeled off until an inner instance
                // either matches a branch or falls through to null.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
