/*
 * Base UserControl for editors that float over cells of an Infragistics DataPresenter grid.
 * Initialize must be given the grid before any key is handled, or an InvalidOperationException is
 * thrown. Record holds a grid Cell, and changes to that cell's Value are passed by reflection to
 * TriggerRecordUpdate on AssociatedGridView. That call is skipped while the row's view model is
 * loading contract data. Keys are turned into grid navigation commands, and a click into an
 * unfocused inner text box focuses it and selects its text.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions
{
	public class AdorningEditorControlBase : UserControl
	{
		/// <summary>
		/// Record must hold a Cell, since both the old and new values are cast to Cell. A change
		/// moves the PropertyChanged subscription from the old cell to the new one.
		/// </summary>
		public static readonly DependencyProperty RecordProperty = DependencyProperty.Register("Record", typeof(object), typeof(AdorningEditorControlBase),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnRecordChanged));

		private DataPresenterBase _grid;

		/// <summary>
		/// Its runtime type is searched for a TriggerRecordUpdate method. It must be set before a
		/// cell value changes, because GetType is called on it.
		/// </summary>
		public object AssociatedGridView { get; set; }

		public object Record
		{
			get { return GetValue(RecordProperty); }
			set { SetValue(RecordProperty, value); }
		}

		private static void OnRecordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (!(d is AdorningEditorControlBase adorningControlStringEditor))
				return;

			if (e.OldValue != null)
				((Cell)e.OldValue).PropertyChanged -= adorningControlStringEditor.OnDataRecordValueChanged;

			if (e.NewValue != null && e.NewValue != e.OldValue)
				((Cell)e.NewValue).PropertyChanged += adorningControlStringEditor.OnDataRecordValueChanged;
		}

		public virtual void TriggerRowUpdate(object rowViewModel)
		{
		}

		private void OnDataRecordValueChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!(sender is Cell gridCell))
				return;

			if(e.PropertyName == nameof(gridCell.Value))
			{
				// The method is found by name on the runtime type; if it is missing, nothing
				// happens. Otherwise it is called with the record's data item as its only
				// argument.
				var method = AssociatedGridView.GetType().GetMethod("TriggerRecordUpdate");
				if (method != null && gridCell.Record.DataItem is ViewModel viewModel && viewModel.ViewModelState != ViewModelState.ContractDataLoading)
				{
					method.Invoke(AssociatedGridView, new[] { gridCell.Record.DataItem });
				}
			}
		}

		public void Initialize(DataPresenterBase grid)
		{
			if (grid == null)
			{
				throw new ArgumentNullException(nameof(grid));
			}

			_grid = grid;
		}

		/// <summary>
		/// Hides the adorner, discards the edit and clears the active cell; it needs Initialize to
		/// have run.
		/// </summary>
		public void GiveFocusBackToGrid()
		{
			XamDataGridBehavior.HideAdorner(_grid);
			_grid.ExecuteCommand(DataPresenterCommands.EndEditModeAndDiscardChanges);
			_grid.ActiveCell = null;
		}

		protected void ThrowIfUninitialized()
		{
			if (_grid == null)
			{
				throw new InvalidOperationException("Initialize was never called.");
			}
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			ThrowIfUninitialized();
			RoutedCommand command = null;
			Key key = e.Key;

			// Allow the Escape key to be bubbled up to the base grid.
			if (key == Key.Escape)
			{
				// Escape is raised again on the grid and then returns, skipping the base handling.
				_grid.RaiseEvent(e);
				return;
			}

			if (key == Key.Tab)
			{
				// Shift+Tab maps to StartEditMode; plain Tab moves to the next cell.
				command = e.KeyboardDevice.Modifiers == ModifierKeys.Shift ? DataPresenterCommands.StartEditMode : DataPresenterCommands.CellNextByTab;
			}

			// We will navigate to a new cell in the grid using commands
			if (!IsTabStop)
			{
				if (key == Key.Right)
				{
					command = DataPresenterCommands.CellRight;
				}
				else if (key == Key.Left)
				{
					command = DataPresenterCommands.CellLeft;
				}
				else if (key == Key.Up)
				{
					command = DataPresenterCommands.CellAbove;
				}
				else if (key == Key.Down)
				{
					command = DataPresenterCommands.CellBelow;
				}
			}

			if (key == Key.Return)
			{
				// Shift+Return moves to the next cell; plain Return sets no command and goes on to
				// the base handler unhandled.
				command = e.KeyboardDevice.Modifiers == ModifierKeys.Shift ? DataPresenterCommands.CellNextByTab : null;
			}

			// If command was found - Handle it and keep the grid focused (to continue typing)
			if (command != null)
			{
				e.Handled = true;
				_grid.ExecuteCommand(command);
				_grid.Focus();
			}

			base.OnPreviewKeyDown(e);
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			// The press is marked handled after focusing the text box and selecting its text, so
			// it does not also reach the text box as an ordinary click.
			if (e.OriginalSource is DependencyObject source && UiHelper.FindAncestor<TextBoxBase>(source) is TextBoxBase internalTextBox && !internalTextBox.IsFocused)
			{
				internalTextBox.Focus();
				internalTextBox.SelectAll();
				e.Handled = true;
			}

			base.OnPreviewMouseDown(e);
		}
	}
}
