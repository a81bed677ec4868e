/*
 * Code-behind for the earned value chart view; it only loads the content declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Views
{
    public partial class EarnedValueChartView : ContentControl
    {
        public EarnedValueChartView()
        {
            InitializeComponent();
        }
    }
}
