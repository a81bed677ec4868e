/*
 * Decides whether a tree item may be moved above or below another, that is, reordered next to it.
 * IsDroppableBelowOrAbove first applies quick guards: the drop must be a move, both items need
 * entity ids, the ids must differ, the contexts must be the same, and both view model types must
 * be in the allowed set. CanDropOnTarget then judges by the target's parent. Under a package
 * parent, that parent must sort by position and the tree's topmost view model must be a browser of
 * the matching kind. Directly under a browser, source and target must be the same package kind.
 * All types are compared by full-name strings, so DirectoryProductViewModel is matched without a
 * type reference.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows.Controls;

public static class PackageDropWithPositionHelper
{
    private static readonly string SystemPackageViewModelType = typeof(SystemPackageViewModel).FullName!;
    private static readonly string OrgPackageViewModelType = typeof(OrgPackageViewModel).FullName!;
    private static readonly string DirectoryProductViewModelType = "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel";

    /// <summary>
    /// Organization-side browser types, compared either with the target's TopMostViewModel or with
    /// its parent's type.
    /// </summary>
    private static HashSet<string> validOrganizationBrowserTypes = new HashSet<string>
    {
        "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.OrganizationBrowserViewModel",
        "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels.OrganizationProcessViewModel",
    };

    /// <summary>
    /// Project-side browser types, used the same way for system packages.
    /// </summary>
    private static HashSet<string> validProjectBrowserTypes = new HashSet<string>
    {
        "Ixtevo.Objectif.Components.SystemBrowserComponent.SystemBrowserViewModels.SystemViewModel",
        "Ixtevo.Objectif.Components.ProcessBrowserComponent.ProcessBrowserViewModels.ProcessViewModel",
        "Ixtevo.Objectif.Components.SpecificationBrowserComponent.SpecificationBrowserViewModels.SpecificationViewModel",
        "Ixtevo.Objectif.Components.PsmBrowserComponent.PsmBrowserViewModels.PSMViewModel",
        "Ixtevo.Objectif.Components.ProductionBrowserComponent.ProductionBrowserViewModels.ProductionViewModel",
        "Ixtevo.Objectif.Components.PimBrowserComponent.PimBrowserViewModels.PIMViewModel",
    };

    private static readonly HashSet<string> AllowedDropAboveBelowViewModels = new HashSet<string>
    {
        SystemPackageViewModelType,
        OrgPackageViewModelType,
        DirectoryProductViewModelType
    };

    /// <summary>
    /// Example: a move of a SystemPackageViewModel onto another one in the same context returns
    /// true when their parent is a SystemPackageViewModel sorted by Position and the topmost view
    /// model is SystemViewModel. The same pair dropped as a copy returns false.
    /// </summary>
    public static bool IsDroppableBelowOrAbove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        if (dropType != DragDropType.Move)
            return false; 
        if (dragViewModel?.EntityId == null || targetViewModel?.EntityId == null)
            return false;
        // Equal ids mean the item is being dropped next to itself.
        if (dragViewModel.EntityId.Id == targetViewModel.EntityId.Id)
            return false;
        if (dragViewModel.EntityId.ContextId != targetViewModel.EntityId.ContextId)
            return false;
        var sourceType = dragViewModel.GetType();
        if (sourceType == null || !AllowedDropAboveBelowViewModels.Contains(sourceType.FullName!))
            return false;

        var targetType = targetViewModel.GetType();
        if (targetType == null || !AllowedDropAboveBelowViewModels.Contains(targetType.FullName!))
            return false;

        return CanDropOnTarget(targetViewModel, sourceType.FullName!);
    }

    /// <summary>
    /// The parent type is tested before the source type. This means a DirectoryProductViewModel
    /// source can only succeed under a package parent, and with any other parent it reaches the
    /// final false.
    /// </summary>
    private static bool CanDropOnTarget(ViewModel targetViewModel, string sourceViewModelType)
    {
        var parentViewModel = targetViewModel.ParentViewModel;
        if (parentViewModel is null)
            return false;
        // When the parent is a package, the source type is not consulted. Only the parent's sort
        // kind and the browser type at the top of the tree decide.
        if (parentViewModel is SystemPackageViewModel systemPackageVm)
        {
            return systemPackageVm.PackageSortKind == PackageSortKind.Position &&
                   validProjectBrowserTypes.Contains(targetViewModel.TopMostViewModel.GetType().FullName!);
        }

        if (parentViewModel is OrgPackageViewModel orgPackageVm)
        {
            return orgPackageVm.PackageSortKind == PackageSortKind.Position &&
                   validOrganizationBrowserTypes.Contains(targetViewModel.TopMostViewModel.GetType().FullName!);
        }
        // The parent is not a package here, so the target sits at the top level under its parent.
        // The dragged and target items must be the same package kind, and the parent must be a
        // browser of that kind.
        if (sourceViewModelType == SystemPackageViewModelType)
        {
            return targetViewModel is SystemPackageViewModel &&
                   validProjectBrowserTypes.Contains(parentViewModel.GetType().FullName!);
        }

        if (sourceViewModelType == OrgPackageViewModelType)
        {
            return targetViewModel is OrgPackageViewModel &&
                   validOrganizationBrowserTypes.Contains(parentViewModel.GetType().FullName!);
        }

        return false;
    }
}
