/*
 * Code-behind for a user control whose only logic is loading its XAML; its behaviour comes from
 * the markup and its bindings.
 */
using System.Windows;
using System.Windows.Controls;

#pragma warning disable S2223

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent
{
    namespace CognitiveServicesXaml.Controls
    {
        /// <summary>
        /// Interaction logic for AssessmentOutputControl.xaml
        /// </summary>
        public partial class AssessmentOutputControl : UserControl
        {
            public AssessmentOutputControl()
            {
                InitializeComponent();
            }
        }
    }
}
