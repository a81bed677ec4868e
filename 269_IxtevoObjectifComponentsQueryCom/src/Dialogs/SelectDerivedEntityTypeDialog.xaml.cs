/*
 * Dialog code-behind: initializes its XAML, and the OK handler sets DialogResult to true, closing
 * the window so ShowDialog returns true.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    ///   Interaction logic for SelectDerivedEntityTypeDialog.xaml
    /// </summary>
    public partial class SelectDerivedEntityTypeDialog
    {
        public SelectDerivedEntityTypeDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
