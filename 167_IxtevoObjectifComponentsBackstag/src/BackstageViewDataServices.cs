/*
 * Five view-data services convert between persisted entities and their view-data objects: working
 * types, calendars, working weekdays, and the calendar collections of users and project users.
 * Each class overrides the same three hooks of EntityViewDataServiceBase. CopyFromEntity fills a
 * view-data object, builds nested collections through
 * ViewDataServiceFactory.QueryViewDataCollection, and fetches grandchild counts only at depth 1.
 * CopyToEntity writes fields back, calls SaveOrUpdate on the entity, and only then saves the owned
 * child list through SaveOwnedEntityList. CreateEntity makes a new entity and attaches it to its
 * parent, unwrapping IDomainEntityWrapper parents by recursion. The nesting runs from User or
 * ProjectUser to Calendar, to WorkingWeekday, to WorkingDayTimeInterval.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NhQueries = NHibernate;
using Nh = NHibernate.Criterion;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    /// <summary>
    /// Maps a WorkingType with flat fields only, so it has no child collection, no grandchild
    /// counts and no owned-list saving.
    /// </summary>
    public class WorkingTypeViewDataService : EntityViewDataServiceBase<WorkingTypeViewData, WorkingType>
    {
        protected override void CopyFromEntity(
                RiaSession session,
                WorkingTypeViewData resultViewData,
                object parentEntity,
                WorkingType sourceEntity,
                Type entityType,
                int depth,
                IEnumerable<Filter> filter)
        {
            // A null sourceEntity leaves the view data untouched, including OwnerEntityId, even
            // when a parent is supplied; the other services here still set the owner in that case.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Priority = sourceEntity.Priority;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Color = sourceEntity.Color;
                resultViewData.IsDefault = sourceEntity.IsDefault;
                resultViewData.WorkingKind = sourceEntity.WorkingKind;
                // The owner id comes from the parent passed in by the caller, not from a reference
                // held by the working type.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(
                RiaSession session,
                WorkingType targetEntity,
                WorkingTypeViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Priority = sourceViewData.Priority;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Color = sourceViewData.Color;
            targetEntity.IsDefault = sourceViewData.IsDefault;
            targetEntity.WorkingKind = sourceViewData.WorkingKind;
            
            // Saving happens after every field is assigned, so the session sees the complete state
            // in one call.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The new WorkingType is not attached to parentEntity here, so linking it to an owner is
        /// left to the caller.
        /// </summary>
        protected override WorkingType CreateEntity(RiaSession session, object parentEntity)
        {
            WorkingType result = new WorkingType();
            return result;
        }
    }

    /// <summary>
    /// Maps a Calendar together with its working weekdays, and works out which of several possible
    /// owners the calendar belongs to.
    /// </summary>
    public class CalendarViewDataService : EntityViewDataServiceBase<CalendarViewData, Calendar>
    {
        protected override void CopyFromEntity(
                RiaSession session, 
                CalendarViewData resultViewData, 
                object parentEntity, 
                Calendar sourceEntity, 
                Type entityType, 
                int depth, 
                IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Counts stay null below the top level, so only a depth-1 request asks the base
                // class for grandchild counts before building the nested weekday collection.
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.CalendarType = sourceEntity.CalendarType;
                resultViewData.ValidFromDate = sourceEntity.ValidFromDate;
                resultViewData.ValidToDate = sourceEntity.ValidToDate;
                resultViewData.AvailableWorkingTimeUnit = sourceEntity.AvailableWorkingTimeUnit;
                resultViewData.AvailableWorkingTime = sourceEntity.AvailableWorkingTime;
                // The weekday collection, its property name and the request filter go to the base
                // GetItems; its result is what gets turned into nested view data.
                IEnumerable<WorkingWeekday> workingWeekdays = GetItems<WorkingWeekday>(
                    session, 
                    sourceEntity.WorkingWeekdays,
                    "WorkingWeekdays",
                    filter);
                resultViewData.WorkingWeekdays = ViewDataServiceFactory.QueryViewDataCollection<WorkingWeekdayViewData>(
                    session, workingWeekdays, depth, filter, counts);
                // The owner is the first non-null of User, ProjectUser, ResourcePoolUser and
                // Project, in that order; a calendar with both User and Project set reports the
                // User's id. If none is set, OwnerEntityId stays unset.
                if (sourceEntity.User != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.User);
                }
                else if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
                else if (sourceEntity.ResourcePoolUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ResourcePoolUser);
                }
                else if (sourceEntity.Project != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
                RiaSession session, 
                Calendar targetEntity, 
                CalendarViewData sourceViewData)
        {
            targetEntity.CalendarType = sourceViewData.CalendarType;
            targetEntity.ValidFromDate = sourceViewData.ValidFromDate;
            targetEntity.ValidToDate = sourceViewData.ValidToDate;
            targetEntity.AvailableWorkingTimeUnit = sourceViewData.AvailableWorkingTimeUnit;
            targetEntity.AvailableWorkingTime = sourceViewData.AvailableWorkingTime;
            // The calendar is saved before its weekday list, so it is already in the session when
            // SaveOwnedEntityList saves the owned weekdays under it.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<WorkingWeekday, WorkingWeekdayViewData>(
                session, targetEntity, targetEntity.WorkingWeekdays, sourceViewData.WorkingWeekdays);
        }

        /// <summary>
        /// Any parent type not matched below yields null. A null parentEntity fails every is test
        /// and then throws NullReferenceException at GetType in the wrapper branch.
        /// </summary>
        protected override Calendar CreateEntity(RiaSession session, object parentEntity)
        {
            Calendar result = null;
            // Each concrete owner type creates the calendar and adds it through that owner's own
            // AddItemToCalendars, so the parent's collection holds the new calendar at once.
            if (parentEntity is User)
            {
                User user = (User)parentEntity;
                result = new Calendar();
                user.AddItemToCalendars(result);
            }
            else if (parentEntity is ProjectUser)
            {
                ProjectUser projectUser = (ProjectUser)parentEntity;
                result = new Calendar();
                projectUser.AddItemToCalendars(result);
            }
            else if (parentEntity is ResourcePoolUser)
            {
                ResourcePoolUser resourcePoolUser = (ResourcePoolUser)parentEntity;
                result = new Calendar();
                resourcePoolUser.AddItemToCalendars(result);
            }
            else if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new Calendar();
                project.AddItemToCalendars(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                IDomainEntityWrapper domainEntityWrapper = (IDomainEntityWrapper)parentEntity;
                result = CreateEntity(session, domainEntityWrapper.GetInstance());
            }

            return result;
        }
    }

    /// <summary>
    /// Maps a WorkingWeekday and its working-day time intervals, one level below a calendar.
    /// </summary>
    public class WorkingWeekdayViewDataService : EntityViewDataServiceBase<WorkingWeekdayViewData, WorkingWeekday>
    {
        protected override void CopyFromEntity(
                RiaSession session,
                WorkingWeekdayViewData resultViewData,
                object parentEntity,
                WorkingWeekday sourceEntity,
                Type entityType,
                int depth,
                IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only for a depth-1 request and otherwise passed on
                // as null.
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Weekday = sourceEntity.Weekday;
                IEnumerable<WorkingDayTimeInterval> workingDayTimeIntervals = GetItems<WorkingDayTimeInterval>(
                    session,
                    sourceEntity.WorkingDayTimeIntervals,
                    "WorkingDayTimeIntervals",
                    filter);
                resultViewData.WorkingDayTimeIntervals = ViewDataServiceFactory.QueryViewDataCollection<WorkingDayTimeIntervalViewData>(
                    session, workingDayTimeIntervals, depth, filter, counts);
                // The owner id comes from the weekday's back reference to its Calendar; without
                // one it stays unset.
                if (sourceEntity.Calendar != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Calendar);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(
                RiaSession session,
                WorkingWeekday targetEntity,
                WorkingWeekdayViewData sourceViewData)
        {
            targetEntity.Weekday = sourceViewData.Weekday;
            // The weekday is saved before its interval list, in the same order the calendar
            // service uses for its weekdays.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<WorkingDayTimeInterval, WorkingDayTimeIntervalViewData>(
                session, targetEntity, targetEntity.WorkingDayTimeIntervals, sourceViewData.WorkingDayTimeIntervals);
        }

        /// <summary>
        /// Only a Calendar parent, directly or inside an IDomainEntityWrapper, produces a weekday;
        /// any other type returns null, and a null parent throws at GetType.
        /// </summary>
        protected override WorkingWeekday CreateEntity(RiaSession session, object parentEntity)
        {
            WorkingWeekday result = null;
            if (parentEntity is Calendar)
            {
                Calendar calendar = (Calendar)parentEntity;
                result = new WorkingWeekday();
                // Adding through the calendar's AddItemToWorkingWeekdays links the new weekday
                // into the calendar's collection.
                calendar.AddItemToWorkingWeekdays(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                IDomainEntityWrapper domainEntityWrapper = (IDomainEntityWrapper)parentEntity;
                result = CreateEntity(session, domainEntityWrapper.GetInstance());
            }
            return result;
        }
    }

    /// <summary>
    /// Presents a User as a set of availability calendars together with its database user's
    /// identity.
    /// </summary>
    public class UserAvailabilitiesViewDataService : EntityViewDataServiceBase<UserAvailabilitiesViewData, User>
    {
        protected override void CopyFromEntity(
                RiaSession session,
                UserAvailabilitiesViewData resultViewData,
                object parentEntity,
                User sourceEntity,
                Type entityType,
                int depth,
                IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                // Without a DatabaseUser, both DatabaseUserId and FullName are left unset.
                if (sourceEntity.DatabaseUser != null)
                {
                    resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                    resultViewData.FullName = sourceEntity.DatabaseUser.FullName;
                }

                // The user's calendars become nested CalendarViewData. At depth 1 those calendars
                // carry the grandchild counts fetched above, and each calendar then nests its own
                // weekdays in turn.
                IEnumerable<Calendar> calendars = GetItems<Calendar>(
                    session,
                    sourceEntity.Calendars,
                    "Calendars",
                    filter);
                resultViewData.Calendars = ViewDataServiceFactory.QueryViewDataCollection<CalendarViewData>(
                    session, calendars, depth, filter, counts);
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
        /// No user fields are copied back. The user is only saved so that its calendar list can be
        /// synchronized with the view data.
        /// </summary>
        protected override void CopyToEntity(
                RiaSession session, 
                User targetEntity, 
                UserAvailabilitiesViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<Calendar, CalendarViewData>(
                session, targetEntity, targetEntity.Calendars, sourceViewData.Calendars);
        }

        /// <summary>
        /// An Organization parent is matched before IElement, so an object that is both becomes the
        /// user's ParentOrganization rather than an owned element.
        /// </summary>
        protected override User CreateEntity(RiaSession session, object parentEntity)
        {
            User result = null;
            if (parentEntity is Organization)
            {
                Organization organization = (Organization)parentEntity;
                result = new User();
                // An Organization parent is set as a property on the user instead of calling an
                // add method on the parent.
                result.ParentOrganization = organization;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new User();
                // Any other IElement parent takes the new user into its owned elements.
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                IDomainEntityWrapper domainEntityWrapper = (IDomainEntityWrapper)parentEntity;
                result = CreateEntity(session, domainEntityWrapper.GetInstance());
            }

            return result;
        }
    }

    /// <summary>
    /// Presents a ProjectUser with its user, database user, project and calendars, flattened into
    /// ids and display fields.
    /// </summary>
    public class ProjectUserAvailabilitiesViewDataService : EntityViewDataServiceBase<ProjectUserAvailabilitiesViewData, ProjectUser>
    {
        protected override void CopyFromEntity(
                RiaSession session,
                ProjectUserAvailabilitiesViewData resultViewData,
                object parentEntity,
                ProjectUser sourceEntity,
                Type entityType,
                int depth,
                IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts counts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                // Each level is checked for null, so a project user with a User but no
                // DatabaseUser still gets UserId and UserIsDisabled while the database-user fields
                // stay unset.
                if (sourceEntity.User != null)
                {
                    resultViewData.UserId = EntityService.GetEntityId(session, sourceEntity.User);
                    resultViewData.UserIsDisabled = sourceEntity.User.IsDisabled;
                    if (sourceEntity.User.DatabaseUser != null)
                    {
                        resultViewData.DatabaseUserFullName = sourceEntity.User.DatabaseUser.FullName;
                        resultViewData.DatabaseUserId = EntityService.GetEntityId(session, sourceEntity.User.DatabaseUser);
                    }
                }

                // Project id and name are filled only when the project user has a Project.
                if (sourceEntity.Project != null)
                {
                    resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
                    resultViewData.ProjectName = sourceEntity.Project.Name;
                }
                // As in the user service, the calendars are filtered through GetItems and nested
                // as CalendarViewData.
                IEnumerable<Calendar> calendars = GetItems<Calendar>(
                    session,
                    sourceEntity.Calendars,
                    "Calendars",
                    filter);
                resultViewData.Calendars = ViewDataServiceFactory.QueryViewDataCollection<CalendarViewData>(
                    session, calendars, depth, filter, counts);
                // The owner comes from the project user's Owner reference, not from its Project.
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
        /// Only the calendar list is written back, after saving the project user; user and project
        /// references are left unchanged.
        /// </summary>
        protected override void CopyToEntity(
                RiaSession session, 
                ProjectUser targetEntity, 
                ProjectUserAvailabilitiesViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList<Calendar, CalendarViewData>(
                session, targetEntity, targetEntity.Calendars, sourceViewData.Calendars);
        }

        protected override ProjectUser CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectUser result = null;
            // A Project parent is set directly as the new project user's Project. An IElement
            // parent instead adds it to its owned elements, and a wrapper is unwrapped and tried
            // again.
            if (parentEntity is Project)
            {
                Project project = (Project)parentEntity;
                result = new ProjectUser();
                result.Project = project;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                result = new ProjectUser();
                parent.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                IDomainEntityWrapper domainEntityWrapper = (IDomainEntityWrapper)parentEntity;
                result = CreateEntity(session, domainEntityWrapper.GetInstance());
            }

            return result;
        }
    }
}
