/*
 * Imports selected public holidays as non-working days into the calendars of projects and, if
 * asked, of users in one geographical region. ExecuteCommand routes two operations. The dialog
 * query finds the region's active projects and returns them as dialog view data. The import takes
 * the filled dialog back and adds each selected holiday that a listed project lacks. It then asks
 * the activity scheduler to reschedule that project, and finally, if the flag is set, adds the
 * holidays to every user whose region matches. The result holds the user count and then the
 * project count, as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public class ImportHolidaysService : IModelService
    {
        /// <summary>
        /// Both known operation ids pass their arguments straight through; any other id throws, so
        /// callers get no null result.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "ImportHolidays")
            {
                result = ImportHolidays(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryImportRegionHolidaysDialog")
            {
                result = QueryImportRegionHolidaysDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }

        public ViewData ImportHolidays(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Both counters stay 0 when nothing is processed; numberOfUsers is only filled through
            // the out parameter below.
            var numberOfProjects = 0;
            var numberOfUsers = 0;
            // Only the first input view data is read. An empty sequence yields null and so ends in
            // the ArgumentException below, as does a first item of another type.
            ImportRegionHolidaysDialogData importRegionHolidaysDialogData = inputViewDatas.FirstOrDefault() as ImportRegionHolidaysDialogData;

            if (importRegionHolidaysDialogData == null)
            {
                throw new ArgumentException("inputViewDatas must be of Type ImportRegionHolidaysDialogData");
            }

            GeographicalRegion geographicalRegion = contextEntity as GeographicalRegion;

            if (geographicalRegion == null)
            {
                throw new ArgumentException("contextEntity must be of Type GeographicalRegion");
            }
       
            // Each project is loaded again by its EntityId, so changes go to session entities
            // rather than view data. The counter rises for every listed project, even when none of
            // its holidays were new.
            foreach (SelectProjectsProjectViewData projectViewData in importRegionHolidaysDialogData.Projects.Items)
            {
                var project = EntityService.QueryEntity<Project>(session, projectViewData.EntityId);

                RecalculateProjectCalendar(session, importRegionHolidaysDialogData, project);
                numberOfProjects++;
            }

            // When the flag is false, the user query is skipped and numberOfUsers remains 0.
            if (importRegionHolidaysDialogData.ImportHolidaysToUserCalendars) 
                RecalculateUserCalendar(session, importRegionHolidaysDialogData, geographicalRegion, out numberOfUsers);

            var resultViewData = new ResultViewData
            {
                StringListResult = new List<string>()
            };
            // The order is fixed, users then projects. For example, three listed projects with the
            // flag off give the list "0", "3".
            resultViewData.StringListResult.Add(numberOfUsers.ToString());
            resultViewData.StringListResult.Add(numberOfProjects.ToString());

            return resultViewData;
        }

        public ViewData QueryImportRegionHolidaysDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var geographicalRegion = contextEntity as GeographicalRegion;

            if (geographicalRegion == null)
            {
                throw new ArgumentException("contextEntity must be of Type GeographicalRegion");
            }

            // Projects count as active here when they match the region, have kind Project and have
            // any status except Finished.
            List<Project> projects = GetAllActiveProjectsInGeographicalRegion(session, geographicalRegion);

            var importRegionHolidaysDialogData = new ImportRegionHolidaysDialogData();
            importRegionHolidaysDialogData.Projects = ViewDataServiceFactory.QueryViewDataCollection<SelectProjectsProjectViewData>(session, projects, 0);
            return importRegionHolidaysDialogData;
        }

        private static List<Project> GetAllActiveProjectsInGeographicalRegion(RiaSession session, GeographicalRegion geographicalRegion)
        {
            // The criteria use property names as strings, so they must match the mapped property
            // names of Project exactly.
            var criteria = session.GetNHibernateSession().CreateCriteria<Project>();
            criteria.Add(Restrictions.Eq("GeographicalRegion", geographicalRegion));
            criteria.Add(Restrictions.Eq("ProjectKind", ProjectKind.Project));
            criteria.Add(Restrictions.Not(Restrictions.Eq("ProjectStatus", ProjectStatusKind.Finished)));
            return criteria.List<Project>().ToList();
        }

        private void RecalculateProjectCalendar(RiaSession session, ImportRegionHolidaysDialogData importRegionHolidaysDialogData,
            Project project)
        {
            // Holidays are added before the reschedule, so the scheduler is given the project with
            // its new non-working days already in WorkingDays.
            AddSelectedHolidaysToProjectEntity(session, importRegionHolidaysDialogData, project);
            RecalculateProjectActivities(session, project);
        }

        private void RecalculateUserCalendar(RiaSession session, ImportRegionHolidaysDialogData importRegionHolidaysDialogData,
            GeographicalRegion geographicalRegion, out int numberOfUsers)
        {
            // The out parameter must be assigned before any return; it then counts every user that
            // matches the region, whether or not any holiday was added to them.
            numberOfUsers = 0;
            var criteria = session.GetNHibernateSession().CreateCriteria<User>();
            criteria.Add(Restrictions.Eq("GeographicalRegion", geographicalRegion));
            List<User> users = criteria.List<User>().ToList();

            foreach (var user in users)
            { 
                AddSelectedHolidaysToUserEntity(session, importRegionHolidaysDialogData, user);
                numberOfUsers++;
            }
        }

        private void AddSelectedHolidaysToProjectEntity(RiaSession session, ImportRegionHolidaysDialogData importRegionHolidaysDialogData,
            Project project)
        {
            // The working type is looked up once per project and shared by all holidays added to
            // it; if no row matches, the new entries get null.
            WorkingType workingType = GetWorkingType(session);

            foreach (WorkingDayViewData selectedHoliday in importRegionHolidaysDialogData.SelectedHolidays.Items)
            {
                // For projects, a holiday counts as existing when the start date and description
                // match; the end date is not compared.
                if (!IsHolidayAlreadyExisting(selectedHoliday, project))
                {
                    project.AddItemToWorkingDays(CreateWorkingDayForHoliday(workingType, selectedHoliday));
                }
            }
        }

        private void AddSelectedHolidaysToUserEntity(RiaSession session, ImportRegionHolidaysDialogData importRegionHolidaysDialogData,
            User user)
        {
            WorkingType workingType = GetWorkingType(session);

            foreach (WorkingDayViewData selectedHoliday in importRegionHolidaysDialogData.SelectedHolidays.Items)
            {
                // For users, the start date, the end date and the description must all match
                // before a holiday is skipped. For example, a stored day with the same start and
                // description but a later end is skipped for a project but added for a user.
                if (!IsHolidayAlreadyExisting(selectedHoliday, user))
                {
                    user.AddItemToWorkingDays(CreateWorkingDayForHoliday(workingType, selectedHoliday));
                }
            }
        }

        /// <summary>
        /// Builds a fresh non-working entry. It copies description and dates from the view data and
        /// flags it as an iCal holiday import, so imported days can be told apart from entries made
        /// by hand.
        /// </summary>
        private static WorkingDay CreateWorkingDayForHoliday(WorkingType workingType, WorkingDayViewData holiday)
        {
            return new WorkingDay
            {
                Description = holiday.Description,
                StartDate = holiday.StartDate,
                EndDate = holiday.EndDate,
                WorkingKind = WorkingKind.NonWorking,
                WorkingType = workingType,
                IsHolidayICalImport = true
            };
        }

        private static void RecalculateProjectActivities(RiaSession session, Project project)
        {
            // Plausibilisierung
            if (!AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == "ActivityComponent")) return;
            // Reached only when the ActivityComponent is loaded. Otherwise the holidays stay
            // added, but no reschedule runs. The scheduler service is found by its full type name
            // and receives the project as context entity, an empty view data list and no filters.
            var filters = new List<Filter>();
            const string serviceName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivitySchedulerService";
            ModelServiceFactory.ExecuteCommand(session, serviceName, "RescheduleProject", project, new List<ViewData>(), filters);
        }

        private WorkingType GetWorkingType(RiaSession session)
        {
            var criteria = session.GetNHibernateSession().CreateCriteria<WorkingType>();
            // The match on the name is exact. With several matching rows the first returned is
            // used; with none, null is returned.
            criteria.Add(Restrictions.Eq("Name", "ICalHolidaysImport"));
            return criteria.List<WorkingType>().FirstOrDefault();
        }

        private bool IsHolidayAlreadyExisting(WorkingDayViewData holiday, Project project)
        {
            // This is a linear scan over the project's WorkingDays, run once per selected holiday,
            // so the cost grows with both counts.
            foreach (WorkingDay workingDay in project.WorkingDays)
            {
                if (holiday.StartDate == workingDay.StartDate &&
                    holiday.Description == workingDay.Description)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsHolidayAlreadyExisting(WorkingDayViewData holiday, User user)
        {
            // This has the same scan as for projects, but it also compares EndDate, so only a day
            // identical in all three fields blocks the import.
            foreach (WorkingDay workingDay in user.WorkingDays)
            {
                if (holiday.StartDate == workingDay.StartDate &&
                    holiday.EndDate == workingDay.EndDate &&
                    holiday.Description == workingDay.Description)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
