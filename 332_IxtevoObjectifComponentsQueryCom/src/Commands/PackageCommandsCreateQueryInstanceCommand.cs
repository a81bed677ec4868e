/*
 * Offers creation of a query instance from a package, at position 200, and declares QueryInstance
 * as the type it creates. Execute builds the dialog model directly with InitViewModel from the
 * target entity id and the dialog query depth, instead of through a service operation, and shows
 * it as a dialog next to the invoking view.
 */
using System.ComponentModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandCreatingTypes(typeof(QueryInstance))]
    public class PackageCommandsCreateQueryInstanceCommand : GenericCreateViewWithDialogCmd<QueryInstanceDialogModel>, IGenericConfigurableCommand, IConfigurableCommand, IViewModelCommand, INotifyPropertyChanged
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel, QueryInstanceDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var queryInstanceViewModel = ViewModelService.InitViewModel<QueryInstanceDialogModel>(DevianceContextEntityId, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(queryInstanceViewModel, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // All four conditions must hold: the base check, a non-null context, create access on
            // the context entity, and workspace menu access to create QueryInstance or a
            // sub-stereotype. The null check comes before EntityId is read.
            return base.CanExecute(contextViewModel) && contextViewModel != null &&
                   contextViewModel.EntityId.HasCreateAccessKind() &&
                   ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.QueryInstance", null);
        }
    }
}
