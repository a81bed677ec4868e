/*
 * Code-behind for property guard templates. When a hyperlink's popup closes, any text edited in a
 * text box inside it is pushed to its binding source. If the popup also holds the date filter
 * presenter, the guard's input parameter value is set to the date formatted from that filter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.GuardTemplates
{
    public partial class PropertyGuard : ResourceDictionary
    {
        private void PopupHyperlink_HyperlinkPopupClosed(object sender, RoutedEventArgs e)
        {
            var popupHyperlink = sender as PopupHyperlink;
            if (popupHyperlink == null)
            {
                return;
            }

            // The hyperlink's data context is taken as the guard's input parameter, which receives
            // the formatted date below.
            var propertyGuard = popupHyperlink.DataContext as InputParameterModel;

            var textBox = UiHelper.FindChild<TextBox>(popupHyperlink.GetValue(PopupHyperlink.HyperlinkPopupContentProperty) as DependencyObject);
            if (textBox != null)
            {
                // UpdateSource writes the text box's current text to its bound source, so text
                // typed before the popup closed is committed.
                var bindingExpression = BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty);
                bindingExpression?.UpdateSource();
            }

            // The presenter is found by name inside the popup content. Without it, only the text
            // commit above takes effect.
            var contentPresenter = UiHelper.FindVisualChildByName<ContentPresenter>(popupHyperlink.GetValue(PopupHyperlink.HyperlinkPopupContentProperty) as DependencyObject, "FilterDateTimePresenter");
            if (contentPresenter == null)
            {
                return;
            }

            var filterDateTimeViewModel = contentPresenter.DataContext as FilterDateTimeViewModel;
            if (filterDateTimeViewModel == null)
            {
                return;
            }

            // The value combines the restriction kind, base date, shift amount and shift kind into
            // one formatted date string.
            propertyGuard.Value = DateTimeExtensions.GetFormattedDate(filterDateTimeViewModel.FilterDateRestrictionKind, filterDateTimeViewModel.Date, filterDateTimeViewModel.DateShift, filterDateTimeViewModel.DateShiftKind);
        }
    }
}
