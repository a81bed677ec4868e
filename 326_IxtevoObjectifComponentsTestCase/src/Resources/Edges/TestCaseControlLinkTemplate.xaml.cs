using System.Windows;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Resources.Edges
{
    public partial class TestCaseControlLinkTemplate : ResourceDictionary
    {
    }
}
