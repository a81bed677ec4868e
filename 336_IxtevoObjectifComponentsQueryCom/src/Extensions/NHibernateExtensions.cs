/*
 * Looks up the mapped column names of a property on an NHibernate entity persister without letting
 * lookup failures escape. The array overload turns any exception into an empty array. The out
 * overload takes the first column from that array and reports whether one was found.
 */
using NHibernate.Persister.Entity;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions
{
    internal static class NHibernateExtensions
    {
        internal static string[] TryGetPropertyColumnNames(this AbstractEntityPersister abstractEntityPersister, string propertyName)
        {
            try
            {
                return abstractEntityPersister.GetPropertyColumnNames(propertyName);
            }
            catch
            {
                return new string[] { };
            }
        }

        internal static bool TryGetPropertyColumnNames(this AbstractEntityPersister abstractEntityPersister, string propertyName, out string columnName)
        {
            columnName = abstractEntityPersister.TryGetPropertyColumnNames(propertyName).FirstOrDefault();
            return !string.IsNullOrEmpty(columnName);
        }
    }
}
