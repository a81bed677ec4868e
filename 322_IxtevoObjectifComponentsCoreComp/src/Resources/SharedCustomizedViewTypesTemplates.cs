/*
 * Code-behind for a template resource dictionary. It forwards a mouse click on a state element to
 * the shared handler that opens the state-selection menu.
 */
using System.Windows;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources
{
    /// <summary>
    /// Interaction logic for SharedCustomizedViewTypesTemplates.xaml
    /// </summary>
    public partial class SharedCustomizedViewTypesTemplates : ResourceDictionary
    {
        private void StateMouseClick(object sender, MouseButtonEventArgs e)
        {
            // The sender and event arguments are passed on unchanged, so the extension sees the
            // original clicked element.
            XamDataGridStateSelectionMenuExtension.StateSelectionMenuOpeningEventHandler(sender, e);
        }
    }
}
