using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für Droppable-Extensions von RiaViewModels mit einem Dialog.
    /// </summary>
    public interface IViewModelDropWithDialogExtension : IViewModelDropExtension
    {
        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        /// <param name="dropPosition">Position des DragDrops vom MouseDown bis zum Loslassen ( optional ) </param>
        void ExecuteDropOn(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType, SemanticPoint dropPosition);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        /// <param name="dropPosition">Position des DragDrops vom MouseDown bis zum Loslassen ( optional ) </param>
        void ExecuteDropBelow(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType, SemanticPoint dropPosition);

        /// <summary>
        /// Ausführung des DragDrops.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        /// <param name="dropPosition">Position des DragDrops vom MouseDown bis zum Loslassen ( optional ) </param>
        void ExecuteDropAbove(ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType, SemanticPoint dropPosition);

        /// <summary>
        /// Liefert den Kontrolldialog für eine ausgeführte Aktion.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        /// <param name="initialDragViewModelsCount">Anzahl ViewModels, die bei der Ausführung des DragDrops übergeben wurden.</param>
        /// <returns></returns>
        ViewModel CreateDialogForDropOn(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType, long initialDragViewModelsCount);

        /// <summary>
        /// Liefert den Kontrolldialog für eine ausgeführte Aktion.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        /// <returns></returns>
        ViewModel CreateDialogForDropAbove(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Liefert den Kontrolldialog für eine ausgeführte Aktion.
        /// </summary>
        /// <param name="targetViewModel">Das Ziel-ViewModel.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        /// <returns></returns>
        ViewModel CreateDialogForDropBelow(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Verarbeitet das Kontroll-Feedback des Dialogs.
        /// </summary>
        /// <param name="dialogModel">Das Ergebnis des Kontrolldialogs.</param>
        /// <param name="targetViewModel">Ziel für den Drop.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void ProcessDialogResultOfDropOn(ViewModel dialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Verarbeitet das Kontroll-Feedback des Dialogs.
        /// </summary>
        /// <param name="dialogModel">Das Ergebnis des Kontrolldialogs.</param>
        /// <param name="targetViewModel">Ziel für den Drop.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void ProcessDialogResultOfDropAbove(ViewModel dialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Verarbeitet das Kontroll-Feedback des Dialogs.
        /// </summary>
        /// <param name="dialogModel">Das Ergebnis des Kontrolldialogs.</param>
        /// <param name="targetViewModel">Ziel für den Drop.</param>
        /// <param name="remainingDragViewModels">Alle DragViewModels, deren Ausführung noch in der gleichen Erweiterung pendend ist.</param>
        /// <param name="dropType">Art des DragDrops (Kopieren, Verschieben, Verknüpfen).</param>
        void ProcessDialogResultOfDropBelow(ViewModel dialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType);

        /// <summary>
        /// Liefert true wenn es einen Kontextdialog für die Ausfüzhrung vom DropOn gibt.
        /// </summary>
        /// <param name="selectActionOrDropOnDialogModel"></param>
        /// <returns></returns>
        [System.Obsolete("Nur noch in einer ValidationDroppable-Extension relevant.")]
        bool HasContextDialogForExecuteDropOn( ViewModel selectActionOrDropOnDialogModel );

        /// <summary>
        /// Liefert den Kontextdialog für die Ausfüzhrung vom DropOn wenn the vorige Methode true liefert.
        /// </summary>
        /// <param name="selectActionOrDropOnDialogModel"></param>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragViewModels"></param>
        /// <returns></returns>
        [System.Obsolete("Nur noch in einer ValidationDroppable-Extension relevant.")]
        ViewModel GetContextDialogForExecuteDropOn( ViewModel selectActionOrDropOnDialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels );

        /// <summary>
        /// Methode um den Kontextdialog anzuzeigen.
        /// </summary>
        /// <param name="contextDialogModel"></param>
        [System.Obsolete("Nur noch in einer ValidationDroppable-Extension relevant.")]
        void ShowContextDialogForExecuteDropOn( ViewModel contextDialogModel );

        /// <summary>
        /// Verarbeitung des Dialogs.
        /// </summary>
        /// <param name="selectActionOrDropOnDialogModel"></param>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragViewModels"></param>
        /// <param name="dropType"></param>
        [System.Obsolete("Nur noch in einer ValidationDroppable-Extension relevant.")]
        void ProcessDialogResultOfDropOnWithContextDialog( ViewModel selectActionOrDropOnDialogModel, ViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType );
    }
}
