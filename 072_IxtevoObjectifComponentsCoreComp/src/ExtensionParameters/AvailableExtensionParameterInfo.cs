/*
 * Describes one extension parameter that can be offered: its identifier, the localization key for
 * its display name, its value type and its description.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
    public class AvailableExtensionParameterInfo
    {
        public string Name { get; set; }
        public string SemanticNameLocalizationKey { get; set; }
        public ExtensionParameterType Type { get; set; }
        public string Description { get; set; }
    }
}
