/*
 * Lets a test case scenario step in a list be dropped above or below another step. Both directions
 * use one rule, and nothing extra runs before or after the drop.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions;

public class ListViewTestCaseScenarioStepDroppable : IListViewDroppable
{
    /// <summary>
    /// A drop is allowed only onto another scenario step that has the same ParentViewModel, so
    /// steps can only be reordered within the list they already belong to.
    /// </summary>
    private bool IsDroppable(ViewModel dragViewModel,
                             ViewModel targetViewModel)
    {
        if (targetViewModel is not TestCaseScenarioStepViewModel targetTestCaseScenarioStepViewModel)
            return false;

        return targetTestCaseScenarioStepViewModel.ParentViewModel == dragViewModel.ParentViewModel;
    }
    public bool IsDroppableAbove(ViewModel dragViewModel,
                                 ViewModel targetViewModel) =>
        IsDroppable(dragViewModel, targetViewModel);

    public bool IsDroppableBelow(ViewModel dragViewModel,
                                 ViewModel targetViewModel) =>
        IsDroppable(dragViewModel,
                    targetViewModel);

    public void OnBeforeDrop(ViewModel dragViewModel,
                             ViewModel targetViewModel)
    {
        // Not used here
    }

    public void OnAfterDrop(ViewModel dragViewModel,
                            ViewModel targetViewModel)
    {
        // Not used here
    }

    public Type AcceptedDragViewModelType => typeof(TestCaseScenarioStepViewModel);
}
