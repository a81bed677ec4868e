/*
 * Defines the commands behind requirement actions: creating an AI chat, exporting milestones to an
 * ics calendar file, adding and removing descriptive URLs, creating a requirements diagram and
 * choosing its context, copying a JSON identifier header, showing, restoring and exporting a
 * revision, opening its commit, and removing or rerouting diagram nodes. Most commands name a
 * model service id and an operation id and run that operation through
 * ViewModelService.ExecuteOperation with the context view model. They then report the outcome
 * through OutputProvider messages or open dialogs and panes through the view services. Attributes
 * on each class set its menu position, the entity type or context it applies to and the access
 * right it needs. The classes keep no fields beyond constant ids, so each call works only from its
 * arguments and the shared static services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    ///<para>Create chat</para>
    /// <para>Create a new AI chat based on current requirement</para>
    ///</summary>
    [CommandPositionAttribute(3200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementCommandsCreateChatCommand : GenericExecuteCmd 
    {
        /// <summary>
        /// The base command is given this service id and the operation id below; together they name
        /// the requirement service's chat creation operation that the command runs.
        /// </summary>
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService"; } }
        protected override string OperationId { get { return "CreateChatForRequirement"; } }
        /// <summary>
        /// After the operation, only the requirement the command ran on is refreshed, returned as a
        /// one-element list.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        /// <summary>
        /// Runs the operation synchronously through the base Execute overload with false, then
        /// shows the returned view model as a dialog owned by the calling view.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            ViewModel result = this.Execute(contextViewModel, false);
            ViewModelService.ViewService.ShowDialog(result, contextView);
        }
        /// <summary>
        /// Visibility and availability test the same application flag, so when collaboration
        /// features are disabled the command is both hidden and unable to run.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            return !ApplicationService.AreCollaborationFeaturesDisabled;
        }
        public override bool CanExecute(ViewModel contextViewModel)
        {
            return !ApplicationService.AreCollaborationFeaturesDisabled;
        }
    }


    /// <summary>
    ///<para>Export to calendar</para>
    /// <para>Export milestone information to an ics file.
    ///If one ore more file products are currently pointing to a file, calendar exports will be directed to the first of the file products. Set all but the first file product to deactivated or delete them to prefer another path, e.g. an up-to-date path on a shared drive.
    ///The ics file will contain the stakeholders of the requirement.
    ///If no file products currently contain valid ics files, the user will have the choice to type the destination ics file for milestone export.
    ///The local calendar must be configurated to accept ics files, e.g. Outlook accepts ics files as import if the file extension is not removed.</para>
    ///</summary>
    [CommandPositionAttribute(3300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementCommandsExportToCalendarCommand : GenericViewModelCommand 
    {
        /// <summary>
        /// Two operations are involved: the requirement service builds and saves the ics file, and
        /// the ics file service answers whether a file product already holds an ics file. Execute
        /// asks the second one first.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string ServiceOperationId = "CreateIcsFileAndSave";
        private const string FileProductModelServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.IcsFileService";
        private const string FileProductServiceOperationId = "IsAnyIcsFileProductExistant";
        /// <summary>
        /// Asks for confirmation only when an ics file product already exists, and declining stops
        /// before anything is written. If no product exists, or the user confirms, the file is
        /// created.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            if (IsIcsFileProductAlreadyExistant(contextViewModel))
            {
                if (!ViewModelService.ViewService.Confirm((string)LocalizationService.Localize("RequirementCalendarExport_FileProductAlreadyExists_ConfirmQuestion"), (string)LocalizationService.Localize("RequirementCalendarExport_FileProductAlreadyExists_ConfirmCaption"), contextView))
                {
                    return;
                }
            }
            CreateIcsFileFromViewModel(contextViewModel);
        }

        public void CreateIcsFileFromViewModel(ViewModel contextViewModel)
        {
            // Any exception thrown by the operation or while reading its result is caught and
            // written to the output as an error, so a failed export ends with a message and does
            // not reach the caller.
            try
            {
                ResultViewModel result = ViewModelService.ExecuteOperation(ModelServiceId, ServiceOperationId, contextViewModel, false) as ResultViewModel;
                // On success, the operation's string result is used as a localization key and its
                // translated text is shown as an info message.
                OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize(result.StringResult));
            }
            catch (Exception ex)
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, ex.Message);
            }
        }

        public bool IsIcsFileProductAlreadyExistant(ViewModel contextViewModel)
        {
            // Passes the context view model both as the context and as the input, and reads the
            // yes/no answer from the BooleanResult of the returned ResultViewModel.
            return (ViewModelService.ExecuteOperation(FileProductModelServiceId, FileProductServiceOperationId, contextViewModel, contextViewModel, null, false, null) as ResultViewModel).BooleanResult;
        }
    }


    /// <summary>
    ///<para>Create Descriptive URL</para>
    /// <para>Create a descriptive URL</para>
    ///</summary>
    [CommandPositionAttribute(200)]
    public class RequirementDialogReqDescriptiveLinksViewCreateDescriptiveUrlCommand : CreateViewWithDialogCmd<RequirementDialogReqDescriptiveLinksViewModel, CreateUrlLinkDialogModel, ReqDescriptiveUrlViewModel>
    {
        /// <summary>
        /// The string names the child collection handed to the base command.
        /// </summary>
        public RequirementDialogReqDescriptiveLinksViewCreateDescriptiveUrlCommand() : base("ChildReqDescriptiveLinks")
        {
        }
        protected override bool GetExecuteAsync(RequirementDialogReqDescriptiveLinksViewModel contextViewModel, CreateUrlLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }
        /// <summary>
        /// Builds a fresh dialog model initialised against the owning links view model, so the
        /// dialog starts empty on each invocation.
        /// </summary>
        public override CreateUrlLinkDialogModel InitDialog(RequirementDialogReqDescriptiveLinksViewModel contextViewModel)
        {
            var createUrlLinkDialogModel = new CreateUrlLinkDialogModel();
            createUrlLinkDialogModel.InitNew(null, contextViewModel);
            return createUrlLinkDialogModel;
        }
        
        /// <summary>
        /// Creates a new item in the child descriptive links collection and copies only the Name
        /// entered in the dialog onto it.
        /// </summary>
        public override ReqDescriptiveUrlViewModel InsertDialogModel(RequirementDialogReqDescriptiveLinksViewModel contextViewModel, CreateUrlLinkDialogModel dialogModel, bool executeAsync)
        {
            var reqDescriptiveUrlViewModel = contextViewModel.CreateItemInChildReqDescriptiveLinks(true);
            reqDescriptiveUrlViewModel.Name = dialogModel.Name;
            return reqDescriptiveUrlViewModel;
        }
    }


    /// <summary>
    ///<para>Remove Descriptive URL</para>
    /// <para>Remove the selected a descriptive URL</para>
    ///</summary>
    [CommandPositionAttribute(300)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDialogReqDescriptiveLinksViewRemoveDescriptiveUrlCommand : ViewModelCommand<RequirementDialogReqDescriptiveLinksViewModel>
    {
        public override void Execute(RequirementDialogReqDescriptiveLinksViewModel contextViewModel, object contextView)
        {
            // With nothing selected there is nothing to remove, so the command returns quietly
            // instead of passing null to the removal.
            if (contextViewModel.SelectedDescriptiveUrl == null)
            {
                return;
            }
            
            contextViewModel.RemoveItemFromChildReqDescriptiveLinks(contextViewModel.SelectedDescriptiveUrl);
        }
    }


    /// <summary>
    ///<para>Create Requirements Diagram</para>
    /// <para>Create a new requirements diagram</para>
    ///</summary>
    [CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPositionAttribute(100)]
    public class PatternRequirementsDiagramCommandsCreateRequirementsDiagramCommand : CreateViewWithDialogAndProceedCmd<ViewModel, RequirementsDiagramDialogModel, RequirementsDiagramViewModel, RequirementsDiagramWindowModel>
    {
        /// <summary>
        /// The string names the child collection of the context that is handed to the base command.
        /// </summary>
        public PatternRequirementsDiagramCommandsCreateRequirementsDiagramCommand() : base("AdditionalChildren")
        {
        }
        public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Delegates to the shared default command extension with the context's entity id, the
            // RequirementsDiagram type name and the modifier key state. When it returns true,
            // redirectionCommand holds the command to run instead.
            return Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.DefaultCommandExtension.IsCreateViewModelCommandRedirected(contextViewModel, contextViewModel.EntityId, "RequirementsDiagram", areModifierKeysPressed, out redirectionCommand);
        }
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // First the dialog model is built and shown. Only on confirmation is it removed from
            // the factory, inserted and used to query back the created diagram view model. A null
            // dialog model aborts before anything is shown, and cancelling passes the dialog to
            // OnCancelDialog.
            RequirementsDiagramDialogModel dialogModel = InitDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }
            if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                RequirementsDiagramViewModel viewModel = ViewModelService.InsertViewModelAndQueryResult<RequirementsDiagramViewModel>(dialogModel);
                if (viewModel != null)
                {
                    // The diagram is created either way, but its window opens only when CanProceed
                    // returns true, which follows the dialog's OpenDiagram choice.
                    if (CanProceed(contextViewModel, dialogModel, viewModel))
                    {
                        RequirementsDiagramWindowModel viewModelToProceed = ViewModelService.QueryViewModel<RequirementsDiagramWindowModel>(viewModel, 1);
                        this.ShowViewToProceed(viewModelToProceed);
                    }
                }
            }
            else
            {
                OnCancelDialog(dialogModel);
            }
        }

        protected override void ShowViewToProceed(RequirementsDiagramWindowModel viewModelToProceed)
        {
            // A null window model, which the query in Execute can return, is ignored; any other
            // window model opens in the document content host.
            if (viewModelToProceed != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToProceed);
            }
        }

        public override bool CanProceed(ViewModel contextViewModel, RequirementsDiagramDialogModel dialogModel, RequirementsDiagramViewModel createdViewModel)
        {
            return dialogModel.OpenDiagram;
        }
    }


    /// <summary>
    ///<para>Select Requirements Diagram Context</para>
    /// <para>Select the requirements diagram context</para>
    ///</summary>
    [CommandPositionAttribute(500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementsDiagramDialogSelectRequirementsDiagramContextCommand : SelectFromDialogAndProcessCmd<RequirementsDiagramDialogModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectElementDialogModel>
    {
        /// <summary>
        /// Names the browser service and its QueryBrowser operation, which are handed to the base
        /// command as the source of the selection dialog.
        /// </summary>
        protected override string ModelServiceId { get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; } }
        protected override string OperationId { get { return "QueryBrowser"; } }
        public override void Execute(RequirementsDiagramDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        public override IEnumerable<ViewModel> ProcessSelection(RequirementsDiagramDialogModel contextViewModel, global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectElementDialogModel dialogModel)
        {
            // Writes the selection back into the diagram dialog. A valid selected element sets
            // both the context id and its name, no selection clears both, and an invalid selection
            // leaves the current values untouched. Every path returns null.
            if (dialogModel.SelectedElement != null)
            {
                if (!dialogModel.SelectionIsValid)
                {
                    return null;
                }
                contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
                contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
            }
            else
            {
                contextViewModel.DiagramContextId = null;
                contextViewModel.DiagramContextName = null;
            }
            return null;
        }
        protected override ViewModel GetInputViewModel(RequirementsDiagramDialogModel contextViewModel)
        {
            // The browser query input is a new info model with LoadPreloadedEntityChildren
            // switched on.
            var queryBrowserInfoModel = new Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.QueryBrowserInfoModel();
            queryBrowserInfoModel.InitNew();
            queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
            return queryBrowserInfoModel;
        }
        protected override void SetupDialog(RequirementsDiagramDialogModel contextViewModel, global::Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectElementDialogModel dialogModel)
        {
            // When the dialog has a preloaded entity, the browser is expanded to it; without one,
            // the dialog is left as it is.
            if (dialogModel.PreloadedEntityId != null)
            {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }
        protected override IEnumerable<Filter> GetFilters(RequirementsDiagramDialogModel contextViewModel)
        {
            var filters = new List<Filter>();
            // Builds one element-has-id filter from the context's entity id. Because of the
            // null-conditional chain, a missing context or entity id passes null as the id instead
            // of throwing. The interface type name and the "*" argument are passed as given.
            Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters.FilterExtensions.AddElementHasIdFilter((IList<Filter>)filters, contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
            return filters;
        }
    }


    /// <summary>
    ///<para>Create JSON header</para>
    /// <para>Copy JSON header for Requirement chat communication</para>
    ///</summary>
    [CommandPositionAttribute(3400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementCommandsCreateJsonHeaderCommand : GenericViewModelCommand 
    {
        /// <summary>
        /// The requirement service's GetIdentifier operation supplies the requirement's identifier,
        /// which GetJson reads back as the Name of an EntityNameViewModel.
        /// </summary>
        private const string _modelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string _operationId = "GetIdentifier";
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            string jsonHeader = GetJson();
            // An empty header means no identifier could be obtained. That case is reported as an
            // error and the clipboard is left alone; otherwise the JSON is copied and a
            // confirmation message is written.
            if(String.IsNullOrEmpty(jsonHeader))
            {
                OutputProvider.Instance.AddMessage(MessageType.Error, (string)LocalizationService.Localize("Identifier_object_error_message"));
                return;
            }
            Clipboard.SetText(jsonHeader);
            OutputProvider.Instance.AddMessage((string)LocalizationService.Localize("Identifier_object_copied_message"));
        }
        
        /// <summary>
        /// Holds the data copied as JSON: the endpoint name, the active workspace context id, and
        /// the identifiers, which GetJson fills with exactly one entry.
        /// </summary>
        private class HeaderObject
        {
            public string EndpointName;
            public string Context;
            public List<string> IDs;
        }
            
        public string GetJson()
        {
            // No context view model is passed. The entity is identified by
            // DevianceContextEntityId, and two empty view model lists fill the remaining
            // arguments.
            var vm = ViewModelService.ExecuteOperation(
                _modelServiceId,
                _operationId,
                null,
                DevianceContextEntityId,
                new List<ViewModel>(),
                new List<ViewModel>(),
                false,
                null
            );
            
            // Failure is signalled with an empty string rather than null, and Execute's
            // IsNullOrEmpty check handles both.
            if (vm == null) return "";

            string id = (vm as EntityNameViewModel).Name;
            
            // The active context id is converted to text and becomes the Context field.
            string activeProject = WorkspaceService.GetActiveContextId().ToString();

            // The endpoint name is the segment after the last slash of the connected base address.
            // For an address ending in /Main, x is the index of that slash and the name is Main.
            // With no slash, x is -1 and Substring(0) keeps the whole address; with a trailing
            // slash the name is empty.
            int x = ApplicationService.ConnectedEndpointBaseAddress.LastIndexOf("/");

            string endpointName = ApplicationService.ConnectedEndpointBaseAddress.Substring(x + 1);
            
            // The single identifier is wrapped in a new list, so IDs has exactly one element.
            // JsonService then turns the finished header into the returned string.
            var header = new HeaderObject {Context = activeProject, IDs = new List<string>{id}};
            header.EndpointName = endpointName;
            return JsonService.ConvertToJson(header);
        }
    }


    /// <summary>
    ///<para>Show requirement</para>
    /// <para>Show the requirement</para>
    ///</summary>
    [CommandPositionAttribute(2800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementsWithVersionControlCommitsRevisionViewShowCommand : ProceedToNextViewCmd<RequirementsWithVersionControlCommitsRevisionViewModel, RequirementDialogModel>
    {
        public override bool CanExecute(RequirementsWithVersionControlCommitsRevisionViewModel contextViewModel)
        {
            // The command is available only when the base check passes and the session info is an
            // ObjectifSessionInfo with CreateRevisions enabled. Any other session info, or none,
            // leaves createRevisions false and disables the command.
            bool createRevisions = false;
            var objectifSessionInfo = ViewModelService.SessionInfo as ObjectifSessionInfo;
            if (objectifSessionInfo != null)
            {
                createRevisions = objectifSessionInfo.CreateRevisions;
            }
            return base.CanExecute(contextViewModel) && createRevisions;
        }
        public override RequirementDialogModel QueryViewModelToProceed(RequirementsWithVersionControlCommitsRevisionViewModel contextViewModel)
        {
           // Queries the requirement dialog for this revision's history entry and marks it
           // read-only, so the revision can be viewed but not edited.
           var model = ViewModelService.QueryViewModel<RequirementDialogModel>(contextViewModel.ElementHistoryEntryView);
           model.IsReadOnly = true;
           return model;
        }
        protected override void ShowView(RequirementDialogModel viewModelToShow)
        {
            // The revision opens in a floating pane, not in a modal dialog.
            WpfViewService.PaneService.OpenFloatingPane(viewModelToShow);
        }
    }


    /// <summary>
    ///<para>Restore revision</para>
    /// <para>Restores the complete state of this revision</para>
    ///</summary>
    [CommandPositionAttribute(2900)]
    [CommandRequiredAccessRight(AccessKind.All)]
    public class RequirementsWithVersionControlCommitsRevisionViewRestoreCommand : ViewModelCommand<RequirementsWithVersionControlCommitsRevisionViewModel>
    {
        public override void Execute(RequirementsWithVersionControlCommitsRevisionViewModel contextViewModel, object contextView)
        {
            // The wait cursor is forced for the whole restore and reset in finally, so it clears
            // whether the restore completes or throws. The exception itself is not caught here and
            // still reaches the caller.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RequirementHistoryEntryViewModel));
                RevisionService.RestoreRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }


    /// <summary>
    ///<para>Export</para>
    /// <para>Export the current state of this revision in the file format of Requirements</para>
    ///</summary>
    [CommandPositionAttribute(3000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementsWithVersionControlCommitsRevisionViewExportCommand : ViewModelCommand<RequirementsWithVersionControlCommitsRevisionViewModel>
    {
        public override void Execute(RequirementsWithVersionControlCommitsRevisionViewModel contextViewModel, object contextView)
        {
            // Uses the same cursor handling as the restore command: a wait cursor while the
            // history entry is exported, reset in finally even when the export throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RequirementHistoryEntryViewModel));
                RevisionService.ExportRevision(contextViewModel.ElementHistoryEntryView);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }


    /// <summary>
    ///<para>Show Commit In GitHub</para>
    /// <para>Show Commit In GitHub</para>
    ///</summary>
    [CommandPositionAttribute(3500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementsWithVersionControlCommitsRevisionViewShowCommitInGitHubCommand : ViewModelCommand<RequirementsWithVersionControlCommitsRevisionViewModel>
    {
        /// <summary>
        /// The GitHub service's QueryCommitUrl operation turns a revision point id into the URL of
        /// its commit.
        /// </summary>
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.GitHubService";
        private const string OperationId = "QueryCommitUrl";
        public override void Execute(RequirementsWithVersionControlCommitsRevisionViewModel contextViewModel, object contextView)
        {
            ResultViewModel resultViewModel = this.QueryCommitUrl(contextViewModel);
            // The commit is opened only after two checks. First, the URL string must be non-empty,
            // which also covers the case where no result came back. Second, it must parse as an
            // absolute URI with the http or https scheme. A relative path or a file-scheme URI
            // makes the command return without launching anything.
            if (string.IsNullOrEmpty(resultViewModel?.StringResult))
            {
                return;
            } 
            Uri commitUri;
            if (!Uri.TryCreate(resultViewModel.StringResult, UriKind.Absolute, out commitUri) || (commitUri.Scheme != Uri.UriSchemeHttp && commitUri.Scheme != Uri.UriSchemeHttps))
            {
                return;
            }
            System.Diagnostics.Process.Start(resultViewModel.StringResult);
        }
        public ResultViewModel QueryCommitUrl(RequirementsWithVersionControlCommitsRevisionViewModel contextViewModel)
        {
            // Without a revision point there is nothing to look up, so null is returned, and
            // Execute treats that like an empty URL.
            if (contextViewModel.RevisionPointId == null)
            {
                return null;
            }
            var inputResultViewModel = new ResultViewModel();
            // The revision point id is text that long.Parse must read as a number. For example,
            // "42" becomes LongResult 42. It is set as the operation input before InitNew is
            // called.
            inputResultViewModel.LongResult = long.Parse(contextViewModel.RevisionPointId.Id);
            inputResultViewModel.InitNew();
            // The active project is passed as the context and the result view model as the input,
            // with an empty array for the remaining view model argument.
            return ViewModelService.ExecuteOperation(
                ModelServiceId,
                OperationId,
                WorkspaceService.GetActiveProject(),
                inputResultViewModel,
                new ViewModel[]{},
                false,
                null
            ) as ResultViewModel;
        }
    }


    /// <summary>
    ///<para>Remove symbol</para>
    /// <para>Remove the current element from the requirements diagram.</para>
    ///</summary>
    [CommandPositionAttribute(1300)]
    public class RequirementDiagramNodeViewRemoveSymbolCommand : DeleteViewCmd<RequirementDiagramNodeViewModel>
    {
        protected override bool GetExecuteAsync(RequirementDiagramNodeViewModel contextViewModel)
        {
            // Keeps the base decision on asynchronous execution unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }
        public override bool CanExecute(RequirementDiagramNodeViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }
        protected override string GetConfirmCaption(RequirementDiagramNodeViewModel contextViewModel, object contextView)
        {
            // If the localized caption starts with @, it is replaced by the built-in English
            // caption; any other value is used as returned.
            string retVal = (string)Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("RequirementDiagramNodeViewRemoveSymbolCommand_ConfirmCaption");
            if (retVal.StartsWith("@"))
            {
                retVal = "Remove element";
            }
            return retVal;
        }
        protected override string GetConfirmQuestion(RequirementDiagramNodeViewModel contextViewModel, object contextView)
        {
            // The question uses the same @ fallback rule. The format string's {0} is filled with
            // the name of the node's RequirementsDiagram, giving "Are you sure you want to remove
            // Diagram A?" for a diagram named Diagram A.
            string retVal = (string)Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize("RequirementDiagramNodeViewRemoveSymbolCommand_ConfirmQuestion");
            if (retVal.StartsWith("@"))
            {
                retVal = "Are you sure you want to remove {0}?";
            }
            return String.Format(retVal, contextViewModel.RequirementsDiagram.Name);
        }
        public override void Execute(RequirementDiagramNodeViewModel contextViewModel, object contextView)
        {
            // The removal is done by the DeleteViewCmd base; this class supplies only the
            // confirmation caption and question above.
            base.Execute(contextViewModel, contextView);
        }
    }
    


    /// <summary>
    ///<para>Reroute node links</para>
    /// <para>Route node links avoiding collision boxes and keep the abstain vector to the neighbour boxes</para>
    ///</summary>
    public class RequirementDiagramNodeViewReRouteNodeLinksCommand : Ixtevo.RiaFramework.RiaDiagram.Commands.ReRouteNodeLinksCommand<RequirementDiagramNodeViewModel>
    {
        protected override bool GetExecuteAsync(RequirementDiagramNodeViewModel contextViewModel)
        {
            // Keeps the base decision on asynchronous execution unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }
        public override void Execute(RequirementDiagramNodeViewModel contextViewModel, object contextView)
        {
            // The rerouting is done by the framework's ReRouteNodeLinksCommand base; this class
            // binds it to requirement diagram nodes.
            base.Execute(contextViewModel, contextView);
        }
    }
}
