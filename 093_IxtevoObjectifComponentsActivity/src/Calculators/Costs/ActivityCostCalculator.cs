/*
 * Builds per-day cost and budget figures for one activity row and sums them into time-scaled grid
 * columns: one column per day, week, month, quarter or year, or a single column for the whole
 * range. CalculateScaledColValue is the entry point. It builds the scaled intervals, loads the
 * activity and its project calendar, and fills per-day dictionaries in an ActivityCostCache for
 * the activity itself and for its leaf, child or descendant activities. SetValues then sums each
 * dictionary over each interval and writes the totals into the row under keys made by
 * GetScaledColKey. The CostCache is shared state: a per-day dictionary is computed only while it
 * is null, and the helper methods return cached data whenever the activity's id string is found in
 * CostCache.ActivityCosts. InitViewDataCosts must run before SetValues so that the target
 * dictionaries exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalendarCommon;
using Ixtevo.Objectif.Components.CoreComponent.CalendarCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas.Settings;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs
{
    /// <summary>
    /// Every member is static, so the class keeps no state of its own; the CostCache and the
    /// per-activity ActivityCostCache are passed between methods explicitly and carry every
    /// intermediate result.
    /// </summary>
    public class ActivityCostCalculator
    {
        /// <summary>
        /// cretes a dictionary containing available working time per day in ticks
        /// </summary>
        /// <param name="activityStart"></param>
        /// <param name="activityEnd"></param>
        /// <param name="projectCalendar"></param>
        /// <returns></returns>
        private static Dictionary<DateTime, long> CreateProjectAvailabilityPerDay(DateTime activityStart, DateTime activityEnd, ProjectCalendarViewData projectCalendar)
        {
            // Keys are midnight dates and values are ticks of working time. Only project working
            // days get an entry, so a missing key means the day lies outside the project span or
            // the calendar treats it as non-working. The proportional cost split and the exact
            // budget rely on this.
            var availabilityPerDay = new Dictionary<DateTime, long>();
            var projectStart = projectCalendar.ProjectStartDate.Date;
            var projectEnd = projectCalendar.ProjectEndDate.Date;
            // Walks the whole project span from ProjectStartDate to ProjectEndDate, both
            // inclusive, by whole days; a project running over three calendar days yields at most
            // three entries.
            for (DateTime i = projectStart; i <= projectEnd; i = i.AddDays(1))
            {
                // Non-working days get no entry at all, not an entry of zero, which is why later
                // code uses TryGetValue on this dictionary.
                if (ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay(projectCalendar, i))
                {
                    // Three possible sources of intraday working intervals are fetched for the
                    // day; the branches below decide which one is used.
                    List<IntraDayTimeInterval> projectWeekDayTimeIntervals = ActivityResourceWorkingTimeCalculator.GetProjectWeekDayTimeIntervals(projectCalendar, i);
                    List<IntraDayTimeInterval> projectWorkingDayWorkingTimeIntervals = ActivityResourceWorkingTimeCalculator.GetProjectWorkingDayWorkingTimeIntervals(projectCalendar, i);
                    List<IntraDayTimeInterval> projectWorkingDayNonWorkingTimeIntervals = ActivityResourceWorkingTimeCalculator.GetProjectWorkingDayNonWorkingTimeIntervals(projectCalendar, i);

                    List<IntraDayTimeInterval> projectWorkingDayIntervals = new List<IntraDayTimeInterval>();
                    // Precedence: weekday intervals win if there are any; otherwise the
                    // working-day working intervals are used; otherwise one interval built from
                    // the calendar's default start and end times. Only the first non-empty source
                    // counts, so the sources are never combined.
                    if (projectWeekDayTimeIntervals.Count > 0)
                    {
                        projectWorkingDayIntervals.AddRange(projectWeekDayTimeIntervals);
                    }
                    else if (projectWorkingDayWorkingTimeIntervals.Count > 0)
                    {
                        projectWorkingDayIntervals.AddRange(projectWorkingDayWorkingTimeIntervals);
                    }
                    else
                    {
                        // Only the time-of-day parts of the default start and end values are used,
                        // so their date parts have no effect; for example, 08:00 to 12:00 gives
                        // one four-hour interval.
                        projectWorkingDayIntervals.Add(new IntraDayTimeInterval(projectCalendar.DefaultWorkingDayStartTime.TimeOfDay, projectCalendar.DefaultWorkingDayEndTime.TimeOfDay));
                    }

                    // The chosen intervals are merged before summing, and the merged list replaces
                    // the chosen one. The second argument is a new empty list, so nothing is taken
                    // away from the chosen intervals here.
                    projectWorkingDayIntervals = IntraDayTimeIntervalCalculator.MergeIntraDayTimeIntervals(projectWorkingDayIntervals, new List<IntraDayTimeInterval>()).ToList();
                    // Available time is the sum of the interval lengths in ticks. For example,
                    // 08:00–10:00 plus 13:00–15:00 gives four hours, or 144,000,000,000 ticks,
                    // because one tick is 100 nanoseconds.
                    long availableWorkingTime = projectWorkingDayIntervals.Sum(t => (t.EndTimeOfDay - t.StartTimeOfDay).Ticks);
                    // Add would throw on a duplicate key, but the loop steps one day at a time
                    // from a midnight start, so each date is added once.
                    availabilityPerDay.Add(i.Date, availableWorkingTime);
                }
            }
            return availabilityPerDay;
        }

        /// <summary>
        /// Adds a cost to the running total for a day, or creates the entry when the day has none
        /// yet. For example, an existing 100 plus a cost of 50 becomes 150. Both additional-cost
        /// builders use it so that several costs falling on the same day add up.
        /// </summary>
        private static void AddAdditionalCostValue(Dictionary<DateTime, double> additionalCostsPerDay, DateTime date, double cost)
        {
            double actualValue;

            // A single TryGetValue both tests for the key and reads the current value, which
            // avoids a second lookup before the update.
            if (additionalCostsPerDay.TryGetValue(date, out actualValue))
            {
                additionalCostsPerDay[date] = actualValue + cost;
            }
            else
            {
                additionalCostsPerDay.Add(date, cost);
            }
        }

        /// <summary>
        /// Compares only the date parts, with both ends inclusive, so a timestamp late on the
        /// interval's last day still counts. For example, 18:00 on the 5th lies inside the 1st to
        /// the 5th.
        /// </summary>
        private static bool IsInInterval(DateTime date, DateTime intervalStart, DateTime intervalEnd)
        {
            if (date.Date >= intervalStart.Date && date.Date <= intervalEnd.Date)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// creates a dictionary containing additional planned costs per day
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="costCache"></param>
        /// <param name="projectAvailabilityPerDay"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="additionalPlannedCostsPerDay"></param>
        private static void CreateAdditionalPlannedCostPerDay(Activity activity, CostCache costCache, Dictionary<DateTime, long> projectAvailabilityPerDay, DateTime startDate, DateTime endDate, ref Dictionary<DateTime, double> additionalPlannedCostsPerDay)
        {
            // Cache short-circuit: if the CostCache holds an entry under the activity's id string,
            // the ref argument is pointed at that entry's AdditionalPlannedCostsPerDay and the
            // method returns. The caller's variable then refers to the cached dictionary, and
            // nothing is added to the dictionary it held before.
            if (costCache != null && costCache.ActivityCosts != null)
            {
                ActivityCostCache actualActivityCostCache;

                // The key is activity.Id converted to a string, so any code that fills
                // ActivityCosts must use the same string form for a hit to happen.
                if (costCache.ActivityCosts.TryGetValue(activity.Id.ToString(), out actualActivityCostCache))
                {
                    additionalPlannedCostsPerDay = actualActivityCostCache.AdditionalPlannedCostsPerDay;
                    return;
                }
            }

            // Each additional cost is placed according to its PaymentDue kind. The switch has no
            // default, so any other kind adds nothing.
            foreach (ActivityCost actualCost in activity.ActivityCosts)
            {
                switch (actualCost.PaymentDue)
                {
                    case PaymentDueKind.Start:
                        // A Start cost is booked in full on the activity's start date, and only
                        // when that date falls inside the requested window; otherwise it is left
                        // out entirely, not moved.
                        if (IsInInterval(activity.StartDate, startDate, endDate))
                        {
                            AddAdditionalCostValue(additionalPlannedCostsPerDay, activity.StartDate.Date, actualCost.PlannedCosts);
                        }
                        break;
                    case PaymentDueKind.End:
                        // An End cost behaves the same way, anchored to the activity's end date.
                        if (IsInInterval(activity.EndDate, startDate, endDate))
                        {
                            AddAdditionalCostValue(additionalPlannedCostsPerDay, activity.EndDate.Date, actualCost.PlannedCosts);
                        }
                        break;
                    case PaymentDueKind.Proportional:
                        // For a Proportional cost, the candidate days are the working days (keys
                        // of the availability dictionary) between the activity's start and end
                        // dates inclusive. The split is by day count, not by the ticks available
                        // on each day.
                        var actDays = projectAvailabilityPerDay.Keys.Where(w => w >= activity.StartDate.Date && w <= activity.EndDate.Date).ToList();
                        // If the activity covers no working day, for example one lying only on
                        // non-working days, the whole cost is assigned to its start date.
                        if (actDays.Count == 0)
                        {
                            actDays.Add(activity.StartDate.Date);
                        }
                        // After the fallback the list holds at least one day, so the division
                        // below never divides by zero.
                        if (actDays.Count > 0)
                        {
                            // Example: 300 over three working days gives 100 per day. The share
                            // uses the full day count even when the window covers only part of the
                            // activity.
                            double addValue = actualCost.PlannedCosts / actDays.Count;
                            // Only days inside the requested window are booked. In the example
                            // above, a window covering two of the three days books 100 twice, 200
                            // in total, and leaves the rest of the cost out.
                            foreach (var day in actDays.Where(w => w >= startDate && w <= endDate))
                            {
                                AddAdditionalCostValue(additionalPlannedCostsPerDay, day.Date, addValue);
                            }

                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Books each additional cost's ActualCosts on its registration date, or on the activity's
        /// end date when there is no registration date, keeping only dates inside the window. Costs
        /// landing on the same day are summed through AddAdditionalCostValue. A cache hit points
        /// the ref argument at the cached AdditionalActualCostsPerDay, as in the planned
        /// counterpart.
        /// </summary>
        private static void CreateAdditionalActualCostPerDay(Activity activity, CostCache costCache, Dictionary<DateTime, long> projectAvailabilityPerDay, DateTime startDate, DateTime endDate, ref Dictionary<DateTime, double> additionalActualCostsPerDay)
        {
            if (costCache != null && costCache.ActivityCosts != null)
            {
                ActivityCostCache actualActivityCostCache;

                if (costCache.ActivityCosts.TryGetValue(activity.Id.ToString(), out actualActivityCostCache))
                {
                    additionalActualCostsPerDay = actualActivityCostCache.AdditionalActualCostsPerDay;
                    return;
                }
            }

            foreach (ActivityCost actualCost in activity.ActivityCosts)
            {
                // RegistrationDate is nullable; its presence decides which date the actual cost is
                // booked on.
                if (actualCost.RegistrationDate != null)
                {
                    if (IsInInterval(actualCost.RegistrationDate.Value, startDate, endDate))
                    {
                        // The registration date is used as the key without its time of day, so it
                        // matches the midnight keys used when summing.
                        AddAdditionalCostValue(additionalActualCostsPerDay, actualCost.RegistrationDate.Value.Date, actualCost.ActualCosts);
                    }
                }
                else
                {
                    // Without a registration date, the actual cost falls back to the activity's
                    // end date, again only when that date is inside the window.
                    if (IsInInterval(activity.EndDate, startDate, endDate))
                    {
                        AddAdditionalCostValue(additionalActualCostsPerDay, activity.EndDate.Date, actualCost.ActualCosts);
                    }
                }
            }
        }

        private static Dictionary<DateTime, double> CreateExactBudgetRevisionPerDay(ActivityRevision activityRevision, CostCache costCache, Dictionary<DateTime, long> projectAvailabilityPerDay, ProjectCalendarViewData currentProjectCalendarData)
        {
            return null;
        }

        /// <summary>
        /// Non-exact variant: each working day carries equal weight, and the days are limited to
        /// the given interval; no availability dictionary is needed.
        /// </summary>
        private static Dictionary<DateTime, double> CreateBudgetPerDay(Activity activity, CostCache costCache, DateTime intervalStartDate, DateTime intervallEndDate, ProjectCalendarViewData currentProjectCalendarData, List<string> messages)
        {
            return InternalCreateBudgetPerDay(false, activity, costCache, intervalStartDate, intervallEndDate, null, currentProjectCalendarData, messages);
        }

        /// <summary>
        /// Exact variant: days are weighted by their available working ticks and limited to the
        /// activity's own start and end dates; it needs the availability dictionary but no
        /// interval.
        /// </summary>
        private static Dictionary<DateTime, double> CreateExactBudgetPerDay(Activity activity, CostCache costCache, Dictionary<DateTime, long> projectAvailabilityPerDay, ProjectCalendarViewData currentProjectCalendarData, List<string> messages)
        {
            return InternalCreateBudgetPerDay(true, activity, costCache, null, null, projectAvailabilityPerDay, currentProjectCalendarData, messages);
        }

        /// <summary>
        /// Shared body of both budget variants. The exact flag decides which cached dictionary a
        /// cache hit returns and which distribution helper runs for each budget. Validation
        /// messages for inverted budget ranges are appended to messages, and processing continues.
        /// </summary>
        private static Dictionary<DateTime, double> InternalCreateBudgetPerDay(bool exact, Activity activity, CostCache costCache, DateTime? intervalStartDate, DateTime? intervallEndDate, Dictionary<DateTime, long> projectAvailabilityPerDay, ProjectCalendarViewData currentProjectCalendarData, List<string> messages)
        {
            // A cache hit returns the cached dictionary object itself; callers that sum into their
            // own dictionaries only read it.
            if (costCache != null && costCache.ActivityCosts != null)
            {
                ActivityCostCache actualActivityCostCache;

                if (costCache.ActivityCosts.TryGetValue(activity.Id.ToString(), out actualActivityCostCache))
                {
                    if (!exact)
                    {
                        return actualActivityCostCache.BudgetPerDay;
                    }
                    else
                    {
                        return actualActivityCostCache.ExactBudgetPerDay;
                    }
                }
            }

            // All budgets of the activity write into one dictionary. Because the helpers throw
            // when a day already has a value, two budgets of the same activity must not cover the
            // same day.
            var budgetPerDay = new Dictionary<DateTime, double>();
            foreach (ActivityBudget budget in activity.Budgets)
            {
                // An open start or end falls back to the activity's start or end date. For
                // example, a budget with only ValidTo set runs from the activity start to ValidTo.
                var budgetFirstDay = budget.ValidFrom != null ? budget.ValidFrom.Value.Date : activity.StartDate.Date;
                var budgetLastDay = budget.ValidTo != null ? budget.ValidTo.Value.Date : activity.EndDate.Date;
                var budgetValue = budget.Budget;

                // day first and last day of budget are checked here
                if (budgetFirstDay > budgetLastDay)
                {
                    // The message is pipe-separated: a severity marker, a marker literal, a
                    // message key and the activity name. The faulty budget is skipped, and the
                    // remaining budgets are still processed.
                    messages.Add(string.Format("E|_MESSAGE_|Budget_InAct_Date_Validation_Error|{0}", activity.Name));
                    continue;
                }

                if (exact)
                {
                    // The argument checks run inside the loop, so an activity without budgets
                    // returns an empty dictionary even when a required argument is missing.
                    if (projectAvailabilityPerDay == null)
                    {
                        throw new ArgumentNullException("projectAvailabilityPerDay");
                    }

                    // The exact path clips the budget to the activity's own start and end dates.
                    AddExactBudgetPerDay(budgetPerDay, budgetFirstDay, budgetLastDay, budgetValue, activity.StartDate.Date, activity.EndDate.Date, projectAvailabilityPerDay, currentProjectCalendarData);
                }
                else
                {
                    // The non-exact path needs both interval bounds; each is checked separately so
                    // the exception names the missing one.
                    if (intervalStartDate == null)
                    {
                        throw new ArgumentNullException("intervalStartDate");
                    }

                    if (intervallEndDate == null)
                    {
                        throw new ArgumentNullException("intervallEndDate");
                    }

                    // The non-exact path clips to the requested interval instead of the activity
                    // dates.
                    AddBudgetPerDay(budgetPerDay, budgetFirstDay, budgetLastDay, budgetValue, intervalStartDate.Value, intervallEndDate.Value, currentProjectCalendarData);
                }
            }

            return budgetPerDay;
        }

        /// <summary>
        /// Spreads one budget over the days it shares with the activity, weighted by working ticks.
        /// The budget is first scaled down to the part of its counted working days that lie inside
        /// the activity. That share is then split in proportion to each day's ticks, so a short day
        /// gets less than a full one.
        /// </summary>
        private static void AddExactBudgetPerDay(Dictionary<DateTime, double> budgetPerDay, DateTime budgetFirstDay, DateTime budgetLastDay, double budgetValue, DateTime activityFirstDay, DateTime activityLastDay, Dictionary<DateTime, long> projectAvailabilityPerDay, ProjectCalendarViewData currentProjectCalendarData)
        {
            //weird if first day of the budget is later than activity last day
            if (budgetFirstDay > activityLastDay)
            {
                return;
            }
            //weird if last day of the budget is earlier than activity first day
            if (budgetLastDay < activityFirstDay)
            {
                return;
            }

            // Three accumulators: ticks of days inside the activity (the split base), the inside
            // days with their ticks (the distribution list), and a count of all working days in
            // the budget range (the proration base).
            var totalAvailableWorkingTime = new TimeSpan(0);
            var budgetDays = new List<Tuple<DateTime, long>>();
            double totalBudgetDays = 0;

            // Visits every calendar day of the budget range, including days outside the activity,
            // because those still count toward the proration base.
            for (DateTime day = budgetFirstDay; day <= budgetLastDay; day = day.AddDays(1))
            {
                // A day already present means another budget of the same activity has filled it;
                // the exception stops the calculation rather than adding both values.
                if (budgetPerDay.ContainsKey(day.Date))
                {
                    throw new Exception("Budget intersection detected for day " + day);
                }

                long availableWorkingTime;
                // Days found in the availability dictionary count only if they have working time;
                // only those inside the activity receive budget.
                if (projectAvailabilityPerDay.TryGetValue(day, out availableWorkingTime))
                {
                    // A day whose ticks are zero is neither counted nor filled, so it takes no
                    // part in proration or distribution.
                    if (availableWorkingTime > 0)
                    {
                        totalBudgetDays++;

                        // Both bounds are inclusive midnight dates, so the activity's first and
                        // last days are included.
                        if (day >= activityFirstDay && day <= activityLastDay)
                        {
                            totalAvailableWorkingTime = totalAvailableWorkingTime.Add(new TimeSpan(availableWorkingTime));
                            budgetDays.Add(new Tuple<DateTime, long>(day, availableWorkingTime));
                        }
                    }
                }
                else
                {
                    // Days without an availability entry still count toward the proration base if
                    // the calendar marks them as working days, but they never receive budget.
                    if (ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay(currentProjectCalendarData, day))
                    {
                        totalBudgetDays++;
                    }
                }
            }

            // When no inside day has working time there is nothing to split, and returning here
            // also avoids dividing by zero ticks.
            if (budgetDays.Count == 0 || totalAvailableWorkingTime.Ticks == 0)
            {
                return;
            }

            // Proration example: budget 1000, five counted working days in the budget range, three
            // of them inside the activity, gives 1000 * 3 / 5 = 600.
            budgetValue = budgetValue * budgetDays.Count / totalBudgetDays;
            // The reciprocal of the total ticks turns each day's ticks into its fraction.
            // Continuing the example with inside days of 8h, 8h and 4h (20h in total), the 600
            // splits into 240, 240 and 120.
            var budgetPerDayDefault = (double)1 / totalAvailableWorkingTime.Ticks;
            double budgetPerDayRatio = budgetValue;

            FillBudgetByDay(budgetDays, budgetValue, budgetPerDayDefault, budgetPerDayRatio, budgetPerDay);
        }

        /// <summary>
        /// Non-exact distribution: every calendar working day of the budget range counts once. Only
        /// days inside the requested interval receive budget, and each receives the same amount.
        /// </summary>
        private static void AddBudgetPerDay(Dictionary<DateTime, double> budgetPerDay, DateTime budgetFirstDay, DateTime budgetLastDay, double budgetValue, DateTime intervalStartDate, DateTime intervallEndDate, ProjectCalendarViewData currentProjectCalendarData)
        {
            var relevantDays = new List<Tuple<DateTime, long>>();
            double totalBudgetDays = 0;
            // Iterates the whole budget range so that days outside the interval still enlarge the
            // proration base.
            for (DateTime day = budgetFirstDay; day <= budgetLastDay; day = day.AddDays(1))
            {
                if (budgetPerDay.ContainsKey(day.Date))
                {
                    throw new Exception("Budget intersection detected for day " + day);
                }

                // Only calendar working days count; the interval test below applies on top of
                // this.
                if (ActivityResourceWorkingTimeCalculator.CheckIsProjectWorkingDay(currentProjectCalendarData, day))
                {
                    totalBudgetDays++;

                    // The weight of 1 makes every relevant day an equal share in FillBudgetByDay.
                    if (day >= intervalStartDate && day <= intervallEndDate)
                    {
                        relevantDays.Add(new Tuple<DateTime, long>(day, 1));
                    }
                }
            }

            // No working day of the budget falls in the interval, so nothing is added and no
            // division happens.
            if (relevantDays.Count == 0)
            {
                return;
            }

            // Example: budget 1000 over ten working days, three of them in the interval, gives
            // 300.
            budgetValue = budgetValue * relevantDays.Count / totalBudgetDays;

            double budgetPerDayDefault = 1;
            // Per-day share is value over day count; in the example 300 / 3 = 100 per day,
            // multiplied by weight 1 and factor 1.
            double budgetPerDayRatio = budgetValue / relevantDays.Count;

            FillBudgetByDay(relevantDays, budgetValue, budgetPerDayDefault, budgetPerDayRatio, budgetPerDay);
        }

        /// <summary>
        /// Assigns each listed day its weight times both factors and keeps a running sum. The last
        /// day absorbs the difference between budgetValue and that sum, so the per-day values add
        /// up to budgetValue up to the rounding of that final addition. Add throws if a date is
        /// already present, which the callers rule out beforehand.
        /// </summary>
        private static void FillBudgetByDay(List<Tuple<DateTime, long>> budgetDays, double budgetValue, double budgetPerDayRatio, double budgetPerDayDefault, Dictionary<DateTime, double> budgetPerDay)
        {
            int i = 0;
            double monitoredValue = 0;
            foreach (var dayAndWorkingTimeTuple in budgetDays)
            {
                var date = dayAndWorkingTimeTuple.Item1;
                // The day's amount is the weight (ticks or 1) times the two factors, so the order
                // in which the factors are passed does not change the result.
                double dayBudget = dayAndWorkingTimeTuple.Item2 * budgetPerDayRatio * budgetPerDayDefault;

                monitoredValue += dayBudget;
                i++;
                // Rounding correction on the last day: for example, 100 over three equal days
                // gives 33.333… each, and the third value is adjusted by whatever floating-point
                // remainder keeps the total at 100.
                if (i == budgetDays.Count)
                {
                    double difference = budgetValue - monitoredValue;
                    dayBudget += difference;
                }
                // Keys are stored as midnight dates so they match the day-by-day lookups in
                // SetBudgetValues.
                budgetPerDay.Add(date.Date, dayBudget);
            }
        }

        /// <summary>
        /// Splits [intervalStartDate, intervalEndDate] into buckets of the chosen unit. For every
        /// requested column key, each bucket maps that key to a scaled key of the form
        /// "label||colKey", with an empty group segment. Day buckets leave LastDay unset, and
        /// SetValues then treats FirstDay as the last day; every other unit clamps LastDay to the
        /// interval end.
        /// </summary>
        public static List<ScaledCostInterval> CreateScaledCostIntervals(DateTime intervalStartDate, DateTime intervalEndDate, TimeScaleUnit timeScaleUnit, HashSet<string> colKeys, CultureInfo culturInfo)
        {
            List<ScaledCostInterval> localResult = new List<ScaledCostInterval>();
            DateTime firstDay = intervalStartDate;
            DateTime lastDay = intervalEndDate;
            var displayedDays = new List<DateTime>();
            DateTime firstDayOfTimeInterval = default(DateTime);
            DateTime lastDayOfTimeInterval = default(DateTime);

            switch (timeScaleUnit)
            {
                case TimeScaleUnit.Day:
                    // One bucket per calendar day, labelled with the culture's short date pattern
                    // "d".
                    for (DateTime i = firstDay; i <= lastDay; i = i.AddDays(1))
                    {
                        var scaledColKeysByColKey = new Dictionary<string, string>();
                        foreach (var colKey in colKeys)
                        {
                            // The label comes from the date only, so two buckets on the same day
                            // would collide; stepping by whole days prevents that.
                            var scaledColKey = GetScaledColKey(i.Date.ToString("d", culturInfo), string.Empty, colKey);
                            // colKeys is a HashSet, so each key arrives once; the guard only keeps
                            // Add from throwing.
                            if (!scaledColKeysByColKey.ContainsKey(colKey))
                            {
                                scaledColKeysByColKey.Add(colKey, scaledColKey);
                            }
                        }

                        localResult.Add(
                            new ScaledCostInterval()
                            {
                                FirstDay = i,
                                ScaledColKeysByColKey = scaledColKeysByColKey
                            });
                    }

                    break;

                case TimeScaleUnit.Week:
                    // The for-increment first jumps i to the bucket's last day and then adds one
                    // day, so each iteration starts on the first day of the next bucket. The first
                    // bucket starts at intervalStartDate even in the middle of a week or month.
                    for (DateTime i = firstDay; i <= lastDay; i = lastDayOfTimeInterval, i = i.AddDays(1))
                    {
                        // Returns the calendar bounds of the week, month, quarter or year
                        // containing i according to the given culture; only the last day is used
                        // to advance and clamp.
                        TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(i, timeScaleUnit, out firstDayOfTimeInterval, out lastDayOfTimeInterval, culturInfo);
                        // The week number is taken from the week's first day, using
                        // CalendarWeekRule.FirstDay and the culture's first day of week.
                        var ww = culturInfo.Calendar.GetWeekOfYear(firstDayOfTimeInterval, CalendarWeekRule.FirstDay, culturInfo.DateTimeFormat.FirstDayOfWeek);
                        var scaledColKeysByColKey = new Dictionary<string, string>();
                        foreach (var colKey in colKeys)
                        {
                            // Label is the two-digit week number followed by the year of i, for
                            // example "07" followed by a space and the year.
                            var scaledColKey = GetScaledColKey(string.Format("{0} {1}", ww.ToString("d2"), i.Year), string.Empty, colKey);
                            if (!scaledColKeysByColKey.ContainsKey(colKey))
                            {
                                scaledColKeysByColKey.Add(colKey, scaledColKey);
                            }
                        }
                        // Clamps the bucket to the interval end. For example, an interval ending
                        // on the 10th inside a month that ends on the 30th yields a last bucket
                        // ending on the 10th.
                        var calLastDayOfTimeInterval = (lastDayOfTimeInterval <= intervalEndDate) ? lastDayOfTimeInterval : intervalEndDate;
                        localResult.Add(
                            new ScaledCostInterval()
                            {
                                FirstDay = i,
                                LastDay = calLastDayOfTimeInterval,
                                ScaledColKeysByColKey = scaledColKeysByColKey
                            });
                    }

                    break;

                case TimeScaleUnit.Month:
                    // Same stepping as the weekly case: when the interval starts on the 15th, the
                    // first bucket runs from the 15th to month end, and the next one starts on the
                    // 1st.
                    for (DateTime i = firstDay; i <= lastDay; i = lastDayOfTimeInterval, i = i.AddDays(1))
                    {
                        TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(i, timeScaleUnit, out firstDayOfTimeInterval, out lastDayOfTimeInterval, culturInfo);
                        var scaledColKeysByColKey = new Dictionary<string, string>();
                        foreach (var colKey in colKeys)
                        {
                            // Label is the two-digit month number and the year, for example "03"
                            // and the year for March.
                            var scaledColKey = GetScaledColKey(string.Format("{0} {1}", i.Month.ToString("d2"), i.Year), string.Empty, colKey);
                            if (!scaledColKeysByColKey.ContainsKey(colKey))
                            {
                                scaledColKeysByColKey.Add(colKey, scaledColKey);
                            }
                        }
                        var calLastDayOfTimeInterval = (lastDayOfTimeInterval <= intervalEndDate) ? lastDayOfTimeInterval : intervalEndDate;
                        localResult.Add(
                            new ScaledCostInterval()
                            {
                                FirstDay = i,
                                LastDay = calLastDayOfTimeInterval,
                                ScaledColKeysByColKey = scaledColKeysByColKey
                            });
                    }

                    break;

                case TimeScaleUnit.Quarter:
                    // Quarter buckets step the same way; a start mid-quarter gives a shortened
                    // first bucket.
                    for (DateTime i = firstDay; i <= lastDay; i = lastDayOfTimeInterval, i = i.AddDays(1))
                    {
                        TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(i, timeScaleUnit, out firstDayOfTimeInterval, out lastDayOfTimeInterval, culturInfo);
                        var scaledColKeysByColKey = new Dictionary<string, string>();
                        foreach (var colKey in colKeys)
                        {
                            // Label is "Q" plus the quarter number and the year, for example "Q2"
                            // followed by the year.
                            var scaledColKey = GetScaledColKey(string.Format("Q{0} {1}", TimeScaleCalculator.GetQuarterOfDate(i), i.Year), string.Empty, colKey);
                            if (!scaledColKeysByColKey.ContainsKey(colKey))
                            {
                                scaledColKeysByColKey.Add(colKey, scaledColKey);
                            }
                        }
                        var calLastDayOfTimeInterval = (lastDayOfTimeInterval <= intervalEndDate) ? lastDayOfTimeInterval : intervalEndDate;
                        localResult.Add(
                            new ScaledCostInterval()
                            {
                                FirstDay = i,
                                LastDay = calLastDayOfTimeInterval,
                                ScaledColKeysByColKey = scaledColKeysByColKey
                            });
                    }

                    break;

                case TimeScaleUnit.Year:
                    // Year buckets use the same stepping and clamping.
                    for (DateTime i = firstDay; i <= lastDay; i = lastDayOfTimeInterval, i = i.AddDays(1))
                    {
                        TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(i, timeScaleUnit, out firstDayOfTimeInterval, out lastDayOfTimeInterval, culturInfo);
                        var scaledColKeysByColKey = new Dictionary<string, string>();
                        foreach (var colKey in colKeys)
                        {
                            // Label is just the four-digit year of the bucket's first day.
                            var scaledColKey = GetScaledColKey(i.Year.ToString(), string.Empty, colKey);
                            if (!scaledColKeysByColKey.ContainsKey(colKey))
                            {
                                scaledColKeysByColKey.Add(colKey, scaledColKey);
                            }
                        }
                        var calLastDayOfTimeInterval = (lastDayOfTimeInterval <= intervalEndDate) ? lastDayOfTimeInterval : intervalEndDate;
                        localResult.Add(
                            new ScaledCostInterval()
                            {
                                FirstDay = i,
                                LastDay = calLastDayOfTimeInterval,
                                ScaledColKeysByColKey = scaledColKeysByColKey
                            });
                    }

                    break;

                // One bucket covering the whole interval under the fixed label "All", with both
                // bounds taken straight from the arguments.
                case TimeScaleUnit.Complete:
                    {
                        var scaledColKeysByColKey = new Dictionary<string, string>();
                        foreach (var colKey in colKeys)
                        {
                            var scaledColKey = GetScaledColKey("All", string.Empty, colKey);
                            if (!scaledColKeysByColKey.ContainsKey(colKey))
                            {
                                scaledColKeysByColKey.Add(colKey, scaledColKey);
                            }
                        }
                        localResult.Add(
                            new ScaledCostInterval()
                            {
                                FirstDay = intervalStartDate,
                                LastDay = intervalEndDate,
                                ScaledColKeysByColKey = scaledColKeysByColKey
                            });
                    }
                    break;

                default:
                    // Any unit without a case, including values cast from undefined integers,
                    // stops with NotSupportedException.
                    throw new NotSupportedException("TimeScaleUnit");
            }

            return localResult;
        }

        /// <summary>
        /// Joins the three parts with pipes; for example, ("All", "", "ScaledFreeBudgetData") gives
        /// "All||ScaledFreeBudgetData". Each call in this file passes an empty group key.
        /// </summary>
        public static string GetScaledColKey(string scaleKey, string groupKey, string colKey)
        {
            return string.Format("{0}|{1}|{2}", scaleKey, groupKey, colKey);
        }

        /// <summary>
        /// Builds a grid column for one scaled key. Display, format, sort, width, filter and
        /// visibility settings are copied from the configured column, while the column is forced to
        /// be read-only, scalar, single-line and imageless.
        /// </summary>
        public static GridColumnViewData CreateScaleGridColumn(GridColumnViewData configuredCol, string scaledColKey, int index)
        {
            var colV = new GridColumnViewData()
            {
                Key = scaledColKey,
                DisplayName = configuredCol.DisplayName,
                FullTypeName = configuredCol.FullTypeName,
                LargeTextFormat = LargeTextFormat.SingleLine,
                ByteArrayFormat = ByteArrayFormat.Imageless,
                IsBuiltInProperty = false,
                IsReadOnly = true,
                IsUserDefinedProperty = false,
                TreeQueryPropertyTypeKind = TreeQueryPropertyTypeKind.Scalar,

                DateTimeFormat = configuredCol.DateTimeFormat,
                IsUtc = configuredCol.IsUtc,
                IsRevisionContext = configuredCol.IsRevisionContext,
                EnumValues = configuredCol.EnumValues,
                SortIndex = configuredCol.SortIndex,
                SortOrder = configuredCol.SortOrder,
                ColumnWidth = configuredCol.ColumnWidth,
                Index = index
            };
            // These four properties are set after the initializer but come from the same
            // configured column as the rest.
            colV.AreLazyChildrenLoaded = configuredCol.AreLazyChildrenLoaded;
            colV.DataServiceKind = configuredCol.DataServiceKind;
            colV.Filter = configuredCol.Filter;
            colV.IsHidden = configuredCol.IsHidden;

            return colV;
        }

        /// <summary>
        /// Reads the time scale from the view type's serialized additional settings and falls back
        /// to Month when no usable value is stored.
        /// </summary>
        public static TimeScaleUnit GetConfiguredTimeScaleUnit(CustomizedViewType customizedViewType)
        {
            TimeScaleUnit result = TimeScaleUnit.Month;
            // A null deserialization result or missing Extensions leaves the Month default in
            // place.
            CvtAdditionalSettings cvtAdditionalSettings = CvtAdditionalSettings.Deserialize(customizedViewType.AdditionalSettings);
            if (cvtAdditionalSettings != null && cvtAdditionalSettings.Extensions != null)
            {
                string timeScaleUnitAsString;
                int timeScaleUnitAsInt;
                // The unit is stored under the extension key "TimeScaleUnit" as the enum's integer
                // value in text form.
                if (cvtAdditionalSettings.Extensions.TryGetValue("TimeScaleUnit", out timeScaleUnitAsString))
                {
                    if (Int32.TryParse(timeScaleUnitAsString, out timeScaleUnitAsInt))
                    {
                        // Only integers that name a defined TimeScaleUnit member are accepted;
                        // anything else, including non-numeric text, keeps Month.
                        if (Enum.IsDefined(typeof(TimeScaleUnit), timeScaleUnitAsInt))
                        {
                            result = (TimeScaleUnit)timeScaleUnitAsInt;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Null-guard wrapper: returns null for a null user id instead of querying.
        /// </summary>
        private static UserCalendarViewData GetUserCalendarData(RiaSession session, EntityId userEntityId)
        {
            if (userEntityId == null)
            {
                return null;
            }

            return CalendarDataReader.QueryUserCalendar(session, userEntityId);
        }

        /// <summary>
        /// Null-guard wrapper for the project calendar query.
        /// </summary>
        private static ProjectCalendarViewData GetProjectCalendarData(RiaSession session, EntityId projectEntityId)
        {
            if (projectEntityId == null)
            {
                return null;
            }

            return CalendarDataReader.QueryProjectCalendar(session, projectEntityId);
        }

        /// <summary>
        /// Null-guard wrapper for the project-user calendar query.
        /// </summary>
        private static ProjectUserCalendarViewData GetProjectUserCalendarData(RiaSession session, EntityId projectUserEntityId)
        {
            if (projectUserEntityId == null)
            {
                return null;
            }

            return CalendarDataReader.QueryProjectUserCalendar(session, projectUserEntityId);
        }

        /// <summary>
        /// Turns the planned-ticks array of one resource assignment into a dictionary keyed by
        /// date. Index 0 belongs to the activity's start date, index 1 to the next calendar day,
        /// and so on. Days with no positive planned time get no entry, and ticks are converted into
        /// TimeUnit.Day values.
        /// </summary>
        private static Dictionary<DateTime, double> AddWorkingTimesPerDayFromResourceTimes(RiaSession session, ActivityResourceData activityResourceData, ProjectCalendarViewData projectCalendarViewData)
        {
            var result = new Dictionary<DateTime, double>();
            // The array holds one entry per day counted from the activity start, as the index walk
            // below assumes.
            var plannedWorkingTimes = CalculatePlannedWorkingTimes(session, activityResourceData, projectCalendarViewData);//ticks for each day
            int monitoredDay = 0;
            // Steps by calendar day from the activity's start timestamp while comparing dates
            // only, so an activity starting late in the day still includes its last date.
            for (var date = activityResourceData.ActivityStartDate; date.Date <= activityResourceData.ActivityEndDate.Date; date = date.AddDays(1))
            {
                // The loop stops once every entry of plannedWorkingTimes has been read.
                if (monitoredDay >= plannedWorkingTimes.Length)
                {
                    break;
                }

                long plannedWorkingTime = plannedWorkingTimes[monitoredDay];
                monitoredDay++;

                // Zero or negative planned time produces no entry, so the later cost loop skips
                // those days entirely.
                if (plannedWorkingTime > 0)
                {
                    // The tick count is converted with TimeUnit.Day and the constant third
                    // argument. The resulting value is what CalcPlannedCost multiplies by the
                    // daily rates.
                    double result1DayConvertedToDays = TickCalculator.ConvertTicksInTimeUnit(Math.Max(0, plannedWorkingTime), TimeUnit.Day, 288000000000L);
                    result.Add(date.Date, result1DayConvertedToDays);
                }
            }
            return result;
        }

        /// <summary>
        /// Gathers the calendars that shape a resource's planned time: the project-user calendar
        /// and, through its UserId, the user's own calendar. Both stay null when the assignment has
        /// no project user, and the user calendar also stays null when no project-user calendar is
        /// found.
        /// </summary>
        private static long[] CalculatePlannedWorkingTimes(RiaSession session, ActivityResourceData activityResourceData, ProjectCalendarViewData projectCalendarViewData)
        {
            ProjectUserCalendarViewData projectUserCalendarViewData = null;
            UserCalendarViewData userCalendarViewData = null;
            // Without a project user, only the project calendar reaches the working-time
            // calculation.
            if (activityResourceData.ProjectUserId != null)
            {
                projectUserCalendarViewData = GetProjectUserCalendarData(session, activityResourceData.ProjectUserId);
                if (projectUserCalendarViewData != null)
                {
                    userCalendarViewData = GetUserCalendarData(session, projectUserCalendarViewData.UserId);
                }
            }

            // The calculator receives all three calendars and returns one tick value per activity
            // day.
            var plannedWorkingTimes = ActivityResourceWorkingTimeCalculator.GetPlannedWorkingTimesPerDay(activityResourceData, userCalendarViewData, projectCalendarViewData, projectUserCalendarViewData);
            return plannedWorkingTimes;
        }

        /// <summary>
        /// Direct children whose kind is Activity; other kinds are ignored. Where is deferred, so
        /// every enumeration of the result re-reads ChildActivities.
        /// </summary>
        private static IEnumerable<Activity> GetChildActivities(Activity activity)
        {
            return activity.ChildActivities.Where(a => a.ActivityKind == ActivityKind.Activity);
        }

        /// <summary>
        /// Collects the activities whose own costs make up a summary's cumulated figures. Recursion
        /// descends only into children that have children and use ControlFlowOnlyScheduling; any
        /// other child is taken as a leaf, and its subtree is not visited. Example: A with child B
        /// (control-flow-only, children C and D) and child E (another kind, with children) yields
        /// C, D and E.
        /// </summary>
        private static List<Activity> GetLeafActivities(Activity activity)
        {
            var leafActivites = new List<Activity>();
            var childActivites = GetChildActivities(activity);
            foreach (var childActivity in childActivites)
            {
                var childs = GetChildActivities(childActivity);
                // A child with sub-activities but another scheduling kind counts as a leaf itself,
                // so its own data stands for its subtree.
                if (!childs.Any() || (childActivity.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling))
                {
                    leafActivites.Add(childActivity);
                }
                else
                {
                    leafActivites.AddRange(GetLeafActivities(childActivity));
                }
            }
            return leafActivites;
        }

        /// <summary>
        /// All descendants of kind Activity in depth-first pre-order, each parent before its
        /// children, regardless of scheduling kind.
        /// </summary>
        private static List<Activity> GetDescendantsActivities(Activity activity)
        {
            var descendantActivities = new List<Activity>();
            var childActivites = GetChildActivities(activity);
            foreach (var childActivity in childActivites)
            {
                descendantActivities.Add(childActivity);
                descendantActivities.AddRange(GetDescendantsActivities(childActivity));
            }
            return descendantActivities;
        }

        /// <summary>
        /// Adds one activity's planned personal costs per day into the two ref dictionaries. From
        /// each resource assignment's working times it derives per-day time values, keeps the days
        /// inside [startDate, endDate], looks up the internal and external rate for each day and
        /// adds time times rate. When the caller passes non-null sets, it also records the
        /// project-user ids and the rates it used.
        /// </summary>
        private static void CalcPlannedCost(RiaSession session, Activity activity, CostCache costCache, EntityId projectEntityId, DateTime startDate, DateTime endDate, ProjectCalendarViewData currentProjectCalendarData, ref Dictionary<DateTime, double> internalPlannedCostsPerDay, ref Dictionary<DateTime, double> externalPlannedCostsPerDay, ref HashSet<long> resourceProjectUserCache, ref Dictionary<string, Tuple<double, double>> hourlyRatesCache)
        {
            // Cache hit: the cached internal and external planned dictionaries are summed into the
            // caller's dictionaries day by day; the window arguments do not filter cached values.
            if (costCache != null && costCache.ActivityCosts != null)
            {
                ActivityCostCache actualActivityCostCache;
                // Same string key convention as the other cache lookups in this class.
                if (costCache.ActivityCosts.TryGetValue(activity.Id.ToString(), out actualActivityCostCache))
                {
                    foreach (var actualInternalCostPerDayEntry in actualActivityCostCache.InternalPlannedCostsPerDay)
                    {
                        double internalCostPerDayValue;
                        if (internalPlannedCostsPerDay.TryGetValue(actualInternalCostPerDayEntry.Key, out internalCostPerDayValue))
                        {
                            internalPlannedCostsPerDay[actualInternalCostPerDayEntry.Key] = internalCostPerDayValue + actualInternalCostPerDayEntry.Value;
                        }
                        else
                        {
                            internalPlannedCostsPerDay.Add(actualInternalCostPerDayEntry.Key, actualInternalCostPerDayEntry.Value);
                        }
                    }
                    foreach (var actualExternalCostPerDayEntry in actualActivityCostCache.ExternalPlannedCostsPerDay)
                    {
                        double externalCostPerDayValue;
                        if (externalPlannedCostsPerDay.TryGetValue(actualExternalCostPerDayEntry.Key, out externalCostPerDayValue))
                        {
                            externalPlannedCostsPerDay[actualExternalCostPerDayEntry.Key] = externalCostPerDayValue + actualExternalCostPerDayEntry.Value;
                        }
                        else
                        {
                            externalPlannedCostsPerDay.Add(actualExternalCostPerDayEntry.Key, actualExternalCostPerDayEntry.Value);
                        }
                    }
                    return;
                }
            }

            // Each resource assignment is handled independently, and its per-day costs add onto
            // whatever earlier assignments already put on the same day.
            foreach (var resource in activity.ActivityResources)
            {
                // Copies the assignment's working-time records into the view-data form that
                // ActivityResourceData carries into the calculator.
                ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData> activityResourceWorkingTimeRecordingViewDatas = new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>();

                foreach (var resourceWorkingTime in resource.ActivityResourceWorkingTimes)
                {
                    activityResourceWorkingTimeRecordingViewDatas.Add(new ActivityResourceWorkingTimeRecordingViewData()
                    {
                        OffsetFromStart = resourceWorkingTime.OffsetFromStart,
                        OffsetFromFinish = resourceWorkingTime.OffsetFromFinish,
                        PlannedWorkingTimeUnit = resourceWorkingTime.PlannedWorkingTimeUnit,
                        PlannedWorkingTime = resourceWorkingTime.PlannedWorkingTime
                    });
                }

                var projectUser = resource.ProjectUser;
                // The calculation input combines entity ids from the session with the activity's
                // dates and the assignment's planned time split (total, first day, last day).
                var activityResourceData = new ActivityResourceData()
                {
                    ActivityId = EntityService.GetEntityId(session, activity),
                    ActivityResourceId = EntityService.GetEntityId(session, resource),
                    ProjectId = projectEntityId,
                    ProjectUserId = projectUser != null ? EntityService.GetEntityId(session, projectUser) : null,
                    ActivityStartDate = activity.StartDate,
                    ActivityEndDate = activity.EndDate,
                    PlannedWorkingTime = resource.PlannedWorkingTime,
                    PlannedWorkingTimeOnFirstDay = resource.PlannedWorkingTimeOnFirstDay,
                    PlannedWorkingTimeOnLastDay = resource.PlannedWorkingTimeOnLastDay,
                    ActivityResourceWorkingTimes = activityResourceWorkingTimeRecordingViewDatas
                };

                // Project-user ids are collected only when the caller supplied a set; a HashSet
                // would ignore duplicates anyway, and the Contains check only skips the insert.
                if (resourceProjectUserCache != null)
                {
                    if (projectUser != null && !resourceProjectUserCache.Contains(projectUser.Id))
                    {
                        resourceProjectUserCache.Add(projectUser.Id);
                    }
                }

                // Keys of this dictionary are midnight dates, so the inclusive window check below
                // compares like with like.
                var workingTimesPerDay = AddWorkingTimesPerDayFromResourceTimes(session, activityResourceData, currentProjectCalendarData);
                foreach (var workingTimePerDayEntry in workingTimesPerDay)
                {
                    // Both window bounds are inclusive; callers pass midnight dates clipped to the
                    // activity and the interval.
                    if (workingTimePerDayEntry.Key >= startDate && workingTimePerDayEntry.Key <= endDate)
                    {
                        double internalRate;
                        double externalRate;

                        // Rates are resolved per assignment and per day, so a change in rate
                        // part-way through the activity applies from that day on.
                        HourlyRateCalculator.GetHourlyRate(resource, workingTimePerDayEntry.Key, out internalRate, out externalRate);

                        // The rate cache key is the project-user id and the tick count of the
                        // date, separated by a pipe. The first rate stored for that user and day
                        // wins, and later assignments of the same user leave it unchanged.
                        if (hourlyRatesCache != null && projectUser != null)
                        {
                            var key = string.Format("{0}|{1}", projectUser.Id, workingTimePerDayEntry.Key.Date.Ticks);
                            if (!hourlyRatesCache.ContainsKey(key))
                            {
                                hourlyRatesCache.Add(key, new Tuple<double, double>(internalRate, externalRate));
                            }
                        }

                        // Cost is the converted time value times the rate; for example, 0.5 times
                        // a rate of 120 gives 60.
                        var internalCostPerDay = workingTimePerDayEntry.Value * internalRate;
                        var externalCostPerDay = workingTimePerDayEntry.Value * externalRate;

                        double internalCostPerDayValue;
                        if (internalPlannedCostsPerDay.TryGetValue(workingTimePerDayEntry.Key, out internalCostPerDayValue))
                        {
                            internalPlannedCostsPerDay[workingTimePerDayEntry.Key] = internalCostPerDayValue + internalCostPerDay;
                        }
                        else
                        {
                            internalPlannedCostsPerDay.Add(workingTimePerDayEntry.Key, internalCostPerDay);
                        }

                        double externalCostPerDayValue;
                        if (externalPlannedCostsPerDay.TryGetValue(workingTimePerDayEntry.Key, out externalCostPerDayValue))
                        {
                            externalPlannedCostsPerDay[workingTimePerDayEntry.Key] = externalCostPerDayValue + externalCostPerDay;
                        }
                        else
                        {
                            externalPlannedCostsPerDay.Add(workingTimePerDayEntry.Key, externalCostPerDay);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one activity's actual personal costs per day into the two ref dictionaries. They
        /// come from the activity's recorded working times, whose InternalCosts and ExternalCosts
        /// are already stored amounts, so no rate lookup happens here.
        /// </summary>
        private static void CalcActualCost(RiaSession session, Activity activity, CostCache costCache, DateTime startDate, DateTime endDate, ref Dictionary<DateTime, double> internalActualCostsPerDay, ref Dictionary<DateTime, double> externalActualCostsPerDay, HashSet<long> resourceProjectUserCache, Dictionary<string, Tuple<double, double>> hourlyRatesCache)
        {
            // Cache hit: cached internal and external actual dictionaries are summed into the
            // caller's dictionaries without window filtering.
            if (costCache != null && costCache.ActivityCosts != null)
            {
                ActivityCostCache actualActivityCostCache;
                if (costCache.ActivityCosts.TryGetValue(activity.Id.ToString(), out actualActivityCostCache))
                {
                    foreach (var actualInternalCostPerDayEntry in actualActivityCostCache.InternalActualCostsPerDay)
                    {
                        double internalCostPerDayValue;
                        if (internalActualCostsPerDay.TryGetValue(actualInternalCostPerDayEntry.Key, out internalCostPerDayValue))
                        {
                            internalActualCostsPerDay[actualInternalCostPerDayEntry.Key] = internalCostPerDayValue + actualInternalCostPerDayEntry.Value;
                        }
                        else
                        {
                            internalActualCostsPerDay.Add(actualInternalCostPerDayEntry.Key, actualInternalCostPerDayEntry.Value);
                        }
                    }
                    foreach (var actualExternalCostPerDayEntry in actualActivityCostCache.ExternalActualCostsPerDay)
                    {
                        double externalCostPerDayValue;
                        if (externalActualCostsPerDay.TryGetValue(actualExternalCostPerDayEntry.Key, out externalCostPerDayValue))
                        {
                            externalActualCostsPerDay[actualExternalCostPerDayEntry.Key] = externalCostPerDayValue + actualExternalCostPerDayEntry.Value;
                        }
                        else
                        {
                            externalActualCostsPerDay.Add(actualExternalCostPerDayEntry.Key, actualExternalCostPerDayEntry.Value);
                        }
                    }
                    return;
                }
            }

            if (resourceProjectUserCache == null)
            {
                resourceProjectUserCache = new HashSet<long>();
                foreach (var resource in activity.ActivityResources)
                {
                    var projectUser = resource.ProjectUser;
                    if (projectUser != null && !resourceProjectUserCache.Contains(projectUser.Id))
                    {
                        resourceProjectUserCache.Add(projectUser.Id);
                    }
                }
            }

            var actualCostsPerDay = new Dictionary<DateTime, double>(); //currently not used, but gives information about actual costs
            // Every recorded working time of the activity is a candidate; the filters below drop
            // those without a project user or outside the window.
            foreach (ActivityWorkingTime actWorkingTime in activity.ActivityWorkingTimes)
            {
                // Records without a project user contribute nothing.
                if (actWorkingTime.ProjectUser == null)
                {
                    continue;
                }

                // DateValue is nullable; .Value throws InvalidOperationException when it is empty,
                // so every record with a project user must carry a date.
                var date = actWorkingTime.DateValue.Value;
                if (date < startDate || date > endDate)
                {
                    continue;
                }

                // The stored cost amounts are used directly, with no rate lookup.
                double internalCost = actWorkingTime.InternalCosts;
                double externalCost = actWorkingTime.ExternalCosts;

                double internalCostPerDayValue;
                if (internalActualCostsPerDay.TryGetValue(date, out internalCostPerDayValue))
                {
                    internalActualCostsPerDay[date] = internalCostPerDayValue + internalCost;
                }
                else
                {
                    internalActualCostsPerDay.Add(date, internalCost);
                }

                double externalCostPerDayValue;
                if (externalActualCostsPerDay.TryGetValue(date, out externalCostPerDayValue))
                {
                    externalActualCostsPerDay[date] = externalCostPerDayValue + externalCost;
                }
                else
                {
                    externalActualCostsPerDay.Add(date, externalCost);
                }
            }
        }

        /// <summary>
        /// Creates each scaled result dictionary on the row only when its column is requested and
        /// the dictionary is still null; existing dictionaries and their contents are kept. The
        /// Set* methods write only keys listed in the intervals' ScaledColKeysByColKey, which are
        /// built from the same colKeys, so unrequested dictionaries stay null and are never
        /// touched.
        /// </summary>
        private static void InitViewDataCosts(ActivityCostRowViewData viewData, HashSet<string> colKeys)
        {
            // Each column name appears both here and in the Set* methods; renaming one without the
            // other leaves the dictionary null when a value is written.
            if (colKeys.Contains("ScaledPlannedBudgetData") && viewData.ScaledPlannedBudgetData == null)
            {
                viewData.ScaledPlannedBudgetData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledDistributedBudgetData") && viewData.ScaledDistributedBudgetData == null)
            {
                viewData.ScaledDistributedBudgetData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledFreeBudgetData") && viewData.ScaledFreeBudgetData == null)
            {
                viewData.ScaledFreeBudgetData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExactPlannedBudgetData") && viewData.ScaledExactPlannedBudgetData == null)
            {
                viewData.ScaledExactPlannedBudgetData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExactDistributedBudgetData") && viewData.ScaledExactDistributedBudgetData == null)
            {
                viewData.ScaledExactDistributedBudgetData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExactFreeBudgetData") && viewData.ScaledExactFreeBudgetData == null)
            {
                viewData.ScaledExactFreeBudgetData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledInternalPersonalPlannedCostData") && viewData.ScaledInternalPersonalPlannedCostData == null)
            {
                viewData.ScaledInternalPersonalPlannedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledInternalPersonalPlannedCumulatedCostData") && viewData.ScaledInternalPersonalPlannedCumulatedCostData == null)
            {
                viewData.ScaledInternalPersonalPlannedCumulatedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledInternalPersonalPlannedRemainingCostData") && viewData.ScaledInternalPersonalPlannedRemainingCostData == null)
            {
                viewData.ScaledInternalPersonalPlannedRemainingCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExternalPersonalPlannedCostData") && viewData.ScaledExternalPersonalPlannedCostData == null)
            {
                viewData.ScaledExternalPersonalPlannedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExternalPersonalPlannedCumulatedCostData") && viewData.ScaledExternalPersonalPlannedCumulatedCostData == null)
            {
                viewData.ScaledExternalPersonalPlannedCumulatedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExternalPersonalPlannedRemainingCostData") && viewData.ScaledExternalPersonalPlannedRemainingCostData == null)
            {
                viewData.ScaledExternalPersonalPlannedRemainingCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledInternalPersonalActualCostData") && viewData.ScaledInternalPersonalActualCostData == null)
            {
                viewData.ScaledInternalPersonalActualCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledInternalPersonalActualCumulatedCostData") && viewData.ScaledInternalPersonalActualCumulatedCostData == null)
            {
                viewData.ScaledInternalPersonalActualCumulatedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledInternalPersonalRemainingCostData") && viewData.ScaledInternalPersonalRemainingCostData == null)
            {
                viewData.ScaledInternalPersonalRemainingCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExternalPersonalActualCostData") && viewData.ScaledExternalPersonalActualCostData == null)
            {
                viewData.ScaledExternalPersonalActualCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExternalPersonalActualCumulatedCostData") && viewData.ScaledExternalPersonalActualCumulatedCostData == null)
            {
                viewData.ScaledExternalPersonalActualCumulatedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledExternalPersonalRemainingCostData") && viewData.ScaledExternalPersonalRemainingCostData == null)
            {
                viewData.ScaledExternalPersonalRemainingCostData = new Dictionary<string, double>();
            }

            if (colKeys.Contains("ScaledAdditionalPlannedCostData") && viewData.ScaledAdditionalPlannedCostData == null)
            {
                viewData.ScaledAdditionalPlannedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledAdditionalPlannedCumulatedCostData") && viewData.ScaledAdditionalPlannedCumulatedCostData == null)
            {
                viewData.ScaledAdditionalPlannedCumulatedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledAdditionalPlannedRemainingCostData") && viewData.ScaledAdditionalPlannedRemainingCostData == null)
            {
                viewData.ScaledAdditionalPlannedRemainingCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledAdditionalActualCostData") && viewData.ScaledAdditionalActualCostData == null)
            {
                viewData.ScaledAdditionalActualCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledAdditionalActualCumulatedCostData") && viewData.ScaledAdditionalActualCumulatedCostData == null)
            {
                viewData.ScaledAdditionalActualCumulatedCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledAdditionalRemainingCostData") && viewData.ScaledAdditionalRemainingCostData == null)
            {
                viewData.ScaledAdditionalRemainingCostData = new Dictionary<string, double>();
            }
            if (colKeys.Contains("ScaledAdditionalCumulatedRemainingCostData") && viewData.ScaledAdditionalCumulatedRemainingCostData == null)
            {
                viewData.ScaledAdditionalCumulatedRemainingCostData = new Dictionary<string, double>();
            }
        }

        /// <summary>
        /// Entry point for one cost row: fills the row's scaled dictionaries for the given interval
        /// and unit. The calc flags decide which groups are computed, and validation messages are
        /// returned through messages. Passing the same CostCache across rows lets summary rows
        /// reuse their children's cached per-day data.
        /// </summary>
        public static void CalculateScaledColValue(RiaSession session, CustomizedViewType customizedViewType, ActivityCostRowViewData viewData, HashSet<string> colKeys, bool calcBudget, bool calcExactBudget, bool calcAdditionalPlanned, bool calcAdditionalActual, bool calcPersonalPlanned, bool calcPersonalActual, TimeScaleUnit timeScaleUnit, DateTime intervalStartDate, DateTime intervalEndDate, out List<string> messages, CostCache costCache = null)
        {
            // messages is always assigned first, so callers get an empty list even on the early
            // return below.
            messages = new List<string>();

            // A fixed culture, built from a numeric culture identifier, decides the day label
            // format and the week numbering regardless of the caller's culture.
            CultureInfo culturInfo = new CultureInfo(1031);
            // The intervals are built before the project check, so they are computed even when the
            // method returns early.
            var scaledCostIntervals = CreateScaledCostIntervals(intervalStartDate, intervalEndDate, timeScaleUnit, colKeys, culturInfo);

            // If the view is not in a project context, the method returns before
            // InitViewDataCosts, and the row's scaled dictionaries stay as they were.
            Project project = customizedViewType.GetElementContext(session) as Project;
            if (project == null)
            {
                return;
            }
            EntityId projectEntityId = EntityService.GetEntityId(session, project);
            var currentProjectCalendarData = CalendarDataReader.QueryProjectCalendar(session, projectEntityId);
            // Consistency check: the loaded calendar must belong to the same project entity,
            // ignoring version, or the calculation stops with an exception.
            if (currentProjectCalendarData.EntityId.EqualsIgnoreVersion(projectEntityId) == false)
            {
                throw new Exception("invalid project");
            }
            // A missing cache or missing inner dictionary is created here, so the helpers below
            // can look up activities without null checks on this instance.
            if (costCache == null)
            {
                costCache = new CostCache();
            }
            if (costCache.ActivityCosts == null)
            {
                costCache.ActivityCosts = new Dictionary<string, ActivityCostCache>();
            }
            ActivityCostCache actualActivityCostCache;
            // The row's cache entry is looked up by its entity id string; without one, a fresh
            // ActivityCostCache with all dictionaries null is used, so every requested group is
            // computed.
            if (!costCache.ActivityCosts.TryGetValue(viewData.EntityId.Id, out actualActivityCostCache))
            {
                actualActivityCostCache = new ActivityCostCache();
            }

            // The result dictionaries must exist before SetValues adds into them.
            InitViewDataCosts(viewData, colKeys);

            var nHibernateSession = session.GetNHibernateSession();
            var stereotypeSqlService = new StereoTypeSqlService(nHibernateSession);
            EntityId entityId = viewData.EntityId;

            // Revision rows are rejected before any entity query.
            switch (entityId.EntityIdKind)
            {
                case EntityIdKind.EntityRevision:
                    {
                        throw new NotSupportedException("Costview on revisions is not supported");
                    }
                default:
                    // A missing entity or one of another ActivityKind leaves the row with its
                    // initialised but empty dictionaries.
                    Activity activity = EntityService.QueryEntity<Activity>(session, entityId);
                    if (activity != null && activity.ActivityKind == ActivityKind.Activity)
                    {
                        DateTime actStart = activity.StartDate;
                        DateTime actEnd = activity.EndDate;
                        // Overlap test on dates only, with inclusive ends; an activity ending on
                        // the interval's first day counts as relevant.
                        bool relevant = ((actStart.Date <= intervalEndDate.Date && actEnd.Date >= intervalStartDate.Date));

                        // The leaf list, the descendant list and the user and rate caches are
                        // shared between the sections below, so a list built by one section is
                        // reused by a later one.
                        List<Activity> actQuereyCache = null;
                        List<Activity> actLeafActivities = null;
                        HashSet<long> actProjectUserCache = null;
                        Dictionary<string, Tuple<double, double>> actHourlyRatesCache = null;
                        // Personal planned costs: the own costs of the row's activity go into the
                        // non-cumulated dictionaries, and its leaves' costs go into the cumulated
                        // ones.
                        if (calcPersonalPlanned)
                        {
                            // Recomputation happens only while any of the four planned
                            // dictionaries is null; a filled entry is reused unchanged.
                            if (actualActivityCostCache.InternalPlannedCostsPerDay == null || actualActivityCostCache.ExternalPlannedCostsPerDay == null || actualActivityCostCache.InternalPlannedCumulatedCostsPerDay == null || actualActivityCostCache.ExternalPlannedCumulatedCostsPerDay == null)
                            {
                                actualActivityCostCache.InternalPlannedCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.ExternalPlannedCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.InternalPlannedCumulatedCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.ExternalPlannedCumulatedCostsPerDay = new Dictionary<DateTime, double>();
                                // The remaining figure (own minus cumulated) is computed by
                                // default and turned off below for activities without children.
                                actualActivityCostCache.CalcPersonalPlannedRemaining = true;

                                // The leaf list is stored so the additional-planned section can
                                // reuse it.
                                actLeafActivities = GetLeafActivities(activity).ToList();
                                foreach (Activity leafActivity in actLeafActivities)
                                {
                                    // Clips each leaf to the interval by taking the later start
                                    // and the earlier end. For example, a leaf running from the
                                    // 5th to the 20th with an interval from the 10th to the 31st
                                    // is limited to the 10th–20th; the condition is true only when
                                    // the two ranges overlap.
                                    var leafActivityStartDate = leafActivity.StartDate.Date > intervalStartDate.Date ? leafActivity.StartDate.Date : intervalStartDate.Date;
                                    var leafActivityEndDate = leafActivity.EndDate.Date < intervalEndDate.Date ? leafActivity.EndDate.Date : intervalEndDate.Date;
                                    if (leafActivity.EndDate.Date >= leafActivityStartDate && leafActivity.StartDate.Date <= leafActivityEndDate)
                                    {
                                        // Leaves pass the shared CostCache, so a leaf with a
                                        // cached entry contributes its cached planned costs
                                        // instead of being recomputed.
                                        CalcPlannedCost(session, leafActivity, costCache, projectEntityId, leafActivityStartDate, leafActivityEndDate, currentProjectCalendarData, ref actualActivityCostCache.InternalPlannedCumulatedCostsPerDay, ref actualActivityCostCache.ExternalPlannedCumulatedCostsPerDay, ref actProjectUserCache, ref actHourlyRatesCache);
                                    }
                                }

                                // Own costs are computed when the activity is not a
                                // control-flow-only summary, or when it has no children.
                                if (activity.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling || !GetChildActivities(activity).Any())
                                {
                                    if (relevant)
                                    {
                                        // The user and rate caches are created only when actual
                                        // costs are also requested; with null, CalcPlannedCost
                                        // skips recording.
                                        actProjectUserCache = (calcPersonalActual) ? new HashSet<long>() : null;
                                        actHourlyRatesCache = (calcPersonalActual) ? new Dictionary<string, Tuple<double, double>>() : null;
                                        // A null CostCache forces computing this activity from its
                                        // own resource assignments; the window is the activity
                                        // range clipped to the interval.
                                        CalcPlannedCost(session, activity, null, projectEntityId, actStart.Date > intervalStartDate.Date ? actStart.Date : intervalStartDate.Date, actEnd.Date < intervalEndDate.Date ? actEnd.Date : intervalEndDate.Date, currentProjectCalendarData, ref actualActivityCostCache.InternalPlannedCostsPerDay, ref actualActivityCostCache.ExternalPlannedCostsPerDay, ref actProjectUserCache, ref actHourlyRatesCache);
                                    }

                                    // Without children there is nothing to compare against, so the
                                    // remaining columns stay at 0.
                                    if (!GetChildActivities(activity).Any())
                                    {
                                        actualActivityCostCache.CalcPersonalPlannedRemaining = false;
                                    }
                                }
                                else
                                {
                                    // A control-flow-only summary with children takes its
                                    // cumulated dictionaries as its own. Both fields then hold the
                                    // same objects, so remaining comes out as 0 for every
                                    // interval.
                                    actualActivityCostCache.InternalPlannedCostsPerDay = actualActivityCostCache.InternalPlannedCumulatedCostsPerDay;
                                    actualActivityCostCache.ExternalPlannedCostsPerDay = actualActivityCostCache.ExternalPlannedCumulatedCostsPerDay;
                                }
                            }
                        }

                        // Personal actual costs: descendants at every depth go into the cumulated
                        // dictionaries, and the activity's own records into the non-cumulated
                        // ones.
                        if (calcPersonalActual)
                        {
                            // As with planned costs, the four dictionaries are rebuilt only when
                            // one of them is null.
                            if (actualActivityCostCache.InternalActualCostsPerDay == null || actualActivityCostCache.ExternalActualCostsPerDay == null || actualActivityCostCache.InternalActualCumulatedCostsPerDay == null || actualActivityCostCache.ExternalActualCumulatedCostsPerDay == null)
                            {
                                actualActivityCostCache.InternalActualCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.ExternalActualCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.InternalActualCumulatedCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.ExternalActualCumulatedCostsPerDay = new Dictionary<DateTime, double>();

                                // The descendant list is stored so the additional-actual section
                                // can reuse it.
                                actQuereyCache = GetDescendantsActivities(activity);
                                foreach (Activity descendant in actQuereyCache)
                                {
                                    CalcActualCost(session, descendant, costCache, intervalStartDate.Date, intervalEndDate.Date, ref actualActivityCostCache.InternalActualCumulatedCostsPerDay, ref actualActivityCostCache.ExternalActualCumulatedCostsPerDay, null, null);
                                }

                                // A null CostCache forces the activity's own records to be summed,
                                // never a cached entry.
                                CalcActualCost(session, activity, null, intervalStartDate.Date, intervalEndDate.Date, ref actualActivityCostCache.InternalActualCostsPerDay, ref actualActivityCostCache.ExternalActualCostsPerDay, actProjectUserCache, actHourlyRatesCache);
                            }
                        }

                        // Exact budget: the activity's own budget weighted by working time, and
                        // the exact budgets of its children summed as the distributed part.
                        if (calcExactBudget)
                        {
                            // Working-time availability is built once per cache entry and shared
                            // by the exact budget and the additional-planned split.
                            if (actualActivityCostCache.ProjectAvailabilityPerDay == null)
                            {
                                actualActivityCostCache.ProjectAvailabilityPerDay = CreateProjectAvailabilityPerDay(activity.StartDate.Date, activity.EndDate.Date, currentProjectCalendarData);
                            }
                            // When the activity does not overlap the interval, ExactBudgetPerDay
                            // stays null, and SetBudgetValues then writes no exact budget columns
                            // for this row.
                            if (actualActivityCostCache.ExactBudgetPerDay == null)
                            {
                                if (relevant)
                                {
                                    actualActivityCostCache.ExactBudgetPerDay = CreateExactBudgetPerDay(activity, null, actualActivityCostCache.ProjectAvailabilityPerDay, currentProjectCalendarData, messages);
                                }
                            }
                            // The distributed part is built even when the activity itself is not
                            // relevant; children outside the interval are skipped.
                            if (actualActivityCostCache.ExactDistributedBudgetPerDay == null)
                            {
                                actualActivityCostCache.ExactDistributedBudgetPerDay = new Dictionary<DateTime, double>();
                                var childActivities = GetChildActivities(activity);
                                foreach (Activity childActivity in childActivities)
                                {
                                    // Same inclusive date overlap test as relevant, applied to
                                    // each child.
                                    if ((childActivity.StartDate.Date <= intervalEndDate.Date && childActivity.EndDate.Date >= intervalStartDate.Date))
                                    {
                                        // Children go through the shared CostCache, and each
                                        // child's day values are added day by day into the
                                        // distributed dictionary.
                                        foreach (var itemValuePair in CreateExactBudgetPerDay(childActivity, costCache, actualActivityCostCache.ProjectAvailabilityPerDay, currentProjectCalendarData, messages))
                                        {
                                            double val;
                                            if (actualActivityCostCache.ExactDistributedBudgetPerDay.TryGetValue(itemValuePair.Key, out val))
                                            {
                                                actualActivityCostCache.ExactDistributedBudgetPerDay[itemValuePair.Key] = val + itemValuePair.Value;
                                            }
                                            else
                                            {
                                                actualActivityCostCache.ExactDistributedBudgetPerDay.Add(itemValuePair.Key, itemValuePair.Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Non-exact budget: equal weight per working day, with each child's budget
                        // summed as distributed budget.
                        if (calcBudget)
                        {
                            if (actualActivityCostCache.ProjectAvailabilityPerDay == null)
                            {
                                actualActivityCostCache.ProjectAvailabilityPerDay = CreateProjectAvailabilityPerDay(activity.StartDate.Date, activity.EndDate.Date, currentProjectCalendarData);
                            }
                            // This path has no relevance check; a budget that misses the interval
                            // simply yields no days.
                            if (actualActivityCostCache.BudgetPerDay == null)
                            {
                                actualActivityCostCache.BudgetPerDay = CreateBudgetPerDay(activity, null, intervalStartDate, intervalEndDate, currentProjectCalendarData, messages);
                            }
                            // Children are not pre-filtered here because CreateBudgetPerDay
                            // already limits its days to the interval.
                            if (actualActivityCostCache.DistributedBudgetPerDay == null)
                            {
                                actualActivityCostCache.DistributedBudgetPerDay = new Dictionary<DateTime, double>();
                                var childActivities = GetChildActivities(activity);
                                foreach (Activity childActivity in childActivities)
                                {
                                    // Each child's per-day budget is added into the distributed
                                    // dictionary.
                                    foreach (var itemValuePair in CreateBudgetPerDay(childActivity, costCache, intervalStartDate, intervalEndDate, currentProjectCalendarData, messages))
                                    {
                                        double val;
                                        if (actualActivityCostCache.DistributedBudgetPerDay.TryGetValue(itemValuePair.Key, out val))
                                        {
                                            actualActivityCostCache.DistributedBudgetPerDay[itemValuePair.Key] = val + itemValuePair.Value;
                                        }
                                        else
                                        {
                                            actualActivityCostCache.DistributedBudgetPerDay.Add(itemValuePair.Key, itemValuePair.Value);
                                        }
                                    }
                                }
                            }
                        }

                        // Additional planned costs follow the same own-versus-leaf structure as
                        // personal planned costs.
                        if (calcAdditionalPlanned)
                        {
                            if (actualActivityCostCache.ProjectAvailabilityPerDay == null)
                            {
                                actualActivityCostCache.ProjectAvailabilityPerDay = CreateProjectAvailabilityPerDay(activity.StartDate.Date, activity.EndDate.Date, currentProjectCalendarData);
                            }
                            // Rebuilt only while one of the two dictionaries is null; the
                            // remaining flag starts true as in the personal section.
                            if (actualActivityCostCache.AdditionalPlannedCostsPerDay == null || actualActivityCostCache.AdditionalPlannedCumulatedCostsPerDay == null)
                            {
                                actualActivityCostCache.AdditionalPlannedCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.AdditionalPlannedCumulatedCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.CalcAdditionalPlannedRemaining = true;

                                // Reuses the leaf list when the personal planned section already
                                // built it.
                                if (actLeafActivities == null)
                                {
                                    actLeafActivities = GetLeafActivities(activity).ToList();
                                }
                                foreach (Activity leafActivity in actLeafActivities)
                                {
                                    var leafActStart = leafActivity.StartDate.Date > intervalStartDate.Date ? leafActivity.StartDate.Date : intervalStartDate.Date;
                                    var leafActEnd = leafActivity.EndDate.Date < intervalEndDate.Date ? leafActivity.EndDate.Date : intervalEndDate.Date;
                                    // Same clipping and overlap test as for personal planned
                                    // leaves.
                                    if (leafActivity.EndDate.Date >= leafActStart && leafActivity.StartDate.Date <= leafActEnd)
                                    {
                                        // Each leaf's additional costs accumulate into the
                                        // cumulated dictionary through the ref argument, with the
                                        // shared CostCache passed.
                                        CreateAdditionalPlannedCostPerDay(leafActivity, costCache, actualActivityCostCache.ProjectAvailabilityPerDay, leafActStart, leafActEnd, ref  actualActivityCostCache.AdditionalPlannedCumulatedCostsPerDay);
                                    }
                                }

                                // Own costs follow the same rule as personal planned costs: not a
                                // control-flow-only summary, or no children.
                                if (activity.SchedulingKind != ActivitySchedulingKind.ControlFlowOnlyScheduling || !GetChildActivities(activity).Any())
                                {
                                    if (relevant)
                                    {
                                        // A null CostCache forces the activity's own cost records
                                        // to be read; the window is the activity range clipped to
                                        // the interval.
                                        CreateAdditionalPlannedCostPerDay(activity, null, actualActivityCostCache.ProjectAvailabilityPerDay, activity.StartDate.Date > intervalStartDate.Date ? activity.StartDate.Date : intervalStartDate.Date, activity.EndDate.Date < intervalEndDate.Date ? activity.EndDate.Date : intervalEndDate.Date, ref actualActivityCostCache.AdditionalPlannedCostsPerDay);
                                    }

                                    if (!GetChildActivities(activity).Any())
                                    {
                                        actualActivityCostCache.CalcAdditionalPlannedRemaining = false;
                                    }
                                }
                                else
                                {
                                    // A control-flow-only summary shares one dictionary for own
                                    // and cumulated values, so its additional planned remaining is
                                    // 0.
                                    actualActivityCostCache.AdditionalPlannedCostsPerDay = actualActivityCostCache.AdditionalPlannedCumulatedCostsPerDay;
                                }
                            }
                        }

                        // Additional actual costs: descendants into the cumulated dictionary, the
                        // activity itself into the own one.
                        if (calcAdditionalActual)
                        {
                            if (actualActivityCostCache.ProjectAvailabilityPerDay == null)
                            {
                                actualActivityCostCache.ProjectAvailabilityPerDay = CreateProjectAvailabilityPerDay(activity.StartDate.Date, activity.EndDate.Date, currentProjectCalendarData);
                            }
                            // Rebuilt only while one of the two dictionaries is null.
                            if (actualActivityCostCache.AdditionalActualCostsPerDay == null || actualActivityCostCache.AdditionalActualCumulatedCostsPerDay == null)
                            {
                                actualActivityCostCache.AdditionalActualCostsPerDay = new Dictionary<DateTime, double>();
                                actualActivityCostCache.AdditionalActualCumulatedCostsPerDay = new Dictionary<DateTime, double>();
                                // Reuses the descendant list from the personal actual section when
                                // present, and computes it otherwise.
                                var descendents = actQuereyCache ?? GetDescendantsActivities(activity);
                                foreach (Activity descendant in descendents)
                                {
                                    CreateAdditionalActualCostPerDay(descendant, costCache, actualActivityCostCache.ProjectAvailabilityPerDay, intervalStartDate.Date, intervalEndDate.Date, ref actualActivityCostCache.AdditionalActualCumulatedCostsPerDay);
                                }

                                // The activity's own costs are booked with no cache, limited to
                                // the interval's dates.
                                CreateAdditionalActualCostPerDay(activity, null, actualActivityCostCache.ProjectAvailabilityPerDay, intervalStartDate.Date, intervalEndDate.Date, ref actualActivityCostCache.AdditionalActualCostsPerDay);
                            }
                        }

                        // Totals are written only for activities of kind Activity; other rows keep
                        // empty dictionaries.
                        SetValues(viewData, scaledCostIntervals, actualActivityCostCache);
                    }

                    break;
            }
        }

        /// <summary>
        /// For each interval, sums every filled per-day dictionary and writes the results into the
        /// row. SetPlanValues must run before SetActualValues, because the actual remaining figures
        /// read the planned values already written for the same interval.
        /// </summary>
        private static void SetValues(ActivityCostRowViewData viewData, List<ScaledCostInterval> scaledCostIntervals, ActivityCostCache activityCostCache)
        {
            foreach (var scaledColInterval in scaledCostIntervals)
            {
                // Day buckets have no LastDay, so the bucket is the single day FirstDay.
                var lastInterval = scaledColInterval.LastDay != null ? scaledColInterval.LastDay.Value : scaledColInterval.FirstDay;
                // The dates are reduced to midnight so they match the dictionary keys.
                SetBudgetValues(viewData, scaledColInterval, scaledColInterval.FirstDay.Date, lastInterval.Date, activityCostCache);
                SetPlanValues(viewData, scaledColInterval, scaledColInterval.FirstDay.Date, lastInterval.Date, activityCostCache);
                // Runs after SetPlanValues so the planned values for this scaled key can be read
                // back.
                SetActualValues(viewData, scaledColInterval, scaledColInterval.FirstDay.Date, lastInterval.Date, activityCostCache);
                SetAdditionalValues(viewData, scaledColInterval, scaledColInterval.FirstDay.Date, lastInterval.Date, activityCostCache);
            }
        }

        /// <summary>
        /// Writes additional planned, actual and remaining totals for one interval. Each group is
        /// written only when its dictionaries were computed. The combined remaining values need
        /// both the planned and the actual groups.
        /// </summary>
        private static void SetAdditionalValues(ActivityCostRowViewData viewData, ScaledCostInterval scaledColInterval, DateTime firstDay, DateTime lastDay, ActivityCostCache activityCostCache)
        {
            var additionalPlannedCost = 0d;
            var additionalPlannedCumulatedCost = 0d;
            var additionalActualCost = 0d;
            var additionalActualCumulatedCost = 0d;
            // Both planned dictionaries must exist; otherwise the planned columns get no entry for
            // this interval.
            if (activityCostCache.AdditionalPlannedCostsPerDay != null && activityCostCache.AdditionalPlannedCumulatedCostsPerDay != null)
            {
                var additionalPlannedRemainingCost = 0d;

                // Inclusive walk over the interval's days; days without an entry add nothing.
                for (var day = firstDay; day <= lastDay; day = day.AddDays(1))
                {
                    double val;
                    if (activityCostCache.AdditionalPlannedCostsPerDay.TryGetValue(day, out val))
                    {
                        additionalPlannedCost += val;
                    }
                    if (activityCostCache.AdditionalPlannedCumulatedCostsPerDay.TryGetValue(day, out val))
                    {
                        additionalPlannedCumulatedCost += val;
                    }
                }

                // With the flag set, remaining is own minus cumulated; for example, own 500 and
                // cumulated 300 give 200. Otherwise it stays 0.
                if (activityCostCache.CalcAdditionalPlannedRemaining)
                {
                    additionalPlannedRemainingCost = additionalPlannedCost - additionalPlannedCumulatedCost;
                }

                string scaledColKey;
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledAdditionalPlannedCostData", out scaledColKey))
                {
                    // Each scaled key may be written once per row. Running the calculation twice
                    // on the same row with the same intervals throws here, because
                    // InitViewDataCosts keeps earlier values.
                    if (!viewData.ScaledAdditionalPlannedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledAdditionalPlannedCostData.Add(scaledColKey, additionalPlannedCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledAdditionalPlannedCumulatedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledAdditionalPlannedCumulatedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledAdditionalPlannedCumulatedCostData.Add(scaledColKey, additionalPlannedCumulatedCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledAdditionalPlannedRemainingCostData", out scaledColKey))
                {
                    if (!viewData.ScaledAdditionalPlannedRemainingCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledAdditionalPlannedRemainingCostData.Add(scaledColKey, additionalPlannedRemainingCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
            }

            // The actual group needs both its dictionaries; otherwise its columns get no entry.
            if (activityCostCache.AdditionalActualCostsPerDay != null && activityCostCache.AdditionalActualCumulatedCostsPerDay != null)
            {
                for (var day = firstDay; day <= lastDay; day = day.AddDays(1))
                {
                    double val;
                    if (activityCostCache.AdditionalActualCostsPerDay.TryGetValue(day, out val))
                    {
                        additionalActualCost += val;
                    }
                    if (activityCostCache.AdditionalActualCumulatedCostsPerDay.TryGetValue(day, out val))
                    {
                        additionalActualCumulatedCost += val;
                    }
                }
                // The cumulated actual figure includes the activity's own costs; for example, own
                // 40 and descendants 60 give 100.
                additionalActualCumulatedCost += additionalActualCost;

                string scaledColKey;
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledAdditionalActualCostData", out scaledColKey))
                {
                    if (!viewData.ScaledAdditionalActualCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledAdditionalActualCostData.Add(scaledColKey, additionalActualCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledAdditionalActualCumulatedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledAdditionalActualCumulatedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledAdditionalActualCumulatedCostData.Add(scaledColKey, additionalActualCumulatedCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
            }

            // Remaining values need all four additional dictionaries; the planned and actual sums
            // above are still 0 when their blocks did not run.
            if (activityCostCache.AdditionalPlannedCostsPerDay != null && activityCostCache.AdditionalPlannedCumulatedCostsPerDay != null && activityCostCache.AdditionalActualCostsPerDay != null && activityCostCache.AdditionalActualCumulatedCostsPerDay != null)
            {
                var additionalRemainingCost = 0d;
                var additionalCumulatedRemainingCost = 0d;
                // Example: planned own 200 and actual own 50 give a remaining of 150.
                additionalRemainingCost = (additionalPlannedCost - additionalActualCost);
                // The cumulated actual sum already contains the own part. Example: planned
                // cumulated 300, planned own 200 and actual cumulated 120 give 380.
                additionalCumulatedRemainingCost = (additionalPlannedCumulatedCost + additionalPlannedCost - additionalActualCumulatedCost);

                string scaledColKey;
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledAdditionalRemainingCostData", out scaledColKey))
                {
                    if (!viewData.ScaledAdditionalRemainingCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledAdditionalRemainingCostData.Add(scaledColKey, additionalRemainingCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledAdditionalCumulatedRemainingCostData", out scaledColKey))
                {
                    if (!viewData.ScaledAdditionalCumulatedRemainingCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledAdditionalCumulatedRemainingCostData.Add(scaledColKey, additionalCumulatedRemainingCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
            }
        }

        /// <summary>
        /// Writes personal actual totals for one interval. Remaining is taken against the planned
        /// figure already written for this interval, so an absent planned column leaves remaining
        /// at 0.
        /// </summary>
        private static void SetActualValues(ActivityCostRowViewData viewData, ScaledCostInterval scaledColInterval, DateTime date, DateTime lastDay, ActivityCostCache activityCostCache)
        {
            if (activityCostCache.InternalActualCostsPerDay != null && activityCostCache.InternalActualCumulatedCostsPerDay != null && activityCostCache.ExternalActualCostsPerDay != null && activityCostCache.ExternalActualCumulatedCostsPerDay != null)
            {
                var internalActualSum = 0d;
                var internalActualCumulatedSum = 0d;
                var internalRemainingCost = 0d;
                var externalActualSum = 0d;
                var externalActualCumulatedSum = 0d;
                var externalRemainingCost = 0d;

                // Advances the date parameter itself; it is a copy local to this call.
                for (; date <= lastDay; date =
                    date.AddDays(1))
                {
                    double val;
                    if (activityCostCache.InternalActualCostsPerDay.TryGetValue(date, out val))
                    {
                        internalActualSum += val;
                    }
                    if (activityCostCache.InternalActualCumulatedCostsPerDay.TryGetValue(date, out val))
                    {
                        internalActualCumulatedSum += val;
                    }
                    if (activityCostCache.ExternalActualCostsPerDay.TryGetValue(date, out val))
                    {
                        externalActualSum += val;
                    }
                    if (activityCostCache.ExternalActualCumulatedCostsPerDay.TryGetValue(date, out val))
                    {
                        externalActualCumulatedSum += val;
                    }
                }

                // Cumulated actual cost includes the activity's own costs, as in the additional
                // group.
                internalActualCumulatedSum += internalActualSum;

                externalActualCumulatedSum += externalActualSum;

                string scaledColKey;
                // Reads the planned value SetPlanValues stored under the same scaled key. For
                // example, planned 1000 minus cumulated actual 400 gives a remaining of 600.
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledInternalPersonalPlannedCostData", out scaledColKey))
                {
                    double value;
                    if (viewData.ScaledInternalPersonalPlannedCostData.TryGetValue(scaledColKey, out value))
                    {
                        internalRemainingCost = value - internalActualCumulatedSum;
                    }
                }

                // Same subtraction for the external side, against the external planned column.
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExternalPersonalPlannedCostData", out scaledColKey))
                {
                    double value;
                    if (viewData.ScaledExternalPersonalPlannedCostData.TryGetValue(scaledColKey, out value))
                    {
                        externalRemainingCost = value - externalActualCumulatedSum;
                    }
                }

                // The actual columns follow the same write-once rule per scaled key as the other
                // groups.
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledInternalPersonalActualCostData", out scaledColKey))
                {
                    if (!viewData.ScaledInternalPersonalActualCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledInternalPersonalActualCostData.Add(scaledColKey, internalActualSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledInternalPersonalActualCumulatedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledInternalPersonalActualCumulatedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledInternalPersonalActualCumulatedCostData.Add(scaledColKey, internalActualCumulatedSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledInternalPersonalRemainingCostData", out scaledColKey))
                {
                    if (!viewData.ScaledInternalPersonalRemainingCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledInternalPersonalRemainingCostData.Add(scaledColKey, internalRemainingCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }

                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExternalPersonalActualCostData", out scaledColKey))
                {
                    if (!viewData.ScaledExternalPersonalActualCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExternalPersonalActualCostData.Add(scaledColKey, externalActualSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExternalPersonalActualCumulatedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledExternalPersonalActualCumulatedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExternalPersonalActualCumulatedCostData.Add(scaledColKey, externalActualCumulatedSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExternalPersonalRemainingCostData", out scaledColKey))
                {
                    if (!viewData.ScaledExternalPersonalRemainingCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExternalPersonalRemainingCostData.Add(scaledColKey, externalRemainingCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
            }
        }

        /// <summary>
        /// Writes personal planned totals for one interval: own sum, cumulated sum and, when
        /// enabled, their difference.
        /// </summary>
        private static void SetPlanValues(ActivityCostRowViewData viewData, ScaledCostInterval scaledColInterval, DateTime date, DateTime lastDay, ActivityCostCache activityCostCache)
        {
            // All four planned dictionaries must exist; they are created together, so this is
            // false only when the planned group was not requested.
            if (activityCostCache.InternalPlannedCostsPerDay != null && activityCostCache.InternalPlannedCumulatedCostsPerDay != null && activityCostCache.ExternalPlannedCostsPerDay != null && activityCostCache.ExternalPlannedCumulatedCostsPerDay != null)
            {
                var internalPlannedSum = 0d;
                var internalPlannedCumulatedSum = 0d;
                var internalPlannedRemainingCost = 0d;
                var externalPlannedSum = 0d;
                var externalPlannedCumulatedSum = 0d;
                var externalPlannedRemainingCost = 0d;

                // Inclusive walk from the interval's first day to its last day, summing all four
                // dictionaries in one pass.
                for (; date <= lastDay; date = date.AddDays(1))
                {
                    double val;
                    if (activityCostCache.InternalPlannedCostsPerDay.TryGetValue(date, out val))
                    {
                        internalPlannedSum += val;
                    }
                    if (activityCostCache.InternalPlannedCumulatedCostsPerDay.TryGetValue(date, out val))
                    {
                        internalPlannedCumulatedSum += val;
                    }
                    if (activityCostCache.ExternalPlannedCostsPerDay.TryGetValue(date, out val))
                    {
                        externalPlannedSum += val;
                    }
                    if (activityCostCache.ExternalPlannedCumulatedCostsPerDay.TryGetValue(date, out val))
                    {
                        externalPlannedCumulatedSum += val;
                    }
                }

                // The flag is off for activities without children, leaving remaining at 0. For
                // control-flow-only summaries the own and cumulated dictionaries are the same
                // object, so the difference is 0 as well.
                if (activityCostCache.CalcPersonalPlannedRemaining)
                {
                    internalPlannedRemainingCost = internalPlannedSum - internalPlannedCumulatedSum;
                    externalPlannedRemainingCost = externalPlannedSum - externalPlannedCumulatedSum;
                }

                string scaledColKey;
                // These values are written before SetActualValues reads them for the remaining
                // figures.
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledInternalPersonalPlannedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledInternalPersonalPlannedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledInternalPersonalPlannedCostData.Add(scaledColKey, internalPlannedSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledInternalPersonalPlannedCumulatedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledInternalPersonalPlannedCumulatedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledInternalPersonalPlannedCumulatedCostData.Add(scaledColKey, internalPlannedCumulatedSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledInternalPersonalPlannedRemainingCostData", out scaledColKey))
                {
                    if (!viewData.ScaledInternalPersonalPlannedRemainingCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledInternalPersonalPlannedRemainingCostData.Add(scaledColKey, internalPlannedRemainingCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }

                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExternalPersonalPlannedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledExternalPersonalPlannedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExternalPersonalPlannedCostData.Add(scaledColKey, externalPlannedSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExternalPersonalPlannedCumulatedCostData", out scaledColKey))
                {
                    if (!viewData.ScaledExternalPersonalPlannedCumulatedCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExternalPersonalPlannedCumulatedCostData.Add(scaledColKey, externalPlannedCumulatedSum);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExternalPersonalPlannedRemainingCostData", out scaledColKey))
                {
                    if (!viewData.ScaledExternalPersonalPlannedRemainingCostData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExternalPersonalPlannedRemainingCostData.Add(scaledColKey, externalPlannedRemainingCost);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
            }
        }

        /// <summary>
        /// Writes the exact and the non-exact budget groups for one interval, independently of each
        /// other. Each group sums its own budget and its distributed (children's) budget over the
        /// interval, and the free budget is the difference.
        /// </summary>
        private static void SetBudgetValues(ActivityCostRowViewData viewData, ScaledCostInterval scaledColInterval, DateTime date, DateTime lastDay, ActivityCostCache activityCostCache)
        {
            // The first loop advances date, so the starting day is saved for the second group.
            var copyFirstDay = date;
            // The exact group is skipped when its own dictionary stayed null because the activity
            // did not overlap the interval.
            if (activityCostCache.ExactBudgetPerDay != null && activityCostCache.ExactDistributedBudgetPerDay != null)
            {
                var plannedBudget = 0d;
                var distributedBudget = 0d;
                var freeBudget = 0d;

                for (; date <= lastDay; date = date.AddDays(1))
                {
                    double val;
                    if (activityCostCache.ExactBudgetPerDay.TryGetValue(date, out val))
                    {
                        plannedBudget += val;
                    }
                    if (activityCostCache.ExactDistributedBudgetPerDay.TryGetValue(date, out val))
                    {
                        distributedBudget += val;
                    }
                }
                // Free budget example: planned 1000 with 700 distributed to children leaves 300,
                // which can be negative when the children's budgets exceed the parent's.
                freeBudget = plannedBudget - distributedBudget;

                string scaledColKey;
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExactPlannedBudgetData", out scaledColKey))
                {
                    if (!viewData.ScaledExactPlannedBudgetData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExactPlannedBudgetData.Add(scaledColKey, plannedBudget);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExactDistributedBudgetData", out scaledColKey))
                {
                    if (!viewData.ScaledExactDistributedBudgetData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExactDistributedBudgetData.Add(scaledColKey, distributedBudget);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledExactFreeBudgetData", out scaledColKey))
                {
                    if (!viewData.ScaledExactFreeBudgetData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledExactFreeBudgetData.Add(scaledColKey, freeBudget);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
            }

            // The non-exact group is written whenever both of its dictionaries were built.
            if (activityCostCache.BudgetPerDay != null && activityCostCache.DistributedBudgetPerDay != null)
            {
                // Restores the interval's first day before the second summation loop.
                date = copyFirstDay;
                var plannedBudget = 0d;
                var distributedBudget = 0d;
                var freeBudget = 0d;

                for (; date <= lastDay; date = date.AddDays(1))
                {
                    double val;
                    if (activityCostCache.BudgetPerDay.TryGetValue(date, out val))
                    {
                        plannedBudget += val;
                    }
                    if (activityCostCache.DistributedBudgetPerDay.TryGetValue(date, out val))
                    {
                        distributedBudget += val;
                    }
                }
                // Free budget is computed the same way as in the exact group.
                freeBudget = plannedBudget - distributedBudget;

                string scaledColKey;
                // Writes once per scaled key, with the same duplicate rule as every other group.
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledPlannedBudgetData", out scaledColKey))
                {
                    if (!viewData.ScaledPlannedBudgetData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledPlannedBudgetData.Add(scaledColKey, plannedBudget);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledDistributedBudgetData", out scaledColKey))
                {
                    if (!viewData.ScaledDistributedBudgetData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledDistributedBudgetData.Add(scaledColKey, distributedBudget);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
                if (scaledColInterval.ScaledColKeysByColKey.TryGetValue("ScaledFreeBudgetData", out scaledColKey))
                {
                    if (!viewData.ScaledFreeBudgetData.ContainsKey(scaledColKey))
                    {
                        viewData.ScaledFreeBudgetData.Add(scaledColKey, freeBudget);
                    }
                    else
                    {
                        throw new Exception("internal error: duplicated scaled column key");
                    }
                }
            }
        }
    }

}
