/*
 * A configuration placeholder; the service creates it with an empty, not null, ReplacementName.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public class TemplateConfigurationPlaceholderInfo : TemplateConfigurationItemInfo
    {
        public string Name { get; set; }
        public string ReplacementName { get; set; }
    }
}
