/*
 * Deletes one part of a multi-edge and, when that part has an only sibling, merges the sibling
 * into its parent instead of leaving a single-child branch. DeleteMultiEdgePartCommand holds the
 * decision: Execute confirms, keeps the view in _contextView for the call, and DeleteViewModel
 * picks one of four abstract merge hooks by sibling type and by whether the parent is the topmost
 * shared part, or falls back to DeleteWithoutMerging. The four subclasses differ only in what
 * DeleteWithoutMerging removes and which semantic elements join the merge deletion. The public
 * Execute overload with a sibling and operation id carries out a merge as one service operation.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.RiaFramework.RiaDiagram.Commands
{
    /// <summary>
    /// Shared-part variant: semantic elements of the part are deleted along with its visuals, both
    /// on merge and without merge.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    public abstract class DeleteMultiEdgeSharedPartCommand<TSharedPartViewModel> : DeleteMultiEdgePartCommand<TSharedPartViewModel>
        where TSharedPartViewModel : MultiEdgeSharedPartViewModel
    {
        #region public and protected methods

        protected override void AddSemanticElementsToViewModelList(TSharedPartViewModel contextViewModel,
            List<ViewModel> inputViewModels)
        {
            // All semantic elements of the shared part join the merge deletion list, so they go in
            // the same operation as parent and sibling.
            inputViewModels.AddRange(contextViewModel.GetSemanticElements());
        }

        protected override void DeleteWithoutMerging(TSharedPartViewModel contextViewModel,
            bool executeAsync)
        {
            var viewModelsToBeDeleted = new List<ViewModel>();
            // A topmost shared part is removed by deleting its whole Edge rather than the part
            // alone.
            if (contextViewModel.IsTopmostSharedPart) // has no siblings
            {
                viewModelsToBeDeleted.Add(contextViewModel.Edge);
            }
            else
            {
                viewModelsToBeDeleted.Add(contextViewModel);
            }
            // Semantic elements are appended to the same list, so visuals and semantics go in a
            // single DeleteViewModels call.
            viewModelsToBeDeleted.AddRange(contextViewModel.GetSemanticElements());
            ViewModelService.DeleteViewModels(viewModelsToBeDeleted, executeAsync);
        }

        #endregion
    }

    /// <summary>
    /// Symbol variant for shared parts: only visuals are deleted and semantic elements are left in
    /// place.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    public abstract class DeleteMultiEdgeSharedPartSymbolCommand<TSharedPartViewModel> : DeleteMultiEdgePartCommand<TSharedPartViewModel>
        where TSharedPartViewModel : MultiEdgeSharedPartViewModel
    {
        #region public and protected methods
        
        /// <summary>
        /// Adds nothing, so a merge deletes only parent, sibling and possibly the edge.
        /// </summary>
        protected override void AddSemanticElementsToViewModelList(TSharedPartViewModel contextViewModel,
            List<ViewModel> inputViewModels)
        {
        }
        protected override void DeleteWithoutMerging(TSharedPartViewModel contextViewModel,
            bool executeAsync)
        {
            // Same choice as the shared-part variant, topmost deletes the Edge, otherwise the
            // part, but without semantic elements.
            if (contextViewModel.IsTopmostSharedPart) // has no siblings
            {
                ViewModelService.DeleteViewModel(contextViewModel.Edge, executeAsync);
            }
            else
            {
                ViewModelService.DeleteViewModel(contextViewModel, executeAsync);
            }
        }
        #endregion
    }

    /// <summary>
    /// Unique-part variant: deletion goes through the part's single SemanticElement.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    public abstract class DeleteMultiEdgeUniquePartCommand<TUniquePartViewModel> : DeleteMultiEdgePartCommand<TUniquePartViewModel>
        where TUniquePartViewModel : MultiEdgeUniquePartViewModel
    {
        #region public and protected methods

        protected override void AddSemanticElementsToViewModelList(TUniquePartViewModel contextViewModel,
            List<ViewModel> inputViewModels)
        {
            inputViewModels.Add(contextViewModel.SemanticElement);
        }

        protected override void DeleteWithoutMerging(TUniquePartViewModel contextViewModel,
            bool executeAsync)
        {            
            // Without a merge, only the SemanticElement is handed to the service, not the part
            // view model itself.
            ViewModelService.DeleteViewModel(contextViewModel.SemanticElement, executeAsync);
        }

        #endregion
    }
    /// <summary>
    /// Symbol variant for unique parts: deletes the part's visual and adds no semantics to a merge.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    public abstract class DeleteMultiEdgeUniquePartSymbolCommand<TUniquePartViewModel> : DeleteMultiEdgePartCommand<TUniquePartViewModel>
        where TUniquePartViewModel : MultiEdgeUniquePartViewModel
    {
        #region public and protected methods

        protected override void AddSemanticElementsToViewModelList(TUniquePartViewModel contextViewModel,
            List<ViewModel> inputViewModels)
        {
        }

        protected override void DeleteWithoutMerging(TUniquePartViewModel contextViewModel,
        bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel, executeAsync);
        }

        #endregion
    }

    /// <summary>
    /// Base command; subclasses supply the non-merge deletion, the semantic elements to include,
    /// the four merge hooks and ServiceId.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    public abstract class DeleteMultiEdgePartCommand<TEdgePartViewModel> : DeleteViewCmd<TEdgePartViewModel>
        where TEdgePartViewModel : GraphEdgePartViewModel
    {
        #region public and overriden methods

        public override void Execute(TEdgePartViewModel contextViewModel, object contextView)
        {
            // A declined confirmation returns before any state changes.
            if (IsConfirmEnabled && !Confirm(contextViewModel, contextView))
            {
                return;
            }
            // DeleteViewModel has no view parameter, so the view is parked here for the merge
            // hooks and cleared afterwards; called directly, the hooks receive null.
            _contextView = contextView;
            DeleteViewModel(contextViewModel, GetExecuteAsync(contextViewModel));
            _contextView = null;
        }

        /// <summary>
        /// Four merge cases: sibling shared and parent topmost → MergeToTopmostSharedPart; sibling
        /// shared, parent inner → MergeToInnerSharedPart; sibling unique, parent topmost →
        /// MergeToSimpleEdge; sibling unique, parent inner → MergeToUniquePart.
        /// </summary>
        public override void DeleteViewModel(TEdgePartViewModel contextViewModel, bool executeAsync)
        {
            GraphEdgePartViewModel sibling;
            if (contextViewModel.TryGetOnlySibling(out sibling))
            {
                // A part with a sibling is assumed to sit under a MultiEdgeSharedPartViewModel;
                // any other parent makes this cast throw InvalidCastException.
                var parent = (MultiEdgeSharedPartViewModel)contextViewModel.ParentViewModel;

                if (sibling is MultiEdgeSharedPartViewModel)
                {                    
                    if (parent.IsTopmostSharedPart)
                    {
                        // contextViewModel is topmost shared part and sibling is shared part
                        // => sibling is to become new shared part
                        MergeToTopmostSharedPart(contextViewModel, _contextView, sibling);
                        return;
                    }
                    // contextViewModel is not topmost shared part and sibling is shared part
                    // => both contextViewModel and sibling are to be deleted their visuals and semantics merged    
                    MergeToInnerSharedPart(contextViewModel, _contextView, sibling);
                    return;
                }
                // sibling is unique part
                if (parent.IsTopmostSharedPart)
                {
                    // contextViewModel is topmost shared part and sibling is unique part
                    // => sibling is to become simple part
                    MergeToSimpleEdge(contextViewModel, _contextView, sibling);
                    return;
                }
                // contextViewModel is not topmost shared part and sibling is unique part 
                // => both contextViewModel and sibling are to be deleted their visuals and semantics merged
                MergeToUniquePart(contextViewModel, _contextView, sibling);
                return;
            }
            // No only sibling: the subclass deletes without merging, with executeAsync taken from
            // GetExecuteAsync.
            DeleteWithoutMerging(contextViewModel, GetExecuteAsync(contextViewModel));
        }

        #endregion

        #region private and protected member variables

        /// <summary>
        /// View of the running Execute call; null outside it.
        /// </summary>
        private object _contextView;

        #endregion

        #region public and protected overriden methods

        protected abstract void DeleteWithoutMerging(TEdgePartViewModel contextViewModel,
            bool executeAsync);

        protected abstract void AddSemanticElementsToViewModelList(TEdgePartViewModel contextViewModel,
            List<ViewModel> inputViewModels);

        /// <summary>
        /// Hook for a topmost parent whose sibling is a shared part.
        /// </summary>
        protected abstract void MergeToTopmostSharedPart(TEdgePartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling);
        
        protected abstract void MergeToInnerSharedPart(TEdgePartViewModel contextViewModel,
            object contextView, GraphEdgePartViewModel sibling);

        protected abstract void MergeToSimpleEdge(TEdgePartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling);

        /// <summary>
        /// Hook for an inner parent whose sibling is a unique part.
        /// </summary>
        protected abstract void MergeToUniquePart(TEdgePartViewModel contextViewModel, object contextView,
            GraphEdgePartViewModel sibling);

        /// <summary>
        /// Service id handed to ExecuteOperation when a merge runs.
        /// </summary>
        protected abstract string ServiceId { get; }

        /// <summary>
        /// Merges parent and sibling in order: routing geometry first, then the deletion list is
        /// built, then one service operation runs, then edge visibility is refreshed.
        /// </summary>
        public void Execute(TEdgePartViewModel contextViewModel, object contextView, GraphEdgePartViewModel sibling,
            string operationId)
        {
            // Diagram and edge are read before ExecuteOperation and used after it for
            // UpdateEdgePartVisibility.
            DiagramViewModel diagram = contextViewModel.ParentDiagram;                
            if (sibling == null)
            {
                // A null sibling throws before the routing strategy or service are touched.
                throw new ArgumentNullException("sibling");
            }
            var parent = (MultiEdgeSharedPartViewModel)contextViewModel.ParentViewModel;
            // The routing strategy merges the two parts' geometry before they are deleted.
            contextViewModel.ParentDiagram.RoutingStrategy.MergeTwoEdgeParts(parent, sibling);
            var toBeDeleted = new List<ViewModel> { parent, sibling };
            // Unique sibling under a topmost parent is the simple-edge case, so the Edge is
            // deleted as well.
            if (!(sibling is MultiEdgeSharedPartViewModel) && parent.IsTopmostSharedPart)
            {
                toBeDeleted.Add(parent.Edge);
            }
            // The subclass adds its semantic elements, or nothing for the symbol variants.
            AddSemanticElementsToViewModelList(contextViewModel, toBeDeleted);
            var edge = contextViewModel.Edge; 
            
            // The parent's own parent is passed as the single-element array.
            ViewModelService.ExecuteOperation(ServiceId, operationId, contextViewModel, toBeDeleted, 
                new ViewModel[] { parent.ParentViewModel });

            diagram.UpdateEdgePartVisibility(edge);
        }

        #endregion
    }
}
