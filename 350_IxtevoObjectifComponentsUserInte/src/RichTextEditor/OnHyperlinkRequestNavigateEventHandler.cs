/*
 * Declares the callback signature that receives hyperlink navigation requests from the rich text
 * editor.
 */
using System.Windows.Navigation;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor
{
    public delegate void OnHyperlinkRequestNavigateEventHandler(object sender, RequestNavigateEventArgs e);
}
