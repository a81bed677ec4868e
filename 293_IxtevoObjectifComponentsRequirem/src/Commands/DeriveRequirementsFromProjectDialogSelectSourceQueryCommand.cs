/*
 * Lets the user pick a query in another project as the source of requirements to derive. It plugs
 * into SelectFromDialogAndProcessCmd by supplying the browser operation, input models, filters and
 * dialog setup. ProcessSelection then checks the chosen element and writes the project and query
 * into the dialog model, or clears them. BeginExecute runs Execute on a background task, reports
 * faults to ErrorProvider and sets IsWorking for the duration.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// 100 * 18 evaluates to 1800, between the derive command at 1700 and the target-package
    /// command at 1900.
    /// </summary>
    [CommandPosition(100 * 18)]
    [CommandRequiredAccessRight()]
    public class DeriveRequirementsFromProjectDialogSelectSourceQueryCommand : SelectFromDialogAndProcessCmd<DeriveRequirementsFromProjectDialogModel, SelectElementOrActivityFromProjectsDialogModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementOrActivityFromProjects"; }
        }

        /// <summary>
        /// IsRequestingSourceQueryDialog is true only while the base dialog query runs, and the
        /// finally block resets it even on failure. Any exception is swallowed, so the caller
        /// receives null instead of an error.
        /// </summary>
        public override SelectElementOrActivityFromProjectsDialogModel QueryDialog(DeriveRequirementsFromProjectDialogModel contextViewModel)
        {
            var resultDialogModel = default(SelectElementOrActivityFromProjectsDialogModel);

            try
            {
                contextViewModel.IsRequestingSourceQueryDialog = true;

                resultDialogModel = base.QueryDialog(contextViewModel);
            }
            catch
            {
                // do nothing..
            }
            finally
            {
                contextViewModel.IsRequestingSourceQueryDialog = false;
            }

            return resultDialogModel;
        }

        public override IEnumerable<ViewModel> ProcessSelection(DeriveRequirementsFromProjectDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // With nothing selected, or a selection that is not a query instance, the
            // null-conditional chain yields false and the previous project and query are cleared.
            var isSelectionQueryInstance = dialogModel.SelectedElement?.EntityId?.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance";

            if (!isSelectionQueryInstance)
            {
                contextViewModel.ResetProjectAndQuerySelection();

                return null;
            }

            // Reselecting the current query, compared without version, returns early. The existing
            // selection and loaded requirements stay as they are.
            if (contextViewModel.SourceQueryId != null && dialogModel.SelectedElement.EntityId.EqualsIgnoreVersion(contextViewModel.SourceQueryId))
            {
                return null;
            }

            // The source project is the selected query's parent project view model in the browser
            // tree.
            var sourceProjectViewModel = dialogModel.SelectedElement.GetParentViewModel<SelectElementOrActivityFromProjectsProjectViewModel>();

            // A query without a parent project, or one inside the dialog's own context entity,
            // cannot be a source. In that case the selection is reset.
            if (sourceProjectViewModel == null || contextViewModel.EntityId.EqualsIgnoreVersion(sourceProjectViewModel.EntityId))
            {
                contextViewModel.ResetProjectAndQuerySelection();

                return null;
            }

            // The selection must be stored before loading, because the requirement lookup works
            // from the newly set query.
            contextViewModel.SetProjectAndQuerySelection(sourceProjectViewModel, dialogModel.SelectedElement);
            contextViewModel.TryGetQueryWithAvailableRequirements();

            return null;
        }

        public override void Execute(DeriveRequirementsFromProjectDialogModel contextViewModel, object contextView)
        {
            // Status is cleared before the base command opens the dialog, so old messages do not
            // remain while the user browses.
            contextViewModel.ResetOperationStatus();

            base.Execute(contextViewModel, contextView);
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(DeriveRequirementsFromProjectDialogModel contextViewModel)
        {
            return contextViewModel.GetSelectQueryInputModel();
        }

        protected override void SetupDialog(DeriveRequirementsFromProjectDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // Resetting is disabled and only system query view models are accepted as a choice.
            dialogModel.IsResetDisabled = true;
            dialogModel.AddValidViewModelType(typeof(SystemQueryViewModel));

            // With no earlier query the browser opens unexpanded. Otherwise it expands to the
            // previously chosen query.
            if (contextViewModel.SourceQueryId == null)
            {
                return;
            }

            BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.SourceQueryId);
        }

        protected override IEnumerable<Filter> GetFilters(DeriveRequirementsFromProjectDialogModel contextViewModel)
        {
            // Packages appear only when a query instance in their project hierarchy has
            // requirement context.
            var packageFilter = CreateFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "Packages");
            packageFilter.Condition = new PredicateCondition
            {
                PredicateType = "QueryInstanceInProjectHierarchyHasContextOf",
                Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"
            };

            // Sub-conditions are chained in order, each linked to the one before by its operator:
            // Organization OR Project AND NOT the context id OR IPackage OR QueryInstance AND has
            // requirement context. How the chain groups is decided by CombinedCondition.
            var queryCondition = new CombinedCondition();
            queryCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"
            });
            queryCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            queryCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = contextViewModel.EntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            queryCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            queryCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            queryCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "QueryInstanceHasAnyContextOf",
                Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                CombinationOperatorToPreviousCondition = Operator.AND
            });

            var queryFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = queryCondition
            };
            // Limits the Projects collection to projects the CanAccessProjectForQueryExport
            // predicate accepts.
            var projectExportFilter = new Filter("CanAccessProjectForQueryExport")
            {
                CollectionName = "Projects", ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project", Condition = new PredicateCondition { PredicateType = "CanAccessProjectForQueryExport" }
            };
            var filters = new List<Filter> { packageFilter, queryFilter, projectExportFilter };

            // These helpers add filters keyed on the dialog's owner entity. They are added to the
            // same list after the three filters above.
            filters.AddOrganizationsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            filters.AddProjectsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);

            return filters;
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var executeTask = Task.Factory.StartNew(() => { Execute((DeriveRequirementsFromProjectDialogModel)contextViewModel, contextView); });
            executeTask.ContinueWith(completedTask =>
            {
                if (executeTask.IsFaulted && executeTask.Exception != null)
                {
                    foreach (var exception in executeTask.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                IsWorking = false;
            });
        }

        /// <summary>
        /// Without a collection name the filter targets every collection ("*").
        /// </summary>
        private static Filter CreateFilter(string contextType, string collectionName = "*")
        {
            return new Filter { ContextType = contextType, CollectionName = collectionName };
        }
    }
}
