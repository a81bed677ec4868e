/*
 * Builds the dialog data for updating the variants of a project template. For a template project,
 * it records the name and stereotype. It then uses raw SQL to find the variant projects the
 * current user may administer. Next it loads the organization tree from the topmost organization
 * and prunes that tree down to those variants. Pruning runs depth first: projects whose ids are
 * not variant ids are dropped, then organizations with no project left anywhere below are dropped.
 * For any source other than a project, empty variant and organization collections are returned.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate.Criterion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDataServices
{
	public class UpdateTemplateVariantDialogDataService : EntityViewDataServiceBase<UpdateTemplateVariantDialogData, object>
	{
		protected override void CopyFromEntity(RiaSession session, UpdateTemplateVariantDialogData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The project template view data is queried one level shallower than the other
			// collections; depth 0 stays 0.
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<Project> templateVariants = new List<Project>();
			IEnumerable<Organization> organizations = new List<Organization>();

			Project project = sourceEntity as Project;
			if (project != null)
			{
				resultViewData.TemplateName = project.Name;
				resultViewData.TemplateStereoType = GetSourceStereoType(session, project);

				templateVariants = GetVariants(session, project);
				// If no organization without an owner exists, Organizations is left unset.
				Organization topmostOrganization = GetTopMostOrganization(session);
				if (topmostOrganization != null)
				{
					var orgViewDatas = ViewDataServiceFactory.QueryViewDataCollection<UpdateTemplateOrgViewData>(session, new Organization[] { topmostOrganization }, depth, filter);
					// Only the variant ids decide what survives pruning; the template guid is
					// passed along but not compared.
					resultViewData.Organizations = FilterOrganizationsAndProjects(session, orgViewDatas, project.Uuid, templateVariants.Select(i => i.Id).ToList());
				}
				resultViewData.TemplateVariants = ViewDataServiceFactory.QueryViewDataCollection<TemplateVariantViewData>(session, templateVariants, depth, filter);
				resultViewData.ProjectTemplate = ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectTemplateViewData>(session, project, childDepth, filter);
			}
			else
			{
				resultViewData.TemplateVariants = ViewDataServiceFactory.QueryViewDataCollection<TemplateVariantViewData>(session, templateVariants, depth, filter);
				resultViewData.Organizations = ViewDataServiceFactory.QueryViewDataCollection<UpdateTemplateOrgViewData>(session, organizations, depth, filter);
				if (project != null)
				{
					resultViewData.ProjectTemplate = ViewDataServiceFactory.QueryViewData<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectTemplateViewData>(session, project, childDepth, filter);
				}
			}
		}

		private static ProjectStereoType GetSourceStereoType(RiaSession session, Project projectTemplate)
		{
			// A project without a stereotype, or one whose hierarchy is null or names neither
			// Program nor Portfolio, counts as a plain Project.
			if (projectTemplate.StereoType == null)
			{
				return ProjectStereoType.Project;
			}

			string stereoTypeHierarchy = projectTemplate.StereoType.GetStereoTypeHierarchy(session);
			if (stereoTypeHierarchy != null)
			{
				string[] stereoTypeStringArray = stereoTypeHierarchy.Split('|');
				// Program is checked first, so a hierarchy listing both Program and Portfolio
				// yields Program.
				if (stereoTypeStringArray.Contains("Program"))
				{
					return ProjectStereoType.Program;
				}

				if (stereoTypeStringArray.Contains("Portfolio"))
				{
					return ProjectStereoType.Portfolio;
				}
			}
			return ProjectStereoType.Project;
		}

		private ViewDataCollection<UpdateTemplateOrgViewData> FilterOrganizationsAndProjects(RiaSession session,ViewDataCollection<UpdateTemplateOrgViewData> organizations, Guid templateGuid, IList<long> templateVariantIds)
		{
			// Iterating over a copied list lets items be removed from Items inside the loop.
			foreach (var organization in organizations.Items.ToList())
			{
				FilterOrganization(session, organization, templateGuid, templateVariantIds);
				if (!HasSubProjects(organization))
				{
					organizations.Items.Remove(organization);
				}
			}
			return organizations;
		}


		private void FilterOrganization(RiaSession session, UpdateTemplateOrgViewData organization, Guid templateGuid, IList<long> templateVariantIds)
		{
			foreach (var project in organization.Projects.Items.ToList())
			{
				// Each project view data is reloaded by its entity id to get the database Id that
				// the variant ids hold.
				Project projectEntity = EntityService.QueryEntity<Project>(session, project.EntityId);
				if (!templateVariantIds.Contains(projectEntity.Id))
				{
					organization.Projects.Items.Remove(project);
				}
			}

			foreach (var childOrganization in organization.ChildOrganizations.Items.ToList())
			{
				// Children are pruned before their emptiness is tested, so an organization whose
				// projects were all removed is dropped, and so are its empty ancestors in turn.
				FilterOrganization(session, childOrganization, templateGuid, templateVariantIds);
				if (!HasSubProjects(childOrganization))
				{
					organization.ChildOrganizations.Items.Remove(childOrganization);
				}
			}
		}

		private bool HasSubProjects(UpdateTemplateOrgViewData organization)
		{
			// True when the organization or any descendant still has a project; an organization
			// with only empty children counts as empty.
			return organization.Projects.Items.Count > 0 || organization.ChildOrganizations.Items.Any(cur => HasSubProjects(cur));
		}

		public static Organization GetTopMostOrganization(RiaSession session)
		{
			var nhSession = session.GetNHibernateSession();

			// Organizations with a null Owner are treated as top level; if several exist, the
			// first returned is used, with no ordering applied.
			var orgas = nhSession.CreateCriteria(typeof(Organization))
				.Add(Restrictions.IsNull("Owner"))
				.List<Organization>();

			return orgas.FirstOrDefault();
		}

		private IEnumerable<Project> GetVariants(RiaSession session, Project projectTemplate)
		{
			DatabaseUser databaseUser = session.GetDatabaseUser();
			string hierarchicalOwnerIdPattern = null;

			var sb = new StringBuilder();
			// The first query selects projects where the current database user is a project
			// administrator and whose element Ouid equals the template's uuid.
			sb.AppendLine("SELECT pr.[ID]");
			sb.AppendLine("FROM [DatabaseUser] du");
			sb.AppendLine("INNER JOIN [USER] u ON u.[DatabaseUserID] = du.[DatabaseUserID]");
			sb.AppendLine("INNER JOIN [PROJECTUSER] pu ON pu.[USER] = u.[ID]");
			sb.AppendLine("INNER JOIN [IElement] pue ON pue.[IElementID] = pu.[ID]");
			sb.AppendLine("INNER JOIN [PROJECT] pr ON pr.[ID] = pue.[OwnerID]");
			sb.AppendLine("INNER JOIN [IElement] pre ON pre.[IElementID] = pr.[ID]");
			sb.AppendLine("WHERE du.[DatabaseUserID] = :databaseUserId");
			sb.AppendLine("  AND pre.[Ouid] = :templateUuid");
			sb.AppendLine($"  AND pu.[ISPROJECTADMINISTRATOR] = 1");

			// For administrators, a UNION adds every non-template project whose element carries
			// the template's Ouid.
			if (databaseUser.IsAdministrator)
			{
				// objektiver admins can open all projects
				sb.AppendLine("UNION");
				sb.AppendLine("SELECT pr.[ID]");
				sb.AppendLine("FROM [PROJECT] pr");
				sb.AppendLine("INNER JOIN [IElement] pre ON pre.[IElementID] = pr.[ID]");
				// The template project kind is embedded as its integer value, and those projects
				// are excluded.
				sb.AppendLine($"WHERE pr.[PROJECTKIND] <> {(int)ProjectKind.TemplateProject}");
				sb.AppendLine("  AND pre.[Ouid] = :templateUuid");
			}
			else
			{
				// company admins can open all projects within their company
				var adminOrganization = databaseUser.OrganizationUsers.FirstOrDefault();
				if (adminOrganization != null
					&& adminOrganization.ParentOrganization != null
					&& adminOrganization.IsAdministrator)
				{
					sb.AppendLine("UNION");
					sb.AppendLine("SELECT pr.[ID]");
					sb.AppendLine("FROM [PROJECT] pr");
					sb.AppendLine("INNER JOIN [IElement] pre ON pre.[IElementID] = pr.[ID]");
					sb.AppendLine($"WHERE pr.[PROJECTKIND] <> {(int)ProjectKind.TemplateProject}");
					// The LIKE pattern is the parent organization's HierarchicalOwnerId plus '%',
					// so it matches elements whose hierarchical owner id starts with that value.
					sb.AppendLine("  AND pre.[HierarchicalOwnerId] LIKE :hierarchicalOwnerIdPattern");
					sb.AppendLine("  AND pre.[Ouid] = :templateUuid");
					hierarchicalOwnerIdPattern = adminOrganization.ParentOrganization.HierarchicalOwnerId + "%";
				}
			}

			var nhSession = session.GetNHibernateSession();
			var query = nhSession.CreateSQLQuery(sb.ToString());
			query.SetParameter("databaseUserId", databaseUser.Id);
			// The uuid is bound as its string form to match the Ouid column.
			query.SetString("templateUuid", projectTemplate.Uuid.ToString());
			// The pattern is bound only when the company-admin clause was added to the SQL.
			if (hierarchicalOwnerIdPattern != null)
			{
				query.SetString("hierarchicalOwnerIdPattern", hierarchicalOwnerIdPattern);
			}
			
			// Ids are deduplicated again in memory before the entities are loaded.
			var list = query.List<long>().Distinct().ToList();
			// Up to 2000 ids are loaded with a single IN criterion; larger lists are split with
			// Slice(2000), loaded slice by slice, and concatenated.
			if (list.Count <= 2000)
			{
				return nhSession.CreateCriteria<Project>()
					.Add(Restrictions.In("Id", list.ToArray()))
					.List<Project>();
			}

			var projectList = new List<Project>();
			foreach (List<long> slice in list.Slice(2000))
			{
				var projects = nhSession.CreateCriteria<Project>()
					.Add(Restrictions.In("Id", slice.ToArray()))
					.List<Project>();

				projectList.AddRange(projects);
			}
			return projectList;
			
		}
	}
}
