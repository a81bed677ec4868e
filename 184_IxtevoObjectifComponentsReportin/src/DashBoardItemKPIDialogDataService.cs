/*
 * Maps key performance indicator dashboard items between stored DashBoardKPI entities and the
 * dialog's view data. CopyFromEntity first collects the KPI item types the session is allowed to
 * use. It then sets pattern membership and owning-pattern ids from either the parent dashboard or
 * the existing KPI, copies the stored KPI fields, and converts the collected types into view data
 * at the end. CopyToEntity saves the edited fields, and the view-data CreateEntity overload adds
 * the global DashBoardKPI stereotype after base creation.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Data service of <see cref="DashBoardItemKPIDialogData" />.
    /// </summary>
    public class DashBoardItemKPIDialogDataService : EntityViewDataServiceBase<DashBoardItemKPIDialogData, DashBoardKPI>
    {
        protected override void CopyFromEntity(RiaSession session, DashBoardItemKPIDialogData resultViewData, object parentEntity, DashBoardKPI sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Factory items gathered here stay raw until the final QueryViewDataCollection call
            // turns them into view data.
            var dashboardItemList = new List<object>();
            foreach (var dashboardItemFullName in DashBoardItemFactory.AvailableDashboardItemFullNames.ToArray())
            {
                // Keeps resolved KPI items whose availability fits the session: All passes
                // unconditionally, Project needs a current project, and Organization needs a
                // current organization. Example: with only an organization present, an item scoped
                // to Project is skipped.
                if (DashBoardItemFactory.TryGetDashBoardItem(session, dashboardItemFullName, DashBoardItemDetailedType.Undefined, out var dashBoardItem) &&
                    dashBoardItem.DashBoardItemKind == DashBoardItemKind.KeyPerformanceIndicator &&
                    (dashBoardItem.AvailabilityKind == DashBoardItemAvailabilityKind.All ||
                     (session.GetProjectOrDefault() != null && dashBoardItem.AvailabilityKind == DashBoardItemAvailabilityKind.Project) ||
                     (session.GetOrganizationOrDefault() != null && dashBoardItem.AvailabilityKind == DashBoardItemAvailabilityKind.Organization)))
                {
                    dashboardItemList.Add(dashBoardItem);
                }
            }

            // The parent dashboard's element takes precedence over the KPI's own element. With
            // neither available, IsInPattern is left as it was.
            if (parentEntity is DashBoard parentDashBoard)
            {
                resultViewData.IsInPattern = this.CheckIsInPattern(parentDashBoard.Instance);
            }
            else if (sourceEntity != null)
            {
                resultViewData.IsInPattern = this.CheckIsInPattern(sourceEntity.Instance);
            }

            // A new KPI under a dashboard resolves its pattern through the dashboard's element,
            // and an existing KPI resolves it through its own element.
            if (sourceEntity == null && parentEntity is DashBoard parentDashboard)
            {
                var elementWhereIsPlaced = parentDashboard.Instance;
                if (elementWhereIsPlaced != null)
                {
                    var owningPattern = elementWhereIsPlaced.GetOwningPattern();
                    // Both ids are cleared to null when the element has no owning pattern.
                    resultViewData.OwningPatternId = owningPattern != null ? session.GetEntityId(owningPattern) : null;
                    resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;
                }
            }
            else if (sourceEntity != null)
            {
                var owningPattern = sourceEntity.Instance.GetOwningPattern();
                resultViewData.OwningPatternId = owningPattern != null ? session.GetEntityId(owningPattern) : null;
                resultViewData.OwningPatternHierarchicalId = owningPattern != null ? owningPattern.HierarchicalOwnerId : null;
            }

            if (sourceEntity != null)
            {
                // Only one level of recursion is supported by the client, cause it is heavy transaction to load the whole config tree.
                // If we have depth==1, then we retrieve how many childs this object has, so we dont need to load child elements
                if (depth == 1)
                {
                    var childId = session.GetEntityId(sourceEntity);
                    this.GetGrandChildCounts(session, childId);
                }

                // This is the field set that CopyToEntity persists, so values survive a load and
                // save through the dialog.
                resultViewData.DashBoardItemTypeName = sourceEntity.DashBoardItemTypeName;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.ProjectName = sourceEntity.ProjectName;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.KPIConfiguration = sourceEntity.KPIConfiguration;
                resultViewData.GroupId = sourceEntity.GroupId;

                // The context id and name are left unset when the KPI has none.
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = session.GetEntityId(sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                }

                // A KPI placed under an element instead of a dashboard leaves OwnerEntityId unset.
                if (sourceEntity.DashBoard != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.DashBoard);
                }
            }
            else if (parentEntity != null)
            {
                // New KPIs report the dialog's parent as their owner.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }

            resultViewData.AvailableDashBoardItemTypes = session.QueryViewDataCollection<DashBoardItemTypeViewData>(dashboardItemList, depth, filter);
        }

        /// <summary>
        /// Climbs owners recursively and stops with true at the first Pattern owner, or with false
        /// at a null element or a missing owner. The starting element itself is never checked.
        /// </summary>
        private bool CheckIsInPattern(IElement element)
        {
            if (element == null || element.Owner == null)
            {
                return false;
            }

            return element.Owner is Pattern ? true : this.CheckIsInPattern(element.Owner);
        }

        protected override DashBoardKPI CreateEntity(RiaSession session, object parentEntity, DashBoardItemKPIDialogData sourceViewData)
        {
            var entity = base.CreateEntity(session, parentEntity, sourceViewData);
            // Every KPI created through the dialog receives the global DashBoardKPI stereotype on
            // top of base creation.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(DashBoardKPI));
            return entity;
        }

        protected override void CopyToEntity(RiaSession session, DashBoardKPI targetEntity, DashBoardItemKPIDialogData sourceViewData)
        {
            targetEntity.DashBoardItemTypeName = sourceViewData.DashBoardItemTypeName;
            targetEntity.Instance.Name = sourceViewData.Name;
            // The context element is re-resolved by id through the session.
            targetEntity.ContextElement = session.QueryEntity<IElement>(sourceViewData.ContextElementId);
            targetEntity.ProjectName = sourceViewData.ProjectName;
            targetEntity.Position = sourceViewData.Position;
            targetEntity.KPIConfiguration = sourceViewData.KPIConfiguration;
            targetEntity.GroupId = sourceViewData.GroupId;

            // Saves once all the fields are assigned.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A dashboard parent gives the KPI that dashboard, and an element parent becomes the KPI's
        /// Instance.Parent. A domain wrapper is unwrapped and passed through these checks again,
        /// and any other parent returns null.
        /// </summary>
        protected override DashBoardKPI CreateEntity(RiaSession session, object parentEntity)
        {
            DashBoardKPI entity = null;
            if (parentEntity is DashBoard dashBoard)
            {
                // parent is dashboard -> create kpiitem
                entity = new DashBoardKPI(session);
                entity.DashBoard = dashBoard;
            }
            else if (parentEntity is IElement ielem)
            {
                // parent is an element where we place the dashboard item-> create kpiitem
                entity = new DashBoardKPI(session);
                entity.Instance.Parent = ielem;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion lets a wrapped dashboard or element reach the matching branch above.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
