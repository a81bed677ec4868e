/*
 * Decides whether a dragged verifying-test-case link can be dropped onto a target view model, and
 * which access rights that drop needs. The target counts as a requirement slice only when its
 * runtime type's full name matches, and its TestCases property is read by reflection, so the
 * requirement types are never referenced directly. IsDroppableOn refuses a drop onto the link's
 * own parent slice, onto anything that is not a requirement slice, or onto a slice that already
 * lists the same source test case. Otherwise the verify relationship check decides. The two target
 * access-kind overrides reuse the same type check before falling back to the base class.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Extensions
{
    public class RequirementSliceVerifyingTestCaseDroppable : ViewModelDroppable<RequirementSliceVerifyingTestCaseModel, ViewModel>
    {
        public override bool IsDroppableOn(RequirementSliceVerifyingTestCaseModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {      
            // Same RequirementSlice, no move
            if (dragViewModel.ParentViewModel.EntityId != null &&
                dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // We cannot really use "as", because we have no dependency to RequirementComponent (vertical slicing)
            Type targetViewModelType;
            // targetViewModelType is filled even when the check fails, and SliceContainsTestCase
            // reuses it for the reflection lookup.
            if (!IsRequirementSliceViewModel(targetViewModel, out targetViewModelType))
            {
                return false;
            }

            // Matching ignores versions, so a slice that already lists any version of the dragged
            // link's source test case rejects the drop.
            if (SliceContainsTestCase(targetViewModel, targetViewModelType, dragViewModel))
            {
                return false;
            }

            // A move needs the verify relationship to be creatable from the dragged link, a copy
            // from its source test case, to the target.
            return (dropType == DragDropType.Move ? dragViewModel.EntityId : dragViewModel.SourceTestCaseId).CanCreateRelationship(targetViewModel.EntityId, "TestCaseVerifyReqRshp");
        }

        private static bool IsRequirementSliceViewModel(ViewModel targetViewModel, out Type targetViewModelType)
        {
            targetViewModelType = targetViewModel.GetType();
            // Only an exact full-name match passes; a derived type with a different name is not
            // treated as a requirement slice.
            return targetViewModelType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementSliceViewModel";
        }

        private static bool SliceContainsTestCase(ViewModel targetViewModel, Type targetViewModelType,
            RequirementSliceVerifyingTestCaseModel dragViewModel)
        {
            // If the property value is not a ReadOnlyObservableCollection<ViewModel>, the as-cast
            // yields null and the slice is treated as not containing the test case.
            var testCases = targetViewModelType.GetProperty("TestCases").GetValue(targetViewModel) as ReadOnlyObservableCollection<ViewModel>;
            if (testCases == null)
            {
                return false;
            }
            // Each entry is cast directly rather than with as, so an entry of another type throws
            // InvalidCastException instead of being skipped.
            return testCases.Any(
                testCase => ((RequirementSliceVerifyingTestCaseModel) testCase).SourceTestCaseId.EqualsIgnoreVersion(
                    dragViewModel.SourceTestCaseId));
        }

        public override bool IsCopyAllowed
        {
            get { return true; }
        }

        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            Type targetViewModelType;
            // A requirement slice target needs Write access for a move; any other target keeps the
            // base class rule.
            if (IsRequirementSliceViewModel(castedTargetViewModel, out targetViewModelType))
                {
                return AccessKind.Write;
            }
            
            return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType);
        }

        public override AccessKind GetRequiredTargetViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            Type targetViewModelType;
            // Copy uses the same rule as move: Write on a requirement slice, the base class result
            // otherwise.
            if (IsRequirementSliceViewModel(castedTargetViewModel, out targetViewModelType))
            {
                return AccessKind.Write;
            }

            return base.GetRequiredTargetViewModelAccessKindForCopy(dragViewModel, castedTargetViewModel, dropType);
        }

        /// <summary>
        /// A copy needs Create access on the dragged model, whatever the target is.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return AccessKind.Create;
        }
    }
}
