using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	/// <summary>
	/// Keeps the delay binding controllers of an object in an attached collection, which also
	/// gives them the object's inheritance context (data context, element names).
	/// </summary>
	public static class DelayBindingManager
	{
		public static readonly DependencyProperty DelayBindingControllersProperty =
			DependencyProperty.RegisterAttached("DelayBindingControllers", typeof(DelayBindingControllerCollection), typeof(DelayBindingManager), new PropertyMetadata(null));

		/// <summary>
		/// The collection is created and attached on first use.
		/// </summary>
		public static DelayBindingControllerCollection GetDelayBindingControllers(DependencyObject obj)
		{
			var controllers = (DelayBindingControllerCollection)obj.GetValue(DelayBindingControllersProperty);
			if (controllers == null)
			{
				controllers = new DelayBindingControllerCollection();
				obj.SetValue(DelayBindingControllersProperty, controllers);
			}
			return controllers;
		}
	}
}
