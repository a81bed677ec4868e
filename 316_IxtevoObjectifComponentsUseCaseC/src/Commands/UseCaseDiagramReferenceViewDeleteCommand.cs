/*
 * Confirms and deletes a use case diagram reference shown in a diagram. The base DeleteViewCmd
 * provides enablement, execution and deletion. This class adds a localized caption and question,
 * with English fallbacks when the localized text starts with "@".
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    [CommandPosition(600)]
    public class UseCaseDiagramReferenceViewDeleteCommand : DeleteViewCmd<UseCaseDiagramReferenceViewModel>
    {
        /// <summary>
        /// These overrides only forward to the base, keeping its async choice, enablement and
        /// execution.
        /// </summary>
        protected override bool GetExecuteAsync(UseCaseDiagramReferenceViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(UseCaseDiagramReferenceViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(UseCaseDiagramReferenceViewModel contextViewModel,
            object contextView)
        {
            string caption = LocalizationService.Localize(
                "UseCaseDiagramReferenceViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                // This fallback names the diagram reference, unlike the generic "Delete element"
                // used by the persona commands.
                caption = "Delete Use Case Diagram Reference";
            }
            return caption;
        }
        protected override string GetConfirmQuestion(UseCaseDiagramReferenceViewModel contextViewModel,
            object contextView)
        {
            string question = LocalizationService.Localize(
                "UseCaseDiagramReferenceViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the use case diagram reference {0}?";
            }
            // The reference's own Name fills {0}: a reference named "Checkout" gives "Are you sure
            // you want to delete the use case diagram reference Checkout?".
            return String.Format(question, contextViewModel.Name);
        }
        public override void Execute(UseCaseDiagramReferenceViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
