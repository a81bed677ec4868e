/*
 * Lets a user create a requirement reference from a requirement. Execute turns a tree node into
 * its requirement and builds the target dialog through InitSelectTarget, which asks the setting
 * service for a dialog model and attaches a filter limited to packages. If the user confirms the
 * dialog, ProcessSelection passes the chosen setting element to the requirement service's create
 * operation. Exceptions raised anywhere in Execute go to ErrorProvider and are not rethrown.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using System;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1200)]
    [CommandRequiredAccessRightAttribute(AccessKind.Create)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference")]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    public class RequirementCommandsCreateRequirementReferenceCommand : GenericViewModelCommand
    {
        private const string ModelServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private const string OperationId = "CreateRequirementReference";
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithSettings";

        public SelectTargetDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            // The wait cursor stays on for the whole settings query, and the finally block resets
            // it even when the query or the cast below throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                // A fresh setting model whose Name is the reference entity type is handed to the
                // settings query as its input.
                var selectTargetDialog = new SelectTargetSettingViewModel();
                selectTargetDialog.InitNew();
                selectTargetDialog.Name = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";

                // The direct cast throws if the operation returns some other type; when called
                // from Execute, that exception is caught and reported.
                var selectTarget = (SelectTargetDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, contextViewModel, DevianceContextEntityId, selectTargetDialog);
                // The package filter is set here and overrides any filter the service returned.
                selectTarget.SelectTargetFilter = GetTypeFilter();

                return selectTarget;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            try
            {
                // The requirement command is called from the context menu on the requirement tree node
                if (contextViewModel is RequirementNodeViewModel)
                {
                    // A node is swapped for its Requirement, so both the settings query and the
                    // create operation get the requirement and not the tree node.
                    contextViewModel = ((RequirementNodeViewModel)contextViewModel).Requirement;
                }

                var selectTarget = InitSelectTarget(contextViewModel);

                // A cancelled dialog (false) creates nothing.
                if (ViewModelService.ViewService.ShowDialog(selectTarget, contextView))
                {
                    ProcessSelection(contextViewModel, selectTarget);
                }
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
            }
        }

        // This function is made public for unit tests
        public void ProcessSelection(ViewModel contextViewModel, SelectTargetDialogModel selectTargetDialog)
        {
            // Finds the setting element whose TargetId equals SelectedTargetId; if none matches,
            // null is passed on as the target.
            var selectedTarget = selectTargetDialog.SettingElementViews.FirstOrDefault(se => se.TargetId == selectTargetDialog.SelectedTargetId);
            ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, DevianceContextEntityId, selectedTarget, new System.Collections.Generic.List<ViewModel>());
        }

        private static Filter GetTypeFilter()
        {
            // Searches IElement items in every collection ("*") and keeps only those of type
            // IPackage.
            var condition = new CombinedCondition();
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                });

            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };
        }
    }
}
