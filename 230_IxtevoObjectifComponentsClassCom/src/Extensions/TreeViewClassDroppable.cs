/*
 * Decides where a system class can be dropped in tree views and which rights a drop needs. Targets
 * are limited to source files, element groups, system packages and other system classes, and a
 * class is not dropped on the entity that owns it. Copying is always allowed, a move into a source
 * file or element group needs only read access on the dragged class, and copying into a package or
 * class depends on the functional-scope right to create the dragged entity's type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
    public class TreeViewClassDroppable : 
        ViewModelDroppable<SystemClassViewModel, ViewModel>
    {

        /// <summary>
        /// Full type names checked with IsViewModel, so the view model types of other components
        /// are matched by name.
        /// </summary>
        private static readonly string SystemPackageViewModelFullName = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
        private static readonly string SourceFileViewModelFullName = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SourceFileViewModel";
        private static readonly string ElementGroupViewModellFullName = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel";

        /// <summary>
        /// Checks the owner first and then the target type; for example, a class dropped on the
        /// element group that owns it returns false even though element groups are valid targets.
        /// </summary>
        public override bool IsDroppableOn(SystemClassViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // copy from the same ElementGroup is not possible
            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId ))
            {
                return false;
            }
            // Any target other than a source file, element group, system package or system class
            // is refused.
            if (!IsElementGroupOrSourceFile(targetViewModel) && 
				!targetViewModel.IsViewModel(SystemPackageViewModelFullName) && 
				!(targetViewModel is SystemClassViewModel))
            {
                return false;
            }
            return true;
        }

        public override bool IsCopyAllowed
        {
            get { return true; }
        }
        private bool IsElementGroupOrSourceFile(ViewModel targetViewModel)
        {
            return targetViewModel.IsViewModel(SourceFileViewModelFullName) || 
				targetViewModel.IsViewModel(ElementGroupViewModellFullName);
        }

        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
        {
            // Moving into a source file or element group requires only Read access on the dragged
            // model; other targets use the base rule.
            if (IsElementGroupOrSourceFile(targetViewModel))
            {
                return AccessKind.Read;
            }
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        public override bool HasTargetViewModelFunctionalScopeRightForCopy(ViewModel dragViewModel, ViewModel castedTargetViewModel, DragDropType dropType)
        {
            // For package or class targets, the right depends on the dragged entity's type rather
            // than on the target.
            if (castedTargetViewModel.IsViewModel(SystemPackageViewModelFullName) ||
                castedTargetViewModel is SystemClassViewModel)
            {
                // A dragged model without an entity id gives false; otherwise the entity type's
                // functional-scope right to create decides.
                return dragViewModel.EntityId != null && dragViewModel.EntityId.EntityTypeId.HasFunctionalScopeRightToCreate();
            }
            return base.HasTargetViewModelFunctionalScopeRightForCopy(dragViewModel, castedTargetViewModel, dropType);
        }
    }
}
