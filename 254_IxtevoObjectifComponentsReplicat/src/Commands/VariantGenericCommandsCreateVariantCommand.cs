/*
 * Creates a variant of the context entity in two replication service calls around a dialog.
 * Execute first runs GetSelectVariantOwnerDialog to obtain a SelectVariantOwnerDialogModel,
 * appends a localized suffix to its proposed VariantName, and shows the dialog. Only when the user
 * confirms does it run CreateVariant, with the dialog model as input, and post a success message.
 * CanExecute disables the command under a Pattern ancestor, and for DirectoryProduct and
 * FileProduct also under an Extension ancestor. The two update commands repeat the same rule and
 * the same ancestor walks.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaAccessScopes;

    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Create a variant for an entity.
    /// </summary>
    [CommandPosition(0)]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    [GenericeCommandForEntityType(@"Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class VariantGenericCommandsCreateVariantCommand : GenericExecuteCmd
    {
        /// <inheritdoc cref="GenericExecuteCmd.ModelServiceId"/>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";

        /// <inheritdoc cref="GenericExecuteCmd.OperationId"/>
        protected override string OperationId => "CreateVariant";

        /// <summary>
        /// This is the dialog query operation, kept apart from OperationId, which names the
        /// creation step itself.
        /// </summary>
        private static string QueryDialogOperationId => "GetSelectVariantOwnerDialog";

        /// <inheritdoc cref="GenericExecuteCmd.GetViewModelsToRefresh"/>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            // Only the context view model is refreshed, and a new list is built on each call.
            return new List<ViewModel>
            {
                contextViewModel,
            };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            // Returns the base value unchanged.
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // This empty list is passed as the dialog query's last argument and is not read again
            // in this method.
            var modelObjectViewModels = new List<ViewModel>();

            // Declared before the try so the finally block can see it and drop the dialog model
            // from the factory on any exit after it was set.
            SelectVariantOwnerDialogModel selectVariantOwnerDialogModel = null;

            try
            {
                // The empty filter list becomes an empty array in the call below.
                IList<Filter> filters = new List<Filter>();

                // The as cast yields null for any other result type, which ends the command at the
                // next check without showing a dialog.
                selectVariantOwnerDialogModel = ViewModelService.ExecuteOperation(ModelServiceId, QueryDialogOperationId, contextViewModel, DevianceContextEntityId, contextViewModel, filters.ToArray(), modelObjectViewModels) as SelectVariantOwnerDialogModel;

                if (selectVariantOwnerDialogModel == null)
                {
                    return;
                }

                // For FileProduct the suffix goes between the name and the extension: report.docx
                // becomes "report", then the suffix, then ".docx". Other types get the suffix at
                // the end.
                if (contextViewModel.EntityId != null && contextViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")
                {
                    selectVariantOwnerDialogModel.VariantName = Path.GetFileNameWithoutExtension(selectVariantOwnerDialogModel.VariantName) + LocalizationService.Localize("SelectVariantOwnerDialog_NameSuffix") + Path.GetExtension(selectVariantOwnerDialogModel.VariantName);
                }
                else
                {
                    selectVariantOwnerDialogModel.VariantName += LocalizationService.Localize("SelectVariantOwnerDialog_NameSuffix");
                }

                // A false result from ShowDialog counts as a cancel. The dialog model leaves the
                // factory and no variant is created.
                if (!ViewModelService.ViewService.ShowDialog(selectVariantOwnerDialogModel, contextView))
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(selectVariantOwnerDialogModel);
                    return;
                }

                // On confirm, the model is removed from the factory before CreateVariant runs, but
                // it is still passed to that call as input.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(selectVariantOwnerDialogModel);

                // The dialog model, holding the edited VariantName, is the only input. An
                // exception here skips the success message but still reaches the finally block.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, new List<ViewModel> { selectVariantOwnerDialogModel }, Enumerable.Empty<ViewModel>());

                // The message is built and posted only after CreateVariant returns without
                // throwing.
                var message = LocalizationService.BuildMessage("CreateVariant_Messages_VariantCreatedSuccessfully");
                OutputProvider.Instance.AddMessage(message);
            }
            finally
            {
                // This covers exceptions thrown after the dialog query. Null means the query
                // failed or returned another type, so there is nothing to remove.
                if (selectVariantOwnerDialogModel != null)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(selectVariantOwnerDialogModel);
                }
            }
        }

        /// <inheritdoc cref="GenericExecuteCmd.CanExecute(ViewModel)" />
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // A null view model, or one with no entity id, makes the command unavailable.
            if (contextViewModel == null || contextViewModel.EntityId == null)
            {
                return false;
            }

            // Any Pattern ancestor disables the command, whatever the entity type.
            if (HasPatternInParentHierarchy(contextViewModel))
            {
                return false;
            }

            // Because && binds tighter than ||, the result is true for every type other than
            // DirectoryProduct and FileProduct. For those two it is true only without an Extension
            // ancestor. For example, a FileProduct under an Extension gives false || false, which
            // is false.
            return contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"
                    && contextViewModel.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct"
                   || !HasExtensionInParentHierarchy(contextViewModel);
        }

        /// <summary>
        /// Walks up ParentViewModel links and returns true at the first Pattern. The walk ends with
        /// false at a null parent or at the first parent without an EntityId, so a Pattern above
        /// such a parent is never seen.
        /// </summary>
        private static bool HasPatternInParentHierarchy(ViewModel contextViewModel)
        {
            ViewModel parent = contextViewModel.ParentViewModel;
            while (parent != null && parent.EntityId != null)
            {
                if (parent.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
                {
                    return true;
                }

                parent = parent.ParentViewModel;
            }

            return false;
        }

        /// <summary>
        /// Same walk as above, looking for an Extension, with the same stop at a parent that lacks
        /// an EntityId.
        /// </summary>
        private static bool HasExtensionInParentHierarchy(ViewModel contextViewModel)
        {
            ViewModel parent = contextViewModel.ParentViewModel;
            while (parent != null && parent.EntityId != null)
            {
                if (parent.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Extension")
                {
                    return true;
                }

                parent = parent.ParentViewModel;
            }

            return false;
        }
    }
}
