/*
 * Toggles a designer property item between a plain value and per-culture localized values. Execute
 * walks the parent chain up to the properties pane, returning if any link has an unexpected type.
 * Without localizations, it drops the binding, conditions and conditions default value, then moves
 * the current Value into a new localization tagged with the current culture. That localization is
 * flagged as an enum value when the item has an enum type. With localizations present, it clears
 * them instead. Each branch finishes by having the pane update the selected elements, and
 * CanExecute needs the Localization value-source flag and a designer that is not read-only.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FormDesignerPropertiesItemViewSelectLocalizationCommand : ViewModelCommand<FormDesignerPropertiesItemViewModel>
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

            if (contextViewModel.Localizations.Count == 0)
            {
                contextViewModel.BoundPropertyName = null;
                contextViewModel.ClearConditions();
                contextViewModel.ConditionsDefaultValue = null;
                // The value is copied into the localization before Value is set to null, so the
                // entered text becomes the first culture's entry; for example, Value "Name" under
                // culture en-US becomes an en-US localization holding "Name".
                var localization = contextViewModel
                    .CreateItemInLocalizations(true);
                localization.Culture = LocalizationService
                    .GetCurrentCulture()
                    .ToString();
                localization.Value = contextViewModel.Value;
                contextViewModel.Value = null;
                if (contextViewModel.EnumType != null)
                {
                    localization.IsEnumValue = true;
                }

                paneModel.UpdateSelectedElementsProperties(contextViewModel);
            }
            else
            {
                contextViewModel.ClearLocalizations();
                paneModel.UpdateSelectedElementsProperties(contextViewModel);
            }
        }

        public override bool CanExecute(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return contextViewModel.ValueSource.HasFlag(ValueSourceKind.Localization) &&
                   !contextViewModel.IsDesignerReadOnly;
        }
    }
}
