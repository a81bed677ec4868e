using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    /// <summary>
    /// Default implementation of a state machine for handling workspace clipboard interactions.
    /// </summary>
    public class ExtendableClipboardStateMachine
        : ClipboardStateMachine
    {
        /// <summary>
        /// Performs model service requests for pasting workspace elements stored in clipboard to the target view model. 
        /// </summary>
        /// <param name="semanticEventParams">Provides parameters associated with the interaction causing state machine execution.</param>
        /// <returns>Decides whether further state machines shall be executed.</returns>
        [SemanticEventHandler(SemanticEvents.PasteFromClipboard)]
        public override HandlerResponse PasteFromClipboard(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // The cast yields null for other parameter types, so this handler expects
            // ClipboardEventParams.
            var clbParams = semanticEventParams as ClipboardEventParams;

            // In a view models context the parameter view model is not the paste target, so the
            // context view model replaces it before the checks below.
            if (UseContextViewModelAsTarget)
            {
                // View models context uses the results view model as target (only one viewmodel), parameter viewmodel is not the same target viewmodel.
                clbParams.TargetViewModel = clbParams.ViewModel;
            }

            // Revision view models are never pasted into; DoNotHandle lets further state machines
            // take the event.
            if (clbParams.TargetViewModel == null || clbParams.TargetViewModel.IsRevisionViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            // Parent view models are collected only when the flag asks for it, so they are
            // refreshed along with the target after the paste.
            var parentViewModels = RefreshClipboardParentViewModels ? GetParentViewModels(clbParams.TargetViewModel) : null;

            PasteToTarget(clbParams.TargetViewModel, parentViewModels);

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Pastes the clipboard method to target.
        /// </summary>
        /// <param name="targetViewModel">implementation, container or node to paste elements to.</param>
        /// <param name="additionalResultViewModels">The additional result view models.</param>
        public static void PasteToTarget(ViewModel targetViewModel,
                                         IEnumerable<ViewModel> additionalResultViewModels = null)
        {
            // Nothing is sent to the server and no question is shown when the clipboard is empty.
            var clipBoardViewModels = ClipboardService.GetViewModelsfromClipBoard();

            if (!clipBoardViewModels.Any())
            {
                return;
            }

            // The result view model carries the target's deviance context ids and the cut flag to
            // the server, first for validation and then for the paste itself.
            var resultViewModel = new ResultViewModel();
            resultViewModel.InitNew(null);
            resultViewModel.StringListResult = targetViewModel.DevianceCommandContextEntityIds.Select(id => id.Id).ToList();
            resultViewModel.BooleanResult = ClipboardService.IsCut;

            var validationResult = ValidateClipBoardItemsForTarget(targetViewModel, clipBoardViewModels, resultViewModel) as ClipboardValidationResultViewModel;

            // Null means the server returned an error, already shown in the output, or a result of
            // another type; the paste stops without asking the user.
            if (validationResult == null)
            {
                return;
            }

            var confirmQuestion = LocalizationService.Localize(validationResult.ConfirmQuestionKey);
            var confirmCaption = LocalizationService.Localize(validationResult.ConfirmCaptionKey);

            // The paste runs only after the user confirms the localized question, and only with
            // the elements the server accepted.
            if (ViewModelService.ViewService.Confirm(confirmQuestion, confirmCaption, ConfirmImage.Question))
            {
                PasteToTarget(targetViewModel,
                              clipBoardViewModels,
                              validationResult.ValidClipboardElements,
                              resultViewModel,
                              ClipboardService.IsCut,
                              additionalResultViewModels);
            }
        }

        /// <summary>
        /// Validates the clip board methods for target.
        /// </summary>
        /// <param name="targetViewModel">implementation, container or node as clip board destination.</param>
        /// <param name="clipBoardViewModels">The clip board methods to be validated.</param>
        /// <returns>
        /// Result of validation.
        /// </returns>
        public static ViewModel ValidateClipBoardItemsForTarget(ViewModel targetViewModel,
                                                                IEnumerable<ViewModel> clipBoardViewModels,
                                                                ResultViewModel resultViewModel)
        {
            // Service and operation are addressed by string ids, so these must match the server
            // side exactly.
            string modelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardService";
            string operationId = "ValidateClipboardEntities";

            // ReSharper disable once UseObjectOrCollectionInitializer
            var inputViewModels = clipBoardViewModels.Select(cvm => new ClipboardValidationInputViewModel(cvm.EntityId, cvm.DevianceCommandContextEntityIds.ToList()))
                                                     .ToList<ViewModel>();

            // Each input view model is initialised as new before being sent; the result view model
            // is appended last, already initialised by the caller.
            inputViewModels.ForEach(ivm => ivm.InitNew(null));
            inputViewModels.Add(resultViewModel);

            var result = ViewModelService.ExecuteOperation(modelServiceId,
                                                           operationId,
                                                           targetViewModel,
                                                           inputViewModels,
                                                           new List<ViewModel>());

            // A server error is reported as a result view model rather than an exception, so it is
            // checked here.
            if (result is ErrorResultViewModel errorResultViewModel)
            {
                ShowServerErrorMessage(errorResultViewModel);

                return null;
            }

            return result;
        }

        /// <summary>
        /// Pastes the clipboard entities to target.
        /// </summary>
        /// <param name="targetViewModel">The target view model.</param>
        /// <param name="clipboardViewModels">The clipboard view models.</param>
        /// <param name="validElements">The valid elements.</param>
        /// <param name="isCut">if set to <c>true</c> then cut all clipboard entities.</param>
        /// <param name="additionalResultViewModels">The additional result view models.</param>
        public static void PasteToTarget(ViewModel targetViewModel,
                                         IEnumerable<ViewModel> clipboardViewModels,
                                         IEnumerable<SimpleElementViewModel> validElements,
                                         ResultViewModel devianceContextIds,
                                         bool isCut,
                                         IEnumerable<ViewModel> additionalResultViewModels = null)
        {
            // The cut flag selects the server operation, so the same elements are either moved or
            // copied.
            string serviceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardService";
            string operationId = isCut ? "CutEntities" : "CopyEntities";

            // Clipboard items, the target and any extra view models are all refreshed after the
            // operation.
            var resultViewModels = new List<ViewModel>(clipboardViewModels) { targetViewModel };

            if (additionalResultViewModels != null)
            {
                resultViewModels.AddRange(additionalResultViewModels);
            }

            // remove duplicate view models, because they could be the parentViewModel of some clipboard view models
            resultViewModels = resultViewModels.Distinct().ToList();

            // The valid elements and the deviance context ids are the inputs; the refresh list is
            // the last argument.
            ViewModelService.ExecuteOperation(serviceId,
                                              operationId,
                                              targetViewModel,
                                              new List<ViewModel>(validElements) { devianceContextIds },
                                              resultViewModels);

            // After a cut the clipboard is cleared so the same elements cannot be moved twice;
            // after a copy they stay for further pastes.
            if (isCut)
            {
                ClipboardService.ClearClipboard();
            }
        }

        /// <summary>
        /// Returns the target plus each distinct parent of the clipboard items, for example a
        /// target and two items sharing one parent give two entries.
        /// </summary>
        private IEnumerable<ViewModel> GetParentViewModels(ViewModel targetViewModel)
        {
            var resultViewModels = new List<ViewModel> { targetViewModel };

            // The filter reads the list while it grows, so a parent already added by an earlier
            // item is skipped.
            foreach (var viewModelToMove in ClipboardService.GetViewModelsfromClipBoard()
                                                            .Where(viewModelToMove => !resultViewModels.Contains(viewModelToMove.ParentViewModel)))
            {
                resultViewModels.Add(viewModelToMove.ParentViewModel);
            }

            return resultViewModels;
        }

        /// <summary>
        /// Each non-empty line of the server message is treated as a localization key and localized
        /// on its own.
        /// </summary>
        private static void ShowServerErrorMessage(ErrorResultViewModel errorResultViewModel)
        {
            var stringBuilder = new StringBuilder();

            foreach (var errorLine in errorResultViewModel.ErrorMessage.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
            {
                stringBuilder.AppendLine(LocalizationService.Localize(errorLine));
            }

            OutputProvider.Instance.AddMessage(
                RiaFramework.RiaServiceInterface.MessageType.Error,
                stringBuilder.ToString());
        }
    }
}
