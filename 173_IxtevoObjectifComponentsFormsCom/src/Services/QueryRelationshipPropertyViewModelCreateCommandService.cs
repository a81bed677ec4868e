/*
 * Fills the create-command list of a relationship property view model from its accepted target
 * types, and resolves the generic create command for an element. InitAvailableFormCommands must
 * run first. For each target type it collects matching generic commands and user-defined
 * create-with-form commands into two dictionaries, both keyed by entity type and the first name in
 * the stereotype hierarchy. It then turns them into create items in a fixed order: generic
 * commands, user-defined forms, then default forms of the dialog's context. Finally it sets
 * CanExecuteAddWithCreate. GetCreateCommand searches only the collected generic commands, so
 * before initialization it finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Services
{
    internal class QueryRelationshipPropertyViewModelCreateCommandService
    {
        private readonly QueryRelationshipPropertyViewModel _relationshipViewModel;
        /// <summary>
        /// Keyed as "EntityTypeName#StereoTypeName" and holds at most one generic command per key.
        /// </summary>
        private readonly IDictionary<string, AddGenericCommandInfo> _availableGenericCommands = new Dictionary<string, AddGenericCommandInfo>();
        /// <summary>
        /// Uses the same key but keeps every user-defined form command found for it; duplicate
        /// forms are removed by form Id only when the items are created.
        /// </summary>
        private readonly IDictionary<string, IList<AddFormCommandInfo>> _availableFormCommands = new Dictionary<string, IList<AddFormCommandInfo>>();

        public QueryRelationshipPropertyViewModelCreateCommandService(QueryRelationshipPropertyViewModel relationshipViewModel) {
            _relationshipViewModel = relationshipViewModel;
        }

        /// <summary>
        /// Compares the element's EntityTypeId with the entity types declared by
        /// GenericeCommandForEntityTypeAttribute on each command's type. The break leaves only the
        /// attribute loop, so if several commands match, the last one enumerated is returned. With
        /// no match, an error is reported and null is returned.
        /// </summary>
        public IGenericCreateViewWithDialogCommand GetCreateCommand(ViewModel simpleElementViewModel)
        {
            IGenericCreateViewWithDialogCommand defaultCommand = null;
            foreach (var addCommandInfo in _availableGenericCommands.Values)
            {
                var command = addCommandInfo.Command;
                if (command == null) {
                    continue;
                }

                IGenericCreateViewWithDialogCommand createCommand = command.ConfigurableCommand as IGenericCreateViewWithDialogCommand;
                if (createCommand == null) {
                    continue;
                }

                foreach (var commandCreatingTypes in GenericeCommandForEntityTypeAttribute.GetFromType(createCommand.GetType())) {
                    if (commandCreatingTypes.EntityTypeFullName == simpleElementViewModel.EntityId.EntityTypeId) {
                        defaultCommand = createCommand;
                        break;
                    }
                }
            }

            if (defaultCommand != null) {
                return defaultCommand;
            }

            ErrorProvider.Instance.AddError(new Exception("Command not found."));
            return null;			
        }


		/// <summary>
		/// With no target types, CanExecuteAddWithCreate keeps its previous value. Target types
		/// with a blank entity type name get neither generic nor form commands.
		/// </summary>
		public void InitAvailableFormCommands() {
            if (_relationshipViewModel.AvailableTargetTypes == null ||_relationshipViewModel.AvailableTargetTypes.Count == 0) {
                return;
            }

            foreach (var availableTargetType in _relationshipViewModel.AvailableTargetTypes) {
                if(string.IsNullOrWhiteSpace(availableTargetType.AcceptedEntityTypeName)) {
                    continue;
                }
                CollectAvailableCommandsAndFormsForAvailableTargetType(availableTargetType);
            }

			InitializeCommandViewModels();
            // Enabled only when CreateCommands holds at least one item after the items are built.
            _relationshipViewModel.CanExecuteAddWithCreate = _relationshipViewModel.CreateCommands.Count != 0;
        }

        private void CollectAvailableCommandsAndFormsForAvailableTargetType(QueryRelationshipAvailableTargetTypeModel availableTargetType) {
            string acceptedStereoTypeName = null;
            if(!string.IsNullOrWhiteSpace(availableTargetType.AcceptedStereoTypeHierarchy)) {
                 // Only the first non-empty segment is used, e.g. "A|B" gives "A". Without a
                 // hierarchy the name stays null, and the key below ends in "#", as in "Ns.Task#".
                 var rootStereoType = SplitString(availableTargetType.AcceptedStereoTypeHierarchy, '|')[0];
                 acceptedStereoTypeName = rootStereoType;
            }

            var availableTargetTypeKey = availableTargetType.AcceptedEntityTypeName + "#" + acceptedStereoTypeName;

            // Reads the cached user-defined commands again for each target type and keeps only the
            // create-with-form commands.
            var availableUserDefinedCommands = ApplicationService.WorkspaceMenu.GetUserDefinedCommandsFromCache().OfType<UserDefinedCreateWithFormCommand>().ToList();

            foreach(var genericCommand in GetAvailableGenericCommands(availableTargetType, acceptedStereoTypeName)) {
                // The first generic command found for a key wins; later commands or target types
                // sharing that key add nothing.
                if(!_availableGenericCommands.ContainsKey(availableTargetTypeKey)) {
                    var addCommandInfo = new AddGenericCommandInfo(genericCommand, availableTargetType, acceptedStereoTypeName);
                    _availableGenericCommands.Add(availableTargetTypeKey, addCommandInfo);
                }
            }    

            // Form commands are appended, so target types sharing a key contribute to one combined
            // list.
            foreach (var command in GetUserDefinedCommands(availableTargetType, acceptedStereoTypeName, availableUserDefinedCommands)) {
                if (!_availableFormCommands.TryGetValue(availableTargetTypeKey, out var formsInfos)) {
                    formsInfos = new List<AddFormCommandInfo>();
                    _availableFormCommands[availableTargetTypeKey] = formsInfos;
                }

                var addCommandInfo = new AddFormCommandInfo(command, availableTargetType, acceptedStereoTypeName);
                formsInfos.Add(addCommandInfo);
            }
        }

        /// <summary>
        /// Returns nothing unless the target accepts its root stereotype. A command qualifies if it
        /// is an IGenericCreateViewWithDialogCommand marked available on references controls and at
        /// least one of its CommandCreatingTypes attributes passes IsValidCommandCreatingType. A
        /// command offered by several parent types is kept once, by command key.
        /// </summary>
        private IList<ConfigurableCommandInfo> GetAvailableGenericCommands(QueryRelationshipAvailableTargetTypeModel availableTargetType, string acceptedStereoTypeName) {
            if(!availableTargetType.IsAcceptedStereoTypeRootStereoType) {
                return new List<ConfigurableCommandInfo>(0);
            }

            IDictionary<string, ConfigurableCommandInfo> availableCommands = new Dictionary<string, ConfigurableCommandInfo>();
            foreach (var availableParentType in availableTargetType.AvailableParentTypes) {
                var commands = ConfigurableCommandFactory.GetAvailableConfigurableCommands(availableParentType.FullTypeName);
                foreach(var command in commands) {
                    if(availableCommands.ContainsKey(command.Key)) {
                        continue;
                    }

                    var createCommand = command.Value.ConfigurableCommand as IGenericCreateViewWithDialogCommand;
                    if(createCommand == null || !createCommand.IsAvailableOnReferencesControl) {
                        continue;
                    }

                    foreach (var commandCreatingTypes in CommandCreatingTypesAttribute.GetFromType(createCommand.GetType())) {
                        if(IsValidCommandCreatingType(commandCreatingTypes, availableTargetType, acceptedStereoTypeName)) {
                            availableCommands.Add(command.Key, command.Value);
                            break;
                        }                        
                    }
                }
            }
            return availableCommands.Values.ToList();
        }


        /// <summary>
        /// Works like GetAvailableGenericCommands, but over user-defined commands whose
        /// AvailableForEntityType equals a parent type's full name. Results are deduplicated by
        /// command name, and there is no root-stereotype restriction.
        /// </summary>
        private IList<UserDefinedCreateWithFormCommand> GetUserDefinedCommands(QueryRelationshipAvailableTargetTypeModel availableTargetType, string acceptedStereoTypeName, List<UserDefinedCreateWithFormCommand> availableUserDefinedCommands) {

            IDictionary<string, UserDefinedCreateWithFormCommand> availableCommands = new Dictionary<string, UserDefinedCreateWithFormCommand>();

            foreach (var availableParentType in availableTargetType.AvailableParentTypes) {
                foreach(var command in availableUserDefinedCommands.Where(cmd => cmd.AvailableForEntityType == availableParentType.FullTypeName)) {
                    if(availableCommands.ContainsKey(command.Name)) {
                        continue;
                    }

                    foreach(var commandCreatingTypes in command.CommandCreatingTypes) {
                        if(IsValidCommandCreatingType(commandCreatingTypes, availableTargetType, acceptedStereoTypeName)) {
                            availableCommands.Add(command.Name, command);
                            break;
                        }
                    
                    }
                }

            }
            return availableCommands.Values.ToList();
        }
        /// <summary>
        /// Order matters: the form step returns the form Ids it used, so
        /// InitializeDefaultFormCommands skips any default form already offered by a user-defined
        /// command.
        /// </summary>
        private void InitializeCommandViewModels()
        {
            InitializeGenericCommandViewModels();
            var processedForms = InitializeFormCommandViewModels();
            InitializeDefaultFormCommands(processedForms);
        }

        /// <summary>
        /// Runs only inside a form dialog that has a FormEntityId; that Id's ContextId selects the
        /// default create form for each target's first stereotype name. A target is skipped when no
        /// form Id, name or context stereotype Id comes back, or when that form was already added.
        /// </summary>
        private void InitializeDefaultFormCommands(HashSet<string> processedForms)
        {
			if (!(_relationshipViewModel.TopMostViewModel is FormDialogModel formDialogModel))
			{
				return;
			}

			if (formDialogModel.FormEntityId == null)
			{
				return;
			}

			foreach (var availableTargetType in _relationshipViewModel.AvailableTargetTypes)
            {
                if(string.IsNullOrWhiteSpace(availableTargetType.AcceptedStereoTypeHierarchy)) {
                    continue;
                }

                var stereoTypeParts = SplitString(availableTargetType.AcceptedStereoTypeHierarchy, '|');
                if(stereoTypeParts.Length == 0 || string.IsNullOrWhiteSpace(stereoTypeParts[0])) {
                    continue;
                }

                string formName;
                EntityId formStereoTypeContextId;
                // The form Id is the return value; its name and context stereotype Id arrive
                // through the out parameters.
                var formId = ApplicationService.WorkspaceMenu.GetDefaultCreateFormInContext(stereoTypeParts[0], formDialogModel.FormEntityId.ContextId, out formName, out formStereoTypeContextId);
                if(formId == null || processedForms.Contains(formId.Id) || string.IsNullOrWhiteSpace(formName) || formStereoTypeContextId == null) {
                    continue;
                }

                _relationshipViewModel.CreateItemInCreateCommands(true).SetFormCommandInfo(formName, formId, formStereoTypeContextId, availableTargetType.AcceptedEntityTypeName, availableTargetType.AcceptedStereoTypeHierarchy, stereoTypeParts[0], availableTargetType.AcceptedStereoTypeEntityId);
            }
        }

        /// <summary>
        /// The returned set holds the Ids of all forms turned into create items and is handed on to
        /// InitializeDefaultFormCommands.
        /// </summary>
        private HashSet<string> InitializeFormCommandViewModels()
        {
            var processedForms = new HashSet<string>();
            foreach (var formsToProcess in _availableFormCommands.Values)
            {
                InitializeTargetEntityCommands(formsToProcess, processedForms);
            }

            return processedForms;
        }

        /// <summary>
        /// Each form Id yields one create item across all keys; the first command info seen for
        /// that Id supplies its target-type data.
        /// </summary>
        private void InitializeTargetEntityCommands(IList<AddFormCommandInfo> formsToProcess, HashSet<string> processedForms)
        {
            foreach (var addCommandInfo in formsToProcess)
            {
                var userDefinedCommand = addCommandInfo.Command;
                if (userDefinedCommand == null || processedForms.Contains(userDefinedCommand.FormId.Id))
                {
                    continue;
                }

                _relationshipViewModel.CreateItemInCreateCommands(true).SetFormCommandInfo(userDefinedCommand.FormName, userDefinedCommand.FormId, userDefinedCommand.FormContextStereoTypeId, addCommandInfo.AcceptedEntityTypeName, addCommandInfo.AcceptedStereoTypeHierarchy, addCommandInfo.AcceptedStereoTypeName, addCommandInfo.AcceptedStereoTypeEntityId);

                processedForms.Add(userDefinedCommand.FormId.Id);
            }
        }

        /// <summary>
        /// Builds one item per collected key, labelled with the command's localized name; infos
        /// without a command are skipped.
        /// </summary>
        private void InitializeGenericCommandViewModels()
        {
            foreach (var command in _availableGenericCommands.Values)
            {
                if (command.Command == null)
                {
                    continue;
                }
                _relationshipViewModel.CreateItemInCreateCommands(true).SetGenericCommandInfo(command.Command.LocalizedCommandName, command.AcceptedEntityTypeName, command.AcceptedStereoTypeHierarchy, command.AcceptedStereoTypeName, command.AcceptedStereoTypeEntityId);
            }
        }



        /// <summary>
        /// Shared by generic and user-defined commands. A false result rejects only this attribute,
        /// and callers go on to try the command's other attributes.
        /// </summary>
        private static bool IsValidCommandCreatingType(CommandCreatingTypesAttribute commandCreatingType, QueryRelationshipAvailableTargetTypeModel targetType, string acceptedStereoTypeName) {

            // EntityType doesn't match
            if(commandCreatingType.EntityTypeFullName != targetType.AcceptedEntityTypeName) {
                return false;
            }

            // When commandCreatingType has no StereoType we can use it
            if(string.IsNullOrWhiteSpace(commandCreatingType.StereoTypeName)) {
                return true;
            }

            // StereoType name matches
            if(commandCreatingType.StereoTypeName == acceptedStereoTypeName) {
                return true;
            }

            // The StereoType is a derived one
            var commandCreatingTypeStereoType = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(commandCreatingType.StereoTypeName) as CachedStereoTypeViewModel;
            if(commandCreatingTypeStereoType == null) {
                return false;
            }
            // For example, a command stereotype with hierarchy "X|Y|Z" passes against an accepted
            // hierarchy "Y|Z". A null accepted hierarchy compares as empty, so any stereotype
            // found in the cache then passes.
            return commandCreatingTypeStereoType.StereoTypeHierarchy.EndsWith(targetType.AcceptedStereoTypeHierarchy ?? string.Empty);
        }

        /// <summary>
        /// Empty segments are dropped, so "|A||B" yields ["A", "B"] and a string made only of
        /// separators yields an empty array.
        /// </summary>
        private static string[] SplitString(string value, char separator) {
            return value.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Copies the target type's accepted values together with the resolved stereotype name, so
        /// each collected command carries the data its create item needs.
        /// </summary>
        private abstract class AddCommandInfo {
            protected AddCommandInfo(
                QueryRelationshipAvailableTargetTypeModel availableTargetType,
                string acceptedStereoTypeName) {
                    AcceptedEntityTypeName = availableTargetType.AcceptedEntityTypeName;
                    AcceptedStereoTypeHierarchy = availableTargetType.AcceptedStereoTypeHierarchy;
                    AcceptedStereoTypeHierarchicalId = availableTargetType.AcceptedStereoTypeHierarchicalId;
                    AcceptedStereoTypeName = acceptedStereoTypeName;
                    AcceptedStereoTypeEntityId = availableTargetType.AcceptedStereoTypeEntityId;
            }
            public string AcceptedEntityTypeName { get;  }
            public string AcceptedStereoTypeHierarchy { get;  }
            public string AcceptedStereoTypeHierarchicalId { get;  }
            public string AcceptedStereoTypeName { get;  }
            public EntityId AcceptedStereoTypeEntityId { get;  }
        }

        /// <summary>
        /// Pairs a configurable generic command with that data; a null command is skipped when
        /// items are built.
        /// </summary>
        private class AddGenericCommandInfo : AddCommandInfo{
            public AddGenericCommandInfo(ConfigurableCommandInfo command, QueryRelationshipAvailableTargetTypeModel availableTargetType, string acceptedStereoTypeName) : base(availableTargetType, acceptedStereoTypeName) {
                Command = command;
            }
            public ConfigurableCommandInfo Command { get; }
        }

        /// <summary>
        /// Pairs a user-defined create-with-form command with that data; its FormId is what
        /// deduplicates the resulting create items.
        /// </summary>
        private class AddFormCommandInfo : AddCommandInfo {
            public AddFormCommandInfo(UserDefinedCreateWithFormCommand command, QueryRelationshipAvailableTargetTypeModel availableTargetType, string acceptedStereoTypeName) : base(availableTargetType, acceptedStereoTypeName) {
                Command = command;
            }
            public UserDefinedCreateWithFormCommand Command { get; }

        }
    }
}
