/*
 * Deletes a predecessor link by running the project plan service's "RemoveControlFlow" operation,
 * after the user confirms. The confirmation caption and question come from localization, with
 * English text used as a fallback. Deletion is not offered for revision entities. DeleteViewModel
 * works out the refresh list and, while doing so, stores the project plan view model in a field.
 * Execute reads that field after base.Execute to raise the plan's child-changed notification.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Deletes a view model of type 
    /// <see cref="PredecessorViewModel"/>.
    ///  
    /// </summary>
    [CommandPosition(700)]
    [IsSessionContextIndependent]
    public class PredecessorViewDeleteCommand : DeleteViewCmd<PredecessorViewModel>
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService";
        private const string OperationId = "RemoveControlFlow";

        /// <summary>
        /// Set only in GetViewModelsToRefresh. It therefore holds the plan found by the latest
        /// DeleteViewModel call on this instance, and is null before the first call.
        /// </summary>
        private ViewModel _projectPlanViewModel;

        protected override string GetConfirmCaption(PredecessorViewModel contextViewModel, object contextView)
        {
            // The key is the class name plus "_ConfirmCaption". A result that starts with "@" is
            // replaced by the built-in English caption.
            var returnValue = LocalizationService.Localize(typeof(PredecessorViewDeleteCommand).Name + "_ConfirmCaption");
            if (returnValue.StartsWith("@"))
            {
                returnValue = "Delete Control Flow";
            }
            return returnValue;
        }

        protected override string GetConfirmQuestion(PredecessorViewModel contextViewModel, object contextView)
        {
            // Same pattern with the "_ConfirmQuestion" key and an English fallback question.
            var returnValue = LocalizationService.Localize(typeof(PredecessorViewDeleteCommand).Name + "_ConfirmQuestion");
            if (returnValue.StartsWith("@"))
            {
                returnValue = "Are you sure you want to delete the control flow?";
            }
            return returnValue;
        }

        private List<ViewModel> GetViewModelsToRefresh(PredecessorViewModel contextViewModel)
        {
            var viewModelsToRefresh = new List<ViewModel>();

            // Throws NullReferenceException when no plan is found. A root plan is kept in the
            // field but left out of the refresh list.
            _projectPlanViewModel = ProjectPlanViewModelUtil.GetProjectPlanViewModelToRefresh(contextViewModel, out var isRootViewModel);
            if (_projectPlanViewModel is null)
            {
                throw new System.NullReferenceException();
            }

            if (!isRootViewModel)
            {
                viewModelsToRefresh.Add(_projectPlanViewModel);
            }

            return viewModelsToRefresh;
        }

        public override void DeleteViewModel(PredecessorViewModel contextViewModel, bool executeAsync)
        {
            // The predecessor is passed as both operation arguments. executeAsync is passed
            // through unchanged.
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }

        public override bool CanExecute(PredecessorViewModel contextViewModel)
        {
            // Revision snapshots, whose ids are RevisionEntityId, cannot be deleted.
            return base.CanExecute(contextViewModel) && contextViewModel != null && contextViewModel.EntityId is not RevisionEntityId;
        }

        public override void Execute(PredecessorViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
            // Uses the plan stored during DeleteViewModel, so it only refers to the current
            // deletion if base.Execute reached DeleteViewModel.
            ProjectPlanViewModelUtil.InvokeProjectPlanChildViewModelsChanged(_projectPlanViewModel);
        }
    }  // class 

}   // namespace 
