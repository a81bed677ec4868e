/*
 * Moves a ixteVo_PL database from schema 62 to 63 by writing one ElementPosition row for each
 * IPackage element, with no SQL script involved. It reads every ISystem ID, then loads the
 * packages owned by each system, sorts them and inserts positions numbered from 0 in that order.
 * IDs for the new rows come from NHibernateHiLoGenerator, which is initialized once before any row
 * is generated. All commands run on the session's connection and transaction.
 */
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_62_To_63
{
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get
            {
                return "ixteVo_PL";
            }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(String.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));

            CreateElementPositionsForPackages(sqlSession);

            _logger.Info(String.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        private static void CreateElementPositionsForPackages(SqlSession sqlSession)
        {
            NHibernateHiLoGenerator.Initialize();
            List<object> systemIds = new List<object>();
            // All system IDs are collected and the reader is closed before any further command
            // runs, because a SqlConnection without multiple active result sets allows only one
            // open reader at a time.
            using (SqlCommand cmd = new SqlCommand("select ISystemID from ISystem", sqlSession.SqlConnection, sqlSession.SqlTransaction))
            {
                SqlDataReader reader = cmd.ExecuteReader();
                while(reader.Read())
                {
                    systemIds.Add(reader.GetValue(0));
                }
                reader.Close();
            }
            
            foreach (var systemId in systemIds)
            {
                // Unboxing to Int64 requires ISystemID to be a bigint column; any other type
                // throws InvalidCastException.
                CreateElementPrositionsForPackagesInSystem(sqlSession, (Int64) systemId);
            }
        }

        /// <summary>
        /// Holds one package row, its IElementID, name and stereotype name, used only to order the
        /// inserts.
        /// </summary>
        private struct PackageNameAndStereoType
        {
            public Int64 Id { get; set; }
            public string PackageName { get; set; }
            public string StereoTypeName { get; set; }
        }

        private static void CreateElementPrositionsForPackagesInSystem(SqlSession sqlSession, long ownerId)
        {
            var packageNamesAndStereoType = new List<PackageNameAndStereoType>();
            // Reads only elements of type 'IPackage' owned directly by the given system; a system
            // with no packages inserts nothing.
            using (SqlCommand cmd = new SqlCommand("select IElementID, IElement.Name, IStereoType.Name from IElement inner join IStereoType on IStereoTypeID = StereoTypeID where EntityTypeName = 'IPackage' and OwnerID = @ownerId", sqlSession.SqlConnection, sqlSession.SqlTransaction))
            {
                cmd.Parameters.Add(new SqlParameter("@ownerId", ownerId));
                SqlDataReader reader = cmd.ExecuteReader();
                while(reader.Read())
                {
                    var packageAndStereoType = new PackageNameAndStereoType();
                    packageAndStereoType.Id = (Int64)(reader.GetValue(0));
                    packageAndStereoType.PackageName = (string)(reader.GetValue(1));
                    packageAndStereoType.StereoTypeName = (string)(reader.GetValue(2));
                    packageNamesAndStereoType.Add(packageAndStereoType);
                }
                // Closed before the inserts below, which need the connection free of an open
                // reader.
                reader.Close();
            }

            // LINQ OrderBy is a stable sort, so the second OrderBy becomes the main key: packages
            // are ordered by stereotype name, and ties keep their name order. Example: A/X, B/W,
            // C/X gives B, A, C.
            packageNamesAndStereoType = packageNamesAndStereoType
                .OrderBy(package => package.PackageName)
                .OrderBy(package => package.StereoTypeName)
                .ToList();

            // Positions restart at 0 for every system, so they are unique only within one system;
            // the example above yields B 0, A 1, C 2.
            var position = 0;
            foreach (var packageNameAndStereoType in packageNamesAndStereoType)
            {
                using (SqlCommand cmd = new SqlCommand(
                    "insert into ElementPosition (ElementPositionID,Version,SemanticVersion,Ouid,Position,Uuid,Stub,TimeStamp,ElementID) " + 
                    "VALUES (@id,1,0,'00000000-0000-0000-0000-000000000000',@position,NEWID(),0,CURRENT_TIMESTAMP,@elementId)", sqlSession.SqlConnection, sqlSession.SqlTransaction))
                {
                    // One generator call per inserted row, each inside the session's transaction.
                    cmd.Parameters.Add(new SqlParameter("@id", NHibernateHiLoGenerator.Generate(sqlSession)));
                    cmd.Parameters.Add(new SqlParameter("@position", position));
                    cmd.Parameters.Add(new SqlParameter("@elementId", packageNameAndStereoType.Id));
                    cmd.ExecuteNonQuery();
                }

                position++;
            }
        }

        public override long SupportedDatabaseSchemaVersion
        {
            get
            {
                return 62;
            }
        }
    }
}
