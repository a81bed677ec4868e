using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für Dateien Derived Droppable-Extensions.
    /// </summary>
    public interface IFileDropExtension : IDropExtension
    {
        /// <summary>
        /// Ist das ViewModel ein valides Ziel?
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <returns></returns>
        bool CanDropOn(ViewModel targetViewModel);

        /// <summary>
        /// Wird die Datei auf den Knoten gedropped, dann wird diese Methode aufgerufen.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragFiles"></param>
        /// <param name="dropType"></param>
        void DropOn(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType);

        /// <summary>
        /// Wird die Datei unter den Knoten gedropped, dann wird diese Methode aufgerufen.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragFiles"></param>
        /// <param name="dropType"></param>
        void DropBelow(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType);

        /// <summary>
        /// Wird die Datei über den Knoten gedropped, dann wird diese Methode aufgerufen.
        /// </summary>
        /// <param name="targetViewModel"></param>
        /// <param name="remainingDragFiles"></param>
        /// <param name="dropType"></param>
        void DropAbove(ViewModel targetViewModel, ref List<string> remainingDragFiles, DragDropType dropType);

        /// <summary>
        /// Die Extension wird abhängig vom Kontext des TreeViews geladen.
        /// </summary>
        bool IsSessionContextIndependent { get; }
    }
}
