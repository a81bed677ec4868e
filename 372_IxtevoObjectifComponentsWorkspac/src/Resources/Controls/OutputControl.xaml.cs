/*
 * Hosts the output view; its code only loads the XAML-defined content, so layout and bindings live
 * in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Collections;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Resources.Controls
{
    /// <summary>
    /// View logic for the OutputControl.
    /// </summary>
    public partial class OutputControl : UserControl
    {
        public OutputControl()
        {
            InitializeComponent();
        }
    }
}
