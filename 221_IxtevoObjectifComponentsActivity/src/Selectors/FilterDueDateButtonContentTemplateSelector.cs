/*
 * Picks the icon template for the due-date filter button from the bound FilterDateRestrictionKind
 * value. Both icons are looked up from the container's resources, so a missing key yields null and
 * the button shows no icon template.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Selectors
{
    public class FilterDueDateButtonContentTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Shared instance, so XAML can reference the selector without creating a new one.
        /// </summary>
        public static FilterDueDateButtonContentTemplateSelector Instance = new FilterDueDateButtonContentTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item or an item of another type fails this pattern and falls through to the
            // final return.
            if (item is FilterDateRestrictionKind filterKind)
            {
                // An active restriction uses GeneralIcon_DueDateFilter; NoDate and any non-enum item
                // use the Active-named icon.
                if (filterKind != FilterDateRestrictionKind.NoDate)
                {
                    return container.TryFindResource("GeneralIcon_DueDateFilter");
                }

                return container.TryFindResource("GeneralIcon_DueDateFilterActive");
            }

            return container.TryFindResource("GeneralIcon_DueDateFilterActive");
        }
    }
}
