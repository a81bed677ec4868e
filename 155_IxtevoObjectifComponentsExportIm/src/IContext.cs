/*
 * Gives access to two sessions: an NHibernate ISession and a RiaSession.
 */
using NHibernate;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public interface IContext
    {
        ISession NHibernateSession { get; }

        Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; }
    }
}
