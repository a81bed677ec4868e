namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades
{
    using System;
    using System.Data.SqlClient;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

    /// <summary>
    /// Classes that wraps upgrade sql stuff for new organizations(SpecificElements).
    /// </summary>
    public static class OrganizationUpgrade
    {
        /// <summary>
        /// Uuid of the TopMost organization
        /// </summary>
        private const string TopMostOrganizationUuid = "15B62FA6-6C1E-462C-9DFD-29B0C9218E2A";

        /// <summary>
        /// Name of the TopMost organization
        /// </summary>
        private const string TopMostOrganizationName = "Company";

        /// <summary>
        /// Uuid of the Organization stereotype
        /// </summary>
        private const string OrganizationStereotypeUuid = "129103ff-98d6-4f34-be5e-6f72f999da23";

        /// <summary>
        /// SQL insert statement of the IElement table.
        /// </summary>
        private const string CreateElementSql = "INSERT INTO [IElement] ([IElementID], [Version], [SemanticVersion], [EntityTypeName], [HierarchicalOwnerId], [Name], [Uuid], [Stub], [TimeStamp], [StereoTypeID], [ReferencedElementID], [CurrentStateID], [OwnerID])" +
                "VALUES (@id, @version, @sVersion, @eTypeName, @hId, @name, @uuid, @stub, @timestamp, @sId, @reId, @csId, @oId)";

        /// <summary>
        /// This is the same insert as CreateElementSql plus the Ouid column; it is chosen when a
        /// non-blank ouid is given.
        /// </summary>
        private const string CreateElementWithOuidSql = "INSERT INTO [IElement] ([IElementID], [Version], [SemanticVersion], [EntityTypeName], [HierarchicalOwnerId], [Name], [Uuid], [Stub], [TimeStamp], [StereoTypeID], [ReferencedElementID], [CurrentStateID], [OwnerID], [Ouid])" +
                "VALUES (@id, @version, @sVersion, @eTypeName, @hId, @name, @uuid, @stub, @timestamp, @sId, @reId, @csId, @oId, @ouid)";

        /// <summary>
        /// SQL insert statement of the Organization table.
        /// </summary>
        private const string CreateOrganizationSql = "INSERT INTO [Organization] ([OrganizationID], [Note])" +
                "VALUES (@orgId, @note)";

        /// <summary>
        /// The OrganizationKind column is written only together with Ouid, so both inserts must
        /// follow the same schema generation.
        /// </summary>
        private const string CreateOrganizationWithKindSql = "INSERT INTO [Organization] ([OrganizationID], [Note], [OrganizationKind])" +
                "VALUES (@orgId, @note, @orgKind)";

        /// <summary>
        /// Checks if an organization with the given uuid exists.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="uuid">Uuid that should be checked.</param>
        /// <returns>true if organization exists, otherwise else.</returns>
        private static bool CheckOrganizationExists(SqlSession session, string uuid)
        {
            // The existence check looks at any IElement with this uuid, not only organizations.
            using (SqlCommand command = new SqlCommand("select * from IElement where Uuid = @uuid", session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@uuid", uuid ?? string.Empty));
                return command.ExecuteScalar() != null;
            }
        }

        /// <summary>
        /// Creates a new topmost organization. This method checks if the topmost organization already exists. If not it will be created.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <returns>The database id of the organization.</returns>
        public static long CreateTopMostOrganization(SqlSession session)
        {
            NHibernateHiLoGenerator.Initialize();
            // If the topmost organization already exists, its id is returned and nothing is
            // inserted, so repeated calls are idempotent.
            if (!CheckOrganizationExists(session, TopMostOrganizationUuid))
            {
                // The Organization stereotype must already exist; otherwise ExecuteScalar returns
                // null and the cast to long throws.
                long stereotypeId = GetStereotypeId(session, OrganizationStereotypeUuid);
                // The empty hierarchical id makes the path just "id,", and a DBNull owner makes
                // this the root organization. An empty ouid selects the insert without the Ouid
                // column.
                return CreateOrganization(session, TopMostOrganizationName, string.Empty, TopMostOrganizationUuid, stereotypeId, DBNull.Value, string.Empty);
            }
            else
            {
                return GetElementID(session, TopMostOrganizationUuid);
            }
        }

        /// <summary>
        /// Creates a new topmost organization with Ouid set. This method checks if the topmost organization already exists. If not it will be created.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <returns>The database id of the organization.</returns>
        public static long CreateTopMostOrganizationWithOuid(SqlSession session)
        {
            NHibernateHiLoGenerator.Initialize();
            if (!CheckOrganizationExists(session, TopMostOrganizationUuid))
            {
                long stereotypeId = GetStereotypeId(session, OrganizationStereotypeUuid);
                // Guid.Empty.ToString() is not blank, so this path uses the insert layouts with
                // the Ouid and OrganizationKind columns.
                return CreateOrganization(session, TopMostOrganizationName, string.Empty, TopMostOrganizationUuid, stereotypeId, DBNull.Value, Guid.Empty.ToString());
            }
            else
            {
                return GetElementID(session, TopMostOrganizationUuid);
            }
        }

        /// <summary>
        /// Creates a new organization. This method checks if the organization already exists. If not it will be created.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the organization</param>
        /// <param name="hierarchicalId">The hierarchical id of the organization</param>
        /// <param name="uuid">The uuid of the organization</param>
        /// <param name="ownerId">The owner id of the organization</param>
        /// <param name="ouid">The OUID of the organization</param>
        /// <returns>The database id of the organization.</returns>
        public static long CreateOrganization(SqlSession session, string name, string hierarchicalId, string uuid, long ownerId, string ouid)
        {
            NHibernateHiLoGenerator.Initialize();
            if (!CheckOrganizationExists(session, uuid))
            {
                long stereotypeId = GetStereotypeId(session, OrganizationStereotypeUuid);
                // The caller's hierarchical id should end with a comma, because the new id is
                // appended directly to it.
                return CreateOrganization(session, name, hierarchicalId, uuid, stereotypeId, ownerId, ouid);
            }
            else
            {
                return GetElementID(session, uuid);
            }
        }

        /// <summary>
        /// Retrieves the element id of the organization.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="uuid">Uuid of the organiztion.</param>
        /// <returns></returns>
        private static long GetElementID(SqlSession session, string uuid)
        {
            using (SqlCommand command = new SqlCommand("Select [IElementID] from [IElement] where Uuid = @uuid", session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@uuid", uuid ?? string.Empty));
                // This is reached only after the existence check, so a row exists; a null
                // IElementID would still fail the cast.
                return (long)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Gets the organization stereotype.
        /// </summary>
        /// <returns></returns>
        private static long GetStereotypeId(SqlSession session, string stereotypeUuid)
        {
            // The uuid is put into the SQL text, not passed as a parameter; callers here pass only
            // the constant stereotype uuid.
            using (SqlCommand command = new SqlCommand(string.Format("Select [IStereotypeID] from [IStereotype] where Uuid = '{0}'", stereotypeUuid), session.SqlConnection, session.SqlTransaction))
            {
                return (long)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// Creates the organization.
        /// </summary>
        /// <param name="session">Active sql session</param>
        /// <param name="name">Name of the organization</param>
        /// <param name="hierarchicalId">Hierarchical id of the organization</param>
        /// <param name="uuid">Uuid of the organization</param>
        /// <param name="stereotypeId">Istereotype id of the organization. This id points at the organization stereotype.</param>
        /// <param name="ownerID">The owner id of the organization</param>
        /// <param name="ouid">The OUID of the organization</param>
        /// <returns></returns>
        private static long CreateOrganization(SqlSession session, string name, string hierarchicalId, string uuid, long stereotypeId, object ownerID, string ouid)
        {
            // The id is generated once and used as both IElementID and OrganizationID, linking the
            // two rows.
            long id = NHibernateHiLoGenerator.Generate(session);
            // A null, empty or whitespace ouid picks the layout without Ouid and OrganizationKind,
            // for older schemas.
            bool hasOuid = !string.IsNullOrWhiteSpace(ouid);

            using (SqlCommand command = new SqlCommand(hasOuid ? CreateElementWithOuidSql : CreateElementSql, session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@id", id));
                command.Parameters.Add(new SqlParameter("@version", 1));
                command.Parameters.Add(new SqlParameter("@sVersion", System.Convert.ToInt32(0)));
                command.Parameters.Add(new SqlParameter("@eTypeName", "Organization"));
                command.Parameters.Add(new SqlParameter("@hId", hierarchicalId + string.Format("{0},", id)));
                command.Parameters.Add(new SqlParameter("@name", name));
                command.Parameters.Add(new SqlParameter("@uuid", uuid));
                command.Parameters.Add(new SqlParameter("@stub", false));
                // The timestamp is local time from DateTime.Now.
                command.Parameters.Add(new SqlParameter("@timestamp", DateTime.Now));
                command.Parameters.Add(new SqlParameter("@sId", stereotypeId));
                command.Parameters.Add(new SqlParameter("@reId", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@csId", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@oId", ownerID));

                if (hasOuid)
                {
                    command.Parameters.Add(new SqlParameter("@ouid", ouid));
                }

                command.ExecuteNonQuery();
            }

            // The Organization row is inserted after the IElement row with the same id, so the
            // order matters if Organization references IElement. Both run in the session
            // transaction.
            using (SqlCommand command = new SqlCommand(hasOuid ? CreateOrganizationWithKindSql : CreateOrganizationSql, session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@orgId", id));
                command.Parameters.Add(new SqlParameter("@note", DBNull.Value));
                if (hasOuid)
                {
                    command.Parameters.Add(new SqlParameter("@orgKind", System.Convert.ToInt32(0)));
                }

                command.ExecuteNonQuery();
            }

            return id;
        }
    }
}
