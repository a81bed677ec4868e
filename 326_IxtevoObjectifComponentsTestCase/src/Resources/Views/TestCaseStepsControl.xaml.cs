/*
 * Event handlers for the step templates in this resource dictionary: pressing a step's editable
 * label or its rich-text description flips IsExpandedText on the step view model bound as its
 * DataContext. Both handlers accept either dialog step or AI assistant step view models.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextViewer;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Resources.Views
{
    /// <summary>
    /// Interaction logic for TestCaseStepsControl.xaml
    /// </summary>
    public partial class TestCaseStepsControl : ResourceDictionary
    {
        /// <summary>
        /// Runs on the tunneling preview press and leaves e.Handled unset, so the label still
        /// receives the press after the toggle.
        /// </summary>
        private void TxtEditableLabel_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not EditableTextBlock textBox)
            {
                return;
            }

            if (textBox.DataContext is TestCaseDialogTestCaseStepViewModel testCaseStep)
            {
                // Each press inverts the flag: false becomes true, and the next press makes it
                // false again.
                testCaseStep.IsExpandedText = !testCaseStep.IsExpandedText;
            }
            if (textBox.DataContext is AiAssistantItemTestCaseStepViewModel aiAssistantItemTestCaseStep)
            {
                aiAssistantItemTestCaseStep.IsExpandedText = !aiAssistantItemTestCaseStep.IsExpandedText;
            }
        }

        /// <summary>
        /// Same toggle for the description viewer, so pressing the label or the description flips
        /// the same flag on the same step.
        /// </summary>
        private void ReadableStepDescription_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not RichTextViewer richTextViewer)
            {
                return;
            }

            if (richTextViewer.DataContext is TestCaseDialogTestCaseStepViewModel testCaseStep)
            {
                testCaseStep.IsExpandedText = !testCaseStep.IsExpandedText;
            }
            if (richTextViewer.DataContext is AiAssistantItemTestCaseStepViewModel aiAssistantItemTestCaseStep)
            {
                aiAssistantItemTestCaseStep.IsExpandedText = !aiAssistantItemTestCaseStep.IsExpandedText;
            }
        }
    }
}
