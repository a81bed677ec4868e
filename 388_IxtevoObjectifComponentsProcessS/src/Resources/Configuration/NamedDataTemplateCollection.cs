/*
 * An ordered list of named templates, settable from XAML on ConfigurationTemplateBuilder.
 */
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    public class NamedDataTemplateCollection : Collection<NamedDataTemplate>
    {
    }
}
