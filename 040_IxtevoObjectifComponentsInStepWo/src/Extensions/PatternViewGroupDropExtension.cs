/*
 * Decides whether dragged view models can be dropped onto a pattern view group and, if so, carries
 * out the drop. The dragged view models are split into two lists. One list holds items that
 * ViewGroupItemsTreeItemsDroppable.IsValidDragViewModel accepts, which are moved with MoveEntity.
 * The other holds view models whose entity type is a valid navigation bar type but not a pattern
 * navigation bar item type, which are added as references with AddViewGroupReferences.
 * CanHandleDrop and DropOn build these lists with the same two helpers, so the offer and the
 * action agree. Both operations share one read-write conversation, so they are committed or rolled
 * back together.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceCommon;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Extensions
{
    /// <summary>
    /// Allows dropping a view group item on a <see cref="PatternViewGroupViewModel"/>
    /// </summary>
    public class PatternViewGroupDropExtension : ViewModelDropExtension<PatternViewGroupViewModel>
    {
        /// <summary>
        /// Service and operation ids passed to ViewModelService.ExecuteOperation for the references
        /// list.
        /// </summary>
        private static readonly string ReferencesServiceId = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService";
        private static readonly string ReferencesOperationId = "AddViewGroupReferences";

        /// <summary>
        /// Service and operation ids passed to ViewModelService.ExecuteOperation for the move list.
        /// </summary>
        private static readonly string MoveServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";
        private static readonly string MoveOperationId = "MoveEntity";

        //-:cnd:noCoverage
        public override bool CanHandleDrop(PatternViewGroupViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Only Move drops placed directly On the group are handled; above or below placements
            // are refused here.
            if (dragDropPosition != DragDropLocation.On)
            {
                return false;
            }
            if (dropType != DragDropType.Move)
            {
                return false;
            }

            // The drop is offered when either list is non-empty. For example, one separator item
            // whose parent is a PatternViewGroupViewModel gives a move count of 1, so the result
            // is true even if the references list is empty.
            IList<ViewModel> dragViewModelsForMove = GetViewGroupItemsForMove(remainingDragViewModels);
            IList<ViewModel> dragViewModelsForReferences = GetViewModelsForReferences(remainingDragViewModels);
            return dragViewModelsForMove.Count > 0 || dragViewModelsForReferences.Count > 0;
        }
        //+:cnd:noCoverage

        public override bool IsConfirmEnabled(ViewModel targetViewModel, List<ViewModel> remainingDragViewModels, DragDropLocation dragDropPosition, DragDropType dropType)
        {
            // Returns false for every input.
            return false;
        }

        public override void DropOn(PatternViewGroupViewModel targetViewModel, ref List<ViewModel> remainingDragViewModels, DragDropType dropType)
        {
            if (dropType != DragDropType.Move)
            {
                return;
            }

            // A single conversation is opened before both operations and passed to each, so their
            // changes land in one commit.
            ConversationData conversationData = ViewModelService.StartConversation(ConversationMode.ReadWrite);

            try
            {
                // The move runs first and the references second, both inside the same try block.
                InternalExecuteOperation(MoveServiceId, MoveOperationId, targetViewModel, GetViewGroupItemsForMove(remainingDragViewModels), conversationData);
                InternalExecuteOperation(ReferencesServiceId, ReferencesOperationId, targetViewModel, GetViewModelsForReferences(remainingDragViewModels), conversationData);
                ViewModelService.CommitConversation(conversationData);
            }
            catch (Exception)
            {
                // On any exception both operations are rolled back through the shared
                // conversation, and the original exception is rethrown unchanged.
                ViewModelService.RollbackConversation(conversationData);
                throw;
            }
            finally
            {
                // Because this runs in finally, the ref list is emptied after success and after
                // failure alike, so the caller sees no remaining dragged items.
                remainingDragViewModels.Clear();
            }
        }

        /// <summary>
        /// An empty list returns early, so ExecuteOperation is never called with nothing to
        /// process.
        /// </summary>
        private void InternalExecuteOperation(string moveServiceId, string moveOperationId, PatternViewGroupViewModel targetViewModel, IList<ViewModel> dragViewModels, ConversationData conversationData)
        {
            if (dragViewModels.Count == 0)
            {
                return;
            }

            ViewModelService.ExecuteOperation(moveServiceId, moveOperationId, targetViewModel, dragViewModels, dragViewModels, false, conversationData);
        }

        private IList<ViewModel> GetViewGroupItemsForMove(List<ViewModel> remainingDragViewModels)
        {
            List<ViewModel> dragViewsForMove = new List<ViewModel>();

            foreach (ViewModel drag in remainingDragViewModels)
            {
                if (ViewGroupItemsTreeItemsDroppable.IsValidDragViewModel(drag))
                {
                    dragViewsForMove.Add(drag);
                }
            }

            return dragViewsForMove;
        }

        private IList<ViewModel> GetViewModelsForReferences(List<ViewModel> remainingDragViewModels)
        {
            List<ViewModel> dragViewsForReferences = new List<ViewModel>();

            foreach (ViewModel drag in remainingDragViewModels)
            {
                // View models with no EntityId, or with no entity type id, are skipped.
                var entityType = drag.EntityId?.EntityTypeId;

                if (entityType == null)
                {
                    continue;
                }

                // Pattern navigation bar item types are excluded before the valid-type check, so a
                // type found in both collections is not referenced.
                if (NavigationBarTypes.PatternNavigationBarItemTypes.Contains(entityType))
                {
                    continue;
                }

                if (NavigationBarTypes.ValidNavigationBarTypes.Contains(entityType))
                {
                    dragViewsForReferences.Add(drag);
                }
            }

            return dragViewsForReferences;
        }
    }
}
