using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    /// <summary>
    /// Diese Klasse ist für die DragAndDrop-Operationen zwischen den HierarchicalQueryPropertyViewModels zuständig.
    /// </summary>
    public class HierarchicalQueryPropertyListViewDroppable : IListViewDroppable, IViewModelExtension
    {
        /// <summary>
        /// Both items must be hierarchical query properties of the same non-read-only dialog model;
        /// reordering across dialogs is refused.
        /// </summary>
        private bool IsDroppable(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            HierarchicalQueryPropertyViewModel dragHierarchicalQueryPropertyViewModel = dragViewModel as HierarchicalQueryPropertyViewModel;
            HierarchicalQueryPropertyViewModel targetHierarchicalQueryPropertyViewModel = targetViewModel as HierarchicalQueryPropertyViewModel;
            if (dragHierarchicalQueryPropertyViewModel == null || targetHierarchicalQueryPropertyViewModel == null)
            {
                return false;
            }

            // The dialog models are compared by reference, so two equal but distinct instances
            // count as different.
            if (dragHierarchicalQueryPropertyViewModel.DialogModel == null || targetHierarchicalQueryPropertyViewModel.DialogModel == null || dragHierarchicalQueryPropertyViewModel.DialogModel != targetHierarchicalQueryPropertyViewModel.DialogModel)
            {
                return false;
            }

            // Read-only dialogs forbid any reordering.
            return !dragHierarchicalQueryPropertyViewModel.DialogModel.IsReadOnly;
        }

        /// <summary>
        ///    Gibt <code>true</code> zurück, wenn dragViewModel oberhalb des targetViewModels abgelegt werden kann, <code>false</code> wenn nicht.
        /// </summary>
        /// <param name="dragViewModel">ViewModel, welches abgelegt werden soll (passendes ViewModel)</param>
        /// <param name="targetViewModel">ViewModel, auf das abgelegt werden soll</param>
        /// <returns><code>true</code>, wenn Drop möglich ist, <code>false</code> wenn nicht</returns>
        
        public bool IsDroppableAbove(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            return this.IsDroppable(dragViewModel, targetViewModel);
        }

        /// <summary>
        ///    Gibt <code>true</code> zurück, wenn dragViewModel unterhalb des targetViewModels abgelegt werden kann, <code>false</code> wenn nicht.
        /// </summary>
        /// <param name="dragViewModel">ViewModel, welches abgelegt werden soll (passendes ViewModel)</param>
        /// <param name="targetViewModel">ViewModel, auf das abgelegt werden soll</param>
        /// <returns><code>true</code>, wenn Drop möglich ist, <code>false</code> wenn nicht</returns>
        public bool IsDroppableBelow(ViewModel dragViewModel, ViewModel targetViewModel)
        {
            return this.IsDroppable(dragViewModel, targetViewModel);
        }

        /// <summary>
        /// Eine Callback-Funktion welche vor dem dem Drop-Event aufgerufen wird, Hier implementieren Sie anwendungsfallsspezifische Aktionen, in diesem Fall wird nichts unternommen
        /// </summary>
        /// <param name="dragViewModel">Zu bewegendes ViewModel</param>
        /// <param name="targetViewModel">Ziel ViewModel</param>
        public void OnBeforeDrop(ViewModel dragViewModel, ViewModel targetViewModel)
        {
        }

        /// <summary>
        /// Eine Callback-Funktion welche nach dem Drop-Event aufgerufen wird, Hier implementieren Sie anwendungsfallsspezifische Aktionen, in diesem Fall wird nichts unternommen
        /// </summary>
        /// <param name="dragViewModel">Zu bewegendes ViewModel</param>
        /// <param name="targetViewModel">Ziel ViewModel</param>
        public void OnAfterDrop(ViewModel dragViewModel, ViewModel targetViewModel)
        {
        }

        /// <summary>
        /// Gibt den passenden Typ von ViewModels zurück, auf welchem Drap/Drop angewendet wird
        /// </summary>
        public System.Type AcceptedDragViewModelType
        {
            get { return typeof(HierarchicalQueryPropertyViewModel); }
        }
    }
}
