/*
 * Code-behind with no logic beyond loading its markup; the constructor calls only
 * InitializeComponent for this matrix check box control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for RequirementsMatrixCheckBoxControl.xaml
    /// </summary>
    public partial class RequirementsMatrixCheckBoxControl : UserControl
    {
        public RequirementsMatrixCheckBoxControl()
        {
            InitializeComponent();
        }
    }
}
