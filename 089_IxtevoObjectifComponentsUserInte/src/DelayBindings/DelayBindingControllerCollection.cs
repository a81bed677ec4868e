/*
 * A WPF freezable collection that holds DelayBindingController instances.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	public class DelayBindingControllerCollection : FreezableCollection<DelayBindingController>
	{
	}
}
