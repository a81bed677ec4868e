/*
 * Upgrades the ixteVo_PL database schema from version 174 to 175. Before running its embedded SQL
 * script, it reads the relative compartment height strings of block nodes and of their revisions.
 * It rewrites each string into an eight-value layout and writes the results back in one generated
 * T-SQL batch. Only after that does it load the script from the assembly's manifest resources and
 * execute it through DatabaseActions.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;

using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_174_To_175
{
    /// <summary>
    /// Upgrade class.
    /// </summary>
    public class Upgrade : UpgradeBase
    {
        /// <summary>
        /// The log4Net member
        /// </summary>
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(Upgrade));

        /// <summary>
        /// Represents a list of Script-File-Names that are part of the upgrade.
        /// </summary>
        private readonly string[] _scriptFileNames =
            new[] { "ixteVo_PL-174-175.sql" }; //change contained scripts to upgrade

        /// <summary>
        /// Checks the upgrade prerequisites.
        /// </summary>
        /// <param name="sqlSession">The SQL session.</param>
        /// <returns></returns>
        public override bool CheckPrerequisites(SqlSession sqlSession)
        {
            // No prerequisite is checked, so this upgrade may always run.
            return true;
        }

        /// <summary>
        /// Gets the name of the supported database schema.
        /// </summary>
        /// <value>
        /// The name of the supported database schema.
        /// </value>
        public override string SupportedDatabaseSchemaName
        {
            get { return "ixteVo_PL"; }
        }

        /// <summary>
        /// Upgrades the database.
        /// </summary>
        /// <param name="sqlSession">The SQL session.</param>
        public override void UpgradeDatabase(SqlSession sqlSession)
        {
            // The version numbers in this and the final message come from
            // SupportedDatabaseSchemaVersion, so they read 174 and 175.
            _logger.Info(string.Format("Starting Upgrade from Schem Version {0} to {1}",
                                       SupportedDatabaseSchemaVersion,
                                       SupportedDatabaseSchemaVersion + 1));

            // The resource name is built from this type's namespace, so an empty namespace means
            // no script could be located.
            Type upgradeType = typeof(Upgrade);
            if (String.IsNullOrEmpty(upgradeType.Namespace))
            {
                throw new Exception(string.Format("Upgrade 'Ixtevo_PL' from Schema Version {0} to {1} failed. Error: Can't get embedded scripts.",
                                                  SupportedDatabaseSchemaVersion,
                                                  SupportedDatabaseSchemaVersion + 1));
            }

            // The compartment heights are rewritten before any embedded script is executed, using
            // the same session.
            UpdateBlockNodeCompartmentHeights(sqlSession);

            foreach (string scriptFileName in _scriptFileNames)
            {
                // For example, this yields "<namespace>.SqlScripts.ixteVo_PL-174-175.sql", which
                // must match the embedded resource name exactly.
                string manifestResourceName = string.Format("{0}.SqlScripts.{1}", upgradeType.Namespace, scriptFileName);

                _logger.Info("Getting embedded Script Resources...");
                using (Stream manifestResourceStream = upgradeType.Assembly.GetManifestResourceStream(manifestResourceName))
                {
                    // GetManifestResourceStream returns null when no resource has that name, so
                    // this turns a missing resource into an explicit failure.
                    if (manifestResourceStream == null)
                    {
                        throw new Exception(string.Format("Could not find {0} Script Resource.", manifestResourceName));
                    }

                    _logger.Info("Execute Script...");
                    using (StreamReader streamReader = new StreamReader(manifestResourceStream))
                    {
                        string sqlScript = streamReader.ReadToEnd();
                        DatabaseActions.ExecuteSqlScriptAction(sqlSession, sqlScript);
                    }
                }
            }

            _logger.Info(string.Format("Upgrade from Schema Version {0} to {1} finished successfully.",
                                       SupportedDatabaseSchemaVersion,
                                       SupportedDatabaseSchemaVersion + 1));
        }

        /// <summary>
        /// Gets the supported database schema version.
        /// </summary>
        /// <value>
        /// The supported database schema version.
        /// </value>
        public override long SupportedDatabaseSchemaVersion
        {
            // The upgrade moves the schema from this version to this value plus one.
            get { return 174; } //set to the database schema version of the package.
        }

        /// <summary>
        /// Reads node and node-revision rows, builds a single update script for both, and executes
        /// it only when at least one row yields a convertible value.
        /// </summary>
        private void UpdateBlockNodeCompartmentHeights(SqlSession sqlSession)
        {
            _logger.Info("Getting nodes to update...");

            // Only rows whose diagram element shares the node ID and has the BlockNode subtype are
            // read, and NULL strings are excluded so GetNodeInfo's string cast never sees DBNull.
            var nodeSelectQuery =
                $"SELECT adb.IAbstractDiagramNodeID, adb.RelativeCompartmentHeightsAsString FROM IAbstractDiagramNode adb" +
                $"{Environment.NewLine}JOIN IDiagramElement de ON adb.IAbstractDiagramNodeID = de.IDiagramElementID AND de.SubtypeName = 'Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode' AND adb.RelativeCompartmentHeightsAsString IS NOT NULL";
            // This mirrors the node query over the revision tables, keyed by the revision ID.
            var nodeDefinitionSelectQuery =
                $"SELECT adb.IAbstractDiagramNodeRevisionID, adb.RelativeCompartmentHeightsAsString FROM IAbstractDiagramNodeRevision adb" +
                $"{Environment.NewLine}JOIN IDiagramElementRevision de ON adb.IAbstractDiagramNodeRevisionID = de.IDiagramElementRevisionID AND de.SubtypeName = 'Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode' AND adb.RelativeCompartmentHeightsAsString IS NOT NULL";

            var nodes = DatabaseActions.ExecuteSqlReaderCommand(sqlSession, nodeSelectQuery, GetNodeInfo);
            var nodeRevisions = DatabaseActions.ExecuteSqlReaderCommand(sqlSession, nodeDefinitionSelectQuery, GetNodeInfo);

            // If no row converts, the method returns without running any SQL.
            if (!TryGetNodeUpdateScript(nodes, nodeRevisions, out var updateScript))
            {
                return;
            }

            _logger.Info("Updating nodes...");
            DatabaseActions.ExecuteSqlScriptAction(sqlSession, updateScript);
        }

        private static NodeIdWithRelativeCompartmentHeight GetNodeInfo(SqlDataReader record)
        {
            // The unboxing cast requires the first column to arrive as a 64-bit integer; any other
            // type throws InvalidCastException.
            var id = (long)record[0];
            var rch = (string)record[1];
            return new NodeIdWithRelativeCompartmentHeight(id, rch);
        }

        /// <summary>
        /// Combines the inserts and UPDATE statements for nodes and revisions into one script. The
        /// table variables are scoped to a single batch, so their DECLARE, INSERT and UPDATE must
        /// all be executed together.
        /// </summary>
        private static bool TryGetNodeUpdateScript(IList<NodeIdWithRelativeCompartmentHeight> nodes, IList<NodeIdWithRelativeCompartmentHeight> nodeRevisions, out string updateScript)
        {
            updateScript = null;

            // The bool results are not used here; a null out value is what signals that a list
            // produced no rows.
            TryGetNodeInserts(nodes, "@nodeToUpdate", out var nodeInsertScript);
            TryGetNodeInserts(nodeRevisions, "@nodeRevisionToUpdate", out var nodeRevisionInsertScript);

            if (nodeInsertScript == null && nodeRevisionInsertScript == null)
            {
                return false;
            }

            var sb = new StringBuilder();

            if (nodeInsertScript != null)
            {
                sb.AppendLine(nodeInsertScript);
                sb.AppendLine();
                // Each UPDATE follows its own table variable's inserts so that it reads the
                // freshly filled rows.
                GenerateUpdateTableStatements(sb, "IAbstractDiagramNode", "IAbstractDiagramNodeID", "@nodeToUpdate");
            }

            if (nodeRevisionInsertScript != null)
            {
                sb.AppendLine(nodeRevisionInsertScript);
                sb.AppendLine();
                GenerateUpdateTableStatements(sb, "IAbstractDiagramNodeRevision", "IAbstractDiagramNodeRevisionID", "@nodeRevisionToUpdate");
            }

            updateScript = sb.ToString();
            return true;
        }

        /// <summary>
        /// Appends a joined UPDATE that copies Compartment from the table variable into the entity
        /// table's RelativeCompartmentHeightsAsString, matched on the given key column.
        /// </summary>
        private static void GenerateUpdateTableStatements(StringBuilder updateScriptBuilder, string entityTable, string entityKey, string tempTable)
        {
            updateScriptBuilder.AppendLine($"UPDATE n");
            updateScriptBuilder.AppendLine($"SET n.RelativeCompartmentHeightsAsString = v.Compartment");
            updateScriptBuilder.AppendLine($"FROM {entityTable} n");
            updateScriptBuilder.AppendLine($"INNER JOIN {tempTable} v ON n.{entityKey} = v.Id");
            updateScriptBuilder.AppendLine();
        }

        /// <summary>
        /// Declares the table variable and emits multi-row INSERTs of at most 1000 rows each. The first
        /// row of each INSERT is written without a leading comma and the others with one. Rows that cannot be converted
        /// are skipped, and false is returned if none remain.
        /// </summary>
        private static bool TryGetNodeInserts(IList<NodeIdWithRelativeCompartmentHeight> nodes, string tempTable, out string insertsScript)
        {
            insertsScript = null;

            var sb = new StringBuilder();

            var hasValidNode = false;
            var rowCount = 0;

            foreach (var node in nodes)
            {
                var newNodeCompartments = GetNewNodeCompartments(node);
                if (newNodeCompartments == null)
                {
                    continue;
                }

                // Single quotes are doubled so the value can sit inside a T-SQL string literal.
                newNodeCompartments = newNodeCompartments.Replace("'", "''");

                // The table variable is declared only once, at the first convertible row, so an
                // all-invalid list emits nothing.
                if (!hasValidNode)
                {
                    hasValidNode = true;
                    sb.AppendLine($"DECLARE {tempTable} TABLE (Id BIGINT, Compartment NVARCHAR(MAX))");
                }

                // Rows 0, 1000, 2000 and so on each start a new INSERT, keeping every VALUES list
                // within SQL Server's 1000-row limit for a row constructor. For example, 2500 rows
                // give three INSERTs of 1000, 1000 and 500 rows.
                if (rowCount % 1000 == 0)
                {
                    sb.AppendLine($"INSERT INTO {tempTable} VALUES");
                    sb.AppendLine($" ({node.Identifier}, '{newNodeCompartments}')");
                }
                else
                {
                    sb.AppendLine($",({node.Identifier}, '{newNodeCompartments}')");
                }

                rowCount++;
            }

            if (!hasValidNode)
            {
                return false;
            }

            insertsScript = sb.ToString();

            return true;
        }

        /// <summary>
        /// Maps an existing space-separated height list of one to eight values onto a fixed
        /// eight-slot layout, filling every unused slot with 0. It returns null for unusable input.
        /// </summary>
        private static string GetNewNodeCompartments(NodeIdWithRelativeCompartmentHeight node)
        {
            // Null nodes, ID 0 and blank strings are rejected, so the switch never receives zero
            // parts.
            if (node == null || node.Identifier == default || string.IsNullOrWhiteSpace(node.RelativeCompartmentHeightAsString))
            {
                return null;
            }

            // Runs of spaces are collapsed, so "1  2" yields two parts.
            var split = node.RelativeCompartmentHeightAsString.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);

            switch (split.Length)
            {
                case 1:
                    // In an interpolated string, {0} is the integer literal 0, so these slots
                    // print "0". For example, "5" becomes "0 0 5 0 0 0 0 0".
                    return $"{0} {0} {split[0]} {0} {0} {0} {0} {0}";
                case 2:
                    return $"{0} {0} {split[0]} {split[1]} {0} {0} {0} {0}";
                case 3:
                    // For example, "10 20 30" becomes "0 0 10 20 0 30 0 0".
                    return $"{0} {0} {split[0]} {split[1]} {0} {split[2]} {0} {0}";
                case 4:
                    return $"{0} {0} {split[0]} {split[1]} {0} {split[2]} {split[3]} {0}";
                case 5:
                    return $"{0} {0} {split[0]} {split[1]} {0} {split[2]} {split[3]} {split[4]}";
                case 6:
                    return $"{0} {split[5]} {split[0]} {split[1]} {0} {split[2]} {split[3]} {split[4]}";
                case 7:
                    // From seven parts onward, the fifth slot is no longer 0. Parts one through
                    // six fill slots three to eight in order, and the seventh moves to slot two.
                    return $"{0} {split[6]} {split[0]} {split[1]} {split[2]} {split[3]} {split[4]} {split[5]}";
                case 8:
                    // With eight parts, the last two input values are moved to the front in
                    // reverse order, and the first six follow them unchanged.
                    return $"{split[7]} {split[6]} {split[0]} {split[1]} {split[2]} {split[3]} {split[4]} {split[5]}";
                // More than eight parts cannot be mapped, so that row is skipped rather than
                // updated.
                default:
                    return null;
            }
        }


        /// <summary>
        /// Immutable pair of a node or revision ID and its stored height string, as read by
        /// GetNodeInfo.
        /// </summary>
        private class NodeIdWithRelativeCompartmentHeight
        {
            public NodeIdWithRelativeCompartmentHeight(long id, string relativeCompartmentHeightAsString)
            {
                this.Identifier = id;
                this.RelativeCompartmentHeightAsString = relativeCompartmentHeightAsString;
            }

            public long Identifier { get; private set; }

            public string RelativeCompartmentHeightAsString { get; private set; }
        }
    }
}
