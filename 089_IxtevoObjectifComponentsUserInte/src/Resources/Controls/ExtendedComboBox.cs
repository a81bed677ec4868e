/*
 * A ComboBox that, when the SelectedItemTemplate attached property is set, shows the selected item
 * through that template in the PART_ComboBoxContent presenter of its control template. The
 * template is copied once in OnApplyTemplate, and the change callback is empty, so a later change
 * takes effect only when the template is applied again.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    public class ExtendedComboBox : ComboBox
    {
        public static readonly DependencyProperty SelectedItemTemplateProperty =
            DependencyProperty.RegisterAttached("SelectedItemTemplate", typeof (DataTemplate), typeof (ExtendedComboBox), new FrameworkPropertyMetadata(null, OnSelectedItemTemplateChanged));

        private ContentPresenter _contentPresenter;

        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent(
            "TextChanged", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (ExtendedComboBox));



        public static DataTemplate GetSelectedItemTemplate(DependencyObject obj)
        {
            return (DataTemplate) obj.GetValue(SelectedItemTemplateProperty);
        }

        public static void SetSelectedItemTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(SelectedItemTemplateProperty, value);
        }

        private static void OnSelectedItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // FindName returns null for a missing part, which the check below tolerates; a part of
            // another type would make the cast throw.
            _contentPresenter = (ContentPresenter) Template.FindName("PART_ComboBoxContent", this);

            if (_contentPresenter != null && GetSelectedItemTemplate(this) != null)
                _contentPresenter.ContentTemplate = GetSelectedItemTemplate(this);
        }
    }
}
