/*
 * A configuration property keyed by PropertyName, with an optional Default read from the element.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public class TemplateConfigurationPropertyInfo : TemplateConfigurationItemInfo
    {
        public string PropertyName { get; set; }
        public string Default { get; set; }
    }
}
