using System.Windows;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.GuardTemplates
{
    public partial class ElementDelayedGuard : ResourceDictionary
    {
    }
}
