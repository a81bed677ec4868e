/*
 * Creates a revision of a Stakeholder element through the CreateRevision operation of the
 * RevisionService, with a RevisionInfoDialogModel as the input. The void Execute wraps the base
 * run and turns any exception into a localized error message box. The Execute overload that takes
 * the dialog model writes a start line to the shared OutputProvider and appends a success or
 * failure marker to that same line. CanExecute adds a session-wide switch on top of the base
 * checks.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    ///     Implementation of <see cref="IViewModelBrowserServiceCommand" /> which provides the command
    ///     for creating a revision for a given context (<see cref="IViewModelCommand.DevianceContextEntityId">ContextEntityId</see>).
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder")]
    [CommandPosition(500)]
    //--- Attribute Section ---
    [CommandRequiredAccessRight(AccessKind.Write)]
    //--- End of Attribute Section ---
    public class StakeholderCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        #region Overrides of ViewModelBrowserServiceCommand

        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";

        /// <inheritdoc />
        protected override string OperationId => "CreateRevision";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            // Only the context view model is refreshed after the operation. The input dialog model
            // is not in the list.
            return new List<ViewModel> { contextViewModel };
        }

        #endregion


        #region Overrides of ViewModelCommand
        //--- Additional Code Section ---
        /// <inheritdoc/>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <inheritdoc/>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // Every exception from the base run is caught here and not rethrown, so the caller
                // of this overload sees only the message box.
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                var caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                var msg = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                // The box is tied to the context view model, and the exception's own details are
                // not shown.
                ViewService.ShowErrorMessageBox(msg, caption, contextViewModel);
            }
        }

        #endregion

        #region Overrides of ViewModelBrowserServiceCommand

        /// <inheritdoc />
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start line is added first so that the success or failure text can later be
                // appended to it as the last message.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                // This line is reached only when the base call returned without throwing.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                // The failure marker goes on the same last message. The exception is then rethrown
                // unchanged, so callers of this overload still see it.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        #endregion

        /// <inheritdoc />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The && short-circuits, so the session flag is read only when the base allows
            // execution. The cast requires the session info to be an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }

        //--- End of Additional Code Section ---
    }
}
