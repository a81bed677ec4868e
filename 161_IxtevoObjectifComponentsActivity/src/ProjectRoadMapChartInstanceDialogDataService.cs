/*
 * Maps a project road map chart instance to and from the data of its edit dialog. CopyFromEntity
 * fills the dialog with portfolio-aware defaults when no instance exists yet, and with the stored
 * settings when one does. CopyToEntity checks that the relative report interval stays inside the
 * DateTime range before writing any field back and saving. CreateEntity attaches a new instance to
 * a package, to an element, or to the instance behind a wrapper.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ProjectRoadMapChartInstanceDialogDataService : EntityViewDataServiceBase<ProjectRoadMapChartInstanceDialogData, ProjectRoadMapChartInstance>
    {
        protected override void CopyFromEntity(RiaSession session, ProjectRoadMapChartInstanceDialogData resultViewData, object parentEntity, ProjectRoadMapChartInstance sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            // IsPortfolio starts false and becomes true only when the owning project's stereotype
            // is Portfolio or derives from it.
            resultViewData.IsPortfolio = false;

            // A null source means a new chart is being created, so the parent supplies the project
            // and the defaults below apply.
            if (sourceEntity == null)
            {
                if (parentEntity.CastToIElement().GetProject().StereoType.IsStereotypeOrSubStereotypeOf("Portfolio"))
                {
                    resultViewData.IsPortfolio = true;

                    // A new chart under a portfolio project also starts with value streams
                    // considered.
                    resultViewData.IsConsiderValueStreamsSelected = true;
                }                
                // Defaults for a new chart are the pipe-separated stereotype names Milestone and
                // Gate, and a relative maximum date of 12 months.
                resultViewData.SelectedStereoTypeNames = "Milestone|Gate";
                resultViewData.ReportMaxDateRelativeIntervalTimeUnit = (long)RelativeIntervalTimeUnit.Month;
                resultViewData.ReportMaxDateRelativeIntervalCount = 12;
            }
            else if ((sourceEntity.Package != null ? sourceEntity.Package.GetProject() : sourceEntity.Instance.Parent.CastToIElement().GetProject()).StereoType.IsStereotypeOrSubStereotypeOf("Portfolio") == true)
            {
                // For an existing chart, the project tested above comes from its package if it has
                // one, and otherwise from the parent of its instance.
                resultViewData.IsPortfolio = true;
            }

            // Stored values replace every default set above, including the interval unit and
            // count.
            if (sourceEntity != null)
            {
                resultViewData.ReportMinDate = sourceEntity.ReportMinDate;
                resultViewData.ReportMaxDate = sourceEntity.ReportMaxDate;
                resultViewData.ReportMaxDateRelativeIntervalTimeUnit = sourceEntity.ReportMaxDateRelativeIntervalTimeUnit;
                resultViewData.ReportMaxDateRelativeIntervalCount = sourceEntity.ReportMaxDateRelativeIntervalCount;
                resultViewData.SelectedStereoTypeNames = sourceEntity.SelectedStereotypeNames;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsConsiderValueStreamsSelected = sourceEntity.IsConsiderValueStreamsSelected;

                if (sourceEntity.Package != null)
                {
                    // The owner id is set only for charts held by a package; a chart under an
                    // element leaves it unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ProjectRoadMapChartInstance targetEntity, ProjectRoadMapChartInstanceDialogData sourceViewData)
        {
            // A chart without a stereotype gets the global one registered for
            // ProjectRoadMapChartInstance.
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectRoadMapChartInstance));
            }

            // Validation runs before any field is written, so a rejected interval leaves the
            // entity unchanged and unsaved.
            this.ValidateReportIntervalCount(sourceViewData);

            targetEntity.ReportMinDate = sourceViewData.ReportMinDate;
            targetEntity.ReportMaxDate = sourceViewData.ReportMaxDate;
            targetEntity.ReportMaxDateRelativeIntervalTimeUnit = sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;
            targetEntity.ReportMaxDateRelativeIntervalCount = sourceViewData.ReportMaxDateRelativeIntervalCount;
            targetEntity.SelectedStereotypeNames = sourceViewData.SelectedStereoTypeNames;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.IsConsiderValueStreamsSelected = sourceViewData.IsConsiderValueStreamsSelected;

            session.SaveOrUpdate(targetEntity);
        }

        protected override ProjectRoadMapChartInstance CreateEntity(RiaSession session, object parentEntity)
        {
            ProjectRoadMapChartInstance entity = null;
            // A package parent owns the chart through Package, and an element parent through
            // Instance.Parent.
            if (parentEntity is IPackage)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new ProjectRoadMapChartInstance(session);
                entity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new ProjectRoadMapChartInstance(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats on its instance; any other parent
                // type returns null.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Checks that ReportMinDate plus the relative interval stays within the DateTime range.
        /// The Add calls return a new value that is discarded, so only their
        /// ArgumentOutOfRangeException matters. Without a minimum date there is nothing to check.
        /// </summary>
        private void ValidateReportIntervalCount(ProjectRoadMapChartInstanceDialogData sourceViewData)
        {
            if (sourceViewData.ReportMinDate.HasValue == false)
            {
                return;
            }

            DateTime relativeMaxDate = sourceViewData.ReportMinDate.Value;

            RelativeIntervalTimeUnit unit = (RelativeIntervalTimeUnit)sourceViewData.ReportMaxDateRelativeIntervalTimeUnit;

            try
            {
                // Units other than these four pass without a check.
                switch (unit)
                {
                    case RelativeIntervalTimeUnit.Day:
                        relativeMaxDate.AddDays(sourceViewData.ReportMaxDateRelativeIntervalCount);
                        break;
                    case RelativeIntervalTimeUnit.Week:
                        // A week counts as seven days, so a count of 3 adds 21 days.
                        relativeMaxDate.AddDays(7 * sourceViewData.ReportMaxDateRelativeIntervalCount);
                        break;
                    case RelativeIntervalTimeUnit.Month:
                        relativeMaxDate.AddMonths((int)sourceViewData.ReportMaxDateRelativeIntervalCount);
                        break;
                    case RelativeIntervalTimeUnit.Year:
                        relativeMaxDate.AddYears((int)sourceViewData.ReportMaxDateRelativeIntervalCount);
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // The range error is rethrown as a general Exception carrying this message key,
                // which also stops CopyToEntity before it writes or saves anything.
                throw new Exception("_MESSAGE_|ProjectChart_Validation_InvalidDateTimeRange");
            }
        }
    }
}
