/*
 * Lets the notification settings dialog add dashboard charts and KPIs picked in a selection
 * dialog. The flow is driven by the SelectFromDialogAndProcessCmd base class. QueryDialog builds
 * the selection dialog and gives it a snapshot of the items already chosen. GetFilters supplies
 * browser filters whose negated ElementChildrenContainsAllIdsIn predicates carry the ids of those
 * chosen items. ProcessSelection copies the picks back into the context view model. ModelServiceId
 * and OperationId return fixed identifier strings that the base class consumes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.NotDefined)]
    public class NotificationSettingsDialogAddDashBoardChartCommand : SelectFromDialogAndProcessCmd<NotificationSettingsDialogModel, SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QuerySelectDashBoardChartsOrDashBoardKPIsFromProjects";
            }
        }

        /// <summary>
        /// KPIs are inserted at index 0, and charts go through AddItemsInDashBoardItems, so KPIs
        /// picked here are placed at the front. Because each KPI is put at the front, picking K1
        /// then K2 leaves them in the order K2, K1. DashBoardItemsChanged is raised once after the
        /// loop rather than once per item. The dialog's selection is cleared after it has been
        /// copied. Null is returned, so no view models are passed back.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(NotificationSettingsDialogModel contextViewModel, SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel dialogModel)
        {
            foreach (var selectedDashBoardItem in dialogModel.SelectedDashBoardItems)
            {
                if (selectedDashBoardItem.IsKPI)
                {
                    contextViewModel.InsertItemsInDashBoardItems(0, selectedDashBoardItem);
                }
                else
                {
                    contextViewModel.AddItemsInDashBoardItems(selectedDashBoardItem);
                }
            }

            contextViewModel.DashBoardItemsChanged();

            dialogModel.SelectedDashBoardItems.Clear();

            return null;
        }

        public override void Execute(NotificationSettingsDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Returns four filters, in the order they are added at the end: the type filter, then the
        /// package, organization and project filters.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(NotificationSettingsDialogModel contextViewModel)
        {
            List<Filter> lstFilter = new List<Filter>();

            // Each list is a stereotype name, a question mark, then the EntityId.Id values of the
            // current items of that kind joined by pipes. With charts 5 and 7 and no KPIs,
            // lstDashBoardChart is "DashBoardChart?5|7" and lstDashBoardKPI is "DashBoardKPI?".
            string lstDashBoardChart = string.Format("{0}?{1}", "DashBoardChart", string.Join("|", from view in contextViewModel.DashBoardItems where !view.IsKPI select view.EntityId.Id));

            string lstDashBoardKPI = string.Format("{0}?{1}", "DashBoardKPI", string.Join("|", from view in contextViewModel.DashBoardItems where view.IsKPI select view.EntityId.Id));


            // Packages in any collection. Each predicate joins the one before it through
            // CombinationOperatorToPreviousCondition. The first three predicates ask for a
            // DashBoardChart stereotype in the hierarchy, children that do not contain all chosen
            // chart ids, and no Pattern stereotype. The OR on the fourth starts the same three
            // checks for DashBoardKPI with the KPI id list.
            var templateInstanceDashBoardChartsOnlyColllection = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = new CombinedCondition()
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DashBoardChart" })
                            .AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = lstDashBoardChart, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Pattern", CombinationOperatorToPreviousCondition = Operator.AND, Negate=true})
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DashBoardKPI", CombinationOperatorToPreviousCondition = Operator.OR })
                            .AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = lstDashBoardKPI, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Pattern", CombinationOperatorToPreviousCondition = Operator.AND,Negate=true })
            };

            // Child organizations follow the same chart-then-KPI shape as the package filter. Here
            // each branch starts with a negated IsTemplateOrganization instead of ending with the
            // Pattern check.
            var templateInstanceOrganizationColllection = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CollectionName = "ChildOrganizations",
                Condition = new CombinedCondition()
                            .AddSubCondition(new PredicateCondition { PredicateType = "IsTemplateOrganization", Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DashBoardChart", CombinationOperatorToPreviousCondition = Operator.AND })
                            .AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = lstDashBoardChart, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "IsTemplateOrganization", CombinationOperatorToPreviousCondition = Operator.OR, Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DashBoardKPI", CombinationOperatorToPreviousCondition = Operator.AND })
                            .AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = lstDashBoardKPI, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true })
            };

            // The Projects collection has the same shape as the organization filter, with a
            // negated IsTemplateProject leading each branch.
            var templateInstanceProjectColllection = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "Projects",
                Condition = new CombinedCondition()
                            .AddSubCondition(new PredicateCondition { PredicateType = "IsTemplateProject", Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DashBoardChart", CombinationOperatorToPreviousCondition = Operator.AND })
                            .AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = lstDashBoardChart, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "IsTemplateProject", CombinationOperatorToPreviousCondition = Operator.OR, Negate = true })
                            .AddSubCondition(new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "DashBoardKPI", CombinationOperatorToPreviousCondition = Operator.AND })
                            .AddSubCondition(new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = lstDashBoardKPI, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true })
            };

            // Matches an element of any of four types joined by OR: IPackage, Organization,
            // Project or DashBoard. It has no id or stereotype checks, and it is the only one of
            // the four filters that names DashBoard.
            var toolProjectCollections = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition().AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" })
                .AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", CombinationOperatorToPreviousCondition = Operator.OR })
                .AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", CombinationOperatorToPreviousCondition = Operator.OR })
                .AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard", CombinationOperatorToPreviousCondition = Operator.OR })
            };

            lstFilter.Add(toolProjectCollections);
            lstFilter.Add(templateInstanceDashBoardChartsOnlyColllection);
            lstFilter.Add(templateInstanceOrganizationColllection);
            lstFilter.Add(templateInstanceProjectColllection);

            return lstFilter;
        }

        /// <summary>
        /// ToList gives the dialog its own copy of the current items, so later adds, removes or
        /// moves on the context view model do not change the dialog's list. The dialog also keeps a
        /// reference to the context view model itself.
        /// </summary>
        public override SelectDashBoardChartsOrDashBoardKPIsFromProjectsDialogModel QueryDialog(NotificationSettingsDialogModel contextViewModel)
        {
            var queryDialog = base.QueryDialog(contextViewModel, true);
            queryDialog.DashBoardItemsFilter = contextViewModel.DashBoardItems.ToList();
            queryDialog.NotificationSettingsDialog = contextViewModel;
            return queryDialog;
        }
    }
}
