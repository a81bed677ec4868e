/*
 * Maps organization-performance chart instances to and from their dialog view data, and creates
 * new instances under a package or an element. CopyFromEntity fills the dialog from an existing
 * instance; when there is none, it uses fixed starting values and takes the parent's id as owner.
 * CopyToEntity writes the edited fields back and saves. CreateEntity attaches a new instance to
 * whichever kind of parent it is given, unwrapping domain wrappers first.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class OrganizationPerformanceChartInstanceDialogDataService : EntityViewDataServiceBase<OrganizationPerformanceChartInstanceDialogData, OrganizationPerformanceChartInstance>
    {
        protected override void CopyFromEntity(RiaSession session,
                                               OrganizationPerformanceChartInstanceDialogData resultViewData,
                                               object parentEntity,
                                               OrganizationPerformanceChartInstance sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // With no entity, only these three fields get starting values; the report dates, state
            // lists and name keep whatever the view data held on entry.
            if (sourceEntity == null)
            {
                resultViewData.DataPointInterval = 2;
                resultViewData.ReportMinDateRelativeIntervalCount = 12;
                resultViewData.ReportMinDateRelativeIntervalTimeUnit = 2;
            }

            if (sourceEntity != null)
            {
                resultViewData.DataPointInterval = sourceEntity.DataPointInterval;

                resultViewData.ReportMinDate = sourceEntity.ReportMinDate;

                resultViewData.ReportMaxDate = sourceEntity.ReportMaxDate;

                resultViewData.StatesForCreatedRequirements = sourceEntity.StatesForCreatedRequirements;

                resultViewData.StatesForCompletedRequirements = sourceEntity.StatesForCompletedRequirements;

                // The name lives on the wrapped Instance, not on the chart entity, so Instance
                // must be present here and in CopyToEntity.
                resultViewData.Name = sourceEntity.Instance.Name;

                resultViewData.ReportMinDateRelativeIntervalCount = sourceEntity.ReportMinDateRelativeIntervalCount;

                resultViewData.ReportMinDateRelativeIntervalTimeUnit = sourceEntity.ReportMinDateRelativeIntervalTimeUnit;

                // The owner is the containing package; an instance whose parent is only an element
                // leaves OwnerEntityId unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else
            {
                // A new dialog takes the parent supplied by the caller as its owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session,
                                             OrganizationPerformanceChartInstance targetEntity,
                                             OrganizationPerformanceChartInstanceDialogData sourceViewData)
        {
            // An existing stereotype is kept; only an instance without one gets the global
            // stereotype registered for this entity type.
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(OrganizationPerformanceChartInstance));
            }

            targetEntity.DataPointInterval = sourceViewData.DataPointInterval;

            targetEntity.ReportMinDate = sourceViewData.ReportMinDate;

            targetEntity.ReportMaxDate = sourceViewData.ReportMaxDate;

            targetEntity.StatesForCreatedRequirements = sourceViewData.StatesForCreatedRequirements;

            targetEntity.StatesForCompletedRequirements = sourceViewData.StatesForCompletedRequirements;

            targetEntity.Instance.Name = sourceViewData.Name;

            targetEntity.ReportMinDateRelativeIntervalCount = sourceViewData.ReportMinDateRelativeIntervalCount;

            targetEntity.ReportMinDateRelativeIntervalTimeUnit = sourceViewData.ReportMinDateRelativeIntervalTimeUnit;

            // Runs after every assignment, so the save sees the complete set of edited values.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A parentEntity that is not a package, an element or a domain wrapper yields null;
        /// parentEntity must be non-null, because the last branch calls GetType on it.
        /// </summary>
        protected override OrganizationPerformanceChartInstance CreateEntity(RiaSession session, object parentEntity)
        {
            OrganizationPerformanceChartInstance result = null;

            // The package test comes first, so a parent that is both IPackage and IElement is
            // attached as Package and its Instance.Parent stays unset.
            if (parentEntity is IPackage parentPackage)
            {
                {
                    result = new OrganizationPerformanceChartInstance(session);
                    result.Package = parentPackage;
                }
            }
            else if (parentEntity is IElement parentElement)
            {
                {
                    result = new OrganizationPerformanceChartInstance(session);
                    result.Instance.Parent = parentElement;
                }
            }
            else
            {
                // A wrapper is unwrapped with GetInstance and the call recurses, so a wrapped
                // package or element ends up in one of the branches above.
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                {
                    result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
                }
            }

            return result;
        }
    }
}
