using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.DelayBindings
{
	/// <summary>
	/// Binds a binding to its own Value and passes the value on to the target property only after
	/// UpdateTargetDelay has gone by without a further change; in TwoWay and OneWayToSource mode
	/// it writes target changes to the source after UpdateSourceDelay the same way. A zero delay
	/// passes the change on at once.
	/// </summary>
	public class DelayBindingController : Freezable
	{
		private static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(object), typeof(DelayBindingController), new PropertyMetadata(null, OnValueChanged));

		private readonly DependencyObject _targetObject;
		private readonly BindingBase _binding;
		private readonly BindingMode _mode;
		private readonly TimeSpan _updateSourceDelay;
		private readonly TimeSpan _updateTargetDelay;
		private DispatcherTimer _updateTargetTimer;
		private DispatcherTimer _updateSourceTimer;
		private DependencyPropertyDescriptor _targetPropertyDescriptor;
		private bool _isUpdatingTarget;
		private bool _isUpdatingSource;

		public DelayBindingController(DependencyObject targetObject, DependencyProperty targetProperty, TimeSpan updateSourceDelay, TimeSpan updateTargetDelay, BindingBase binding, BindingMode mode)
		{
			_targetObject = targetObject;
			TargetProperty = targetProperty;
			_updateSourceDelay = updateSourceDelay;
			_updateTargetDelay = updateTargetDelay;
			_binding = binding;
			_mode = mode;
		}

		private DelayBindingController()
		{
		}

		public DependencyProperty TargetProperty { get; private set; }

		/// <summary>
		/// Attaches the binding and, in TwoWay and OneWayToSource mode, listens to the target.
		/// The target gets the source value at once.
		/// </summary>
		public void SetupBindingListeners()
		{
			BindingOperations.SetBinding(this, ValueProperty, _binding);

			if (_mode == BindingMode.TwoWay || _mode == BindingMode.OneWayToSource)
			{
				_targetPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(TargetProperty, _targetObject.GetType());
				_targetPropertyDescriptor?.AddValueChanged(_targetObject, OnTargetValueChanged);
			}

			if (_mode != BindingMode.OneWayToSource)
			{
				UpdateTarget();
			}
		}

		/// <summary>
		/// Stops pending updates and detaches the binding and the target listener.
		/// </summary>
		public void ClearBinding()
		{
			_updateTargetTimer?.Stop();
			_updateSourceTimer?.Stop();
			_targetPropertyDescriptor?.RemoveValueChanged(_targetObject, OnTargetValueChanged);
			_targetPropertyDescriptor = null;
			BindingOperations.ClearBinding(this, ValueProperty);
		}

		protected override Freezable CreateInstanceCore()
		{
			return new DelayBindingController();
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var controller = (DelayBindingController)d;
			if (controller._isUpdatingSource || controller._targetObject == null || controller._mode == BindingMode.OneWayToSource)
			{
				return;
			}
			controller.Schedule(ref controller._updateTargetTimer, controller._updateTargetDelay, controller.UpdateTarget);
		}

		private void OnTargetValueChanged(object sender, EventArgs e)
		{
			if (_isUpdatingTarget)
			{
				return;
			}
			Schedule(ref _updateSourceTimer, _updateSourceDelay, UpdateSource);
		}

		/// <summary>
		/// Each change restarts the timer, so only the last change of a burst is passed on.
		/// </summary>
		private void Schedule(ref DispatcherTimer timer, TimeSpan delay, Action update)
		{
			if (delay <= TimeSpan.Zero)
			{
				update();
				return;
			}

			if (timer == null)
			{
				timer = new DispatcherTimer(DispatcherPriority.DataBind, Dispatcher) { Interval = delay };
				var tickTimer = timer;
				timer.Tick += (s, e) =>
				{
					tickTimer.Stop();
					update();
				};
			}
			timer.Stop();
			timer.Start();
		}

		private void UpdateTarget()
		{
			_isUpdatingTarget = true;
			try
			{
				_targetObject.SetValue(TargetProperty, GetValue(ValueProperty));
			}
			finally
			{
				_isUpdatingTarget = false;
			}
		}

		private void UpdateSource()
		{
			_isUpdatingSource = true;
			try
			{
				SetCurrentValue(ValueProperty, _targetObject.GetValue(TargetProperty));
				BindingOperations.GetBindingExpressionBase(this, ValueProperty)?.UpdateSource();
			}
			finally
			{
				_isUpdatingSource = false;
			}
		}
	}
}
