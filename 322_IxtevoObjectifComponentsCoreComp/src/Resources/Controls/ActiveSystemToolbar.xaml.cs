/*
 * Code-behind for a toolbar user control whose one handler opens an about box from a menu item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for ActiveSystemToolbar.xaml
    /// </summary>
    public partial class ActiveSystemToolbar : UserControl
    {
        #region Konstruktor

        public ActiveSystemToolbar()
        {
            InitializeComponent();
        }
        #endregion
        #region Commands

        /// <summary>
        /// Menu item click handler. It checks AboutBox's static IsOpen flag first, so repeated
        /// clicks while a box is already showing create no further instances.
        /// </summary>
        public void MenuItemShowAboutBox(object sender, RoutedEventArgs e)
        {
            if (!AboutBox.IsOpen)
            {
                var aboutBox = new AboutBox();
                aboutBox.Show();                
            }   
        }

        #endregion
    }
}
