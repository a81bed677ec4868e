/*
 * Resolves the internal and external hourly rates in effect on a given day for an activity
 * resource, a project user or a user. A rate is taken from an HourlyRates list as the first entry
 * whose optional ValidFrom and ValidTo days include the date. An activity resource uses its
 * project group, else its resource request's pool, else its project user; a group or pool without
 * a matching rate falls back to the project's rates. Values that cannot be resolved stay 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using System.Diagnostics;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators {

    /// <summary>
    /// Handles hourly rates for activity resource
    /// </summary>
    internal static class HourlyRateCalculator {
        internal static void GetHourlyRate(ActivityResource activityResource, DateTime date,
            out double internalHourlyRateValue, out double externalHourlyRateValue
            ) {
            internalHourlyRateValue = 0;
            externalHourlyRateValue = 0;
            // Deleted resources report both rates as 0.
            if (activityResource.IsEntityDeleted) {
                return;
            }

            HourlyRate hourlyRate;
            // A group or pool without a match falls through to the project lookup below, whereas
            // the project-user branch always returns with whatever it resolved.
            if (activityResource.ProjectGroup != null) {
                hourlyRate = GetMatchingHourlyRate(activityResource.ProjectGroup.HourlyRates, date);
                if (hourlyRate != null) {
                    internalHourlyRateValue = hourlyRate.InternalHourlyRate;
                    externalHourlyRateValue = hourlyRate.ExternalHourlyRate;
                    return;
                }
            } else if (activityResource.ResourceRequest != null) {
                hourlyRate = GetMatchingHourlyRate(activityResource.ResourceRequest.ResourcePool.HourlyRates, date);
                if(hourlyRate != null) { 
                    internalHourlyRateValue = hourlyRate.InternalHourlyRate;
                    externalHourlyRateValue = hourlyRate.ExternalHourlyRate;
                    return;
                }
            } else if (activityResource.ProjectUser != null) {
                GetHourlyRate(activityResource.ProjectUser, date,
                    out internalHourlyRateValue, out externalHourlyRateValue);
                return;
            }

            // The resource's own project is preferred, then its activity's project.
            var project = activityResource.Project ?? activityResource.Activity.Project;
            if (project != null) { 
                hourlyRate = GetMatchingHourlyRate(project.HourlyRates, date);
                if(hourlyRate != null) { 
                    internalHourlyRateValue = hourlyRate.InternalHourlyRate;
                    externalHourlyRateValue = hourlyRate.ExternalHourlyRate;
                }
            }
        }

        internal static void GetHourlyRate(ProjectUser projectUser, DateTime date, 
            out double internalHourlyRateValue, out double externalHourlyRateValue) { 
            var puRate = GetMatchingHourlyRate(projectUser.HourlyRates, date);

            // A matching personal rate supplies both the internal and the external value.
            HourlyRate internalRate = puRate, externalRate = puRate;
            if (puRate == null) {
                // Each side falls back independently by its default kind, so the internal rate may
                // come from the project while the external one comes from the user; a missing
                // project or user leaves that side at 0, and any other kind throws.
                switch (projectUser.InternalHourlyRateDefault) {
                    case HourlyRateDefaultKind.Project: 
                    if(projectUser.Project != null) { 
                            internalRate = GetMatchingHourlyRate(projectUser.Project.HourlyRates, date);
                        }
                        break;
                    case HourlyRateDefaultKind.User: 
                    if(projectUser.User != null) { 
                            internalRate = GetMatchingHourlyRate(projectUser.User.HourlyRates, date);
                        }
                        break;
                    default: 
                        throw new System.Exception("unsupported 'HourlyRateDefaultKind' for internal rate.");
            }

                switch (projectUser.ExternalHourlyRateDefault) { 
                    case HourlyRateDefaultKind.Project:
                    if(projectUser.Project != null) { 
                            externalRate = GetMatchingHourlyRate(projectUser.Project.HourlyRates, date);
                        }
                        break;
                    case HourlyRateDefaultKind.User:
                    if(projectUser.User != null) { 
                            externalRate = GetMatchingHourlyRate(projectUser.User.HourlyRates, date);
                        }
                        break;
                    default:
                        throw new System.Exception("unsupported 'HourlyRateDefaultKind' for external rate.");
                }
            }

            internalHourlyRateValue = internalRate != null ? internalRate.InternalHourlyRate : 0;
            externalHourlyRateValue = externalRate != null ? externalRate.ExternalHourlyRate : 0;
        }

        /// <summary>
        /// Rates come from the user's own list; both values are 0 when no entry matches the date.
        /// </summary>
        internal static void GetHourlyRate(User user, DateTime date, 
            out double internalHourlyRateValue, out double externalHourlyRateValue) {
            var userRate = GetMatchingHourlyRate(user.HourlyRates, date);

            HourlyRate internalRate = userRate, externalRate = userRate;
            if (userRate == null) {
                if(user != null) { 
                    internalRate = GetMatchingHourlyRate(user.HourlyRates, date);
                }
                if(user != null) { 
                    externalRate = GetMatchingHourlyRate(user.HourlyRates, date);
                }
            }

            internalHourlyRateValue = internalRate != null ? internalRate.InternalHourlyRate : 0;
            externalHourlyRateValue = externalRate != null ? externalRate.ExternalHourlyRate : 0;
        }

        /// <summary>
        /// List order decides between overlapping entries, since the first match wins; null when
        /// none match.
        /// </summary>
        private static HourlyRate GetMatchingHourlyRate(IEnumerable<HourlyRate> hourlyRates, DateTime date) => 
            hourlyRates.FirstOrDefault(hourlyRate => IsHourlyRateValidFromDate(hourlyRate, date) && IsHourlyRateValidToDate(hourlyRate, date));

        /// <summary>
        /// A missing ValidFrom means no lower bound; comparing .Date ignores time of day, so a rate
        /// starting at noon already applies that morning.
        /// </summary>
        private static bool IsHourlyRateValidFromDate(HourlyRate hourlyRate, DateTime date) {
            if (hourlyRate.ValidFrom.HasValue) { 
                return hourlyRate.ValidFrom.Value.Date <= date.Date;
            }
            return true;
        }

        /// <summary>
        /// A missing ValidTo means no upper bound; a rate ending at noon still applies for the rest
        /// of that day.
        /// </summary>
        private static bool IsHourlyRateValidToDate(HourlyRate hourlyRate, DateTime date) { 
            if(hourlyRate.ValidTo.HasValue) {
                return hourlyRate.ValidTo.Value.Date >= date.Date;
            }
            return true;
        }
    }
}
