/*
 * Serves calendar data to a client through a single command entry point: ExecuteCommand maps an
 * operation id string to one of three methods, each taking the session, a context entity, input
 * view datas and filters. One method lists every working type as view data. Another returns the
 * current session user as view data. The third builds a holiday import dialog by reading the
 * iCalendar text stored on the geographical region of a User or Project context entity and turning
 * each event into a working day tagged with one fixed working type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{
    public class CalendarService : IModelService
    {
        /// <summary>
        /// Loads every WorkingType row with no criteria, then hands the list to the view data
        /// factory with offset 0 and the caller's filter, so any narrowing is left to that factory.
        /// </summary>
        public ViewData InitWorkingDayDialogView(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {            
            return new WorkingDayDialogViewData()
            {                
                AllAvailableWorkingTypes = ViewDataServiceFactory.QueryViewDataCollection<WorkingTypeViewData>(session, session.GetNHibernateSession().CreateCriteria<WorkingType>().List<WorkingType>(), 0, filter)
            };

        }

        /// <summary>
        /// Returns null when a User or Project context has no region, or when no working type named
        /// "ICalHolidaysImport" exists. Any other context type leaves the region null and yields a
        /// dialog with an empty list.
        /// </summary>
        public ViewData InitYearlyHolidaysDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {

            ViewData theReturnResult = null;

            YearlyHolidaysImportDialogData theResult = new YearlyHolidaysImportDialogData();

            GeographicalRegion theGeographicalRegion = null;

            if (contextEntity is User)
            {
                User theContextUser = contextEntity as User;

                if (theContextUser.GeographicalRegion == null)
                {
                    return theReturnResult;
                }

                theGeographicalRegion = theContextUser.GeographicalRegion;
            }
            if (contextEntity is Project)
            {
                Project theContextProject = contextEntity as Project;

                if (theContextProject.GeographicalRegion == null)
                {
                    return theReturnResult;
                }

                theGeographicalRegion = theContextProject.GeographicalRegion;

            }

            ViewDataCollection<WorkingDayViewData> theAllImportedWorkingDays = new ViewDataCollection<WorkingDayViewData>();

            // If several working types share this name, the first one returned is used.
            WorkingType theWorkingType =  session.GetNHibernateSession().CreateCriteria<WorkingType>().Add(Restrictions.Eq("Name", "ICalHolidaysImport")).List<WorkingType>().FirstOrDefault();

            if(theWorkingType == null)
            {
                return theReturnResult;
            }

            WorkingTypeViewData theWorkingTypeViewData = ViewDataServiceFactory.QueryViewData<WorkingTypeViewData>(session, theWorkingType);



            // Holds the event currently being read. It is replaced at each BEGIN:VEVENT, so
            // SUMMARY or DTSTART lines outside an event write into an instance that is never
            // added.
            WorkingDayViewData theYearlyHolidays = new WorkingDayViewData();

            if(theGeographicalRegion != null)
            { 
                foreach (var theHolidaysCfg in theGeographicalRegion.YearlyHolidays)
                {
                    // Lines are split on CRLF only, and each line is tested against every prefix
                    // below, so the order of the checks inside one line does not matter.
                    foreach (String line in Regex.Split(theHolidaysCfg.HolidaysAsICal, "\r\n"))
                    {
                        line.Trim();

                        if (line.StartsWith("BEGIN:VEVENT"))
                        {
                            theYearlyHolidays = new WorkingDayViewData();
                        }
                        // An event is kept only if its DTSTART parsed, since StartDate otherwise
                        // stays at DateTime.MinValue, and the working type view data has a name.
                        // The instance itself is added and is then replaced by the next
                        // BEGIN:VEVENT.
                        if (line.StartsWith("END:VEVENT") && theWorkingTypeViewData.Name != null && theYearlyHolidays.StartDate != DateTime.MinValue)
                        {
                            theYearlyHolidays.WorkingType = theWorkingTypeViewData;
                            theAllImportedWorkingDays.Add(theYearlyHolidays);

                        }
                        if (line.StartsWith("SUMMARY"))
                        {
                            var parts = line.Split(':');
                            // Takes the text between the first and second colon, so "SUMMARY:New
                            // Year" gives "New Year".
                            theYearlyHolidays.Description = parts.ElementAt(1);

                        }
                        if (line.StartsWith("DTSTART"))
                        {
                            var parts = line.Split(':');
                            DateTime theDTSTART;
                            // Only date-only values of the form yyyyMMdd parse. For example,
                            // "DTSTART;VALUE=DATE:20241224" splits into "20241224". Start and end
                            // are both set, so an event with no usable DTEND covers one day.
                            if (DateTime.TryParseExact(parts.ElementAt(1), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out theDTSTART))
                            {
                                theYearlyHolidays.StartDate = theDTSTART;
                                theYearlyHolidays.EndDate = theDTSTART;
                            }


                        }
                        if (line.StartsWith("DTEND"))
                        {
                            var parts = line.Split(':');
                            DateTime theDTEND;
                            if (DateTime.TryParseExact(parts.ElementAt(1), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out theDTEND))
                            {
                                //Holiday EndDate is One day longer in Ical
                                if (theDTEND.AddDays(-1) > theYearlyHolidays.StartDate)
                                {
                                    // For example, DTSTART 20241224 and DTEND 20241227 give
                                    // EndDate 20241226. A one-day event with DTEND 20241225 gives
                                    // 20241224, which is not later than the start, so EndDate
                                    // keeps the start date.
                                    theYearlyHolidays.EndDate = theDTEND.AddDays(-1);
                                }
                            }

                        }
                    }
                }

            }
            if (theAllImportedWorkingDays != null)
            {
                theResult.AllICalImportWorkingDays = theAllImportedWorkingDays;
            }
            if (theResult != null)
            {
                return theResult;
            }
            return theReturnResult;


        }




        #region IModelService Member

        /// <summary>
        /// Matches operationId exactly and case-sensitively, and throws for any id it does not
        /// know. The arguments are passed through unchanged to the chosen method.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData theReturnResult = null;

            if (operationId == "InitWorkingDayDialogView")
            {
                theReturnResult = this.InitWorkingDayDialogView(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InitYearlyHolidaysDialog")
            {
                theReturnResult = this.InitYearlyHolidaysDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GetSessionUser")
                theReturnResult = this.GetSessionUser(session, contextEntity, inputViewDatas, filter);
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return theReturnResult;
        }
        #endregion

        /// <summary>
        /// Returns null when the session has no user. Otherwise it returns that user as
        /// DatabaseUserViewData and ignores the context entity and filters.
        /// </summary>
        public ViewData GetSessionUser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData theReturnResult = null;

            User theCurrentSessionUser = session.GetSessionUser();

            if (theCurrentSessionUser == null)
                return theReturnResult;

            theReturnResult = ViewDataServiceFactory.QueryViewData<DatabaseUserViewData>(session, theCurrentSessionUser);

            return theReturnResult;
        }

    }
}
