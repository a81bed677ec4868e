using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaViewModel
{
	/// <summary>
	/// The CommandsAndHandlersAndExtensionsService handles everything related to the commands
	/// a client can execute and the registration of command handlers. It also registers extensions.
	/// It does it by reading the exported types of all assemblies in the applications AssemblyPath.
	/// </summary>
	public static class CommandsAndHandlersAndExtensionsService
	{
		/// <summary>
		/// This is the index of all commands you can execute, ViewModelCommandInfo.FullName (the same as
		/// the type's full name) is the key.
		/// </summary>
		private static readonly Dictionary<string, ViewModelCommandInfo> _viewModelCommandInfosByFullName;
		
		/// <summary>
		/// This is the index of all commands you can execute sorted by entity, the Key is the
		/// entity type's full name. This index exists separately because a command can be queried per entity, resulting in a lot
		/// of commands each time you check what a client should be allowed to execute.
		/// </summary>
		private static readonly Dictionary<string, IList<ViewModelCommandInfo>> _genericViewModelCommandInfosByEntityFullName;
		
		/// <summary>
		/// All ViewModelHandler's are stored here, Key is the type's full name.
		/// </summary>
		private static readonly Dictionary<string, ViewModelHandlerInfo> _viewModelHandlerInfosByFullName;

		/// <summary>
		/// List of all semantic events handled by the given ViewModelHandler.
		/// </summary>
		private static readonly Dictionary<string, IList<SemanticEvents>> _viewModelHandlerEventsByFullName;

		/// <summary>
		/// All ViewModelExtension's are stored here, Key is the type's full name.
		/// </summary>
		private static readonly Dictionary<string, ViewModelExtensionInfo> _viewModelExtensionInfosByFullName;
		
		/// <summary>
		/// All CustomViewModelCommandExtension's are stored here, Key is the type's full name.
		/// </summary>
		private static readonly Dictionary<string, CustomViewModelCommandExtensionInfo> _customViewModelCommandExtensionInfosByFullName;

		/// <summary>
		/// All generic CustomViewModelCommandExtension's are stored here, Key is the type's full name.
		/// </summary>
		private static readonly Dictionary<string, CustomViewModelCommandExtensionInfo> _customGenericViewModelCommandExtensionInfosByFullName;

		private static readonly object _viewModelCommandInfosByFullNameLockObject;
		private static readonly object _genericViewModelCommandInfosByEntityFullNameLockObject;
		private static readonly object _viewModelHandlerInfosByFullNameLockObject;
		private static readonly object _viewModelHandlerEventsByFullNameLockObject;
		private static readonly object _viewModelExtensionInfosByFullNameLockObject;
		private static readonly object _customViewModelCommandExtensionInfosByFullNameLockObject;
		private static readonly object _customGenericViewModelCommandExtensionInfosByFullNameLockObject;

		static CommandsAndHandlersAndExtensionsService()
		{
			_viewModelCommandInfosByFullName = new Dictionary<string, ViewModelCommandInfo>();
			_genericViewModelCommandInfosByEntityFullName = new Dictionary<string, IList<ViewModelCommandInfo>>();
			_viewModelHandlerInfosByFullName = new Dictionary<string, ViewModelHandlerInfo>();
			_viewModelHandlerEventsByFullName = new Dictionary<string, IList<SemanticEvents>>();
			_viewModelExtensionInfosByFullName = new Dictionary<string, ViewModelExtensionInfo>();
			_customViewModelCommandExtensionInfosByFullName = new Dictionary<string, CustomViewModelCommandExtensionInfo>();
			_customGenericViewModelCommandExtensionInfosByFullName = new Dictionary<string, CustomViewModelCommandExtensionInfo>();
			_viewModelCommandInfosByFullNameLockObject = new object();
			_genericViewModelCommandInfosByEntityFullNameLockObject = new object();
			_viewModelHandlerInfosByFullNameLockObject = new object();
			_viewModelHandlerEventsByFullNameLockObject = new object();
			_viewModelExtensionInfosByFullNameLockObject = new object();
			_customViewModelCommandExtensionInfosByFullNameLockObject = new object();
			_customGenericViewModelCommandExtensionInfosByFullNameLockObject = new object();
			// Init runs after every dictionary and lock object has been created, because
			// registration writes into them. An exception thrown here makes the whole type
			// unusable.
			Init();
		}

		/// <summary>
		/// Empty on purpose. Calling it triggers the static constructor, so the assembly scan runs
		/// at a point the caller chooses rather than on first use.
		/// </summary>
		public static void ForceInitialize() { }

		/// <summary>
		/// This just reads the exported types of the application. It starts with getting the exported
		/// types, this is followed by separating commands, handlers and extensions by interface type.
		/// </summary>
		private static void Init()
		{
			// Only non-abstract exported classes assignable to one of these five base types are
			// returned. The search options decide which folders are scanned for assemblies.
			var exportedTypes = AssemblyReader.GetExportedNonAbstractClasses(new[]
			{
				typeof(IViewModelCommand),
				typeof(BaseSemanticStateMachine),
				typeof(IViewModelExtension),
				typeof(IDynamicViewModelCommandExtension),
				typeof(IGenericDynamicViewModelCommandExtension)
			},
			new[]
			{
				AssemblySearchOption.ApplicationDirectory,					// Searches the application's startup location. 
				AssemblySearchOption.CoreComponentDirectories,						// Searches the assemblies in the resource/assemblies folder inside the core.
				AssemblySearchOption.ApplicationSubDirectories	// Searches all assemblies in the additional search paths configured via the application.config.
			});

			// Add the commands, extensions and handlers for the processes to be executed.
			AddViewModelCommandsAndHandlersAndExtensions(exportedTypes);
		}

		/// <summary>
		/// Adds the provided domain command types to the list of commands.
		/// </summary>
		/// <param name="typeInfos">One or more command types that should be added.</param>
		private static void AddViewModelCommandsAndHandlersAndExtensions(IEnumerable<TypeInfo> typeInfos)
		{
			foreach (TypeInfo typeInfo in typeInfos)
			{
				// Sort all commands to the right collection(s)
				// --------------------
				if (typeInfo.Type.IsGenericType == false && typeof(IViewModelCommand).IsAssignableFrom(typeInfo.Type))
				{
					try
					{
						var commandInfo = new ViewModelCommandInfo(typeInfo);
						// Invisible commands are not registered at all, so name lookups never find
						// them.
						if (commandInfo.IsVisible)
						{
							lock (_viewModelCommandInfosByFullNameLockObject)
							{
								// The indexer, rather than Add, lets a later type with the same
								// full name replace an earlier one instead of throwing.
								_viewModelCommandInfosByFullName[typeInfo.Type.FullName] = commandInfo;
							}

							// Non-generic commands stop here. Only generic ones are also indexed
							// per entity type.
							if (!commandInfo.IsGeneric)
							{
								continue;
							}

							var genericeCommandForEntityTypeAttributes = GenericeCommandForEntityTypeAttribute.GetFromType(typeInfo.Type);
							lock (_genericViewModelCommandInfosByEntityFullNameLockObject)
							{
								// A generic command is added to the list of every entity type
								// named by its attributes. With no attributes it ends up in no
								// per-entity list.
								foreach (var genericeCommandForEntityTypeAttribute in genericeCommandForEntityTypeAttributes)
								{
									if (!_genericViewModelCommandInfosByEntityFullName.TryGetValue(genericeCommandForEntityTypeAttribute.EntityTypeFullName, out var listToAddTo))
									{
										listToAddTo = new List<ViewModelCommandInfo>();
										_genericViewModelCommandInfosByEntityFullName.Add(genericeCommandForEntityTypeAttribute.EntityTypeFullName, listToAddTo);
									}

									listToAddTo.Add(commandInfo);
								}
							}
						}
					}
					catch (Exception ex)
					{
						Trace.TraceError($"Register of viewModel command \"{typeInfo.Type.FullName}\" failed.\n{ex.Message}");
					}
				}


				if (typeInfo.Type.IsGenericType == false && typeof(BaseSemanticStateMachine).IsAssignableFrom(typeInfo.Type))
				{
					AddViewModelHandlerInfo(typeInfo);
					AddViewModelHandlerEventsInfo(typeInfo.Type);
				}

				if (typeInfo.Type.IsGenericType == false && typeof(IViewModelExtension).IsAssignableFrom(typeInfo.Type))
				{
					try
					{
						var extensionInfo = new ViewModelExtensionInfo(typeInfo);
						lock (_viewModelExtensionInfosByFullNameLockObject)
						{
							_viewModelExtensionInfosByFullName[typeInfo.Type.FullName] = extensionInfo;
						}
					}
					catch (Exception ex)
					{
						Trace.TraceError($"Register of viewModel extension \"{typeInfo.Type.FullName}\" failed.\n{ex.Message}");
					}
				}

				if (typeInfo.Type.IsGenericType == false && typeof(IDynamicViewModelCommandExtension).IsAssignableFrom(typeInfo.Type))
				{
					try
					{
						var extensionInfo = new CustomViewModelCommandExtensionInfo(typeInfo);
						lock (_customViewModelCommandExtensionInfosByFullNameLockObject)
						{
							_customViewModelCommandExtensionInfosByFullName[typeInfo.Type.FullName] = extensionInfo;
						}
					}
					catch (Exception ex)
					{
						Trace.TraceError($"Register of custom viewModel command extension \"{typeInfo.Type.FullName}\" failed.\n{ex.Message}");
					}
				}

				if (typeInfo.Type.IsGenericType == false && typeof(IGenericDynamicViewModelCommandExtension).IsAssignableFrom(typeInfo.Type))
				{
					try
					{
						var extensionInfo = new CustomViewModelCommandExtensionInfo(typeInfo);
						lock (_customGenericViewModelCommandExtensionInfosByFullNameLockObject)
						{
							_customGenericViewModelCommandExtensionInfosByFullName[typeInfo.Type.FullName] = extensionInfo;
						}
					}
					catch (Exception ex)
					{
						Trace.TraceError($"Register of custom viewModel command extension \"{typeInfo.Type.FullName}\" failed.\n{ex.Message}");
					}
				}
			}
		}

		private static void AddViewModelHandlerInfo(TypeInfo typeInfo)
		{
			if (typeInfo?.Type?.FullName == null)
				return;

			try
			{
				var info = new ViewModelHandlerInfo(typeInfo);
				lock (_viewModelHandlerInfosByFullNameLockObject)
				{
					_viewModelHandlerInfosByFullName[typeInfo.Type.FullName] = info;
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError("Register of viewModel handler \"" + typeInfo.Type.FullName + "\" failed.\n" + ex.Message);
			}
		}

		private static void AddViewModelHandlerEventsInfo(Type viewModelHandlerType)
		{
			string fullname = viewModelHandlerType?.FullName;
			if (fullname == null)
				return;

			try
			{
				lock (_viewModelHandlerEventsByFullNameLockObject)
				{
					// Events are collected once at registration. GetViewModelHandlerSemanticEvents
					// fills this lazily for types not scanned here.
					_viewModelHandlerEventsByFullName[fullname] = CollectViewModelHandlerSemanticEvents(viewModelHandlerType);
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError("Register of viewModel handler events for \"" + fullname + "\" failed.\n" + ex.Message);
			}
		}

		private static IList<SemanticEvents> CollectViewModelHandlerSemanticEvents(Type type)
		{
			IList<SemanticEvents> handlerEvents = new List<SemanticEvents>();
			var methods = type.GetMethods();
			// Only public methods are scanned. An event listed by several methods appears once per
			// method, so duplicates are possible.
			if (methods.Length <= 0)
				return handlerEvents;

			foreach (var method in methods)
			{
				var attrib = Attribute.GetCustomAttribute(method, typeof(SemanticEventHandlerAttribute)) as SemanticEventHandlerAttribute;
				if (attrib == null)
					continue;

				foreach (var semEvent in attrib.Events)
				{
					handlerEvents.Add(semEvent);
				}
			}

			return handlerEvents;
		}

		public static IEnumerable<SemanticEvents> GetViewModelHandlerSemanticEvents(this Type handlerType)
		{
			IList<SemanticEvents> events = new List<SemanticEvents>();
			string fullName = handlerType?.FullName;
			if (fullName == null)
				return events;

			lock (_viewModelHandlerEventsByFullNameLockObject)
			{
				// On a miss the events are computed and cached under the lock, so later calls for
				// the same type reuse the same list.
				if (!_viewModelHandlerEventsByFullName.TryGetValue(fullName, out events))
				{
					events = CollectViewModelHandlerSemanticEvents(handlerType);
					_viewModelHandlerEventsByFullName[fullName] = events;
				}
			}

			return events;
		}

		/// <summary>
		/// Check whether the viewModelCommand with a specified name exists.
		/// </summary>
		/// <param name="name">The name of a viewModelCommand.</param>
		/// <returns>Returns true if the viewModelCommand exists, otherwise returns false.</returns>
		internal static bool CheckCommandExists(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name must not be null or empty.");
			}

			// Matching is by CommandName, not by the dictionary key, and is case-sensitive. A null
			// or empty name throws instead of returning false.
			return _viewModelCommandInfosByFullName.Values.Any(info => info.CommandName.Equals(name));
		}

		/// <summary>
		/// Returns an IViewModelCommand instance from the found _viewModelCommandsByFullName with name specified.
		/// </summary>
		/// <param name="name">Name is specified in the viewModelCommand DataPackage.</param>
		/// <returns>Returns an IViewModelCommand if viewModelCommand with name exists, otherwise returns null.</returns>
		internal static IViewModelCommand GetViewModelCommand(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name must not be null or empty.");
			}

			// Returns a new instance of the first command whose name matches. Enumeration order
			// decides which one when several share a name, and no session filter is applied.
			foreach (ViewModelCommandInfo commandInfo in _viewModelCommandInfosByFullName.Values)
			{
				if (commandInfo.CommandName.Equals(name))
				{
					return commandInfo.GetNewCommandInstance();
				}
			}

			return null;
		}

		internal static IEnumerable<IViewModelCommand> GetViewModelCommands(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("name must not be null or empty.");
			}

			var ret = new List<IViewModelCommand>();
			foreach (ViewModelCommandInfo commandInfo in _viewModelCommandInfosByFullName.Values)
			{
				if (commandInfo.CommandName != name)
				{
					continue;
				}

				// Like IsValidRegisteredCommand, this filter lets core components through on their
				// own. Other component commands are returned only if the session lists that
				// component, or if there is no session.
				if (ViewModelService.SessionInfo == null || string.IsNullOrEmpty(commandInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(commandInfo.ComponentRelativePath) || ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(commandInfo.ComponentRelativePath))
				{
					ret.Add(commandInfo.GetNewCommandInstance());
				}
			}

			return ret;
		}

		/// <summary>
		/// Returns all Commands that should be found on this specific ViewModel.
		/// </summary>
		/// <param name="viewModel">The viewModel</param>
		/// <param name="predicate">only commands which match the predicate will be returned</param>
		/// <returns>List of all found commands</returns>
		public static Dictionary<string, IViewModelCommand> GetAllAvailableViewModelCommands(ViewModel viewModel, Func<IViewModelCommand, bool> predicate)
		{
			if (viewModel == null)
			{
				throw new ArgumentNullException(nameof(viewModel));
			}

			List<IViewModelCommand> listedCommands = new List<IViewModelCommand>();
			Dictionary<string, IViewModelCommand> retVal = new Dictionary<string, IViewModelCommand>(StringComparer.OrdinalIgnoreCase);

			IEnumerable<ViewModelCommandInfo> commandInfos;
			// The lock covers only reading the Values reference, not the enumeration below. Every
			// write happens during type initialisation, before any caller can reach these methods.
			lock (_viewModelCommandInfosByFullNameLockObject)
			{
				// ReSharper disable once InconsistentlySynchronizedField
				commandInfos = _viewModelCommandInfosByFullName.Values;
			}

			// Generic commands are skipped here. They are listed through
			// GetGenericViewModelCommands, which creates one instance per valid entity.
			foreach (ViewModelCommandInfo commandInfo in commandInfos.Where(ci => !ci.IsGeneric))
			{
				// Applicability is checked on the info before instantiating, because creating
				// command instances can be expensive.
				if (!commandInfo.IsValidCommandForViewModel(viewModel))
				{
					continue;
				}

				// Only create instance if this is a valid command for the given ViewModel because commands are often heavyweight.
				// By first analysing the applicabilty of the command we limit the creation of heavy command instances to a minimum.
				IViewModelCommand command = commandInfo.GetNewCommandInstance();
				
				// A null predicate accepts every command that is valid for the view model.
				if (predicate == null || predicate.Invoke(command))
				{
					listedCommands.Add(command);
				}
			}

			listedCommands.Sort(new ViewModelCommandComparer());
			// After sorting, the first command with a given name wins and later ones are only
			// traced. Sort order therefore decides which duplicate survives. The keys ignore case,
			// so "Save" and "save" count as the same name.
			foreach (IViewModelCommand command in listedCommands)
			{
				if (!retVal.ContainsKey(command.Name))
				{
					retVal.Add(command.Name, command);
				}
				else
				{
					Trace.TraceWarning("Duplicate ViewModelCommand name: {0}.", command.Name);
				}
			}

			return retVal;
		}


		/// <summary>
		/// Returns all Commands that should be found on this specific ViewModel.
		/// </summary>
		/// <param name="viewModel">The viewModel</param>
		/// <returns>List of all found commands</returns>
		public static Dictionary<string, IViewModelCommand> GetViewModelCommands(ViewModel viewModel)
		{
			if (viewModel == null)
			{
				throw new ArgumentNullException(nameof(viewModel));
			}

			var listedCommands = new List<IViewModelCommand>();
			// ReSharper disable all InconsistentlySynchronizedField
			var retVal = new Dictionary<string, IViewModelCommand>(StringComparer.OrdinalIgnoreCase);
			
			IEnumerable<ViewModelCommandInfo> commandInfos;
			lock (_viewModelCommandInfosByFullNameLockObject)
			{
				commandInfos = _viewModelCommandInfosByFullName.Values;
			}

			foreach (ViewModelCommandInfo commandInfo in commandInfos)
			{
				if (commandInfo.IsGeneric || !IsValidRegisteredCommand(commandInfo) || commandInfo.IsValidCommandForViewModel(viewModel) == false)
					continue;

				IViewModelCommand command = commandInfo.GetNewCommandInstance();

				listedCommands.Add(command);
			}

			listedCommands.Sort(new ViewModelCommandComparer());
			foreach (IViewModelCommand command in listedCommands)
			{
				if (!retVal.ContainsKey(command.Name))
				{
					retVal.Add(command.Name, command);
				}
				else
				{
					Trace.TraceWarning("Duplicate ViewModelCommand name: {0}.", command.Name);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Returns all generic Commands that should be found on this specific ViewModel.
		/// </summary>
		/// <remarks>
		/// This does not inlcude commands from viewModels related to the viewmodel
		/// because a viewmodel can not know directly about a related viewmodel
		/// and it should not know why it should be able to do generic commands relating to this related viewmodel .
		/// This leads to an unstable and unmaintainable architecture.
		/// Restrict commands to patterns only working on the model this viewmodel is built on.
		/// </remarks>
		/// <param name="viewModel">The viewModel</param>
		/// <returns>List of all found commands</returns>
		public static IEnumerable<IViewModelCommand> GetGenericViewModelCommands(ViewModel viewModel)
		{
			if (viewModel == null)
			{
				throw new ArgumentNullException(nameof(viewModel));
			}
			var listedCommands = new List<IViewModelCommand>();

			IEnumerable<ViewModelCommandInfo> commandInfos;
			lock (_viewModelCommandInfosByFullNameLockObject)
			{
				commandInfos = _viewModelCommandInfosByFullName.Values;
			}
			foreach (ViewModelCommandInfo commandInfo in commandInfos)
			{
				if (commandInfo.IsGeneric == false || IsValidRegisteredCommand(commandInfo) == false || commandInfo.IsValidGenericCommandForViewModel(viewModel, out var validEntityIds) == false)
					continue;

				// A generic command yields one fresh instance per valid entity id, so one command
				// type can appear several times. The result is a list rather than a dictionary, so
				// these same-named entries are not deduplicated.
				foreach (var validEntityId in validEntityIds)
				{
					IViewModelCommand command = commandInfo.GetNewCommandInstance();

					// ReSharper disable once SuspiciousTypeConversion.Global
					if (command is IGenericViewModelCommand genericCommand)
					{
						// Only commands implementing IGenericViewModelCommand receive their entity
						// context. Other instances are added without it.
						genericCommand.SetDevianceContextEntityId(viewModel, validEntityId);
					}

					listedCommands.Add(command);
				}
			}

			listedCommands.Sort(new ViewModelCommandComparer());

			return listedCommands;
		}


		/// <summary>
		/// Returns all generic Commands that meet the given requirements.
		/// </summary>
		/// <param name="predicate">only commands which match the predicate will be returned</param>
		public static Dictionary<string, IViewModelCommand> GetGenericViewModelCommands(Func<IViewModelCommand, bool> predicate)
		{
			var listedCommands = new List<IViewModelCommand>();

			IEnumerable<ViewModelCommandInfo> commandInfos;
			// ReSharper disable all InconsistentlySynchronizedField
			lock (_viewModelCommandInfosByFullNameLockObject)
			{
				commandInfos = _viewModelCommandInfosByFullName.Values;
			}

			foreach (ViewModelCommandInfo commandInfo in commandInfos)
			{
				if (commandInfo.IsGeneric == false || IsValidRegisteredCommand(commandInfo) == false)
					continue;
				
				IViewModelCommand command = commandInfo.GetNewCommandInstance();
				// Generic commands that do not implement IGenericViewModelCommand are dropped
				// before the predicate sees them.
				if (command is IGenericViewModelCommand)
				{
					if (predicate == null || predicate(command))
						listedCommands.Add(command);
				}

			}

			listedCommands.Sort(new ViewModelCommandComparer());

			var retVal = new Dictionary<string, IViewModelCommand>(StringComparer.OrdinalIgnoreCase);
			foreach (IViewModelCommand command in listedCommands)
			{
				if (!retVal.ContainsKey(command.Name))
				{
					retVal.Add(command.Name, command);
				}
				else
				{
					Trace.TraceWarning("Duplicate ViewModelCommand name: {0}.", command.Name);
				}
			}

			return retVal;
		}


		/// <summary>
		/// Returns all Commands that match the provided entity.
		/// Only supports deviance free search.
		/// </summary>
		/// <returns>List of all found commands</returns>
		public static IEnumerable<ViewModelCommandInfo> GetGenericViewModelCommandInfos(string entityTypeId)
		{
			// Fast exit.
			if (string.IsNullOrEmpty(entityTypeId))
				return Enumerable.Empty<ViewModelCommandInfo>();

			var retVal = new List<ViewModelCommandInfo>();

			IList<ViewModelCommandInfo> commandInfos;
			lock (_genericViewModelCommandInfosByEntityFullNameLockObject)
			{
				// ReSharper disable once InconsistentlySynchronizedField
				if (!_genericViewModelCommandInfosByEntityFullName.TryGetValue(entityTypeId, out commandInfos))
				{
					return retVal;
				}
			}
			foreach (var commandInfo in commandInfos)
			{
				// Entries in this index were registered as generic, so the IsGeneric test only
				// re-checks that. The real filter is the session component check.
				if (commandInfo.IsGeneric == false || IsValidRegisteredCommand(commandInfo) == false)
					continue;

				retVal.Add(commandInfo);
			}

			return retVal;
		}
		
		/// <summary>
		/// Returns all commands 
		/// </summary>
		/// <returns>List of all found commands</returns>
		public static IEnumerable<ViewModelCommandInfo> GetAllCommandInfos()
		{
			// Iterator method. Nothing below runs, and the session filter is not applied, until
			// the caller enumerates the result. The result therefore reflects the session at that
			// moment, not at the call.
			IEnumerable<ViewModelCommandInfo> commandInfos;
			lock (_viewModelCommandInfosByFullNameLockObject)
			{
				commandInfos = _viewModelCommandInfosByFullName.Values;
			}

			foreach (ViewModelCommandInfo commandInfo in commandInfos)
			{
				if (IsValidRegisteredCommand(commandInfo))
					yield return commandInfo;
			}
		}
		
		/// <summary>
		/// A command passes when there is no session, when it has no component path, when it
		/// belongs to a core component, or when the session has its component installed. Only the
		/// last case depends on the session.
		/// </summary>
		private static bool IsValidRegisteredCommand(ViewModelCommandInfo viewModelCommandInfo)
		{
			if (ViewModelService.SessionInfo == null)
				return true;

			if (viewModelCommandInfo.HasComponentRelativePath == false)
				return true;

			if (AssemblyReader.IsCoreComponent(viewModelCommandInfo.ComponentRelativePath) )
				return true;

			return ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(viewModelCommandInfo.ComponentRelativePath);
		}

		/// <summary>
		/// Gets the view model handlers. As this might be just a Dictionary.Values Enumeration, then the
		/// important/basic fact is that the return type is enumerable.
		/// </summary>
		/// <returns category="get">Returns all handler instances of the actual program</returns>
		internal static IEnumerable<BaseSemanticStateMachine> GetViewModelHandlers()
		{
			var retVal = new List<BaseSemanticStateMachine>();
			IEnumerable<ViewModelHandlerInfo> handlerInfos;
			// This takes the command dictionary's lock, not the handler lock, while reading the
			// handler dictionary.
			lock (_viewModelCommandInfosByFullNameLockObject)
			{
				handlerInfos = _viewModelHandlerInfosByFullName.Values;
			}

			foreach (var handlerInfo in handlerInfos)
			{
				if (ViewModelService.SessionInfo == null || string.IsNullOrEmpty(handlerInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(handlerInfo.ComponentRelativePath) || ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(handlerInfo.ComponentRelativePath))
				{
					retVal.Add(handlerInfo.GetNewHandlerInstance());
				}
			}

			return retVal;
		}

		/// <summary>
		/// Gets all extensions
		/// </summary>
		/// <returns>List of all found extensions</returns>
		internal static IEnumerable<IViewModelExtension> GetViewModelExtensions()
		{
			var retVal = new List<IViewModelExtension>();
			IEnumerable<ViewModelExtensionInfo> extensionInfos;
			lock (_viewModelExtensionInfosByFullNameLockObject)
			{
				extensionInfos = _viewModelExtensionInfosByFullName.Values;
			}
			foreach (var extensionInfo in extensionInfos)
			{
				if (ViewModelService.SessionInfo == null || string.IsNullOrEmpty(extensionInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(extensionInfo.ComponentRelativePath) || ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(extensionInfo.ComponentRelativePath))
				{
					retVal.Add(extensionInfo.GetNewViewModelExtensionInstance());
				}
			}

			return retVal;
		}

		/// <summary>
		/// Gets all extensions for dynamic viewmodel commands
		/// </summary>
		/// <returns>List of all found extensions</returns>
		internal static IEnumerable<IDynamicViewModelCommandExtension> GetDynamicViewModelCommandExtensions()
		{
			var retVal = new List<IDynamicViewModelCommandExtension>();
			IEnumerable<CustomViewModelCommandExtensionInfo> extensionInfos;
			lock (_customViewModelCommandExtensionInfosByFullNameLockObject)
			{
				extensionInfos = _customViewModelCommandExtensionInfosByFullName.Values;
			}
			foreach (var extensionInfo in extensionInfos)
			{
				if (ViewModelService.SessionInfo == null || string.IsNullOrEmpty(extensionInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(extensionInfo.ComponentRelativePath) || ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(extensionInfo.ComponentRelativePath))
				{
					retVal.Add(extensionInfo.GetNewDynamicViewModelCommandExtensionInstance());
				}
			}

			return retVal;
		}

		/// <summary>
		/// Gets all extensions for dynamic viewmodel commands
		/// </summary>
		/// <returns>List of all found extensions</returns>
		internal static IEnumerable<IGenericDynamicViewModelCommandExtension> GetGenericDynamicViewModelCommandExtensions()
		{
			var retVal = new List<IGenericDynamicViewModelCommandExtension>();
			IEnumerable<CustomViewModelCommandExtensionInfo> extensionInfos;
			lock (_customGenericViewModelCommandExtensionInfosByFullNameLockObject)
			{
				extensionInfos = _customGenericViewModelCommandExtensionInfosByFullName.Values;
			}
			foreach (var extensionInfo in extensionInfos)
			{
				if (ViewModelService.SessionInfo == null || string.IsNullOrEmpty(extensionInfo.ComponentRelativePath) || AssemblyReader.IsCoreComponent(extensionInfo.ComponentRelativePath) || ViewModelService.SessionInfo.ComponentRegistries.Components.ContainsKey(extensionInfo.ComponentRelativePath))
				{
					retVal.Add(extensionInfo.GetNewGenericDynamicViewModelCommandExtensionInstance());
				}
			}

			return retVal;
		}


		/// <summary>
		/// Deprecated since 2.3.0a.385
		/// Use IsCommandAvailableInCurrentSessionContext(bool hasCommandSessionContextIndependentAttribute, EntityId contextEntityId) instead
		/// </summary>
		public static bool IsCommandAvailableInCurrentSessionContext(IViewModelCommand command, EntityId contextEntityId)
		{
			// A command type marked IsSessionContextIndependentAttribute is available whatever the
			// entity's context. It is checked by reflection on the runtime type.
			if (IsEntityInCurrentSessionContext(contextEntityId)
			    || Attribute.IsDefined(command.GetType(), typeof(IsSessionContextIndependentAttribute)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Replacement for IsCommandAvailableInCurrentSessionContext(IViewModelCommand command, EntityId contextEntityId) because EntityId can not be resolved correcly without loss of
		/// information
		/// </summary>
		public static bool IsCommandAvailableInCurrentSessionContext(bool hasCommandSessionContextIndependentAttribute, EntityId contextEntityId)
		{
			// The non-short-circuit | means the context check always runs, even when the attribute
			// flag is already true. The result is the same as with ||.
			if (IsEntityInCurrentSessionContext(contextEntityId) | hasCommandSessionContextIndependentAttribute)
			{
				return true;
			}
			return false;
		}

		public static bool IsEntityInCurrentSessionContext(this EntityId contextEntityId)
		{
			return IsEntityInCurrentSessionContext(contextEntityId, true);
		}

		/// <summary>
		/// Checks if entity is available in session context
		/// Should never change behavior for existing software.
		/// If context is unknown in any context unknown object will be allowed.
		/// </summary>
		public static bool IsEntityInCurrentSessionContext(EntityId contextEntityId, bool allowDifferentContextIfEntityIsProjectOrOrganization)
		{
			return IsEntityInCurrentSessionContext(contextEntityId, allowDifferentContextIfEntityIsProjectOrOrganization, false);
		}

		/// <summary>
		/// Checks if entity is available in session context
		/// </summary>
		public static bool IsEntityInCurrentSessionContext(EntityId contextEntityId, bool allowDifferentContextIfEntityIsProjectOrOrganization, bool allowNoCurrentContext)
		{
			// A null id, a ContextId of 0 or no session all count as "in context". Anything
			// without a known context is allowed rather than rejected.
			if (contextEntityId == null || contextEntityId.ContextId == 0 || ViewModelService.SessionInfo == null)
			{
				return true;
			}

			var sessionContextId = ViewModelService.SessionInfo.GetContextId();
			// A session context of 0 passes only when allowNoCurrentContext is true. The last
			// clause accepts an entity whose Id string equals its own ContextId, for example Id
			// "42" with ContextId 42. It is then allowed even if the session is in another
			// context.
			if ((sessionContextId == 0 && allowNoCurrentContext) ||
			    (sessionContextId == contextEntityId.ContextId) ||
			    (allowDifferentContextIfEntityIsProjectOrOrganization &&
			     string.Equals(contextEntityId.Id, contextEntityId.ContextId.ToString(), StringComparison.Ordinal)))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gives the id of the context that holds the current session context (a project's
		/// organization), or 0. Set by the client's workspace service.
		/// </summary>
		public static Func<long> ContextParentIdProvider { get; set; }

		public static bool IsEntityInCurrentSessionContext(long contextId, bool allowDifferentContextIfEntityIsProjectOrOrganization = true, bool forceIncludeContextParent = false)
		{
			// This overload ignores allowDifferentContextIfEntityIsProjectOrOrganization. It
			// checks for zero, a missing session and an exact match, and with
			// forceIncludeContextParent also for the context that holds the session context.
			if (contextId == 0 || ViewModelService.SessionInfo == null || contextId == ViewModelService.SessionInfo.GetContextId())
			{
				return true;
			}
			if (forceIncludeContextParent && ViewModelService.SessionInfo.GetContextId() != 0 && ContextParentIdProvider != null && contextId == ContextParentIdProvider())
			{
				return true;
			}
			return false;
		}

		private class ViewModelCommandComparer : IComparer<IViewModelCommand>
		{
			/// <summary>
			/// Compares two commands. Currently the commands are compared by their respective display position and alphabetical.
			/// </summary>
			/// <returns>-1 if x is 'lower' than Y, 0 if x is equal to y and 1 if x is 'higher' than Y.</returns>
			public int Compare(IViewModelCommand x, IViewModelCommand y)
			{
				var xPosition = CommandPositionAttribute.GetPosition(x);
				var yPosition = CommandPositionAttribute.GetPosition(y);

				int result = 0;

				if (xPosition < yPosition)
				{
					result = -1;
				}
				else if (xPosition > yPosition)
				{
					result = 1;
				}
				else
				{
					// Equal positions fall back to a case-insensitive name order. This matches the
					// OrdinalIgnoreCase keys used by the callers, so names that differ only in
					// case sort next to each other.
					result = StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name);
					if (result == 0)
					{
						// sort commands by name, knowing full context comes before contextless command
						var xGenericViewModelCommand = x as GenericViewModelCommand;
						var yGenericViewModelCommand = y as GenericViewModelCommand;
						// The context tie-break applies only when both commands are
						// GenericViewModelCommand and their IsEqualContext flags differ. In every
						// other case the result stays 0, and List.Sort is unstable, so the
						// relative order of such ties is not fixed.
						if (xGenericViewModelCommand != null && yGenericViewModelCommand != null && xGenericViewModelCommand.IsEqualContext != yGenericViewModelCommand.IsEqualContext)
						{
							// The command with IsEqualContext true sorts first. The duplicate-name
							// filter that follows a sort keeps the first entry, so that command is
							// the one kept.
							result = xGenericViewModelCommand.IsEqualContext ? -1 : 1;
						}
					}
				}

				return result;
			}
		}
	}
}
