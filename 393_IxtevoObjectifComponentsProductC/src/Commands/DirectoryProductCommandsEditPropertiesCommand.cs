/*
 * Opens the generic property dialog for a directory product or one of its revisions, available
 * with read access. After the base setup, the dialog is forced read-only when the user lacks write
 * access or the context entity id is a revision. A revision can therefore be viewed here but not
 * edited.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DirectoryProductRevision")]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class DirectoryProductCommandsEditPropertiesCommand : GenericUpdateViewWithDialogCmd<DirectoryProductDialogViewModel>
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, DirectoryProductDialogViewModel inputViewModel)
        {
            // Defers unchanged to the base choice of asynchronous execution.
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, DirectoryProductDialogViewModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // Either condition alone is enough. The flag is only ever raised here, never cleared,
            // so a read-only state set during the base setup is kept.
            if (!dialogModel.HasWriteAccessKind || this.DevianceContextEntityId.EntityIdKind == EntityIdKind.EntityRevision)
            {
                dialogModel.IsReadOnly = true;
            }
        }
    }
}
