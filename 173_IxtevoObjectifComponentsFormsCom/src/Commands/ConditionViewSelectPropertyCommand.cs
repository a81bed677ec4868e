/*
 * Lets the user pick, through a select-property dialog, the property that a condition in the form
 * designer's properties pane is bound to. Execute climbs the parent chain from the condition
 * through the property item, an optional subgroup, the group, the presenter and the pane to the
 * designer window. It returns silently if any link has an unexpected type. It then resets the
 * dialog's filters and preselects the current binding. When the dialog is confirmed, it writes the
 * chosen join or property name back to the condition and asks the pane to pass the change to the
 * selected elements. CanExecute blocks the command only while the designer is read-only.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ConditionViewSelectPropertyCommand : ViewModelCommand<ConditionViewModel>
    {
        public override void Execute(ConditionViewModel contextViewModel, object contextView)
        {
            if (contextViewModel.ParentViewModel is not FormDesignerPropertiesItemViewModel propertyItemViewModel)
            {
                return;
            }

            // A property item may sit directly in a group or inside a subgroup of one; the branch
            // below handles the subgroup case by stepping one level further up.
            var groupViewModel = propertyItemViewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;

            if (groupViewModel == null)
            {
                if (propertyItemViewModel.ParentViewModel is not FormDesignerPropertiesSubGroupViewModel subGroupViewModel)
                {
                    return;
                }

                groupViewModel = subGroupViewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;

                if (groupViewModel == null)
                {
                    return;
                }
            }

            var presenterViewModel = groupViewModel.ParentViewModel as FormDesignerPropertiesPresenterViewModel;

            if (presenterViewModel == null)
            {
                return;
            }

            if (presenterViewModel.ParentViewModel is not FormDesignerPropertiesPaneModel paneModel)
            {
                return;
            }

            if (paneModel.ParentViewModel is not FormDesignerWindowModel designerModel)
            {
                return;
            }

            var selectPropertyViewModel = designerModel.FormSelectPropertyDialog;

            // The dialog model comes from the designer window and may still hold filters from an
            // earlier use, so the type list is replaced by the single "*" entry, the rejected
            // formats are emptied and the relationship kind is reset to None.
            selectPropertyViewModel.SelectablePropertyTypes.Clear();
            selectPropertyViewModel.SelectablePropertyTypes.Add("*");
            selectPropertyViewModel.RejectedTypeFormats.Clear();
            selectPropertyViewModel.RelationshipPropertyKind = Objectif.Components.FormsComponent.FormsCommon.Enums.RelationshipPropertyKind.None;

            FormDesignerPropertiesItemViewSelectPropertyCommand.PreselectBoundProperty(
                selectPropertyViewModel,
                contextViewModel.BoundPropertyName,
                propertyItemViewModel.ContextIsSource);

            if (ViewService.ShowDialog(selectPropertyViewModel, contextView))
            {
                // A selected join takes precedence over a selected property; if neither is set
                // after the dialog returns true, the binding is cleared to null.
                if (selectPropertyViewModel.SelectedJoin != null)
                {
                    contextViewModel.BoundPropertyName = selectPropertyViewModel.SelectedJoin.GetBoundPropertyName();
                }
                else if (selectPropertyViewModel.SelectedProperty != null)
                {
                    contextViewModel.BoundPropertyName = selectPropertyViewModel.SelectedProperty.GetBoundPropertyName();
                }
                else
                {
                    contextViewModel.BoundPropertyName = null;
                }

                // This runs only when ShowDialog returned true, so cancelling leaves both the
                // condition's binding and the selected elements unchanged.
                paneModel.UpdateSelectedElementsProperties(propertyItemViewModel);
            }
        }

        public override bool CanExecute(ConditionViewModel contextViewModel)
        {
            return !contextViewModel.IsDesignerReadOnly;
        }
    }
}
