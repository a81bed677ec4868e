/*
 * Clears the binding, localizations and conditions of a designer property item and puts a plain
 * value back in their place. Execute first walks up through an optional subgroup and the group to
 * the presenter, returning if any parent has an unexpected type. If localizations exist, the one
 * for the current UI culture, or failing that the first, supplies the item's new Value before the
 * clear calls run. The presenter is then told to apply the changed item, with false as the second
 * argument.
 */
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FormDesignerPropertiesItemViewResetBindingCommand : ViewModelCommand<FormDesignerPropertiesItemViewModel>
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

            // Example: with localizations for en-US and de-DE and a current UI culture of de-DE,
            // the de-DE value is copied; with only an fr-FR entry present, that first entry is
            // used instead.
            if (contextViewModel.Localizations.Any())
            {
                var localization = contextViewModel.Localizations.FirstOrDefault(
                                       loc => loc.Culture == Thread.CurrentThread.CurrentUICulture.ToString()) ??
                                   contextViewModel.Localizations.FirstOrDefault();

                if (localization is not null)
                {
                    contextViewModel.Value = localization.Value;
                }
            }

            // These calls come after the value copy, because clearing the localizations first
            // would leave nothing to copy from.
            contextViewModel.ClearBinding();
            contextViewModel.ClearLocalizations();
            contextViewModel.ClearConditions();

            presenterViewModel.ChangeSelectedControlProperties(contextViewModel, false);
        }

        public override bool CanExecute(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            return !contextViewModel.IsDesignerReadOnly;
        }
    }
}
