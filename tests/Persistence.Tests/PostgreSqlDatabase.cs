// The test database of the projects that run the product's persistence (linked into each).
namespace Persistence.Tests
{
    using System.Collections.Generic;
    using System.Reflection;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using NHibernate.Cfg;
    using NHibernate.Tool.hbm2ddl;
    using Npgsql;
    using Xunit;

    /// <summary>
    /// Runs only where a database is given: .ci/run starts PostgreSQL and sets OBJECTIF_TEST_DB.
    /// </summary>
    public sealed class DatabaseFactAttribute : FactAttribute
    {
        public DatabaseFactAttribute()
        {
            if (string.IsNullOrEmpty(PostgreSqlDatabase.Given))
            {
                Skip = "No database: OBJECTIF_TEST_DB is not set (.ci/run sets it).";
            }
        }
    }

    /// <summary>
    /// Lays the schema of the mapped entities into a database of the given PostgreSQL server and
    /// connects the NHibernate service to it the way the server does once its licence check has
    /// passed. Each test assembly has a database of its own, as the test projects run side by side.
    /// </summary>
    public sealed class PostgreSqlDatabase
    {
        internal static readonly string Given = System.Environment.GetEnvironmentVariable("OBJECTIF_TEST_DB");

        private readonly Configuration _configuration = new Configuration();

        public static string ConnectionString { get; private set; }

        public PostgreSqlDatabase()
        {
            if (string.IsNullOrEmpty(Given))
            {
                return;
            }
            var own = new NpgsqlConnectionStringBuilder(Given);
            own.Database = (own.Database + "_" + Assembly.GetExecutingAssembly().GetName().Name.Replace('.', '_')).ToLowerInvariant();
            using (var connection = new NpgsqlConnection(Given))
            {
                connection.Open();
                var exists = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", connection);
                exists.Parameters.AddWithValue("name", own.Database);
                if (exists.ExecuteScalar() == null)
                {
                    new NpgsqlCommand("CREATE DATABASE \"" + own.Database + "\"", connection).ExecuteNonQuery();
                }
            }
            ConnectionString = own.ToString();

            // The settings a service configuration's hibernate-configuration names: PostgreSQL
            // stands in for SQL Server through NHibernate's dialect and the Npgsql driver.
            var settings = new Dictionary<string, string>
            {
                { "dialect", "NHibernate.Dialect.PostgreSQL83Dialect" },
                { "connection.driver_class", "NHibernate.Driver.NpgsqlDriver" },
                { "connection.connection_string", ConnectionString }
            };
            _configuration.SetProperties(settings);
            _configuration.AddAssembly(typeof(IElement).Assembly);
            _configuration.AddAssembly(typeof(IElementRevision).Assembly);
            Empty();

            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                // Stands in for SQL Server's OBJECT_ID in the installer-lock query of
                // ConnectToDataBase: no installer lock table exists here.
                new NpgsqlCommand("CREATE OR REPLACE FUNCTION object_id(text) RETURNS integer LANGUAGE sql AS 'SELECT NULL::integer'", connection).ExecuteNonQuery();
                // Stand in for SQL Server's implicit conversions in the formula properties' query
                // that saving an element runs (CalculatedPropertiesEnabled != 0 And IElementId In
                // (:ids), the ids as text): a bit column against a number, a bigint against text;
                // and the published revisions' IsPublished=1 (a template's revisions).
                new NpgsqlCommand("CREATE OR REPLACE FUNCTION bit_ne_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> ($2 <> 0)'", connection).ExecuteNonQuery();
                new NpgsqlCommand("DROP OPERATOR IF EXISTS <> (boolean, integer)", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE OPERATOR <> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = bit_ne_int)", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE OR REPLACE FUNCTION bit_eq_int(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)'", connection).ExecuteNonQuery();
                new NpgsqlCommand("DROP OPERATOR IF EXISTS = (boolean, integer)", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = bit_eq_int)", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE OR REPLACE FUNCTION bigint_eq_text(bigint, text) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = $2::bigint'", connection).ExecuteNonQuery();
                new NpgsqlCommand("DROP OPERATOR IF EXISTS = (bigint, text)", connection).ExecuteNonQuery();
                new NpgsqlCommand("CREATE OPERATOR = (LEFTARG = bigint, RIGHTARG = text, FUNCTION = bigint_eq_text)", connection).ExecuteNonQuery();
            }

            new NHibernateEntityService().ConnectToDataBase(settings);
        }

        /// <summary>
        /// Drops the tables and lays them out again, empty.
        /// </summary>
        public void Empty()
        {
            new SchemaExport(_configuration).Execute(false, true, false);
        }
    }
}
