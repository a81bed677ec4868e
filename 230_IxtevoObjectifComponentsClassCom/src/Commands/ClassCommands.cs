/*
 * Defines the context commands for class entities, class revisions and enumerations; the
 * attributes on each one give its menu position, the entity type names it applies to and, on most,
 * the access right it needs. The class commands go to a definition through a browser service
 * operation, open a dialog for choosing diagrams, create a revision through a revision service
 * while reporting progress in the output window, and show a history dialog. The enumeration
 * commands create a value, edit an enumeration (read-only without write access) and delete one
 * after a localized confirmation and a reference check. Many overrides only call their base, so
 * changes to behaviour can be made in one place per command.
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
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  /// <summary>
  /// Applies to both the class and the class revision type names and needs only read access; both
  /// Execute overloads send the same ModelServiceId and OperationId, so changing either property
  /// changes both paths.
  /// </summary>
  [CommandPosition(1400)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  [IsSessionContextIndependent]
  public class ClassCommandsGotoDefinitionCommand : GenericExecuteCmd
  {
    /// <summary>
    /// Service id handed to GotoDefinitionService by both Execute overloads.
    /// </summary>
    protected override string ModelServiceId {
      get
      {
        return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
      }
    }

    /// <summary>
    /// Operation on that service that performs the go-to query.
    /// </summary>
    protected override string OperationId {
      get
      {
        return "QueryBrowserForGotoSemanticElement";
      }
    }

    /// <summary>
    /// Only the context view model is refreshed after the query, never the input view model.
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
    /// UI entry point: takes its async mode from GetExecuteAsync, whereas the overload below lets
    /// its caller choose; the trailing null, true and false are passed on as they stand.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      GotoDefinitionService.GotoDefinition(contextViewModel, DevianceContextEntityId, this.ModelServiceId, this.OperationId, GetViewModelsToRefresh(contextViewModel), this.GetExecuteAsync(contextViewModel), null, true, false);
    }

    /// <summary>
    /// Iterator method: GetInputViewModel runs only when the caller enumerates the sequence, and it
    /// yields exactly one view model, built from the context entity id.
    /// </summary>
    protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
    {
      yield return GotoDefinitionService.GetInputViewModel(DevianceContextEntityId);
    }

    /// <summary>
    /// Programmatic path that returns the view model produced by QueryContextBrowser instead of
    /// acting in the UI.
    /// </summary>
    public override ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
    {
      return GotoDefinitionService.QueryContextBrowser(contextViewModel, DevianceContextEntityId, this.ModelServiceId, this.OperationId, GetViewModelsToRefresh(contextViewModel), executeAsync);
    }
  }
  /// <summary>
  /// Needs write access, applies only to the class type name, and shows a dialog instead of running
  /// a service operation.
  /// </summary>
  [CommandPosition(1500)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassCommandsGotoDiagramsCommand : GenericViewModelCommand
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // QueryDialog may return null; ShowView then does nothing.
      SelectDiagramsDialogModel viewModel = QueryViewModelToProceed(contextViewModel);
      ShowView(viewModel);
    }

    #region - Model Service Calls -
    /// <summary>
    /// Being public, this can be called to get the dialog model without showing it.
    /// </summary>
    public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
    {
      return OpenDiagramsService.QueryDialog(contextViewModel, DevianceContextEntityId);
    }
    #endregion

    #region - View Service Calls -

    private void ShowView(SelectDiagramsDialogModel viewModelToShow)
    {
      if (viewModelToShow == null)
      {
        return;
      }

      // The close callback ignores the dialog result and removes the dialog's instance from
      // ViewModelFactory, so every way of closing releases it.
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
    }
    #endregion
  }
  /// <summary>
  /// Needs create access, and CanExecute also requires the session's CreateRevisions flag, so the
  /// command is unavailable when revisions are switched off.
  /// </summary>
  [CommandPosition(1600)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [CommandRequiredAccessRight(AccessKind.Create)]
  public class ClassCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
  {
    protected override string ModelServiceId {
      get
      {
        return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
      }
    }
    protected override string OperationId {
      get
      {
        return "CreateRevision";
      }
    }
    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
    {
      return new List<ViewModel>() { contextViewModel };
    }
    protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    /// <summary>
    /// Any exception from the base flow is caught here and replaced by a localized error box on the
    /// context view model; the exception itself is discarded, so nothing propagates past this
    /// method.
    /// </summary>
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      try
      {
        base.Execute(contextViewModel, contextView);
      }
      catch (System.Exception)
      {
        string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
        string errorMessage = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
        ViewModelService.ViewService.ShowErrorMessageBox(errorMessage, caption, contextViewModel);
      }
    }
    /// <summary>
    /// Writes a progress line to the output window, then appends "succeeded" or "failed" to that
    /// same line. A failure is passed on to the UI-level catch above.
    /// </summary>
    public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
    {
      try
      {
        // Written before the base call so that both AddToLastMessage calls below complete this
        // same line.
        OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
        var result = base.Execute(contextViewModel, dialogModel, executeAsync);
        OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
        return result;
      }
      catch (System.Exception)
      {
        OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
        // A bare throw keeps the original stack trace.
        throw;
      }
    }
    /// <summary>
    /// The &amp;&amp; means the cast runs only when base allows execution; if SessionInfo is not an
    /// ObjectifSessionInfo, the cast throws InvalidCastException.
    /// </summary>
    public override bool CanExecute(ViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
    }
  }
  /// <summary>
  /// Works on both classes and class revisions; for a revision, QueryViewModelToProceed also marks
  /// a history entry.
  /// </summary>
  [CommandPosition(1700)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IClassRevision")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  [IsSessionContextIndependent]
  public class ClassCommandsShowHistoryCommand : GenericProceedToNextViewCmd<ClassHistoryDialogModel>
  {
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
    public override ClassHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
    {
      // The base builds the dialog model; the lines below only adjust it.
      var newModel = base.QueryViewModelToProceed(contextViewModel);
      RevisionEntityId revisionEntityId = this.DevianceContextEntityId as RevisionEntityId;
      // For a plain class the entity id is not a RevisionEntityId, so the `as` cast yields null
      // and the model is returned unhighlighted; a null model is returned as is.
      if (null == newModel || null == revisionEntityId)
      {
        return newModel;
      }
      // The Select is lazy, so each entry's ElementHistoryEntryView is read only as the service
      // enumerates the sequence.
      HistoryDialogService.HighlightNewestEntryBeforeRevision(
        newModel.HistoryEntries.Select(he => he.ElementHistoryEntryView),
        revisionEntityId);
      return newModel;
    }
    protected override void ShowView(ClassHistoryDialogModel viewModelToShow)
    {
      if (viewModelToShow == null)
      {
        return;
      }

      // As in the diagrams command, closing the dialog in any way removes its instance from the
      // factory.
      ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true));
    }
    public override bool CanExecute(ViewModel contextViewModel)
    {
      // Same session CreateRevisions gate as revision creation.
      return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo) ViewModelService.SessionInfo).CreateRevisions;
    }
  }
  /// <summary>
  /// Carries no access-right attribute, unlike the edit command; the CommandCreatingTypes attribute
  /// names the enumeration value type, and the overrides only defer to the base.
  /// </summary>
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration")]
  [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumerationValue")]
  public class EnumerationCommandsCreateEnumerationValueCommand : GenericCreateViewWithDialogCmd<EnumerationValueDialogModel>
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel, EnumerationValueDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
  /// <summary>
  /// Marked as the default command for enumerations and requires write and create access combined
  /// as flags.
  /// </summary>
  [CommandPosition(200)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration")]
  [DefaultCommand]
  [CommandRequiredAccessRight(AccessKind.Write | AccessKind.Create)]
  public class EnumerationCommandsEditCommand : GenericUpdateViewWithDialogCmd<EnumerationDialogModel>
  {
    /// <summary>
    /// The decision to run another command instead, based on the context entity id and the
    /// modifier-key state, is left entirely to DefaultCommandExtension.
    /// </summary>
    public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
    {
      return Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions.DefaultCommandExtension.IsViewModelCommandRedirected(contextViewModel, this.DevianceContextEntityId, areModifierKeysPressed, out redirectionCommand);
    }

    protected override bool GetExecuteAsync(ViewModel contextViewModel, EnumerationDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    protected override void SetupDialog(ViewModel contextViewModel, EnumerationDialogModel dialogModel)
    {
      // Base setup runs first so that the read-only override below is not overwritten by it.
      base.SetupDialog(contextViewModel, dialogModel);
      // IsReadOnly is only ever set to true here, never cleared, so without write access the
      // dialog opens read-only and otherwise keeps the base's value.
      if (!dialogModel.HasWriteAccessKind)
      {
        dialogModel.IsReadOnly = true;
      }
    }
  }
  [CommandPosition(300)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IEnumeration")]
  public class EnumerationCommandsDeleteCommand : GenericDeleteViewCmd
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel)
    {
      return base.GetExecuteAsync(contextViewModel);
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      return base.CanExecute(contextViewModel);
    }

    protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
    {
      var caption = LocalizationService.Localize("EnumerationCommandsDeleteCommand_ConfirmCaption");
      // A localized text that starts with "@" is replaced by the built-in English caption.
      if (caption.StartsWith("@"))
      {
        caption = "Delete Enumeration";
      }
      return caption;
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      var question = LocalizationService.Localize("EnumerationCommandsDeleteCommand_ConfirmQuestion");
      if (question.StartsWith("@"))
      {
        // The name is filled into {0}: for an enumeration named Color this gives "Are you sure you
        // want to delete Color?"; a localized text with a higher placeholder such as {1} makes
        // string.Format throw FormatException.
        question = "Are you sure you want to delete {0}?";
      }
      var objectName = contextViewModel.TryGetName();
      return string.Format(question, objectName);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
      return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }

    /// <summary>
    /// Always true here; TryGetElementNameAndReferences below supplies the element name and the
    /// referencing elements for that check.
    /// </summary>
    public override bool DeleteWithReferencesCheck => true;
    public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
    {
      return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
    }
  }
}
