/*
 * Holds, for one imported entity, whether it is new, its id, its parent's id and whether it was
 * merged in the iteration.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class EntityImportInfo
    {
        public bool IsNew { get; set; }
        public object EntityId { get; set; }
        public object ParentEntityId { get; set; }
 
        public bool MergedInIteration { get; set; }
    }
}
