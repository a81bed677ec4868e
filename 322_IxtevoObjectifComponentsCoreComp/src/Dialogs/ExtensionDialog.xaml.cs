using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// An extension: its names, context, script and schemas, timeouts, parameters and import; the
    /// save command stores it and closes the dialog.
    /// </summary>
    public partial class ExtensionDialog : Window
    {
        public ExtensionDialog()
        {
            InitializeComponent();
        }
    }
}
