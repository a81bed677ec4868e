/*
 * Supplies the delete command for FunctionalScope entities. It adds localized confirmation texts
 * with English fallbacks, looks up the element name and its references through the context view
 * model, and offers an asynchronous entry point. BeginExecute runs the inherited Execute on a
 * background task and reports failures to ErrorProvider. The command enables the base class's
 * reference check before deleting and is flagged as administrative.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope")]
    [CommandPosition(100)]
    public class FunctionalScopeCommandsDeleteCommand : GenericDeleteViewCmd, IAsyncViewModelCommand
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// Returns the localized caption for the confirmation prompt. A result starting with "@" is
        /// treated as unresolved, so the fixed English caption is used instead.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var captionString = LocalizationService.Localize("FunctionalScopeCommandsDeleteCommand_ConfirmCaption");

            if (captionString.StartsWith("@"))
            {
                captionString = "Delete Functional Scope";
            }

            return captionString;
        }

        /// <summary>
        /// Applies the same "@" fallback rule as the caption, using the question's own resource key
        /// and English text.
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var captionString = LocalizationService.Localize("FunctionalScopeCommandsDeleteCommand_ConfirmQuestion");

            if (captionString.StartsWith("@"))
            {
                captionString = "Are you sure you want to delete the Functional Scope?";
            }

            return captionString;
        }

        /// <summary>
        /// Resolves the element name through the context view model's extension, keyed by
        /// DevianceContextEntityId, and returns whether that lookup succeeded.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        #region IAsyncViewModelCommand

        /// <summary>
        /// Sets IsWorking, then runs the synchronous Execute on a task. The continuation runs
        /// whether the task succeeds or fails. It adds each inner exception of a faulted task to
        /// ErrorProvider and then clears IsWorking, so the busy flag is released even after a
        /// failure.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            Task beginExecute = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));

            beginExecute.ContinueWith((a) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                this.IsWorking = false;
            });
        }

        #endregion

        public override bool IsAdministrativeCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// With this set to true, the base delete flow uses TryGetElementNameAndReferences below,
        /// so references to the scope can be listed before deletion.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fills both the element name and its reference list from the context view model for the
        /// entity with DevianceContextEntityId.
        /// </summary>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out System.Collections.Generic.IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
