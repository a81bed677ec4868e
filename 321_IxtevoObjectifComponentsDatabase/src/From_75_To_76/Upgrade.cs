/*
 * Upgrades ixteVo_PL from schema version 75 to 76 with direct SQL on the session's connection and
 * transaction, not with an embedded script. UpgradeTileContents first places two typed tile
 * content stereotypes, each found or created by a fixed UUID, under the generic user board tile
 * content stereotype. It then reads every old UserBoardTileContent together with its owning tile
 * and its ViewTypeUuid property. Each content showing one of two known panel views gets a new
 * typed element, domain element and long-valued properties under the same tile. Finally the old
 * subtype is renamed to UserBoardTileContentCache in both the current and the revision tables.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_75_To_76
{
    /// <summary>
    /// Raises ixteVo_PL from 75 to 76 in code rather than by script: generic user board tile
    /// contents get typed earned value or resource planning records, and the old contents are
    /// renamed to the cache wrapper.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// No precondition is checked, so every session passes.
        /// </summary>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            return true;
        }

        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            var startType = typeof(Upgrade);
            // This package runs no embedded script, but it still throws here, before any data
            // changes, if the class has no namespace.
            if (string.IsNullOrEmpty(startType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
            }

            // Every data change happens in this one call. The success message below is logged only
            // if the call returns without throwing.
            UpgradeTileContents(sqlSession);

            _logger.Info(string.Format("Upgrade from Schem Version {0} to {1} finished successfully.", SupportedDatabaseSchemaVersion, SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// This is the starting version. The value plus one, 76, is also passed to any stereotype
        /// created below.
        /// </summary>
        public override long SupportedDatabaseSchemaVersion
        {
            get { return 75; }
        }

        private void UpgradeTileContents(SqlSession session)
        {
            // This must run before any Generate call in CreateIElement or
            // CreateIDomainElementProperty, because every new row id comes from the generator.
            NHibernateHiLoGenerator.Initialize();

            var userBoardTileContentStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(session, "DC3B2A61-3CFD-48C9-A54B-C970B2FC8833");
            // If the generic tile content stereotype is missing, nothing changes: no typed
            // contents are created and the old subtype is not renamed.
            if (!userBoardTileContentStereoTypeId.HasValue)
            {
                return;
            }

            // Hierarchical ids are comma-terminated paths of ids. With a base stereotype id of 12
            // this gives "12,", and a child with id 40 is given "12,40,".
            var hierarchicalSuperStereoTypeId = userBoardTileContentStereoTypeId.Value + ",";
            var earnedValueTileContentStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(session, "217D867A-EC1F-4E55-AE2F-EFB4F3CC95CB");
            // An existing stereotype with this UUID is moved under the base stereotype. Its super
            // id and path are rewritten in both stereotype tables.
            if (earnedValueTileContentStereoTypeId.HasValue)
            {
                UpdateSuperStereoType(session, earnedValueTileContentStereoTypeId.Value, userBoardTileContentStereoTypeId.Value,
                                      hierarchicalSuperStereoTypeId + earnedValueTileContentStereoTypeId.Value + ",");
            }
            else
            {
                // Otherwise the stereotype is requested with the base id as its super stereotype,
                // the base path and version 76 (75 + 1).
                earnedValueTileContentStereoTypeId =
                    StereoTypeUpgrade.GetOrCreateGlobalStereoType(session, "UserBoardEarnedValueTileContent",
                                                                  "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent",
                                                                  "217D867A-EC1F-4E55-AE2F-EFB4F3CC95CB", (int)SupportedDatabaseSchemaVersion + 1,
                                                                  userBoardTileContentStereoTypeId.Value, hierarchicalSuperStereoTypeId);
            }

            // The organization resource planning stereotype goes through the same find-and-move or
            // create step.
            var organizationResourcePlanningTileContentStereoTypeId = StereoTypeUpgrade.GetGlobalStereoTypeId(session, "4FD7C1AD-0FE5-480E-B4C3-E37AF4D9C8FB");
            if (organizationResourcePlanningTileContentStereoTypeId.HasValue)
            {
                UpdateSuperStereoType(session, organizationResourcePlanningTileContentStereoTypeId.Value, userBoardTileContentStereoTypeId.Value,
                                      hierarchicalSuperStereoTypeId + organizationResourcePlanningTileContentStereoTypeId.Value + ",");
            }
            else
            {
                organizationResourcePlanningTileContentStereoTypeId =
                    StereoTypeUpgrade.GetOrCreateGlobalStereoType(session, "UserBoardOrganizationResourcePlanningTileContent",
                                                                  "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent",
                                                                  "4FD7C1AD-0FE5-480E-B4C3-E37AF4D9C8FB", (int)SupportedDatabaseSchemaVersion + 1,
                                                                  userBoardTileContentStereoTypeId.Value, hierarchicalSuperStereoTypeId);
            }

            // Reading must happen before UpdateTileContentCacheWrapperName, because both read
            // queries select by the old UserBoardTileContent subtype name and would find nothing
            // after the rename.
            var tileContentInfos = ReadUserBoardTileContents(session);

            // Both ids were either found or returned by GetOrCreateGlobalStereoType in the
            // branches above.
            CreateTileContents(session, tileContentInfos, earnedValueTileContentStereoTypeId.Value, organizationResourcePlanningTileContentStereoTypeId.Value);
            // The rename applies to every old tile content, including those that got no typed
            // record.
            UpdateTileContentCacheWrapperName(session);
        }

        /// <summary>
        /// Sorts each read tile content by its view UUID. A content matching one of the two views
        /// gets exactly one new typed record. A content with any other view gets none.
        /// </summary>
        private void CreateTileContents(SqlSession session, List<TileContentInfo> tileContentInfos, long earnedValueTileContentStereoTypeId,
                                        long organizationResourcePlanningTileContentStereoTypeId)
        {
            var earnedValuePanelViewUuid = "5E97790F-ABC2-4535-99C4-9A17A181A087";
            var organizationResourcePlanningPanelViewUuid = "8D321501-49AE-4976-AFCC-44BE5DECA73E";
            foreach (var tileContentInfo in tileContentInfos)
            {
                // Contents without a ViewTypeUuid property keep a null ViewUuid and are skipped
                // here.
                if (tileContentInfo.ViewUuid == null)
                {
                    continue;
                }

                // The comparison ignores case, so a UUID stored in a different letter case still
                // matches.
                if (tileContentInfo.ViewUuid.Equals(earnedValuePanelViewUuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    CreateEarnedValueTileContent(session, earnedValueTileContentStereoTypeId, tileContentInfo);
                }
                else if (tileContentInfo.ViewUuid.Equals(organizationResourcePlanningPanelViewUuid, StringComparison.InvariantCultureIgnoreCase))
                {
                    CreateOrganizationResourcePlanningTileContent(session, organizationResourcePlanningTileContentStereoTypeId, tileContentInfo);
                }
            }
        }

        /// <summary>
        /// Builds an earned value tile content under the same tile as the old content. Its settings
        /// come from the project row that the tile refers to.
        /// </summary>
        private void CreateEarnedValueTileContent(SqlSession session, long tileContentStereoTypeId, TileContentInfo tileContentInfo)
        {
            long? rootActivityId;
            long calculationMode;
            long planningRevisionPointId;
            // TileElementId is the tile's ReferencedElementId and is used here as the Project row
            // id. It is 0 when the tile had none, and the method's defaults stay in place if no
            // project matches.
            ReadDefaultEarnedValueTileContentConfiguration(session, tileContentInfo.TileElementId, out rootActivityId, out calculationMode, out planningRevisionPointId);

            // The new element is owned by the tile, takes the tile's hierarchical path plus its
            // own id, and references the project's root activity when one was found.
            var newTileContentId = CreateIElement(session, tileContentStereoTypeId, "IDomainElement", tileContentInfo.TileId, tileContentInfo.TileHierarchicalOwnerId,
                                                  rootActivityId);
            // Reuses the id just returned; the read query joins IDomainElement to IElement on
            // equal ids.
            CreateIDomainElement(session, newTileContentId, "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardEarnedValueTileContent");

            // Both values are stored in ValueAsLong. A value of 0 is written when the project row
            // or its column was missing or null.
            CreateIDomainElementProperty(session, newTileContentId, "EarnedValueCalculationMode", calculationMode);
            CreateIDomainElementProperty(session, newTileContentId, "PlanningRevisionPoint", planningRevisionPointId);
        }

        /// <summary>
        /// Organization resource planning contents carry no referenced element and read no
        /// per-project data, so every one gets the same five property values.
        /// </summary>
        private void CreateOrganizationResourcePlanningTileContent(SqlSession session, long tileContentStereoTypeId, TileContentInfo tileContentInfo)
        {
            var newTileContentId = CreateIElement(session, tileContentStereoTypeId, "IDomainElement", tileContentInfo.TileId, tileContentInfo.TileHierarchicalOwnerId, null);
            CreateIDomainElement(session, newTileContentId, 
                                 "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserBoardOrganizationResourcePlanningTileContent");

            // The values are written as given. The two report dates are passed as null, so every
            // value column of those rows is null.
            CreateIDomainElementProperty(session, newTileContentId, "DataPointInterval", 2);
            CreateIDomainElementProperty(session, newTileContentId, "ReportMinDate", null);
            CreateIDomainElementProperty(session, newTileContentId, "ReportMaxDate", null);
            CreateIDomainElementProperty(session, newTileContentId, "ReportMaxDateRelativeIntervalCount", 12);
            CreateIDomainElementProperty(session, newTileContentId, "ReportMaxDateRelativeIntervalTimeUnit", 2);
        }

        /// <summary>
        /// Renames the old subtype to UserBoardTileContentCache in both IDomainElement and
        /// IDomainElementRevision. Rows with any other subtype are left as they are, including the
        /// typed contents just inserted.
        /// </summary>
        private void UpdateTileContentCacheWrapperName(SqlSession session)
        {
            using (var command = new SqlCommand(" update [IDomainElement] set [SubtypeName] =  'Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache'  where [SubtypeName] = 'Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContent' ",
                                                session.SqlConnection, session.SqlTransaction))
            {
                command.ExecuteNonQuery();
            }

            using (
                var command = new SqlCommand(
                    " update [IDomainElementRevision] set [SubtypeName] =  'Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContentCache'  where [SubtypeName] = 'Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContent' ",
                    session.SqlConnection, session.SqlTransaction))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reparents one stereotype by setting its direct super id and its full hierarchical path.
        /// The same two columns are then set to the same values in IStereoTypeRevision for every
        /// row with that id.
        /// </summary>
        private void UpdateSuperStereoType(SqlSession session, long stereoTypeId, long superStereoTypeId, string hierarchicalSuperStereoTypeId)
        {
            using (
                var command =
                    new SqlCommand(
                        " update [IStereoType] set [SuperStereotypeID] = @superId, [HierarchicalSuperStereotypeId]= @hId  where [IStereoTypeID] = @id ",
                        session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@superId", superStereoTypeId));
                command.Parameters.Add(new SqlParameter("@hId", hierarchicalSuperStereoTypeId));
                command.Parameters.Add(new SqlParameter("@id", stereoTypeId));
                command.ExecuteNonQuery();
            }

            using (
                var command =
                    new SqlCommand(
                        " update [IStereoTypeRevision] set [SuperStereotypeID] = @superId, [HierarchicalSuperStereotypeId]= @hId  where [IStereoTypeID] = @id ",
                        session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@superId", superStereoTypeId));
                command.Parameters.Add(new SqlParameter("@hId", hierarchicalSuperStereoTypeId));
                command.Parameters.Add(new SqlParameter("@id", stereoTypeId));
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Works in two passes. The first builds one TileContentInfo per old tile content joined to
        /// its owning tile. The second fills in ViewUuid from the content's ViewTypeUuid property.
        /// </summary>
        private List<TileContentInfo> ReadUserBoardTileContents(SqlSession session)
        {
            var sqlCommandText =
                " Select [tileContent].[IElementID], [tile].[IElementID], [tile].[HierarchicalOwnerId], [tile].[ReferencedElementId]  from [IDomainElement]  inner join [IElement] [tileContent] on [IDomainElementId] = [tileContent].[IElementID] inner join [IElement] [tile] on [tileContent].[OwnerId] = [tile].[IElementID] where [Subtypename] = 'Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContent'";

            var tileContentInfos = new List<TileContentInfo>();
            using (var command = new SqlCommand(sqlCommandText, session.SqlConnection, session.SqlTransaction))
            {
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // A null HierarchicalOwnerId becomes an empty string, so the new element's
                    // path is just its own id. A null ReferencedElementId becomes 0 and is passed
                    // on as project id 0.
                    var tileContentInfo = new TileContentInfo
                                              {
                                                  TileContentId = reader.GetInt64(0),
                                                  TileId = reader.GetInt64(1),
                                                  TileHierarchicalOwnerId = reader.IsDBNull(2) == false ? reader.GetString(2) : string.Empty,
                                                  TileElementId = reader.IsDBNull(3) == false ? reader.GetInt64(3) : 0
                                              };
                    tileContentInfos.Add(tileContentInfo);
                }

                // The reader is closed before the next command, because a SqlConnection without
                // MARS allows only one open data reader at a time.
                reader.Close();
            }

            using (
                var command =
                    new SqlCommand(
                        " Select [DomainElementId], [ValueAsString] from [IDomainElementProperty]  where [PropertyName] = 'ViewTypeUuid'  and [DomainElementId] In  (Select [IDomainElementId]  from [IDomainElement]  where [SubtypeName] = 'Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTileContent' )",
                        session.SqlConnection, session.SqlTransaction))
            {
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    var id = reader.GetInt64(0);
                    // Looks up the content by id with a linear search. Property rows whose content
                    // was not read in the first pass are ignored, and if a content has several
                    // ViewTypeUuid rows, the last one read wins.
                    var info = tileContentInfos.FirstOrDefault(tc => tc.TileContentId == id);
                    if (info != null)
                    {
                        info.ViewUuid = reader.GetString(1);
                    }
                }

                reader.Close();
            }
            return tileContentInfos;
        }

        /// <summary>
        /// Reads the starting settings for a new earned value tile: the calculation mode and the
        /// planning revision point from the Project row, and the id of one activity element owned
        /// by the project.
        /// </summary>
        private void ReadDefaultEarnedValueTileContentConfiguration(SqlSession session, long projectId, out long? rootActivityId, out long calculationMode,
                                                                       out long planningRevisionPointId)
        {
            // These values are returned when the project row or its columns are missing.
            rootActivityId = null;
            calculationMode = 0;
            planningRevisionPointId = 0;

            using (var command = new SqlCommand(" Select [EARNEDVALUECALCULATIONMODE], [PLANNINGREVISIONPOINT] from [Project] where [ID] = @projectId",
                                                session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@projectId", projectId));
                var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    // A null column gives 0, not an exception.
                    calculationMode = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                    planningRevisionPointId = reader.IsDBNull(1) ? 0 : reader.GetInt64(1);
                }
                reader.Close();
            }

            // Top 1 without an ORDER BY returns a single activity owned by the project. If there
            // are several, the server decides which one.
            using (var command = new SqlCommand(" Select Top 1 [IElementId] from [IElement] where [EntityTypeName] ='Activity' and [OwnerId] = @projectId",
                                                session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@projectId", projectId));
                var rootActivityIdAsObject = command.ExecuteScalar();
                // ExecuteScalar returns null when no row matches and DBNull when the column is
                // null. Both mean there is no root activity.
                if (rootActivityIdAsObject == null || rootActivityIdAsObject == DBNull.Value)
                {
                    rootActivityId = null;
                }
                else
                {
                    rootActivityId = (long)rootActivityIdAsObject;
                }
            }
        }

        /// <summary>
        /// Inserts one IElement row with a new hi-lo id and returns that id. Callers reuse it for
        /// the IDomainElement row and as the owner of the property rows.
        /// </summary>
        private long CreateIElement(SqlSession session, long stereotypeId, string entityTypeName, long ownerId, string hierarchicalOwnerId, long? referencedElementId)
        {
            var insertId = NHibernateHiLoGenerator.Generate(session);

            using (var command =
                new SqlCommand(
                    "INSERT INTO [IElement] ([IElementID], [Version], [SemanticVersion], [EntityTypeName], [HierarchicalOwnerId], [Name], [Uuid], [Ouid], [Stub], [TimeStamp], [StereoTypeID], [ReferencedElementID], [CurrentStateID], [OwnerID])VALUES (@id, @version, @sVersion, @eTypeName, @hId, @name, @uuid, @ouid, @stub, @timestamp, @sId, @reId, @csId, @ownerId)",
                    session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@id", insertId));
                command.Parameters.Add(new SqlParameter("@version", 1));
                command.Parameters.Add(new SqlParameter("@sVersion", Convert.ToInt32(0)));
                command.Parameters.Add(new SqlParameter("@eTypeName", entityTypeName));
                // The path is the owner's path with the new id appended. For example, "5,9," and
                // id 1001 give "5,9,1001".
                command.Parameters.Add(new SqlParameter("@hId", hierarchicalOwnerId + insertId));
                command.Parameters.Add(new SqlParameter("@name", string.Empty));
                // Each element gets a new random Uuid.
                command.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
                command.Parameters.Add(new SqlParameter("@ouid", Guid.Empty));
                command.Parameters.Add(new SqlParameter("@stub", false));
                // The timestamp is the local time of the machine running the upgrade.
                command.Parameters.Add(new SqlParameter("@timestamp", DateTime.Now));
                command.Parameters.Add(new SqlParameter("@sId", stereotypeId));
                // A missing reference is written as DBNull, because a SqlParameter whose value is
                // null is not sent to the server.
                if (referencedElementId != null)
                {
                    command.Parameters.Add(new SqlParameter("@reId", referencedElementId.Value));
                }
                else
                {
                    command.Parameters.Add(new SqlParameter("@reId", DBNull.Value));
                }
                command.Parameters.Add(new SqlParameter("@csId", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@ownerId", ownerId));
                command.ExecuteNonQuery();
            }

            return insertId;
        }

        /// <summary>
        /// Inserts one property row that stores its value only in ValueAsLong. Every other value
        /// column is null, and the method returns the new row's hi-lo id.
        /// </summary>
        private long CreateIDomainElementProperty(SqlSession session, long domainElementId, string name, long? value)
        {
            var insertId = NHibernateHiLoGenerator.Generate(session);

            using (var command = new SqlCommand("INSERT INTO [IDomainElementProperty] ([IDomainElementPropertyID], [Version],[SemanticVersion],[Ouid], [PropertyName],[ValueAsString],[ValueAsBool],[ValueAsLong],[ValueAsDouble],[Uuid],[Stub],[ValueAsByteArray],[ValueAsDateTime],[DomainElementID]) VALUES (@id, @version, @sVersion, @ouid, @name,@valueasstring, @valueasbool, @valueaslong, @valueasdouble,@uuid,@stub,NULL,@valueasdatetime,@domainelementid)",
                                                session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@id", insertId));
                command.Parameters.Add(new SqlParameter("@version", 1));
                command.Parameters.Add(new SqlParameter("@sVersion", Convert.ToInt32(0)));
                command.Parameters.Add(new SqlParameter("@ouid", Guid.Empty));
                command.Parameters.Add(new SqlParameter("@name", name));
                command.Parameters.Add(new SqlParameter("@valueasstring", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@valueasbool", DBNull.Value));
                // A null value is sent as DBNull for the same reason as in CreateIElement.
                if (value != null)
                {
                    command.Parameters.Add(new SqlParameter("@valueaslong", value));
                }
                else
                {
                    command.Parameters.Add(new SqlParameter("@valueaslong", DBNull.Value));
                }
                command.Parameters.Add(new SqlParameter("@valueasdouble", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@uuid", Guid.NewGuid()));
                command.Parameters.Add(new SqlParameter("@stub", false));
                command.Parameters.Add(new SqlParameter("@valueasdatetime", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@domainelementid", domainElementId));
                command.ExecuteNonQuery();
            }

            return insertId;
        }

        /// <summary>
        /// Adds the IDomainElement row for an element that CreateIElement already inserted, using
        /// the same id. TemplateName is left null.
        /// </summary>
        private void CreateIDomainElement(SqlSession session, long newId, string subTypeName)
        {
            using (var command = new SqlCommand(" INSERT INTO [IDomainElement] ([IDomainElementID], [TemplateName], [SubtypeName])  VALUES (@id, @tname, @subType)",
                                                session.SqlConnection, session.SqlTransaction))
            {
                command.Parameters.Add(new SqlParameter("@id", newId));
                command.Parameters.Add(new SqlParameter("@tname", DBNull.Value));
                command.Parameters.Add(new SqlParameter("@subType", subTypeName));
                command.ExecuteNonQuery();
            }
        }

        #region Internal types

        /// <summary>
        /// Carries row data from ReadUserBoardTileContents to CreateTileContents. TileContentId is
        /// the old content element, TileId and TileHierarchicalOwnerId describe its owning tile,
        /// and TileElementId is the tile's ReferencedElementId. ViewUuid stays null unless a
        /// ViewTypeUuid property was found.
        /// </summary>
        private class TileContentInfo
        {
            public long TileContentId { get; set; }
            public long TileId { get; set; }
            public string TileHierarchicalOwnerId { get; set; }
            public long TileElementId { get; set; }
            public string ViewUuid { get; set; }
        }

        #endregion
    }
}
