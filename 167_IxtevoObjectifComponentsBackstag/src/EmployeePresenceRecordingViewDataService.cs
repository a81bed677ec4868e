/*
 * Builds the presence-recording view for one database user and saves it back. When the user has a
 * linked organization user, CopyFromEntity loads this month's presence entries plus that user's
 * calendars and working days, and marks the view read-only if it belongs to someone other than the
 * session's own user. The three child collections are then turned into view data through
 * ViewDataServiceFactory. Saving writes no fields back and only persists the entity, while
 * creation attaches a new database user to an element parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
	[CompiledRiaService]
    [ViewDataService]
    public class EmployeePresenceRecordingViewDataService : EntityViewDataServiceBase<EmployeePresenceRecordingViewData, DatabaseUser>
    {
        protected override void CopyFromEntity(RiaSession session, EmployeePresenceRecordingViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // These empty defaults mean the three QueryViewDataCollection calls at the end get an
            // empty sequence, never null, when no organization user is found.
            IEnumerable<EmployeePresenceEntry> employeePresences = new List<EmployeePresenceEntry>();
            IEnumerable<Calendar> calendars = new List<Calendar>();
            IEnumerable<WorkingDay> workingDays = new List<WorkingDay>();
            // Only the first linked organization user is used, so calendars and working days of
            // any others are not shown; a null source gives a null user.
            User user = sourceEntity?.OrganizationUsers.FirstOrDefault(); //First user if there are multiple users for one database user

            // Without a linked user, CurrentTime and IsReadOnly keep whatever values the view data
            // already holds, and all three collections stay empty.
            if (user != null && sourceEntity != null)
            {
                // The month is taken from DateTime.Today, and CurrentTime is set to the same date
                // so the client sees which day the entries were chosen around.
                employeePresences = EmployeePresenceService.GetEmployeePresencesForMonth(session, sourceEntity, DateTime.Today);
                resultViewData.CurrentTime = DateTime.Today;
                calendars = user.Calendars;
                workingDays = user.WorkingDays;
                // Only a user other than the session's own gets a read-only view; for the own
                // user, IsReadOnly is left as it was, not set to false.
                if (session.GetDatabaseUser() != sourceEntity) 
                {
                    resultViewData.IsReadOnly = true;
                }
            }
            // The owner comes from the source entity's Owner if there is one, or from the parent
            // when there is no source entity at all.
            if (sourceEntity != null)
            {
                resultViewData.DatabaseUserFullName = sourceEntity.FullName;
                if (sourceEntity.Owner != null)
                {
	                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.Owner );
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            
                // The same depth and filter are passed unchanged to all three child collection
                // queries.
                resultViewData.EmployeePresences = ViewDataServiceFactory.QueryViewDataCollection<EmployeePresenceEntryViewData>(session, employeePresences, depth, filter);
                resultViewData.Calendars = ViewDataServiceFactory.QueryViewDataCollection<EmployeePresenceUserCalendarViewData>(session, calendars, depth, filter);
                resultViewData.WorkingDays = ViewDataServiceFactory.QueryViewDataCollection<EmployeePresenceUserWorkingDayViewData>(session, workingDays, depth, filter);
        }

        /// <summary>
        /// No view data field is copied back here; the database user is only saved as it stands.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, EmployeePresenceRecordingViewData sourceViewData)
        {
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// An element parent gets the new user added to its owned elements, and a wrapper is
        /// unwrapped and retried. Any other parent type yields null.
        /// </summary>
        protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
        {
            DatabaseUser entity = null;
            if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new DatabaseUser();
                parent.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
