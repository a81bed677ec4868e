/*
 * Collects binding settings into its own Binding and, for each target, pairs it with a
 * DelayBindingController that delays only updates from source to target.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	/// <summary>
	/// Hands a Binding to a DelayBindingController, which passes source changes on to the target
	/// only after UpdateTargetDelay (the single-binding counterpart of DelayMultiBindingExtension).
	/// </summary>
	public class DelayBindingExtension : BindingBaseExtensionBase
	{
		public DelayBindingExtension()
		{
			Binding = new Binding();
		}

		public Binding Binding { get; private set; }

		public PropertyPath Path
		{
			get { return Binding.Path; }
			set { Binding.Path = value; }
		}

		public BindingMode Mode
		{
			get { return Binding.Mode; }
			set { Binding.Mode = value; }
		}

		public UpdateSourceTrigger UpdateSourceTrigger
		{
			get { return Binding.UpdateSourceTrigger; }
			set { Binding.UpdateSourceTrigger = value; }
		}

		public TimeSpan UpdateTargetDelay { get; set; }

		public override void SetBinding(DependencyObject targetObject, DependencyProperty targetProperty)
		{
			// Target changes go back to the source at once (zero delay); with Mode left at Default
			// the controller sets no target listener, since it checks only for TwoWay and
			// OneWayToSource.
			var pDelayBindingController = new DelayBindingController(targetObject, targetProperty, TimeSpan.Zero, UpdateTargetDelay, Binding, Binding.Mode);
			DelayBindingManager.GetDelayBindingControllers(targetObject).Add(pDelayBindingController);
			// Called after the Add, so the controller already has the target's inheritance context
			// when its binding attaches.
			pDelayBindingController.SetupBindingListeners();
		}
	}
}
