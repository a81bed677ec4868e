/*
 * Deletes a class diagram through the generic delete view command, with the reference check on and
 * confirmation texts that fall back to English. The diagram's name and references come from
 * view-model extensions keyed by DevianceContextEntityId. The other overrides just call the base
 * implementation.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
  using Ixtevo.RiaFramework.RiaAccessScopes;
  using Ixtevo.RiaFramework.RiaViewModel;
  using Ixtevo.RiaFramework.RiaViewModel.Commands;

  [CommandPosition(300)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
  public class ClassDiagramCommandsDeleteCommand : GenericDeleteViewCmd
  {
    /// <summary>
    /// Always true, so the base command's reference-check option is on for every class diagram
    /// delete.
    /// </summary>
    public override bool DeleteWithReferencesCheck => true;

    #region Public Methods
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
      string caption = LocalizationService.Localize("ClassDiagramCommandsDeleteCommand_ConfirmCaption");
      // A localized result starting with '@' gives way to 'Delete Class Diagram'; any other result
      // is used as it is.
      if (caption.StartsWith("@"))
      {
        caption = "Delete Class Diagram";
      }
      return caption;
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      string question = LocalizationService.Localize("ClassDiagramCommandsDeleteCommand_ConfirmQuestion");
      // The question falls back in the same way as the caption, to the fixed English sentence
      // whenever the localized text begins with '@'.
      if (question.StartsWith("@"))
      {
        question = "Are you sure you want to delete the class diagram?";
      }
      return question;
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
      // Passes the extension's result through unchanged; elementName is whatever the extension
      // resolves for DevianceContextEntityId.
      return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }

    public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
    {
      // Returns the name and the referencing elements in one call, keyed by the same entity id as
      // TryGetElementName.
      return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
    }
    #endregion Public Methods
  }
}
