using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// An element's access rights: the permissions granted here with their access kind, the
    /// inherited ones, and the upload size limit; OK lets the calling command store them.
    /// </summary>
    public partial class ElementAccessRightDialog : Window
    {
        public ElementAccessRightDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
