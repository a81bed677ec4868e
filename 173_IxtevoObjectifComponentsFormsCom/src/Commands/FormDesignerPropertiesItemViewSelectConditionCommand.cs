/*
 * Toggles a designer property item between a plain value and a list of conditions. Execute walks
 * from the item through an optional subgroup, the group and the presenter to the pane, returning
 * if any link has an unexpected type. With no conditions, it moves the current Value into
 * ConditionsDefaultValue, clears the value, binding and localizations, and creates a first
 * condition with empty operands. With conditions present, it clears them all. Either branch ends
 * by asking the pane to update the selected elements from the item. CanExecute needs the Condition
 * flag among the item's value sources and a designer that is not read-only.
 */
using System;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FormDesignerPropertiesItemViewSelectConditionCommand : ViewModelCommand<FormDesignerPropertiesItemViewModel>
    {
        public override void Execute(FormDesignerPropertiesItemViewModel contextViewModel, object contextView)
        {
            var groupViewModel = contextViewModel.ParentViewModel as FormDesignerPropertiesGroupViewModel;

            if (groupViewModel == null)
            {
                if (contextViewModel.ParentViewModel is not FormDesignerPropertiesSubGroupViewModel subGroupViewModel)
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

            var paneModel = presenterViewModel.ParentViewModel as FormDesignerPropertiesPaneModel;

            if (paneModel == null)
            {
                return;
            }

            if (contextViewModel.Conditions.Count == 0)
            {
                // The entered value becomes the default value for the conditions before it is
                // cleared, so it is kept rather than lost.
                contextViewModel.ConditionsDefaultValue = contextViewModel.Value;
                contextViewModel.Value = null;
                contextViewModel.ClearBinding();
                contextViewModel.ClearLocalizations();
                // The new condition starts with the item type's default as ValueToSet, an empty
                // bound property name, operator None and an empty compare value.
                var condition = contextViewModel.CreateItemInConditions(true);

                condition.ValueToSet = GetDefault(contextViewModel.TypeName);
                condition.BoundPropertyName = string.Empty;
                condition.Operator = Objectif.Components.FormsComponent.FormsCommon.Enums.ConditionOperatorKind.None;
                condition.ValueToCompare = string.Empty;
                paneModel.UpdateSelectedElementsProperties(contextViewModel);
            }
            else
            {
                contextViewModel.ClearConditions();
                paneModel.UpdateSelectedElementsProperties(contextViewModel);
            }
        }

        /// <summary>
        /// Resolves the type name with Type.GetType and returns a new default instance only for
        /// non-nullable value types. For example, System.Int32 gives 0 and System.Boolean gives
        /// false, while System.String, a Nullable&lt;int&gt; type name or a name that does not
        /// resolve gives null.
        /// </summary>
        private object? GetDefault(string? typeFullName)
        {
            var type = Type.GetType(typeFullName!);

            if (type != null && type.IsValueType && Nullable.GetUnderlyingType(type) == null)
            {
                return Activator.CreateInstance(type);
            }

            return null;
        }

        public override bool CanExecute(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return contextViewModel.ValueSource.HasFlag(ValueSourceKind.Condition) &&
                   !contextViewModel.IsDesignerReadOnly;
        }
    }
}
