/*
 * Opens the creation dialog for a new HierarchicalQuery inside a package. Execute runs the
 * QueryNew operation of the hierarchical query service with two empty view model arrays. It
 * requires a HierarchicalQueryDialogModel as the result and then shows that model as a dialog.
 * CanExecute allows the command only when the base check passes, the context is non-null, the
 * context entity has create access, and the workspace menu allows creating elements of the
 * HierarchicalQuery type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Behaviour for command that is used to show the creation dialog for a HierarchicalQuery in a Package
    /// </summary>
    [CommandPosition(400)]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandCreatingTypes(typeof(HierarchicalQuery))]
    public class PackageCommandsCreateHierarchicalQueryCommand : GenericExecuteWithDialogCmd<HierarchicalQueryDialogModel>, IGenericConfigurableCommand
    {
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";

        protected override string OperationId => "QueryNew";

        /// <summary>
        /// Only the context view model is listed for refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, HierarchicalQueryDialogModel inputViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        /// <summary>
        /// Keeps the base class's async decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, HierarchicalQueryDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The type pattern both checks and binds the result, so a null or differently typed
            // result raises an exception instead of opening a dialog.
            if (!(ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, new ViewModel[0], new ViewModel[0], false, null) is HierarchicalQueryDialogModel hierarchicalQuery))
            {
                throw new Exception(@"Get HierarchicalQueryDialogModel failed.");
            }

            // The dialog's return value is not inspected here.
            ViewModelService.ViewService.ShowDialog(hierarchicalQuery, contextView);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // The null check comes before the EntityId access, so a null context yields false
            // instead of throwing.
            return base.CanExecute(contextViewModel)
                && contextViewModel != null
                && contextViewModel.EntityId.HasCreateAccessKind()
                && ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(typeof(HierarchicalQuery).FullName, null);
        }
    }
}
