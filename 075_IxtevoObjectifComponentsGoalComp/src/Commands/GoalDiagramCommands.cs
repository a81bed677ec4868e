/*
 * Defines the commands offered on a goal diagram: delete, create revision, show history and go to
 * definition. Attributes bind each one to the diagram entity type (history and go-to-definition
 * also to the diagram revision type), and CommandPosition sets their order. Each command mostly
 * configures a generic base command, supplying confirm texts, a model service id and operation
 * name, the view models to refresh, or a dialog model type, and leaves the run itself to the base
 * class. Revision creation and history are offered only when the session's ObjectifSessionInfo has
 * CreateRevisions set. The delete, history and go-to-definition commands take their target from
 * DevianceContextEntityId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using RiaViewModel = Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
    public class GoalDiagramCommandsDeleteCommand : GenericDeleteViewCmd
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
        /// A localized caption that begins with "@" is replaced by the built-in English caption;
        /// any other result is shown exactly as returned.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            string s = LocalizationService.Localize("GoalDiagramCommandsDeleteCommand_ConfirmCaption");
            if (s.StartsWith("@"))
                s = "Delete Goal Diagram";
            return s;
        }

        /// <summary>
        /// Same fallback rule as the caption: a result starting with "@" gives the built-in English
        /// question.
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string s = LocalizationService.Localize("GoalDiagramCommandsDeleteCommand_ConfirmQuestion");
            if (s.StartsWith("@"))
                s = "Are you sure you want to delete the goal diagram?";
            return s;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// The name is looked up on the context view model for DevianceContextEntityId; the bool
        /// result says whether a name was found, and elementName is only meaningful when it is
        /// true.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Opts this command into the base class's reference check on delete; the name and
        /// reference list it works with come from TryGetElementNameAndReferences below.
        /// </summary>
        public override bool DeleteWithReferencesCheck { get { return true; } }

        /// <summary>
        /// Uses the same DevianceContextEntityId as TryGetElementName, so the name and the
        /// reference list describe the same element.
        /// </summary>
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }


    }

    #region Revisions
    

    /// <summary>
    /// Creates a revision through the core RevisionService's CreateRevision operation, with a
    /// RevisionInfoDialogModel as dialog input; requires Create access.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class GoalDiagramCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        

        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "CreateRevision";
            }
        }

        /// <summary>
        /// Only the context view model is listed for refresh after the operation, whatever the
        /// dialog input holds.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel>{contextViewModel};
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Exceptions from the base run are caught here and reported as a localized error box, so
        /// they never propagate past this overload.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                base.Execute(contextViewModel, contextView);
            }
            catch (Exception)
            {
                string errorMessage = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
                string errorCaption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                ViewModelService.ViewService.ShowErrorMessageBox(errorMessage, errorCaption, contextViewModel);
            }
        }

        /// <summary>
        /// Writes a progress line to the output window, then appends success or failure to that
        /// same line; on failure the exception is passed on to the caller.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // AddMessage starts the progress line; the success or failure text below is added
                // with AddToLastMessage so that it pairs with this line.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                ViewModel viewModelToReturn = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return viewModelToReturn;
            }
            catch (Exception)
            {
                // The failure text is written before rethrowing, so the progress line is completed
                // on both outcomes; the bare throw keeps the original stack trace.
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
                throw;
            }
        }

        /// <summary>
        /// Offered only if the base check passes and the session allows revisions; the cast
        /// requires SessionInfo to be an ObjectifSessionInfo and throws InvalidCastException
        /// otherwise.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }

    /// <summary>
    /// Opens the history dialog for a goal diagram or a goal diagram revision, registered for both
    /// entity types and marked independent of the session context.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class GoalDiagramCommandsShowHistoryCommand : GenericProceedToNextViewCmd<GoalDiagramHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// If DevianceContextEntityId is not a RevisionEntityId, the as-cast yields null and the
        /// base dialog model is returned unchanged; a null model from the base is also returned as
        /// is, so nothing below runs on null.
        /// </summary>
        public override GoalDiagramHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            GoalDiagramHistoryDialogModel dialogModel = base.QueryViewModelToProceed(contextViewModel);
            RevisionEntityId requestedRevisionId = DevianceContextEntityId as RevisionEntityId;
            if (dialogModel == null || requestedRevisionId == null)
                return dialogModel;
            // Only each entry's ElementHistoryEntryView is handed over; HistoryDialogService
            // decides which entry is the newest one before the requested revision.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(dialogModel.HistoryEntries.Select(he => he.ElementHistoryEntryView), requestedRevisionId);
            return dialogModel;
        }

        protected override void ShowView(GoalDiagramHistoryDialogModel viewModelToShow)
        {
            // A null model shows nothing. The close callback ignores the dialog result and always
            // removes the model instance from ViewModelFactory.
            if (viewModelToShow is null)
                return;
            RiaViewModel.ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => RiaViewModel.ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
        }

        /// <summary>
        /// History needs the session's CreateRevisions flag too, with the same ObjectifSessionInfo
        /// cast precondition as revision creation.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }

    #endregion

    /// <summary>
    /// Go to definition runs the core BrowserService operation QueryBrowserForGotoSemanticElement
    /// for DevianceContextEntityId, on both the diagram and its revision type.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
    [PopupCommand(1)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class GoalDiagramCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }

        protected override string OperationId { get { return "QueryBrowserForGotoSemanticElement"; } }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The service receives the same entity id, service id, operation and refresh list as
            // the overload below, so both paths query the same browser operation.
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId,
                                                 OperationId, GetViewModelsToRefresh(contextViewModel),
                                                 GetExecuteAsync(contextViewModel), null, true, false);
        }

        /// <summary>Gibt die (initiale) ViewModel-Liste für die Übergabebasis sowie die erforderlichen Parameter für den entsprechenden ModelService der
        /// ViewModel-Schicht zurück.</summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            // Yields one input view model built for DevianceContextEntityId; being an iterator, it
            // only runs when the sequence is enumerated.
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }

        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            // Unlike the view-level Execute, this overload takes the async flag from the caller
            // and returns the view model that QueryContextBrowser produces.
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId,
                                                             ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel),
                                                             executeAsync, null);
        }
    }
}
