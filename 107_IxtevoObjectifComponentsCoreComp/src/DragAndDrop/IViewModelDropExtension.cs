using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für Droppable-Extensions von RiaViewModels.
    /// </summary>
    public interface IViewModelDropExtension : IDropExtension
    {
        /// <summary>
        /// True, wenn Hinweise für einen Kontrolldialog verfügbar sind.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragViewModels"></param>
        /// <param name="dragDropPosition"></param>
        /// <param name="dropType"></param>
        /// <returns></returns>
        bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType);

        /// <summary>
        /// Liefert den Text der für eine Kontrollabfrage an den Benutzer gezeigt wird.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragViewModels"></param>
        /// <param name="dropType"></param>
        /// <returns></returns>
        string GetConfirmCaption(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Liefert den Text der zur Kontrolle abgefragt wird.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragViewModels"></param>
        /// <param name="dropType"></param>
        /// <returns></returns>
        string GetConfirmQuestion(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Liefert das App-Icon, für die zur Kontrolle dienende MessageBox.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragViewModels"></param>
        /// <param name="dropType"></param>
        /// <returns></returns>
        ConfirmImage GetConfirmIcon(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Liefert ob die gegebene Befehlsservice die zur Behandlung für die übergebene ViewModelklasse hat.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragViewModels"></param>
        /// <param name="dragDropPosition"></param>
        /// <param name="dropType"></param>
        /// <returns></returns>
        bool CanHandleDrop(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void DropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void DropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void ExecuteDropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void DropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void ExecuteDropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);
    }
}
