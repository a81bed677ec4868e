/*
 * Defines the context commands for relation-group entities, each registered by attributes with a
 * menu position, the entity types it applies to and the access right it needs. Go-to-definition
 * and the link commands hand the current `DevianceContextEntityId` to `GotoDefinitionService` or
 * `LinkCreatorService`. The create-revision command runs the base execution between an output
 * message and a success or failure suffix. The history command builds its dialog through the base
 * class, marks an entry when the context is a revision, shows it and removes it from the factory
 * afterwards. Both revision-related commands are also gated by the session's `CreateRevisions`
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{
    /// <summary>
    /// Position 300; registered for both the live entity type and its revision type, needs only
    /// Read access, and is marked independent of the session context.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.RelationGroupRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RelationGroupCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";
        /// <summary>
        /// Only the view model the command was invoked on is refreshed after the browser query.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }
        /// <summary>
        /// Returns the base decision unchanged, so the async choice follows `GenericExecuteCmd`.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        /// <summary>
        /// UI entry point: forwards the context entity id, the browser service and operation ids,
        /// the refresh list and the async flag from `GetExecuteAsync` to `GotoDefinitionService`,
        /// with the last argument left null.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null);
        }
        /// <summary>
        /// Yields exactly one input view model, built by `GotoDefinitionService` from the context
        /// entity id.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }
        /// <summary>
        /// Programmatic overload: uses the caller's `executeAsync` instead of `GetExecuteAsync` and
        /// returns the browser view model from `QueryContextBrowser`.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }

    /// <summary>
    /// Registered only for the live entity, not its revision type, and requires Write access.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RelationGroupCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        protected override string OperationId => "CreateRevision";
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        /// <summary>
        /// Any exception from `base.Execute` is caught after the failure suffix is logged, and null
        /// is returned, so a null result means the revision was not created.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
                // The start message must be written before the base call, because both outcomes
                // append to it with `AddToLastMessage`.
                OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
                var result = base.Execute(contextViewModel, dialogModel, executeAsync);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
                return result;
            }
            catch (Exception)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
            }
            return null;
        }
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // `&&` short-circuits, so the direct cast to `ObjectifSessionInfo` runs only when the
            // base allows execution; a session info of another type would throw
            // `InvalidCastException`.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }

    /// <summary>
    /// Needs Create access; it only passes the context entity id to `LinkCreatorService` to save a
    /// link file.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class RelationGroupCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }

    /// <summary>
    /// Same pattern as the link-file command, but saves the artefact as a hyperlink.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class RelationGroupCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }
    }

    /// <summary>
    /// Same pattern again, asking `LinkCreatorService` to create a link mail.
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class RelationGroupCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }

    /// <summary>
    /// Applies to both live and revision types, and needs Create access.
    /// </summary>
    [CommandPosition(800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.RelationGroupRevision")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [IsSessionContextIndependent]
    public class RelationGroupCommandsShowHistoryCommand : GenericProceedToNextViewCmd<RelationGroupHistoryDialogModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// A null dialog, or a context id that is not a `RevisionEntityId`, returns the base result
        /// untouched; only revisions get the newest entry before them highlighted.
        /// </summary>
        public override RelationGroupHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            var historyDialog = base.QueryViewModelToProceed(contextViewModel);
            if (historyDialog == null || !(DevianceContextEntityId is RevisionEntityId revisionEntityId)) return historyDialog;
            // Each history row is projected to its `ElementHistoryEntryView` before being handed
            // to the highlighting service.
            HistoryDialogService.HighlightNewestEntryBeforeRevision(historyDialog.HistoryEntryView.Select(he => he.ElementHistoryEntryView), revisionEntityId);
            return historyDialog;
        }

        /// <summary>
        /// A null model is ignored, so nothing is shown when the query above yields no dialog.
        /// </summary>
        protected override void ShowView(RelationGroupHistoryDialogModel viewModelToShow)
        {
            if (viewModelToShow == null) return;
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, 
                result =>
                {
                    // The dialog result is ignored; the callback only removes this dialog instance
                    // from `ViewModelFactory`.
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow);
                }
                );
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Same gate as the create-revision command: base permission plus the session's
            // `CreateRevisions` flag.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
