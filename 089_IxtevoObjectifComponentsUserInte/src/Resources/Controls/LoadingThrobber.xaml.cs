/*
 * Loading indicator whose visuals live in its XAML; the constructor only loads that markup.
 */
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Interaction logic for LoadingThrobber.xaml
    /// </summary>
    public partial class LoadingThrobber : UserControl
    {
        public LoadingThrobber()
        {
            InitializeComponent();
        }
    }
}
