/*
 * Event handlers for a resource-dictionary template: releasing the left button on an expander's
 * header or content toggles the nearest Expander ancestor open or closed. Both handlers share
 * ToggleExpanderIsExpanded, which walks up from the clicked element and flips IsExpanded.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.Windows.Navigation;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Resources.Templates
{
    public partial class AiAssistantItemTestCaseTemplate : ResourceDictionary
    {
        private void OnExpander_ColorCodeMarkerHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The second release of a double-click has ClickCount 2 and is skipped, so a
            // double-click toggles once rather than twice.
            if (e.ClickCount == 2)
            {
                return;
            }

            ToggleExpanderIsExpanded(sender);
        }

        private void OnExpander_ColorCodeMarkerContent_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                return;
            }

            ToggleExpanderIsExpanded(sender);
        }

        private void ToggleExpanderIsExpanded(object eventSender)
        {
            try
            {
                // Senders that are not UIElements, or that have no Expander above them, are
                // ignored, and any exception during the lookup is swallowed.
                if (!(eventSender is UIElement element))
                {
                    return;
                }

                var expander = UiHelper.TryFindParent<System.Windows.Controls.Expander>(element);
                if (expander == null)
                {
                    return;
                }

                expander.IsExpanded = !expander.IsExpanded;
            }
            catch
            {
                // noop
            }
        }

        private void OnHyperlinkRequestNavigate_Click(object sender, RequestNavigateEventArgs e)
        {
        }
    }
}
