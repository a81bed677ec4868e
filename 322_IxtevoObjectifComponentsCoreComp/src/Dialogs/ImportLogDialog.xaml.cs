/*
 * A window with no logic of its own beyond loading its XAML-defined layout in the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for ImportLogDialog.xaml
    /// </summary>
    public partial class ImportLogDialog : Window
    {
        public ImportLogDialog()
        {
            InitializeComponent();
        }
    }
}
