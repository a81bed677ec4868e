/*
 * Imports activities into the context project from named text values. SetArtefactSpecificProperty
 * parses one value at a time (note, start, end, workload, resources), and
 * PostArtefactSpecificProperty then fills whatever the activity's value dictionary left out:
 * start, end, restriction, workload, project, default resource and milestone type.
 * PostImportArtefacts distributes workload to resources and schedules all imported activities
 * together through one shared scheduling handler. The startDateImported field carries state from
 * the start date case to the end date case.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ExcelImport
{
    public class ActivityImporter : ArtefactImporterBase<Activity, Activity>
    {
        /// <summary>
        /// Set once any StartDate value is parsed and never cleared in this class, so it stays true
        /// for later activities handled by the same instance; the EndDate case reads it to decide
        /// whether the end date becomes the restriction.
        /// </summary>
        private bool startDateImported;

        /// <summary>
        /// Returns true when the property name is handled here and false for any other name;
        /// valueChanged reports whether the stored value actually differed, and problems that do
        /// not stop the row are added to the log entry's messages.
        /// </summary>
        protected override bool SetArtefactSpecificProperty(Activity artefact, string propertyName, string valueAsString, out bool valueChanged,
            ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            valueChanged = false;

            switch (propertyName)
            {
                case nameof(Activity.Note):
                    // The plain text is turned into RTF with the default font before comparing, so
                    // valueChanged compares the RTF forms.
                    valueAsString = RtfConverter.ConvertFromPlainText(valueAsString, DefaultFont.FontFamily, DefaultFont.FontSize);
                    valueChanged = artefact.Note != valueAsString;
                    artefact.Note = valueAsString;
                    return true;
                case nameof(Activity.StartDate):
                    startDateImported = true;
                    DateTime startDate = DateTime.Parse(valueAsString, ImportingDataCultureInfo);
                    // Times earlier than the project's working-day start are moved up to it on the
                    // same date: with an 08:00 start, an imported 00:00 becomes 08:00; later times
                    // are kept.
                    if (startDate.TimeOfDay < artefact.Project.DefaultWorkingDayStartTime.TimeOfDay)
                    {
                        startDate = startDate.Date + artefact.Project.DefaultWorkingDayStartTime.TimeOfDay;
                    }
                    valueChanged = artefact.StartDate != startDate;
                    artefact.StartDate = startDate;
                    // An imported start date pins the activity with a MustStartOn restriction on
                    // that exact moment.
                    artefact.Restriction = ActivityRestrictionKind.MustStartOn;
                    artefact.RestrictionDate = startDate;
                    return true;
                case nameof(Activity.EndDate):
                    DateTime endDate = DateTime.Parse(valueAsString, ImportingDataCultureInfo);
                    // A date with no time part means the whole day: adding 863999999999 ticks, one
                    // day minus one tick, turns 00:00 into 23:59:59.9999999 of that date.
                    if (endDate.TimeOfDay == new TimeSpan(0))
                    {
                        endDate = endDate.AddTicks(863999999999);
                    }
                    
                    valueChanged = artefact.EndDate != endDate;
                    artefact.EndDate = endDate;
                    // The end date becomes a MustFinishOn restriction only when no start is set or
                    // no start date was imported; otherwise the MustStartOn from the StartDate
                    // case stays.
                    if (artefact.StartDate == DateTime.MinValue || !startDateImported)
                    {
                        artefact.Restriction = ActivityRestrictionKind.MustFinishOn;
                        artefact.RestrictionDate = endDate;
                    }

                    return true;
                case nameof(Activity.Workload):
                    if (string.IsNullOrEmpty(valueAsString))
                    {
                        valueChanged = artefact.Workload != 0;
                        artefact.Workload = 0;
                    }
                    else
                    {
                        // Text with no digits or an unparsable number throws inside
                        // CalculateWorkloadFromString; the exception is caught, the workload left
                        // unchanged, and a warning is logged and added to the entry while the
                        // method still returns true.
                        try
                        {
                            long workload = CalculateWorkloadFromString(valueAsString);
                            valueChanged = artefact.Workload != workload;
                            artefact.Workload = workload;
                        }
                        catch (Exception)
                        {
                            string msg = $"Pre-validation of Activity {artefact.Name} failed. Workload would not be set, because there is no equal property for {valueAsString}. ";
                            Logger.WarnFormat(msg);
                            artefactImportLogEntry.Messages.Add(msg);
                        }
                    }
                    return true;
                case nameof(Activity.ActivityResources):
                    if (string.IsNullOrEmpty(valueAsString))
                    {
                        return true;
                    }

                    // Names are separated by semicolons; empty entries are dropped and each name
                    // is trimmed before lookup.
                    var resourceNames = valueAsString.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries);
                    var activityService = new ActivityService(Session);
                    bool successfullyAddedResource = false;
                    foreach (string resourceName in resourceNames)
                    {
                        string resourceNameTrimmed = resourceName.Trim();
                        ProjectUser activityUser = GetUserForActivityResource(resourceNameTrimmed);
                        // Unknown names are logged and skipped without failing the row.
                        if (activityUser == null)
                        {
                            string msg = $"Project user \"{resourceNameTrimmed}\" could not be found and set as activity resource.";
                            Logger.WarnFormat(msg);
                            artefactImportLogEntry.Messages.Add(msg);
                            continue;
                        }
                        activityService.CreateActivityResource(artefact, activityUser.Project.DefaultWorkingTimePerDay, TimeUnit.Hour, activityUser);
                        successfullyAddedResource = true;
                    }

                    // Only when at least one named user was added is the unassigned standard
                    // resource (no project, group or user) removed, so an activity whose names all
                    // failed keeps its default resource.
                    if (successfullyAddedResource)
                    {
                        // if name is in new activity resources, we can remove standard activity resource 
                        // see AP.OBJT-4956
                        ActivityResource standardActivityResource = artefact.ActivityResources.FirstOrDefault(
                            res => res.Project == null && res.ProjectGroup == null && res.ProjectUser == null);
                        if (standardActivityResource != null)
                        {
                            // Its working times are removed first and its Activity link cleared
                            // before the resource itself is removed.
                            foreach (var resourceWorkingTime in standardActivityResource.ActivityResourceWorkingTimes)
                            {
                                resourceWorkingTime.Remove();
                            }

                            standardActivityResource.Activity = null;
                            standardActivityResource.Remove();
                        }
                    }

                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Looks up a user of the context project by login, then e-mail, then full name, taking the
        /// first match of the first criterion that hits; returns null when there is no project
        /// context or no match.
        /// </summary>
        private ProjectUser GetUserForActivityResource(string valueAsString)
        {
            Project contextProject = Session.GetContextOrDefault() as Project;
            if (contextProject == null)
            {
                return null;
            }

            var projectUser = contextProject.ProjectUsers.FirstOrDefault(user => user.User.DatabaseUser.Login == valueAsString)
                       ?? contextProject.ProjectUsers.FirstOrDefault(user => user.User.DatabaseUser.EMail == valueAsString)
                       ?? contextProject.ProjectUsers.FirstOrDefault(user => user.User.DatabaseUser.FullName == valueAsString);

            return projectUser;
        }

        protected override long CalculateWorkloadFromString(string workloadAsString)
        {
            if (string.IsNullOrEmpty(workloadAsString))
            {
                return 0;
            }

            // Digits, '-', '?', '+' and the culture's decimal separator (comma for de-DE, dot
            // otherwise) count as number characters; every other character, spaces included,
            // counts as unit text.
            Regex numbersOnlyRegex = ImportingDataCultureInfo.Equals(CultureInfo.GetCultureInfo("de-DE"))
                ? new Regex(@"[^-?\d+\,]")
                : new Regex(@"[^-?\d+\.]");

            // The unit is all non-number characters joined and trimmed, and the value is the first
            // run of number characters: with de-DE, "2,5 Tag" gives unit "Tag" and value "2,5",
            // parsed as 2.5.
            string workloadUnit = string.Concat(numbersOnlyRegex.Matches(workloadAsString).Cast<Match>().Select(m => m.Value)).Trim();
            string workloadValue = numbersOnlyRegex.Split(workloadAsString).Where(s => !string.IsNullOrEmpty(s)).FirstOrDefault();

            decimal workload = default(decimal);
            string[] splittedWorkload = workloadValue.Split('/');
            decimal parsedValue = decimal.Parse(splittedWorkload[0], ImportingDataCultureInfo);
            for (int i = 1; i < splittedWorkload.Count(); i++)
            {
                decimal divideBy = decimal.Parse(splittedWorkload[i], ImportingDataCultureInfo);
                if (divideBy == decimal.Zero)
                {
                    // in order to not throw a division by zero exception.
                    return 0;
                }
                parsedValue = parsedValue / divideBy;
            }
            workload += parsedValue;

            // Units are compared after ToLower; minutes are divided by 60 and stored as hours, so
            // "90 min" becomes 1.5 ManHours, while an unknown or missing unit keeps the importer's
            // WorkloadUnit.
            WorkloadUnit parsedWorkloadUnit = WorkloadUnit;
            switch (workloadUnit.ToLower())
            {
                case "min.":
                case "fmin":
                case "min":
                case "fmin.":
                    workload /= 60M;
                    parsedWorkloadUnit = WorkloadUnit.ManHours;
                    break;
                case "std.":
                case "fstd.":
                case "fh":
                case "h":
                    parsedWorkloadUnit = WorkloadUnit.ManHours;
                    break;
                case "ftag":
                case "tag":
                case "fd":
                case "d":
                    parsedWorkloadUnit = WorkloadUnit.ManDays;
                    break;
                case "woche":
                case "fw":
                case "fwoche":
                case "w":
                    parsedWorkloadUnit = WorkloadUnit.ManWeeks;
                    break;
                case "monat":
                case "fm":
                case "fmonat":
                case "m":
                    parsedWorkloadUnit = WorkloadUnit.ManMonths;
                    break;
                default:
                    // do nothing, default is already set above
                    break;
            }
            
            // The returned value is used as a tick count: PostArtefactSpecificProperty adds
            // Workload to StartDate through TimeSpan.FromTicks.
            return ConvertToTicks(workload, parsedWorkloadUnit);
        }

        protected override Activity CreateArtefactInstance(RiaSession session, Activity owner)
        {
            // Each imported activity is created as a child of the owner with an empty name.
            return new ActivityService(session).CreateChildActivity(session, owner, string.Empty);
        }

        /// <summary>
        /// Fills in what the imported values did not supply, deciding by which keys valuesFromExcel
        /// contains rather than by the artefact's current values.
        /// </summary>
        protected override void PostArtefactSpecificProperty(RiaSession session, Activity artefact, Dictionary<string, string> valuesFromExcel,
            ref ArtefactImportLogEntry artefactImportLogEntry)
        {
            //durationUnit is always in days for imported activities, see AP.OBJT-3101
            artefact.DurationUnit = TimeUnit.Day;

            // A project context is required; without it this activity's import fails with
            // InvalidOperationException.
            Project contextProject = session.GetContextOrDefault() as Project;

            if (contextProject == null)
            {
                throw new InvalidOperationException("Could not set project for the imported activity.");
            }

            artefact.Project = contextProject;
            // Resources bound to nothing at all (no project, user, group or request) are attached
            // to the project with its default working time per day.
            foreach (ActivityResource activityResource in artefact.ActivityResources)
            {
                if (activityResource.Project == null && activityResource.ProjectUser == null &&
                    activityResource.ProjectGroup == null && activityResource.ResourceRequest == null)
                {
                    activityResource.Project = contextProject;
                    activityResource.PlannedWorkingTime = contextProject.DefaultWorkingTimePerDay;
                }
            }

            if (!valuesFromExcel.ContainsKey(nameof(Activity.StartDate)))
            {
                // Without an imported start, the activity starts with its parent if the parent's
                // start is now or later, otherwise today at the project's working-day start time.
                artefact.StartDate = artefact.Parent != null && artefact.Parent.StartDate >= DateTime.Now
                    ? artefact.Parent.StartDate
                    : DateTime.Now.Date + contextProject.DefaultWorkingDayStartTime.TimeOfDay;

                // With only an end date imported, the start is instead computed backwards from the
                // end; the session is flushed before the scheduling objects are built.
                if (valuesFromExcel.ContainsKey(nameof(Activity.EndDate)))
                {
                    session.Flush();
                    var schedulingHandler = new SchedulingCoreObjectsHandler(session, artefact.Project, artefact);
                    var calculator = new TickPrecisionActivityDateCalculator(schedulingHandler, artefact);
                    artefact.StartDate = calculator.CalculateStartDate(artefact.EndDate);
                }

                artefact.RestrictionDate = artefact.StartDate;
                // Past starts are pinned with MustStartOn; future ones are scheduled as soon as
                // possible.
                artefact.Restriction = artefact.StartDate < DateTime.Now
                    ? ActivityRestrictionKind.MustStartOn
                    : ActivityRestrictionKind.AsSoonAsPossible;
            }

            if (!valuesFromExcel.ContainsKey(nameof(Activity.EndDate)))
            {
                // Without an imported end, the end is start plus the workload ticks when a
                // Workload key exists, else start plus one default working day; an empty Workload
                // value gives zero, so end equals start and the activity becomes a milestone
                // below.
                artefact.EndDate = valuesFromExcel.ContainsKey(nameof(Activity.Workload))
                    ? artefact.StartDate + TimeSpan.FromTicks(artefact.Workload)
                    : artefact.StartDate + TimeSpan.FromTicks(contextProject.DefaultWorkingTimePerDay);

                // This replaces any restriction chosen above: an imported start or a start in the
                // past gives MustStartOn.
                artefact.Restriction = valuesFromExcel.ContainsKey(nameof(Activity.StartDate)) || artefact.StartDate < DateTime.Now
                    ? ActivityRestrictionKind.MustStartOn
                    : ActivityRestrictionKind.AsSoonAsPossible;
            }

            // With a missing or blank workload but both dates imported, the workload is derived
            // from what the resources can work between start and end.
            if (!valuesFromExcel.ContainsKey(nameof(Activity.Workload)) || string.IsNullOrWhiteSpace(valuesFromExcel[nameof(Activity.Workload)]))
            {
                if (valuesFromExcel.ContainsKey(nameof(Activity.StartDate)) && valuesFromExcel.ContainsKey(nameof(Activity.EndDate)))
                {
                    session.Flush();
                    var schedulingHandler = new SchedulingCoreObjectsHandler(session, artefact.Project, artefact);
                    var calculator = new TickPrecisionActivityDateCalculator(schedulingHandler, artefact);
                    artefact.Workload = calculator.CalculatePossibleWorkloadInResourceTicks(artefact.StartDate, artefact.EndDate);
                }
            }

            // Equal start and end mark the activity as a milestone through the project's
            // "Milestone" stereotype.
            if (artefact.StartDate == artefact.EndDate)
            {
                artefact.StereoType = contextProject.GetStereoTypeByName(session, "Milestone");
            }
        }

        protected override void PostImportArtefacts(RiaSession session, IEnumerable<Activity> artefacts, Activity targetOwner)
        {
            SheduleImportedActivities(session, artefacts);
        }
        
        /// <summary>
        /// Requires a project context and does nothing for an empty sequence; one scheduling
        /// handler, built with the first activity, is shared by every calculator and by the final
        /// scheduler.
        /// </summary>
        private static void SheduleImportedActivities(RiaSession session, IEnumerable<Activity> artefacts)
        {
            Project contextProject = session.GetContextOrDefault() as Project;
            if (contextProject == null)
            {
                throw new InvalidOperationException("Could context project for the imported activities.");
            }

            if (!artefacts.Any())
            {
                return;
            }

            var schedulingHandler = new SchedulingCoreObjectsHandler(session, contextProject, artefacts.First());
    
            // Planned working times and workload distribution are computed per activity before the
            // dates of all activities are scheduled together in one pass.
            foreach (Activity activity in artefacts)
            {
                var calculator = new TickPrecisionActivityDateCalculator(schedulingHandler, activity);
                ProjectPlanService.CalculateActivityResourcePlannedWorkingTimes(calculator, activity);
                calculator.DistributeWorkloadToAssignedActivityResources();
            }

            var updater = new ProjectScheduler(schedulingHandler);
            updater.ScheduleActivityDates(artefacts);
        }                
    }
}
