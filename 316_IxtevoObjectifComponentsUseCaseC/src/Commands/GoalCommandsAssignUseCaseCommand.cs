/*
 * Lets a user pick use cases in a browser dialog and assign them to a goal. Execute first calls
 * BuildSelectElementsDialog, which gets a SelectElementsDialogModel from the browser service,
 * restricted by two filters. If the dialog is confirmed, ProcessSelection checks that every pick
 * is a UseCaseViewModel. It then hands the picks to the derive service's AssignUseCases operation.
 * Only the goal's own view model is listed for refresh.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using IPackage = Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage;
using IElement = Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;
using IUseCase = Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Unlike the link commands, this one needs Write access, because it changes the goal's use
    /// case collection.
    /// </summary>
    [GenericeCommandForEntityType(typeof(Goal))]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(0)]
    public class GoalCommandsAssignUseCaseCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId
        {
            // ModelServiceId and OperationId name the browser operation that builds the selection
            // dialog. They are read only in BuildSelectElementsDialog; ProcessSelection names its
            // own service.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Defers to the base class; the result is passed to ExecuteOperation as the async flag
            // when the dialog is built.
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectElementsDialogModel dialogModel = BuildSelectElementsDialog(contextViewModel);

            // Assignment happens only when ShowDialog returns true; a cancelled dialog leaves the
            // goal unchanged.
            if (ViewService.ShowDialog(dialogModel, contextView))
            {
                ProcessSelection(contextViewModel, dialogModel);
            }
        }

        public SelectElementsDialogModel BuildSelectElementsDialog(ViewModel contextViewModel)
        {
            List<ViewModel> selectedViewModels = new List<ViewModel>();

            Filter browserFilter = new Filter { ContextType = typeof(IPackage).FullName, CollectionName = "Packages" };
            // The browser filter keeps only packages for which the predicate
            // AnyElementInHierarchyHasStereotype holds with the parameter "UseCase".
            browserFilter.Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "UseCase" };

            Filter elemFilter = new Ixtevo.RiaFramework.RiaFilter.Filter { ContextType = typeof(IElement).FullName, CollectionName = "*" };
            var elemFilterContent = new CombinedCondition();
            elemFilterContent.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = typeof(IPackage).FullName });
            // The OR on the second condition joins it to the first, so elements from any
            // collection pass when they are either packages or use cases.
            elemFilterContent.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = typeof(IUseCase).FullName, CombinationOperatorToPreviousCondition = Operator.OR });
            elemFilter.Condition = elemFilterContent;

            // The context view model is passed twice and the selection list starts empty. The cast
            // throws InvalidCastException if the operation returns any other type.
            SelectElementsDialogModel dialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                        contextViewModel, contextViewModel, new[] { elemFilter, browserFilter }, selectedViewModels, GetExecuteAsync(contextViewModel), null);

            dialogModel.AddValidViewModelType(typeof(UseCaseViewModel));

            return dialogModel;
        }

        /// <summary>
        /// Check that selected elements are Use Cases.
        /// Call the derive service to add them into the 'UseCases' Goal collection related.
        /// </summary>
        /// <param name="contextViewModel">The goal view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        /// <exception cref="System.InvalidOperationException">Selected elements have to be Use-Cases.</exception>
        public void ProcessSelection(ViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Any is false on an empty list, so confirming with nothing selected passes this check
            // and AssignUseCases still runs. A single package among the picks throws before
            // anything is assigned.
            if (dialogModel.SelectedElements.Any(v => !(v is UseCaseViewModel)))
            {
                throw new System.InvalidOperationException("Selected elements have to be Use Case.");
            }

            // Runs synchronously (false), with no filters and no extra view models, passing
            // DevianceContextEntityId and the selected view models to AssignUseCases.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.DeriveService", "AssignUseCases", contextViewModel, DevianceContextEntityId, dialogModel.SelectedElements, new Filter[0], Enumerable.Empty<ViewModel>(), false, null);
        }
    }
}
