/*
 * A XAML markup extension that supplies the innermost focusable child of the element it is set on,
 * as found by UiHelper.GetLeafFocusableChild. If the target element is already loaded,
 * ProvideValue returns that child at once. Otherwise it returns null and subscribes a Loaded
 * handler that later focuses the child or writes it into the target property. OneTime decides
 * whether that handler unsubscribes after its first successful run.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;
using System.ComponentModel;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
	public class FocusFirstElementExtension : MarkupExtension
	{
		#region Public

		public bool OneTime { get; set; }

		#endregion

		public FocusFirstElementExtension() 
		{
			// Defaults to a single deferred application, so later Loaded events do not re-apply
			// focus unless XAML sets this to false.
			OneTime = true;
		}

		/// <summary>
		/// Return element to focus or Null - Warning, a panel always returns itself!
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <returns></returns>
		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			// Reads the default of the IsInDesignMode metadata, which is true inside a designer,
			// so no focus lookup runs there.
			if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue) 
			{
				return null;
			}
			IProvideValueTarget provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;
			if (provideValueTarget != null)
			{
				var targetObject = provideValueTarget.TargetObject as FrameworkElement;
				var targetProperty = provideValueTarget.TargetProperty;

				if (targetObject != null)
				{
					if (!targetObject.IsLoaded)
					{
						// Declared as null first so the lambda can refer to itself when it removes
						// itself from Loaded.
						RoutedEventHandler deferredFocusHookup = null;
						deferredFocusHookup = (a, b) =>
						                      	{
													// These early returns come before the OneTime
													// unsubscribe, so a hidden target or one with no
													// focusable child keeps the handler and retries on
													// the next Loaded.
													if (!targetObject.IsVisible)
													{
														return;
													}
													var element = UiHelper.GetLeafFocusableChild(targetObject);

													if (element == null)
													{
														return;
													}

						                      		if (targetProperty is DependencyProperty)
						                      		{
						                      			// For FocusedElement the child is focused directly
						                      			// instead of being stored as the property value.
						                      			if (targetProperty == FocusManager.FocusedElementProperty)
						                      			{
						                      				element.Focus();
						                      			}
						                      			else
						                      			{
						                      				targetObject.SetValue((DependencyProperty) targetProperty, element);
						                      			}
						                      		}
						                      		else if (targetProperty is PropertyInfo)
						                      		{
						                      			((PropertyInfo) targetProperty).SetValue(targetObject, element, null);
						                      		}
						                      		if (OneTime)
						                      		{
						                      			targetObject.Loaded -= deferredFocusHookup;
						                      		}
						                      		return;
						                      	};
						targetObject.Loaded += deferredFocusHookup;
					}
					else
					{
						// This is the only path that yields the child as the markup value; the
						// deferred path falls through and returns null.
						return UiHelper.GetLeafFocusableChild(targetObject);
					}
				}
			}
			return null;
		}
	}
}
