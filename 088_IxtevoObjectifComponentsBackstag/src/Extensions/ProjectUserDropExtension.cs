/*
 * Handles dropping tests and test cases onto a project user. A drop is claimed only when the
 * target's entity type is project user and the dragged set holds at least one test or test case.
 * DropOn handles tests first and then test cases. Each group is passed to an operation of the test
 * case service, removed from the shared remaining list and reported with a success message.
 * Confirm texts use the same filters, choosing singular or plural wording by count and joining
 * both parts when both kinds are present.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions
{
  public class ProjectUserDropExtension : ViewModelDropExtension<ViewModel>
  {
    /// <summary>
    /// Service id and the two operation ids that ExecuteDropOn passes to
    /// ViewModelService.ExecuteOperation, one operation for each kind of dragged item.
    /// </summary>
    private const string TestCaseServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDragDropService";
    private const string DropTestsOnProjectUserOperationId = "DropTestsOnProjectUser";
    private const string DropTestCasesOnProjectUserOperationId = "DropTestCasesOnProjectUser";

    public override bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
    {
      var isProjectUser = IsProjectUser(targetViewModel);
      var hasTestOrTestCase = GetTestViewModels(remainingDragViewModels).Any() || GetTestCaseViewModels(remainingDragViewModels).Any();
      return isProjectUser && hasTestOrTestCase;
    }

    /// <summary>
    /// Compares only the entity type id; a view model without an EntityId is never a project user.
    /// </summary>
    private bool IsProjectUser(ViewModel viewModel)
    {
      return viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
    }

    /// <summary>
    /// A test is an artifact relationship whose cached stereotype hierarchy either equals
    /// Test|ArtifactRelationship or ends with |Test|ArtifactRelationship. For example,
    /// X|Test|ArtifactRelationship counts, but XTest|ArtifactRelationship does not.
    /// </summary>
    private bool IsTest(ViewModel viewModel)
    {
      if (viewModel.EntityId == null || viewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")
        return false;

      var stereoType = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(viewModel.EntityId.StereoTypeId);
      return stereoType.Equals("Test|ArtifactRelationship") || stereoType.EndsWith("|Test|ArtifactRelationship");
    }

    /// <summary>
    /// Returns a lazy query, so every enumeration runs IsTest again, including its cache lookup.
    /// </summary>
    private IEnumerable<ViewModel> GetTestViewModels(IEnumerable<ViewModel> remainingDragViewModels)
    {
      return remainingDragViewModels.Where(IsTest);
    }

    /// <summary>
    /// Unlike GetTestViewModels, this builds the list of matches at the time of the call.
    /// </summary>
    private IEnumerable<ViewModel> GetTestCaseViewModels(IEnumerable<ViewModel> remainingDragViewModels)
    {
      return remainingDragViewModels
            .Where(viewModel => viewModel.EntityId != null && viewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
            .ToList();
    }

    /// <summary>
    /// Test and test case filters match different entity types, so the two steps never take the
    /// same item. Whatever neither step removes stays in the list returned through ref.
    /// </summary>
    public override void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      HandleTests(targetViewModel, ref remainingDragViewModels);
      HandleTestCases(targetViewModel, ref remainingDragViewModels);
    }

    private void HandleTests(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
    {
      // ToList takes a snapshot before ExecuteDropOn removes these items from the list that the
      // lazy query reads. Without it, the later count would be taken after removal.
      var targetTests = GetTestViewModels(remainingDragViewModels).ToList();

      if (targetTests.Any())
      {
        ExecuteDropOn(targetViewModel, ref remainingDragViewModels, targetTests, DropTestsOnProjectUserOperationId, out string targetViewModelName);
        // The plural flag is true for two or more tests. The name is empty when ExecuteDropOn did
        // not find a project user target.
        AddSuccessMessageToOutputProvider(
          targetViewModelName, targetTests.Count() > 1, 
          "Test_To_ProjectUser_Added", "Test_To_ProjectUser_Added_WithProjectUser", 
          "Tests_To_ProjectUser_Added", "Tests_To_ProjectUser_Added_WithProjectUser");
      }
    }

    private void HandleTestCases(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels)
    {
      var targetTestCases = GetTestCaseViewModels(remainingDragViewModels).ToList();

      if (targetTestCases.Any())
      {
        ExecuteDropOn(targetViewModel, ref remainingDragViewModels, targetTestCases, DropTestCasesOnProjectUserOperationId, out string targetViewModelName);
        AddSuccessMessageToOutputProvider(targetViewModelName, targetTestCases.Count() > 1,
          "TestCase_To_ProjectUser_Added", "TestCase_To_ProjectUser_Added_WithProjectUser",
          "TestCases_To_ProjectUser_Added", "TestCases_To_ProjectUser_Added_WithProjectUser");
      }
    }

    /// <summary>
    /// Acts only on a project user target; otherwise the list is left as it is and the name stays
    /// empty. The target is passed as the context and also inside a one-item list, next to the
    /// dropped items.
    /// </summary>
    private void ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, List<ViewModel> inputViewModels, string dropOperationName, out string targetViewModelName)
    {
      targetViewModelName = string.Empty;
      if (IsProjectUser(targetViewModel))
      {
        ViewModelService.ExecuteOperation(TestCaseServiceId, dropOperationName, targetViewModel, inputViewModels, new List<ViewModel> { targetViewModel }, false);
        // Removes the handled items, using ViewModel equality through Contains, so the caller gets
        // back only the items this extension did not consume.
        remainingDragViewModels.RemoveAll(inputViewModels.Contains);
        targetViewModelName = targetViewModel.TryGetName();
      }
    }

    /// <summary>
    /// Builds up to two localized parts, tests first, joined by " &amp; ". For example, one test
    /// and three test cases give the singular test caption &amp; the plural test case caption. With
    /// neither kind present, the base caption is returned.
    /// </summary>
    public override string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      var captionList = new List<string>();

      var testViewModels = GetTestViewModels(remainingDragViewModels);
      if (testViewModels.Any())
        captionList.Add(GetConfirmMessage(testViewModels, "Test_To_ProjectUser_ConfirmCaption", "Tests_To_ProjectUser_ConfirmCaption"));

      var testCaseViewModels = GetTestCaseViewModels(remainingDragViewModels);
      if (testCaseViewModels.Any())
        captionList.Add(GetConfirmMessage(testCaseViewModels, "TestCase_To_ProjectUser_ConfirmCaption", "TestCases_To_ProjectUser_ConfirmCaption"));

      if (captionList.Any())
        return string.Join(" & ", captionList);
      
      return base.GetConfirmCaption(targetViewModel, remainingDragViewModels, dropType);
    }

    /// <summary>
    /// Uses the same scheme as GetConfirmCaption, but separates the parts with a blank line.
    /// </summary>
    public override string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType)
    {
      var questionList = new List<string>();

      var testViewModels = GetTestViewModels(remainingDragViewModels);
      if (testViewModels.Any())
        questionList.Add(GetConfirmMessage(testViewModels, "Test_To_ProjectUser_ConfirmQuestion", "Tests_To_ProjectUser_ConfirmQuestion"));

      var testCaseViewModels = GetTestCaseViewModels(remainingDragViewModels);
      if (testCaseViewModels.Any())
        questionList.Add(GetConfirmMessage(testCaseViewModels, "TestCase_To_ProjectUser_ConfirmQuestion", "TestCases_To_ProjectUser_ConfirmQuestion"));

      if (questionList.Any())
        return string.Join("\n\n", questionList);
      
      return base.GetConfirmQuestion(targetViewModel, remainingDragViewModels, dropType);
    }

    /// <summary>
    /// A count above one selects the plural key, so exactly one item gives the singular key.
    /// Callers call this only after Any() is true.
    /// </summary>
    private string GetConfirmMessage(IEnumerable<ViewModel> draggedTestViewModels, string singleDragViewModelMessage, string multipleDragViewModelsMessage)
    {
      if (draggedTestViewModels.Count() > 1)
        return LocalizationService.Localize(multipleDragViewModelsMessage).ToString();
      return LocalizationService.Localize(singleDragViewModelMessage).ToString();
    }
  }
}
