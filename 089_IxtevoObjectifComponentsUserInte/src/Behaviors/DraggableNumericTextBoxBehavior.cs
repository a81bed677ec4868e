/*
 * Turns a TextBox into a numeric scrubber: pressing and dragging, or turning the wheel, steps
 * CurrentValue by one, clamps it to Minimum and Maximum when they are set, and writes it back as
 * the text. A press released within five units of where it began, or keyboard focus, switches to
 * edit mode instead, where the text is selected once for typing, and losing focus leaves edit
 * mode. The mouse handlers share the press and last positions and the dragging flag, and
 * SetEditMode applies the cursor and selection for the current IsEditMode. CurrentValue is read
 * back from the text when capture or keyboard focus starts an interaction, and before a wheel step
 * on an unfocused box.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors
{
	public class DraggableNumericTextBoxBehavior : Behavior<TextBox>, System.ComponentModel.INotifyPropertyChanged
	{
		#region dependency properties

		/// <summary>
		/// NaN, the default, means no lower bound, because DecreaseValue clamps only against a
		/// number.
		/// </summary>
		public static DependencyProperty MinimumProperty =
			DependencyProperty.RegisterAttached("Minimum", typeof(double),
				typeof(DraggableNumericTextBoxBehavior),
				new PropertyMetadata(double.NaN));

		/// <summary>
		/// NaN, the default, means no upper bound, because IncreaseValue clamps only against a
		/// number.
		/// </summary>
		public static DependencyProperty MaximumProperty =
			DependencyProperty.RegisterAttached("Maximum", typeof(double),
				typeof(DraggableNumericTextBoxBehavior),
				new PropertyMetadata(double.NaN));

		/// <summary>
		/// Registered without metadata, so it starts at 0 until SetInitialValueOnInteraction parses
		/// the text.
		/// </summary>
		public static DependencyProperty CurrentValueProperty =
			DependencyProperty.Register("CurrentValue", typeof(double),
				typeof(DraggableNumericTextBoxBehavior));

		public static DependencyProperty ShowBaragraphProperty =
			DependencyProperty.RegisterAttached("ShowBaragraph", typeof(bool),
				typeof(DraggableNumericTextBoxBehavior),
				new PropertyMetadata(false));

		public static DependencyProperty IsEditModeProperty =
			DependencyProperty.RegisterAttached("IsEditMode", typeof(bool),
				typeof(DraggableNumericTextBoxBehavior),
				new PropertyMetadata(false));

		#endregion

		#region fields

		/// <summary>
		/// Set on a qualifying press and cleared on release or when a move arrives with the button
		/// up; OnMouseDrag steps only while it is set.
		/// </summary>
		private bool _isDragging;
		/// <summary>
		/// Records that the current edit session has already selected all text, so SetEditMode
		/// selects only once per session.
		/// </summary>
		private bool _isEditing;
		/// <summary>
		/// Set when mouse capture starts the interaction, so that the focus which follows a press
		/// does not enter edit mode.
		/// </summary>
		private bool _focusedByMouse;
		private Point _lastMousePosition;
		private Point _mouseStartPosition;
		/// <summary>
		/// Smallest change, in host coordinates, between two move events for the second one to
		/// count as a step.
		/// </summary>
		private const double DragDelta = 0.25;
		/// <summary>
		/// Distance from the press point that a drag must exceed before steps begin, and also the
		/// tolerance within which a release counts as a click that enters edit mode.
		/// </summary>
		private const double MinDragDistance = 5d;

		/// <summary>
		/// Window against which all positions are measured; it is looked up on the first press or
		/// move and kept for later ones.
		/// </summary>
		private FrameworkElement _dragHost;

		#endregion

		#region public properties

		public double Minimum
		{
			get => (double)GetValue(MinimumProperty);
			set => SetValue(MinimumProperty, value);
		}

		public double Maximum
		{
			get => (double)GetValue(MaximumProperty);
			set => SetValue(MaximumProperty, value);
		}

		public double CurrentValue
		{
			get => (double)GetValue(CurrentValueProperty);
			set => SetValue(CurrentValueProperty, value);
		}

		public bool ShowBaragraph

		{
			get => (bool)GetValue(ShowBaragraphProperty);
			set => SetValue(ShowBaragraphProperty, value);
		}

		/// <summary>
		/// Set only by the handlers here; while true the box is being typed into, and drag and
		/// wheel steps are ignored.
		/// </summary>
		public bool IsEditMode
		{
			get => (bool)GetValue(IsEditModeProperty);
			private set => SetValue(IsEditModeProperty, value);
		}

		#endregion

		#region protected methods

		protected override void OnAttached()

		{
			base.OnAttached();

			AssociatedObject.GotFocus += OnGotFocus;
			AssociatedObject.PreviewLostKeyboardFocus += OnLostFocus;
			AssociatedObject.GotMouseCapture += OnGotMouseCapture;
			AssociatedObject.PreviewMouseLeftButtonDown += OnMouseDown;
			AssociatedObject.PreviewMouseLeftButtonUp += OnMouseUp;
			AssociatedObject.PreviewMouseMove += OnMouseDrag;
			AssociatedObject.PreviewMouseWheel += OnMouseWheel;

			AssociatedObject.MouseEnter += OnMouseEnter;
			AssociatedObject.MouseLeave += OnMouseLeave;

			// Applies the initial non-edit state, which gives the SizeAll cursor unless the box is
			// read-only.
			SetEditMode();
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			AssociatedObject.GotFocus -= OnGotFocus;
			AssociatedObject.PreviewLostKeyboardFocus -= OnLostFocus;
			AssociatedObject.GotMouseCapture -= OnGotMouseCapture;
			AssociatedObject.PreviewMouseLeftButtonDown -= OnMouseDown;
			AssociatedObject.PreviewMouseLeftButtonUp -= OnMouseUp;
			AssociatedObject.PreviewMouseMove -= OnMouseDrag;
			AssociatedObject.PreviewMouseWheel -= OnMouseWheel;

			AssociatedObject.MouseEnter -= OnMouseEnter;
			AssociatedObject.MouseLeave -= OnMouseLeave;

			_isDragging = false;
			_isEditing = false;
		}

		private void OnGotFocus(object sender, RoutedEventArgs e)
		{
			// Only focus not caused by a press, which OnGotMouseCapture flags first, reads the
			// value and enters edit mode.
			if (AssociatedObject != null && !_focusedByMouse)
			{
				SetInitialValueOnInteraction();
				_focusedByMouse = false;
				IsEditMode = true;
				SetEditMode();
			}
		}

		private void OnLostFocus(object sender, RoutedEventArgs e)
		{
			if (AssociatedObject != null)
			{
				IsEditMode = false;
				_focusedByMouse = false;
				SetEditMode();
			}
		}

		private void OnGotMouseCapture(object sender, MouseEventArgs e)
		{
			// Capture taken in OnMouseDown marks the interaction as mouse-driven and keeps drag
			// mode, so a plain press does not select the text yet.
			if (AssociatedObject != null && !IsEditMode)
			{
				SetInitialValueOnInteraction();
				_focusedByMouse = true;
				IsEditMode = false;
				SetEditMode();
			}
		}

		private void SetInitialValueOnInteraction()
		{
			// Empty text keeps the previous CurrentValue; text that cannot be parsed in the
			// current culture falls back to Minimum, which may be NaN.
			if (!string.IsNullOrEmpty(AssociatedObject.Text))
			{
				var text = AssociatedObject.Text;
				if (!double.TryParse(text, out var value))
				{
					Trace.TraceError("DraggableNumericTextBoxBehavior: input is not muneric {0}", AssociatedObject.Text);
					CurrentValue = Minimum;
					return;
				}

				CurrentValue = value;
			}
		}

		private void OnMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (AssociatedObject != null && !AssociatedObject.IsMouseCaptured && !AssociatedObject.IsReadOnly)
			{
				if (sender is FrameworkElement fe)
				{
					if (_dragHost == null)
					{
						_dragHost = FindDragHost(fe);
					}
				}

				_isDragging = true;
				// Press and last positions start out equal, so OnMouseUp sees no movement if no
				// move event follows.
				_mouseStartPosition = e.GetPosition(_dragHost);
				_lastMousePosition = _mouseStartPosition;
				AssociatedObject.CaptureMouse();
			}
		}

		private void OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			if (AssociatedObject != null)
			{
				if (AssociatedObject.IsMouseCaptured)
				{
					_isDragging = false;
					AssociatedObject.ReleaseMouseCapture();
				}

				// A release counts as a click when the last recorded move stayed within five units
				// of the press on both axes: with a press at (100,50), a last position of (103,52)
				// enters edit mode, while (120,50) does not.
				IsEditMode = Math.Abs(_lastMousePosition.X - _mouseStartPosition.X) <= MinDragDistance && Math.Abs(_lastMousePosition.Y - _mouseStartPosition.Y) <= MinDragDistance;
				SetEditMode();
			}
		}

		private void OnMouseDrag(object sender, MouseEventArgs e)
		{
			// A move with the button already up ends any drag, which covers a release that never
			// reached OnMouseUp.
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				_isDragging = false;
				if (AssociatedObject != null)
				{
					AssociatedObject.ReleaseMouseCapture();
				}
			}

			if (AssociatedObject != null && _isDragging && !IsEditMode && !AssociatedObject.IsReadOnly)
			{
				if (sender is FrameworkElement fe)
				{
					if (_dragHost == null)
					{
						_dragHost = FindDragHost(fe);
					}
				}

				var currentPoint = e.GetPosition(_dragHost);
				if (Math.Abs(currentPoint.X - _lastMousePosition.X) > DragDelta || Math.Abs(currentPoint.Y - _lastMousePosition.Y) > DragDelta)
				{
					// Horizontal motion decides first, and vertical motion matters only when X is
					// unchanged. Each qualifying event is one step regardless of distance: press
					// (100,40), last (100,50), current (100.2,60) passes both checks and
					// increases, because X grew by 0.2.
					if (Math.Abs(currentPoint.X - _mouseStartPosition.X) > MinDragDistance || Math.Abs(currentPoint.Y - _mouseStartPosition.Y) > MinDragDistance)
					{
						if (currentPoint.X < _lastMousePosition.X)
						{
							DecreaseValue();
						}
						else if (currentPoint.X > _lastMousePosition.X)
						{
							IncreaseValue();
						}
						else if (currentPoint.Y > _lastMousePosition.Y)
						{
							DecreaseValue();
						}
						else
						{
							IncreaseValue();
						}
					}
				}

				// Updated on every move, even one below DragDelta, so the threshold is measured
				// from the previous event and not from the last step.
				_lastMousePosition = currentPoint;
			}
		}

		private void OnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			if (AssociatedObject != null && AssociatedObject.IsMouseOver && !IsEditMode && !AssociatedObject.IsReadOnly)
			{
				// An unfocused box may hold text that changed elsewhere, so the value is reloaded
				// before stepping.
				if (!AssociatedObject.IsFocused)
				{
					SetInitialValueOnInteraction();
				}

				// A zero delta falls into the decrease branch.
				if (e.Delta > 0)
				{
					IncreaseValue();
				}
				else
				{
					DecreaseValue();
				}
			}
		}

		private void OnMouseEnter(object sender, MouseEventArgs e)
		{
			SetCursor();
		}

		private void OnMouseLeave(object sender, MouseEventArgs e)
		{
			SetCursor();
		}

		private void SetCursor()
		{
			if (AssociatedObject == null)
			{
				return;
			}

			// Read-only takes precedence over edit mode: Arrow first, then IBeam for typing,
			// otherwise SizeAll for dragging.
			AssociatedObject.Cursor = AssociatedObject.IsReadOnly ? Cursors.Arrow : IsEditMode ? Cursors.IBeam : Cursors.SizeAll;
		}

		private void SetEditMode()
		{
			if (AssociatedObject == null)
			{
				return;
			}

			// Read-only boxes keep their cursor and selection untouched.
			if (AssociatedObject.IsReadOnly)
			{
				return;
			}

			SetCursor();
			// In edit mode all text is selected only on entry; leaving edit mode resets the
			// session flag and clears the selection.
			if (IsEditMode)
			{
				// ReSharper disable once UseNegatedPatternInIsExpression
				if (_isEditing is false)
				{
					AssociatedObject.SelectAll();
					_isEditing = true;
				}
			}
			else
			{
				_isEditing = false;
				DeselecText();
			}
		}

		private void IncreaseValue()
		{
			if (AssociatedObject == null)
			{
				return;
			}

			// With Maximum 10, a CurrentValue of 9.5 becomes 10.5, is clamped to 10, and is then
			// written as text in the current culture.
			CurrentValue = CurrentValue + 1;
			if (!double.IsNaN(Maximum))
			{
				CurrentValue = Math.Min(CurrentValue, Maximum);
			}

			AssociatedObject.Text = CurrentValue.ToString();
			DeselecText();
		}

		private void DecreaseValue()
		{
			if (AssociatedObject == null)
			{
				return;
			}

			// One step down, clamped to Minimum only when Minimum is a number.
			CurrentValue = CurrentValue - 1;
			if (!double.IsNaN(Minimum))
			{
				CurrentValue = Math.Max(CurrentValue, Minimum);
			}

			AssociatedObject.Text = CurrentValue.ToString();
			DeselecText();
		}

		private void DeselecText()
		{
			if (AssociatedObject == null)
			{
				return;
			}

			AssociatedObject.SelectionLength = 0;
		}

		private Window FindDragHost(UIElement element)
		{
			DependencyObject parent = VisualTreeHelper.GetParent(element);
			// The walk stops only at an element whose type derives directly from Window, and
			// returns null when the root is reached without one.
			while (parent != null && parent.GetType().BaseType != typeof(Window))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}

			return parent as Window;
		}

		#endregion

		#region INotify

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for the given name when any handler is subscribed.
		/// </summary>
		protected void FirePropertyChanged(string changedPropertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(changedPropertyName));
			}
		}

		#endregion
	}

}
