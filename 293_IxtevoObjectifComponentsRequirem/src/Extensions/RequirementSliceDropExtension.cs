/*
 * Handles a drop onto a requirement slice by splitting the dragged view models into three groups
 * by exact runtime type name: test cases, verifying test case models and everything else. Each
 * group goes to a named operation on one of two service ids, chosen by drop type, and on a move
 * the dragged view models are then removed from the view model factory. After a move of ordinary
 * items, source slices left with no story relationships are offered for deletion. On return the
 * shared drag list is empty.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
    public class RequirementSliceDropExtension : ViewModelDropExtension<RequirementSliceViewModel>
    {
        /// <summary>
        /// These names and service ids are passed as strings to ViewModelService.ExecuteOperation;
        /// ordinary items go to the drag-drop service, both test case groups to the test case slice
        /// service.
        /// </summary>
        private const string CopyEntityOperationName = "CopyEntity";
        private const string MoveEntityOperationName = "MoveEntity";
        private const string LinkEntityOperationName = "LinkEntity";
        private const string ModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";

        private const string LinkTestCaseForSliceOperationName = "LinkTestCaseForSlice";
        private const string MoveTestCaseOperationName = "MoveTestCase";
        private const string CopyTestCaseOperationName = "CopyTestCase";
        private const string TestCaseModelServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseSliceService";

        /// <summary>
        /// int.MaxValue ranks this extension at least as high as any other by priority, and
        /// CanHandleDrop accepts any input.
        /// </summary>
        public override int Priority => int.MaxValue;

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropLocation, DragDropType dropType)
        {
            return false;
        }

        public override bool CanHandleDrop(RequirementSliceViewModel targetViewModel, List<ViewModel> remainingDragViewModels,
                                           DragDropLocation dragDropPosition, DragDropType dropType)
        {
            return true;        
        }
        public override void DropOn(RequirementSliceViewModel targetViewModel,
                                    ref List<ViewModel> remainingDragViewModels,
                                    DragDropType dropType)
        {             
            // Every operation receives the target plus the parent of each dragged item, passed
            // through Distinct at each call; three stories dragged from the same slice object add
            // that slice three times, and Distinct collapses it to one entry.
            var parentNodes = new List<ViewModel>();
            parentNodes.Add(targetViewModel);
            parentNodes.AddRange(remainingDragViewModels.Select(dragVM => dragVM.ParentViewModel));

            var remainingCopiableVM = new List<ViewModel>();            
            var remainingVerifyingTestCaseViewModels = new List<ViewModel>();
            var remainingDroppedTestCaseViewModels = new List<ViewModel>();
            if (remainingDragViewModels.Any())
            {
                                                                
                foreach (ViewModel dropVM in remainingDragViewModels)
                {
                    // Matching is on the exact full type name, so a subclass of either test case
                    // type lands in the copiable group.
                    var dVMName = dropVM.GetType().FullName;
                    if (dVMName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel")
                    {
                        remainingDroppedTestCaseViewModels.Add(dropVM);
                    }
                    else if (dVMName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.RequirementSliceVerifyingTestCaseModel")
                    {
                        remainingVerifyingTestCaseViewModels.Add(dropVM);
                    }
                    else
                    {
                        remainingCopiableVM.Add(dropVM);
                    }
                }

                if (remainingCopiableVM.Count > 0) {

                    if (dropType == DragDropType.Move)
                    {
                        var sliceViewModels = new List<RequirementSliceViewModel>();
                        // Source slices are gathered from the dragged items' parents before the
                        // move and the factory removal, de-duplicated by entity id ignoring
                        // version, so each slice is checked for emptiness once even when several
                        // of its items were dragged.
                        foreach (RequirementSliceViewModel parentVM in remainingCopiableVM.Select(cur=>cur.ParentViewModel).OfType<RequirementSliceViewModel>()) {
                            if (!sliceViewModels.Any(cur => cur.EntityId!=null && cur.EntityId.EqualsIgnoreVersion(parentVM.EntityId))) {
                                sliceViewModels.Add(parentVM);
                            }
                        }

                        // executeAsync: false makes the move run to completion before the moved
                        // view models are removed and the slices' remaining relationships are
                        // counted.
                        ViewModelService.ExecuteOperation(ModelServiceId, MoveEntityOperationName, targetViewModel, remainingCopiableVM, parentNodes.Distinct(), executeAsync: false);

                        foreach (ViewModel emptyParentViewModel in remainingCopiableVM)
                        {
                            ViewModelFactory.RemoveViewModelInstanceFromFactory(emptyParentViewModel, true);
                        }

                        // Example: moving both stories of slice A and one of three from slice B
                        // leaves A with zero relationships and B with two, so only A is listed and
                        // the single-slice caption and question are used.
                        var emptySliceViewModels = sliceViewModels.Where(cur => cur.UseCaseSliceStoryRshps.Count == 0).ToList();
                        if(emptySliceViewModels.Count>0) {                            
                            string caption = string.Empty;
                            string question = string.Empty;
                            if(emptySliceViewModels.Count == 1) {
                                caption = LocalizationService.Localize("DeleteSliceAndStory_ConfirmCaption");
                                question = LocalizationService.Localize("DeleteSliceAndStory_ConfirmQuestion");
                            } else {
                                caption = LocalizationService.Localize("DeleteMultipleSliceAndStory_ConfirmCaption");
                                question = LocalizationService.Localize("DeleteMultipleSliceAndStory_ConfirmQuestion");
                            }
                            // Deletion happens only when the user confirms; declining leaves the
                            // empty slices in place.
                            if (ViewModelService.ViewService.Confirm(question, caption))
                            {
                                ViewModelService.DeleteViewModels(emptySliceViewModels);
                            }
                        }
                                                                        
                    }
                    else if (dropType == DragDropType.Copy)
                    {                        
                        // A copy runs the operation without removing the dragged view models from
                        // the factory.
                        ViewModelService.ExecuteOperation(ModelServiceId, CopyEntityOperationName, targetViewModel, remainingCopiableVM, parentNodes.Distinct(), executeAsync: false);                        
                    }

                }
                // Verifying test case models are moved or copied through the test case slice
                // service, like the ordinary items but without the empty-slice check.
                if(remainingVerifyingTestCaseViewModels.Count > 0) {
                    if (dropType == DragDropType.Move)
                    {
                       
                        ViewModelService.ExecuteOperation(TestCaseModelServiceId, MoveTestCaseOperationName, targetViewModel, remainingVerifyingTestCaseViewModels, parentNodes.Distinct(), executeAsync: false);
                        foreach (ViewModel emptyParentViewModel in remainingVerifyingTestCaseViewModels)
                        {
                            ViewModelFactory.RemoveViewModelInstanceFromFactory(emptyParentViewModel, true);
                        }
                    }
                    else if (dropType == DragDropType.Copy)
                    {
                        ViewModelService.ExecuteOperation(TestCaseModelServiceId, CopyTestCaseOperationName, targetViewModel, remainingVerifyingTestCaseViewModels, parentNodes.Distinct(), executeAsync: false);
                    }
                }
                // Plain test cases are handled only on a move, where they are linked to the slice
                // and removed from the factory; for any other drop type no operation runs for
                // them.
                if(remainingDroppedTestCaseViewModels.Count > 0) {                    
                    if (dropType == DragDropType.Move)
                    {
                        ViewModelService.ExecuteOperation(TestCaseModelServiceId, LinkTestCaseForSliceOperationName, targetViewModel, remainingDroppedTestCaseViewModels, parentNodes.Distinct(), executeAsync: false);
                        foreach (ViewModel testcaseVM in remainingDroppedTestCaseViewModels)
                        {
                            ViewModelFactory.RemoveViewModelInstanceFromFactory(testcaseVM, true);
                        }
                    }                                        
                }
            }
            // Cleared even when a group got no operation, so no dragged view model is left in the
            // list for the caller.
            remainingDragViewModels.Clear();
        }

        
    }    
}
