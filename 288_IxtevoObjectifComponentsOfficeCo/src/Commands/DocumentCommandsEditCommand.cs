/*
 * Opens the document dialog for a document or a document revision, loading the dialog model two
 * levels deep, and makes it read-only where editing is not allowed.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
  [CommandPosition(100)]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Document")]
  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DocumentRevision")]
  [CommandRequiredAccessRight(AccessKind.Read)]
  public class DocumentCommandsEditCommand : GenericUpdateViewWithDialogCmd<DocumentDialogModel>
  {
    protected override bool GetExecuteAsync(ViewModel contextViewModel, DocumentDialogModel inputViewModel) => base.GetExecuteAsync(contextViewModel, inputViewModel);

    public override void Execute(ViewModel contextViewModel, object contextView) => base.Execute(contextViewModel, contextView);

    protected override int DialogModelQueryDepth => 2;

    protected override void SetupDialog(ViewModel contextViewModel, DocumentDialogModel dialogModel)
    {
      base.SetupDialog(contextViewModel, dialogModel);
      // Either condition alone makes the dialog read-only. A revision opened by a user with write
      // access is still read-only, and so is a plain document opened without write access. Base
      // setup runs first, so the flags are read from the set-up model.
      if (!dialogModel.HasWriteAccessKind || this.DevianceContextEntityId.EntityIdKind == EntityIdKind.EntityRevision)
        dialogModel.IsReadOnly = true;
    }
  }
}
