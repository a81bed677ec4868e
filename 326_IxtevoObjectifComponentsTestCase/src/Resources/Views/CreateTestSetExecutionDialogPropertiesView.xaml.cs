/*
 * Handlers for a date editor in the properties view template. On load, the first XamDateTimeEditor
 * inside the sender is found and subscribed to its edit-mode validation error. When that error
 * fires, a DateValue that still satisfies the editor's value constraint is written back as the
 * editor's Value.
 */
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Resources.Views
{
    public partial class CreateTestSetExecutionDialogPropertiesView : ResourceDictionary
    {
        private void TestSetExecutionScheduledDate_OnEditModeValidationError(object sender, EditModeValidationErrorEventArgs e)
        {
            XamDateTimeEditor editor = sender as XamDateTimeEditor;

            if (editor == null)
            {
                return;
            }

            // The constraint is checked against the DateTime type, and Value is replaced only when
            // the date passes; otherwise nothing changes.
            if (e.Editor.ValueConstraint.Validate(editor.DateValue, typeof(DateTime)))
            {
                e.Editor.Value = editor.DateValue;
            }
        }

        private void TestSetExecutionScheduledDate_OnLoaded(object sender, RoutedEventArgs e)
        {
            DependencyObject dependencyObject = sender as DependencyObject;

            XamDateTimeEditor editor = VisualHelper.FindChild<XamDateTimeEditor>(dependencyObject as FrameworkElement);

            if (editor != null)
            {
                editor.EditModeValidationError += TestSetExecutionScheduledDate_OnEditModeValidationError;
            }
        }
    }
}
