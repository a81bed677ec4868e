/*
 * Handles dropping test cases, use cases and requirements onto an artifact whose stereotype
 * hierarchy marks it as a test set execution. CanHandleDrop checks the target and the dragged
 * kinds. DropOn then runs up to three passes in a fixed order: test cases, use cases,
 * requirements. Each pass sends its items to one operation of the model service and removes them
 * from the shared remaining list, so later passes see only what is left. Surrogate entries go
 * through replacement before the use-case and requirement passes. Confirm captions and questions
 * combine per-kind texts, and each pass writes its counts to OutputProvider.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    public class TestSetExecutionDropExtension : ViewModelDropExtension<ViewModel>
    {
        /// <summary>
        ///   Drop operations call operations on the model service with this id.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestSetExecutionDragDropService";

        /// <summary>
        ///   This operation is used when dropping TestCase on TestSetExecution.
        /// </summary>
        private const string DropTestCasesOperationName = "DropTestCasesOnTestSetExecution";

        /// <summary>
        /// Operation name for the use-case pass of DropOn, sent to the same model service.
        /// </summary>
        private const string DropUseCasesOperationName = "DropUseCasesOnTestSetExecution";

        /// <summary>
        /// Operation name for the requirement pass of DropOn, sent to the same model service.
        /// </summary>
        private const string DropRequirementsOperationName = "DropRequirementsOnTestSetExecution";

        /// <summary>
        /// True only when the target is a test set execution and the dragged list holds at least
        /// one test case, use case or use case reference, or requirement or requirement surrogate;
        /// an empty list or any other target yields false.
        /// </summary>
        public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            bool containsTestCases = GetTestCaseViewModels(remainingDragViewModels).Any() || GetUseCaseOrReferenceViewModels(remainingDragViewModels).Any() || GetRequirementOrReqRshipViewModels(remainingDragViewModels).Any();
            return IsTestSetExecution(targetViewModel) && containsTestCases;
        }

        /// <summary>
        /// The type id must be Artifact, and the cached stereotype hierarchy, a pipe-separated
        /// chain ending in Artifact, must end with TestSetExecution|Artifact; for example
        /// TestSetExecution|Artifact and Nightly|TestSetExecution|Artifact both pass.
        /// </summary>
        private bool IsTestSetExecution(ViewModel viewModel)
        {
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"
                   && ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(viewModel.EntityId.StereoTypeId).EndsWith("TestSetExecution|Artifact");
        }

        private List<ViewModel> GetTestCaseViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Entries with a null EntityId are skipped by this filter and by the filters below, so
            // they never reach the type id comparison.
            return remainingDragViewModels.Where(viewModel => viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase").ToList();
        }

        private List<ViewModel> GetUseCaseViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Matches only the IUseCase type id and leaves use case reference entries out, so the
            // use-case pass of DropOn acts on an entry only if it carries this type id after
            // surrogate replacement.
            return remainingDragViewModels.Where(viewModel => viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase").ToList();
        }

        private List<ViewModel> GetUseCaseOrReferenceViewModels(IEnumerable<ViewModel> remainingDragViewModels)
        {
            // Used by CanHandleDrop and the confirm texts, which therefore count a use case
            // reference as a reason to handle the drop.
            return remainingDragViewModels.Where(viewModel => viewModel.EntityId != null && 
                                                              (viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase" ||
                                                               viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference")).ToList();
        }

        private List<ViewModel> GetRequirementViewModels(IEnumerable<ViewModel> viewModels)
        {
            return viewModels.Where(viewModel => viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement").ToList();
        }

        private IEnumerable<ViewModel> GetRequirementOrReqRshipViewModels(IEnumerable<ViewModel> viewModels)
        {
            // Returns a deferred query that is evaluated each time it is enumerated, unlike the
            // list-returning filters above.
            return viewModels.Where(IsRequirementOrReqRshipViewModel);
        }

        /// <summary>
        /// Each pass filters the current remaining list, calls ExecuteDropOn, which removes that
        /// pass's items, and then writes one output message. A pass with no matching items does
        /// nothing, so a drop makes at most three service calls and writes at most three messages.
        /// </summary>
        public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            {
                // Test cases are taken as dragged, with no surrogate replacement before this pass.
                List<ViewModel> testViewModels = GetTestCaseViewModels(remainingDragViewModels);
                if (testViewModels.Count > 0)
                {
                    var dropResultModel = ExecuteDropOn(targetViewModel, ref remainingDragViewModels, testViewModels, DropTestCasesOperationName, out var targetViewModelName) as TestSetExecutionDropResultModel;
                    // The result is cast to TestSetExecutionDropResultModel, whose counts select
                    // the wording of the message.
                    AddSuccessMessageToOutputProvider(targetViewModelName, dropResultModel);
                }
            }
            // Entries matching IsUseCaseSurrogate are passed for replacement only now, after the
            // handled test cases are already gone from the list.
            SurrogateElementDropService.ReplaceSurrogatesWithAssociatedElements(remainingDragViewModels, SurrogateElementDropService.IsUseCaseSurrogate);

            {
                List<ViewModel> useCaseViewModels = GetUseCaseViewModels(remainingDragViewModels);
                if (useCaseViewModels.Count > 0)
                {
                    var dropResultModel = ExecuteDropOn(targetViewModel, ref remainingDragViewModels, useCaseViewModels, DropUseCasesOperationName, out var targetViewModelName) as TestSetExecutionDropResultModel;
                    AddSuccessMessageToOutputProvider(targetViewModelName, dropResultModel);
                }
            }

            // Same replacement for requirement surrogates; it runs after the use-case pass, so the
            // handled use cases are no longer in the list.
            SurrogateElementDropService.ReplaceSurrogatesWithAssociatedElements(remainingDragViewModels, SurrogateElementDropService.IsRequirementSurrogate);
            {
                List<ViewModel> requirementViewModels = GetRequirementViewModels(remainingDragViewModels);
                if (requirementViewModels.Count > 0)
                {
                    var dropResultModel = ExecuteDropOn(targetViewModel, ref remainingDragViewModels, requirementViewModels, DropRequirementsOperationName,
                        out var targetViewModelName) as TestSetExecutionDropResultModel;

                    AddSuccessMessageToOutputProvider(targetViewModelName, dropResultModel);
                }
            }
        }

        /// <summary>
        /// Returns the service result and sets targetViewModelName to the target's name. If the
        /// target is not a test set execution, it returns null, leaves the name empty and removes
        /// nothing.
        /// </summary>
        private ViewModel ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, List<ViewModel> inputViewModels, string dropOperationName, out string targetViewModelName)
        {
            targetViewModelName = string.Empty;
            ViewModel dropResultModel = null;
            if (IsTestSetExecution(targetViewModel))
            {
                // The target is passed once on its own and again as the only entry of the final
                // list argument.
                dropResultModel =
                    ViewModelService.ExecuteOperation(ModelServiceId, dropOperationName, targetViewModel, inputViewModels, new List<ViewModel>
                    {
                        targetViewModel

                    });

                // Removing the handled items from the caller's list keeps later passes from
                // handling them again; Contains uses the list's default equality.
                remainingDragViewModels.RemoveAll(inputViewModels.Contains);
                // An empty or null name here selects the message variants without the target name
                // in AddSuccessMessageToOutputProvider.
                targetViewModelName = targetViewModel.TryGetName();
            }
            return dropResultModel;
        }

        private bool IsRequirementOrReqRshipViewModel(ViewModel viewModel)
        {
            // && binds tighter than ||, so this reads as (EntityId present and type Requirement)
            // or IsRequirementSurrogate; an entry with a null EntityId is still passed to
            // IsRequirementSurrogate.
            return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" || SurrogateElementDropService.IsRequirementSurrogate(viewModel);
        }

        /// <summary>
        /// Gets the <see cref="ViewModel.ConfirmDialogCaption">Confirm Dialog Caption</see>, for a drop operation.
        /// </summary>
        public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Collects up to two captions: one for test cases, singular or plural by count, and
            // one shared caption for any requirement, requirement surrogate, use case or use case
            // reference. With both present they read first & second.
            var confirmMessages = new List<string>();

            var testviewModels = GetTestCaseViewModels(remainingDragViewModels);
            if (testviewModels.Any())
            {
                confirmMessages.Add(GetConfirmMessage(testviewModels, "TestCase_To_TestSetExecution_ConfirmCaption", "TestCases_To_TestSetExecution_ConfirmCaption"));
            }

            if (GetRequirementOrReqRshipViewModels(remainingDragViewModels).Any() || GetUseCaseOrReferenceViewModels(remainingDragViewModels).Any())
            {
                confirmMessages.Add(LocalizationService.Localize("Sources_To_TestSetExecution_ConfirmCaption"));
            }

            if (confirmMessages.Any())
            {
                return string.Join(" & ", confirmMessages);
            }

            // No test source among the dragged items, so the base caption is used.
            return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
        }

        /// <summary>
        /// Gets the <see cref="ViewModel.ConfirmDialogQuestion">Confirm Dialog Question</see>, for a drop operation.
        /// </summary>
        public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            // Same selection as GetConfirmCaption, but the parts are separated by a blank line
            // instead of an ampersand.
            var confirmMessages = new List<string>();

            var testviewModels = GetTestCaseViewModels(remainingDragViewModels);
            if (testviewModels.Any())
            {
                confirmMessages.Add(GetConfirmMessage(testviewModels, "TestCase_To_TestSetExecution_ConfirmQuestion", "TestCases_To_TestSetExecution_ConfirmQuestion"));
            }

            if (GetRequirementOrReqRshipViewModels(remainingDragViewModels).Any() || GetUseCaseOrReferenceViewModels(remainingDragViewModels).Any())
            {
                confirmMessages.Add(LocalizationService.Localize("Sources_To_TestSetExecution_ConfirmQuestion"));
            }

            if (confirmMessages.Any())
            {
                return string.Join("\n\n", confirmMessages);
            }

            return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
        }

        private string GetConfirmMessage(IEnumerable<ViewModel> draggedViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
        {
            // More than one item picks the plural key. Exactly one picks the singular key, and so
            // would zero, but both callers pass only non-empty sequences.
            if (draggedViewModels.Count() > 1)
            {
                return LocalizationService.Localize(multipleDragViewModelsMessage);
            }

            return LocalizationService.Localize(singleDragViewModelMessage);
        }

        /// <summary>
        /// Builds a pipe-separated string of _MESSAGE_, a resource key and its arguments, localizes
        /// it with LocalizationService.Localize and adds the text to OutputProvider.
        /// </summary>
        private void AddSuccessMessageToOutputProvider(string targetViewModelName, TestSetExecutionDropResultModel dropResult)
        {
            string message;

            // There are six key variants: with or without the target name, each for none, one or
            // many added tests. For example, name Sprint 1 with TestsAddedCount 3 gives
            // _MESSAGE_|Sources_To_TestSetExecution_Added_Multiple_WithName|Sprint 1|3.
            if (string.IsNullOrEmpty(targetViewModelName))
            {
                if (dropResult.TestsAddedCount == 0)
                {
                    message = $"_MESSAGE_|{"Sources_To_TestSetExecution_Added_NoTestsFound"}";
                }
                else if (dropResult.TestsAddedCount == 1)
                {
                    message = $"_MESSAGE_|{"Sources_To_TestSetExecution_Added_Single"}";
                }
                else
                {
                    message = $"_MESSAGE_|{"Sources_To_TestSetExecution_Added_Multiple"}|{dropResult.TestsAddedCount}";
                }
            }
            else
            {
                if (dropResult.TestsAddedCount == 0)
                {
                    message = $"_MESSAGE_|{"Sources_To_TestSetExecution_Added_NoTestsFound_WithName"}|{targetViewModelName}";
                }
                else if (dropResult.TestsAddedCount == 1)
                {
                    message = $"_MESSAGE_|{"Sources_To_TestSetExecution_Added_Single_WithName"}|{targetViewModelName}";
                }
                else
                {
                    message = $"_MESSAGE_|{"Sources_To_TestSetExecution_Added_Multiple_WithName"}|{targetViewModelName}|{dropResult.TestsAddedCount}";
                }
            }

            // Optional notes for tests that failed the variation configuration and for tests
            // already present. Each note uses its singular key for one and carries the count when
            // there are more.
            IList<string> messageExtensions = new List<string>();
            if (dropResult.TestsFailedVariationConfigurationCount == 1)
            {
                messageExtensions.Add("_MESSAGE_|Sources_To_TestSetExecution_Added_VariationConfigurationExtension_Single");
            }
            else if (dropResult.TestsFailedVariationConfigurationCount > 1)
            {
                messageExtensions.Add($"_MESSAGE_|Sources_To_TestSetExecution_Added_VariationConfigurationExtension_Multiple|{dropResult.TestsFailedVariationConfigurationCount}");
            }

            if (dropResult.TestsExistingCount == 1)
            {
                messageExtensions.Add("_MESSAGE_|Sources_To_TestSetExecution_Added_AlreadyExistExtension_Single");
            }
            else if (dropResult.TestsExistingCount > 1)
            {
                messageExtensions.Add($"_MESSAGE_|Sources_To_TestSetExecution_Added_AlreadyExistExtension_Multiple|{dropResult.TestsExistingCount}");
            }

            // Notes follow the main text in parentheses, comma-separated, with the variation note
            // first. For example, 1 failed and 2 existing give the main text, then the variation
            // single note and the already-exist note with 2. With neither count above zero, only
            // the main text is written.
            if (dropResult.TestsExistingCount > 0 || dropResult.TestsFailedVariationConfigurationCount > 0)
            {
                OutputProvider.Instance.AddMessage($"{LocalizationService.Localize(message)} ({string.Join(", ", messageExtensions.Select(LocalizationService.Localize))})");
            }
            else
            {
                OutputProvider.Instance.AddMessage(LocalizationService.Localize(message));
            }
        }
    }
}
