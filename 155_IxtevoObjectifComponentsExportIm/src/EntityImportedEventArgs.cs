/*
 * Event data giving handlers the import context, an imported entity's id and whether it was
 * imported as a stub.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class EntityImportedEventArgs
    {
        public ImportContextBase Context { get; set; }

        public object EntityId { get; set; }

        public bool IsStub { get; set; }
    }
}
