/*
 * Resets every filter entry of a form dialog to its default. Plain properties get the default
 * condition type for their kind and a null value. Enum properties get the Enum default condition
 * and have all values deselected, and the PleaseSelect value becomes the selection. The layout is
 * then notified once, recursively, so bound controls pick up the reset values.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight]
    [CommandPosition(2500)]
    [IsSessionContextIndependent]
    public class FormDialogResetQueryFilterCommand : ViewModelCommand<FormDialogModel>
    {
        public override void Execute(FormDialogModel contextViewModel, object contextView)
        {
            foreach(var p in contextViewModel.Data.Properties)
            {
                p.FilterConditionType = QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(p.PropertyTypeKind);
                // Only the property kind decides the condition type, so every property of a given
                // kind ends up with the same default.
                p.Value = null;
            }

            foreach (var enumProp in contextViewModel.Data.EnumProperties)
            {
                enumProp.FilterConditionType = QueryInstanceFilterPropertyService.GetDefaultFilterConditionTypeForPropertyTypeKind(PropertyTypeKind.Enum);
                // If no available value has the PleaseSelect key, SelectedValue stays null.
                enumProp.SelectedValue = null;

                foreach (var value in enumProp.AvailableValues)
                {
                    value.IsSelected = false;

                    // When several values carry the PleaseSelect key, the last one in the loop
                    // wins.
                    if (value.Key == QueryPropertySpecialValues.PleaseSelect)
                    {
                        enumProp.SelectedValue = value;
                    }
                }
            }

            // Notification happens once, after all values are reset, and walks the whole layout
            // instead of firing per property.
            QueriedPropertiesService.FireBindablePropertiesChangedRecursive(contextViewModel.Layout);
        }
    }
}
