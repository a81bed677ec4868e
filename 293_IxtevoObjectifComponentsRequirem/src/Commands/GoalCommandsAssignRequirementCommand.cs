/*
 * Lets the user pick existing requirements in a browser dialog and assign them to the goal the
 * command runs on. Execute builds the dialog through a browser service operation, shows it
 * modally, and continues only when the user confirms. It then hands the chosen elements to a
 * requirement service operation. BuildSelectElementsDialog and ProcessSelection are public, and
 * they must run in that order on the same dialog model, because ProcessSelection reads that
 * model's SelectedElements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// The attributes tie this command to Goal entities and require write access; ModelServiceId
    /// and OperationId name the browser operation that BuildSelectElementsDialog queries.
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class GoalCommandsAssignRequirementCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        /// <summary>
        /// Only the goal view model the command ran on is refreshed afterwards, not the assigned
        /// requirements.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectElementsDialogModel dialogModel = BuildSelectElementsDialog(contextViewModel);

            bool? result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
            // The result is nullable: false and null both skip the assignment, and only an
            // explicit true goes on to ProcessSelection.
            if (result == true)
            {
                ProcessSelection(contextViewModel, dialogModel);
            }
        }

        public SelectElementsDialogModel BuildSelectElementsDialog(ViewModel contextViewModel)
        {
            // Offers only packages where some element in their hierarchy carries the stereotype
            // given as Param.
            Filter projectFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Requirement"
                }
            };

            // Admits elements from any collection that are packages or requirements; the second
            // predicate is ORed onto the first, so either type passes.
            Filter typeFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition()
                .AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                })
                .AddSubCondition(new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                    CombinationOperatorToPreviousCondition = Operator.OR
                })
            };

            // Both filters go to the browser operation with the context view model as both leading
            // arguments; the direct cast throws InvalidCastException if another type comes back.
            SelectElementsDialogModel dialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation(
                ModelServiceId, OperationId, contextViewModel, contextViewModel, new[] { typeFilter, projectFilter }, Enumerable.Empty<ViewModel>(), GetExecuteAsync(contextViewModel));
            // Registers SystemRequirementViewModel as a valid view model type on the dialog, the
            // same type ProcessSelection checks for.
            dialogModel.AddValidViewModelType(typeof(SystemRequirementViewModel));
            return dialogModel;
        }

        public void ProcessSelection(ViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // One selected element that is not a SystemRequirementViewModel aborts the whole
            // assignment before the service is called; an empty selection passes this check and is
            // sent as is.
            if (dialogModel.SelectedElements.Any(v => !(v is SystemRequirementViewModel)))
            {
                throw new InvalidOperationException("Selected elements have to be Requirement.");
            }

            // Runs synchronously with DevianceContextEntityId as the second argument and the
            // selection as data, so the refresh sees the new assignments.
            ViewModelService.ExecuteOperation(
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService",
                "AssignRequirementsToGoal",
                contextViewModel,
                DevianceContextEntityId,
                dialogModel.SelectedElements,
                Enumerable.Empty<Filter>(),
                Enumerable.Empty<ViewModel>(),
                executeAsync: false);
        }
    }
}
