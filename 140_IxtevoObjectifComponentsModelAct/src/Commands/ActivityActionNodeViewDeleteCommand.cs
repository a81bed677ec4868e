/*
 * Deletes an action node from an activity diagram after asking the user to confirm. The caption
 * and question come from localization keys, with English text used when a lookup starts with '@'.
 * The question names the node's activity element. Removal does not go through a plain view-model
 * delete: DeleteViewModel runs a named operation on a model service and passes the node together
 * with its parent diagram. Execute, CanExecute and GetExecuteAsync only call the DeleteViewCmd
 * base.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPositionAttribute(1000)]
    public class ActivityActionNodeViewDeleteCommand : DeleteViewCmd<ActivityActionNodeViewModel>
    {
        protected override bool GetExecuteAsync(ActivityActionNodeViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ActivityActionNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            // If the lookup returns text that starts with '@', the built-in 'Delete element'
            // caption replaces it; any other result is returned as is.
            string confirmCaption = LocalizationService.Localize("ActivityActionNodeViewDeleteCommand_ConfirmCaption");
            if (confirmCaption.StartsWith("@"))
                confirmCaption = "Delete element";

            return confirmCaption;
        }

        protected override string GetConfirmQuestion(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            string confirmQuestion = LocalizationService.Localize("ActivityActionNodeViewDeleteCommand_ConfirmQuestion");
            if (confirmQuestion.StartsWith("@"))
                confirmQuestion = "Are you sure you want to delete {0}?";

            // ActivityElement.Name fills {0}. For example, 'Check order' gives 'Are you sure you
            // want to delete Check order?'. ActivityElement must not be null here.
            return string.Format(confirmQuestion, contextViewModel.ActivityElement.Name);
        }

        public override void Execute(ActivityActionNodeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override void DeleteViewModel(ActivityActionNodeViewModel contextViewModel, bool executeAsync)
        {
            // The parent diagram goes in the entities list handed to the operation, and the node
            // itself is passed as the context. The transient list starts empty.
            var entities = new List<ViewModel>() { contextViewModel.ParentDiagram };
            var createdTransientViewModels = new List<ViewModel>();
            ViewModelService.ExecuteOperation(this.ModelServiceId, this.OperationId, contextViewModel, createdTransientViewModels, entities, executeAsync);
        }

        /// <summary>
        /// ModelServiceId and OperationId are fixed strings that DeleteViewModel hands to
        /// ExecuteOperation to choose what runs.
        /// </summary>
        protected string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.ModelActivityService"; }
        }

        protected string OperationId
        {
            get { return "DeleteActionNode"; }
        }

    }
}
