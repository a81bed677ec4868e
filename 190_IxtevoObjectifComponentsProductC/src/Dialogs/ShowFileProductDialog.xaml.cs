using System.Windows;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductXaml.Dialogs
{
    /// <summary>
    /// The file viewer that FileProductCommandsShowCommand opens for a ShowFileProductDialogViewModel.
    /// </summary>
    public partial class ShowFileProductDialog : Window
    {
        public ShowFileProductDialog()
        {
            InitializeComponent();
        }
    }
}
