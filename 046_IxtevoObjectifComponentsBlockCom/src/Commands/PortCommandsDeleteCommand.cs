/*
 * Deletes a port entity through the generic delete command. The caption and question for the
 * confirmation prompt are localized, with English defaults. DeleteViewModel sends a DeleteElement
 * operation to BlockService and passes a minimal view model that carries only the context entity
 * id. DeleteWithReferencesCheck returns true. Name lookups, with and without references, go to the
 * context view model's extensions for the same entity id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{

  [CommandPosition(0)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
  public class PortCommandsDeleteCommand : GenericDeleteViewCmd
  {
    /// <summary>
    /// This override, like CanExecute and Execute below, only forwards to the base implementation.
    /// </summary>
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
      string returnValue = LocalizationService.Localize("PortCommandsDeleteCommand_ConfirmCaption");
      // Localized text that starts with "@" is replaced by the built-in English caption "Delete
      // element".
      if (returnValue.StartsWith("@"))
        returnValue = "Delete element";
      return returnValue;
    }

    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
      string returnValue = LocalizationService.Localize("PortCommandsDeleteCommand_ConfirmQuestion");
      // The same "@" test applies here, and the fixed question does not name the port.
      if (returnValue.StartsWith("@"))
        returnValue = "Are you sure you want to delete the port?";
      return returnValue;
    }

    public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
    {
      // The operation input is a fresh SimpleElementViewModel initialized with the context entity
      // id, and its second Init argument is null.
      SimpleElementViewModel simpleViewModel = new SimpleElementViewModel();
      simpleViewModel.Init(DevianceContextEntityId, null);
      // The two empty sequences pass no additional view models, and executeAsync is forwarded
      // unchanged from the caller.
      ViewModelService.ExecuteOperation(
        "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
        "DeleteElement", simpleViewModel, Enumerable.Empty<ViewModel>(),
        Enumerable.Empty<ViewModel>(), executeAsync,  null);
    }

    public override void Execute(ViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }

    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
    {
      return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
    }

    public override bool DeleteWithReferencesCheck
    {
      get
      {
        // Returning true makes the reference-aware name lookup below relevant to this delete.
        return true;
      }
    }

    public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
    {
      // Both the element name and the list of referencing elements come from the context view
      // model extension for DevianceContextEntityId.
      return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
    }
  }
}
