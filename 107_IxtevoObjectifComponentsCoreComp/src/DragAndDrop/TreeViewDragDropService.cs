/*
 * Finds the registered view-model extensions that can accept a given dragged view model. It
 * filters the extensions from ExtensionService down to ITreeViewDroppable ones whose accepted type
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop
{
    public static class TreeViewDragDropService
    {
        public static IEnumerable<ITreeViewDroppable> GetTreeViewDroppables(ViewModel dragViewModel)
        {
            // Because the method is an iterator, this null check only runs when enumeration
            // starts, not when the method is called.
            if (dragViewModel == null)
            {
                throw new ArgumentNullException(nameof(dragViewModel));
            }

            var viewModelExtensions = ExtensionService.GetViewModelExtensions().OfType<ITreeViewDroppable>();

            foreach (var treeViewDroppable in viewModelExtensions)
            {
                // This compares exact types, so a dragged subclass of the accepted type does not
                // match.
                if (treeViewDroppable.AcceptedDragViewModelType == dragViewModel.GetType())
                {
                    yield return treeViewDroppable;
                }
            }
        }
    }
}
