/*
 * Edits a query pattern item through a separate dialog view model initialised from the item. The
 * name, context element and referenced pattern are copied back only when the user confirms, so
 * cancelling leaves the item untouched.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class QueryPatternItemViewEditCommand : ViewModelCommand<QueryPatternItemViewModel>
    {
        public override void Execute(QueryPatternItemViewModel contextViewModel, object contextView)
        {
            if (contextViewModel == null)
                return;

            var dialog = new QueryPatternItemViewModel();
            // The dialog is initialised with the item's entity, owner and parent, so it stands for
            // the same element.
            dialog.Init(contextViewModel.EntityId, contextViewModel.OwnerEntityId, contextViewModel.ParentViewModel);
            dialog.Name = contextViewModel.Name;
            dialog.PatternContextElementId = contextViewModel.PatternContextElementId;
            dialog.SetPatternContextElementName(contextViewModel.PatternContextElementName);
            dialog.ReferencedPatternId = contextViewModel.ReferencedPatternId;

            var contextVM = new EntityContextViewModel();
            contextVM.Init(dialog.PatternContextElementId);
            // The patterns offered are the refine patterns for the current context element. The
            // selection command builds the same list when the element changes.
            dialog.AvailbleQueryPatterns = ApplyPatternService.GetAllRefinePatternsForContext(contextVM);
            dialog.ValidateReferencedElement = true;
            // Validation is forced, with referenced element checks turned on, before the dialog is
            // shown.
            dialog.ForceValidation();
            // Users without write access get a read-only dialog.
            dialog.IsReadOnly = !dialog.HasWriteAccessKind;

            var dialogResult = ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel);
            if (dialogResult)
            {
                // Only these four values are written back. Other dialog state, such as the
                // available pattern list, is not copied to the item.
                contextViewModel.Name = dialog.Name;
                contextViewModel.PatternContextElementId = dialog.PatternContextElementId;
                contextViewModel.SetPatternContextElementName(dialog.PatternContextElementName);
                contextViewModel.ReferencedPatternId = dialog.ReferencedPatternId;
            }
        }

    }
}
