/*
 * A data template with an Id that keys a placeholder and extends the localization key.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    public class NamedDataTemplate : DataTemplate
	{
        public string Id { get; set; }
	}
}
