/*
 * Delete command for a package diagram reference. Deletion itself and the async choice come
 * unchanged from DeleteViewCmd, and this class supplies only the confirmation dialog texts. Both
 * texts come from localization, with built-in English wording used whenever the lookup returns an
 * unresolved value starting with '@'.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands {
    [CommandPosition(600)]
    public class PackageDiagramReferenceViewDeleteCommand : DeleteViewCmd<PackageDiagramReferenceViewModel> {
        /// <summary>
        /// This override and the CanExecute and Execute overrides below only forward to the base
        /// class.
        /// </summary>
        protected override bool GetExecuteAsync(PackageDiagramReferenceViewModel contextViewModel) {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(PackageDiagramReferenceViewModel contextViewModel) {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(PackageDiagramReferenceViewModel contextViewModel, object contextView) {
            var message = LocalizationService.Localize("PackageDiagramReferenceViewDeleteCommand_ConfirmCaption");

            // Default, raw-message
            if (message.StartsWith("@")) {
                message = "Delete Package Diagram Reference";
            }

            return message;
        }

        /// <summary>
        /// The question is a format string whose {0} is filled with the reference's Name, so a
        /// reference named Overview yields "...delete the package diagram reference Overview?". A
        /// localized text therefore needs the same single placeholder.
        /// </summary>
        protected override string GetConfirmQuestion(PackageDiagramReferenceViewModel contextViewModel, object contextView) {
            var question = LocalizationService.Localize("PackageDiagramReferenceViewDeleteCommand_ConfirmQuestion");

            // Default, raw-message
            if (question.StartsWith("@")) {
                question = "Are you sure you want to delete the package diagram reference {0}?";
            }

            return string.Format(question, contextViewModel.Name);
        }

        public override void Execute(PackageDiagramReferenceViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }
    }
}
