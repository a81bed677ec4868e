/*
 * Produces the project root node of the view-group selection dialog: name, stereotype, stereotype
 * hierarchy, owner and a ViewGroups collection. ViewDataServiceFactory loads the entities that
 * extend the ViewGroups property and converts them, with grandchild counts supplied only at depth
 * 1. The reverse direction writes just the name. CreateEntity places a new project under an
 * organization or an owning element.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    public class SelectViewGroupDialogProjectRootViewDataService : EntityViewDataServiceBase<SelectViewGroupDialogProjectRootViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, SelectViewGroupDialogProjectRootViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Starts as an empty list and is replaced only when a project is present.
            IEnumerable<KeyValuePair<object, Type>> viewGroupsExtendingEntity = new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // nameof keeps the property name passed to LoadExtendingEntities in step with
                // ViewGroups.
                viewGroupsExtendingEntity = ViewDataServiceFactory.LoadExtendingEntities<SelectViewGroupDialogProjectRootViewData>(session, nameof(SelectViewGroupDialogProjectRootViewData.ViewGroups), sourceEntity, filter);
            }

            IStereoType stereoType = sourceEntity?.StereoType;

            // The stereotype hierarchy is filled only when the project exists and has a
            // stereotype.
            if (stereoType != null)
            {
                resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;

                // Grandchild counts are fetched only at depth 1; at any other depth, null is
                // handed to QueryViewDataCollection.
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // The extending entities become a ViewData collection at the same depth and
                // filter.
                resultViewData.ViewGroups = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, viewGroupsExtendingEntity, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no project, only the owner ID is filled, taken from the parent entity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, SelectViewGroupDialogProjectRootViewData sourceViewData)
        {
            // Only the name is written back before saving.
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project project = null;

            // Organization is tested before IElement, so an organization parent sets
            // ParentOrganization rather than owned-element membership.
            if (parentEntity is Organization parentOrganization)
            {
                project = new Project();
                project.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement element)
            {
                project = new Project();
                element.AddItemToOwnedElements(project);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and resolved again. A null parentEntity throws
                // NullReferenceException at GetType, and any unmatched type returns null.
                project = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return project;
        }
    }
}
