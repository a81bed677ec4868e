/*
 * Fields shared by placeholder and property items read from a wizard configuration, including
 * their ordering position.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public abstract class TemplateConfigurationItemInfo
    {
        public long Position { get; set; }
        public bool RequestReplacement { get; set; }
        public string Question { get; set; }
        public string ToolTip { get; set; }
    }
}
