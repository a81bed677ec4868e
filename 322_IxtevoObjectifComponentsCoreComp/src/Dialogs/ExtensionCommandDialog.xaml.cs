using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A user-defined context menu command that runs an extension: its names, context, group and
    /// position; the save commands store it and close the dialog.
    /// </summary>
    public partial class ExtensionCommandDialog : Window
    {
        public ExtensionCommandDialog()
        {
            InitializeComponent();
        }
    }
}
