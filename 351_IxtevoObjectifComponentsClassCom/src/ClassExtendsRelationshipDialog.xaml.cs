/*
 * Code-behind for a confirmation dialog whose OK handler sets DialogResult to true, which closes a
 * modally shown window.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
    public partial class ClassExtendsRelationshipDialog
    {
        public ClassExtendsRelationshipDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
