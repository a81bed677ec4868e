/*
 * Code-behind for a dialog content pane that builds itself from XAML through InitializeComponent
 * and adds no behaviour beyond its DialogContentControl base.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for TestCaseContentPane.xaml
    /// </summary>
    public partial class TestCaseContentPane : DialogContentControl
    {
        public TestCaseContentPane()
        {
            InitializeComponent();
        }
    }
}
