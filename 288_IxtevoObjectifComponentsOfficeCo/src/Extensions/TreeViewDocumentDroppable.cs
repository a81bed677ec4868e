/*
 * Decides where a dragged DocumentViewModel may land in a tree and what access a move needs. Above
 * and below share IsDroppableAboveOrBelow, which allows a position only next to another document
 * with the same owner. That document must sit either inside a position-sorted system package in
 * one of the listed project browsers, or inside another document. Dropping onto a target is
 * allowed for system packages, documents and element groups. A move into an element group requires
 * Create access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Extensions
{
    public class TreeViewDocumentDroppable : ViewModelDroppable<DocumentViewModel, ViewModel>
    {
        public override bool IsDroppableAbove(DocumentViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel);
        }

        public override bool IsDroppableBelow(DocumentViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            return IsDroppableAboveOrBelow(dragViewModel, targetViewModel);
        }

        public override bool IsDroppableOn(DocumentViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Dropping onto the document's own owner is refused, because the document already
            // lives there.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Dropping onto the current parent is refused for the same reason. This check only
            // runs when the document has an owner.
            if (dragViewModel.OwnerEntityId != null && dragViewModel.ParentViewModel.EntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            // Only these three kinds of container accept a document dropped onto them.
            return (targetViewModel is SystemPackageViewModel) || (targetViewModel is DocumentViewModel) || targetViewModel.IsElementGroupTreeViewModel();
        }

        private static bool IsDroppableAboveOrBelow(DocumentViewModel dragViewModel, ViewModel targetViewModel)
        {
            // A document cannot be positioned relative to itself.
            if (dragViewModel == targetViewModel)
            {
                return false;
            }

            if (dragViewModel.OwnerEntityId != null && !dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.OwnerEntityId))
            {
                return false;
            }

            // Only another document can serve as a sibling anchor.
            if (!(targetViewModel is DocumentViewModel))
            {
                return false;
            }

            // Inside a system package, the manual order only takes effect when the package sorts
            // by position. With any other sort kind, such as sorting by name, an above or below
            // drop is refused.
            if (targetViewModel.ParentViewModel is SystemPackageViewModel targetSystemPackageViewModel)
            {
                if (targetSystemPackageViewModel.PackageSortKind != Objectif.Components.EntityComponent.EntityEnums.PackageSortKind.Position)
                {
                    return false;
                }

                // The package must also belong to a project browser.
                return IsValidProjectBrowserViewModel(targetViewModel.ParentViewModel);
            }

            // Documents nested under a document may always be reordered.
            if (targetViewModel.ParentViewModel is DocumentViewModel)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches the full type name of the topmost view model in the target's tree against a
        /// fixed list. For example, a package whose topmost view model is the process browser's
        /// ProcessViewModel passes, while any type missing from the list fails.
        /// </summary>
        private static bool IsValidProjectBrowserViewModel(ViewModel targetViewModel)
        {
            List<string> validProjectBrowserViewModels = new List<string>
            {
                "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewModels.SystemViewModel",
                "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels.ProcessViewModel",
                "Ixtevo.Objectif.Components.SpecificationBrowserComponent.SpecificationBrowserViewModels.SpecificationViewModel",
                "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel",
                "Ixtevo.Objectif.Components.ProductionBrowserComponent.ProductionBrowserViewModels.ProductionViewModel",
                "Ixtevo.Objectif.Components.PimBrowserComponent.PimBrowserViewModels.PIMViewModel"
            };

            return validProjectBrowserViewModels.Contains(targetViewModel.TopMostViewModel.GetType().FullName);
        }

        /// <summary>
        /// Unlike the project check, this one compares the type name of the given view model itself
        /// rather than that of its topmost ancestor.
        /// </summary>
        private static bool IsValidOrganizationBrowserViewModel(ViewModel targetViewModel)
        { 
            List<string> validOrganizationBrowserViewModels = new List<string>
            {
                "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.OrganizationBrowserViewModel"
            };

            return validOrganizationBrowserViewModels.Contains(targetViewModel.GetType().FullName);
        }

        /// <summary>
        /// Moving into an element group counts as creating a new entry there, so Create access is
        /// demanded. Every other target uses the base class's rule for a move below.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsElementGroupTreeViewModel())
            {
                return AccessKind.Create;
            }

            return base.GetRequiredDragViewModelAccessKindForMoveBelow(dragViewModel, targetViewModel, dropType);
        }
    }
}
