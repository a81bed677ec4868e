/*
 * Deletes a document entity through the generic delete command, adding localized texts for the
 * confirmation caption and question and lookups for the element's name and references. Each text
 * comes from the localization service, and a fixed English text replaces any result that starts
 * with "@". Both lookups go to the context view model, keyed by the command's
 * DevianceContextEntityId.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(200)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Document")]
  public class DocumentCommandsDeleteCommand : GenericDeleteViewCmd
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel) => base.GetExecuteAsync(contextViewModel);

    public override bool CanExecute(ViewModel contextViewModel) => base.CanExecute(contextViewModel);

    protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
    {
      string s1 = LocalizationService.Localize("DocumentCommandsDeleteCommand_ConfirmCaption");
      string s2;
      // A localized result starting with "@" is swapped for the built-in caption. For example,
      // "@X" yields "Delete Document", while "Remove file" is returned unchanged.
      if (s1.StartsWith("@"))
        s2 = "Delete Document";
      else
        s2 = s1;
      return s2;
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      string s1 = LocalizationService.Localize("DocumentCommandsDeleteCommand_ConfirmQuestion");
      string s2;
      // Uses the same "@" rule as the caption, so the English question is the fallback.
      if (s1.StartsWith("@"))
        s2 = "Are you sure you want to delete the document?";
      else
        s2 = s1;
      return s2;
    }

    public override void Execute(ViewModel contextViewModel, object contextView) => base.Execute(contextViewModel, contextView);

    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName) => contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);

    /// <summary>
    /// Always true for documents, so deleting them goes with a references check, which is served by
    /// the name-and-references lookup below.
    /// </summary>
    public override bool DeleteWithReferencesCheck => true;

    public override bool TryGetElementNameAndReferences(
      ViewModel contextViewModel,
      out string elementName,
      out IList<ElementReferenceInfo> referenceNameWithStereoType)
    {
      // Returns the element name together with its referencing elements, both looked up for the
      // same context entity id as the name-only lookup.
      return contextViewModel.TryGetElementNameAndReferences(this.DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
    }
  }
}
