namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades
{
    using System;
    using System.Data.SqlClient;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

    /// <summary>
    /// Classes that wraps upgrade sql stuff for meta types.
    /// </summary>
    public static class MetaTypeUpgrade
    {
        /// <summary>
        /// SQL insert statement for MetaTypes
        /// </summary>
        private const string MetaTypeSql = "insert into METATYPE " +
            "([ID], [Version], [SemanticVersion], [BITMAP], [NAME], [BUILTIN], [DESCRIPTION], [ABSTRACT], [ISVISIBLE], [HIERARCHYIDPATH], [TXSTAMP], [PARENTID], [PROJECT], [PARENTASPROJECT]) " +
            "values (@id, @version, @sversion, @bitmap, @name, @builtin, @descr, @abstract, @vis, @hid, @txstamp, @parent, @proj, @parentasproj)";

        /// <summary>
        /// Checks if a global metatype exists
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name that should be checked.</param>
        /// <returns>true if istereotypes exists, otherwise else.</returns>
        public static bool CheckGlobalMetaTypeExists(SqlSession session, string name)
        {
            // A metatype counts as global-existing by name alone, whatever the project of the
            // matching row.
            using (SqlCommand command = new SqlCommand("select * from METATYPE where Name = @name", session.SqlConnection, session.SqlTransaction))
            {
                // A null name is sent as an empty string instead of leaving the parameter unset.
                command.Parameters.Add(new SqlParameter("@name", name ?? string.Empty));
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Creates a new global metatype. This methods checks if a metatype already exists. If so no metatypes are created.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the new metatype</param>
        /// <returns>ID of the newly crated global metatype or -1 if none is created.</returns>
        public static long CreateGlobalMetaType(SqlSession session, string name)
        {
            NHibernateHiLoGenerator.Initialize();
            if (!CheckGlobalMetaTypeExists(session, name))
            {
                // A null project writes DBNull into both the PROJECT and PARENTASPROJECT columns,
                // which makes the metatype global.
                return CreateMetaType(session, name, null);
            }

            // -1 signals "already existed"; the id of the existing metatype is not looked up.
            return -1;
        }

        /// <summary>
        /// Creates the meta type.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="name">The name.</param>
        /// <param name="project">The project.</param>
        /// <returns>ID of the crated metatype.</returns>
        public static long CreateMetaType(SqlSession session, string name, object project)
        {
            // This method does not initialize the HiLo generator itself; callers other than
            // CreateGlobalMetaType must do so first.
            using (var command = new SqlCommand(MetaTypeSql, session.SqlConnection, session.SqlTransaction))
            {
                long id = NHibernateHiLoGenerator.Generate(session);
                command.Parameters.Add(new SqlParameter("@id", id));
                command.Parameters.Add(new SqlParameter("@version", 1));
                command.Parameters.Add(new SqlParameter("@sversion", Convert.ToInt32(0)));
                command.Parameters.Add(new SqlParameter("@bitmap", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@name", name));
                // BUILTIN and ISVISIBLE are written as -1, while ABSTRACT is written as 0.
                command.Parameters.Add(new SqlParameter("@builtin", -1));
                command.Parameters.Add(new SqlParameter("@descr", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@abstract", Convert.ToInt32(0)));
                command.Parameters.Add(new SqlParameter("@vis", -1));
                // The hierarchy path is just the id, with no trailing comma, unlike the
                // comma-terminated paths used for stereotypes and elements.
                command.Parameters.Add(new SqlParameter("@hid", id));
                command.Parameters.Add(new SqlParameter("@txstamp", 1));
                command.Parameters.Add(new SqlParameter("@parent", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@proj", project ?? DBNull.Value));
                command.Parameters.Add(new SqlParameter("@parentasproj", project ?? DBNull.Value));

                command.ExecuteNonQuery();
                return id;
            }
        }
    }
}
