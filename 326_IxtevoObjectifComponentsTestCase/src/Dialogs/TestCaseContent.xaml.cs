using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using System.Windows;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for TestCaseContent.xaml
    /// </summary>
    public partial class TestCaseContent : ResourceDictionary
    {
    }
}
