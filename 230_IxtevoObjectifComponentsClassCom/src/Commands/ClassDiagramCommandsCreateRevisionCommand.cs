/*
 * Creates a revision of a class diagram by calling the CreateRevision operation of the revision
 * model service through a dialog-driven generic command. The overload that takes the dialog model
 * brackets the call with output messages and rethrows failures. The view-level overload turns any
 * exception into a localized error box. The command is offered only when the session's
 * CreateRevisions flag is set.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(400)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  [CommandRequiredAccessRight(AccessKind.Write)]
  public class ClassDiagramCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
  {
    /// <summary>
    /// These service and operation identifiers are what the generic command routes the call to.
    /// </summary>
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
    
    protected override string OperationId => "CreateRevision";

    protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
    {
      // Only the context view model is refreshed after the revision is created.
      return new List<ViewModel> { contextViewModel };
    }
    
    protected override bool GetExecuteAsync(ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel)
    {
      return base.GetExecuteAsync(contextViewModel, inputViewModel);
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      // Any exception from the base execution is caught here and shown to the user as an error box
      // instead of propagating.
      try
      {
        base.Execute(contextViewModel, contextView);
      }
      catch(Exception)
      {
        string caption = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
        string message = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");
        ViewModelService.ViewService.ShowErrorMessageBox(message, caption, contextViewModel);
      }
    }

    public override ViewModel Execute(ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync)
    {
      try
      {
        // The start message is written first so that AddToLastMessage below appends success or
        // failure to this same entry.
        OutputProvider.Instance.AddMessage(LocalizationService.BuildMessage("Revision_CreateRevision"));
        var result = base.Execute(contextViewModel, dialogModel, executeAsync);
        OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Succeeded"));
        return result;
      }
      catch(Exception)
      {
        OutputProvider.Instance.AddToLastMessage(LocalizationService.BuildMessage("OutputProvider_Failed"));
        // throw; rethrows the original exception with its stack trace once the failure note has
        // been logged.
        throw;
      }
    }

    public override bool CanExecute(ViewModel contextViewModel)
    {
      // Requires both the base check and the session's CreateRevisions flag. The direct cast
      // throws if SessionInfo is not an ObjectifSessionInfo.
      return base.CanExecute(contextViewModel)
             && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
    }
  }
}
