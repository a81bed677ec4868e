/*
 * Maps an organization road map chart instance to and from its dialog view data. Reading fills
 * either defaults for a chart that does not exist yet, or the stored name, activity stereotype
 * names and report date range, plus an owner id taken from the package or the parent. Writing
 * assigns a global stereotype when none is set, checks that the relative interval can be applied
 * to the start date, copies the fields back and saves. CreateEntity attaches a new chart to a
 * package or an element, unwrapping domain entity wrappers first.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class OrganizationRoadMapChartInstanceDialogDataService : EntityViewDataServiceBase<OrganizationRoadMapChartInstanceDialogData, OrganizationRoadMapChartInstance>
    {
        /// <summary>
        /// A null sourceEntity means no chart exists yet; in that case only the defaults and the
        /// parent's id are filled in.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, OrganizationRoadMapChartInstanceDialogData resultViewData, object parentEntity, OrganizationRoadMapChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity == null)
            {
                // Defaults for a new chart are two stereotype names joined by a pipe and a
                // relative end of 12 months.
                resultViewData.SelectedStereoTypeNames = "Milestone|Gate";
                resultViewData.ReportMaxDateRelativeIntervalTimeUnit = (long)RelativeIntervalTimeUnit.Month;
                resultViewData.ReportMaxDateRelativeIntervalCount = 12;
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.SelectedStereoTypeNames = sourceEntity.ActivityStereoTypeName;
                resultViewData.ReportMinDate = sourceEntity.ReportMinDate;
                resultViewData.ReportMaxDate = sourceEntity.ReportMaxDate;
                resultViewData.ReportMaxDateRelativeIntervalTimeUnit = sourceEntity.ReportMaxDateRelativeIntervalTimeUnit;
                resultViewData.ReportMaxDateRelativeIntervalCount = sourceEntity.ReportMaxDateRelativeIntervalCount;

                // The owner id comes only from the package, so a chart parented through an element
                // in CreateEntity leaves OwnerEntityId unset here.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                // For a chart that does not exist yet, the parent supplies the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, OrganizationRoadMapChartInstance targetEntity, OrganizationRoadMapChartInstanceDialogData sourceViewData)
        {
            // Fills the stereotype only when it is missing, so this method never replaces an
            // existing one.
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(OrganizationRoadMapChartInstance));
            }

            // Runs before the name, stereotype names and dates are written, so an invalid interval
            // throws before any of them change.
            ValidateReportIntervalCount(sourceViewData);

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.ActivityStereoTypeName = sourceViewData.SelectedStereoTypeNames;
            targetEntity.ReportMinDate = sourceViewData.ReportMinDate;
            targetEntity.ReportMaxDate = sourceViewData.ReportMaxDate;
            targetEntity.ReportMaxDateRelativeIntervalTimeUnit = sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;
            targetEntity.ReportMaxDateRelativeIntervalCount = sourceViewData.ReportMaxDateRelativeIntervalCount;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Applies the relative interval to the start date and discards the result; the call serves
        /// only to detect ArgumentOutOfRangeException, e.g. a start date near DateTime.MaxValue
        /// plus a count of 20 years is rejected.
        /// </summary>
        private void ValidateReportIntervalCount(OrganizationRoadMapChartInstanceDialogData sourceViewData)
        {
            if(sourceViewData.ReportMinDate == null)
            {
                return; // if the start date is unknown, we can't figure out a potential range error, but we want to check not while in this state
            }
            DateTime startDate = sourceViewData.ReportMinDate.Value;
            // The unit is stored as a long and cast to the enum; any value other than the four
            // handled units falls to default and is not checked.
            var RTUType = (RelativeIntervalTimeUnit)sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;

            try
            {
                switch (RTUType)
                {
                    case RelativeIntervalTimeUnit.Day:
                        startDate.AddDays(sourceViewData.ReportMaxDateRelativeIntervalCount);
                        break;
                    case RelativeIntervalTimeUnit.Week:
                        // A week count becomes days by multiplying by 7, e.g. 3 weeks adds 21
                        // days.
                        startDate.AddDays(sourceViewData.ReportMaxDateRelativeIntervalCount * 7);
                        break;
                    case RelativeIntervalTimeUnit.Month:
                        startDate.AddMonths((int)sourceViewData.ReportMaxDateRelativeIntervalCount);
                        break;
                    case RelativeIntervalTimeUnit.Year:
                        startDate.AddYears((int)sourceViewData.ReportMaxDateRelativeIntervalCount);
                        break;
                    default:
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // The range error is rethrown as a plain Exception whose message is a
                // pipe-prefixed resource key.
                throw new Exception("_MESSAGE_|OrganizationChart_Validation_InvalidDateTimeRange");
            }
        }

        /// <summary>
        /// Returns null when the parent is none of the handled kinds.
        /// </summary>
        protected override OrganizationRoadMapChartInstance CreateEntity(RiaSession session, object parentEntity)
        {
            OrganizationRoadMapChartInstance newEntity = null;
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                newEntity = new OrganizationRoadMapChartInstance(session);
                newEntity.Package = package;
            }
            else if (parentEntity is IElement element)
            {
                newEntity = new OrganizationRoadMapChartInstance(session);
                newEntity.Instance.Parent = element;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recurses with the wrapped instance, so the package and element rules above apply
                // to it.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }
    }
}
