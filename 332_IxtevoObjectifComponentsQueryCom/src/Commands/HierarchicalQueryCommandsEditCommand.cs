/*
 * Opens the dialog for an existing hierarchical query. Only read access is required to run it.
 * QueryDialog asks the hierarchical query service's QueryExisting operation for a dialog model for
 * the target entity, links that model to the calling view model, and then applies SetupDialog.
 * SetupDialog marks the dialog as an edit dialog and locks it when the user lacks write access.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(0)]
    [GenericeCommandForEntityType(typeof(HierarchicalQuery))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class HierarchicalQueryCommandsEditCommand : GenericUpdateViewWithDialogCmd<HierarchicalQueryDialogModel>
    {
        /// <summary>
        /// This is the service and operation pair passed as strings to ExecuteOperation in
        /// QueryDialog. A mismatch surfaces as a null result there.
        /// </summary>
        protected string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryService";
            }
        }

        protected string OperationId
        {
            get
            {
                return "QueryExisting";
            }
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, HierarchicalQueryDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(ViewModel contextViewModel, HierarchicalQueryDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            dialogModel.IsEditDialog = true;
            // Read access is enough to open the dialog, so a user without write access still gets
            // it, but in read-only mode rather than being refused.
            if (!dialogModel.HasWriteAccessKind)
            {
                dialogModel.IsReadOnly = true;
            }
        }
        public override HierarchicalQueryDialogModel QueryDialog(ViewModel contextViewModel)
        {
            var queryViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId) as HierarchicalQueryDialogModel;
            // The 'as' cast yields null both when nothing is returned and when another model type
            // comes back. Either case ends in an exception instead of an empty dialog.
            if (queryViewModel == null)
            {
                throw new System.Exception("Get HierarchicalQueryDialogModel failed.");
            }
            // The parent is set before SetupDialog runs, so the edit-mode setup works on a dialog
            // model already attached to the calling view model.
            queryViewModel.SetParentViewModel(contextViewModel);
            SetupDialog(contextViewModel, queryViewModel);
            return queryViewModel;
        }
    }
}
