/*
 * Defines string constants whose values equal their own member names, so code that names these
 * template configuration attributes shares one spelling instead of repeating literals.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Constants
{
    public class TemplateConfigurationAttribute
    {
        public const string Default = "Default";
        public const string Name = "Name";
        public const string PropertyName = "PropertyName";
        public const string Question = "Question";
        public const string RequestReplacement = "RequestReplacement";
        public const string RequestStartDate = "RequestStartDate";
        public const string ToolTip = "ToolTip";
    }
}
