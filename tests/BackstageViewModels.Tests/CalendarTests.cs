/*
 * Tests the backstage calendar view models and helpers. Every test first calls Backstage.Start,
 * which brings up the fake component server, the message view and the application and backstage
 * services. Most tests then build a view model from hand-made view data through Component.Loaded.
 * The tests cover adding weekday hours, adding project and user working days through a confirmed
 * dialog, checking presence times, importing iCal holidays, and the rights check for creating an
 * organization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ComponentViewModels.Tests;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Helpers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace BackstageViewModels.Tests
{
    public class CalendarTests
    {
        /// <summary>
        /// The entity id is keyed by the weekday's numeric value. The hours are read in pairs, so
        /// Day(Monday, 8, 12, 13, 17) gives today's 08:00–12:00 and 13:00–17:00. An odd last hour
        /// is dropped by the integer division.
        /// </summary>
        private static WorkingWeekdayViewData Day(Weekday weekday, params int[] hours) => new WorkingWeekdayViewData
        {
            EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingWeekday", ((int)weekday).ToString(), 1) { ElementAccessKind = AccessKind.All },
            Weekday = weekday,
            WorkingDayTimeIntervals = new ViewDataCollection<WorkingDayTimeIntervalViewData>(Enumerable.Range(0, hours.Length / 2)
                .Select(i => new WorkingDayTimeIntervalViewData { StartTime = DateTime.Today.AddHours(hours[2 * i]), EndTime = DateTime.Today.AddHours(hours[2 * i + 1]) })
                .ToList()),
        };

        [Fact]
        public void HoursAddedToAWeekdayStartAsThoseOfTheDayBefore()
        {
            Backstage.Start();
            // Monday ends with 13–17 and Tuesday has only 8–12, so a new Tuesday interval of 13–17
            // can only have come from Monday.
            var calendar = Component.Loaded<CalendarViewModel>(new CalendarViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar", "5", 1) { ElementAccessKind = AccessKind.All },
                CalendarType = CalendarType.UserCalendar,
                WorkingWeekdays = new ViewDataCollection<WorkingWeekdayViewData>(new List<WorkingWeekdayViewData> { Day(Weekday.Monday, 8, 12, 13, 17), Day(Weekday.Tuesday, 8, 12) }),
            });
            var tuesday = calendar.WorkingWeekdays.Single(day => day.Weekday == Weekday.Tuesday);

            Component.Command(tuesday, typeof(WorkingWeekdayViewAddTimeIntervalCommand)).Execute(tuesday, null);

            // The added interval is expected at the end of Tuesday's collection, after its 8–12.
            var hours = tuesday.WorkingDayTimeIntervals.Last();
            Assert.Equal(new[] { 13, 17 }, new[] { hours.StartTime.Hour, hours.EndTime.Hour });
        }

        /// <summary>
        /// Dialog data with an empty working-type list, enough for the add commands to show and
        /// confirm a dialog.
        /// </summary>
        private static WorkingDayDialogViewData AppointmentDialog() => new WorkingDayDialogViewData
        {
            EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.WorkingDay", "0", 1),
            AllAvailableWorkingTypes = new ViewDataCollection<WorkingTypeViewData>(),
        };

        [Fact]
        public void ConfirmingANewProjectWorkingDayAddsOnlyThatDay()
        {
            Backstage.Start();
            var workingDays = Component.Loaded<ProjectWorkingDaysViewModel>(new ProjectWorkingDaysViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "7", 1) { ElementAccessKind = AccessKind.All },
                WorkingDays = new ViewDataCollection<WorkingDayViewData>(),
            });
            // Every server operation answers with the dialog data. DialogAnswer = true makes the
            // view confirm the dialog, so the command goes on as if the user accepted it.
            Component.Server.OperationAnswer = operationId => AppointmentDialog();
            Backstage.View.DialogAnswer = true;

            new ProjectWorkingDaysViewAddAppointmentCommand().Execute(workingDays, null);

            // The list starts empty, so exactly one entry means the confirmed day was added once
            // and nothing else.
            Assert.Single(workingDays.WorkingDays);
        }

        [Fact]
        public void ConfirmingANewUserWorkingDayAddsOnlyThatDay()
        {
            Backstage.Start();
            var workingDays = Component.Loaded<UserWorkingDaysViewModel>(new UserWorkingDaysViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar", "5", 1) { ElementAccessKind = AccessKind.All },
                WorkingDays = new ViewDataCollection<WorkingDayViewData>(),
            });
            Component.Server.OperationAnswer = operationId => AppointmentDialog();
            Backstage.View.DialogAnswer = true;

            new UserWorkingDaysViewAddAppointmentCommand().Execute(workingDays, null);

            Assert.Single(workingDays.WorkingDays);
        }

        [Fact]
        public void AnEndOnTheLastRowNeedsAStartWhenAnEarlierRowSharesItsDate()
        {
            Backstage.Start();
            var day = new DateTime(2024, 3, 4);
            var morning = new EmployeePresenceEntryViewModel { Date = day, TimeFrom = day.AddHours(8), TimeTo = day.AddHours(12) };
            // The afternoon row has both times at midnight of the same date. This makes it the
            // last row, sharing its date with the morning row and having no start set.
            var afternoon = new EmployeePresenceEntryViewModel { Date = day, TimeFrom = day, TimeTo = day };

            // An end of 10:00 on row index 1, the last row, is expected to be rejected.
            Assert.False(EmployeePresenceHelper.ValidateTimeTo(new ObservableCollection<EmployeePresenceEntryViewModel> { morning, afternoon }, afternoon, day.AddHours(10), 1, false));
        }

        /// <summary>
        /// Each argument is "summary|start|end" with yyyyMMdd dates. Each one becomes an all-day
        /// VEVENT in a minimal VCALENDAR with CRLF line ends.
        /// </summary>
        private static string ICal(params string[] events) => "BEGIN:VCALENDAR\r\n" + string.Concat(events.Select(e => e.Split('|')).Select(e =>
            "BEGIN:VEVENT\r\nSUMMARY:" + e[0] + "\r\nDTSTART;VALUE=DATE:" + e[1] + "\r\nDTEND;VALUE=DATE:" + e[2] + "\r\nEND:VEVENT\r\n")) + "END:VCALENDAR\r\n";

        /// <summary>
        /// Formats each day as "description start/end" so a whole result can be compared in one
        /// assertion.
        /// </summary>
        private static string[] Spans(IEnumerable<WorkingDayViewModel> days) => days.Select(d => $"{d.Description} {d.StartDate:yyyy-MM-dd}/{d.EndDate:yyyy-MM-dd}").ToArray();

        [Fact]
        public void ImportedHolidaysEndTheDayBeforeTheirExclusiveEnd()
        {
            Backstage.Start();

            var days = YearlyHolidaysICalSerializer.YearlyHolidaysICalAsStringToWorkingDays(ICal("Easter|20240329|20240402", "New Year's Eve|20241231|20250101"));

            // All-day DTEND values are exclusive. So 20240402 gives an end of 2024-04-01, and the
            // one-day 20241231–20250101 ends on 2024-12-31.
            Assert.Equal(new[] { "Easter 2024-03-29/2024-04-01", "New Year's Eve 2024-12-31/2024-12-31" }, Spans(days));
        }

        [Fact]
        public void AHolidayAcrossTheNewYearIsSplitIntoTwoHolidays()
        {
            Backstage.Start();

            var days = YearlyHolidaysICalSerializer.YearlyHolidaysICalAsStringToWorkingDays(ICal("Christmas|20241224|20250103"));

            // 20241224–20250103 is cut at the year boundary: 2024-12-24 to 2024-12-31, then
            // 2025-01-01 to 2025-01-02, which is the exclusive end less one day.
            Assert.Equal(new[] { "Christmas 2024-12-24/2024-12-31", "Christmas 2025-01-01/2025-01-02" }, Spans(days));
            Assert.NotNull(days[0].WorkingType);
            // Both halves must share one working type instance, not two separate ones.
            Assert.Same(days[0].WorkingType, days[1].WorkingType);
        }

        [Fact]
        public void AnOrganizationAdministratorMayCreateUnderASubunitOfTheirOrganization()
        {
            Backstage.Start();
            var subunit = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "5", 1);
            var createOrganization = Component.Loaded<CreateOrganizationViewModel>(new CreateOrganizationViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "1", 1) { ElementAccessKind = AccessKind.All },
                Organizations = new ViewDataCollection<OrganizationViewData>(new List<OrganizationViewData>
                {
                    new OrganizationViewData
                    {
                        // Organization 1 has hierarchy ",1,". Its child, the subunit 5, has
                        // ",1,5,", so the subunit's hierarchy starts with the one where the user
                        // is administrator.
                        EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "1", 1), HierarchicalOwnerId = ",1,",
                        ChildOrganizations = new ViewDataCollection<OrganizationViewData>(new List<OrganizationViewData> { new OrganizationViewData { EntityId = subunit, HierarchicalOwnerId = ",1,5,", ChildOrganizations = new ViewDataCollection<OrganizationViewData>() } }),
                    },
                }),
                OrganizationTemplates = new ViewDataCollection<OrganizationTemplateViewData>(),
                AllAvailableGeographicalRegions = new ViewDataCollection<GeographicalRegionViewData>(),
                SelectedOrganizationId = subunit,
                OrganizationHierarchicalIdWhereUserIsAdmin = ",1,",
            });

            // Choosing the subunit under the administered organization must not raise the
            // no-rights validation error.
            Assert.DoesNotContain("No Rights to create organization in selected organization.", createOrganization.GetValidationErrors());
        }
    }
}
