/*
 * Finds an entity from a string id. Strings longer than eight characters are parsed as a Guid and
 * matched against the Uuid property; shorter ones are parsed as a long and loaded with
 * session.Get.
 */
using System;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    internal static class SessionExtension
    {
        public static EType Query<EType>(this ISession session, string id) where EType : class
        {
            // For example, "12345" loads id 12345, while a 36-character Guid string queries Uuid.
            // Several matches throw ImportException, none returns null, and an unparsable string
            // throws FormatException.
            if (id.Length > 8)
            {
                var entity = session.CreateCriteria(typeof(EType)).Add(Restrictions.Eq("Uuid", new Guid(id))).List<EType>();
                if (entity.Count > 1)
                {
                    throw new ImportException(string.Format("More than one entity found with id '{0}'", id));
                }

                return entity.Count == 1 ? entity.First() : null;
            }
            else
            {
                return session.Get<EType>(long.Parse(id));
            }
        }
    }
}
