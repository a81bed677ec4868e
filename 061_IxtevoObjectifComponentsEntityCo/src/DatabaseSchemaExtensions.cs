using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Declares the Extensions for the <see cref="DatabaseSchema"/> entity.
    /// </summary>
    public static class DatabaseSchemaExtensions
    {
        /// <summary>
        /// <para>Summary: Gets the current version of the database schema.</para>
        /// </summary>
        public static string GetCurrentDatabaseSchemaVersion(this ISession session)
        {
            // UniqueResult throws if more than one row has this schema name; if none is found, the
            // SchemaNumber access throws.
            DatabaseSchema databaseSchema = session.CreateCriteria(typeof(DatabaseSchema))
                .Add(Restrictions.Eq(nameof(DatabaseSchema.SchemaName), "ixteVo_PL")).UniqueResult<DatabaseSchema>();
            return databaseSchema.SchemaNumber.ToString();
        }
    }
}
