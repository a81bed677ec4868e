/*
 * Code-behind for an item template dictionary that toggles the enclosing Expander when its
 * colour-coded header or content area is clicked once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesXaml.Resources.Templates
{
    /// <summary>
    /// Summary description for AiAssistantItemElementTemplate
    /// </summary>
    public partial class AiAssistantItemElementTemplate : ResourceDictionary
    {
        public AiAssistantItemElementTemplate()
        {
        }

        private void OnExpander_ColorCodeMarkerHeader_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The second click of a double-click is skipped, so a double-click toggles only once,
            // on its first click, instead of expanding and collapsing again.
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

        /// <summary>
        /// Shared by both handlers: finds the nearest Expander above the clicked element and
        /// inverts its IsExpanded. Senders that are not UIElements, or elements outside an
        /// Expander, change nothing.
        /// </summary>
        private void ToggleExpanderIsExpanded(object eventSender)
        {
            try
            {
                if (!(eventSender is UIElement element))
                {
                    return;
                }

                var expander = UiHelper.TryFindParent<Expander>(element);
                if (expander == null)
                {
                    return;
                }

                expander.IsExpanded = !expander.IsExpanded;
            }

            catch
            {
            }
        }

        private void OnHyperlinkRequestNavigate_Click(object sender, RequestNavigateEventArgs e)
        {
            // REMARK: This method is just for event binding.
        }
    }
}
