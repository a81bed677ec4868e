using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für Droppable-Extensions.
    /// </summary>
    public interface IDropExtension : IViewModelExtension
    {
        /// <summary>
        /// Priorität der Extensionmethode für DD. Je höher der Wert, desto komplexer ist die Ausführung. Die Serviceklasse
        /// befragt zuerst alle komplexen Methoden, die Ausführung erfolgt dann aber von unten - also den leichteren Methoden nach.
        /// </summary>
        int Priority
        {
            // Higher means more complex. All extensions are queried from highest to lowest, but
            // execution then runs from the lowest up.
            get;
        }

        /// <summary>
        /// Der ViewModeltyp auf den Gedropped werden soll.
        /// </summary>
        System.Type AcceptedTargetViewModelType
        {
            // Extension applies only to drops on this target view model type.
            get;
        }
    }
}
