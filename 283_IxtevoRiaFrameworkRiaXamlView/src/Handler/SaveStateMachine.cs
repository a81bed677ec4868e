/*
 * Handles the Save semantic event by locating a save-like button inside the sender element and
 * triggering it. Save looks for the first visible, enabled button whose Name matches one of a
 * fixed list. It then either hands that button to MethodToExecute or runs the button's own Command
 * through ViewCommand.
 */
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static Ixtevo.RiaFramework.RiaXamlView.Adapter.SaveAdapter;

namespace Ixtevo.RiaFramework.RiaXamlView.Handler
{
	public class SaveStateMachine : BaseSemanticStateMachine
	{
		public Action<object, RoutedEventArgs> MethodToExecute { get; set; }
		private IEnumerable<string> SaveButtonNames { get; set; }

		public SaveStateMachine()
		{
			// Candidate names in search order; the first matching visible, enabled button in the
			// container is used.
			SaveButtonNames = new List<string>()
			{
				"SaveButton",
				"CreateButton",
				"SaveAndNewButton",
				"CheckInButton",
				"ContinueButton",
				"SaveButton1",
				"SaveButton2"
			};
		}

		[SemanticEventHandlerAttribute(SemanticEvents.Save)]
		public override HandlerResponse Save(BaseSemanticEventParams semanticEventParams)
		{
			// Only SaveSemanticEventParams carry the Sender that is used as the search root; any
			// other params are left unhandled.
			if (!(semanticEventParams is SaveSemanticEventParams eventParams))
				return HandlerResponse.Unhandled;

			var container = eventParams.Sender as DependencyObject;

			if (container == null)
				return HandlerResponse.Unhandled;

			var button = GetEnabledSaveButton(container);

			if (button != null)
			{
				// A supplied MethodToExecute replaces the button's command and receives the button
				// as sender, together with a fresh RoutedEventArgs.
				if (MethodToExecute != null)
				{
					MethodToExecute?.Invoke(button, new RoutedEventArgs());
					return HandlerResponse.Handled;
				}

				// The button's Command and CommandParameter are copied, and the container is
				// passed as the command source.
				var command = GetSaveCommand(button);
				command.Execute(button, container);
			}

			return HandlerResponse.Unhandled;
		}

		private Button GetEnabledSaveButton(DependencyObject dpo)
		{
			// When several listed buttons are visible and enabled, the first in search order is
			// used.
			return SaveButtonNames.Select(n => FindButtonByName(dpo, n)).OfType<Button>()
				.FirstOrDefault(b => b != null && b.IsVisible && b.IsEnabled);
		}

		private SaveCommand GetSaveCommand(Button button)
		{
			return new SaveCommand() { Command = button.Command, CommandParam = button.CommandParameter };
		}

		private Button FindButtonByName(DependencyObject parent, string name)
		{
			// The search is depth-first and pre-order over the visual tree only. The first element
			// with the name ends the scan of its siblings; if that element is not a Button, null
			// is returned for this level and the search resumes at the parent's next sibling.
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
			{
				var childElement = VisualTreeHelper.GetChild(parent, i);
				string elementName = childElement.GetValue(FrameworkElement.NameProperty) as string;
				if (elementName == name)
					return childElement as Button;

				var button = FindButtonByName(childElement, name);
				if (button != null)
					return button;
			}
			return null;
		}

		private class SaveCommand
		{
			public ICommand Command { get; set; }
			public object CommandParam { get; set; }

			private bool CanExecute(object button)
			{
				// Without a command there is nothing to run, so Execute does nothing.
				if (Command == null)
					return false;

				return ViewCommand.CanExecute(button, Command, CommandParam);
			}

			public void Execute(object button, object source)
			{
				if (CanExecute(button))
					ViewCommand.TryExecute(button, source, Command, CommandParam);
			}
		}
	}
}
