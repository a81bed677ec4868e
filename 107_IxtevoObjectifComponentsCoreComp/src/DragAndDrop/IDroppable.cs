using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Marks a drop rule for dragging a view model of one type onto a view model of another.
    /// </summary>
    public interface IDroppable<DragViewModelType, TargetViewModelType>
        where DragViewModelType : ViewModel
        where TargetViewModelType : ViewModel
    {
    }
}
