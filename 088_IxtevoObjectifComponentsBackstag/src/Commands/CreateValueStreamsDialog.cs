/*
 * Holds two commands of the value stream creation dialog. The save command runs the base update on
 * a worker thread through BeginExecute, closes the dialog view afterwards and reports any failure
 * to the ErrorProvider. The assign command opens a browser dialog for picking an organization or
 * project and builds the filters that decide which projects may be picked. On a selection it sets
 * the project of the value stream row and takes that project off its portfolio's removal queue.
 * The portfolio model ties both together: its ContainedValueStreams and ProjectsQueuedForRemoval
 * feed the filters, and selections update that queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// ViewModelCommand CreateValueStreamsDialogPortfolioViewSaveCommand for ViewModel "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.CreateValueStreamsDialogPortfolioViewModel".
    /// A ViewModelCommand handles the command logic of all view elements that references this command class by its command id.
    /// </summary>
    [CommandPosition(700)]
    public class CreateValueStreamsDialogPortfolioViewSaveCommand : UpdateViewCmd<CreateValueStreamsDialogPortfolioViewModel>, IAsyncViewModelCommand
    {
        protected override bool GetExecuteAsync(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// The base update runs first, and the view closes only if it returns without throwing. An
        /// exception skips CloseView and, under BeginExecute, ends up in the task's fault.
        /// </summary>
        public override void Execute(CreateValueStreamsDialogPortfolioViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);

            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            // IsWorking stays true from here until the continuation runs, covering both success
            // and failure of the background task.
            IsWorking = true;

            // Begin Non-UI thread
            var task = Task.Factory.StartNew(
                () => Execute((CreateValueStreamsDialogPortfolioViewModel)contextViewModel, contextView));

            // The continuation runs after the task ends in any state. A faulted task's
            // AggregateException is unwrapped so each inner exception is reported separately, and
            // IsWorking is cleared last.
            task.ContinueWith(
                a =>
                {
                    // Check for faults
                    if (task.IsFaulted && task.Exception != null)
                    {
                        // Add all of the exceptions to the ErrorProvider singleton.
                        foreach (var ex in task.Exception.InnerExceptions)
                        {
                            ErrorProvider.Instance.AddError(ex);
                        }
                    }
                    IsWorking = false;
                }
            );
        }

    }

    /// <summary>
    /// ViewModelCommand CreateValueStreamsDialogValueStreamViewAssignProjectCommand for ViewModel "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.CreateValueStreamsDialogValueStreamViewModel".
    /// A ViewModelCommand handles the command logic of all view elements that references this command class by its command id.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CreateValueStreamsDialogValueStreamViewAssignProjectCommand : SelectFromDialogAndProcessCmd<CreateValueStreamsDialogValueStreamViewModel, SelectOrganizationOrProjectDialogModel>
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
                return "QueryBrowserForSelectOrganizationOrProject";
            }
        }

        public override SelectOrganizationOrProjectDialogModel QueryDialog(CreateValueStreamsDialogValueStreamViewModel contextViewModel)
        {
            var dialog = base.QueryDialog(contextViewModel);
            // Registers project rows as a valid selection type in the dialog, which the filters
            // below also fill with organizations and packages.
            dialog.AddValidViewModelType(typeof(SelectOrganizationOrProjectProjectViewModel));
           
            return dialog;
        }

        public override IEnumerable<ViewModel> ProcessSelection(CreateValueStreamsDialogValueStreamViewModel contextViewModel, SelectOrganizationOrProjectDialogModel dialogModel)
        {
            if (dialogModel.SelectedElement == null)
            {
                return null;
            }
            // The project model is queried by the selected element's id instead of reusing the
            // dialog's selection model.
            contextViewModel.ValueStreamProject = ViewModelService.QueryViewModel<CreateValueStreamsDialogProjectViewModel>(dialogModel.SelectedElement.EntityId);
            var portfolioVm = contextViewModel.GetParentViewModel<CreateValueStreamsDialogPortfolioViewModel>();
            // A project queued for removal passes the second filter of
            // CreateProjectNotInValueStreamFilters, and once it is reassigned here it no longer
            // counts as queued. The null-conditional call skips this step when the row has no
            // portfolio parent.
            portfolioVm?.RemoveProjectFromRemovalQueue(dialogModel.SelectedElement.EntityId);
           
            return null;
        }

        protected override IEnumerable<Filter> GetFilters(CreateValueStreamsDialogValueStreamViewModel contextViewModel)
        {
            var parentViewModel = (CreateValueStreamsDialogPortfolioViewModel)contextViewModel.ParentViewModel;

            // The three IsOfType conditions are chained with OR, so this first filter admits any
            // element, in any collection, that is a package, an organization or a project.
            var typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            var projectFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = typeCondition
            };

            var filters = new List<Filter>
            {
                projectFilter
            };
            // The extension helpers append further filters keyed on the owner entity. The owner's
            // own id goes in as a one-element list matched against the Projects collection.
            filters.AddOrganizationsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);

            var ownerProjectId = new List<string>() { contextViewModel.OwnerEntityId.Id };

            filters.AddProjectsWithoutTemplatesFilter(contextViewModel.OwnerEntityId);
            filters.AddElementHasIdsFilter(ownerProjectId,
                                           "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                                           "Projects");

            // The project exclusion filters are added last. The iterator builds them only here,
            // when AddRange enumerates it.
            filters.AddRange(CreateProjectNotInValueStreamFilters(parentViewModel));

            return filters;
        }

        /// <summary>
        /// Yields two filters on the Projects collection. The first drops projects already held by
        /// a value stream row in this dialog. The second admits a project only if the stored data
        /// does not place it in a value stream, unless its id is queued for removal in the dialog,
        /// so a project freed in the dialog becomes selectable again.
        /// </summary>
        private IEnumerable<Filter> CreateProjectNotInValueStreamFilters(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
        {
            // Rows without a project or without an entity id are skipped. The query is deferred
            // and is evaluated when the first filter is built.
            var containeProjectIds = contextViewModel.ContainedValueStreams
                .Where(vs => vs.ValueStreamProject != null && vs.ValueStreamProject.EntityId != null)
                .Select(vs => vs.ValueStreamProject.EntityId.Id);

            // Ids are joined with a pipe, so rows holding projects A and B give Param A|B, and
            // Negate turns the match into an exclusion.
            yield return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "Projects",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = String.Join("|", containeProjectIds),
                    Negate = true
                }
            };

            var projectCondition = new CombinedCondition();
            projectCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ProjectIsInValueStream",
                Negate = true
            });
            // Combined by OR with the negated ProjectIsInValueStream check, this lets queued
            // projects through even though they still count as being in a value stream.
            projectCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = String.Join("|", contextViewModel.ProjectsQueuedForRemoval.Select(entityId => entityId.Id)),
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            yield return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CollectionName = "Projects",
                Condition = projectCondition
            };
        }
    }
}
