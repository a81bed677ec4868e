/*
 * Decides where a dragged test case step may land in a list view. It may go above or below a
 * target only when the target is itself a test case step with the same ParentViewModel, so steps
 * can only be moved among siblings. The before and after drop hooks do nothing, and only test case
 * steps are accepted as dragged items.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
	public class ListViewTestCaseStepDroppable : IListViewDroppable
	{
		private bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel)
		{
            var testCaseStepViewModel = targetViewModel as TestCaseDialogTestCaseStepViewModel;
			if (testCaseStepViewModel == null)
			{
				return false;
			}

            return testCaseStepViewModel.ParentViewModel == dragViewModel.ParentViewModel;
		}

		public bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel)
		{
            return IsDroppable(dragViewModel, targetViewModel);
        }

        public bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel)
		{
            return IsDroppable(dragViewModel, targetViewModel);
        }

		public void OnBeforeDrop(ViewModel dragViewModel, ViewModel targetViewModel)
		{
			// no-op
		}

		public void OnAfterDrop(ViewModel dragViewModel, ViewModel targetViewModel)
		{
			// no-op
		}

		public Type AcceptedDragViewModelType
		{
			get { return typeof(TestCaseDialogTestCaseStepViewModel); }
		}
	}
}
