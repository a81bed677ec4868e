/*
 * Reads DefaultCommandAttribute from command types and uses it to pick a single default command
 * for a view model. The shorter IsDefaultCommand overloads all call the four-out-parameter
 * version. That version resolves the attribute once per command type name and keeps the result in
 * a shared concurrent cache, including the case where the attribute is missing. GetDefaultCommand
 * walks the view model's context commands first and then its generic commands. It filters each one
 * by attribute, client kind, modifier-key restriction and access kind, and TrySetAsDefaultCommand
 * keeps the highest priority seen so far.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes
{
	using System;
	using System.Collections.Concurrent;
	using System.Linq;
	using CoreViewDatas.Enumerations;
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;

	public static class DefaultCommandAttributeExtension
	{
		/// <summary>
		/// Discards the priority and returns true only when the command's type carries the
		/// attribute, or the wrapped command's type does for an IGenericCommandWrapper.
		/// </summary>
		public static bool IsDefaultCommand(this IViewModelCommand command)
		{
			int priority;
			return command.IsDefaultCommand(out priority);
		}

		public static bool IsDefaultCommand(this IViewModelCommand command, out int priority)
		{
			ClientKind clientKind;
			return command.IsDefaultCommand(out priority, out clientKind);
		}

		public static bool IsDefaultCommand(this IViewModelCommand command, out int priority, out ClientKind clientKind)
		{
			bool restictedForStrgOrShiftExecution;
			return command.IsDefaultCommand(out priority, out clientKind, out restictedForStrgOrShiftExecution);
		}

		/// <summary>
		/// All out values are set before the null check, so callers get int.MinValue, Client
		/// and false when the method returns false.
		/// </summary>
		public static bool IsDefaultCommand(this IViewModelCommand command, out int priority, out ClientKind clientKind, out bool restrictedForStrgOrShiftExecution)
		{
			priority = int.MinValue;
			clientKind = ClientKind.Client;
			restrictedForStrgOrShiftExecution = false;

			if (command == null)
			{
				throw new ArgumentNullException("command must not be null.");
			}

			// A wrapper is judged by the attribute on the wrapped command's type, so wrapping a
			// default command keeps it a default command.
			Type commandType = command is IGenericCommandWrapper genericCommandWrapper
				? genericCommandWrapper.WrappedCommand.GetType()
				: command.GetType();

			// Hits and misses are both cached by full type name, so a type without the attribute
			// is stored with null and reflection runs only once per name. If two threads race,
			// TryAdd leaves the first stored value in place.
			if (!_cmdDefaultCmdCache.TryGetValue(commandType.FullName, out var commandAttribure))
			{
				// Inherited attributes count, and only the first one returned is used.
				commandAttribure = (DefaultCommandAttribute)commandType.GetCustomAttributes(typeof(DefaultCommandAttribute), true).FirstOrDefault();
				_cmdDefaultCmdCache.TryAdd(commandType.FullName, commandAttribure);
			}

			if (commandAttribure == null)
			{
				return false;
			}

			priority = commandAttribure.Priority;
			clientKind = commandAttribure.ClientKind;
			restrictedForStrgOrShiftExecution = commandAttribure.RestrictedForStrgOrShiftExecution;
			return true;
		}

		public static IViewModelCommand GetDefaultCommand(this ViewModel viewModel, ClientKind clientKind = ClientKind.Client)
		{
			return viewModel.GetDefaultCommand(clientKind, false);
		}

		public static IViewModelCommand GetDefaultCommand(this ViewModel viewModel, ClientKind clientKind, bool ignoreShowGenericCommandsAttribute)
		{
			return viewModel.GetDefaultCommand(clientKind, ignoreShowGenericCommandsAttribute, false);
		}

		public static IViewModelCommand GetDefaultCommandAndCheckEqualContext(this ViewModel viewModel, ClientKind clientKind, bool ignoreShowGenericCommandsAttribute)
		{
			return viewModel.GetDefaultCommand(clientKind, ignoreShowGenericCommandsAttribute, true);
		}

		/// <summary>
		/// Returns null when no candidate passes. Context commands are checked against the view
		/// model's own entity id, and generic commands against their DevianceContextEntityId.
		/// Generic commands are scanned second and a tie replaces the current pick, so a generic
		/// command wins a tie with a context command.
		/// </summary>
		public static IViewModelCommand GetDefaultCommand(this ViewModel viewModel, ClientKind clientKind, bool ignoreShowGenericCommandsAttribute, bool checkEqualContext, bool areRedirectionKeysPressed = false)
		{
			IViewModelCommand defaultCommand = null;
			// Starting at 0 means a candidate with a negative priority can never be picked,
			// because 0 <= -1 is false.
			int currentDefaultCommandPriority = 0;

			// find default commands
			foreach (IViewModelCommand contextCommand in CommandService.GetViewModelCommands(viewModel).Values)
			{
				int commandPriority;
				if (!contextCommand.IsValidDefaultCommand(viewModel, clientKind, areRedirectionKeysPressed, out commandPriority))
				{
					continue;
				}

				if (!viewModel.EntityId.HasContextRequiredAccessKindToExecuteCommand(contextCommand))
				{
					continue;
				}

				contextCommand.TrySetAsDefaultCommand(commandPriority, ref currentDefaultCommandPriority, ref defaultCommand);
			}

			// find generic commands
			foreach (GenericViewModelCommand genericCommand in CommandService.GetGenericViewModelCommands(viewModel, ignoreShowGenericCommandsAttribute).OfType<GenericViewModelCommand>())
			{
				// When checkEqualContext is set, only generic commands whose IsEqualContext is
				// true take part; GetDefaultCommandAndCheckEqualContext is the entry point that
				// sets it.
				if (checkEqualContext && !genericCommand.IsEqualContext)
				{
					continue;
				}

				int genericCommandPriority;
				if (!genericCommand.IsValidDefaultCommand(viewModel, clientKind, areRedirectionKeysPressed, out genericCommandPriority))
				{
					continue;
				}

				if (!genericCommand.DevianceContextEntityId.HasContextRequiredAccessKindToExecuteCommand(genericCommand))
				{
					continue;
				}

				genericCommand.TrySetAsDefaultCommand(genericCommandPriority, ref currentDefaultCommandPriority, ref defaultCommand);
			}

			return defaultCommand;
		}

		public static void TrySetAsDefaultCommand(
			// ReSharper disable once SuggestBaseTypeForParameter
			this IViewModelCommand contextCommand,
			int contextCommandPriority,
			ref int currentDefaultCommandPriority,
			ref IViewModelCommand currentDefaultCommand)
		{
			// Less-or-equal makes the later of two equal priorities win. For example, priorities
			// 5, 5, 3 in that order leave the second 5 as the result, with 5 as the current
			// priority.
			if (currentDefaultCommandPriority <= contextCommandPriority)
			{
				currentDefaultCommandPriority = contextCommandPriority;
				currentDefaultCommand = contextCommand;
			}
		}

		private static bool IsValidDefaultCommand(
			// ReSharper disable once SuggestBaseTypeForParameter
			this IViewModelCommand commandToCheck,
			ViewModel viewModel,
			ClientKind expectedClientKind,
			bool areRedirectionKeysPressed,
			out int cmdPriority)
		{
			// Zero is what the caller receives for every rejected command; GetDefaultCommand skips
			// the command on false and does not read it.
			cmdPriority = 0;
			if (commandToCheck == null)
			{
				return false;
			}

			if (!commandToCheck.IsDefaultCommand(out cmdPriority, out ClientKind cmdClientKind, out bool restrictedForStrgOrShiftExecution))
			{
				return false;
			}

			// The client kind must match exactly; a command marked for another kind is not picked when a
			// specific kind is requested. Any accepts a command of every kind.
			if (expectedClientKind != ClientKind.Any && cmdClientKind != expectedClientKind)
			{
				return false;
			}

			// When redirection keys are pressed, restricted and unrestricted commands are both
			// accepted without further checks.
			if (areRedirectionKeysPressed)
			{
				return true;
			}

			if (!restrictedForStrgOrShiftExecution)
			{
				return true;
			}

			// Only a restricted command with no redirection keys pressed reaches this line.
			// Whether it is accepted is left to IsViewModelCommandRedirected, which is called with
			// false for the key flag.
			return commandToCheck.IsViewModelCommandRedirected(viewModel, areRedirectionKeysPressed, out var _);
		}

		/// <summary>
		/// Returns true for a null entity id and for NotDefined access, while a Read context
		/// rejects every command. For any other access kind, the command's required kind from
		/// CommandRequiredAccessRightAttribute decides. Read or NotDefined passes, and any other
		/// kind must be held by the entity id according to HasAccessKind.
		/// </summary>
		public static bool HasContextRequiredAccessKindToExecuteCommand(
			this EntityId commandContextEntityId,
			IViewModelCommand contextCommand)
		{
			if (commandContextEntityId != null)
			{
				RiaFramework.RiaAccessScopes.AccessKind elementAccessKindOfContextEntityId = commandContextEntityId.ElementAccessKind;
				switch (elementAccessKindOfContextEntityId)
				{
					case RiaFramework.RiaAccessScopes.AccessKind.NotDefined:
						break;

					case RiaFramework.RiaAccessScopes.AccessKind.Read:
						return false;

					default:
						var requiredAccessKind = CommandRequiredAccessRightAttribute.GetRequiredAccessKind(contextCommand);
						if (requiredAccessKind != RiaFramework.RiaAccessScopes.AccessKind.Read
							&& requiredAccessKind != RiaFramework.RiaAccessScopes.AccessKind.NotDefined
							&& !commandContextEntityId.HasAccessKind(requiredAccessKind)
							)
						{
							return false;
						}
						break;
				}
			}

			return true;
		}

		/// <summary>
		/// Keyed by full type name, shared across threads and never cleared, so entries last for
		/// the life of the process.
		/// </summary>
		private static readonly ConcurrentDictionary<string, DefaultCommandAttribute> _cmdDefaultCmdCache = new ConcurrentDictionary<string, DefaultCommandAttribute>();
	}


}
