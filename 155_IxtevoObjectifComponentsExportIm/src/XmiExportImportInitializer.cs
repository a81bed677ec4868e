using Ixtevo.RiaFramework.RiaServices;
 
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class XmiExportImportInitializer : IComponentInitializer
    {
        public void Initialize()
        {
            // Post import services are registered at runtime, due to a huge amount of static fields to keep not-loadable assemblies out of memory.
            // But this causes the PostImportService instantiation with Type.GetType() (which finds and loads the dll),
            // thus it's not working in the original TransactionScope
            PostImportServiceFactory.ForceInitialize();
        }
    }
}
