using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class RevisionExportContextBase : ExportContextBase
    {
        /// <summary>
        /// The revision point used to plot the context revision
        /// </summary>
        public long ContextRevisionPointId { get; set; }
    }
}
