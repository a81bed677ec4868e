/*
 * Moves an ixteVo_PL database from schema version 34 to 35 in several dependent steps on one
 * SqlSession. It creates the global Organization, ResourcePool and ResourcePoolUser stereotypes
 * and a second-level WorkBreakdownStructure stereotype, then assigns that stereotype to each
 * system's root activity. It creates a top-most organization and hangs every ownerless
 * organization under it. If any projects exist, it moves them below organizations, turning
 * org-unit projects into new organizations. The embedded SQL script runs last. During relocation a
 * shared list of ProjectInfo rows is read and changed, and OwnerOrganizationID values set for
 * parents are read later by their children.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades;
using log4net;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.UpgradePackages.Ixtevo_PL.From_34_To_35
{
	/// <summary>
	/// Upgrade step that moves a ixteVo_PL database from schema version 34 to 35, creating the new
	/// stereotypes and organization tree before running the embedded SQL script.
	/// </summary>
	public class Upgrade : UpgradeBase
	{
		#region Private fields
		private static readonly ILog _logger = LogManager.GetLogger(typeof(Upgrade));

		private string[] ScriptFileNames = new[]
		{ 
			"ixteVo_PL-34-35.sql" 
		};



		#endregion

		#region Public methods

		/// <summary>
		/// Always true, so the upgrade is never blocked by a prerequisite check.
		/// </summary>
		public override bool CheckPrerequisites(SqlSession sqlSession)
		{
			return true;
		}

		public override void UpgradeDatabase(SqlSession sqlSession)
		{
			_logger.Info($"Starting Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1}");

			var upgradeDatabaseAssembly = typeof(Upgrade);
			if (string.IsNullOrEmpty(upgradeDatabaseAssembly.Namespace))
			{
				throw new Exception($"Upgrade 'Ixtevo_PL' from Schema Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} failed. Error: Can't get embedded scripts.");
			}
			
			// The stereotypes are created before SetRootActivityStereoType, which looks up the
			// WorkBreakdownStructure stereotype by the same two uuids and throws if it is missing.
			StereoTypeUpgrade.CreateGlobalStereoType(sqlSession,
				"Organization",
				"Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
				"129103ff-98d6-4f34-be5e-6f72f999da23");

			StereoTypeUpgrade.CreateGlobalStereoType(sqlSession,
				"ResourcePool",
				"Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool",
				"e1bce490-4a74-45f2-b79a-941417dc6a21");

			StereoTypeUpgrade.CreateGlobalStereoType(sqlSession,
				"ResourcePoolUser",
				"Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePoolUser",
				"16b1ffa8-1e3c-4192-883c-e850a7522a41");

			StereoTypeUpgrade.CreateSecondLevelStereoType(
				sqlSession,
				"WorkBreakdownStructure",
				string.Empty,
				"f4dacfde-50e0-42be-8e1d-f000505631f7",
				"9f1f3b81-9232-41e0-b2b6-ce3a4467f237");
			
			//Set stereoType for rootActivity
			SetRootActivityStereoType(sqlSession);
			
			// The returned id becomes the owner of ownerless organizations and top-level projects.
			// It is also the first entry of every hierarchical id built below.
			var newTopMostOrgId = OrganizationUpgrade.CreateTopMostOrganization(sqlSession);
            
			RelocateExistingOrganizations(sqlSession, newTopMostOrgId);
            
			// If the Project table is empty, relocation is skipped entirely.
			if (DBHasProjects(sqlSession))
			{
				RelocateProjectsBelowTopMostOrg(sqlSession, newTopMostOrgId);
			}

			// The SQL script runs only after all the C# data changes above have been made.
			foreach (var scriptFile in ScriptFileNames)
			{
				var manifestResourceName = $"{upgradeDatabaseAssembly.Namespace}.SqlScripts.{scriptFile}";
				_logger.Info("Getting embedded Script Resources...");
				using (var stream = upgradeDatabaseAssembly.Assembly.GetManifestResourceStream(manifestResourceName))
				{
					if (stream == null)
					{
						throw new Exception($"Could not find {manifestResourceName} Script Resource.");
					}
					_logger.Info("Execute Script...");
					using (var reader = new StreamReader(stream))
					{
						var scriptText = reader.ReadToEnd();
						DatabaseActions.ExecuteSqlScriptAction(sqlSession, scriptText);
					}
				}
			}

			_logger.Info($"Upgrade from Schem Version {SupportedDatabaseSchemaVersion} to {SupportedDatabaseSchemaVersion + 1} finished successfully.");
		}
		
		/// <summary>
		/// This re-parents only elements with the first stereotype named 'Organization' that have
		/// no owner. The new top-most organization is excluded so that it does not become its own
		/// owner.
		/// </summary>
		private void RelocateExistingOrganizations(SqlSession session, long topMostOrganizationId)
		{
			using (var cmd = new SqlCommand("update IElement set OwnerID = @topMostOrgID where StereotypeID = (select top 1 IStereotypeID from IStereotype where Name = 'Organization') AND IElementID != @topMostOrgID AND OwnerID is NULL", session.SqlConnection, session.SqlTransaction))
			{
				cmd.Parameters.Add(new SqlParameter("@topMostOrgID", topMostOrganizationId));
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Top-level projects (those with no Parent) go directly under the top-most organization
		/// first. Their descendants follow in top-down order, each under the organization recorded
		/// on its owner. The hi-lo generator is initialized before any CreateOrganization call.
		/// </summary>
		private void RelocateProjectsBelowTopMostOrg(SqlSession session, long topMostOrganizationId)
		{
			NHibernateHiLoGenerator.Initialize();
            
			var allTopLevel = GetProjects(session);
			var topLevel = allTopLevel.Where(cur => !cur.OwnerID.HasValue).ToList();
			
			RelocateProjects(session, topLevel, topMostOrganizationId, allTopLevel, topMostOrganizationId);

			foreach (var definedProject in SortProjectsWithOwnerTopDown(allTopLevel))
			{
				var owner = allTopLevel.FirstOrDefault(cur => cur.ID == definedProject.OwnerID);
				// A project is placed only if its owner already has an OwnerOrganizationID from an
				// earlier pass.
				if (owner != null && owner.OwnerOrganizationID.HasValue)
				{
					RelocateProjects(session, new List<ProjectInfo> { definedProject }, owner.OwnerOrganizationID.Value, allTopLevel, topMostOrganizationId);
				}
			}
		}

		/// <summary>
		/// Returns the descendants level by level; the root projects themselves are left out. For
		/// example, root A, B under A and C under B give [B, C].
		/// </summary>
		private List<ProjectInfo> SortProjectsWithOwnerTopDown(List<ProjectInfo> allProjects)
		{
			var currentList = new List<ProjectInfo>();
			var ownerProjects = allProjects.Where(cur => !cur.OwnerID.HasValue).ToList();
			// The loop stops when a level has no children, because GetChildren then returns null.
			while ((ownerProjects = GetChildren(ownerProjects, allProjects)) != null)
			{   
				currentList.AddRange(ownerProjects);
			}
			return currentList;
		}

		/// <summary>
		/// Returns every direct child of the given projects, or null rather than an empty list so
		/// the caller's loop can end.
		/// </summary>
		private List<ProjectInfo> GetChildren(List<ProjectInfo> ownerProjects, List<ProjectInfo> allProjects)
		{
			List<ProjectInfo> currentChildren = new List<ProjectInfo>();

			foreach (var project in ownerProjects)
			{
				List<ProjectInfo> children = allProjects.Where(cur => cur.OwnerID == project.ID).ToList();

				if (children.Count > 0)
				{
					currentChildren.AddRange(children);
				}
			}
			
			if (currentChildren.Count > 0)
			{
				return currentChildren;
			}
			return null;
		}

		/// <summary>
		/// An org-unit project becomes a new organization under ownerOrganizationId, and its
		/// element is re-owned by that organization. Any other project is owned by
		/// ownerOrganizationId directly and gets a hierarchical owner id that includes its own ID.
		/// All updates are sent as one batch of newline-separated statements.
		/// </summary>
		private void RelocateProjects(SqlSession session, List<ProjectInfo> projectsToRelocate, long ownerOrganizationId, List<ProjectInfo> allProjects, long topMostOrganizationId)
		{
			var command = "";
			
			foreach (var project in projectsToRelocate)
			{
				if (project.IsOrgUnit)
				{
					var ownerInfo = allProjects.FirstOrDefault(cur => cur.ID == project.OwnerID);
					// For a top-level project ownerInfo is null, so the hierarchical id is just
					// "<topMost>,".
					var hierarchicalId = BuildNewHierarchicalId(ownerInfo, allProjects, topMostOrganizationId, true);
					var newOrganizationId = OrganizationUpgrade.CreateOrganization(session, project.Name, hierarchicalId, Guid.NewGuid().ToString(), ownerOrganizationId, String.Empty);
					project.OwnerOrganizationID = newOrganizationId; //Set it so this can be used in the next iteration for children
					command += $"UPDATE [IElement] SET OwnerID = '{newOrganizationId}' Where IElementID = '{project.ID}'\n";
				}
				else
				{
					// This must be set before BuildNewHierarchicalId, which reads this project's
					// OwnerOrganizationID as the last owner entry.
					project.OwnerOrganizationID = ownerOrganizationId; //Set it so this can be used in the next iteration for children
					var hierarchicalOwner = BuildNewHierarchicalId(project, allProjects, topMostOrganizationId);
					command += $"UPDATE [IElement] SET OwnerID = '{ownerOrganizationId}', HierarchicalOwnerId = '{hierarchicalOwner}' Where IElementID = '{project.ID}'\n";
				}
			}

			// When the list is empty, no statements are built and nothing is sent.
			if (!String.IsNullOrEmpty(command))
			{
				using (var cmd = new SqlCommand(command, session.SqlConnection, session.SqlTransaction))
				{
					cmd.ExecuteNonQuery();
				}
			}
		}
		
		private string BuildNewHierarchicalId(ProjectInfo projectInfo, List<ProjectInfo> allProjects, long topMostOrganizationId)
		{
			return BuildNewHierarchicalId(projectInfo, allProjects, topMostOrganizationId, false);
		}

		/// <summary>
		/// Starts with "&lt;topMost&gt;," and climbs the owner chain, then appends each
		/// OwnerOrganizationID from the root down. It adds the project's own ID unless
		/// ignoreProjectId is set. For example, with topMost 1, root R (ID 10, org 1) and P (ID 11,
		/// owner 10, org 5), P gives "1,1,5,11,".
		/// </summary>
		private string BuildNewHierarchicalId(ProjectInfo projectInfo, List<ProjectInfo> allProjects, long topMostOrganizationId, bool ignoreProjectId)
		{
			var idCollection = $"{topMostOrganizationId},";
			if (projectInfo == null)
			{
				return idCollection;
			}

			var stack = new Stack<ProjectInfo>();

			var ownerInfo = projectInfo;
			do
			{
				stack.Push(ownerInfo);
				ownerInfo = allProjects.FirstOrDefault(cur => cur.ID == ownerInfo.OwnerID);
			}
			while (ownerInfo != null);


			while (stack.Count > 0)
			{
				idCollection += $"{stack.Pop().OwnerOrganizationID},";
			}
			
			if (!ignoreProjectId)
			{
				idCollection += $"{projectInfo.ID},";
			}
			
			return idCollection;
		}

		private bool DBHasProjects(SqlSession session)
		{
			var result = false;
			
			var cmd = "SELECT COUNT(*) from Project";
			using (var command = new SqlCommand(cmd, session.SqlConnection, session.SqlTransaction))
			{
				// COUNT(*) comes back as an int, so this cast matches SQL Server's result type.
				if ((int)command.ExecuteScalar() > 0)
				{
					result = true;
				}
			}

			return result;
		}
		
		/// <summary>
		/// Each Project row is joined to its IElement row to get its name, and Parent becomes
		/// OwnerID.
		/// </summary>
		private List<ProjectInfo> GetProjects(SqlSession session)
		{
			var cmd = "SELECT p.ID, p.IsOrgUnit, e.Name, p.Parent FROM [PROJECT] p join [IElement] e on e.IElementID = p.ID";
			var projects = new List<ProjectInfo>();
			using (var command = new SqlCommand(cmd, session.SqlConnection, session.SqlTransaction))
			{
				var dataReader = command.ExecuteReader();
				while (dataReader.Read())
				{
					projects.Add(ReadProjectInfo(dataReader));
				}
				dataReader.Close();
			}

			return projects;
		}

		private ProjectInfo ReadProjectInfo(SqlDataReader reader)
		{
			// IsOrgUnit is true only when the column equals -1. A null name becomes empty, and a
			// null Parent gives a null OwnerID.
			return new ProjectInfo
			{
				ID = reader.GetInt64(0),
				IsOrgUnit = (reader.GetInt64(1) == -1),
				Name = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
				OwnerID = reader.IsDBNull(3) ? null : reader.GetInt64(3)
			};
		}
		#endregion
		
		#region Public properties
		public override string SupportedDatabaseSchemaName
		{
			get { return "ixteVo_PL"; }
		}

		/// <summary>
		/// This is the source version; the logs report the target as 35.
		/// </summary>
		public override long SupportedDatabaseSchemaVersion
		{
			get { return 34; }
		}
		#endregion

		#region Private methods
		
		/// <summary>
		/// For each system, this resolves the top-level stereotype by uuid, then the sub-stereotype
		/// beneath it. It then stamps that stereotype onto the activity whose parentasproject is
		/// the system id.
		/// </summary>
		private void SetRootActivityStereoType(SqlSession session)
		{
			var topLevelStereoTypeUuid = "f4dacfde-50e0-42be-8e1d-f000505631f7";
			var stereoTypeUuid = "9f1f3b81-9232-41e0-b2b6-ce3a4467f237";
			
			var systemIds = ISystemUpgrade.GetSystemIds(session);

			foreach (var systemId in systemIds)
			{
				var topLevelStereoTypeId = StereoTypeUpgrade.GetTopLevelStereoTypeId(session, topLevelStereoTypeUuid, systemId);
                
				// Either lookup failing aborts the whole upgrade with an exception.
				if (topLevelStereoTypeId is null)
				{
					throw new Exception($"StereoType with uuid '{topLevelStereoTypeUuid}' not found");
				}

				var stereoTypeId = StereoTypeUpgrade.GetSubStereoTypeId(session, stereoTypeUuid, topLevelStereoTypeId.Value);

				if (stereoTypeId is null)
				{
					throw new Exception($"StereoType with uuid '{stereoTypeUuid}' not found");
				}

				// The scalar subquery expects at most one activity per system id.
				using (var cmd = new SqlCommand("update IElement set StereotypeID = @stereoTypeId where IElementID = (select id from activity  where parentasproject = @projectId)", session.SqlConnection, session.SqlTransaction))
				{
					cmd.Parameters.Add(new SqlParameter("@stereoTypeId", stereoTypeId.Value));
					cmd.Parameters.Add(new SqlParameter("@projectId", systemId));
					cmd.ExecuteNonQuery();
				}
			}
		}
        
		#endregion

		/// <summary>
		/// Holds one project row in memory. OwnerOrganizationID starts null and is filled in only
		/// during relocation.
		/// </summary>
		private class ProjectInfo
		{
			public long ID { get; set; }
			public bool IsOrgUnit { get; set; }
			public string Name { get; set; }
			public long? OwnerID { get; set; }
			public long? OwnerOrganizationID { get; set; }
		}
	}
}
