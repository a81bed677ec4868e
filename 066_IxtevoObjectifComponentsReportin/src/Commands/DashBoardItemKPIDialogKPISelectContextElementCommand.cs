/*
 * Lets the user pick the context element of a dashboard KPI item through a browser dialog and
 * writes the choice back onto the KPI dialog model. Execute asks QueryDialogModel for a dialog
 * view model; it chooses a browser operation from the organization and portfolio flags, passes the
 * input models and filters built here, and pre-expands the browser tree through SetupDialog.
 * Execute then hands the dialog, by its type, to a ProceedSelection overload, which shows it
 * modally, applies the choice through ProcessSelection on confirm, and removes the dialog from the
 * view model factory afterwards. The filters are new objects built on each call, and several
 * depend on whether the dashboard type allows value-stream project context entities while the item
 * is in a portfolio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Placed at position 1100 among commands and needs only read access to run; the plain element
    /// dialog it opens asks for write access separately in ProceedSelection.
    /// </summary>
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class DashBoardItemKPIDialogKPISelectContextElementCommand : ViewModelCommand<DashBoardItemKPIDialogModel>
    {
        #region Overrides of DelegateCommand

        private const string SETTING_KEY = "DashBoardItemKPIDialogSelectContextElementSetting";

        /// <summary>
        /// Browser service id passed to ViewModelService.ExecuteOperation in QueryDialogModel; the
        /// operation ids below select which dialog that service builds.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string OperationIdForActivity = "QueryBrowserForSelectElementOrActivity";
        /// <summary>
        /// Chosen when the item is in an organization, or is in a portfolio while its dashboard
        /// type allows value-stream project context entities.
        /// </summary>
        private const string OperationIdForSelectElementOrActivityFromProjects = "QueryBrowserForSelectElementOrActivityFromProjects";
        /// <summary>
        /// Chosen in every other case by QueryDialogModel.
        /// </summary>
        private const string OperationIdForSelectElementOrActivity = "QueryBrowserForSelectElementOrActivity";

        /// <summary>
        /// The dialog model's runtime type picks the overload; a model of neither type results in
        /// no dialog being shown.
        /// </summary>
        public override void Execute(DashBoardItemKPIDialogModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialogModel(contextViewModel);

            if (dialogModel is SelectElementOrActivityDialogModel)
            {
                ProceedSelection(dialogModel as SelectElementOrActivityDialogModel, contextViewModel, contextView);
            }

            if (dialogModel is SelectElementOrActivityFromProjectsDialogModel)
            {
                ProceedSelection(dialogModel as SelectElementOrActivityFromProjectsDialogModel, contextViewModel, contextView);
            }
        }

        /// <summary>
        /// Only this overload raises RequiredAccessKind to Write before showing. The finally block
        /// removes the dialog from the factory even when ShowDialog or ProcessSelection throws, and
        /// the list ProcessSelection returns is not used here.
        /// </summary>
        private void ProceedSelection(SelectElementOrActivityDialogModel dialogViewModel, DashBoardItemKPIDialogModel contextViewModel, object contextView)
        {
            dialogViewModel.RequiredAccessKind = AccessKind.Write;

            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
                {
                    ProcessSelection(contextViewModel, dialogViewModel);
                }
                else
                {
                    OnCancelDialog(contextViewModel, dialogViewModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogViewModel);
            }
        }

        /// <summary>
        /// Same show, apply or cancel, then remove sequence as the other overload, but the dialog's
        /// required access kind is left as the operation set it.
        /// </summary>
        private void ProceedSelection(SelectElementOrActivityFromProjectsDialogModel dialogViewModel, DashBoardItemKPIDialogModel contextViewModel, object contextView)
        {
            try
            {
                if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
                {
                    ProcessSelection(contextViewModel, dialogViewModel);
                }
                else
                {
                    OnCancelDialog(contextViewModel, dialogViewModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogViewModel);
            }
        }

        /// <summary>
        /// Runs when the dialog is closed without confirming; its body is empty, so a cancel leaves
        /// the context element and project name unchanged.
        /// </summary>
        public void OnCancelDialog(ViewModel contextViewModel, ViewModel dialogModel)
        {
        }

        /// <summary>
        /// Uses the element's name and falls back to its raw Id when TryGetName returns null, so an
        /// unnamed element is shown by its Id.
        /// </summary>
        private string GetSelectedElementName(ViewModel selectedElement)
        {
            return selectedElement.TryGetName() ?? selectedElement.Id;
        }

        /// <summary>
        /// Finds the nearest project view model among the element's ancestors and returns its name,
        /// or an empty string when there is no such ancestor or its name is null.
        /// </summary>
        private string GetProjectName(ViewModel contextViewModel)
        {
            SelectElementOrActivityFromProjectsProjectViewModel Project = null;

            // The walk starts at the parent, so a selected element that is itself a project view
            // model does not supply its own name.
            for (ViewModel current = contextViewModel.ParentViewModel; current != null; current = current.ParentViewModel)
            {
                Project = current as SelectElementOrActivityFromProjectsProjectViewModel;
                if (Project != null)
                {
                    break;
                }
            }

            if (Project == null)
            {
                return string.Empty;
            }

            return Project.Name ?? string.Empty;
        }
        /// <summary>
        /// Called from both ProceedSelection finally blocks and from the catch in QueryDialogModel,
        /// so a dialog model is removed after being shown and also when its setup fails.
        /// </summary>
        public void OnDisposeDialog(ViewModel dialogModel)
        {
            // Important to avoid conflicts with deleted/recreated viewmodels
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        /// <summary>
        /// Decides where the project-spanning browser opens: at the preloaded entity when one is
        /// set, otherwise expanded with children at the active project, otherwise at the active
        /// organization; with none of these the tree is left as the operation built it.
        /// </summary>
        private void SetupDialog(DashBoardItemKPIDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
            else if (WorkspaceService.GetActiveProject() != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, WorkspaceService.GetActiveProject().EntityId);
            }
            else if (WorkspaceService.GetActiveOrganization() != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, WorkspaceService.GetActiveOrganization().EntityId);
            }
        }

        /// <summary>
        /// The plain element dialog only expands to a preloaded entity and has no fallback to the
        /// active project or organization.
        /// </summary>
        private void SetupDialog(DashBoardItemKPIDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// Three outcomes: no selection clears the context element and returns the context model;
        /// the same element as before returns an empty sequence and changes nothing; any other
        /// element is stored with its display name and the context model is returned. The returned
        /// list holds the view models that changed.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(DashBoardItemKPIDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                var contextElement = dialogModel.SelectedElement;

                // Check Context Element and unit Entity-Type
                DashboardTypeService.CheckEntityTypeId(contextElement.EntityId, contextViewModel.DashBoardItemTypeName);

                // The type check above runs first, so even re-picking the current element is
                // validated. Versions are ignored: if the context holds element X at version 2 and
                // X at version 3 is picked, the comparison matches and nothing is updated.
                if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(contextElement.EntityId))
                {
                    return Enumerable.Empty<ViewModel>();
                }

                // Context element is needed to load proper data
                contextViewModel.SetContextElement(contextElement.EntityId, GetSelectedElementName(contextElement));
            }
            else
            {
                // A confirmed dialog with nothing selected clears the context element with a null
                // id and an empty name.
                contextViewModel.SetContextElement(null, string.Empty);
            }

            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Same three outcomes as the plain overload, and in addition copies the name of the
        /// selected element's enclosing project into ProjectName.
        /// </summary>
        public IEnumerable<ViewModel> ProcessSelection(DashBoardItemKPIDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement != null)
            {
                var contextElement = dialogModel.SelectedElement;

                // Check Context Element and unit Entity-Type
                DashboardTypeService.CheckEntityTypeId(contextElement.EntityId, contextViewModel.DashBoardItemTypeName);

                if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(contextElement.EntityId))
                {
                    return Enumerable.Empty<ViewModel>();
                }

                // Context element is needed to load proper data
                contextViewModel.SetContextElement(contextElement.EntityId, GetSelectedElementName(contextElement));
                // The project is found from the selected element's own ancestors in the browser
                // tree, not from the workspace.
                string ProjectName = GetProjectName(contextElement);

                // ProjectName is only assigned when a name was found; otherwise it keeps whatever
                // value it held before.
                if (!string.IsNullOrEmpty(ProjectName))
                {
                    // Stored as a label prefix: a project named Alpha gives "Alpha : ".
                    contextViewModel.ProjectName = string.Format("{0} : ", ProjectName);
                }
            }
            else
            {
                contextViewModel.SetContextElement(null, string.Empty);
            }

            return new List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Builds and prepares the dialog without showing it. The project-spanning operation is
        /// used when the item is in an organization, or in a portfolio whose dashboard type allows
        /// value-stream project context entities; otherwise the plain operation is used. Every
        /// switch branch assigns the same id, so the target entity type kind affects only the
        /// filters, not the operation.
        /// </summary>
        public ViewModel QueryDialogModel(DashBoardItemKPIDialogModel contextViewModel)
        {
            // Build input
            var inputModels = GetInputViewModels(contextViewModel);

            var filters = GetFilters(contextViewModel);

            // No target data requirements are passed to the operation.
            var targetDataRequirements = Enumerable.Empty<ViewModel>();
            var operationalId = "";
            if (contextViewModel.IsInOrganization)
            {
                switch (contextViewModel.TargetContextElementEntityTypeId)
                {
                    default:
                        operationalId = $"{OperationIdForSelectElementOrActivityFromProjects}";
                        break;
                }
                
            }
            else if (DashboardTypeService.AreValueStreamProjectContextEntitiesAllwedForKPI(contextViewModel.DashBoardItemTypeName) && contextViewModel.IsInPortfolio)
            {
                operationalId = $"{OperationIdForSelectElementOrActivityFromProjects}";
            }
            else
            {
                switch (contextViewModel.TargetContextElementEntityTypeId)
                {
                    case TargetContextElementEntityTypeKind.ElementOrActivity:
                        operationalId = $"{OperationIdForSelectElementOrActivity}";
                        break;
                    default:
                        operationalId = $"{OperationIdForSelectElementOrActivity}";
                        break;
                }
                
            }

            // The returned model's runtime type decides which SetupDialog and ProceedSelection
            // overloads apply later.
            var dialogModel = ViewModelService.ExecuteOperation(ServiceId, operationalId, contextViewModel, inputModels, filters, targetDataRequirements, false, null);

            // If setup throws, the new dialog is removed from the factory before the exception is
            // rethrown, so a failed setup leaves no registered instance behind.
            try
            {
                if (dialogModel is SelectElementOrActivityDialogModel)
                {
                    SetupDialog(contextViewModel, dialogModel as SelectElementOrActivityDialogModel);
                }

                if (dialogModel is SelectElementOrActivityFromProjectsDialogModel)
                {
                    SetupDialog(contextViewModel, dialogModel as SelectElementOrActivityFromProjectsDialogModel);
                }
                return dialogModel;
            }
            catch
            {
                OnDisposeDialog(dialogModel);
                throw;
            }
        }

        /// <summary>
        /// Builds the operation input: a new browser info model carrying the current context
        /// element id as its preloaded entity (null when none is set), followed by the KPI dialog
        /// model itself.
        /// </summary>
        private IEnumerable<ViewModel> GetInputViewModels(DashBoardItemKPIDialogModel contextViewModel)
        {
            var queryBrowserInputModel = new QueryBrowserInfoModel();
            {
                queryBrowserInputModel.PreLoadedEntityId = contextViewModel.ContextElementId;
            }

            // Initialised after PreLoadedEntityId is assigned, in that order.
            queryBrowserInputModel.InitNew(null);

            return new List<ViewModel>() {queryBrowserInputModel, contextViewModel};
        }

        /// <summary>
        /// The ElementOrActivity kind always gets the element filters, whether or not the item is
        /// in an organization; any other kind gets the organization filters inside an organization
        /// and the project filters elsewhere.
        /// </summary>
        private IEnumerable<Filter> GetFilters(DashBoardItemKPIDialogModel contextViewModel)
        {
            if (contextViewModel.IsInOrganization)
            {
                switch (contextViewModel.TargetContextElementEntityTypeId)
                {
                    case TargetContextElementEntityTypeKind.ElementOrActivity:
                        return GetFiltersForStereoTypePerStateChart(contextViewModel);
                    default:
                        return GetFiltersForOrg(contextViewModel);
                }

            }

            switch (contextViewModel.TargetContextElementEntityTypeId)
            {
                case TargetContextElementEntityTypeKind.ElementOrActivity:
                    return GetFiltersForStereoTypePerStateChart(contextViewModel);
                default:
                    return GetFiltersForProject(contextViewModel);
            }

        }

        /// <summary>
        /// Keeps entries of the element type, adds the template filters from the shared service,
        /// and restricts to the current portfolio only outside an organization when value-stream
        /// entities are allowed and the item is in a portfolio.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForStereoTypePerStateChart(DashBoardItemKPIDialogModel contextViewModel)
        {
            var condition = new CombinedCondition
            {
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                }
            };

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };
            var filters = new List<Filter> { filter };
            DashBoardCommandContextElementService.AddTemplateFilters(filters, true, true);

            // Inside an organization the portfolio filters are never added, even when the
            // value-stream and portfolio conditions hold.
            if (!contextViewModel.IsInOrganization && DashboardTypeService.AreValueStreamProjectContextEntitiesAllwedForKPI(contextViewModel.DashBoardItemTypeName) && contextViewModel.IsInPortfolio)
            {
                filters.Add(ProjectIsInCurrentPortfolioFilter);
                filters.Add(NoOrgPackagesFilter);
            }

            return filters;
        }

        /// <summary>
        /// Combines the activity-hierarchy filter, the type filter allowing packages, patterns and
        /// activities, and the pattern-ancestry filter; packages are excluded unless the item is in
        /// a pattern, and projects are limited to the current portfolio when value-stream entities
        /// are allowed there.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForProject(DashBoardItemKPIDialogModel contextViewModel)
        {
            var filters = new List<Filter>{ActivityFilter, GetActivityWithPatternActivityFilter(contextViewModel), GetIsParentOrNotPatternFilter(contextViewModel) };

            if (!contextViewModel.IsInPattern)
            {
                filters.Add(NoPackagesFilter);
            }

            if (DashboardTypeService.AreValueStreamProjectContextEntitiesAllwedForKPI(contextViewModel.DashBoardItemTypeName) && contextViewModel.IsInPortfolio)
            {
                filters.Add(ProjectIsInCurrentPortfolioFilter);
            }

            return filters;
        }

        /// <summary>
        /// Organization filter set: entries with an Activity stereotype in their hierarchy, no
        /// packages, plus the shared template filters.
        /// </summary>
        private IEnumerable<Filter> GetFiltersForOrg(DashBoardItemKPIDialogModel contextViewModel)
        {
            var filters = new List<Filter> { ActivityFilter, NoPackagesFilter};
            DashBoardCommandContextElementService.AddTemplateFilters(filters, true, true);
            return filters;
        }


        /// <summary>
        /// Each filter property builds a new Filter on every read, so a list that receives one can
        /// be changed without affecting other lists. This one keeps entries where any element in
        /// their hierarchy has the Activity stereotype.
        /// </summary>
        private Filter ActivityFilter => new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Activity"
            }
        };

        /// <summary>
        /// Negate inverts the IsOfType predicate, so this keeps entries that are not activities.
        /// </summary>
        private Filter NoActivityFilter => new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                Negate = true
            }
        };

        /// <summary>
        /// Keeps entries that are not packages.
        /// </summary>
        private Filter NoPackagesFilter => new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                Negate = true
            }
        };

        /// <summary>
        /// Keeps entries that are not projects.
        /// </summary>
        private Filter NoProjectsFilter => new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                Negate = true
            }
        };

        /// <summary>
        /// Builds a type whitelist: the first condition has no operator and each later one is
        /// joined to the previous with OR, giving package OR pattern OR activity. When value-stream
        /// entities are allowed and the item is in a portfolio, projects and organizations are
        /// OR-ed onto the end as well.
        /// </summary>
        private Filter GetActivityWithPatternActivityFilter(DashBoardItemKPIDialogModel contextViewModel)
        {
            CombinedCondition condition = new CombinedCondition
            {
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                },
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    CombinationOperatorToPreviousCondition = Operator.OR
                },
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
                    CombinationOperatorToPreviousCondition = Operator.OR
                }
            };

            if (DashboardTypeService.AreValueStreamProjectContextEntitiesAllwedForKPI(contextViewModel.DashBoardItemTypeName) && contextViewModel.IsInPortfolio)
            {
                condition.Add(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });

                condition.Add(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            }

            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };
        }

        /// <summary>
        /// Keeps an entry when it is not a pattern OR it is a parent of the item's owner entity, so
        /// the only patterns offered are ancestors of the owner. OwnerEntityId must be set, since
        /// its Id is read to build the condition.
        /// </summary>
        private Filter GetIsParentOrNotPatternFilter(DashBoardItemKPIDialogModel contextViewModel)
        {
            CombinedCondition condition = new CombinedCondition
            {
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                    Negate = true
                },
                new PredicateCondition
                {
                    PredicateType = "IsParentOf",
                    Param = contextViewModel.OwnerEntityId.Id,
                    CombinationOperatorToPreviousCondition = Operator.OR
                }
            };

            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };
        }

        /// <summary>
        /// Reads the active context id from the workspace at the moment the property is read and
        /// applies only to project entries, limiting them to that portfolio.
        /// </summary>
        private Filter ProjectIsInCurrentPortfolioFilter =>
            new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "ProjectIsInPortfolio",
                    Param = WorkspaceService.GetActiveContextId().ToString()
                }
            };


        /// <summary>
        /// Applies only to package entries, using the ElementIsInProject predicate with no
        /// parameter.
        /// </summary>
        private Filter NoOrgPackagesFilter => new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            CollectionName = "*",
            Condition = new PredicateCondition
            {
                PredicateType = "ElementIsInProject"
            }
        };


        #endregion
    }
}
