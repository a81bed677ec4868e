/*
 * Creates a new pattern item for a query instance dialog through a modal dialog. When the user
 * confirms, the item is appended after the existing items. The command needs create rights.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class QueryInstanceDialogAddQueryPatternItemCommand : ViewModelCommand<QueryInstanceDialogModel>
    {
        public override void Execute(QueryInstanceDialogModel contextViewModel, object contextView)
        {
            if (contextViewModel == null)
                return;

            var dialog = new QueryPatternItemViewModel();
            dialog.InitNew(null, contextViewModel);
            // The new item starts with no pattern list. The context element selection command
            // fills the list once an element is chosen.
            dialog.AvailbleQueryPatterns = null;
            dialog.ValidateReferencedElement = true;
            var dialogResult = ViewModelService.ViewService.ShowDialog(dialog, contextView, contextViewModel);
            if (dialogResult)
            {
                // The new position is one past the highest existing position, not the count. For
                // positions 0, 1 and 5 the new item gets 6; an empty list starts at 0.
                if(!contextViewModel.PatternItems.Any())
                    dialog.Position = 0;

                else
                    dialog.Position = contextViewModel.PatternItems.Max(vm => vm.Position) + 1;

                dialog.StereoTypeHierarchy = "QueryPatternItem";
                contextViewModel.AddPatternItem(dialog);
            }
        }
    }
}
