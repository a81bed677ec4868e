/*
 * Gives every organization a top-level package. For each organization row that joins to an
 * IElement row, it inserts a new IElement row of entity type IPackage named "<global>", owned by
 * the organization and tagged with the stereotype whose Uuid is PacakgeStereotypeUuid, plus an
 * IPackage row under the same id. CreateOrganizationTopMostPackages initializes the HiLo
 * generator, reads all organizations into memory, looks up the stereotype id once, then creates
 * one package per organization. Every command runs on the session's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_43_To_44
{
    public static class OrganizationPackageUpgrade
    {
        private const string PacakgeStereotypeUuid = "212F07A8-78F8-47E5-BB58-AE30A640903A";

        /// <summary>
        /// Thirteen columns matched by position to thirteen parameters, all of which
        /// CreateTopMostPackage fills.
        /// </summary>
        private const string CreateElementSql =
            "INSERT INTO [IElement] ([IElementID], [Version], [SemanticVersion], [EntityTypeName], [HierarchicalOwnerId], [Name], [Uuid], [Stub], [TimeStamp], [StereoTypeID], [ReferencedElementID], [CurrentStateID], [OwnerID])" +
            "VALUES (@id, @version, @sVersion, @eTypeName, @hId, @name, @uuid, @stub, @timestamp, @sId, @reId, @csId, @oId)";

        /// <summary>
        /// IPackageID receives the same generated id as the IElement row, so both rows share one
        /// key.
        /// </summary>
        private const string CreatePackageSql =
            "INSERT INTO [IPackage] ([IPackageID], [TechnicalName], [AssignedLanguage], [Public], [Note], [ParserConfiguration], [NameSpace], [Project], [Color], [Path], [IsRelativePath], [Content] )" +
            "VALUES (@id, @technicalname, @assignedlanguage, @public, @note, @parserconfiguration, @namespace, @project, @color, @path, @isrelativepath, @content)";

        public static void CreateOrganizationTopMostPackages(SqlSession session)
        {
            // Initialize runs before any Generate call made in CreateTopMostPackage.
            NHibernateHiLoGenerator.Initialize();
            // All organizations are read and the reader is closed before any insert, because
            // SqlClient rejects a new command on a connection with an open data reader unless
            // multiple active result sets are enabled.
            var organizations = GetOrganizations(session);
            // Fetched once for all packages, and even when there are no organizations, so a
            // missing stereotype still fails the call.
            var packageStereoTypeId = GetStereotypeId(session, PacakgeStereotypeUuid);
            foreach (var organizationInfo in organizations)
            {
                CreateTopMostPackage(session, organizationInfo.HierachicalOwnerId, packageStereoTypeId, organizationInfo.OrganizationId);
            }
        }

        private static List<OrganizationInfo> GetOrganizations(SqlSession session)
        {
            // The inner join keeps only organizations that have an IElement row; column 0 is the
            // shared id and column 1 the hierarchical owner path.
            const string sql = " Select ielementid, hierarchicalownerid from organization "
                               + " inner join ielement on organizationid = ielementid";

            var infos = new List<OrganizationInfo>();

            using (var sqlCommand = new SqlCommand(sql, session.SqlConnection, session.SqlTransaction))
            {
                using (var dataReader = sqlCommand.ExecuteReader())
                {
                    // With no rows the list stays empty and the caller creates no packages.
                    if (dataReader.HasRows)
                    {
                        while (dataReader.Read())
                        {
                            var info = new OrganizationInfo();
                            // GetInt64 and GetString need bigint and string columns; a NULL
                            // hierarchical owner id throws here.
                            info.OrganizationId = dataReader.GetInt64(0);
                            info.HierachicalOwnerId = dataReader.GetString(1);
                            infos.Add(info);
                        }
                    }
                }
            }

            return infos;
        }

        private static long GetStereotypeId(SqlSession session, string stereotypeUuid)
        {
            var sql = "Select [IStereotypeID] from [IStereotype] where Uuid = @uuid";
            using (var sqlCommand = new SqlCommand(sql, session.SqlConnection, session.SqlTransaction))
            {
                sqlCommand.Parameters.Add(new SqlParameter("@uuid", stereotypeUuid));
                // ExecuteScalar returns null when no stereotype has this Uuid, and unboxing null
                // to long throws, so the upgrade aborts; the column must be bigint for the cast to
                // succeed.
                return (long)sqlCommand.ExecuteScalar();
            }
        }

        private static long CreateTopMostPackage(SqlSession session, string hierarchicalId, long stereotypeId, object ownerID)
        {
            // One generated id keys both the IElement and IPackage rows and is returned.
            var newIElementID = NHibernateHiLoGenerator.Generate(session);
            using (var sqlCommand = new SqlCommand(CreateElementSql, session.SqlConnection, session.SqlTransaction))
            {
                sqlCommand.Parameters.Add(new SqlParameter("@id", newIElementID));
                sqlCommand.Parameters.Add(new SqlParameter("@version", 1));
                sqlCommand.Parameters.Add(new SqlParameter("@sVersion", Convert.ToInt32(0)));
                sqlCommand.Parameters.Add(new SqlParameter("@eTypeName", "IPackage"));
                // Appends the new id and a comma to the owner's path: with an owner path "1,5,"
                // and id 42 the result is "1,5,42,".
                sqlCommand.Parameters.Add(new SqlParameter("@hId", hierarchicalId + string.Format("{0},", newIElementID)));
                sqlCommand.Parameters.Add(new SqlParameter("@name", "<global>"));
                // Each package gets a fresh Uuid.
                sqlCommand.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
                sqlCommand.Parameters.Add(new SqlParameter("@stub", false));
                // DateTime.Now stores local time, not UTC.
                sqlCommand.Parameters.Add(new SqlParameter("@timestamp", DateTime.Now));
                sqlCommand.Parameters.Add(new SqlParameter("@sId", stereotypeId));
                sqlCommand.Parameters.Add(new SqlParameter("@reId", DBNull.Value));
                sqlCommand.Parameters.Add(new SqlParameter("@csId", DBNull.Value));
                // The organization id is passed here, so each organization owns its own package.
                sqlCommand.Parameters.Add(new SqlParameter("@oId", ownerID));

                sqlCommand.ExecuteNonQuery();
            }

            // Written after its IElement row, under the same id.
            using (var sqlCommand = new SqlCommand(CreatePackageSql, session.SqlConnection, session.SqlTransaction))
            {
                sqlCommand.Parameters.Add(new SqlParameter("@id", newIElementID));
                sqlCommand.Parameters.Add(new SqlParameter("@technicalname", ""));
                sqlCommand.Parameters.Add(new SqlParameter("@assignedlanguage", DBNull.Value));
                sqlCommand.Parameters.Add(new SqlParameter("@public", true));
                sqlCommand.Parameters.Add(new SqlParameter("@note", DBNull.Value));
                sqlCommand.Parameters.Add(new SqlParameter("@parserconfiguration", DBNull.Value));
                sqlCommand.Parameters.Add(new SqlParameter("@namespace", true));
                sqlCommand.Parameters.Add(new SqlParameter("@project", false));
                sqlCommand.Parameters.Add(new SqlParameter("@color", -1));
                sqlCommand.Parameters.Add(new SqlParameter("@path", DBNull.Value));
                sqlCommand.Parameters.Add(new SqlParameter("@isrelativepath", true));
                sqlCommand.Parameters.Add(new SqlParameter("@content", DBNull.Value));

                sqlCommand.ExecuteNonQuery();
            }

            return newIElementID;
        }

        /// <summary>
        /// Holds each row's id and path so they can be used after the data reader has closed.
        /// </summary>
        private class OrganizationInfo
        {
            public long OrganizationId { get; set; }
            public string HierachicalOwnerId { get; set; }
        }
    }
}
