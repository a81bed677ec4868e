/*
 * Reads and saves the calendar list of a Project for the project backstage, and creates the
 * Project under an organization or element parent. Reading converts the filtered Calendars
 * collection into CalendarViewData and records the owner id. Writing saves the project and then
 * synchronizes its calendars with the view data's list.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// Only exists because a project in the hierarchy is needed when saving the Project Calendars in the Project Backstage
    /// </summary>
    public class ProjectCalendarsViewDataService : EntityViewDataServiceBase<ProjectCalendarsViewData, Project>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectCalendarsViewData resultViewData, object parentEntity, Project sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            //
            // Copy properties
            //
            int nextDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                // At depth 1 the grandchild counts are fetched one level ahead and passed to the
                // calendar collection query; at other depths they stay null.
                if (depth == 1)
                {
                    // query 1 step ahead
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, id);
                }

                // Calendars are filtered under the "Calendars" key before conversion, and the
                // child views keep the same depth.
                IEnumerable<Calendar> calendars = GetItems(session, sourceEntity.Calendars, "Calendars", filter);

                resultViewData.Calendars = ViewDataServiceFactory.QueryViewDataCollection<CalendarViewData>(session, calendars, depth, filter, counts);

                if(sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a project that does not exist yet, the owner id is taken from the parent
                // entity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectCalendarsViewData sourceViewData)
        {
            // Only the calendars come from the view data. The project itself is saved unchanged
            // before the calendar list is synchronized.
            session.SaveOrUpdate(targetEntity);

            //
            // Copy ownedelements
            //
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.Calendars,
                sourceViewData.Calendars);
        }

        protected override Project CreateEntity(RiaSession session, object parentEntity)
        {
            Project project = null;
            // An organization parent becomes the ParentOrganization, and any other IElement parent
            // gets the project added to its owned elements. A wrapper is unwrapped and the method
            // recurses on it, and a non-wrapper parent that matches neither type yields null.
            if (parentEntity is Organization)
            {
                Organization parentOrganization = ((Organization)parentEntity);
                project = new Project();
                project.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = ((IElement)parentEntity);
                project = new Project();
                parentElement.AddItemToOwnedElements(project);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                project = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return project;
        }
    }
}
