/*
 * Marks command classes for a popup menu with a sort position and collects a view model's marked
 * commands in position order. IsPopupCommand reads the attribute from the command's own runtime
 * type and caches the result per type name, including absence. GetPopupCommandsCommand gathers the
 * context commands plus the generic commands whose IsEqualContext is true. It then sorts them
 * ascending by position, so commands left at int.MaxValue come last.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes
{
	using System;
	using System.Collections.Concurrent;
	using System.Collections.Generic;
	using System.Linq;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class PopupCommandAttribute : Attribute
	{
		/// <summary>
		/// Lower values sort earlier in GetPopupCommandsCommand.
		/// </summary>
		public int Position { get; set; }

		/// <summary>
		/// int.MaxValue places the command after every command that was given an explicit position.
		/// </summary>
		public PopupCommandAttribute() : this(int.MaxValue)
		{
		}

		public PopupCommandAttribute(int priority)
		{
			Position = priority;
		}

		/// <summary>
		/// A command of the miscellaneous group sorts after every command that has a position.
		/// </summary>
		public PopupCommandAttribute(MenuGrouping grouping) : this()
		{
		}

		/// <summary>
		/// A command of a popup category sorts after every command that has a position.
		/// </summary>
		public PopupCommandAttribute(PopupCommandCategory category) : this()
		{
		}
	}

	/// <summary>
	/// The popup menu group a command is listed in.
	/// </summary>
	public enum MenuGrouping
	{
		Miscellaneous
	}

	/// <summary>
	/// The popup menu category a command is listed in.
	/// </summary>
	public enum PopupCommandCategory
	{
		Goto
	}

	public static class PopupCommandAttributeExtension
	{
		public static bool IsPopupCommand(this IViewModelCommand command, out int position)
		{
			// Callers see int.MaxValue whenever the method returns false.
			position = int.MaxValue;
			if (command == null)
			{
				throw new ArgumentNullException("command must not be null.");
			}

			// Unlike IsDefaultCommand, a wrapper is not unwrapped here, so the attribute must be
			// on the command's own type.
			string commandType = command.GetType().FullName;

			if (!_cmdPopupCmdCache.TryGetValue(commandType, out var commandAttribure))
			{
				commandAttribure = (PopupCommandAttribute)command.GetType().GetCustomAttributes(typeof(PopupCommandAttribute), true).FirstOrDefault();
				_cmdPopupCmdCache.TryAdd(commandType, commandAttribure);
			}

			if (commandAttribure == null)
			{
				return false;
			}

			position = commandAttribure.Position;
			return true;
		}

		public static IEnumerable<IViewModelCommand> GetPopupCommandsCommand(this ViewModel viewModel)
		{
			// Maps each command instance to its position; Dictionary.Add throws if the same
			// instance is added twice.
			Dictionary<IViewModelCommand, int> result = new Dictionary<IViewModelCommand, int>();
			foreach (var contextCommand in CommandService.GetViewModelCommands(viewModel).Values)
			{
				if (contextCommand.IsPopupCommand(out int position))
				{
					result.Add(contextCommand, position);
				}
			}

			foreach (GenericViewModelCommand genericCommand in CommandService.GetGenericViewModelCommands(viewModel))
			{
				if (genericCommand.IsEqualContext && genericCommand.IsPopupCommand(out int position))
				{
					result.Add(genericCommand, position);
				}
			}

			// The sort runs lazily on enumeration over the dictionary filled above, and commands
			// with equal positions are all kept.
			return result.OrderBy(kvp => kvp.Value).Select(kvp => kvp.Key);
		}

		private static readonly ConcurrentDictionary<string, PopupCommandAttribute> _cmdPopupCmdCache = new ConcurrentDictionary<string, PopupCommandAttribute>();
	}

	/// <summary>
	/// Holds string names of the workspace menu groups as constants; instances carry no state.
	/// </summary>
	public class WorkspaceMenuCommandGroup
	{
		public const string TopicsGroup = "TopicsGroup";
		public const string BrowserGroup = "BrowserGroup";
		public const string InfoGroup = "InfoGroup";
		public const string SettingsGroup = "SettingsGroup";

		#region Konstruktor / Destruktor

		public WorkspaceMenuCommandGroup()
		{
		}

		#endregion
	}
}
