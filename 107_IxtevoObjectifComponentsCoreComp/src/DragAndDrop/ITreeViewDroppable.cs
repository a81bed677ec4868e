using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    /// <summary>
    /// Interface für IDroppable-Extensions für TreeViews.
    /// </summary>
    public interface ITreeViewDroppable : IViewModelExtension
    {
        /// <summary>
        /// Prüft ob das übergebene Item Oberhalb abgelegt werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <returns>True: über dieser Node darf gedropped werden; False: hier darf nicht gedropped werden.</returns>
        bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// Prüft ob das übergebene Item unterhalb abgelegt werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <returns>True: auf dieser Node darf gedroppt werden; False: hier darf nicht gedropped werden.</returns>
        bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// Prüft ob das übergebene Element auf der Node abgelegt und diese verschoben werden kann.
        /// </summary>
        /// <param name="dragViewModel">Das Drag-ViewModel.</param>
        /// <param name="targetViewModel">Das Zielviewmodel.</param>
        /// <returns>True: unter dieser Node darf gedropped werden; False: hier darf nicht gedropped werden.</returns>
        bool IsDroppableOn(ViewModel dragViewModel, ViewModel targetViewModel);

        /// <summary>
        /// Der ViewModeltyp der gezogen werden darf.
        /// </summary>
        System.Type AcceptedDragViewModelType { get; }
    }
}
