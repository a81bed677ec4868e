/*
 * Declares part of the partial RevisionExportContext, which adds a private revision cache field to
 * what RevisionExportContextBase provides.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Linq;
using NHibernate;
using NHibernate.Proxy;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public partial class RevisionExportContext : RevisionExportContextBase
    {
        /// <summary>
        /// No initializer is given, so it keeps its default value until some member of the partial
        /// class assigns it.
        /// </summary>
        private IEntityRevisionCache _revisionExportCache;
    }
}
