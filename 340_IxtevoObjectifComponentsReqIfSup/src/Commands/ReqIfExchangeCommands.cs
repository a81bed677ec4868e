/*
 * Defines the context commands for ReqIF exchange entities, each registered by attributes with a
 * menu position, the entity types it applies to and, for most, a required access right. Edit is
 * the default command and opens a dialog that becomes read-only when the model lacks write access.
 * Delete supplies localized confirmation texts with English fallbacks and a name-and-references
 * lookup. Go-to-definition, create-revision and the three link commands follow the same pattern as
 * the relation-group commands, passing `DevianceContextEntityId` to the shared services.
 * Create-revision is additionally gated by the session's `CreateRevisions` flag.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.Commands
{

    /// <summary>
    /// Position 100 and marked `DefaultCommand`; the attribute requires Write access even though
    /// the dialog can still end up read-only.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ReqIfExchangeCommandsEditCommand : GenericUpdateViewWithDialogCmd<ReqIfExchangeDialogModel>
    {
        /// <summary>
        /// Returns the base decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReqIfExchangeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Base setup runs first so the dialog model is filled before its access is checked.
        /// </summary>
        protected override void SetupDialog(ViewModel contextViewModel, ReqIfExchangeDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // Only ever sets `IsReadOnly` to true, never back to false, so a read-only state set
            // by the base stays in place.
            if (!dialogModel.HasWriteAccessKind)
                dialogModel.IsReadOnly = true;
        }
    }
    /// <summary>
    /// Carries no `CommandRequiredAccessRight` attribute, so permission rests on the base
    /// `CanExecute`, which this class passes through unchanged.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
    public class ReqIfExchangeCommandsDeleteCommand : GenericDeleteViewCmd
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
        /// A localized text starting with "@" is treated as an unresolved key and replaced by a
        /// fixed English caption; any other text is returned as localized.
        /// </summary>
        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            var caption = LocalizationService.Localize("ReqIfExchangeCommandsDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
                caption = "Delete Exchange Information";
            return caption;
        }

        /// <summary>
        /// Uses the same "@" prefix test as the caption, falling back to a fixed English question.
        /// </summary>
        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            var question = LocalizationService.Localize("ReqIfExchangeCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
                question = "Are you sure you want to delete the exchange information?";
            return question;
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Delegates to the view-model extension, looking up the name of the context entity id.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Returns true; `TryGetElementNameAndReferences` below supplies the element name and the
        /// references found for the context entity id.
        /// </summary>
        public override bool DeleteWithReferencesCheck => true;
        public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
    /// <summary>
    /// Position 300; registered for both the exchange and its revision type, needs Read access
    /// only, and is session-context independent.
    /// </summary>
    [CommandPosition(300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.ReqIfExchangeRevision")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ReqIfExchangeCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForGotoSemanticElement";
        /// <summary>
        /// Only the invoking view model is refreshed after the browser query.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>
            {
                contextViewModel
            };
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        /// <summary>
        /// UI path: the async flag comes from `GetExecuteAsync`, and the final argument to
        /// `GotoDefinition` is null.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null);
        }
        /// <summary>
        /// Yields a single input view model obtained from `GotoDefinitionService`, not from the
        /// base class.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
        {
            yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId, null);
        }
        /// <summary>
        /// Programmatic path: honours the caller's `executeAsync` and returns the browser view
        /// model from `QueryContextBrowser`.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync, null);
        }
    }

    /// <summary>
    /// Live exchange type only, Write access required.
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ReqIfExchangeCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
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
        /// Writes a start message first, then appends success or failure to that same message; an
        /// exception is logged as failure and turned into a null result.
        /// </summary>
        public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
        {
            try
            {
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
            // The cast runs only after the base check passes, thanks to short-circuit `&&`; the
            // command stays disabled while the session's `CreateRevisions` is false.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }

    /// <summary>
    /// Requires Create access and forwards the context entity id to `LinkCreatorService` to save a
    /// link file.
    /// </summary>
    [CommandPosition(500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ReqIfExchangeCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }

    /// <summary>
    /// Requires Create access and asks `LinkCreatorService` to save the exchange as a hyperlink.
    /// </summary>
    [CommandPosition(600)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ReqIfExchangeCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }
    }

    /// <summary>
    /// Requires Create access and asks `LinkCreatorService` to create a link mail for the exchange.
    /// </summary>
    [CommandPosition(700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ReqIfExchangeCommandsCreateLinkMailCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
        }
    }
}
