using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	/// <summary>
	/// Describes one entry in the configurable command listings: the command, its display name, and
	/// the id that marks what kind of dynamic command it is. The Is… methods decide that kind by
	/// testing these ids for null.
	/// </summary>
	public class ConfigurableCommandInfo
    {
        public IConfigurableCommand ConfigurableCommand { get; set; }

        public string LocalizedCommandName { get; set; }

        /// <summary>
        /// Null for the dynamic kinds, whose builders do not set it.
        /// </summary>
        public List<string> ValidEntityTypes { get; set; }

        public string FormName { get; set; }

        public EntityId FormId { get; set; }

        public EntityId ExtensionId { get; set; }

        public EntityId DynamicHierarchicalQueryId { get; set; }

        public EntityId DynamicDocumentTemplateId { get; set; }

        public EntityId ConfigurableAiAssistantId { get; set; }

        public string StereotypeOfDynamicHierarchicalQuery { get; set; }

        public string StereotypeOfDynamicDocumentTemplate { get; set; }

        public bool IsFormCommand()
        {
            return FormId != null;
        }

        public bool IsDynamicHierarchicalQueryCommand()
        {
            return DynamicHierarchicalQueryId != null;
        }

        public bool IsDynamicDocumentTemplateCommand()
        {
            return DynamicDocumentTemplateId != null;
        }

        public bool IsExtensionCommand()
        {
            return ExtensionId != null;
        }

        public bool IsConfigurableAiAssistantCommand()
        {
            return ConfigurableAiAssistantId != null;
        }

        /// <summary>
        /// True only when all five ids are null, as for infos built from the command registry;
        /// setting any one id, for example FormId, makes this false.
        /// </summary>
        public bool IsConfigurableCommand()
        {
            return !IsFormCommand() && !IsDynamicHierarchicalQueryCommand() && !IsDynamicDocumentTemplateCommand() && !IsExtensionCommand() && !IsConfigurableAiAssistantCommand();
        }
    }
}
