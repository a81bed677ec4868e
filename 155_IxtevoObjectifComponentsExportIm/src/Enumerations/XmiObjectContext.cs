/*
 * Context of an XMI object: default, pattern or placeholder, or variant owner.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations
{
    public enum XmiObjectContext
    {
        Default,
        PatternOrPlaceholder,
        VariantOwner
    }
}
