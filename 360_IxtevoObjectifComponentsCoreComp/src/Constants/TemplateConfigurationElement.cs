/*
 * Holds three string constants, each equal to its member name, so template configuration element
 * names have a single shared spelling.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Constants
{
    public class TemplateConfigurationElement
    {
        public const string Placeholder = "Placeholder";
        public const string ProjectSetting = "ProjectSetting";
        public const string Property = "Property";
    }
}
