/*
 * Starts a WPF move drag of a grid once the pointer, after a left press, travels past the system
 * drag threshold on either axis. The press point stored by HandleMouseLeftButtonDown gates
 * HandleMouseMove, and CancelDrop clears both it and the dragging flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Resources.Views;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers
{
	internal class DesignerDragDropHelper
	{
		private readonly FormDesignerPreviewPane _parentDesigner;
		private static readonly double MinimumHorizontalDragDistance;
		private static readonly double MinimumVerticalDragDistance;

		private Point? _mouseLeftClickPosition;
		private bool _isDragging;

		static DesignerDragDropHelper()
		{
			MinimumHorizontalDragDistance = SystemParameters.MinimumHorizontalDragDistance;
			MinimumVerticalDragDistance = SystemParameters.MinimumVerticalDragDistance;
		}

		public DesignerDragDropHelper(FormDesignerPreviewPane parentDesigner)
		{
			_parentDesigner = parentDesigner;
		}

		public void HandleMouseLeftButtonDown(Point clickPosition)
		{
			_mouseLeftClickPosition = clickPosition;
		}

		public void HandleMouseMove(Grid wpfGrid, Point mousePosition)
		{
			// A move with no recorded press, whether before any button down or after CancelDrop,
			// starts nothing.
			if (_mouseLeftClickPosition == null)
			{
				return;
			}

			if (Math.Abs(_mouseLeftClickPosition.Value.X - mousePosition.X) >= MinimumHorizontalDragDistance ||
				Math.Abs(_mouseLeftClickPosition.Value.Y - mousePosition.Y) >= MinimumVerticalDragDistance)
			{
				_isDragging = true;
				_parentDesigner.LastActiveTabItem = null;
				// The payload is an empty object. The press point stays set here, so only
				// CancelDrop ends the dragging state.
				DragDrop.DoDragDrop(wpfGrid, new object(), DragDropEffects.Move);
			}
		}

		public void CancelDrop()
		{
			_isDragging = false;
			_mouseLeftClickPosition = null;
		}

		public bool IsDragging => _isDragging;
	}
}
