/*
 * Lets the user pick context elements for a hierarchical query configuration in a dialog, and adds
 * each new pick as a context element. CanExecute blocks the command in two cases: when an
 * enclosing HierarchicalQueryDialogModel is read-only, and in field-access mode unless the
 * configuration is an org context. Execute asks QueryContextElementCommandHelper for a dialog
 * model built from the configuration's execution kind, org flag and owning pattern ids, then shows
 * it. On confirmation it passes the selection to ProcessSelection, which skips elements already
 * present, validates the rest and creates one context element per new entity.
 */
using Ixtevo.Objectif.Components.EntityComponent;
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Command for adding context element to the query configuration.
    /// </summary>
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class HierarchicalQueryConfigurationViewAddContextElementCommand : ViewModelCommand<HierarchicalQueryConfigurationViewModel>
    {
        /// <inheritdoc/>
        public override bool CanExecute(HierarchicalQueryConfigurationViewModel contextViewModel)
        {
            if (contextViewModel == null)
                return false;

            // The dialog is looked up on this view model or its parents, so a configuration not
            // hosted in one is not blocked by this check.
            HierarchicalQueryDialogModel hierarchicalQueryDialogModel = contextViewModel.GetThisOrParentViewModelOfType<HierarchicalQueryDialogModel>();
            if (hierarchicalQueryDialogModel != null && hierarchicalQueryDialogModel.IsReadOnly)
            {
                return false;
            }

            // Field-access configurations accept context elements only in an org context; every
            // other execution kind falls through to true.
            if (contextViewModel != null && contextViewModel.ExecutionKind == EntityEnums.ExecutionKind.FieldAccess && !contextViewModel.IsOrgContext)
                return false;

            return true;
        }

        /// <inheritdoc/>
        public override void Execute(HierarchicalQueryConfigurationViewModel contextViewModel, object contextView)
        {
            ViewModel dialogModel = QueryContextElementCommandHelper.QueryDialog(contextViewModel, contextViewModel.ExecutionKind, contextViewModel.IsOrgContext, contextViewModel.OwningPatternId, contextViewModel.OwningPatternHierarchicalId);
            // Without a dialog model there is nothing to show, so the command ends without
            // touching the configuration.
            if (dialogModel == null)
            {
                return;
            }

            bool dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
            if (dialogResult)
            {
                // The dialog model is taken out of the factory on both outcomes; on confirmation
                // this happens before its selection is read.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                ProcessSelection(contextViewModel, dialogModel);
            }
            else
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }

        /// <summary>
        /// Processes the selection.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        public void ProcessSelection(HierarchicalQueryConfigurationViewModel contextViewModel, ViewModel dialogModel)
        {
            var selectedElements = QueryContextElementCommandHelper.GetSelectedElements(dialogModel);
            if (selectedElements == null || !selectedElements.Any())
            {
                return;
            }
             
            foreach (var selectedElement in selectedElements)
            {
                // Duplicates are found by entity id ignoring version, and elements without an id
                // never match, so picking an entity already listed adds nothing.
                if (!contextViewModel.ContextElements.Any(e => e.ContextElementId != null && e.ContextElementId.EqualsIgnoreVersion(selectedElement.EntityId)))
                {
                    // Validation runs before the new item is created in ContextElements.
                    QueryContextElementCommandHelper.ValidateSelectedElement(contextViewModel.ExecutionKind, contextViewModel.IsOrgContext, selectedElement.EntityId);

                    HierarchicalQueryContextElementViewModel contextElement = contextViewModel.CreateItemInContextElements(true);
                    SetContextElement(contextElement, selectedElement);
                }
            }
        }

        private void SetContextElement(HierarchicalQueryContextElementViewModel contextViewModel, ViewModel? selectedElement)
        {
            if (selectedElement == null)
            {
                contextViewModel.SetContextElement(null, string.Empty, string.Empty);
                return;
            }

            // The QueryElementContext operation runs on the selected element before its id and
            // display name are stored in the new context element; the remaining text is set to an
            // empty string.
            ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryInstanceService", "QueryElementContext", selectedElement, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false, null);

            contextViewModel.SetContextElement(selectedElement.EntityId, QueryContextElementCommandHelper.GetSelectedElementName(selectedElement), string.Empty);
        }
    }
}
