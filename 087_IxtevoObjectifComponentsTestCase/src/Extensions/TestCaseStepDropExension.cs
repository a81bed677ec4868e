using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    /// <summary>
    /// Blocks every drop extension on a test case step, so only reordering through the droppables
    /// remains.
    /// </summary>
    public class TestCaseStepDropExension : ViewModelDropExtension<TestCaseDialogTestCaseStepViewModel>
    {
        /// <summary>
        ///  Dropping on a list view item is not supported; no drop extension triggers.
        /// </summary>
        public override bool CanHandleDrop(TestCaseDialogTestCaseStepViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return false;
        }
    }
}
