using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für IDroppable-Extensions für Dateien.
    /// </summary>
    public interface IFileDroppable : IViewModelExtension
    {
        /// <summary>
        /// Prüft ob das übergebene Item Oberhalb abgelegt werden kann.
        /// </summary>
        /// <param name="targetViewModel">Item auf dem abgelegt werden soll.</param>
        /// <param name="fileOrDirectory">DragItem.</param>
        /// <returns>True: über dieser Node darf gedropped werden; False: hier darf nicht gedropped werden.</returns>
        bool IsDroppableAbove(ViewModel targetViewModel, string fileOrDirectory);

        /// <summary>
        /// Prüft ob das übergebene Item im Inneren abgelegt werden kann.
        /// </summary>
        /// <param name="targetViewModel">Item auf dem abgelegt werden soll.</param>
        /// <param name="fileOrDirectory">DragItem.</param>
        /// <returns>True: unter dieser Node darf gedropped werden; False: hier darf nicht gedropped werden.</returns>
        bool IsDroppableBelow(ViewModel targetViewModel, string fileOrDirectory);

        /// <summary>
        /// Prüft ob das übergebene Item auf der Node abgelegt und diese verschoben werden kann.
        /// </summary>
        /// <param name="targetViewModel">Item auf dem abgelegt werden soll.</param>
        /// <param name="fileOrDirectory">DragItem.</param>
        /// <returns>True: auf dieser Node darf gedroppt werden; False: hier darf nicht gedropped werden.</returns>
        bool IsDroppableOn(ViewModel targetViewModel, string fileOrDirectory);

        /// <summary>
        /// Der ViewModeltyp auf den Gedropped werden darf.
        /// </summary>
        System.Type AcceptedTargetViewModelType { get; }

        /// <summary>
        /// Die Extension wird abhängig vom Kontext des TreeViews geladen.
        /// </summary>
        bool IsSessionContextIndependent { get; }
    }
}
