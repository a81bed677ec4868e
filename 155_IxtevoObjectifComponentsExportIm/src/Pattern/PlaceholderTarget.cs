/*
 * Pairs an element with its owner. The constructor's targetElementOwner argument becomes
 * TargetElementParent, and both values stay fixed because their setters are private.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Pattern
{
    public class PlaceholderTarget
    {
        public object TargetElement { get; private set; }

        public object TargetElementParent { get; private set; }

        public PlaceholderTarget(object targetElement, object targetElementOwner)
        {
            TargetElement = targetElement;
            TargetElementParent = targetElementOwner;
        }
    }
}
