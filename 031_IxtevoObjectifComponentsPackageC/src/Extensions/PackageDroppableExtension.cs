/*
 * Decides whether a dragged view model may be dropped onto a package, and which rights a move or
 * copy needs. IsDroppableOn turns down targets without an entity id and dragged Review entities.
 * Items that have an owner are handled on their own: they may move to a different package, or be
 * copied when a functional scope right allows it. Items without an owner need an IPackage target
 * of the same context kind. If that target is outside the current session context, only the four
 * context-independent types pass; otherwise a fixed list of entity types is accepted. Requirement
 * moves require Delete access.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;

using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

public class PackageDroppableExtension : ViewModelDroppable<ViewModel, ViewModel>
{
    /// <summary>
    /// Compared with the dragged item's EntityTypeId, and checked before every other rule except
    /// the target id check.
    /// </summary>
    private readonly List<string> _forbiddenPackageDroppableEntities = new List<string>
    {
        "Ixtevo.Objectif.Components.EntityComponent.Entities.Review",
    };

    private const string PackageEntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

    public override bool IsSessionContextIndependent => true;

    /// <summary>
    /// An iterator, so the list is produced anew on each enumeration. IsDroppableOn uses it for
    /// targets outside the current session context.
    /// </summary>
    public override IEnumerable<string> AllowedContextIndependentEntityTypes
    {
        get
        {
            yield return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            yield return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
            yield return "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
            yield return "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
        }
    }

    public override bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        bool result = false;
        if (targetViewModel.EntityId == null)
        {
            return false;
        }

        if (dragViewModel.EntityId != null && _forbiddenPackageDroppableEntities.Contains(dragViewModel.EntityId.EntityTypeId))
        {
            return false;
        }

        // Items that have an owner return from this branch and never reach the context kind or
        // type-list checks. Both the owner and the target must be packages. For example, a
        // requirement owned by package A, moved onto package B, returns true; moved onto A, it
        // returns false. A copy onto either package depends on the right check. Any other drop
        // type returns false.
        if (dragViewModel.OwnerEntityId != null)
        {
            bool isTargetSameAsOwner = targetViewModel.EntityId.EqualsIgnoreVersion(dragViewModel.OwnerEntityId);
            bool isTargetAndOwnerPackage =
                targetViewModel.EntityId.EntityTypeId == PackageDroppableExtension.PackageEntityTypeId &&
                dragViewModel.OwnerEntityId.EntityTypeId == PackageDroppableExtension.PackageEntityTypeId;

            if (dropType == DragDropType.Move && isTargetAndOwnerPackage && isTargetSameAsOwner == false)
            {
                return true;
            }

            return dropType == DragDropType.Copy && isTargetAndOwnerPackage && DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(null, dragViewModel.EntityId.StereoTypeId, targetViewModel.EntityId!.ContextId);
        }

        // From here on the dragged item has no owner.
        if (dragViewModel.EntityId == null || targetViewModel.EntityId.EntityTypeId != PackageDroppableExtension.PackageEntityTypeId)
        {
            return false;
        }

        // Both ids must have the same ContextKind.
        if (dragViewModel.EntityId.ContextKind != targetViewModel.EntityId.ContextKind)
        {
            return false;
        }

        // For a target outside the current session context, only the types in
        // AllowedContextIndependentEntityTypes are accepted.
        if (RiaFramework.RiaViewModel.CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(targetViewModel.EntityId) == false)
        {
            if (this.AllowedContextIndependentEntityTypes.Any(type => type == dragViewModel.EntityId.EntityTypeId))
            {
                return true;
            }
            return false;
        }

        // Matching is by exact type-id string. IPackage is in the list, so packages can be dropped
        // into packages.
        result =
            dragViewModel.EntityId.EntityTypeId == PackageDroppableExtension.PackageEntityTypeId ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.SourceFiles" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona" ||
            dragViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";

        return result;
    }

    public override bool IsCopyAllowed => true;

    public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        // A dragged item without an entity id gets an empty type string and falls through to the
        // base rule.
        var dragViewModelType = dragViewModel.EntityId != null ? dragViewModel.EntityId.EntityTypeId : string.Empty;
        if (dragViewModelType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement" ||
            dragViewModelType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference")
        {
            // Moving a Requirement or RequirementReference requires Delete access on the dragged
            // item instead of the base requirement.
            return AccessKind.Delete;
        }

        return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
    }

    public override bool HasDragViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
    {
        // Both ids must be present. The right is checked for the dragged item's stereotype within
        // the target's context.
        return dragViewModel.EntityId != null
               && targetViewModel.EntityId != null
               && DragDropElementExtensions.HasFunctionalScopeRightToCreateInContext(null, dragViewModel.EntityId.StereoTypeId, targetViewModel.EntityId.ContextId);
    }
}
