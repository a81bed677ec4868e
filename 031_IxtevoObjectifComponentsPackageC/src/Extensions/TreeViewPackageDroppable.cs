/*
 * Decides whether a dragged SystemPackageViewModel may be dropped above, below or onto an item in
 * other components' tree views, and which rights a move or a copy needs. Above and below share one
 * rule in PackageDropWithPositionHelper. Dropping onto an item needs the target to be a package,
 * an element group or one of the listed browser view models. A move onto the package's current
 * owner is refused. Element-group targets require Delete access for a move and use the base copy
 * check; any other target needs the function-scope right to create a package for a copy.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions
{
    /// <summary>
    /// General support for tree-views in other components. It is used by these 
    /// components for receiving packages being dragged and dropped.
    /// </summary>
    public class TreeViewPackageDroppable : ViewModelDroppable<SystemPackageViewModel, ViewModel>
    {
        /// <summary>
        /// These are compared with the exact full name of the target's runtime type, so a subclass
        /// of a listed type does not match.
        /// </summary>
        private static readonly HashSet<string> _validBrowserTypes = new HashSet<string>
        {
            "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewModels.SystemViewModel",
            "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels.ProcessViewModel",
            "Ixtevo.Objectif.Components.SpecificationBrowserComponent.SpecificationBrowserViewModels.SpecificationViewModel",
            "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel",
            "Ixtevo.Objectif.Components.ProductionBrowserComponent.ProductionBrowserViewModels.ProductionViewModel",
            "Ixtevo.Objectif.Components.PimBrowserComponent.PimBrowserViewModels.PIMViewModel",
        };

        /// <summary>
        /// Determine of whether packages can be dropped above the tree item specified
        /// by the <paramref name="targetViewModel"/> parameter.
        /// </summary>
        public override bool IsDroppableAbove(SystemPackageViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // The same helper decides both positions, so above and below always agree.
            return PackageDropWithPositionHelper.IsDroppableBelowOrAbove(dragViewModel, targetViewModel, dropType);
        }

        /// <summary>
        /// Determine of whether packages can be dropped below the tree item specified
        /// by the <paramref name="targetViewModel"/> parameter.
        /// </summary>
        public override bool IsDroppableBelow(SystemPackageViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return PackageDropWithPositionHelper.IsDroppableBelowOrAbove(dragViewModel, targetViewModel, dropType);
        }

        /// <summary>
        /// Determine of whether packages can be dropped onto the tree item specified
        /// by the <paramref name="targetViewModel"/> parameter.
        /// </summary>
        public override bool IsDroppableOn(SystemPackageViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Moving a package onto the item that already owns it is refused. A copy onto the
            // owner passes this check.
            if (dropType == DragDropType.Move
                && dragViewModel.OwnerEntityId != null
                && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // A target passes when it matches at least one of the three kinds; otherwise the drop
            // is refused.
            if (!IsPackageViewModel(targetViewModel)
                && !targetViewModel.IsElementGroupTreeViewModel()
                && !IsValidBrowserViewModel(targetViewModel))
            {
                return false;
            }

            return true;
        }

        private bool IsValidBrowserViewModel(ViewModel targetViewModel)
        {
            return _validBrowserTypes.Contains(targetViewModel.GetType().FullName);
        }

        private static bool IsPackageViewModel(ViewModel targetViewModel)
        {
            return targetViewModel is SystemPackageViewModel;
        }

        public override bool IsCopyAllowed
        {
            // Copying is allowed at this level; the rights checks below still apply.
            get { return true; }
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Moving into an element group requires Delete access on the dragged item. Other
            // targets use the base requirement.
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Delete;
            }

            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        public override bool HasDragViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                // For element groups the base rule decides whether a copy is allowed.
                return base.HasDragViewModelFunctionalScopeRightForCopy(dragViewModel, targetViewModel, dropType);
            }

            // For every other target, a copy is allowed only with the right to create a package.
            return DragDropElementExtensions.HasFunctionScopeRightToCreatePackage();
        }
    }
}
