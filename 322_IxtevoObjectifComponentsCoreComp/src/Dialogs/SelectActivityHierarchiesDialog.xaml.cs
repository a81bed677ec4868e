/*
 * Code-behind for a dialog that lets the user tick activities in a hierarchy. A check change made
 * by the user spreads down to the children and is then reflected up through the parents. OK closes
 * the window with a true result.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectActivityHierarchiesDialog.xaml
    /// </summary>
    public partial class SelectActivityHierarchiesDialog : Window
    {
        public SelectActivityHierarchiesDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void IsMarkedCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // A box that is not focused returns early. Only the box the user actually clicked
            // spreads its state, and changes made to other boxes do not start their own cascades.
            if (!(sender as CheckBox).IsFocused)
            {
                return;
            }
            var element = (sender as CheckBox).DataContext as CoreActivityViewModel;
            // An indeterminate (null) state is not pushed down to the children.
            if (element.IsMarkedThreeState.HasValue)
            {
                element.MarkChildHierarchy(element.IsMarkedThreeState.Value);
            }
            // The parents receive the result of AreAnyParentsMarked. This runs even when the state
            // is null.
            element.MarkParentHierarchy(element.AreAnyParentsMarked());
        }
    }
}
