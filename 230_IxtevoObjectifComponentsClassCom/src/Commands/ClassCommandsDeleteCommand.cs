/*
 * Deletes a class entity through the generic delete view command, with the reference-check flag
 * switched on and confirmation texts that fall back to English. The element name and reference
 * lookups are forwarded to view-model extension methods keyed by the base command's
 * DevianceContextEntityId. The other overrides only call the base implementation.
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

  [CommandPosition(1300)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IClass")]
  public class ClassCommandsDeleteCommand : GenericDeleteViewCmd
  {
    /// <summary>
    /// Always true, so the reference-check option declared by the base command is on for every
    /// class delete.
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
      string caption = LocalizationService.Localize("ClassCommandsDeleteCommand_ConfirmCaption");
      // A localized caption that starts with '@' is replaced by the fixed English caption. For
      // example, a result such as '@ClassCommandsDeleteCommand_ConfirmCaption' yields 'Delete
      // Class', and any other result is used unchanged.
      if (caption.StartsWith("@"))
      {
        caption = "Delete Class";
      }
      return caption;
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      string question = LocalizationService.Localize("ClassCommandsDeleteCommand_ConfirmQuestion");
      // The question uses the same '@' fallback as the caption; only a result without a leading
      // '@' is shown as localized text.
      if (question.StartsWith("@"))
      {
        question = "Are you sure you want to delete the class?";
      }
      return question;
    }
    
    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
      // Resolves the display name of the entity being deleted from DevianceContextEntityId and
      // passes the extension's bool result through unchanged.
      return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }

    public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
    {
      // Returns the name and the referencing elements together, keyed by the same entity id as
      // TryGetElementName.
      return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
    }
    #endregion Public Methods
  }
}
