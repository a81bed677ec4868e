/*
 * Builds a registry of configurable commands once, keyed by each command's type full name, and
 * answers lookups and listings from it. The static constructor fills the dictionary from
 * CommandsAndHandlersAndExtensionsService before any member runs. The TryGet overloads and
 * GetAvailableConfigurableCommands read that dictionary and pair each command with a localized
 * name and the entity types named by its GenericeCommandForEntityTypeAttribute. The five dynamic
 * listings for forms, hierarchical queries, document templates, extensions and AI assistants
 * bypass the dictionary. Each passes a local builder to one generic helper, which asks every
 * matching extension for its dynamic commands in the given view model and devianceEntityId
 * context.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	public static class ConfigurableCommandFactory
    {
        /// <summary>
        /// Passed as the second argument to every EntityId built by the dynamic command builders
        /// below.
        /// </summary>
        private const string ElementTypeFullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

        private static readonly Dictionary<string, IConfigurableCommand> _configurableCommandsByFullName = new Dictionary<string, IConfigurableCommand>();

        static ConfigurableCommandFactory()
        {
            // Only commands that are IConfigurableCommand pass the filter. The dictionary is keyed
            // by runtime type full name, so two commands of the same type make ToDictionary throw,
            // and that surfaces as a TypeInitializationException on first use of the class.
            _configurableCommandsByFullName = CommandsAndHandlersAndExtensionsService.GetGenericViewModelCommands(cmd => cmd is IConfigurableCommand)
                                                                                      .Values
                                                                                      .OfType<IConfigurableCommand>()
                                                                                      .ToList()
                                                                                      .ToDictionary(cmd => cmd.GetType().FullName, cmd => cmd);
        }

        /// <summary>
        /// Looks up a command by type full name and wraps it with its localized name and valid
        /// entity type names; returns false with a null info for a null, empty or unknown name.
        /// </summary>
        public static bool TryGetConfigurableCommand(string configurableCommandFullName, out ConfigurableCommandInfo configurableCommandInfo)
        {
            configurableCommandInfo = null;
            if (string.IsNullOrEmpty(configurableCommandFullName))
            {
                return false;
            }

            if (!_configurableCommandsByFullName.TryGetValue(configurableCommandFullName, out IConfigurableCommand configurableCommand))
            {
                return false;
            }

            // A command without any entity type attribute gets an empty ValidEntityTypes list
            // here, whereas GetAvailableConfigurableCommands leaves such commands out.
            IList<GenericeCommandForEntityTypeAttribute> validEntityTypesAttributes = GetGenericCommandForEntityTypeAttributes(configurableCommand);

            // The prefixed key is tried first; when that localizes to null or empty, the command's
            // type full name is localized instead, with the second argument set to true.
            string commandLocalization = LocalizationService.Localize($"IConfigurableCommand_{configurableCommand}", false);
            if (string.IsNullOrEmpty(commandLocalization))
            {
                commandLocalization = LocalizationService.Localize(configurableCommand.GetType().FullName, true);
            }

            // ValidEntityTypes keeps the attribute order and any repeated names.
            configurableCommandInfo = new ConfigurableCommandInfo
            {
                LocalizedCommandName = commandLocalization,
                ConfigurableCommand = configurableCommand,
                ValidEntityTypes = validEntityTypesAttributes.Select(attr => attr.EntityTypeFullName).ToList()
            };

            return true;
        }

        /// <summary>
        /// Returns the bare command; the out value is null whenever false is returned.
        /// </summary>
        public static bool TryGetConfigurableCommand(string configurableCommandFullName, out IConfigurableCommand configurableCommand)
        {
            if (string.IsNullOrEmpty(configurableCommandFullName))
            {
                configurableCommand = null;
                return false;
            }

            return _configurableCommandsByFullName.TryGetValue(configurableCommandFullName, out configurableCommand);
        }

        /// <summary>
        /// Typed variant that also returns false when the name is found but the command is not a
        /// TConfigurableCommand.
        /// </summary>
        public static bool TryGetConfigurableCommand<TConfigurableCommand>(string configurableCommandFullName, out TConfigurableCommand configurableCommand)
            where TConfigurableCommand : class, IConfigurableCommand
        {
            if (string.IsNullOrEmpty(configurableCommandFullName))
            {
                configurableCommand = null;
                return false;
            }

            // The lookup result is not checked. On a miss the out value is null, and the as-cast
            // below turns both a miss and a wrong type into null, so the method returns false.
            _configurableCommandsByFullName.TryGetValue(configurableCommandFullName, out IConfigurableCommand commandExtension);
            configurableCommand = commandExtension as TConfigurableCommand;
            return configurableCommand != null;
        }

        public static IEnumerable<IConfigurableCommand> GetAvailableConfigurableCommandsList()
        {
            // Returns the dictionary's live value collection, not a copy.
            return _configurableCommandsByFullName.Values;
        }

        /// <summary>
        /// Lists the commands that have a non-empty localization and name entityTypeFullName in one
        /// of their entity type attributes, keyed by command type full name.
        /// </summary>
        public static Dictionary<string, ConfigurableCommandInfo> GetAvailableConfigurableCommands(string entityTypeFullName)
        {
            Dictionary<string, ConfigurableCommandInfo> localizedCommandNamesByName = new Dictionary<string, ConfigurableCommandInfo>();
            foreach (KeyValuePair<string, IConfigurableCommand> commandPair in _configurableCommandsByFullName)
            {
                string commandLocalization = LocalizationService.Localize("IConfigurableCommand_" + commandPair.Key, false);
                if (string.IsNullOrEmpty(commandLocalization))
                {
                    commandLocalization = LocalizationService.Localize(commandPair.Key, true);
                }

                // A command whose name localizes to nothing under both keys is left out entirely.
                if (!string.IsNullOrEmpty(commandLocalization))
                {
                    IList<GenericeCommandForEntityTypeAttribute> validEntityTypesAttributes = GetGenericCommandForEntityTypeAttributes(commandPair.Value);
                    // The negated All is the same as Any match. For attributes naming A and B,
                    // entity type B passes and C does not. A command with no attributes never
                    // passes, because All on an empty list is true.
                    if (!validEntityTypesAttributes.All(attr => attr.EntityTypeFullName != entityTypeFullName))
                    {
                        localizedCommandNamesByName[commandPair.Key] = new ConfigurableCommandInfo
                        {
                            LocalizedCommandName = commandLocalization,
                            ConfigurableCommand = commandPair.Value,
                            ValidEntityTypes = validEntityTypesAttributes.Select(attr => attr.EntityTypeFullName).ToList()
                        };
                    }
                }
            }

            return localizedCommandNamesByName;
        }

        /// <summary>
        /// Returns one pair per dynamic create-with-form command. The key is the extension's type
        /// full name, and the info carries the command's own name and a Form entity id built from
        /// the command id.
        /// </summary>
        public static List<KeyValuePair<string, ConfigurableCommandInfo>> GetAvailableCreateWithFormConfigurableCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            ConfigurableCommandInfo InitFormConfigurableCommandInfo(IGenericDynamicCreateWithFormConfigurableCommand commandExtension, DynamicProceedToNextViewCmd command)
            {
                return new ConfigurableCommandInfo
                {
                    LocalizedCommandName = command.Name,
                    ConfigurableCommand = commandExtension,
                    FormId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Form", ElementTypeFullName, command.Id, 0L),
                };
            }

            return GetAvailableConfigurableCommands<IGenericDynamicCreateWithFormConfigurableCommand, DynamicProceedToNextViewCmd>(contextViewModel, devianceEntityId, InitFormConfigurableCommandInfo);
        }

        /// <summary>
        /// Follows the form variant, but the entity id comes from the hierarchical query id that
        /// the extension derives from the command id, and the name and stereotype come from the
        /// extension and the command.
        /// </summary>
        public static List<KeyValuePair<string, ConfigurableCommandInfo>> GetAvailableDynamicHierarchicalQueryConfigurableCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            ConfigurableCommandInfo InitHierarchicalConfigurableCommandInfo(IGenericDynamicOpenHierarchicalQueryConfigurableCommand commandExtension, DynamicProceedToNextViewCmd command)
            {
                // The extension maps the command id to the query id; the command id itself does
                // not go into the entity id.
                string dynamicViewId = commandExtension.GetDynamicHierarchicalQueryIdFromCommandId(command.Id);
                string localizationValue = commandExtension.GetCommandLocalizationString(command);
                return new ConfigurableCommandInfo
                {
                    LocalizedCommandName = localizationValue,
                    ConfigurableCommand = commandExtension,
                    DynamicHierarchicalQueryId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery", ElementTypeFullName, dynamicViewId, 0L),
                    StereotypeOfDynamicHierarchicalQuery = command.StereoTypeHierarchy
                };
            }

            return GetAvailableConfigurableCommands<IGenericDynamicOpenHierarchicalQueryConfigurableCommand, DynamicProceedToNextViewCmd>(contextViewModel, devianceEntityId, InitHierarchicalConfigurableCommandInfo);
        }

        /// <summary>
        /// Same pattern for document templates, but it accepts any DynamicViewModelCommand rather
        /// than only DynamicProceedToNextViewCmd.
        /// </summary>
        public static List<KeyValuePair<string, ConfigurableCommandInfo>> GetAvailableDynamicDocumentTemplateConfigurableCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            ConfigurableCommandInfo InitDocumentTemplateConfigurableCommandInfo(IGenericDynamicGenerateDocumentConfigurableCommand commandExtension, DynamicViewModelCommand command)
            {
                string dynamicDocumentTemplateId = commandExtension.GetDynamicDocumentTemplateIdFromCommandId(command.Id);
                string localizationValue = commandExtension.GetCommandLocalizationString(command);
                return new ConfigurableCommandInfo
                {
                    LocalizedCommandName = localizationValue,
                    ConfigurableCommand = commandExtension,
                    DynamicDocumentTemplateId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate", ElementTypeFullName, dynamicDocumentTemplateId, 0L),
                    StereotypeOfDynamicDocumentTemplate = command.StereoTypeHierarchy
                };
            }

            return GetAvailableConfigurableCommands<IGenericDynamicGenerateDocumentConfigurableCommand, DynamicViewModelCommand>(contextViewModel, devianceEntityId, InitDocumentTemplateConfigurableCommandInfo);
        }

        /// <summary>
        /// For extension commands, the displayed name is the command name localized under a fixed
        /// message prefix, and the extension entity id uses the command id directly.
        /// </summary>
        public static List<KeyValuePair<string, ConfigurableCommandInfo>> GetAvailableExtensionConfigurableCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            ConfigurableCommandInfo InitExtensionConfigurableCommandInfo(IGenericDynamicRunExtensionConfigurableCommand commandExtension, DynamicViewModelCommand command)
            {
                return new ConfigurableCommandInfo
                {
                    LocalizedCommandName = GetLocalizedExtensionName(command.Name),
                    ConfigurableCommand = commandExtension,
                    ExtensionId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Extension", ElementTypeFullName, command.Id, 0L)
                };

                string GetLocalizedExtensionName(string extensionName)
                {
                    return LocalizationService.Localize("_MESSAGE_|RunExtensionConfigurableCommandExtension_CommandLocalization|" + extensionName);
                }
            }

            return GetAvailableConfigurableCommands<IGenericDynamicRunExtensionConfigurableCommand, DynamicViewModelCommand>(contextViewModel, devianceEntityId, InitExtensionConfigurableCommandInfo);
        }

        /// <summary>
        /// AI assistant commands follow the extension pattern, with their own message prefix and
        /// entity type.
        /// </summary>
        public static List<KeyValuePair<string, ConfigurableCommandInfo>> GetAvailableConfigurableAiAssistantConfigurableCommands(ViewModel contextViewModel, EntityId devianceEntityId)
        {
            ConfigurableCommandInfo InitConfigurableAiAssistantConfigurableCommandInfo(IGenericDynamicAiAssistantConfigurableCommand commandConfigurableAiAssistant, DynamicViewModelCommand command)
            {
                return new ConfigurableCommandInfo
                {
                    LocalizedCommandName = GetLocalizedConfigurableAiAssistantName(command.Name),
                    ConfigurableCommand = commandConfigurableAiAssistant,
                    ConfigurableAiAssistantId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ConfigurableAiAssistant", ElementTypeFullName, command.Id, 0L)
                };

                string GetLocalizedConfigurableAiAssistantName(string configurableAiAssistantName)
                {
                    return LocalizationService.Localize("_MESSAGE_|ConfigurableAiAssistantConfigurableCommand_CommandLocalization|" + configurableAiAssistantName);
                }
            }

            return GetAvailableConfigurableCommands<IGenericDynamicAiAssistantConfigurableCommand, DynamicViewModelCommand>(contextViewModel, devianceEntityId, InitConfigurableAiAssistantConfigurableCommandInfo);
        }

        /// <summary>
        /// Shared engine for the five dynamic listings. It fetches every registered extension of
        /// TCommandExtensionType, asks each for its dynamic commands in the given context, keeps
        /// only those of TDynamicViewModelCommand, and passes each extension and command pair to
        /// commandInitFunction.
        /// </summary>
        private static List<KeyValuePair<string, ConfigurableCommandInfo>> GetAvailableConfigurableCommands<TCommandExtensionType, TDynamicViewModelCommand>(ViewModel contextViewModel,
                                                                                                                                                            EntityId devianceEntityId,
                                                                                                                                                            System.Func<TCommandExtensionType, TDynamicViewModelCommand, ConfigurableCommandInfo> commandInitFunction)
            where TDynamicViewModelCommand : DynamicViewModelCommand
            where TCommandExtensionType : IConfigurableCommand, IGenericDynamicViewModelCommandExtension
        {
            IList<TCommandExtensionType> commandExtensionTypes = DynamicViewModelCommandExtensionService.GetGenericDynamicViewModelCommandExtensions<TCommandExtensionType>();
            List<KeyValuePair<string, ConfigurableCommandInfo>> configurableCommands = new List<KeyValuePair<string, ConfigurableCommandInfo>>();

            foreach (TCommandExtensionType commandExtension in commandExtensionTypes)
            {
                // Commands of any other type returned by an extension are dropped by OfType.
                IEnumerable<TDynamicViewModelCommand> dynamicViewModelCommands = commandExtension.GetDynamicCommands(contextViewModel, devianceEntityId)
                                                                                                 .OfType<TDynamicViewModelCommand>();
                foreach (TDynamicViewModelCommand command in dynamicViewModelCommands)
                {
                    ConfigurableCommandInfo configurableCommandInfo = commandInitFunction(commandExtension, command);
                    // This is a list of pairs rather than a dictionary because every command from
                    // one extension shares that extension's type full name as its key. Keys
                    // therefore repeat whenever an extension returns more than one command.
                    configurableCommands.Add(new KeyValuePair<string, ConfigurableCommandInfo>(commandExtension.GetType().FullName, configurableCommandInfo));
                }
            }

            return configurableCommands;
        }

        /// <summary>
        /// A null command gives an empty list rather than throwing; otherwise the attributes are
        /// read from the command's runtime type.
        /// </summary>
        public static IList<GenericeCommandForEntityTypeAttribute> GetGenericCommandForEntityTypeAttributes(IConfigurableCommand configurableCommand)
        {
            return configurableCommand == null
                       ? new List<GenericeCommandForEntityTypeAttribute>()
                       : GenericeCommandForEntityTypeAttribute.GetFromType(configurableCommand.GetType()).ToList();
        }
    }
}
