/*
 * Cell template selector for edit mode. It supplies "Editor" as the mode segment of every resource
 * key the base class builds, and exposes one shared instance.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class XamGridCellDataEditorTemplateSelector : XamGridCellDataTemplateSelectorBase
    {
        private static readonly XamGridCellDataEditorTemplateSelector _instance = new XamGridCellDataEditorTemplateSelector();
        public static XamGridCellDataEditorTemplateSelector Instance 
        {
            get { return _instance; }
        }

        protected override string DisplayType
        {
            get { return "Editor"; }
        }
    }
}
