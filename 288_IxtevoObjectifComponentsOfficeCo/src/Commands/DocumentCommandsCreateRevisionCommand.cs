using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
/// <summary>
/// Implements the create revision command.
/// </summary>
//varGenerationIgnoreBegin
#pragma warning disable

    [CommandPosition(400)]
    [GenericeCommandForEntityType(typeof(Document))]
    [CommandRequiredAccessRight((AccessKind.Write))]
    public class DocumentCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        #region implemented service calls
        /// <summary>
        /// Names the server-side revision service and operation this command invokes; both strings
        /// must match the service registration exactly, since they are passed as identifiers rather
        /// than resolved at compile time.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        protected override string OperationId => @"CreateRevision";

        /// <summary>
        /// Gets a list of all ViewModels which should be refreshed when an instance of the associated service has been
        /// executed.  Derived commands could override that method to add additional ViewModels to that list. If a derived
        /// commands adds additional ViewModels to that list, the base implementation of this method should be
        /// called and the additional ViewModels should be added to the list returned by the base implementation.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel from which the service has been invoked. May be <c>null</c>.</param>
        /// <param name="inputViewModel">The ViewModel instances which was used as an input for the service call. May be <c>null</c>.</param>
        /// <returns>The list of ViewModel which shall be refreshed when the service has ended.</returns>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the view model the command was invoked from is refreshed after the revision is
            // created; the dialog model is not included in the list.
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        #endregion

        /// <summary>
        /// Any exception from the dialog or service call is caught here and shown as a localized
        /// error box instead of propagating to the caller, so the menu action never surfaces a raw
        /// exception.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                var caption = (string)LocalizationService.Localize(@"CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                // The message key is spelled "Connot" while the caption key is spelled "Cannot";
                // each key must match its localization resource exactly as written.
                var msg = (string)LocalizationService.Localize(@"CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                ViewModelService.ViewService.ShowErrorMessageBox(msg, caption, contextViewModel);
            }

        }

        /// <summary>
        /// Executes the create revision request and reports its outcome to the output provider.
        /// </summary>
        /// <param name="contextViewModel">The <see cref="ViewModel"/> on which the command operates. May be <c>null</c></param>
        /// <param name="dialogModel">The dialog model holding the revision information created by the user after calling the dialog.</param>
        /// <param name="executeAsync"><code>True</code> if the service shall run asynchronously, otherwise <code>False</code>. </param>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start message is written first so that the later success or failure text can
                // be appended to this same last output entry.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// The command is offered only when the base checks pass and the session allows revisions;
        /// the session info is cast to ObjectifSessionInfo, so another session type would throw
        /// here.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }

//varGenerationIgnoreEnd
}
