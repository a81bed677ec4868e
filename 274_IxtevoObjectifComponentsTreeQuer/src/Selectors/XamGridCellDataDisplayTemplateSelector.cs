/*
 * Cell template selector for display mode. It supplies "Display" as the mode segment of every
 * resource key the base class builds, and exposes one shared instance.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class XamGridCellDataDisplayTemplateSelector : XamGridCellDataTemplateSelectorBase
    {
        private static readonly XamGridCellDataDisplayTemplateSelector _instance = new XamGridCellDataDisplayTemplateSelector();
        public static XamGridCellDataDisplayTemplateSelector Instance 
        {
            get { return _instance; }
        }

        protected override string DisplayType
        {
            get { return "Display"; }
        }
    }
}
