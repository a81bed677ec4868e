/*
 * Code-behind for a XAML resource dictionary; the constructor's InitializeComponent call loads the
 * resources defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources
{
    /// <summary>
    /// Interaction logic for DataGridDefaultResources.xaml
    /// </summary>
    public partial class DataGridDefaultResources : ResourceDictionary
    {
        public DataGridDefaultResources()
        {
            InitializeComponent();
        }     
    }
}
