/*
 * Provides the menu commands for Document entities: opening the content read-only, as PDF or for
 * editing, generating the content, creating a child document from a template, and building link
 * files, hyperlinks and link mails. Most commands first pick a DocumentViewModel. They use the
 * context view model when IsEqualContext holds; otherwise they query one by
 * DevianceContextEntityId. The open, edit and generate-and-open commands do their work inside a
 * conversation from ViewModelService. They commit it on success, roll it back in their catch
 * block, and report failures as localized errors instead of rethrowing them. The asynchronous
 * commands expose BeginExecute, which runs Execute on a pool thread and keeps IsWorking true until
 * a continuation clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
  /// <summary>
  /// The CommandPosition values in this file rise from 200 to 1000 and set the order of the
  /// commands. This is the only command here marked as the default for ClientKind.Client.
  /// </summary>
  [CommandPosition(200)]
  [GenericeCommandForEntityType(typeof (Document))]
  [DefaultCommand(ClientKind = ClientKind.Client)]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentCommandsShowDocumentContentCommand : GenericViewModelCommand, IAsyncViewModelCommand
  {
    /// <summary>
    /// Opens the document read-only inside a fresh conversation. Any failure inside the try ends in
    /// a localized error and a rollback, and the exception is swallowed.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // StartConversation is called before the try, so an exception from it escapes Execute. Under
      // BeginExecute, that exception reaches the faulted branch of the continuation.
      ConversationData convData = ViewModelService.StartConversation();

      try
      {
        // Unlike the other commands, the context view model is taken as it is, with no
        // DocumentViewModel type check.
        ViewModel documentViewModel =
          this.IsEqualContext
            ? contextViewModel
            : ViewModelService.QueryViewModel<DocumentViewModel>(this.DevianceContextEntityId);

        WordViewService.DocumentLoader.OpenDocument(documentViewModel, StartupKind.ReadOnly, convData);

        // Commit happens only after OpenDocument returns, and the access history is written only
        // after the commit.
        ViewModelService.CommitConversation(convData);

        ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, documentViewModel);
      }
      catch (Exception)
      {
        // The caught exception is discarded, so the error has the localized text and an empty
        // detail.
        string message = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToShowDocument");
        ErrorProvider.Instance.AddError(new GeneralError(message, ""));
        ViewModelService.RollbackConversation(convData);
      }
    }
    
    /// <summary>
    /// Returns at once and does not wait for the task; IsWorking signals that the command is still
    /// running.
    /// </summary>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      Task task = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
      // The continuation runs whether the task succeeded or faulted. Because Execute catches its
      // own errors, only exceptions thrown outside its try land here, such as one from
      // StartConversation, AddError or RollbackConversation.
      task.ContinueWith(a =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          // A task's Exception is an AggregateException, so each inner exception is reported on
          // its own.
          foreach (Exception ex in task.Exception.InnerExceptions)
            ErrorProvider.Instance.AddError(ex);
        }

        // IsWorking is cleared in every outcome, including a fault.
        IsWorking = false;
      });
    }
  }
  
  [CommandPosition(300)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentCommandsCreateLinkFileCommand : GenericViewModelCommand
  {
    /// <summary>
    /// No view model is resolved here; the context view model and DevianceContextEntityId go to
    /// LinkCreatorService unchanged.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, this.DevianceContextEntityId);
    }
  }
  
  [CommandPosition(400)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentCommandsCreateHyperlinkCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The arguments are passed through in the same way as in the link-file command.
      LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, this.DevianceContextEntityId);
    }
  }
  
  [CommandPosition(500)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentCommandsCreateLinkMailCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // The arguments are passed through in the same way as in the link-file command.
      LinkCreatorService.TryCreateLinkMail(contextViewModel, this.DevianceContextEntityId);
    }
  }
  
  [CommandPosition(600)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentCommandsShowDocumentContentAsPdfCommand : GenericViewModelCommand, IAsyncViewModelCommand
  {
    /// <summary>
    /// Follows the same conversation pattern as the read-only open, but calls OpenDocumentAsPdf and
    /// takes no StartupKind.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      ConversationData convData = ViewModelService.StartConversation();

      try
      {
        // When IsEqualContext holds but the context is not a DocumentViewModel, the document is
        // queried by DevianceContextEntityId instead.
        DocumentViewModel viewModel =
          this.IsEqualContext && contextViewModel is DocumentViewModel
            ? (DocumentViewModel) contextViewModel
            : ViewModelService.QueryViewModel<DocumentViewModel>(this.DevianceContextEntityId);

        WordViewService.DocumentLoader.OpenDocumentAsPdf(viewModel, convData);

        ViewModelService.CommitConversation(convData);

        ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, viewModel);
      }
      catch (Exception)
      {
        string message = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToShowDocument");
        ErrorProvider.Instance.AddError(new GeneralError(message, ""));
        ViewModelService.RollbackConversation(convData);
      }
    }

    /// <summary>
    /// Runs Execute on a pool thread and reports faults in the same way as the read-only open
    /// command.
    /// </summary>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      Task task = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
      task.ContinueWith(a =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (Exception ex in task.Exception.InnerExceptions)
            ErrorProvider.Instance.AddError(ex);
        }

        IsWorking = false;
      });
    }
  }
  
  [CommandPosition(700)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class DocumentCommandsGenerateContentCommand : GenericExecuteCmd, IAsyncViewModelCommand
  {
    /// <summary>
    /// Together with OperationId, this names the service operation that the GenericExecuteCmd base
    /// invokes.
    /// </summary>
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService"; }
    }

    protected override string OperationId
    {
      get { return "GenerateDocumentContent"; }
    }

    /// <summary>
    /// Hands the whole call to the base implementation.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    /// <summary>
    /// Wraps the base operation with progress and error messages. No conversation is opened here,
    /// and the method always returns null.
    /// </summary>
    public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
    {
      // The document is resolved before the try, so an exception from QueryViewModel goes to the
      // caller and is not turned into a localized error.
      DocumentViewModel documentViewModel =
        this.IsEqualContext && contextViewModel is DocumentViewModel
          ? (DocumentViewModel) contextViewModel
          : ViewModelService.QueryViewModel<DocumentViewModel>(this.DevianceContextEntityId);

      try
      {
        string msg = LocalizationService.BuildMessage("WordComponent_Messages_GeneratingDocument", documentViewModel.Name);
        OutputProvider.Instance.AddMessage(msg);

        // Passes the resolved document, not the original context view model, to the base
        // operation.
        base.Execute(documentViewModel, executeAsync);

        msg = LocalizationService.BuildMessage("WordComponent_Messages_FinishedGenerateDocument");
        // The completion text is attached to the "generating" message added above.
        OutputProvider.Instance.AddToLastMessage(msg);

        ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, documentViewModel);
      }
      catch (InsufficientAccessRightsException)
      {
        string errorMsg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToGenerateDocument", documentViewModel.Name);
        ErrorProvider.Instance.AddError(new GeneralError(errorMsg, LocalizationManager.Instance.LocalizeString("InsufficientAccessRightsException")));
      }
      catch (Exception ex)
      {
        string errorMsg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToGenerateDocument", documentViewModel.Name);
        ErrorProvider.Instance.AddError(new GeneralError(errorMsg, ex.Message));
      }
      return null;
    }

    /// <summary>
    /// Starts the object-typed Execute overload on a pool thread, which hands off to the base
    /// class.
    /// </summary>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      Task task = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
      task.ContinueWith(a =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (Exception ex in task.Exception.InnerExceptions)
            ErrorProvider.Instance.AddError(ex);
        }

        IsWorking = false;
      });
    }
  }
  
  [CommandPosition(800)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class DocumentCommandsEditDocumentContentCommand : GenericViewModelCommand, IAsyncViewModelCommand
  {
    /// <summary>
    /// Opens the document for editing. On success it marks the document as locked by the session's
    /// database user and refreshes every view model that observes this document.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // Resolution happens outside the try, so a failed query is not reported through the catch
      // below.
      DocumentViewModel documentViewModel =
        this.IsEqualContext && contextViewModel is DocumentViewModel
          ? (DocumentViewModel) contextViewModel
          : ViewModelService.QueryViewModel<DocumentViewModel>(this.DevianceContextEntityId);
      
      // ReadWrite mode is used because the document is opened with StartupKind.ReadWrite.
      ConversationData convData = ViewModelService.StartConversation(ConversationMode.ReadWrite);

      try
      {
        WordViewService.DocumentLoader.OpenDocument(documentViewModel, StartupKind.ReadWrite, convData, true);

        // The commit comes before the lock and the refresh. The lock is therefore set after the
        // conversation has been committed, and the refresh then shows the new lock state in every
        // view model that observes this EntityId.
        ViewModelService.CommitConversation(convData);

        // set locked by user
        documentViewModel.SetLockedByUser(((ObjectifSessionInfo) ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);

        // update view models
        ViewModelService.RefreshViewModelsWithAllLoadedChildren(
          ViewModelFactory.GetViewModels((ViewModel vm) => vm.GetObservedEntitiesFromList(new[] { documentViewModel.EntityId }).Any()), true);

        ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, documentViewModel);
      }
      catch (Exception ex)
      {
        // Uses the exception message as the error detail, with the document name in the main text.
        string errorMsg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToEditDocument", documentViewModel.Name);
        ErrorProvider.Instance.AddError(new GeneralError(errorMsg, ex.Message));
        ViewModelService.RollbackConversation(convData);
      }
    }

    /// <summary>
    /// Runs Execute on a pool thread and reports faults in the same way as the other commands.
    /// </summary>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      Task task = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
      task.ContinueWith(a =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (Exception ex in task.Exception.InnerExceptions)
            ErrorProvider.Instance.AddError(ex);
        }

        IsWorking = false;
      });
    }
  }
  
  [CommandPosition(900)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandCreatingTypes(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentCommandsCreateChildDocumentCommand : GenericExecuteWithDialogCmd<DocumentDialogModel>
  {
    /// <summary>
    /// The base dialog command calls this service operation when the dialog is confirmed.
    /// </summary>
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.WordComponent.WordServices.DocumentationService"; }
    }

    protected override string OperationId
    {
      get { return "CreateDocumentFromTemplate"; }
    }

    /// <summary>
    /// Only the context view model is refreshed after the operation, not the newly created
    /// document.
    /// </summary>
    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel,
                                                              DocumentDialogModel inputViewModel)
    {
      return new List<ViewModel> { contextViewModel };
    }

    /// <summary>
    /// Calls the base implementation and changes nothing.
    /// </summary>
    protected override bool GetExecuteAsync(ViewModel contextViewModel,
                                            DocumentDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>
    /// Only builds and shows the dialog. The model is initialized from the resolved document up to
    /// DialogModelQueryDepth, and the operation itself runs through the base dialog flow.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      DocumentDialogModel viewModel = ViewModelService.InitViewModel<DocumentDialogModel>(this.IsEqualContext && contextViewModel is DocumentViewModel
            ? (DocumentViewModel)contextViewModel
            : ViewModelService.QueryViewModel<DocumentViewModel>(DevianceContextEntityId), base.DialogModelQueryDepth);

      ViewModelService.ViewService.ShowDialog(viewModel, contextView);
    }
  }
  
  [CommandPosition(1000)]
  [GenericeCommandForEntityType(typeof (Document))]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class DocumentCommandsGenerateContentAndOpenDocumentCommand : GenericViewModelCommand, IAsyncViewModelCommand
  {
    /// <summary>
    /// Generates the content and opens the result for editing in a single read-write conversation.
    /// Unlike the edit command, the lock is set before the commit, so all three steps sit inside
    /// one conversation.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      DocumentViewModel documentViewModel =
        this.IsEqualContext && contextViewModel is DocumentViewModel
          ? (DocumentViewModel) contextViewModel
          : ViewModelService.QueryViewModel<DocumentViewModel>(this.DevianceContextEntityId);

      ConversationData convData = ViewModelService.StartConversation(ConversationMode.ReadWrite);

      try
      {
        string msg = LocalizationService.BuildMessage("WordComponent_Messages_GeneratingDocument", documentViewModel.Name);
        OutputProvider.Instance.AddMessage(msg);

        // Generation comes first, so the following OpenDocument loads the newly generated content.
        WordViewService.DocumentGenerator.GenerateDocument(documentViewModel, convData, false);

        msg = LocalizationService.BuildMessage("WordComponent_Messages_FinishedGenerateDocument");
        OutputProvider.Instance.AddToLastMessage(msg);

        WordViewService.DocumentLoader.OpenDocument(documentViewModel, StartupKind.ReadWrite, convData, true);

        documentViewModel.SetLockedByUser(((ObjectifSessionInfo) ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);

        ViewModelService.CommitConversation(convData);

        ViewModelService.AddViewModelsToElementAccessHistory(TypeOfElementAccess.Opened, documentViewModel);
      }
      catch (InsufficientAccessRightsException)
      {
        string errorMsg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToGenerateAndOpenDocument", documentViewModel.Name);
        ErrorProvider.Instance.AddError(new GeneralError(errorMsg, LocalizationManager.Instance.LocalizeString("InsufficientAccessRightsException")));
        ViewModelService.RollbackConversation(convData);
      }
      catch (Exception ex)
      {
        string errorMsg = LocalizationService.BuildMessage("WordComponent_Exceptions_UnableToGenerateAndOpenDocument", documentViewModel.Name);
        ErrorProvider.Instance.AddError(new GeneralError(errorMsg, ex.Message));
        ViewModelService.RollbackConversation(convData);
      }
    }

    /// <summary>
    /// Runs Execute on a pool thread and reports faults in the same way as the other commands.
    /// </summary>
    public void BeginExecute(ViewModel contextViewModel, object contextView)
    {
      IsWorking = true;
      Task task = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));
      task.ContinueWith(a =>
      {
        if (task.IsFaulted && task.Exception != null)
        {
          foreach (Exception ex in task.Exception.InnerExceptions)
            ErrorProvider.Instance.AddError(ex);
        }

        IsWorking = false;
      });
    }
  }
}
