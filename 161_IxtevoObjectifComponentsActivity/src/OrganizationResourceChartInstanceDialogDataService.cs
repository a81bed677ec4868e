/*
 * Loads and saves the chart settings of an OrganizationResourceChartInstance for its dialog, and
 * creates new instances under a package or element. On reading, a missing instance gets fixed
 * defaults and the parent as owner; an existing one has its chart type, data-point interval,
 * report dates, relative end interval and instance name copied out. On writing, a missing
 * stereotype is first set to the global one for the type, then the relative interval is checked
 * against the minimum date before any chart field is changed, and the entity is saved.
 * ValidateReportIntervalCount only reports failure by throwing; it changes nothing.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using AnalysisCoreConstants = Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
   public class OrganizationResourceChartInstanceDialogDataService : EntityViewDataServiceBase<OrganizationResourceChartInstanceDialogData, OrganizationResourceChartInstance>
   {
      protected override void CopyFromEntity(RiaSession session, OrganizationResourceChartInstanceDialogData resultViewData, object parentEntity, OrganizationResourceChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
      {
         // A new chart starts with chart type 0, data-point interval 2 and a relative end of 12
         // months; ReportMinDate and ReportMaxDate are left unset.
         if (sourceEntity == null)
         {
            resultViewData.ChartType = 0;
            resultViewData.DataPointInterval = 2;
            resultViewData.ReportMaxDateRelativeIntervalTimeUnit = (int)AnalysisCoreConstants.RelativeIntervalTimeUnit.Month;
            resultViewData.ReportMaxDateRelativeIntervalCount = 12;
         }
         if (sourceEntity != null)
         {
            resultViewData.ChartType = sourceEntity.ChartType;
            resultViewData.DataPointInterval = sourceEntity.DataPointInterval;
            resultViewData.ReportMinDate = sourceEntity.ReportMinDate;
            resultViewData.ReportMaxDate = sourceEntity.ReportMaxDate;
            resultViewData.ReportMaxDateRelativeIntervalTimeUnit = sourceEntity.ReportMaxDateRelativeIntervalTimeUnit;
            resultViewData.ReportMaxDateRelativeIntervalCount = sourceEntity.ReportMaxDateRelativeIntervalCount;

            // Name comes from the wrapped Instance, so Instance must be set on every stored chart.
            resultViewData.Name = sourceEntity.Instance.Name;
            if (sourceEntity.Package != null)
            {
               resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
            }

         }
         else if (parentEntity != null)
         {
            // Used only for a new chart, so the dialog knows which parent it will be created
            // under.
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
         }
      }

      protected override void CopyToEntity(RiaSession session, OrganizationResourceChartInstance targetEntity, OrganizationResourceChartInstanceDialogData sourceViewData)
      {
         // The stereotype is set before validation, so it is already assigned on the entity even
         // when validation throws.
         if (targetEntity.StereoType == null)
         {
            targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(OrganizationResourceChartInstance));
         }
         // Validation runs before any chart field is written, so a rejected interval leaves the
         // stored chart settings unchanged.
         ValidateReportIntervalCount(sourceViewData);
         targetEntity.ChartType = sourceViewData.ChartType;
         targetEntity.DataPointInterval = sourceViewData.DataPointInterval;
         targetEntity.ReportMinDate = sourceViewData.ReportMinDate;
         targetEntity.ReportMaxDate = sourceViewData.ReportMaxDate;
         targetEntity.ReportMaxDateRelativeIntervalTimeUnit = sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;
         targetEntity.ReportMaxDateRelativeIntervalCount = sourceViewData.ReportMaxDateRelativeIntervalCount;

         targetEntity.Instance.Name = sourceViewData.Name;
         session.SaveOrUpdate(targetEntity);
      }

      /// <summary>
      /// Checks that ReportMinDate shifted by the relative interval stays within DateTime's range;
      /// the shifted date is discarded and only the exception matters, for example count 3 in weeks
      /// adds 21 days and count 3 in months adds three calendar months.
      /// </summary>
      private void ValidateReportIntervalCount(OrganizationResourceChartInstanceDialogData sourceViewData)
      {
         if (!sourceViewData.ReportMinDate.HasValue)
         {
            // Without a minimum date there is nothing to shift, so any interval passes.
            return;
         }

         DateTime validReportMinDate = sourceViewData.ReportMinDate.Value;
         AnalysisCoreConstants.RelativeIntervalTimeUnit reportMaxDateRelativeIntervalTimeUnit = (AnalysisCoreConstants.RelativeIntervalTimeUnit)sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;

         try
         {
            // A unit value outside these four cases matches no branch and is accepted without a
            // check.
            switch (reportMaxDateRelativeIntervalTimeUnit)
            {
               case AnalysisCoreConstants.RelativeIntervalTimeUnit.Day: 
                  validReportMinDate.AddDays(sourceViewData.ReportMaxDateRelativeIntervalCount);
                  break;

               case AnalysisCoreConstants.RelativeIntervalTimeUnit.Week:
                  validReportMinDate.AddDays(sourceViewData.ReportMaxDateRelativeIntervalCount * 7);
                  break;

               case AnalysisCoreConstants.RelativeIntervalTimeUnit.Month:
                  validReportMinDate.AddMonths((int)sourceViewData.ReportMaxDateRelativeIntervalCount);
                  break;

               case AnalysisCoreConstants.RelativeIntervalTimeUnit.Year:
                  validReportMinDate.AddYears((int)sourceViewData.ReportMaxDateRelativeIntervalCount);
                  break;
            }
         }
         catch (ArgumentOutOfRangeException)
         {
            // The range error is replaced by a general exception whose message is the key string
            // shown, so callers get that key rather than the framework's argument message.
            throw new Exception("_MESSAGE_|OrganizationChart_Validation_InvalidDateTimeRange");
         }
      }

      /// <summary>
      /// A package parent becomes the chart's Package, an element parent becomes its Instance's
      /// Parent, and a wrapper is unwrapped and retried; anything else yields null, and
      /// parentEntity must not be null because the wrapper test calls GetType on it.
      /// </summary>
      protected override OrganizationResourceChartInstance CreateEntity(RiaSession session, object parentEntity)
      {
         OrganizationResourceChartInstance result = null;
         if (parentEntity is IPackage)
         {
            IPackage parentPackage = (IPackage)parentEntity;
            result = new OrganizationResourceChartInstance(session);
            result.Package = parentPackage;
         }
         else if (parentEntity is IElement)
         {
            IElement parentElement = (IElement)parentEntity;
            result = new OrganizationResourceChartInstance(session);
            result.Instance.Parent = parentElement;
         }
         else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
         {
            result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
         }
         return result;
      }
   }
}
