/*
 * Kinds of export context: a project, an organization, or independent of both.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations
{
    public enum ExportContextKind
    {
        Project,
        Organization,
        ContextIndependent
    }
}
