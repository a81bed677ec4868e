/*
 * Works out the scaled-cost settings for a customized view, and which cost calculations a grid's
 * columns need. LoadSettings gives back stored settings only when a view type, the session's user
 * and a Project context all exist. RefreshScaledCostSettings wraps LoadSettings and never returns
 * null. It fills a missing interval from today's time-scale period and falls back to root-activity
 * dates when that period is open-ended. GetCostColumns stands apart: it reads column keys and
 * reports six flags for the cost families that must be calculated.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Common;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Costs
{
    public class ActivityCostQueryUtil
    {
        /// <summary>
        /// Returns null as soon as any step fails: a null view type, no User found for the
        /// session's user entity id, or a context element that is not a Project. The cast of
        /// SessionInfo to ObjectifSessionInfo throws if the session carries another type.
        /// </summary>
        internal static ScaledCostSettingsViewData LoadSettings(RiaSession session, CustomizedViewType customizedViewType)
         {
             if (customizedViewType == null)
             {
                 return null;
             }

             var sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
             var user = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);

             if (user == null)
             {
                 return null;
             }

             // The "as" cast gives null for any context element that is not a Project, and the
             // method then returns null instead of throwing.
             var project = customizedViewType.GetElementContext(session) as Project;

             if (project == null)
             {
                 return null;
             }

             return ActivityQuerySettingsService.CreateScaledCostSettings(session, customizedViewType, user, project.Id);
         }

        /// <summary>
        /// Only recognized cost keys go into the result, and unknown keys such as a name column are
        /// ignored. For example, columns "Name", "ScaledFreeBudgetData" and
        /// "ScaledAdditionalRemainingCostData" return those two cost keys, with calcBudget,
        /// calcAdditionalPlanned and calcAdditionalActual true and the other three flags false.
        /// </summary>
        internal static HashSet<string> GetCostColumns(List<GridColumnViewData> columns, out bool calcBudget, out bool calcExactBudget, out bool calcAdditionalPlanned, out bool calcAdditionalActual, out bool calcPersonalPlanned, out bool calcPersonalActual)
        {
            // Every out flag starts false, so the parameters are assigned on all paths; an empty
            // column list gives an empty set with all six flags false.
            calcBudget = false;
            calcExactBudget = false;
            calcAdditionalPlanned = false;
            calcAdditionalActual = false;
            calcPersonalPlanned = false;
            calcPersonalActual = false;

            var visibleCostColumns = new HashSet<string>();
            foreach (var column in columns)
            {
                var key = column.Key;
                // A repeated key has already set its flags, so skipping it leaves the result
                // unchanged.
                if (visibleCostColumns.Contains(key))
                {
                    continue;
                }
                switch (key)
                {
                    case "ScaledAdditionalPlannedCostData":
                    case "ScaledAdditionalPlannedCumulatedCostData":
                    case "ScaledAdditionalPlannedRemainingCostData":
                        {
                            calcAdditionalPlanned = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    case "ScaledAdditionalActualCostData":
                    case "ScaledAdditionalActualCumulatedCostData":
                        {
                            calcAdditionalActual = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    // Remaining-cost keys set both the planned and the actual flag, unlike the
                    // planned-only and actual-only keys above.
                    case "ScaledAdditionalRemainingCostData":
                    case "ScaledAdditionalCumulatedRemainingCostData":
                        {
                            calcAdditionalPlanned = true;
                            calcAdditionalActual = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    case "ScaledInternalPersonalPlannedCostData":
                    case "ScaledExternalPersonalPlannedCostData":
                    case "ScaledInternalPersonalPlannedCumulatedCostData":
                    case "ScaledInternalPersonalPlannedRemainingCostData":
                    case "ScaledExternalPersonalPlannedCumulatedCostData":
                    case "ScaledExternalPersonalPlannedRemainingCostData":
                        {
                            calcPersonalPlanned = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    case "ScaledInternalPersonalActualCostData":
                    case "ScaledExternalPersonalActualCostData":
                    case "ScaledInternalPersonalActualCumulatedCostData":
                    case "ScaledExternalPersonalActualCumulatedCostData":
                        {
                            calcPersonalActual = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    case "ScaledInternalPersonalRemainingCostData":
                    case "ScaledExternalPersonalRemainingCostData":
                        {
                            calcPersonalPlanned = true;
                            calcPersonalActual = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    case "ScaledPlannedBudgetData":
                    case "ScaledDistributedBudgetData":
                    case "ScaledFreeBudgetData":
                        {
                            calcBudget = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    case "ScaledExactPlannedBudgetData":
                    case "ScaledExactDistributedBudgetData":
                    case "ScaledExactFreeBudgetData":
                        {
                            calcExactBudget = true;
                            visibleCostColumns.Add(key);
                            break;
                        }
                    default:
                        break;
                }
            }
            return visibleCostColumns;
        }

        /// <summary>
        /// When LoadSettings gives null, this falls back to empty settings, so callers always get
        /// an object with an interval, unless open-ended dates stay unresolved.
        /// </summary>
        internal static ScaledCostSettingsViewData RefreshScaledCostSettings(RiaSession session, CustomizedViewType customizedViewType)
        {
            var settings = LoadSettings(session, customizedViewType);
            if (settings == null)
            {
                settings = new ScaledCostSettingsViewData { OwnerEntityId = null };
            }
            // If either end of the interval is missing, both ends and TimeScaleUnit are
            // recalculated. A stored start date is therefore overwritten when only the end is
            // missing.
            if (!settings.IntervalStartDate.HasValue || !settings.IntervalEndDate.HasValue)
            {
                DateTime startDate, endDate;
                var timeScaleUnit = ActivityCostCalculator.GetConfiguredTimeScaleUnit(customizedViewType);
                // A fixed culture, not the current thread's culture, is passed to the interval
                // calculation.
                var culture = CultureInfo.GetCultureInfo("de-DE");
                TimeScaleCalculator.GetFirstAndLastDayOfTimeIntervalOfDate(DateTime.Today, timeScaleUnit, out startDate, out endDate, culture);
                // DateTime.MinValue and DateTime.MaxValue are treated as open ends. With a Project
                // context, the start becomes the earliest root-activity StartDate and the end
                // becomes the latest root-activity EndDate. Without a project, the extreme values
                // are stored as they are.
                if (startDate == DateTime.MinValue || endDate == DateTime.MaxValue)
                {
                    // The null-conditional is needed because customizedViewType can still be null
                    // here; LoadSettings returns null for it without throwing.
                    var project = customizedViewType?.GetElementContext(session) as Project;
                    if (project != null && startDate == DateTime.MinValue)
                    {
                        startDate = project.RootActivities.Min(activity => activity.StartDate);
                    }
                    if (project != null && endDate == DateTime.MaxValue)
                    {
                        endDate = project.RootActivities.Max(activity => activity.EndDate);
                    }
                }
                settings.IntervalStartDate = startDate;
                settings.IntervalEndDate = endDate;
                settings.TimeScaleUnit = (long)timeScaleUnit;
            }
            return settings;
        }
    }
}
