/*
 * Base drop rule for dragging tree or diagram items onto packages and element groups. It
 * dispatches on the drop type to Copy, Link and Move checks that subclasses may override. Each
 * check recognises the target by its view model class name and combines the access flags with the
 * element group drop right and the creation rights from DragDropElementExtensions. The access-kind
 * overrides report matching requirements to ViewModelDroppable: Read on the dragged item for
 * copies into packages or groups and for moves into groups, and ElementGroupDropRight on a group
 * target. Subclasses supply the type name of the link that a Link drop creates.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    public abstract class TreeViewDiagramDroppable<DragViewModelType, 
                                                   TargetViewModelType>

                                                   : ViewModelDroppable<DragViewModelType, TargetViewModelType>,
                                                     IDroppable<DragViewModelType, TargetViewModelType> 

    where DragViewModelType : ViewModel 
    where TargetViewModelType : ViewModel
    {
        /// <summary>
        /// These strings equal DragDropElementExtensions.PackageViewModelFullName and
        /// ElementGroupViewModelFullName, so the two must be changed together.
        /// </summary>
        private const string PackageViewName = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";
        private const string ElementGroupName = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel";

        /// <summary>
        /// This type name is checked for the functional-scope creation right on every Link drop.
        /// </summary>
        public abstract string CreatedLinkViewModelType { get; }

        /// <summary>
        /// Any drop type other than Copy, Link or Move is refused.
        /// </summary>
        public override bool IsDroppableOn(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            switch (dropType)
            {
                case DragDropType.Copy:
                    return CanExecuteDiagramCopy(dragViewModel, targetViewModel, dropType);
                case DragDropType.Link:
                    return CanExecuteDiagramLink(dragViewModel, targetViewModel, dropType);
                case DragDropType.Move:
                    return CanExecuteDiagramMove(dragViewModel, targetViewModel, dropType);
                default:
                    return false;
            }
        }

        /// <summary>
        /// A copy into a package needs the right to create an entity of the dragged item's type. A
        /// copy into an element group needs only read access on the dragged item and the drop right
        /// on the group's entity id.
        /// </summary>
        public virtual bool CanExecuteDiagramCopy(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsViewModel(PackageViewName))
            {
                return dragViewModel.HasReadAccessKind &&
                       targetViewModel.HasWriteAccessKind && DragDropElementExtensions.HasFunctionalScopeRightToCreate(dragViewModel.EntityId.EntityTypeId);
            }

            if (targetViewModel.IsViewModel(ElementGroupName))
            {
                return dragViewModel.HasReadAccessKind && targetViewModel.EntityId.CheckElementGroupDropRight();
            }
            

            return false;
        }

        /// <summary>
        /// Links are allowed only into packages. They need read access on the dragged item, write
        /// access on the package and the right to create CreatedLinkViewModelType.
        /// </summary>
        public virtual bool CanExecuteDiagramLink(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            if (!targetViewModel.IsViewModel(PackageViewName))
            {
                return false;
            }

            return dragViewModel.HasReadAccessKind && 
                   targetViewModel.HasWriteAccessKind && DragDropElementExtensions.HasFunctionalScopeRightToCreate(CreatedLinkViewModelType);
        }

        /// <summary>
        /// Element group targets are checked before IsDiagramMoveAllowed, so a subclass that turns
        /// off diagram moves still allows moves into groups. A drop onto the entity that already
        /// owns the dragged item is refused, and after that only packages are accepted.
        /// </summary>
        public virtual bool CanExecuteDiagramMove(DragViewModelType dragViewModel, TargetViewModelType targetViewModel, DragDropType dropType)
        {
            if (targetViewModel.IsViewModel(ElementGroupName))
            {
                return dragViewModel.HasReadAccessKind && targetViewModel.EntityId.CheckElementGroupDropRight();
            }

            if (!IsDiagramMoveAllowed)
            {
                return false;
            }

            if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
            {
                return false;
            }

            if (!targetViewModel.IsViewModel(PackageViewName))
            {
                return false;
            }
            
            return dragViewModel.HasWriteAccessKind &&
                   targetViewModel.HasWriteAccessKind;
        }

        /// <summary>
        /// When this is false, only moves into element groups remain possible.
        /// </summary>
        public virtual bool IsDiagramMoveAllowed { get { return true; } }
        public override bool IsCopyAllowed { get { return true; } }
        public override bool IsLinkAllowed { get { return true; } }

        /// <summary>
        /// Package and element group targets require only Read on the dragged item, matching
        /// CanExecuteDiagramCopy. Every other target uses the base rule.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForCopy(ViewModel dragViewModel, 
                                                                             ViewModel targetViewModel,
                                                                             DragDropType dropType)
        {
            if (targetViewModel.IsViewModel(PackageViewName) || targetViewModel.IsViewModel(ElementGroupName))
            {
                return AccessKind.Read;
            }
            return base.GetRequiredDragViewModelAccessKindForCopy(dragViewModel, targetViewModel, dropType);
        }

        /// <summary>
        /// Only element group targets lower the move requirement to Read. A package move still uses
        /// the base rule, while CanExecuteDiagramMove checks write access on the dragged item.
        /// </summary>
        public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel, 
                                                                             ViewModel targetViewModel,
                                                                             DragDropType dropType)
        {
            if (targetViewModel.IsViewModel(ElementGroupName))
            {
                return AccessKind.Read;
            }
            return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
        }

        /// <summary>
        /// A group target requires ElementGroupDropRight, the same kind that
        /// CheckElementGroupDropRight tests in the Copy and Move checks.
        /// </summary>
        public override AccessKind GetRequiredTargetViewModelAccessKindForCopy(ViewModel dragViewModel, 
                                                                               ViewModel castedTargetViewModel,
                                                                               DragDropType dropType)
        {
            if (castedTargetViewModel.IsViewModel(ElementGroupName))
            {
                return DragDropElementExtensions.ElementGroupDropRight;
            }
            return base.GetRequiredTargetViewModelAccessKindForCopy(dragViewModel, castedTargetViewModel, dropType);
        }
        public override AccessKind GetRequiredTargetViewModelAccessKindForMove(ViewModel dragViewModel, 
                                                                               ViewModel castedTargetViewModel,
                                                                               DragDropType dropType)
        {
            if (castedTargetViewModel.IsViewModel(ElementGroupName))
            {
                return DragDropElementExtensions.ElementGroupDropRight;
            }
            return base.GetRequiredTargetViewModelAccessKindForMove(dragViewModel, castedTargetViewModel, dropType);
        }        
    }
}
