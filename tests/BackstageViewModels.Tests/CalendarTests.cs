using System;
using System.Collections.Generic;
using System.Linq;
using ComponentViewModels.Tests;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace BackstageViewModels.Tests
{
    public class CalendarTests
    {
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
            var calendar = Component.Loaded<CalendarViewModel>(new CalendarViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Calendar", "5", 1) { ElementAccessKind = AccessKind.All },
                CalendarType = CalendarType.UserCalendar,
                WorkingWeekdays = new ViewDataCollection<WorkingWeekdayViewData>(new List<WorkingWeekdayViewData> { Day(Weekday.Monday, 8, 12, 13, 17), Day(Weekday.Tuesday, 8, 12) }),
            });
            var tuesday = calendar.WorkingWeekdays.Single(day => day.Weekday == Weekday.Tuesday);

            Component.Command(tuesday, typeof(WorkingWeekdayViewAddTimeIntervalCommand)).Execute(tuesday, null);

            var hours = tuesday.WorkingDayTimeIntervals.Last();
            Assert.Equal(new[] { 13, 17 }, new[] { hours.StartTime.Hour, hours.EndTime.Hour });
        }
    }
}
