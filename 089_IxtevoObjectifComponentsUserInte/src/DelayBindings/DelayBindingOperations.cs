/*
 * Static helpers for attaching and removing delayed bindings. SetBinding checks its arguments and
 * hands off to the binding extension's own SetBinding, which registers a controller on the target.
 * ClearBinding finds that controller in the target's collection by its target property, clears it
 * and removes it.
 */
using System;
using System.Linq;
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	public static class DelayBindingOperations
	{
		public static void ClearBinding(DependencyObject targetObject, DependencyProperty targetProperty)
		{
			if (targetObject == null)
			{
				throw new ArgumentNullException("target");
			}
			if (targetProperty == null)
			{
				throw new ArgumentNullException("dp");
			}
			var pDelayBindingControllers = DelayBindingManager.GetDelayBindingControllers(targetObject);
			// Loops over a copied list so that removing a controller does not change the
			// collection being enumerated.
			var controllers = pDelayBindingControllers.ToList();
			foreach (var controller in controllers)
			{
				if (controller.TargetProperty == targetProperty)
				{
					controller.ClearBinding();
					pDelayBindingControllers.Remove(controller);
					// Stops at the first match, so only one controller for the property is cleared
					// and removed.
					break;
				}
			}
		}

		public static void SetBinding(DependencyObject targetObject, DependencyProperty targetProperty, BindingBaseExtensionBase delayBinding)
		{
			if (targetObject == null)
			{
				throw new ArgumentNullException("targetObject");
			}
			if (targetProperty == null)
			{
				throw new ArgumentNullException("targetProperty");
			}
			if (delayBinding == null)
			{
				throw new ArgumentNullException("delayBinding");
			}
			delayBinding.SetBinding(targetObject, targetProperty);
		}
	}
}
