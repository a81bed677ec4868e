/*
 * Declares a select-from-dialog command for a stereotype's document template, whose dialog comes
 * from the browser service's QueryElementBrowserAndPreloadFirstInput operation. Execute passes
 * straight to the base class, so the dialog handling is left to the base class.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
  [CommandPosition(1100)]
  [CommandRequiredAccessRight(AccessKind.None)]
  public class DocumentTemplateForStereotypeViewSelectDocumentTemplateCommand : SelectFromDialogAndProcessCmd<DocumentTemplateForStereotypeViewModel, SelectElementDialogModel>
  {
    protected override string ModelServiceId
    {
      get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
    }

    protected override string OperationId
    {
      get { return "QueryElementBrowserAndPreloadFirstInput"; }
    }

    /// <summary>
    /// Returns null whatever the dialog's selection holds.
    /// </summary>
    public override IEnumerable<ViewModel> ProcessSelection(DocumentTemplateForStereotypeViewModel contextViewModel, SelectElementDialogModel dialogModel)
    {
      return null;
    }

    public override void Execute(DocumentTemplateForStereotypeViewModel contextViewModel, object contextView)
    {
      base.Execute(contextViewModel, contextView);
    }
  }
}
