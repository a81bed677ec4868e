/*
 * Sets the placement rules for dragging one test case step onto another. The dragged step may
 * always go above or below the target step, whatever the drop type, but never onto it. A drop can
 * therefore put a step between others but cannot use a step as a drop-on target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    public class TestCaseStepDroppable : ViewModelDroppable<TestCaseDialogTestCaseStepViewModel, TestCaseDialogTestCaseStepViewModel>
    {

        ///<inheritdoc />
        public override bool IsDroppableOn(TestCaseDialogTestCaseStepViewModel dragViewModel, TestCaseDialogTestCaseStepViewModel targetViewModel, DragDropType dropType)
        {
            return false;
        }

        /// <inheritdoc />
        public override bool IsDroppableAbove(TestCaseDialogTestCaseStepViewModel dragViewModel, TestCaseDialogTestCaseStepViewModel targetViewModel, DragDropType dropType)
        {
            return true;
        }

        /// <inheritdoc />
        public override bool IsDroppableBelow(TestCaseDialogTestCaseStepViewModel dragViewModel, TestCaseDialogTestCaseStepViewModel targetViewModel, DragDropType dropType)
        {
            return true;
        }
    }
}
