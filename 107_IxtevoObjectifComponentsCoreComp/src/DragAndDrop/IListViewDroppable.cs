using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für IDroppable-Extensions für sortierbare RiaListViewGrids.
    /// </summary>
    public interface IListViewDroppable : IViewModelExtension
    {
        /// <summary>
        /// Prüft ob das übergebene Element vor der Zielzeile abgelegt werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das zu verschiebende ViewModel.</param>
        /// <param name="targetViewModel">Das Ziel-ViewModel, über dem das DragItem losgelassen wird.</param>
        /// <returns>True, wenn über dieser Zeile gedropped werden darf; False wenn der Drop hier nicht erlaubt ist.</returns>
        bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// Prüft ob das übergebene Element unter der Zielzelle abgelegt werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das zu verschiebende ViewModel.</param>
        /// <param name="targetViewModel">Das Ziel-ViewModel, unter dem das DragItem losgelassen wird.</param>
        /// <returns>True, wenn unter dieser Zeile gedropped werden darf; False wenn der Drop hier nicht erlaubt ist.</returns>
        bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// Prüft vor dem Drop ob ein erneutes Neuladen der Liste nötig ist.
        /// </summary>
        /// <param name="dragViewModel">Das zu verschiebende ViewModel.</param>
        /// <param name="targetViewModel">Das Ziel-ViewModel, unter dem das DragItem losgelassen wird.</param>
        void OnBeforeDrop(ViewModel dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// Prüft nach dem Drop ob ein erneutes Neuladen der Liste nötig ist.
        /// </summary>
        /// <param name="dragViewModel">Das zu verschiebende ViewModel.</param>
        /// <param name="targetViewModel">Das Ziel-ViewModel, unter dem das DragItem losgelassen wird.</param>
        void OnAfterDrop(ViewModel dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// Der ViewModeltyp der gezogen werden darf.
        /// </summary>
        System.Type AcceptedDragViewModelType { get; }
    }
}
