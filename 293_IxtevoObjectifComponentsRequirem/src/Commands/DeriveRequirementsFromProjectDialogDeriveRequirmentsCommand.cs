/*
 * Runs the last step of the derive-requirements wizard. It collects the rows selected in the
 * dialog's query grid and asks a service operation whether their stereotypes fit the current
 * context. If they do, or the user accepts the missing ones, a second operation on the same
 * service derives the requirements. Results and failures go back into the dialog model as
 * operation status, detail message and import log. BeginExecute runs Execute on a background task,
 * reports any fault to ErrorProvider and sets IsWorking for the duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Enums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// 100 * 17 evaluates to 1700. The source-query and target-package commands in this group use
    /// 1800 and 1900.
    /// </summary>
    [CommandPosition(100 * 17)]
    [CommandRequiredAccessRight()]
    public class DeriveRequirementsFromProjectDialogDeriveRequirmentsCommand: ViewModelCommand<DeriveRequirementsFromProjectDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// Both operation ids below are run against this one service id. Each call passes the
        /// context element model and the request model built in this class.
        /// </summary>
        private const string ServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProjectDialogService";
        private const string VerifyStereoTypesOperationId = "VerifyWhetherStereoTypesAreMapped";
        private const string DeriveRequirementsOperationId = "DeriveRequirements";

        /// <summary>
        /// Steps run in a fixed order: guard, status reset, selection check, verification,
        /// stereotype handling, then derive. Each early return leaves the dialog without a derive
        /// call.
        /// </summary>
        public override void Execute(DeriveRequirementsFromProjectDialogModel contextViewModel, object contextView)
        {
            // A fresh list is needed because TryGetRequirementsToDerive appends to it rather than
            // replacing its contents.
            var requirementsToDerive = new List<EntityId>();

            if (!CanExecute(contextViewModel))
            {
                return;
            }

            // Clearing status first means any error or success shown afterwards belongs to this
            // run.
            contextViewModel.ResetOperationStatus();

            if (!TryGetRequirementsToDerive(contextViewModel, requirementsToDerive))
            {
                return;
            }

            var simpleViewModelContext = GetContextSimpleViewModel(contextViewModel);
            var requirementsInfoViewModel = GetRequirementsInfoViewModel(contextViewModel, requirementsToDerive);
            // The verification result carries two stereotype name lists. They are checked in
            // order, and a wrong hierarchy takes precedence over missing stereotypes.
            var evaluationResult = VerifyRequirementStereoTypesAndQueryResult(simpleViewModelContext, requirementsInfoViewModel);

            // A wrong hierarchy is blocking. The user only sees an error box and nothing is
            // derived.
            if (evaluationResult.ContextStereoTypesWithWrongHierarchy.Count > 0)
            {
                var wrongStereotypesMessage = GetMessageForStereotype(DeriveRequirementsFromProjectImportAction.ShowStereoTypesInWrongHierarchyAction, evaluationResult.ContextStereoTypesWithWrongHierarchy);
                ViewModelService.ViewService.ShowErrorMessageBox(wrongStereotypesMessage, LocalizationService.Localize("DeriveRequirementsFromProjectDialog_Title"), null);

                return;
            }

            if (evaluationResult.ContextMissingStereoTypes.Count > 0)
            {
                var missingStereotypesMessage = GetMessageForStereotype(DeriveRequirementsFromProjectImportAction.ShowStereoTypesNotExistInContextAction, evaluationResult.ContextMissingStereoTypes);
                // Missing stereotypes are not blocking. The user confirms with Yes to continue,
                // and No or closing the box ends the run without deriving.
                var dialogConfirmResult = MessageBox.Show(missingStereotypesMessage, LocalizationService.Localize("DeriveRequirementsFromProjectDialog_Title"), MessageBoxButton.YesNo, MessageBoxImage.Question);

                if (dialogConfirmResult != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            DeriveRequirements(contextViewModel, simpleViewModelContext, requirementsInfoViewModel);
        }

        /// <summary>
        /// IsWorking is set before the task starts. The continuation runs whether Execute succeeded
        /// or threw, so IsWorking always returns to false. Every inner exception of a faulted task,
        /// for example from the verification call, is passed to ErrorProvider.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => { Execute((DeriveRequirementsFromProjectDialogModel)contextViewModel, contextView); });
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var e in task.Exception.InnerExceptions)
                    {   
                        ErrorProvider.Instance.AddError(e);
                    }
                }

                IsWorking = false;
            });
        }

        /// <summary>
        /// The command is available only when a model is present and the wizard is on the
        /// requirements derive step. Execute calls this again because BeginExecute can reach it
        /// directly.
        /// </summary>
        public override bool CanExecute(DeriveRequirementsFromProjectDialogModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }

            if (contextViewModel.ExecutedStep != DeriveRequirementsFromProjectDialogWizardStep.RequirementsDeriveStep)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends the entity id of every selected grid row to the caller's list. With no selection
        /// it sets a non-localized-key error status and returns false, so the caller stops before
        /// any service call.
        /// </summary>
        public static bool TryGetRequirementsToDerive(DeriveRequirementsFromProjectDialogModel contextViewModel, List<EntityId> requirementsToDerive)
        {
            requirementsToDerive.AddRange(contextViewModel.RequirementsQueryGrid.Rows.Where(r => r.IsSelected).Select(r => r.EntityId));

            if (requirementsToDerive.Count == 0)
            {
                contextViewModel.SetErrorOperationStatus("DeriveRequirementsFromProjectDialog_Error_Derive_NoRequirementsSelected", null, true);
                return false;
            }

            return true;
        }

        public static DeriveRequirementsFromProjectContextProjectEvaluationResultModel VerifyRequirementStereoTypesAndQueryResult(SimpleElementViewModel contextViewModel, DeriveRequirementsFromProjectRequirementsInfoViewModel inputViewModel)
        {
            // The as-cast yields null when the operation returns an object of another type.
            return ViewModelService.ExecuteOperation(ServiceId, VerifyStereoTypesOperationId, contextViewModel, inputViewModel) as DeriveRequirementsFromProjectContextProjectEvaluationResultModel;
        }

        /// <summary>
        /// Exceptions from the derive operation are turned into dialog error status instead of
        /// propagating. A null or differently typed response counts as a failure without detail.
        /// Only on success is the import log copied, so a failed run keeps the previous log.
        /// </summary>
        public static void DeriveRequirements(DeriveRequirementsFromProjectDialogModel dialogModel, SimpleElementViewModel contextViewModel, DeriveRequirementsFromProjectRequirementsInfoViewModel inputViewModel)
        {
            var deriveResponseViewModel = default(DeriveRequirementsFromProjectResponseViewModel);

            try
            {
                deriveResponseViewModel = ViewModelService.ExecuteOperation(ServiceId, DeriveRequirementsOperationId, contextViewModel, inputViewModel) as DeriveRequirementsFromProjectResponseViewModel;
            }
            catch (Exception e)
            {   
                SetOperationStatusOnError(dialogModel, e);
                
                return;
            }
            
            if (deriveResponseViewModel == null)
            {
                SetOperationStatusOnError(dialogModel, null);
                
                return;
            }
            
            dialogModel.SetSuccessOperationStatus("DeriveRequirementsFromProjectDialog_Success_Main", null, true);
            dialogModel.DeriveImportLog = deriveResponseViewModel.DeriveImportLog;
        }

        public static DeriveRequirementsFromProjectRequirementsInfoViewModel GetRequirementsInfoViewModel(DeriveRequirementsFromProjectDialogModel contextViewModel, List<EntityId> requirementsToDerive)
        {
            // Copies the user's wizard options and the selected ids into the request. The list is
            // assigned by reference, not copied.
            var viewModel = new DeriveRequirementsFromProjectRequirementsInfoViewModel
            {
                SourceProjectId = contextViewModel.SourceProjectEntityId,
                CreateRequirementsHierarchically = contextViewModel.CreatePackageStructureForRequirements,
                CreateAttachments = contextViewModel.ImportAssociatedAttachments,
                CreateTestCases = contextViewModel.ImportAssociatedTestCases,
                SourceRequirementIds = requirementsToDerive, 
                TargetPackageId = contextViewModel.RequirementsTargetPackageId,
                SourceQueryId = contextViewModel.SourceQueryId,
            };

            // Both request and context models are initialised with the dialog's EntityId, so the
            // service receives the same context twice.
            viewModel.Init(contextViewModel.EntityId, null);

            return viewModel;
        }

        public static SimpleElementViewModel GetContextSimpleViewModel(DeriveRequirementsFromProjectDialogModel contextViewModel)
        {
            var viewModel = new SimpleElementViewModel();

            viewModel.Init(contextViewModel.EntityId, null);

            return viewModel;
        }

        /// <summary>
        /// Builds the dialog text as the localized intro, a bulleted name list and the localized
        /// outro, each on its own lines. Any action other than the two stereotype actions throws
        /// NotImplementedException. The trailing empty line is always requested here.
        /// </summary>
        public static string GetMessageForStereotype(DeriveRequirementsFromProjectImportAction action, IList<string> stereoTypeNames)
        {
            IList<string> introductionTextResourceKeys = new List<string>();
            IList<string> outroTextResourceKeys = new List<string>();
            var appendEmptyLineAtTheEnd = true;

            switch (action)
            {
                case DeriveRequirementsFromProjectImportAction.ShowStereoTypesInWrongHierarchyAction:
                    introductionTextResourceKeys.Add("DeriveRequirementsFromProjectDialog_Message_WrongStereoTypes_Intro1");
                    outroTextResourceKeys.Add("DeriveRequirementsFromProjectDialog_Message_WrongStereoTypes_Outtro1");
                    break;
                case DeriveRequirementsFromProjectImportAction.ShowStereoTypesNotExistInContextAction:
                    introductionTextResourceKeys.Add("DeriveRequirementsFromProjectDialog_Message_MissingStereoTypes_Intro1");
                    outroTextResourceKeys.Add("DeriveRequirementsFromProjectDialog_Message_MissingStereoTypes_Outtro1");
                    break;
                default:
                    throw new NotImplementedException();
            }

            var messageBuilder = new StringBuilder();

            AppendLocalizedMessages(messageBuilder, introductionTextResourceKeys);
            AppendStereoTypeNames(messageBuilder, stereoTypeNames, appendEmptyLineAtTheEnd);
            AppendLocalizedMessages(messageBuilder, outroTextResourceKeys);

            return messageBuilder.ToString();
        }

        /// <summary>
        /// The main failure message is always set. The exception message is treated as a
        /// localization key. No exception, an empty message or an empty localized text leaves the
        /// detail message unset.
        /// </summary>
        private static void SetOperationStatusOnError(DeriveRequirementsFromProjectDialogModel dialogModel, Exception deriveException)
        {
            dialogModel.SetErrorOperationStatus("DeriveRequirementsFromProjectDialog_Error_Derive_Failed_Main", null, true);

            if (string.IsNullOrEmpty(deriveException?.Message))
            {
                return;
            }

            var localizedMessage = LocalizationService.Localize(deriveException.Message);

            if (localizedMessage.Length == 0)
            {
                return;
            }

            // A localized text starting with '@' is replaced by the raw exception message. Any
            // other localized text is shown as the detail.
            dialogModel.SetDetailErrorMessage(localizedMessage[0] == '@' ? deriveException.Message : localizedMessage);
        }

        private static void AppendLocalizedMessages(StringBuilder messageBuilder, IList<string> messages)
        {
            foreach (var messageId in messages)
            {
                var message = LocalizationService.Localize(messageId);
                messageBuilder.AppendLine(message);
            }
        }

        private static void AppendStereoTypeNames(StringBuilder messageBuilder, IList<string> stereoTypeNames, bool appendEmptyLineAtTheEnd)
        {
            // At most four names are listed. For example, six names produce four bullets plus a
            // "[…]" bullet, while exactly four produce four bullets and no ellipsis.
            var tooManyRecords = stereoTypeNames.Count > 4;
            var stereoTypeNamesToShow = stereoTypeNames.Take(tooManyRecords ? 4 : stereoTypeNames.Count);

            // This blank line separates the intro text from the list.
            messageBuilder.AppendLine();

            foreach (var stereoTypeName in stereoTypeNamesToShow)
            {
                // Each name is quoted after a bullet and two spaces.
                messageBuilder.AppendLine("•" + ' ' + " \"" + stereoTypeName + "\"");
            }

            if (tooManyRecords)
            {
                messageBuilder.AppendLine("•" + ' ' + "[…]");
            }

            if (appendEmptyLineAtTheEnd)
            {
                messageBuilder.AppendLine();
            }
        }
    }
}
