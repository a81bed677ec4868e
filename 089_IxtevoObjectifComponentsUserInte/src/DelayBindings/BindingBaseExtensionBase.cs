using System;
using System.Windows;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	/// <summary>
	/// Base of the delay binding markup extensions: the extension attaches its binding to the
	/// target itself, through a DelayBindingController.
	/// </summary>
	public abstract class BindingBaseExtensionBase : MarkupExtension
	{
		/// <summary>
		/// Used where the target is not yet a dependency property of an object, as inside a
		/// template: the extension is returned, so it is provided again for each real target.
		/// </summary>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			return this;
		}

		public abstract void SetBinding(DependencyObject targetObject, DependencyProperty targetProperty);
	}
}
