/*
 * Code-behind for the organization performance chart view, whose constructor only loads its
 * XAML-defined content.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Resources.Views
{
    public partial class OrganizationPerformanceChartView : ContentControl
    {
        public OrganizationPerformanceChartView()
        {
            InitializeComponent();
        }
    }
}
