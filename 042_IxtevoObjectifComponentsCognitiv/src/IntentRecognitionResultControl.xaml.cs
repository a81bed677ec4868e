/*
 * Code-behind for a user control whose only logic is loading its XAML in the constructor; its
 * content and behaviour are defined in the markup.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels;

#pragma warning disable S2223

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent
{
    namespace CognitiveServicesXaml.Controls
    {
        /// <summary>
        /// Interaction logic for IntentRecognitionResultControl.xaml
        /// </summary>
        public partial class IntentRecognitionResultControl : UserControl
        {
            public IntentRecognitionResultControl()
            {
                InitializeComponent();
            }
        }

    }
}
