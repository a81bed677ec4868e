/*
 * Maps chart dashboard items between stored DashBoardChart entities and the dialog's view data.
 * CopyFromEntity resolves every chart item type the current session may use, works out whether the
 * chart sits inside a pattern and which pattern owns it, copies the chart's stored fields and any
 * extended configuration, and finally converts the collected item types into view data. Going the
 * other way, CopyToEntity writes the dialog fields back and saves the entity. The view-data
 * CreateEntity overload uses the base creation path and then stamps the chart's global stereotype
 * onto the result.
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
    /// Data service of <see cref="DashBoardItemChartDialogData" />.
    /// </summary>
    public class DashBoardItemChartDialogDataService : EntityViewDataServiceBase<DashBoardItemChartDialogData, DashBoardChart>
    {
        protected override void CopyFromEntity(RiaSession session, DashBoardItemChartDialogData resultViewData, object parentEntity, DashBoardChart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Holds factory items, not view data; they are converted to DashBoardItemTypeViewData
            // only at the end of the method, with the same depth and filter.
            var dashboardItemList = new List<object>();
            // ToArray copies the name list, so the loop walks a snapshot of the factory's names.
            foreach (var dashboardItemFullName in DashBoardItemFactory.AvailableDashboardItemFullNames.ToArray())
            {
                // An item is kept when its name resolves, it is a chart, and its scope fits the
                // session: All always passes, Project only when a project is present, Organization
                // only when an organization is. Example: a session with a project but no
                // organization keeps All and Project charts and drops Organization ones.
                if (DashBoardItemFactory.TryGetDashBoardItem(session, dashboardItemFullName, DashBoardItemDetailedType.Undefined, out var dashBoardItem) &&
                    dashBoardItem.DashBoardItemKind == DashBoardItemKind.Chart &&
                    (dashBoardItem.AvailabilityKind == DashBoardItemAvailabilityKind.All ||
                     (session.GetProjectOrDefault() != null && dashBoardItem.AvailabilityKind == DashBoardItemAvailabilityKind.Project) ||
                     (session.GetOrganizationOrDefault() != null && dashBoardItem.AvailabilityKind == DashBoardItemAvailabilityKind.Organization)))
                {
                    dashboardItemList.Add(dashBoardItem);
                }
            }

            // Uses the dashboard's placement element when a dashboard is the parent, otherwise the
            // chart's own element; if neither applies, IsInPattern keeps its previous value.
            if (parentEntity is DashBoard parentDashBoard)
            {
                resultViewData.IsInPattern = this.CheckIsInPattern(parentDashBoard.Instance);
            }
            else if (sourceEntity != null)
            {
                resultViewData.IsInPattern = this.CheckIsInPattern(sourceEntity.Instance);
            }

            // A new chart under a dashboard takes its owning pattern from the dashboard's element,
            // and an existing chart takes it from its own element. A dashboard without an element
            // leaves both pattern ids untouched.
            if (sourceEntity == null && parentEntity is DashBoard parentDashboard)
            {
                var elementWhereIsPlaced = parentDashboard.Instance;
                if (elementWhereIsPlaced != null)
                {
                    var owningPattern = elementWhereIsPlaced.GetOwningPattern();
                    // Both ids are set to null when no owning pattern exists, instead of keeping
                    // earlier values.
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
                // Filled only when the stored type name resolves to an item that declares extended
                // configuration; the item turns the raw ChartConfiguration into a configuration
                // value and display text. Otherwise the three extended fields are not set here.
                if (DashBoardItemFactory.TryGetDashBoardItem(session, sourceEntity.DashBoardItemTypeName, DashBoardItemDetailedType.Undefined, out var dashBoardItem) && dashBoardItem.HasExtendedConfiguration)
                {
                    dashBoardItem.GetExtendedConfigurationData(session, sourceEntity.ChartConfiguration, out var extendedConfig, out var extendedConfigName);
                    resultViewData.HasExtendedConfiguration = true;
                    resultViewData.ExtendedConfiguration = extendedConfig;
                    resultViewData.ExtendedConfigurationDisplayText = extendedConfigName;
                }

                // Only one level of recursion is supported by the client, cause it is heavy transaction to load the whole config tree.
                // If we have depth==1, then we retrieve how many childs this object has, so we dont need to load child elements
                if (depth == 1)
                {
                    var childId = session.GetEntityId(sourceEntity);
                    this.GetGrandChildCounts(session, childId);
                }

                // These are the same fields that CopyToEntity writes back, so opening and saving
                // the dialog round-trips them.
                resultViewData.DashBoardItemTypeName = sourceEntity.DashBoardItemTypeName;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.ShowChartLabels = sourceEntity.ShowChartLabels;
                resultViewData.ProjectName = sourceEntity.ProjectName;
                resultViewData.Position = sourceEntity.Position;
                resultViewData.ChartConfiguration = sourceEntity.ChartConfiguration;
                resultViewData.GroupId = sourceEntity.GroupId;

                // Without a context element, its id and name stay unset.
                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = session.GetEntityId(sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                }

                // A chart placed directly on an element has no dashboard, so OwnerEntityId stays
                // unset in that case.
                if (sourceEntity.DashBoard != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.DashBoard);
                }
            }
            else if (parentEntity != null)
            {
                // For a chart not yet created, the owner is the parent the dialog was opened for.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }

            resultViewData.AvailableDashBoardItemTypes = session.QueryViewDataCollection<DashBoardItemTypeViewData>(dashboardItemList, depth, filter);
        }

        /// <summary>
        /// Recurses up the Owner chain and returns true at the first Pattern owner, or false when
        /// the chain ends or the element is null. Only owners are tested, not the element itself.
        /// Example: element, then folder, then Pattern returns true on the second step.
        /// </summary>
        private bool CheckIsInPattern(IElement element)
        {
            if (element == null || element.Owner == null)
            {
                return false;
            }

            return element.Owner is Pattern ? true : this.CheckIsInPattern(element.Owner);
        }

        protected override DashBoardChart CreateEntity(RiaSession session, object parentEntity, DashBoardItemChartDialogData sourceViewData)
        {
            var entity = base.CreateEntity(session, parentEntity, sourceViewData);
            // The stereotype is applied after base creation, so every chart created from the
            // dialog carries the global DashBoardChart stereotype.
            entity.StereoType = session.GetGlobalStereoTypeByType(typeof(DashBoardChart));
            return entity;
        }

        protected override void CopyToEntity(RiaSession session, DashBoardChart targetEntity, DashBoardItemChartDialogData sourceViewData)
        {
            targetEntity.DashBoardItemTypeName = sourceViewData.DashBoardItemTypeName;
            targetEntity.Instance.Name = sourceViewData.Name;
            // The context element is looked up again through the session by id rather than taken
            // from the view data directly.
            targetEntity.ContextElement = session.QueryEntity<IElement>(sourceViewData.ContextElementId);
            targetEntity.ShowChartLabels = sourceViewData.ShowChartLabels;
            targetEntity.ProjectName = sourceViewData.ProjectName;
            targetEntity.Position = sourceViewData.Position;
            targetEntity.ChartConfiguration = sourceViewData.ChartConfiguration;
            targetEntity.GroupId = sourceViewData.GroupId;

            // Saves only after every field has been assigned.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A dashboard parent links the chart to that dashboard, and an element parent places the
        /// chart under that element. A wrapper is unwrapped and handled by these same checks again.
        /// Any other parent yields null.
        /// </summary>
        protected override DashBoardChart CreateEntity(RiaSession session, object parentEntity)
        {
            DashBoardChart entity = null;
            if (parentEntity is DashBoard dashBoard)
            {
                // parent is dashboard -> create chartitem
                entity = new DashBoardChart(session);
                entity.DashBoard = dashBoard;
            }
            else if (parentEntity is IElement ielem)
            {
                // parent is an element where we place the dashboard item-> create chartitem
                entity = new DashBoardChart(session);
                entity.Instance.Parent = ielem;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursing on the wrapped instance lets nested wrappers unwrap step by step until
                // a dashboard or element is reached.
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
