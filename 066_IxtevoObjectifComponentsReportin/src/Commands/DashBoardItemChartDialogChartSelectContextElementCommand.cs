/*
 * Lets a user pick the context element of a dashboard chart item through a browser dialog. Execute
 * asks QueryDialogModel for a dialog. That method chooses a browser operation and a filter set
 * from whether the chart sits in an organization or portfolio and from its target entity kind,
 * runs the operation, and pre-expands the browser. For either handled dialog type, the dialog is
 * then shown. On confirm, ProcessSelection writes the chosen element's id and name, plus a project
 * prefix for the projects variant, into the chart model. The dialog is removed from the view model
 * factory however showing it ends. Filters are composed fresh on each call from property getters
 * and helpers that build type, stereotype and hierarchy predicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Registered as a command on DashBoardItemChartDialogModel with position 1200 and a Write
    /// access requirement, although the element-or-activity dialog it opens is set to Read in
    /// ProceedSelection.
    /// </summary>
    [CommandPositionAttribute(1200)]
    [CommandRequiredAccessRightAttribute(RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class DashBoardItemChartDialogChartSelectContextElementCommand : RiaFramework.RiaViewModel.Commands.ViewModelCommand<DashBoardItemChartDialogModel>
    {
        #region Defines the selecting command

        private const string SETTING_KEY = "DashBoardItemChartDialogSelectContextElementSetting";
        /// <summary>
        /// Service id that QueryDialogModel passes to ViewModelService.ExecuteOperation, together
        /// with one of the two operation ids below.
        /// </summary>
        private const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// The two browser operations. QueryDialogModel picks the FromProjects one for every listed
        /// kind inside an organization or portfolio, and mostly the plain one otherwise.
        /// </summary>
        private const string OperationIdForSelectElementOrActivity = "QueryBrowserForSelectElementOrActivity";
        private const string OperationIdForSelectElementOrActivityFromProjects = "QueryBrowserForSelectElementOrActivityFromProjects";

        /// <summary>
        /// The dialog is built and pre-expanded before it is shown. The two type checks are
        /// separate ifs, so a result of neither type is never shown here.
        /// </summary>
        public override void Execute(DashBoardItemChartDialogModel contextViewModel, object contextView)
        {
            ViewModel dialogViewModel = this.QueryDialogModel(contextViewModel);

            if (dialogViewModel is SelectElementOrActivityDialogModel selectElementOrActivityDialogViewModel)
            {
                this.ProceedSelection(selectElementOrActivityDialogViewModel, contextViewModel, contextView);
            }

            if (dialogViewModel is SelectElementOrActivityFromProjectsDialogModel selectElementOrActivityFromProjectsDialogViewModel)
            {
                this.ProceedSelection(selectElementOrActivityFromProjectsDialogViewModel, contextViewModel, contextView);
            }
        }

        /// <summary>
        /// Shows the element-or-activity dialog. A confirmed dialog updates the chart model and a
        /// cancelled one goes to OnCancelDialog. The finally block removes the dialog from the
        /// factory on every path, including an exception from ShowDialog or ProcessSelection.
        /// </summary>
        private void ProceedSelection(SelectElementOrActivityDialogModel dialogViewModel, DashBoardItemChartDialogModel contextViewModel, object contextView)
        {
            // The browser requires only Read access while shown; the projects overload below does
            // not set this.
            dialogViewModel.RequiredAccessKind = RiaFramework.RiaAccessScopes.AccessKind.Read;
            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
                {
                    this.ProcessSelection(contextViewModel, dialogViewModel);
                }
                else
                {
                    this.OnCancelDialog(contextViewModel, dialogViewModel);
                }
            }
            finally
            {
                this.OnDisposeDialog(dialogViewModel);
            }
        }

        /// <summary>
        /// Same show, process, cancel and dispose sequence as the overload above, for the projects
        /// browser, without changing RequiredAccessKind.
        /// </summary>
        private void ProceedSelection(SelectElementOrActivityFromProjectsDialogModel dialogViewModel, DashBoardItemChartDialogModel contextViewModel, object contextView)
        {
            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
                {
                    this.ProcessSelection(contextViewModel, dialogViewModel);
                }
                else
                {
                    this.OnCancelDialog(contextViewModel, dialogViewModel);
                }
            }
            finally
            {
                this.OnDisposeDialog(dialogViewModel);
            }
        }

        /// <summary>
        /// Applies the choice from the element-or-activity dialog to the chart model. No selection
        /// clears the context element to a null id and an empty name. The result is an empty
        /// sequence on every path.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(DashBoardItemChartDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                var selectedElement = dialogModel.SelectedElement;

                // Runs before any change to the chart model, with the element's entity id and the
                // chart item's type name.
                DashboardTypeService.CheckEntityTypeId(selectedElement.EntityId, contextViewModel.DashBoardItemTypeName);

                // Choosing the element already in context returns without calling
                // SetContextElement again. The comparison uses EqualsIgnoreVersion, so another
                // version of the same entity counts as equal. A null current id skips this check.
                if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(selectedElement.EntityId))
                {
                    return Enumerable.Empty<ViewModel>();
                }

                // The name comes from GetSelectedElementName, which falls back to the element's Id
                // when no name is found.
                contextViewModel.SetContextElement(selectedElement.EntityId, this.GetSelectedElementName(selectedElement));
            }
            else
            {
                contextViewModel.SetContextElement(null, string.Empty);
            }

            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Works like the overload above, and also writes a project prefix when the selected
        /// element sits under a project node of the projects browser.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(DashBoardItemChartDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                var selectedElement = dialogModel.SelectedElement;

                DashboardTypeService.CheckEntityTypeId(selectedElement.EntityId, contextViewModel.DashBoardItemTypeName);

                // Returning here also leaves ProjectName as it was.
                if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(selectedElement.EntityId))
                {
                    return Enumerable.Empty<ViewModel>();
                }

                contextViewModel.SetContextElement(selectedElement.EntityId, this.GetSelectedElementName(selectedElement));

                // GetProjectName walks up from the selected element's parents; an element with no
                // project ancestor yields an empty string.
                var projectName = this.GetProjectName(selectedElement);

                // ProjectName changes only when a project name was found, so an empty name keeps
                // the previous prefix, and the else branch below does not touch ProjectName
                // itself. Example: a parent project named Alpha gives ProjectName "Alpha : ".
                if (!string.IsNullOrEmpty(projectName))
                {
                    contextViewModel.ProjectName = $"{projectName} : ";
                }
            }
            else
            {
                contextViewModel.SetContextElement(null, string.Empty);
            }

            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Variant for a plain select-element dialog. Unlike the two above, it has no same-element
        /// check, so SetContextElement runs for every non-null selection, and it sets no project
        /// prefix.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(DashBoardItemChartDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                var selectedElement = dialogModel.SelectedElement;

                DashboardTypeService.CheckEntityTypeId(selectedElement.EntityId, contextViewModel.DashBoardItemTypeName);

                contextViewModel.SetContextElement(selectedElement.EntityId, this.GetSelectedElementName(selectedElement));
            }
            else
            {
                contextViewModel.SetContextElement(null, string.Empty);
            }

            return Enumerable.Empty<ViewModel>();
        }

        /// <summary>
        /// Builds the browser dialog in order: input view models and filters, then the operation
        /// id, then the browser service call, then SetupDialog. Inputs and filters depend on the
        /// same organization, portfolio and target-kind values as the operation. On success the
        /// caller owns the returned dialog and must dispose it through OnDisposeDialog.
        /// </summary>
        public ViewModel QueryDialogModel(DashBoardItemChartDialogModel contextViewModel)
        {
            // GetInputViewModels is an iterator, so the query-info model inside it is created only
            // when the browser service enumerates the sequence.
            var inputViewModels = this.GetInputViewModels(contextViewModel);
            // GetFilters throws for a target kind it has no case for, so such a kind stops here
            // before any operation is chosen or run.
            var filters = this.GetFilters(contextViewModel);
            // No referencing view models are passed to the browser operation.
            IEnumerable<ViewModel> referencingViewModels = Enumerable.Empty<ViewModel>();

            // A target kind with no case in either switch leaves the operation as the empty
            // string.
            var operation = string.Empty;

            // Inside an organization or portfolio, every listed kind uses the projects browser.
            if (contextViewModel.IsInOrganization || contextViewModel.IsInPortfolio)
            {
                switch (contextViewModel.TargetContextElementEntityTypeId)
                {
                    case Enumeration.TargetContextElementEntityTypeKind.Activity:
                    case Enumeration.TargetContextElementEntityTypeKind.ActivityOrPackage:
                        operation = OperationIdForSelectElementOrActivityFromProjects;
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.Organization:
                        operation = OperationIdForSelectElementOrActivityFromProjects;
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.Project:
                        operation = OperationIdForSelectElementOrActivityFromProjects;
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.CumulativeFlowDiagram:
                        operation = OperationIdForSelectElementOrActivityFromProjects;
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.ElementOrActivity:
                        operation = OperationIdForSelectElementOrActivityFromProjects;
                        break;
                }
            }
            else
            {
                // Outside an organization or portfolio, only Organization and, under a condition,
                // Project use the projects browser.
                switch (contextViewModel.TargetContextElementEntityTypeId)
                {
                    case Enumeration.TargetContextElementEntityTypeKind.Activity:
                    case Enumeration.TargetContextElementEntityTypeKind.ActivityOrPackage:
                        operation = OperationIdForSelectElementOrActivity;
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.Organization:
                        operation = OperationIdForSelectElementOrActivityFromProjects;
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.Project:
                        // Project uses the projects browser only for the project resource workload
                        // chart item type while the workspace's current context is a portfolio.
                        // Any other item type, or that type in another context, gets the plain
                        // browser.
                        if (contextViewModel.DashBoardItemTypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ProjectResourceWorkloadChartItem"
                            && WorkspaceService.CurrentContextIsPortfolio())
                        {
                            operation = OperationIdForSelectElementOrActivityFromProjects;
                        }
                        else
                        {
                            operation = OperationIdForSelectElementOrActivity;
                        }
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.CumulativeFlowDiagram:
                        operation = OperationIdForSelectElementOrActivity;
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.ElementOrActivity:
                        operation = OperationIdForSelectElementOrActivity;
                        break;
                }
            }

            // The concrete type of the returned ViewModel decides which SetupDialog overload runs
            // below.
            var dialogModel = ViewModelService.ExecuteOperation(BrowserServiceId, operation, contextViewModel, inputViewModels, filters, referencingViewModels);

            // If SetupDialog throws, the dialog is removed from the factory before the exception
            // is rethrown, so the caller never receives a dialog from a failed setup.
            try
            {
                // The two checks are independent; a dialog of neither type is returned without any
                // setup.
                if (dialogModel is SelectElementOrActivityDialogModel selectElementOrActivityDialogModel)
                {
                    this.SetupDialog(contextViewModel, dialogModel as SelectElementOrActivityDialogModel);
                }

                if (dialogModel is SelectElementOrActivityFromProjectsDialogModel selectElementOrActivityFromProjectsDialogModel)
                {
                    this.SetupDialog(contextViewModel, dialogModel as SelectElementOrActivityFromProjectsDialogModel);
                }

                return dialogModel;
            }
            catch
            {
                this.OnDisposeDialog(dialogModel);
                throw;
            }
        }

        /// <summary>
        /// Empty, so cancelling the dialog leaves the chart model's context element and ProjectName
        /// unchanged.
        /// </summary>
        public void OnCancelDialog(ViewModel contextViewModel, ViewModel dialogModel)
        {
        }

        /// <summary>
        /// Starts at the given model's parent, not the model itself, and stops at the first
        /// ancestor that is a projects-browser project node. Returns an empty string when there is
        /// no such ancestor or its Name is null, so callers can test with string.IsNullOrEmpty.
        /// </summary>
        private string GetProjectName(ViewModel contextViewModel)
        {
            SelectElementOrActivityFromProjectsProjectViewModel selectElementOrActivityFromProjectsProjectViewModel = null;

            for (var parent = contextViewModel.ParentViewModel; parent != null; parent = parent.ParentViewModel)
            {
                selectElementOrActivityFromProjectsProjectViewModel = parent as SelectElementOrActivityFromProjectsProjectViewModel;
                if (selectElementOrActivityFromProjectsProjectViewModel != null)
                {
                    break;
                }
            }

            if (selectElementOrActivityFromProjectsProjectViewModel == null)
            {
                return string.Empty;
            }

            return selectElementOrActivityFromProjectsProjectViewModel.Name ?? string.Empty;
        }

        private string GetSelectedElementName(ViewModel selectedElement)
        {
            // Uses the element's Id when TryGetName gives null.
            return selectedElement.TryGetName() ?? selectedElement.Id;
        }

        /// <summary>
        /// Called from both ProceedSelection finally blocks and from the catch in QueryDialogModel.
        /// A dialog of either handled type is therefore removed whether the command completes, is
        /// cancelled or throws.
        /// </summary>
        public void OnDisposeDialog(ViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        /// <summary>
        /// Chooses where the projects browser opens: the preloaded entity first, then the
        /// workspace's active project, then its active organization, and nowhere if none is set.
        /// The active project wins when both a project and an organization are active.
        /// GetActiveProject is called twice, once to test and once to read EntityId.
        /// </summary>
        private void SetupDialog(DashBoardItemChartDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // Does not trigger expanding with subitems, even if the condition matches.
            if (dialogModel.PreloadedEntityId != null)
            {
                CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
            else if (WorkspaceService.GetActiveProject() != null)
            {
                CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, WorkspaceService.GetActiveProject().EntityId);
            }
            else if (WorkspaceService.GetActiveOrganization() != null)
            {
                CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, WorkspaceService.GetActiveOrganization().EntityId);
            }
        }

        /// <summary>
        /// The plain browser is expanded only to a preloaded entity. Without one it opens
        /// unexpanded, and the workspace's active project or organization is not consulted.
        /// </summary>
        private void SetupDialog(DashBoardItemChartDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }
        #endregion

        #region Filter

        /// <summary>
        /// Yields two inputs for the browser operation in this order: a fresh query-info model,
        /// then the chart model itself. As an iterator it runs lazily, and each enumeration builds
        /// and initialises a new query-info model.
        /// </summary>
        private IEnumerable<ViewModel> GetInputViewModels(DashBoardItemChartDialogModel contextViewModel)
        {
            var queryBrowserInfoModel = new QueryBrowserInfoModel();
            // The chart's current context element becomes the preloaded entity, and
            // LoadPreloadedEntityChildren also requests its children. A null context element
            // passes through as null.
            queryBrowserInfoModel.PreLoadedEntityId = contextViewModel.ContextElementId;
            queryBrowserInfoModel.LoadPreloadedEntityChildren = true;

            // InitNew runs after both properties are set and before the model is yielded.
            queryBrowserInfoModel.InitNew(null);

            yield return queryBrowserInfoModel;

            yield return contextViewModel;
        }

        /// <summary>
        /// Maps organization or portfolio membership and the target kind to a filter builder. The
        /// first branch has cases for six kinds. The second has no Organization case, so that
        /// combination reaches the exception below.
        /// </summary>
        private IEnumerable<Filter> GetFilters(DashBoardItemChartDialogModel contextViewModel)
        {
            IEnumerable<Filter> filter = null;
            if (contextViewModel.IsInOrganization || contextViewModel.IsInPortfolio)
            {
                switch (contextViewModel.TargetContextElementEntityTypeId)
                {
                    case Enumeration.TargetContextElementEntityTypeKind.Activity:
                        filter = this.GetFiltersForActivitiesFromProjects(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.ActivityOrPackage:
                        filter = this.GetFiltersForActivitiesOrPackagesFromProjects(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.Organization:
                        filter = this.GetFilterForOrganizationInOrganization(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.Project:
                        filter = this.GetFilterForProjectsInOrganization(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.ElementOrActivity:
                        filter = this.GetFiltersForElementOrActivity(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.CumulativeFlowDiagram:
                        filter = this.GetFiltersForCumulativeFlowDiagram(contextViewModel);
                        break;
                }
            }
            else
            {
                switch (contextViewModel.TargetContextElementEntityTypeId)
                {
                    case Enumeration.TargetContextElementEntityTypeKind.Activity:
                        filter = this.GetFiltersForOnlyActivity(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.ActivityOrPackage:
                        filter = this.GetFiltersForActivitiesOrPackages(contextViewModel);
                        break;
                    // Outside an organization or portfolio, Project always uses the workload-chart
                    // filters whatever the chart item type. Inside one,
                    // GetFilterForProjectsInOrganization decides by type name.
                    case Enumeration.TargetContextElementEntityTypeKind.Project:
                        filter = this.GetFiltersForProjectResourceWorkloadChart(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.ElementOrActivity:
                        filter = this.GetFiltersForElementOrActivity(contextViewModel);
                        break;
                    case Enumeration.TargetContextElementEntityTypeKind.CumulativeFlowDiagram:
                        filter = this.GetFiltersForCumulativeFlowDiagram(contextViewModel);
                        break;
                }
            }

            // Any unmatched kind leaves filter null and fails here with a general Exception.
            if (filter == null)
            {
                throw new Exception("Could not resolve filter");
            }

            return filter;
        }

        /// <summary>
        /// The organization performance chart item type gets its stereotype filter; every other
        /// item type gets the organization-only filters.
        /// </summary>
        private IEnumerable<Filter> GetFilterForOrganizationInOrganization(DashBoardItemChartDialogModel contextViewModel)
        {
            IEnumerable<Filter> filter = null;
            if (contextViewModel.DashBoardItemTypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardItems.OrganizationPerformanceChartItem")
            {
                filter = this.GetFilterForOrganizationPerformance(contextViewModel);
            }
            else
            {
                filter = this.GetFiltersForOnlyOrg(contextViewModel);
            }

            if (filter == null)
            {
                throw new ArgumentNullException("Filter");
            }

            return filter;
        }

        /// <summary>
        /// The workload chart item type gets GetFiltersForProjectResourceWorkloadChart, which
        /// already adds the portfolio filter itself. Other types get projects-only filters, plus
        /// the portfolio filter when in a portfolio. Either way, the portfolio filter is added
        /// once.
        /// </summary>
        private IEnumerable<Filter> GetFilterForProjectsInOrganization(DashBoardItemChartDialogModel contextViewModel)
        {
            // Declared as List so Add can be used, which is why the workload and projects-only
            // helpers return List rather than IEnumerable.
            List<Filter> filter = null;
            if (contextViewModel.DashBoardItemTypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ProjectResourceWorkloadChartItem")
            {
                filter = this.GetFiltersForProjectResourceWorkloadChart(contextViewModel);
            }
            else
            {
                filter = this.GetFiltersForOnlyProjects(contextViewModel);
                if (contextViewModel.IsInPortfolio)
                {
                    filter.Add(this.ProjectIsInCurrentPortfolioFilter);
                }
            }

            if (filter == null)
            {
                throw new ArgumentNullException("Filter");
            }

            return filter;
        }

        /// <summary>
        /// Activity filters outside an organization or portfolio: the activity stereotype, a type
        /// check for package, pattern or activity, and the not-pattern-or-parent check. Unlike the
        /// projects variant, it adds no template filters.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForOnlyActivity(DashBoardItemChartDialogModel contextViewModel)
        {
            var filters = new List<Filter>
            {
                this.ActivityFilter, this.GetActivityWithPatternActivityFilter(), this.GetIsParentOrNotPatternFilter(contextViewModel)
            };

            // Packages are excluded unless the chart belongs to a pattern.
            if (!contextViewModel.IsInPattern)
            {
                filters.Add(this.NoPackagesFilter);
            }

            return filters;
        }

        /// <summary>
        /// Same last two filters as GetFiltersForOnlyActivity, with the activity-or-package
        /// stereotype check first and no package exclusion, returned as a fixed array.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForActivitiesOrPackages(DashBoardItemChartDialogModel contextViewModel)
        {
            return new[]
            {
                this.ActivityOrPackageFilter, this.GetActivityWithPatternActivityFilter(), this.GetIsParentOrNotPatternFilter(contextViewModel)
            };
        }

        /// <summary>
        /// The base filter accepts elements whose hierarchy carries the workload chart stereotype,
        /// and excludes activities. It adds template filters, plus the portfolio filter in a
        /// portfolio. Without an owning pattern, that list is the result. With one, the base
        /// condition also accepts Pattern elements, and an AND filter is appended: in the pattern's
        /// parent hierarchy, or in its child hierarchy, or stereotyped and not a pattern.
        /// </summary>
        private List<Filter> GetFiltersForProjectResourceWorkloadChart(DashBoardItemChartDialogModel contextViewModel)
        {
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype", Param = "ProjectResourceWorkloadChartInstance"
            });

            var projectResourceWorkloadFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = combinedCondition
            };

            var filters = new List<Filter> { projectResourceWorkloadFilter, this.NoActivityFilter };

            // Template filters come after the two base filters and before the portfolio filter in
            // the list.
            DashBoardCommandContextElementService.AddTemplateFilters(filters, true);

            if (contextViewModel.IsInPortfolio)
            {
                filters.Add(this.ProjectIsInCurrentPortfolioFilter);
            }

            // OwningPatternHierarchicalId and OwningPatternId.Id are read below only when an
            // owning pattern is set.
            if (contextViewModel.OwningPatternId == null)
            {
                return filters;
            }

            // Extends combinedCondition, the condition already given to the first filter, with an
            // OR on the Pattern type.
            combinedCondition.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
            });

            // Joined by AND to the previous condition; its own sub-conditions are joined by OR,
            // the last being the nested stereotype-and-not-pattern group.
            var patternHierarchyCondition = new CombinedCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };
            patternHierarchyCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsInParentHierarchyOf", Param = contextViewModel.OwningPatternHierarchicalId
            });
            patternHierarchyCondition.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
                PredicateType = "IsInChildHierarchyOf",
                Param = contextViewModel.OwningPatternId.Id
            });

            // Matches elements that carry the stereotype but are not themselves patterns,
            // OR-joined to the two hierarchy checks.
            var stereotypeNotPatternCondition = new CombinedCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR
            };
            stereotypeNotPatternCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "ProjectResourceWorkloadChartInstance"
            });
            stereotypeNotPatternCondition.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.AND,
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                Negate = true,
            });
            patternHierarchyCondition.AddSubCondition(stereotypeNotPatternCondition);

            filters.Add(new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = patternHierarchyCondition
            });

            return filters;
        }

        /// <summary>
        /// Accepts any IElement, plus template filters. In a portfolio it also limits projects to
        /// the current portfolio and applies ElementIsInProject to packages. GetFilters uses it for
        /// ElementOrActivity in both branches.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForElementOrActivity(DashBoardItemChartDialogModel contextViewModel)
        {
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"
            });

            var filter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = combinedCondition
            };

            var filters = new List<Filter> { filter };

            DashBoardCommandContextElementService.AddTemplateFilters(filters, true);

            if (contextViewModel.IsInPortfolio)
            {
                filters.Add(this.ProjectIsInCurrentPortfolioFilter);
                filters.Add(this.NoOrgPackagesFilter);
            }

            return filters;
        }

        /// <summary>
        /// Same structure as GetFiltersForProjectResourceWorkloadChart; the two differ in the
        /// stereotype name, used in both the base filter and the nested group, and in returning
        /// IEnumerable.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForCumulativeFlowDiagram(DashBoardItemChartDialogModel contextViewModel)
        {
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype", Param = "CumulativeFlowDiagram"
            });

            var cumulativeFlowDiagramFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = combinedCondition
            };

            var filters = new List<Filter> { cumulativeFlowDiagramFilter, this.NoActivityFilter };

            DashBoardCommandContextElementService.AddTemplateFilters(filters, true);

            if (contextViewModel.IsInPortfolio)
            {
                filters.Add(this.ProjectIsInCurrentPortfolioFilter);
            }

            // Without an owning pattern, the filters stop here. With one, the base condition and
            // an extra hierarchy filter are extended exactly as in the workload chart method.
            if (contextViewModel.OwningPatternId == null)
            {
                return filters;
            }

            combinedCondition.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
            });

            var patternHierarchyCondition = new CombinedCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.AND
            };
            patternHierarchyCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsInParentHierarchyOf", Param = contextViewModel.OwningPatternHierarchicalId
            });
            patternHierarchyCondition.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
                PredicateType = "IsInChildHierarchyOf",
                Param = contextViewModel.OwningPatternId.Id
            });

            var stereotypeNotPatternCondition = new CombinedCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR
            };
            stereotypeNotPatternCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "CumulativeFlowDiagram"
            });
            stereotypeNotPatternCondition.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.AND,
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                Negate = true,
            });
            patternHierarchyCondition.AddSubCondition(stereotypeNotPatternCondition);

            filters.Add(new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*", Condition = patternHierarchyCondition
            });

            return filters;
        }

        /// <summary>
        /// Excludes projects and accepts elements whose hierarchy has the organization performance
        /// chart stereotype. Template filters are added with a third argument of false, the same
        /// call form as GetFiltersForOnlyOrg; the project-oriented builders use the two-argument
        /// form.
        /// </summary>
        private IEnumerable<Filter> GetFilterForOrganizationPerformance(DashBoardItemChartDialogModel contextViewModel)
        {
            var filter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "OrganizationPerformanceChartInstance" }
            };
            var filters = new List<Filter> { this.NoProjectsFilter, filter };

            DashBoardCommandContextElementService.AddTemplateFilters(filters, true, false);

            return filters;
        }

        /// <summary>
        /// Organization-only filters exclude projects and packages, and add template filters in the
        /// three-argument form.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForOnlyOrg(DashBoardItemChartDialogModel contextViewModel)
        {
            var filters = new List<Filter> { this.NoProjectsFilter, this.NoPackagesFilter };

            DashBoardCommandContextElementService.AddTemplateFilters(filters, true, false);

            return filters;
        }

        /// <summary>
        /// Projects-only filters exclude activities and packages, and add template filters. It
        /// returns List so GetFilterForProjectsInOrganization can append the portfolio filter.
        /// </summary>
        private List<Filter> GetFiltersForOnlyProjects(DashBoardItemChartDialogModel contextViewModel)
        {
            var filters = new List<Filter> { this.NoActivityFilter, this.NoPackagesFilter };

            DashBoardCommandContextElementService.AddTemplateFilters(filters, true);

            return filters;
        }

        /// <summary>
        /// Activity filters inside an organization or portfolio: the activity stereotype, template
        /// filters, package exclusion unless in a pattern, and the portfolio filter in a portfolio.
        /// It omits the pattern-type and parent checks that GetFiltersForOnlyActivity uses.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForActivitiesFromProjects(DashBoardItemChartDialogModel contextViewModel)
        {
            var filters = new List<Filter>
            {
                this.ActivityFilter
            };

            DashBoardCommandContextElementService.AddTemplateFilters(filters, true);

            if (!contextViewModel.IsInPattern)
            {
                filters.Add(this.NoPackagesFilter);
            }

            if (contextViewModel.IsInPortfolio)
            {
                filters.Add(this.ProjectIsInCurrentPortfolioFilter);
            }

            return filters;
        }

        /// <summary>
        /// The activity-or-package stereotype, plus a filter on the Packages collection requiring
        /// ElementIsInProject. In a portfolio it adds the same two filters as
        /// GetFiltersForElementOrActivity.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForActivitiesOrPackagesFromProjects(DashBoardItemChartDialogModel contextViewModel)
        {
            var filters = new List<Filter> { this.ActivityOrPackageFilter, this.PackagesFromProjectFilter };

            DashBoardCommandContextElementService.AddTemplateFilters(filters, true);

            if (contextViewModel.IsInPortfolio)
            {
                filters.Add(this.ProjectIsInCurrentPortfolioFilter);
                filters.Add(this.NoOrgPackagesFilter);
            }

            return filters;
        }

        /// <summary>
        /// Builds a new filter on every call whose condition accepts the IPackage, Pattern or
        /// Activity types, joined by OR; it reads nothing from the chart model.
        /// </summary>
        private Filter GetActivityWithPatternActivityFilter()
        {
            var filter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            var parentConditions = new CombinedCondition();
            parentConditions.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            parentConditions.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern"
            });
            parentConditions.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"
            });
            filter.Condition = parentConditions;
            return filter;
        }

        /// <summary>
        /// Accepts any element that is not a pattern, or one that is parent of the chart's owner
        /// entity. OwnerEntityId's Id is read while the filter is built, so OwnerEntityId must be
        /// set before this runs.
        /// </summary>
        private Filter GetIsParentOrNotPatternFilter(DashBoardItemChartDialogModel contextViewModel)
        {
            var filter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            var isNotPatternOrParentOf = new CombinedCondition();
            isNotPatternOrParentOf.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                Negate = true
            });
            isNotPatternOrParentOf.AddSubCondition(new PredicateCondition()
            {
                CombinationOperatorToPreviousCondition = Operator.OR,
                PredicateType = "IsParentOf",
                Param = contextViewModel.OwnerEntityId.Id
            });
            filter.Condition = isNotPatternOrParentOf;
            return filter;
        }

        /// <summary>
        /// Each of these filter properties returns a new Filter on every read, so lists built from
        /// them never share an instance, and adding one to a list does not affect later reads.
        /// </summary>
        private Filter ActivityFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition(){ PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Activity" }
                };
            }
        }

        /// <summary>
        /// Accepts elements whose hierarchy carries the Activity or the Package stereotype.
        /// </summary>
        private Filter ActivityOrPackageFilter
        {
            get
            {
                var filter = new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                };

                var activityOrPackageCondition = new CombinedCondition();
                activityOrPackageCondition.AddSubCondition(new PredicateCondition()
                {
                    CombinationOperatorToPreviousCondition = Operator.OR,
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Activity"
                });
                activityOrPackageCondition.AddSubCondition(new PredicateCondition()
                {
                    CombinationOperatorToPreviousCondition = Operator.OR,
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Package"
                });
                filter.Condition = activityOrPackageCondition;
                return filter;
            }
        }

        /// <summary>
        /// Unlike the others, this filter targets the Packages collection rather than "*", with an
        /// ElementIsInProject predicate that has no parameter.
        /// </summary>
        private Filter PackagesFromProjectFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "Packages",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "ElementIsInProject"
                    }
                };
            }
        }
        /// <summary>
        /// Negates an IsOfType predicate on IElement, excluding Activity.
        /// </summary>
        private Filter NoActivityFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                        Negate = true
                    }
                };
            }
        }

        /// <summary>
        /// Excludes elements of the IPackage type.
        /// </summary>
        private Filter NoPackagesFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                        Negate = true
                    }
                };
            }
        }

        /// <summary>
        /// Excludes elements of the Project type.
        /// </summary>
        private Filter NoProjectsFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                    CollectionName = "*",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "IsOfType",
                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                        Negate = true
                    }
                };
            }
        }

        /// <summary>
        /// Targets Project contexts and reads the active context id from WorkspaceService on each
        /// access, so the filter reflects the workspace context at the moment a filter list is
        /// built.
        /// </summary>
        private Filter ProjectIsInCurrentPortfolioFilter =>
            new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "*",
                Condition = new PredicateCondition() { PredicateType = "ProjectIsInPortfolio", Param = WorkspaceService.GetActiveContextId().ToString() }
            };

        /// <summary>
        /// Its context type is IPackage, so the ElementIsInProject predicate applies to packages.
        /// It is added together with the portfolio filter in the element-or-activity and
        /// activity-or-package builders.
        /// </summary>
        private Filter NoOrgPackagesFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    CollectionName = "*",
                    Condition = new PredicateCondition()
                    {
                        PredicateType = "ElementIsInProject"
                    }
                };
            }
        }
        #endregion
    }
}
