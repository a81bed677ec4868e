/*
 * Markup extension for a MultiBinding whose target and source updates can be delayed by the two
 * TimeSpan properties. ProvideValue reads the target from the XAML service provider and then calls
 * SetBinding. SetBinding settles the binding modes, creates a DelayBindingController, adds it to
 * the target's controller collection, and only then sets up its listeners.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	public class DelayMultiBindingExtension : MultiBindingExtensionBase
	{
		public TimeSpan UpdateTargetDelay { get; set; }
		public TimeSpan UpdateSourceDelay { get; set; }

		public override object ProvideValue(IServiceProvider serviceProvider)
		{
			var pIProvideValueTarget = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
			var pTargetObject = pIProvideValueTarget.TargetObject as DependencyObject;
			var pTargetProperty = pIProvideValueTarget.TargetProperty as DependencyProperty;

			if (pTargetObject == null || pTargetProperty == null)
			{
				// The target is not a dependency object and property, so the work is left to the
				// base class.
				return base.ProvideValue(serviceProvider);
			}

			if (DesignerProperties.GetIsInDesignMode(pTargetObject))
			{
				return BindingMode.OneWay;
			}

			SetBinding(pTargetObject, pTargetProperty);

			// Returns the property's current value, so the assignment that follows keeps what the
			// controller has already set.
			return pTargetObject.GetValue(pTargetProperty);
		}

		public override void SetBinding(DependencyObject targetObject, DependencyProperty targetProperty)
		{
			var pMetadata = targetProperty.GetMetadata(targetObject.GetType()) as FrameworkPropertyMetadata;
			MultiBinding.Mode = GetBindingMode(pMetadata);
			// Explicit means the source is written only through explicit UpdateSource calls, not
			// on every change.
			MultiBinding.UpdateSourceTrigger = UpdateSourceTrigger.Explicit;

			foreach (var pBinding in MultiBinding.Bindings.OfType<Binding>().Where(binding => binding.Mode == BindingMode.Default))
			{
				if (pMetadata != null && MultiBinding.Mode == BindingMode.Default && pMetadata.BindsTwoWayByDefault)
				{
					pBinding.Mode = BindingMode.TwoWay;
				}
				else if (MultiBinding.Mode == BindingMode.OneWayToSource)
				{
					pBinding.Mode = BindingMode.OneWayToSource;
				}
			}

			var pDelayBindingController = new DelayBindingController(targetObject, targetProperty, UpdateSourceDelay, UpdateTargetDelay, MultiBinding, MultiBinding.Mode);
			DelayBindingManager.GetDelayBindingControllers(targetObject).Add(pDelayBindingController);
			pDelayBindingController.SetupBindingListeners();
		}

		/// <summary>
		/// An explicit mode on the MultiBinding wins. Otherwise the property metadata decides: a
		/// property such as TextBox.Text, which binds two-way by default, gets TwoWay, and
		/// everything else gets OneWay.
		/// </summary>
		private BindingMode GetBindingMode(FrameworkPropertyMetadata metadata)
		{
			if (MultiBinding.Mode != BindingMode.Default)
			{
				return MultiBinding.Mode;
			}

			if (metadata != null && metadata.BindsTwoWayByDefault)
			{
				return BindingMode.TwoWay;
			}

			return BindingMode.OneWay;
		}
	}
}
