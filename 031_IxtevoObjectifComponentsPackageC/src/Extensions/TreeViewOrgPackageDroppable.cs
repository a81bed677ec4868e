/*
 * Gives drop rules for dragging an organization package in the tree. Dropping above or below is
 * passed to PackageDropWithPositionHelper. Dropping onto a target accepts another organization
 * package or the organization browser root, except for a move into the package's current owner.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

public class TreeViewOrgPackageDroppable : ViewModelDroppable<OrgPackageViewModel, ViewModel>
{
    /// <summary>
    /// This set is narrower than the helper's organization set: only the organization browser
    /// counts here.
    /// </summary>
    private static readonly HashSet<string> _validBrowserTypes = new HashSet<string>
    {
        "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.OrganizationBrowserViewModel",
    };

    public override bool IsDroppableAbove(OrgPackageViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        return PackageDropWithPositionHelper.IsDroppableBelowOrAbove(dragViewModel, targetViewModel, dropType);  
    }

    public override bool IsDroppableBelow(OrgPackageViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        return PackageDropWithPositionHelper.IsDroppableBelowOrAbove(dragViewModel, targetViewModel, dropType);
    }

    public override bool IsDroppableOn(OrgPackageViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        // Only moves are refused here. For example, dragging a package owned by X onto X is
        // refused as a move but passes on to the type checks as a copy.
        if (dropType == DragDropType.Move && dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
        {
            // If dragging a package to its current owner
            return false;
        }

        return IsPackageViewModel(targetViewModel) || this.IsValidBrowserViewModel(targetViewModel);
    }

    private bool IsValidBrowserViewModel(ViewModel targetViewModel)
    {
        return _validBrowserTypes.Contains(targetViewModel.GetType().FullName!);
    }

    private static bool IsPackageViewModel(ViewModel targetViewModel)
    {
        return targetViewModel is OrgPackageViewModel;
    }

    public override bool IsCopyAllowed => true;
}
